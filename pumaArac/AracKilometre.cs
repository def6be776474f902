/*
 * Maps one row of the AracKilometre table, keyed by AracID, Tarih and SevkNo, to an object that
 * also holds a SurucuID, three double values and a note. The keyed constructors fix the three key
 * fields, which have no setters. The connection constructor then calls Load with a where clause
 * built from that key. Load copies the first matching row into the fields, Save selects by the
 * same key and then inserts or updates through a command builder, and Delete removes the rows
 * matching the key. All three run on the caller's connection and transaction and turn a
 * SqlException into a failed ResultInfo.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaArac
{
	// public getter & setter functions
	//  Function AracID, Tarih, SevkNo, SurucuID, Guzergah, Gidis, Donus, Aciklama

	public class AracKilometre
	{
		// Variables - Start
		private long m_lngAracID;
		private System.DateTime m_dtmTarih;
		private int m_intSevkNo;
		private long m_lngSurucuID;
		private double m_dblGuzergah;
		private double m_dblGidis;
		private double m_dblDonus;
		private string m_strAciklama;

		// getter/setter for Variables
		public  long AracID
		{
			get
			{
				 return m_lngAracID ;
			}
		}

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

		public  long SurucuID
		{
			get
			{
				 return m_lngSurucuID ;
			}
			set
			{
				m_lngSurucuID = value;
			}
		}

		public  double Guzergah
		{
			get
			{
				 return m_dblGuzergah ;
			}
			set
			{
				m_dblGuzergah = value;
			}
		}

		public  double Gidis
		{
			get
			{
				 return m_dblGidis ;
			}
			set
			{
				m_dblGidis = value;
			}
		}

		public  double Donus
		{
			get
			{
				 return m_dblDonus ;
			}
			set
			{
				m_dblDonus = value;
			}
		}

		public  string Aciklama
		{
			get
			{
				 return m_strAciklama ;
			}
			set
			{
				m_strAciklama = value;
			}
		}

		// Variables - End

		private void Init()
		{
			// Resets every field. Each constructor calls this first and then overwrites the key
			// fields it was given, so non-key fields start at 0 or the empty string, and Tarih is
			// the current time only for the parameterless constructor.
			m_lngAracID = 0;
			m_dtmTarih = System.DateTime.Now;
			m_intSevkNo = 0;
			m_lngSurucuID = 0;
			m_dblGuzergah = 0;
			m_dblGidis = 0;
			m_dblDonus = 0;
			m_strAciklama = "";
		}

		public AracKilometre()
		{
			Init();
		}

		public AracKilometre(long AracID, System.DateTime Tarih, int SevkNo)
		{
			Init();
			m_lngAracID = AracID;
			m_dtmTarih = Tarih;
			m_intSevkNo = SevkNo;
		}

		public AracKilometre(SqlConnection scn, SqlTransaction trn, long AracID, System.DateTime Tarih, int SevkNo)
		{
			Init();
			m_lngAracID = AracID;
			m_dtmTarih = Tarih;
			m_intSevkNo = SevkNo;

			// The key is written into the filter text, with Tarih formatted to whole seconds as
			// yyyy-MM-dd HH:mm:ss. Load's ResultInfo is not checked, so when no row matches or the
			// query fails, the object keeps the given key and Init's defaults.
			Load(scn, trn, "AracID=" + m_lngAracID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString());
		}

		//LoadSave Subs
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{
			string strResult = "";
			string strSQL = "select * from AracKilometre";

			// An empty SqlWhere selects the whole table, and only the first row returned is read
			// below.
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
				// A SqlException is turned into a failed result with status DB.SqlSelect instead
				// of propagating.
				return new ResultInfo(false, "DB.SqlSelect", dbError);
			}

			// Only the first row is copied. With no row the fields stay as they were and the
			// status is Data.NotFound, still in a successful result.
			if(rdr.Read())
			{
				strResult = "Data.Found";

				// Each column is copied only when it is not DBNull, so a null column leaves the
				// field's earlier value. The casts unbox, so each column must arrive exactly as
				// long, DateTime, int or double; otherwise an InvalidCastException escapes
				// uncaught.
				if(rdr["AracID"] != System.DBNull.Value)
				{
					m_lngAracID = (long)rdr["AracID"];
				}

				if(rdr["Tarih"] != System.DBNull.Value)
				{
					m_dtmTarih = (System.DateTime)rdr["Tarih"];
				}

				if(rdr["SevkNo"] != System.DBNull.Value)
				{
					m_intSevkNo = (int)rdr["SevkNo"];
				}

				if(rdr["SurucuID"] != System.DBNull.Value)
				{
					m_lngSurucuID = (long)rdr["SurucuID"];
				}

				if(rdr["Guzergah"] != System.DBNull.Value)
				{
					m_dblGuzergah = (double)rdr["Guzergah"];
				}

				if(rdr["Gidis"] != System.DBNull.Value)
				{
					m_dblGidis = (double)rdr["Gidis"];
				}

				if(rdr["Donus"] != System.DBNull.Value)
				{
					m_dblDonus = (double)rdr["Donus"];
				}

				if(rdr["Aciklama"] != System.DBNull.Value)
				{
					m_strAciklama = rdr["Aciklama"].ToString();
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

			// Selects the existing row for the current key to decide between insert and update.
			// The command builder derives the INSERT or UPDATE from this select's columns.
			SqlDataAdapter da = new SqlDataAdapter("select * from AracKilometre where AracID=" + m_lngAracID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + "", scn);
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			// A command on a connection with a pending local transaction must be enlisted in it,
			// so the select and the generated insert or update each get trn.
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
			
			// If no row matches, a new detached row is filled and added later, which gives an
			// INSERT. Otherwise the first fetched row is modified in place, which gives an UPDATE.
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

			dr["AracID"] = m_lngAracID;
			dr["Tarih"] = m_dtmTarih;
			dr["SevkNo"] = m_intSevkNo;
			dr["SurucuID"] = m_lngSurucuID;
			dr["Guzergah"] = m_dblGuzergah;
			dr["Gidis"] = m_dblGidis;
			dr["Donus"] = m_dblDonus;
			dr["Aciklama"] = m_strAciklama;
			//Field Definition End

			if(!blnExists)
			{
				// Only the new row needs adding. The fetched row is already in the table, and
				// editing it marks it modified.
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

				// The status set above tells the caller which statement failed: DB.SqlInsert or
				// DB.SqlUpdate.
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

			// Uses the same key text as Save. The result's message is the affected row count as
			// text, for example "0" when nothing matched.
			SqlCommand cmd = new SqlCommand("delete from AracKilometre where AracID=" + m_lngAracID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SevkNo=" + m_intSevkNo.ToString() + "", scn, trn);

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
