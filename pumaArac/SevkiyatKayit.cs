/*
 * Maps one row of the SevkiyatKayit table, identified by seven columns: Tarih, SevkNo, AracID,
 * SurucuID, SatirNo, Aktif and SutunNo. The constructors fix those seven, which have no setters,
 * while GuzergahID, CariID, StokID and Iade stay editable. The connection constructor loads the
 * matching row, Save looks up the same key and then inserts or updates through a command builder,
 * and Delete removes matching rows. Every key filter includes Aktif, written into the SQL as 1 or
 * 0. Database errors come back as a failed ResultInfo on the caller's connection and transaction.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaArac
{
	// public getter & setter functions
	//  Function Tarih, SevkNo, AracID, SurucuID, GuzergahID, SatirNo, CariID, Aktif, SutunNo, StokID, Iade

	public class SevkiyatKayit
	{
		// Variables - Start
		private System.DateTime m_dtmTarih;
		private int m_intSevkNo;
		private long m_lngAracID;
		private long m_lngSurucuID;
		private long m_lngGuzergahID;
		private int m_intSatirNo;
		private long m_lngCariID;
		private bool m_blnAktif;
		private int m_intSutunNo;
		private long m_lngStokID;
		private bool m_blnIade;

		// getter/setter for Variables
		public  System.DateTime Tarih
		{
			get
			{
				 return m_dtmTarih ;
			}
		}

		public  int SevkNo
		{
			get
			{
				 return m_intSevkNo ;
			}
		}

		public  long AracID
		{
			get
			{
				 return m_lngAracID ;
			}
		}

		public  long SurucuID
		{
			get
			{
				 return m_lngSurucuID ;
			}
		}

		public  long GuzergahID
		{
			get
			{
				 return m_lngGuzergahID ;
			}
			set
			{
				m_lngGuzergahID = value;
			}
		}

		public  int SatirNo
		{
			get
			{
				 return m_intSatirNo ;
			}
		}

		public  long CariID
		{
			get
			{
				 return m_lngCariID ;
			}
			set
			{
				m_lngCariID = value;
			}
		}

		public  bool Aktif
		{
			get
			{
				 return m_blnAktif ;
			}
		}

		public  int SutunNo
		{
			get
			{
				 return m_intSutunNo ;
			}
		}

		public  long StokID
		{
			get
			{
				 return m_lngStokID ;
			}
			set
			{
				m_lngStokID = value;
			}
		}

		public  bool Iade
		{
			get
			{
				 return m_blnIade ;
			}
			set
			{
				m_blnIade = value;
			}
		}

		// Variables - End

		private void Init()
		{
			// The current-time Tarih and zero keys apply only to the parameterless constructor,
			// because the keyed constructors overwrite all seven key fields.
			m_dtmTarih = System.DateTime.Now;
			m_intSevkNo = 0;
			m_lngAracID = 0;
			m_lngSurucuID = 0;
			m_lngGuzergahID = 0;
			m_intSatirNo = 0;
			m_lngCariID = 0;
			m_blnAktif = false;
			m_intSutunNo = 0;
			m_lngStokID = 0;
			m_blnIade = false;
		}

		public SevkiyatKayit()
		{
			Init();
		}

		public SevkiyatKayit(System.DateTime Tarih, int SevkNo, long AracID, long SurucuID, int SatirNo, bool Aktif, int SutunNo)
		{
			Init();
			m_dtmTarih = Tarih;
			m_intSevkNo = SevkNo;
			m_lngAracID = AracID;
			m_lngSurucuID = SurucuID;
			m_intSatirNo = SatirNo;
			m_blnAktif = Aktif;
			m_intSutunNo = SutunNo;
		}

		public SevkiyatKayit(SqlConnection scn, SqlTransaction trn, System.DateTime Tarih, int SevkNo, long AracID, long SurucuID, int SatirNo, bool Aktif, int SutunNo)
		{
			Init();
			m_dtmTarih = Tarih;
			m_intSevkNo = SevkNo;
			m_lngAracID = AracID;
			m_lngSurucuID = SurucuID;
			m_intSatirNo = SatirNo;
			m_blnAktif = Aktif;
			m_intSutunNo = SutunNo;

			// The bool becomes a literal 1 or 0 in the filter, and the two branches differ only in
			// that literal. For example, Aktif true with SatirNo 1 gives "... and SatirNo=1 and
			// Aktif=1 and SutunNo=...". Load's result is not checked, so an unmatched key leaves
			// the given values and Init's defaults.
			if(m_blnAktif)
			{
				Load(scn, trn, "Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + " and AracID=" + m_lngAracID.ToString() + " and SurucuID=" + m_lngSurucuID.ToString() + " and SatirNo=" + m_intSatirNo.ToString() + " and Aktif=1 and SutunNo=" + m_intSutunNo.ToString());
			}
			else
			{
				Load(scn, trn, "Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + " and AracID=" + m_lngAracID.ToString() + " and SurucuID=" + m_lngSurucuID.ToString() + " and SatirNo=" + m_intSatirNo.ToString() + " and Aktif=0 and SutunNo=" + m_intSutunNo.ToString());
			}
		}

		//LoadSave Subs
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{
			string strResult = "";
			string strSQL = "select * from SevkiyatKayit";

			// An empty SqlWhere makes Load read the first row of the whole table.
			if(SqlWhere!="")
			{
				strSQL += " where " + SqlWhere;
			}
			strSQL += ";";

			SqlCommand cmd = new SqlCommand(strSQL, scn, trn);
			SqlDataReader rdr;

			try
			{
				rdr = cmd.ExecuteReader();

			}
			catch(SqlException dbError)
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", dbError);
			}

			// Only the first row is applied, and null columns leave fields untouched. The key
			// fields can be overwritten too, so a Load with a custom filter changes which row a
			// later Save or Delete addresses.
			if(rdr.Read())
			{
				strResult = "Data.Found";

				if(rdr["Tarih"] != System.DBNull.Value)
				{
					m_dtmTarih = (System.DateTime)rdr["Tarih"];
				}

				if(rdr["SevkNo"] != System.DBNull.Value)
				{
					m_intSevkNo = (int)rdr["SevkNo"];
				}

				if(rdr["AracID"] != System.DBNull.Value)
				{
					m_lngAracID = (long)rdr["AracID"];
				}

				if(rdr["SurucuID"] != System.DBNull.Value)
				{
					m_lngSurucuID = (long)rdr["SurucuID"];
				}

				if(rdr["GuzergahID"] != System.DBNull.Value)
				{
					m_lngGuzergahID = (long)rdr["GuzergahID"];
				}

				if(rdr["SatirNo"] != System.DBNull.Value)
				{
					m_intSatirNo = (int)rdr["SatirNo"];
				}

				if(rdr["CariID"] != System.DBNull.Value)
				{
					m_lngCariID = (long)rdr["CariID"];
				}

				if(rdr["Aktif"] != System.DBNull.Value)
				{
					// Aktif and Iade are unboxed as bool, so those columns must come back as bit
					// values.
					m_blnAktif = (bool)rdr["Aktif"];
				}

				if(rdr["SutunNo"] != System.DBNull.Value)
				{
					m_intSutunNo = (int)rdr["SutunNo"];
				}

				if(rdr["StokID"] != System.DBNull.Value)
				{
					m_lngStokID = (long)rdr["StokID"];
				}

				if(rdr["Iade"] != System.DBNull.Value)
				{
					m_blnIade = (bool)rdr["Iade"];
				}
			}
			else
			{
				strResult = "Data.NotFound";
			}

			rdr.Close();
			rdr.Dispose();

			return new ResultInfo(true, strResult, null);
		}

		public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
		{
			string strResult = "";
			bool blnExists = false;

			
			// Uses the same seven-column key as the constructor, with the Aktif condition appended
			// below. The fetched row decides between insert and update.
			string strSQL = "select * from SevkiyatKayit where Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + " and AracID=" + m_lngAracID.ToString() + " and SurucuID=" + m_lngSurucuID.ToString() + " and SatirNo=" + m_intSatirNo.ToString() + " and SutunNo=" + m_intSutunNo.ToString() + "";

			if(m_blnAktif)
			{
				strSQL = strSQL + " and Aktif=1";
			}
			else
			{
				strSQL = strSQL + " and Aktif=0";
			}

			SqlDataAdapter da = new SqlDataAdapter(strSQL, scn);
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			// Each command on the connection gets trn, because SqlClient rejects commands that are
			// not enlisted in a pending local transaction on their connection.
			da.SelectCommand.Transaction = trn;
			DataTable dt = new DataTable();
			DataRow dr;
			
			try
			{
				da.Fill(dt);
			}
			catch(SqlException dbError)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();

				return new ResultInfo(false, "DB.SqlSelect", dbError);
			}
			
			// An empty result means a new row to insert. Otherwise only the first fetched row is
			// updated, even if several rows share the key.
			if(dt.Rows.Count<=0)
			{
				strResult = "DB.SqlInsert";
				da.InsertCommand = cb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			}
			else
			{
				strResult = "DB.SqlUpdate";
				blnExists = true;

				da.UpdateCommand = cb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}

			//Field Definition Begin

			dr["Tarih"] = m_dtmTarih;
			dr["SevkNo"] = m_intSevkNo;
			dr["AracID"] = m_lngAracID;
			dr["SurucuID"] = m_lngSurucuID;
			dr["GuzergahID"] = m_lngGuzergahID;
			dr["SatirNo"] = m_intSatirNo;
			dr["CariID"] = m_lngCariID;
			dr["Aktif"] = m_blnAktif;
			dr["SutunNo"] = m_intSutunNo;
			dr["StokID"] = m_lngStokID;
			dr["Iade"] = m_blnIade;
			//Field Definition End

			if(!blnExists)
			{
				dt.Rows.Add(dr);
			}

			try
			{
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch(SqlException dbError)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();

				// On failure, the status names the statement that was attempted.
				return new ResultInfo(false, strResult, dbError);
			}

			dt.Dispose();
			cb.Dispose();
			da.Dispose();

			return new ResultInfo(true, strResult, null);
		}

		public long InUse(SqlConnection scn, SqlTransaction trn)
		{
			return 0;
		}

		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
		{
			int intRecordsAffected = 0;

			
			// Deletes every row matching the seven-column key. The message carries the affected
			// row count as text.
			string strSQL = "delete from SevkiyatKayit where Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + " and AracID=" + m_lngAracID.ToString() + " and SurucuID=" + m_lngSurucuID.ToString() + " and SatirNo=" + m_intSatirNo.ToString() + " and SutunNo=" + m_intSutunNo.ToString() + "";

			if(m_blnAktif)
			{
				strSQL = strSQL + " and Aktif=1";
			}
			else
			{
				strSQL = strSQL + " and Aktif=0";
			}

			SqlCommand cmd = new SqlCommand(strSQL, scn, trn);

			try
			{
				intRecordsAffected = cmd.ExecuteNonQuery();
			}
			catch(SqlException dbError)
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", dbError);
			}

			cmd.Dispose();
			return new ResultInfo(true, intRecordsAffected.ToString(), null);
		}
	}
}
