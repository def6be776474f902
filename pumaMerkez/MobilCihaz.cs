/*
 * Maps one row of the device table TMC00000, identified by code and type together, to an object
 * with several long ID columns and text columns, and offers a list type that loads many rows. Code
 * and type have no setters, so after a constructor or Load they fix which row Save and Delete
 * target. Load, Save and Delete run in the caller's transaction and report SqlException failures
 * through ResultInfo.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaMerkez {
	public class MobilCihaz {
		private long m_lngID;
		private String m_strKod;
		private String m_strIsim;
		private long m_lngKullaniciID;
		private String m_strVeriTabani;
		private String m_strTip;
		private long m_lngDepoID;
		private long m_lngCariID;
		private long m_lngKasaID;
		private String m_strData;

		public long ID {
			get { return m_lngID; }
		}
		public String Kod {
			get { return m_strKod; }
		}
		public String Isim {
			get	{ return m_strIsim; }
			set	{ m_strIsim = value; }
		}
		public long KullaniciID {
			get	{ return m_lngKullaniciID; }
			set	{ m_lngKullaniciID = value; }
		}
		public String VeriTabani {
			get	{ return m_strVeriTabani; }
			set	{ m_strVeriTabani = value; }
		}
		public String Tip {
			get { return m_strTip; }
		}
		public long DepoID {
			get	{ return m_lngDepoID; }
			set	{ m_lngDepoID = value; }
		}
		public long CariID {
			get	{ return m_lngCariID; }
			set	{ m_lngCariID = value; }
		}
		public long KasaID {
			get	{ return m_lngKasaID; }
			set	{ m_lngKasaID = value; }
		}
		public String Data {
			get	{ return m_strData; }
			set	{ m_strData = value; }
		}

		private void Init() {
			m_lngID         	  = 0;
			m_strKod        	  = "";
			m_strIsim       	  = "";
			m_lngKullaniciID	  = 0;
			m_strVeriTabani 	  = "";
			m_strTip        	  = "";
			m_lngDepoID     	  = 0;
			m_lngCariID     	  = 0;
			m_lngKasaID     	  = 0;
			m_strData       	  = "";
		}

		public MobilCihaz() {
			Init();
		}
		/// <summary>
		/// Builds an object from known key values without touching the database; the list loader
		/// uses it before setting the other properties.
		/// </summary>
		public MobilCihaz(long ID, String Kod, String Tip) {
			Init();
			m_lngID = ID;
			m_strKod = Kod;
			m_strTip = Tip;
		}
		/// <summary>
		/// Loads by code and type, doubling single quotes in both. The ResultInfo is not kept, so a
		/// failed or empty select leaves the Init values with only code and type set.
		/// </summary>
		public MobilCihaz(SqlConnection scn, SqlTransaction trn, String Kod, String Tip) {
			Init();
			m_strKod = Kod;
			m_strTip = Tip;
			Load(scn, trn, "TMC00597='" + m_strKod.Replace("'", "''") + "' and TMC00630='" + m_strTip.Replace("'", "''") + "'");
		}
		/// <summary>
		/// Copies the first row of select * with the raw WHERE text into the fields. DBNull columns
		/// are skipped and keep their current values. Success carries "Data.Found" or
		/// "Data.NotFound"; a SqlException gives "DB.SqlSelect".
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere) {
			String strMessage = null;
			String strSqlSelect;
			SqlCommand cmdSelect;
			SqlDataReader dr;
			strSqlSelect = "select * from TMC00000";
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
				if (dr["TMC00209"] != System.DBNull.Value) {
					// The ID columns are cast to long, so they must be read as 64-bit integers.
					m_lngID = (long)dr["TMC00209"];
				}
				if (dr["TMC00597"] != System.DBNull.Value) {
					m_strKod = dr["TMC00597"].ToString();
				}
				if (dr["TMC01054"] != System.DBNull.Value) {
					m_strIsim = dr["TMC01054"].ToString();
				}
				if (dr["TMC06160"] != System.DBNull.Value) {
					m_lngKullaniciID = (long)dr["TMC06160"];
				}
				if (dr["TMC05554"] != System.DBNull.Value) {
					m_strVeriTabani = dr["TMC05554"].ToString();
				}
				if (dr["TMC00630"] != System.DBNull.Value) {
					// Type is overwritten from the row too, so a WHERE clause not keyed on it can
					// change which row Save and Delete later target.
					m_strTip = dr["TMC00630"].ToString();
				}
				if (dr["TMC01823"] != System.DBNull.Value) {
					m_lngDepoID = (long)dr["TMC01823"];
				}
				if (dr["TMC01796"] != System.DBNull.Value) {
					m_lngCariID = (long)dr["TMC01796"];
				}
				if (dr["TMC01775"] != System.DBNull.Value) {
					m_lngKasaID = (long)dr["TMC01775"];
				}
				if (dr["TMC00998"] != System.DBNull.Value) {
					m_strData = dr["TMC00998"].ToString();
				}
			} else {
				strMessage = "Data.NotFound";
			}
			dr.Close();
			dr.Dispose();
			return new ResultInfo(true, strMessage, null);
		}
		/// <summary>
		/// Upsert on code plus type: with no match a new row is inserted, otherwise the first match
		/// is updated. Every column except the ID is written from the fields, and m_lngID is left
		/// as it was.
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
			strSqlSelect = "select * from TMC00000 where TMC00597=@Kod and TMC00630=@Tip";
			da = new SqlDataAdapter(strSqlSelect, scn);
			da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
			da.SelectCommand.Parameters.AddWithValue("@Tip", m_strTip.ToString());
			// Insert and update commands are generated from this select, and each is enlisted in
			// the caller's transaction below.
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
			// Example: saving a device whose code and type are not in the table takes the insert
			// branch and reports "DB.SqlInsert"; saving it again takes the update branch and
			// reports "DB.SqlUpdate".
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
			dr["TMC00597"] = m_strKod;
			dr["TMC01054"] = m_strIsim;
			dr["TMC06160"] = m_lngKullaniciID;
			dr["TMC05554"] = m_strVeriTabani;
			dr["TMC00630"] = m_strTip;
			dr["TMC01823"] = m_lngDepoID;
			dr["TMC01796"] = m_lngCariID;
			dr["TMC01775"] = m_lngKasaID;
			dr["TMC00998"] = m_strData;
			if (!blnUpdate) dt.Rows.Add(dr);
			try {
				da.Update(dt);
				// Rows are accepted only after Update succeeds; a SqlException returns the chosen
				// operation name with the exception.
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
		/// Deletes rows matching code and type; the message is the affected row count as text.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
			int intResult = 0;
			String strSqlDelete;
			SqlCommand cmdDelete;
			strSqlDelete = "delete from TMC00000 where TMC00597=@Kod and TMC00630=@Tip";
			cmdDelete = new SqlCommand(strSqlDelete, scn, trn);
			cmdDelete.Parameters.AddWithValue("@Kod", m_strKod.ToString());
			cmdDelete.Parameters.AddWithValue("@Tip", m_strTip.ToString());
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

	public class MobilCihazList : List<MobilCihaz> {
		public void Init() {
			Clear();
		}
		/// <summary>
		/// Clears the list, then fills it from select * with raw WHERE and ORDER BY text, one
		/// device per row, with the row count as the message. A failed select returns
		/// "DB.SqlSelect" and leaves the list empty.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder) {
			String strSqlSelect;
			DataTable dt;
			SqlDataAdapter da;
			String strStatus;
			Init();
			strSqlSelect = "select * from TMC00000";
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
				// ID, code and type are cast with no DBNull check and passed through the
				// constructor, because their properties have no setters.
				MobilCihaz entityMobilCihaz = new MobilCihaz((long)dr["TMC00209"], (String)dr["TMC00597"], (String)dr["TMC00630"]);
				if (dr["TMC01054"] != System.DBNull.Value) {
					entityMobilCihaz.Isim = (String)dr["TMC01054"];
				}
				if (dr["TMC06160"] != System.DBNull.Value) {
					entityMobilCihaz.KullaniciID = (long)dr["TMC06160"];
				}
				if (dr["TMC05554"] != System.DBNull.Value) {
					entityMobilCihaz.VeriTabani = (String)dr["TMC05554"];
				}
				if (dr["TMC01823"] != System.DBNull.Value) {
					entityMobilCihaz.DepoID = (long)dr["TMC01823"];
				}
				if (dr["TMC01796"] != System.DBNull.Value) {
					entityMobilCihaz.CariID = (long)dr["TMC01796"];
				}
				if (dr["TMC01775"] != System.DBNull.Value) {
					entityMobilCihaz.KasaID = (long)dr["TMC01775"];
				}
				if (dr["TMC00998"] != System.DBNull.Value) {
					entityMobilCihaz.Data = (String)dr["TMC00998"];
				}
				Add(entityMobilCihaz);
			}
			dt.Dispose();
			return new ResultInfo(true, strStatus, null);
		}
		/// <summary>
		/// Linear scan for the first device whose code and type both match exactly; returns its
		/// index or -1.
		/// </summary>
		public int IndexOf(String Kod, String Tip) {
			bool blnMatch;
			foreach (MobilCihaz entity in this) {
				blnMatch = true;
				if (entity.Kod != Kod) blnMatch = false;
				if (entity.Tip != Tip) blnMatch = false;
				if (blnMatch) return IndexOf(entity);
			}
			return -1;
		}
		/// <summary>
		/// Returns null rather than throwing when no device has that code and type.
		/// </summary>
		public virtual MobilCihaz this [String Kod, String Tip] {
			get {
				int idx = IndexOf(Kod, Tip);
				if (idx < 0) return null;
				return this[idx];
			}
		}
	}
}
