/*
 * Keeps one row of the user table TMK00000 in memory, identified by the user name column TMK07692,
 * and offers a list type that loads many such rows. The password, PIN and info columns are stored
 * AES-encrypted through CryptoString. The key is built from the user name, so the name must be the
 * same when Save writes a value as when Load or the list reads it back. Load, Save and Delete run
 * on the caller's connection and transaction and report SqlException failures through ResultInfo
 * instead of throwing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaMerkez {
	public class MerkezKullanici {
		/// <summary>
		/// Encryption key for the password, PIN and info columns, made of a fixed prefix, the user
		/// name and a fixed suffix; the naming constructors and Load set it, and Save and Load use
		/// it.
		/// </summary>
		private String m_strKey;
		private long m_lngID;
		private String m_strKullaniciAdi;
		private String m_strSifre;
		private String m_strPIN;
		private String m_strIsim;
		private String m_strSoyad;
		private String m_strEPosta;
		private String m_strBilgi;

		public long ID {
			get { return m_lngID; }
		}
		public String KullaniciAdi {
			get { return m_strKullaniciAdi; }
		}
		public String Sifre {
			get	{ return m_strSifre; }
			set	{ m_strSifre = value; }
		}
		public String PIN {
			get	{ return m_strPIN; }
			set	{ m_strPIN = value; }
		}
		public String Isim {
			get { return m_strIsim; }
			set { m_strIsim = value; }
		}
		public String Soyad {
			get { return m_strSoyad; }
			set { m_strSoyad = value; }
		}
		public String EPosta {
			get { return m_strEPosta; }
			set { m_strEPosta = value; }
		}
		public String Bilgi {
			get { return m_strBilgi; }
			set { m_strBilgi = value; }
		}

		/// <summary>
		/// Resets every field to empty or zero, so a row that is not found, or a DBNull column in
		/// Load, leaves the field at these values.
		/// </summary>
		private void Init() {
			m_strKey         	  = "";
			m_lngID          	  = 0;
			m_strKullaniciAdi	  = "";
			m_strSifre       	  = "";
			m_strPIN         	  = "";
			m_strIsim        	  = "";
			m_strSoyad       	  = "";
			m_strEPosta      	  = "";
			m_strBilgi       	  = "";
		}

		public MerkezKullanici() {
			Init();
		}
		public MerkezKullanici(long ID, String KullaniciAdi) {
			Init();
			m_lngID = ID;
			m_strKullaniciAdi = KullaniciAdi;
			m_strKey = "KEY_PREFIX_" + m_strKullaniciAdi + "_KEY_SUFFIX";
		}
		/// <summary>
		/// Loads by user name at once; the ResultInfo from Load is not kept, so a failed select and
		/// a missing row both leave the Init values with only the name and key set.
		/// </summary>
		public MerkezKullanici(SqlConnection scn, SqlTransaction trn, String KullaniciAdi) {
			Init();
			m_strKullaniciAdi = KullaniciAdi;
			m_strKey = "KEY_PREFIX_" + m_strKullaniciAdi + "_KEY_SUFFIX";
			// Single quotes in the name are doubled inside the literal, e.g. ab'c becomes 'ab''c'.
			Load(scn, trn, "TMK07692='" + m_strKullaniciAdi.Replace("'", "''") + "'");
		}
		/// <summary>
		/// Runs select * with the caller's raw WHERE text (no WHERE clause when it is empty) and
		/// copies only the first returned row into this object. Returns failure with "DB.SqlSelect"
		/// when the select throws SqlException, otherwise success with "Data.Found" or
		/// "Data.NotFound".
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere) {
			String strMessage = null;
			String strSqlSelect;
			SqlCommand cmdSelect;
			SqlDataReader dr;
			strSqlSelect = "select * from TMK00000";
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
				if (dr["TMK00209"] != System.DBNull.Value) {
					// The cast needs the column to come back as a 64-bit integer; any other type
					// throws instead of being reported in the ResultInfo.
					m_lngID = (long)dr["TMK00209"];
				}
				if (dr["TMK07692"] != System.DBNull.Value) {
					m_strKullaniciAdi = dr["TMK07692"].ToString();
				}
				// The key is rebuilt after the name column has been read, so decryption uses the
				// name stored in the row.
				m_strKey = "KEY_PREFIX_" + KullaniciAdi + "_KEY_SUFFIX";
				if (dr["TMK01560"] != System.DBNull.Value) {
					m_strSifre = CryptoString.DecryptAES(dr["TMK01560"].ToString(), m_strKey);
				}
				if (dr["TMK00460"] != System.DBNull.Value) {
					m_strPIN = CryptoString.DecryptAES(dr["TMK00460"].ToString(), m_strKey);
				}
				if (dr["TMK01054"] != System.DBNull.Value) {
					m_strIsim = dr["TMK01054"].ToString();
				}
				if (dr["TMK01556"] != System.DBNull.Value) {
					m_strSoyad = dr["TMK01556"].ToString();
				}
				if (dr["TMK02184"] != System.DBNull.Value) {
					m_strEPosta = dr["TMK02184"].ToString();
				}
				if (dr["TMK01537"] != System.DBNull.Value) {
					m_strBilgi = CryptoString.DecryptAES(dr["TMK01537"].ToString(), m_strKey);
				}
			} else {
				strMessage = "Data.NotFound";
			}
			dr.Close();
			dr.Dispose();
			return new ResultInfo(true, strMessage, null);
		}
		/// <summary>
		/// Upsert keyed on the user name: selects matching rows with a parameter, then inserts a
		/// new row or changes the first match, and writes it through the adapter in the caller's
		/// transaction. The ID field is neither written nor refreshed.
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
			strSqlSelect = "select * from TMK00000 where TMK07692=@KullaniciAdi";
			da = new SqlDataAdapter(strSqlSelect, scn);
			da.SelectCommand.Parameters.AddWithValue("@KullaniciAdi", m_strKullaniciAdi.ToString());
			// The builder derives the insert and update commands from this select; each one is
			// given the transaction below so it runs alongside the select.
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
			// No row with this name means insert; otherwise the first match is updated.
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
			// Secret columns are encrypted with m_strKey, which is derived from the same name
			// written into this row, so Load can rebuild the key and read them back.
			dr["TMK07692"] = m_strKullaniciAdi;
			dr["TMK01560"] = CryptoString.EncryptAES(m_strSifre, m_strKey);
			dr["TMK00460"] = CryptoString.EncryptAES(m_strPIN, m_strKey);
			dr["TMK01054"] = m_strIsim;
			dr["TMK01556"] = m_strSoyad;
			dr["TMK02184"] = m_strEPosta;
			dr["TMK01537"] = CryptoString.EncryptAES(m_strBilgi, m_strKey);
			if (!blnUpdate) dt.Rows.Add(dr);
			try {
				da.Update(dt);
				// After a successful write the rows are marked unchanged; on SqlException the
				// chosen operation name is returned with the exception.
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
		/// Deletes every row with this user name; the message is the affected row count, e.g. "0"
		/// when nothing matched.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
			int intResult = 0;
			String strSqlDelete;
			SqlCommand cmdDelete;
			strSqlDelete = "delete from TMK00000 where TMK07692=@KullaniciAdi";
			cmdDelete = new SqlCommand(strSqlDelete, scn, trn);
			cmdDelete.Parameters.AddWithValue("@KullaniciAdi", m_strKullaniciAdi.ToString());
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

	public class MerkezKullaniciList : List<MerkezKullanici> {
		public void Init() {
			Clear();
		}
		/// <summary>
		/// Clears the list, runs select * with the caller's raw WHERE and ORDER BY text (each
		/// skipped when empty), then builds one user per row. A failed select leaves the list
		/// empty; on success the message is the row count, e.g. "3" for three rows.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder) {
			String strSqlSelect;
			DataTable dt;
			SqlDataAdapter da;
			String strStatus;
			Init();
			strSqlSelect = "select * from TMK00000";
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
				// Same key derivation as the single-user class, so values saved there decrypt
				// here.
				String strKey = "KEY_PREFIX_" + dr["TMK07692"].ToString() + "_KEY_SUFFIX";
				// ID and name are cast directly, so these two columns must hold values, not
				// DBNull.
				MerkezKullanici entityMerkezKullanici = new MerkezKullanici((long)dr["TMK00209"], (String)dr["TMK07692"]);
				if (dr["TMK01560"] != System.DBNull.Value) {
					entityMerkezKullanici.Sifre = CryptoString.DecryptAES(dr["TMK01560"].ToString(), strKey);
				}
				if (dr["TMK00460"] != System.DBNull.Value) {
					entityMerkezKullanici.PIN = CryptoString.DecryptAES(dr["TMK00460"].ToString(), strKey);
				}
				if (dr["TMK01054"] != System.DBNull.Value) {
					entityMerkezKullanici.Isim = (String)dr["TMK01054"];
				}
				if (dr["TMK01556"] != System.DBNull.Value) {
					entityMerkezKullanici.Soyad = (String)dr["TMK01556"];
				}
				if (dr["TMK02184"] != System.DBNull.Value) {
					entityMerkezKullanici.EPosta = (String)dr["TMK02184"];
				}
				if (dr["TMK01537"] != System.DBNull.Value) {
					entityMerkezKullanici.Bilgi = CryptoString.DecryptAES(dr["TMK01537"].ToString(), strKey);
				}
				Add(entityMerkezKullanici);
			}
			dt.Dispose();
			return new ResultInfo(true, strStatus, null);
		}
		/// <summary>
		/// Linear scan for the first user whose name equals the argument by case-sensitive ordinal
		/// comparison; returns its index or -1.
		/// </summary>
		public int IndexOf(String KullaniciAdi) {
			bool blnMatch;
			foreach (MerkezKullanici entity in this) {
				blnMatch = true;
				if (entity.KullaniciAdi != KullaniciAdi) blnMatch = false;
				if (blnMatch) return IndexOf(entity);
			}
			return -1;
		}
		/// <summary>
		/// Returns null instead of throwing when no user has the name.
		/// </summary>
		public virtual MerkezKullanici this [String KullaniciAdi] {
			get {
				int idx = IndexOf(KullaniciAdi);
				if (idx < 0) return null;
				return this[idx];
			}
		}
	}
}
