/*
 * Maps one row of the SevkiyatPlan table, keyed by the text Kod together with CariID and StokID,
 * and holds two double-and-string pairs: Miktar1/Birim1 and Miktar2/Birim2. The key fields are set
 * only by the constructors or by Load. The connection constructor loads the matching row and
 * throws if the query fails. Save selects by the key and then inserts or updates through a command
 * builder, and Delete removes matching rows. Save and Delete pass Kod as the @Kod parameter, while
 * the constructor embeds it as a quoted literal.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaArac
{
	// public getter & setter functions
	//  Function Kod, CariID, StokID, Miktar1, Birim1, Miktar2, Birim2

	public class SevkiyatPlan
	{
		// Variables - Start
		private string m_strKod;
		private long m_lngCariID;
		private long m_lngStokID;
		private double m_dblMiktar1;
		private string m_strBirim1;
		private double m_dblMiktar2;
		private string m_strBirim2;

		// getter/setter for Variables
		public  string Kod
		{
			get
			{
				 return m_strKod ;
			}
		}

		public  long CariID
		{
			get
			{
				 return m_lngCariID ;
			}
		}

		public  long StokID
		{
			get
			{
				 return m_lngStokID ;
			}
		}

		public  double Miktar1
		{
			get
			{
				 return m_dblMiktar1 ;
			}
			set
			{
				m_dblMiktar1 = value;
			}
		}

		public  string Birim1
		{
			get
			{
				 return m_strBirim1 ;
			}
			set
			{
				m_strBirim1 = value;
			}
		}

		public  double Miktar2
		{
			get
			{
				 return m_dblMiktar2 ;
			}
			set
			{
				m_dblMiktar2 = value;
			}
		}

		public  string Birim2
		{
			get
			{
				 return m_strBirim2 ;
			}
			set
			{
				m_strBirim2 = value;
			}
		}

		// Variables - End

		private void Init()
		{
			m_strKod = "";
			m_lngCariID = 0;
			m_lngStokID = 0;
			m_dblMiktar1 = 0;
			m_strBirim1 = "";
			m_dblMiktar2 = 0;
			m_strBirim2 = "";
		}

		public SevkiyatPlan()
		{
			Init();
		}

		public SevkiyatPlan(string Kod, long CariID, long StokID)
		{
			Init();
			m_strKod = Kod;
			m_lngCariID = CariID;
			m_lngStokID = StokID;
		}

		public SevkiyatPlan(SqlConnection scn, SqlTransaction trn, string Kod, long CariID, long StokID)
		{
			Init();
			m_strKod = Kod;
			m_lngCariID = CariID;
			m_lngStokID = StokID;

			// Single quotes in Kod are doubled so they stay inside the literal, so A'B becomes
			// 'A''B'. A null Kod throws NullReferenceException here.
			ResultInfo res = Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "' and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString());
			// Only a failed query throws, wrapping the SqlException. A missing row returns success
			// with Data.NotFound, so the object keeps its given key and default data.
			if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
		}

		//LoadSave Subs
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{
			string strResult = "";
			string strSQL = "select * from SevkiyatPlan";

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

			// Only the first row is copied, and null columns leave the current values in place.
			if(rdr.Read())
			{
				strResult = "Data.Found";

				// Text columns are read with ToString, while numeric ones are unboxed as long or
				// double. Those need the columns to come back as bigint and float.
				if(rdr["Kod"] != System.DBNull.Value)
				{
					m_strKod = rdr["Kod"].ToString();
				}

				if(rdr["CariID"] != System.DBNull.Value)
				{
					m_lngCariID = (long)rdr["CariID"];
				}

				if(rdr["StokID"] != System.DBNull.Value)
				{
					m_lngStokID = (long)rdr["StokID"];
				}

				if(rdr["Miktar1"] != System.DBNull.Value)
				{
					m_dblMiktar1 = (double)rdr["Miktar1"];
				}

				if(rdr["Birim1"] != System.DBNull.Value)
				{
					m_strBirim1 = rdr["Birim1"].ToString();
				}

				if(rdr["Miktar2"] != System.DBNull.Value)
				{
					m_dblMiktar2 = (double)rdr["Miktar2"];
				}

				if(rdr["Birim2"] != System.DBNull.Value)
				{
					m_strBirim2 = rdr["Birim2"].ToString();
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

			// Kod goes in as @Kod while the numeric keys are inlined. The command builder derives
			// the INSERT or UPDATE from this select's schema.
			SqlDataAdapter da = new SqlDataAdapter("select * from SevkiyatPlan where Kod=@Kod and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + "", scn);
			da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			// Every command must carry trn because the connection may hold a pending local
			// transaction.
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
			
			// If no row matches, a new row is added and inserted. Otherwise the first fetched row
			// is updated in place.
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

			dr["Kod"] = m_strKod;
			dr["CariID"] = m_lngCariID;
			dr["StokID"] = m_lngStokID;
			dr["Miktar1"] = m_dblMiktar1;
			dr["Birim1"] = m_strBirim1;
			dr["Miktar2"] = m_dblMiktar2;
			dr["Birim2"] = m_strBirim2;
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

				// The failure status says whether the insert or the update was attempted.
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

			// Uses the same key as Save, with Kod parameterized. The message returns the affected
			// row count, so "0" means nothing matched.
			SqlCommand cmd = new SqlCommand("delete from SevkiyatPlan where Kod=@Kod and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + "", scn, trn);
			cmd.Parameters.AddWithValue("@Kod", m_strKod.ToString());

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
