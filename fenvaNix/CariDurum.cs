/*
 * Maps one row of the CariDurum table, keyed by CariID, Tarih and ParaBirimi, to an object holding
 * four double totals, and loads, saves and deletes that row on the caller's connection and
 * transaction. The key is set by the constructors or overwritten by Load, while the totals can be
 * changed freely before Save. Save and Delete first change the CariDurum row, then load the
 * CariKart whose ID equals CariID and record the operation through NesneKayit with that card's
 * Tip. SqlExceptions from this class's own commands are caught and returned as a failed
 * ResultInfo.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace fenvaNix
{
	/// <summary>
	/// Tablo:CariDurum
	/// Aciklama:CariDurum
	/// </summary>
	public class CariDurum
	{
		/// <summary>
		/// CariID, Tarih and ParaBirimi together form the row key used by every query below; they
		/// have no setters, so only the constructors and Load change them.
		/// </summary>
		private long m_lngCariID;
		private DateTime m_dtmTarih;
		private string m_strParaBirimi;
		private double m_dblToplamBorc;
		private double m_dblToplamAlacak;
		private double m_dblToplamRiskBorc;
		private double m_dblToplamRiskAlacak;
		
		public long CariID
		{
			get {return m_lngCariID;}
		}

		public DateTime Tarih
		{
			get {return m_dtmTarih;}
		}

		public string ParaBirimi
		{
			get {return m_strParaBirimi;}
		}

		public double ToplamBorc
		{
			get {return m_dblToplamBorc;}
			set {m_dblToplamBorc = value;}
		}

		public double ToplamAlacak
		{
			get {return m_dblToplamAlacak;}
			set {m_dblToplamAlacak = value;}
		}

		public double ToplamRiskBorc
		{
			get {return m_dblToplamRiskBorc;}
			set {m_dblToplamRiskBorc = value;}
		}

		public double ToplamRiskAlacak
		{
			get {return m_dblToplamRiskAlacak;}
			set {m_dblToplamRiskAlacak = value;}
		}

		/// <summary>
		/// These are the defaults kept when no row is found: Tarih is the current time and
		/// ParaBirimi is "TL", so a default-built object saves a row keyed to the moment it was
		/// created.
		/// </summary>
		private void Init()
		{
			m_lngCariID = 0;
			m_dtmTarih = System.DateTime.Now;
			m_strParaBirimi = "TL";
			m_dblToplamBorc = 0;
			m_dblToplamAlacak = 0;
			m_dblToplamRiskBorc = 0;
			m_dblToplamRiskAlacak = 0;
		}
		#region Constructors

		public CariDurum()
		{
			Init();
		}

		public CariDurum(	long CariID,
				DateTime Tarih,
				string ParaBirimi)
		{
			Init();
			m_lngCariID = CariID;
			m_dtmTarih = Tarih;
			m_strParaBirimi = ParaBirimi;
		}

		public CariDurum(	SqlConnection scn,
				SqlTransaction trn,
				long CariID,
				DateTime Tarih,
				string ParaBirimi)
		{
			Init();
			m_lngCariID = CariID;
			m_dtmTarih = Tarih;
			m_strParaBirimi = ParaBirimi;

			// Tarih goes into the filter at second precision and single quotes in ParaBirimi are
			// doubled. If no row matches, the object keeps the given key with zero totals, and the
			// ResultInfo from Load is discarded.
			Load(scn,trn, "CariID=" + m_lngCariID.ToString() + 
					" and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" + 
					" and ParaBirimi='" + m_strParaBirimi.Replace("'", "''") + "'");
		}
		#endregion

		/// <summary>
		/// SqlWhere is appended verbatim after where, and an empty string selects the whole table;
		/// only the first row returned is read.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn , string SqlWhere)
		{
			string strResult = "";
			string strSql = "select * from CariDurum";
			if (SqlWhere != "")
				strSql += " where " + SqlWhere;
			strSql += ";";

			SqlCommand cmd = new SqlCommand(strSql, scn , trn);
			SqlDataReader dr;
			try
			{
				dr = cmd.ExecuteReader();
			}
			catch (SqlException ex)
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			// A null column leaves the field's current value in place. The unboxing casts need
			// CariID as a 64-bit integer and the totals as float columns; any other type throws
			// InvalidCastException, which is not caught here.
			if (dr.Read() == true)
			{
				strResult = "Data.Found";
				if (dr["CariID"] != System.DBNull.Value)
				{
					m_lngCariID = (long) dr["CariID"];
				}
				if (dr["Tarih"] != System.DBNull.Value)
				{
					m_dtmTarih = (System.DateTime) dr["Tarih"];
				}
				if (dr["ParaBirimi"] != System.DBNull.Value)
				{
					m_strParaBirimi = dr["ParaBirimi"].ToString();
				}
				if (dr["ToplamBorc"] != System.DBNull.Value)
				{
					m_dblToplamBorc = (double) dr["ToplamBorc"];
				}
				if (dr["ToplamAlacak"] != System.DBNull.Value)
				{
					m_dblToplamAlacak = (double) dr["ToplamAlacak"];
				}
				if (dr["ToplamRiskBorc"] != System.DBNull.Value)
				{
					m_dblToplamRiskBorc = (double) dr["ToplamRiskBorc"];
				}
				if (dr["ToplamRiskAlacak"] != System.DBNull.Value)
				{
					m_dblToplamRiskAlacak = (double) dr["ToplamRiskAlacak"];
				}
			}
			else
			{
				strResult = "Data.NotFound";
			}
			// Closing the reader frees scn for the next command run on it.
			dr.Close();
			dr.Dispose();

			// Found and not found both count as success; callers tell them apart by the message.
			return new ResultInfo(true, strResult, null);
		}

		public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
		{
			// Tarih is passed through Araclar.TamSaniye and stored back, so the lookup, the
			// written row and later Delete calls all use the same value.
			m_dtmTarih = Araclar.TamSaniye(m_dtmTarih);
			NesneKayit.KayitIslemTipi islem = NesneKayit.KayitIslemTipi.Insert;
			string strResult = "";
			bool blnUpdate = false;
			string strSql = "select * from CariDurum where CariID=" + m_lngCariID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" +  " and ParaBirimi=@ParaBirimi";

			SqlDataAdapter da = new SqlDataAdapter(strSql, scn);
			da.SelectCommand.Parameters.AddWithValue("@ParaBirimi", m_strParaBirimi.ToString());
			// The command builder derives the insert and update statements from this select's
			// schema.
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			da.SelectCommand.Transaction = trn;
			DataTable dt = new DataTable();

			try
			{
				da.Fill(dt);
			}
			catch (SqlException ex)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			DataRow dr;
			// No matching row means insert, where a new row is built and added to dt; otherwise
			// the first existing row is overwritten and the operation is recorded as Update. Each
			// generated command is also given trn.
			if (dt.Rows.Count <= 0)
			{
				strResult = "DB.SqlInsert";
				da.InsertCommand = cb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			}
			else
			{
				islem = NesneKayit.KayitIslemTipi.Update;
				strResult = "DB.SqlUpdate";
				blnUpdate = true;
				da.UpdateCommand = cb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}
			dr["CariID"] = m_lngCariID;
			dr["Tarih"] = m_dtmTarih;
			dr["ParaBirimi"] = m_strParaBirimi;
			dr["ToplamBorc"] = m_dblToplamBorc;
			dr["ToplamAlacak"] = m_dblToplamAlacak;
			dr["ToplamRiskBorc"] = m_dblToplamRiskBorc;
			dr["ToplamRiskAlacak"] = m_dblToplamRiskAlacak;
			
			if (!blnUpdate)
			{
				dt.Rows.Add(dr);
			}
			
			try
			{
				// AcceptChanges after Update marks the table unchanged; a SqlException returns
				// failure with the DB.SqlInsert or DB.SqlUpdate message chosen above.
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException ex)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, strResult, ex);
			}
			dt.Dispose();
			cb.Dispose();
			da.Dispose();


			// By now the CariDurum row is already written within trn; if the CariKart load reports
			// failure, the method returns failure with message NesneKayit, and the caller's
			// handling of trn decides whether the write stays.
			CariKart cr = new CariKart();
			if(!cr.Load(scn,trn, "ID=" + m_lngCariID.ToString()).Success)
			{
				return new ResultInfo(false, "NesneKayit", null);
			}
			// The log entry names the table, the card's Tip and CariID and stamps the current
			// time; its Save result becomes this method's result.
			NesneKayit nk = new NesneKayit("CariDurum", cr.Tip.ToString(), m_lngCariID);
					nk.KayitIslem = islem;
					nk.KayitZamani = System.DateTime.Now;
			return nk.Save(scn, trn);
		}
		
		public long InUse(SqlConnection scn, SqlTransaction trn)
		{
			return 0;
		}

		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
		{
			// Deletes by the same three-part key. Zero matched rows is not treated as an error,
			// and the deletion is still logged.
			string strSql = "delete from CariDurum where CariID=" + m_lngCariID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" + " and ParaBirimi=@ParaBirimi";

			SqlCommand cmd = new SqlCommand(strSql, scn, trn);
			cmd.Parameters.AddWithValue("@ParaBirimi", m_strParaBirimi.ToString());
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", ex);
			}
			cmd.Dispose();

			// Same logging step as in Save, recorded as Delete.
			CariKart cr = new CariKart();
			if(!cr.Load(scn,trn,"ID=" + m_lngCariID.ToString()).Success)
			{
				return new ResultInfo(false, "NesneKayit", null);
			}

			NesneKayit nk = new NesneKayit("CariDurum", cr.Tip.ToString(), m_lngCariID);
					nk.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
					nk.KayitZamani = System.DateTime.Now;
			return nk.Save(scn, trn);
		}
	}
}
