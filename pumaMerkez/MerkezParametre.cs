/*
 * Maps one row of the parameter table TMP00000, identified by the module and code columns
 * together, to an object, and offers a list type that loads many rows. A parameter holds text,
 * numeric and date-time values alongside a title and a data-type string; no code here chooses
 * among those values by the data type. Load, Save and Delete use the caller's connection and
 * transaction and report outcomes through ResultInfo. Only the loading constructor turns a failed
 * Load into an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaMerkez {
	public class MerkezParametre {
		private String m_strModul;
		private String m_strKod;
		private String m_strBaslik;
		private String m_strVeriTipi;
		private String m_strMetinDeger;
		private double m_dblSayisalDeger;
		private DateTime m_dtmTarihSaatDeger;

		public String Modul {
			get	{ return m_strModul; }
		}
		public String Kod {
			get	{ return m_strKod; }
		}
		public String Baslik {
			get	{ return m_strBaslik; }
			set	{ m_strBaslik = value; }
		}
		public String VeriTipi {
			get	{ return m_strVeriTipi; }
			set	{ m_strVeriTipi = value; }
		}
		public String MetinDeger {
			get	{ return m_strMetinDeger; }
			set	{ m_strMetinDeger = value; }
		}
		public double SayisalDeger {
			get	{ return m_dblSayisalDeger; }
			set	{ m_dblSayisalDeger = value; }
		}
		public DateTime TarihSaatDeger {
			get	{ return m_dtmTarihSaatDeger; }
			set	{ m_dtmTarihSaatDeger = value; }
		}

		private void Init() {
			m_strModul         	  = "";
			m_strKod           	  = "";
			m_strBaslik        	  = "";
			m_strVeriTipi      	  = "";
			m_strMetinDeger    	  = "";
			m_dblSayisalDeger  	  = 0;
			// A new parameter starts with the current local time, so Save stores that time if
			// TarihSaatDeger is never set.
			m_dtmTarihSaatDeger	  = DateTime.Now;
		}

		public MerkezParametre() {
			Init();
		}
		public MerkezParametre(String Modul, String Kod) {
			Init();
			m_strModul = Modul;
			m_strKod = Kod;
		}
		/// <summary>
		/// Loads by module and code, doubling single quotes in each. It throws
		/// InvalidOperationException, carrying Load's message and the SqlException, when the select
		/// fails. A missing row still succeeds and leaves the Init values.
		/// </summary>
		public MerkezParametre(SqlConnection scn, SqlTransaction trn, String Modul, String Kod) {
			Init();
			m_strModul = Modul;
			m_strKod = Kod;
			ResultInfo res = Load(scn, trn, "TMP01607='" + m_strModul.Replace("'", "''") + "' and TMP00597='" + m_strKod.Replace("'", "''") + "'");
			if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
		}
		/// <summary>
		/// Reads only the first row returned by select * with the raw WHERE text. Success carries
		/// "Data.Found" or "Data.NotFound"; a SqlException gives "DB.SqlSelect" with the exception.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere) {
			String strMessage = null;
			String strSqlSelect;
			SqlCommand cmdSelect;
			SqlDataReader dr;
			strSqlSelect = "select * from TMP00000";
			if (SqlWhere != "") strSqlSelect += " where " + SqlWhere;
			strSqlSelect += ";";
			cmdSelect = new SqlCommand(strSqlSelect, scn, trn);
			try {
				dr = cmdSelect.ExecuteReader();
			} catch(SqlException Err) {
				cmdSelect.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", Err);
			}
			if (dr.Read()) {
				strMessage = "Data.Found";
				if (dr["TMP01607"] != System.DBNull.Value) {
					m_strModul = dr["TMP01607"].ToString();
				}
				if (dr["TMP00597"] != System.DBNull.Value) {
					m_strKod = dr["TMP00597"].ToString();
				}
				if (dr["TMP02204"] != System.DBNull.Value) {
					m_strBaslik = dr["TMP02204"].ToString();
				}
				if (dr["TMP03724"] != System.DBNull.Value) {
					m_strVeriTipi = dr["TMP03724"].ToString();
				}
				if (dr["TMP05585"] != System.DBNull.Value) {
					m_strMetinDeger = dr["TMP05585"].ToString();
				}
				if (dr["TMP07935"] != System.DBNull.Value) {
					// The numeric column must come back as a double and the date column as a
					// DateTime, or the cast throws.
					m_dblSayisalDeger = (double)dr["TMP07935"];
				}
				if (dr["TMP10493"] != System.DBNull.Value) {
					m_dtmTarihSaatDeger = (DateTime)dr["TMP10493"];
				}
			} else {
				strMessage = "Data.NotFound";
			}
			dr.Close();
			dr.Dispose();
			cmdSelect.Dispose();
			return new ResultInfo(true, strMessage, null);
		}
		/// <summary>
		/// Upsert keyed on module plus code: no match inserts a new row, otherwise the first match
		/// is updated. Every column is written from the fields, and the adapter runs the generated
		/// command inside the caller's transaction.
		/// </summary>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn) {
			bool blnUpdate = false;
			String strOperation;
			String strSqlSelect;
			SqlDataAdapter da;
			SqlCommandBuilder cb;
			DataTable dt;
			DataRow dr;
			strOperation = "";
			strSqlSelect = "select * from TMP00000 where TMP01607=@Modul and TMP00597=@Kod";
			da = new SqlDataAdapter(strSqlSelect, scn);
			da.SelectCommand.Parameters.AddWithValue("@Modul", m_strModul.ToString());
			da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
			// Insert and update commands are generated from this select, each bound to the
			// transaction below.
			cb = new SqlCommandBuilder(da);
			da.SelectCommand.Transaction = trn;
			dt = new DataTable();
			try {
				da.Fill(dt);
			} catch(SqlException err) {
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", err);
			}
			if (dt.Rows.Count <= 0) {
				// New
				strOperation = "DB.SqlInsert";
				da.InsertCommand = cb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			} else {
				// Update
				strOperation = "DB.SqlUpdate";
				blnUpdate = true;
				da.UpdateCommand = cb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}
			dr["TMP01607"] = m_strModul;
			dr["TMP00597"] = m_strKod;
			dr["TMP02204"] = m_strBaslik;
			dr["TMP03724"] = m_strVeriTipi;
			dr["TMP05585"] = m_strMetinDeger;
			dr["TMP07935"] = m_dblSayisalDeger;
			dr["TMP10493"] = m_dtmTarihSaatDeger;
			// Only a new row needs adding; a fetched row is already in the table.
			if (!blnUpdate) dt.Rows.Add(dr);
			try {
				da.Update(dt);
				// On success the rows are accepted; on SqlException the message is DB.SqlInsert or
				// DB.SqlUpdate, telling which path failed.
				dt.AcceptChanges();
			} catch(SqlException err) {
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, strOperation, err);
			}
			dt.Dispose();
			cb.Dispose();
			da.Dispose();
			return new ResultInfo(true, strOperation, null);
		}
		public long InUse(SqlConnection scn, SqlTransaction trn) {
			return 0;
		}
		/// <summary>
		/// Deletes by module and code; the message is the affected row count, "0" when no row
		/// matched.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
			int intResult = 0;
			String strSqlDelete;
			SqlCommand cmdDelete;
			strSqlDelete = "delete from TMP00000 where TMP01607=@Modul and TMP00597=@Kod";
			cmdDelete = new SqlCommand(strSqlDelete, scn, trn);
			cmdDelete.Parameters.AddWithValue("@Modul", m_strModul.ToString());
			cmdDelete.Parameters.AddWithValue("@Kod", m_strKod.ToString());
			try {
				intResult = cmdDelete.ExecuteNonQuery();
			} catch(SqlException Err) {
				cmdDelete.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", Err);
			}
			cmdDelete.Dispose();
			return new ResultInfo(true, intResult.ToString(), null);
		}
	}

	public class MerkezParametreList : List<MerkezParametre> {
		public void Init() {
			Clear();
		}
		/// <summary>
		/// Clears the list before the select, so a failed select leaves it empty. On success one
		/// parameter is added per row and the message is the row count.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder) {
			String strSqlSelect;
			DataTable dt;
			SqlDataAdapter da;
			String strStatus;
			Init();
			strSqlSelect = "select * from TMP00000";
			if (SqlWhere != "") strSqlSelect += " where " + SqlWhere;
			if (SqlOrder != "") strSqlSelect += " order by " + SqlOrder;
			strSqlSelect += ";";
			dt = new DataTable();
			da = new SqlDataAdapter(strSqlSelect, scn);
			da.SelectCommand.Transaction = trn;
			try {
				da.Fill(dt);
			} catch(SqlException Err) {
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", Err);
			}
			da.Dispose();
			strStatus = dt.Rows.Count.ToString();
			foreach (DataRow dr in dt.Rows) {
				// Module and code are cast without a DBNull check, so both columns must hold
				// values.
				MerkezParametre entityMerkezParametre = new MerkezParametre((String)dr["TMP01607"], (String)dr["TMP00597"]);
				if (dr["TMP02204"] != System.DBNull.Value) {
					entityMerkezParametre.Baslik = (String)dr["TMP02204"];
				}
				if (dr["TMP03724"] != System.DBNull.Value) {
					entityMerkezParametre.VeriTipi = (String)dr["TMP03724"];
				}
				if (dr["TMP05585"] != System.DBNull.Value) {
					entityMerkezParametre.MetinDeger = (String)dr["TMP05585"];
				}
				if (dr["TMP07935"] != System.DBNull.Value) {
					entityMerkezParametre.SayisalDeger = (double)dr["TMP07935"];
				}
				if (dr["TMP10493"] != System.DBNull.Value) {
					entityMerkezParametre.TarihSaatDeger = (DateTime)dr["TMP10493"];
				}
				Add(entityMerkezParametre);
			}
			dt.Dispose();
			return new ResultInfo(true, strStatus, null);
		}
		/// <summary>
		/// Returns the index of the first parameter whose module and code both equal the arguments
		/// (ordinal, case-sensitive), or -1. For example, ("A","B") does not match an item holding
		/// ("A","b").
		/// </summary>
		public int IndexOf(String Modul, String Kod) {
			bool blnMatch;
			foreach (MerkezParametre entity in this) {
				blnMatch = true;
				if (entity.Modul != Modul) blnMatch = false;
				if (entity.Kod != Kod) blnMatch = false;
				if (blnMatch) return IndexOf(entity);
			}
			return -1;
		}
		/// <summary>
		/// Looks up by module and code and returns null when nothing matches.
		/// </summary>
		public virtual MerkezParametre this [String Modul, String Kod] {
			get {
				int idx = IndexOf(Modul, Kod);
				if (idx < 0) return null;
				return this[idx];
			}
		}
	}
}
