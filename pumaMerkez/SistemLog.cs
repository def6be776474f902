using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaMerkez
{
	public class SistemLog
	{
		//===============================================================

		// Variables

		//---------------------------------------------------------------

		private long m_lngID;

		private string m_strTrmAgAdi;
		private string m_strTrmKullaniciAdi;
		private DateTime m_dtmIslemZamani;
		private int		 m_intIslemTipi;
		private string m_strIslemAciklama;
		private string m_strIcerik;
		private string m_strYetkiliKullaniciID;
		private string m_strFirma;
		private long	 m_lngKullaniciID;
		private string m_strKayitTip;
		private long	 m_lngKayitID;
		private string m_strKaynakTip;
		private string m_strKaynakID;

		//===============================================================

		// Properties

		//---------------------------------------------------------------

		public long ID
		{
			get { return m_lngID; }
		}

		public string TrmAgAdi
		{
			get { return m_strTrmAgAdi; }
			set { m_strTrmAgAdi = value; }
		}

		public string TrmKullaniciAdi
		{
			get { return m_strTrmKullaniciAdi; }
			set { m_strTrmKullaniciAdi = value; }
		}

		public DateTime IslemZamani
		{
			get { return m_dtmIslemZamani; }
			set { m_dtmIslemZamani = value; }
		}

		public int IslemTipi
		{
			get { return m_intIslemTipi; }
			set { m_intIslemTipi = value; }
		}

		public string IslemAciklama
		{
			get { return m_strIslemAciklama; }
			set { m_strIslemAciklama = value; }
		}

		public string Icerik
		{
			get { return m_strIcerik; }
			set { m_strIcerik = value; }
		}

		public string YetkiliKullaniciID
		{
			get { return m_strYetkiliKullaniciID; }
			set { m_strYetkiliKullaniciID = value; }
		}

		public string Firma
		{
			get { return m_strFirma; }
			set { m_strFirma = value; }
		}

		public long KullaniciID
		{
			get { return m_lngKullaniciID; }
			set { m_lngKullaniciID = value; }
		}

		public string KayitTip
		{
			get { return m_strKayitTip; }
			set { m_strKayitTip = value; }
		}

		public long KayitID
		{
			get { return m_lngKayitID; }
			set { m_lngKayitID = value; }
		}

		public string KaynakTip
		{
			get { return m_strKaynakTip; }
			set { m_strKaynakTip = value; }
		}

		public string KaynakID
		{
			get { return m_strKaynakID; }
			set { m_strKaynakID = value; }
		}

		//===============================================================

		// Constructors

		//---------------------------------------------------------------

		/// <summary>
		/// Initializes fields with default values
		/// </summary>
		private void Init()
		{
			m_lngID = 0;

			m_strTrmAgAdi="";
			m_strTrmKullaniciAdi="";
			m_dtmIslemZamani=DateTime.Now;
			m_intIslemTipi=0;
			m_strIslemAciklama="";
			m_strIcerik="";
			m_strYetkiliKullaniciID="";
			m_strFirma="";
			m_lngKullaniciID=0;
			m_strKayitTip="";
			m_lngKayitID=0;
			m_strKaynakTip="";
			m_strKaynakID="";
		}

		/// <summary>
		/// Default Constructor
		/// </summary>
		public SistemLog()
		{
			Init();
		}

		/// <summary>
		/// Constructor that takes ID
		/// </summary>
		/// <param name="ID">ID</param>
		public SistemLog(long ID)
		{
			Init();

			m_lngID = ID;
		}
	
		/// <summary>
		/// Constructor that takes ID and loads it from DB.
		/// </summary>
		/// <param name="ID">ID</param>
		public SistemLog(SqlConnection scn, SqlTransaction trn, long ID)
		{
			Init();
			
			m_lngID = ID;
			ResultInfo res = Load(scn, trn, "KSL00209=" + m_lngID.ToString());
			if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
		}
	

		//===============================================================

		// Functions

		//---------------------------------------------------------------

		/// <summary>
		/// Loads data from database
		/// </summary>
		/// <returns>Information about operation</returns>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{
			string ResultCode = "";
			
			// Create a SELECT Transact-SQL string
			string strSelect="select * from KSL00000";
			if (SqlWhere!="")
			{
				strSelect=strSelect + " where " + SqlWhere;
			}
			strSelect=strSelect + ";";
			
			// Create SqlCommand to retrieve data
			SqlCommand cmd=new SqlCommand(strSelect, scn, trn);
			
			// DataReader to read retrieved data
			SqlDataReader dr;
			
			// Retrieve data using SqlCommand
            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
			
			// Fill class properties with data from dr
			if (dr.Read())
			{
				ResultCode = "Data.Found";
				
				// KSL00209 ID - bigint - IDENTITY - not null
				if (dr["KSL00209"]!=DBNull.Value)
				{
					m_lngID=(long)dr["KSL00209"];
				}
				
				// KSL03344 TrmAgAdi - nvarchar(20)
				if (dr["KSL03344"]!=DBNull.Value)
				{
					m_strTrmAgAdi=dr["KSL03344"].ToString();
				}
				
				// KSL11913 TrmKullaniciAdi - nvarchar(20)
				if (dr["KSL11913"]!=DBNull.Value)
				{
					m_strTrmKullaniciAdi=dr["KSL11913"].ToString();
				}
				
				// KSL06795 IslemZamani - datetime
				if (dr["KSL06795"]!=DBNull.Value)
				{
					m_dtmIslemZamani=(DateTime)dr["KSL06795"];
				}
				
				// KSL04656 IslemTipi - int
				if (dr["KSL04656"]!=DBNull.Value)
				{
					m_intIslemTipi=(int)dr["KSL04656"];
				}
				
				// KSL09178 IslemAciklama - nvarchar(100)
				if (dr["KSL09178"]!=DBNull.Value)
				{
					m_strIslemAciklama=dr["KSL09178"].ToString();
				}

				// KSL02197 Icerik - text
				if (dr["KSL02197"]!=DBNull.Value)
				{
					m_strIcerik=dr["KSL02197"].ToString();
				}
				
				// KSL16590 YetkiliKullaniciID - nvarchar(20)
				if (dr["KSL16590"]!=DBNull.Value)
				{
					m_strYetkiliKullaniciID=dr["KSL16590"].ToString();
				}
				
				// KSL01543 Firma - nvarchar(50)
				if (dr["KSL01543"]!=DBNull.Value)
				{
					m_strFirma=dr["KSL01543"].ToString();
				}
				
				// KSL06160 KullaniciID - bigint
				if (dr["KSL06160"]!=DBNull.Value)
				{
					m_lngKullaniciID=(long)dr["KSL06160"];
				}
				
				// KSL03767 KayitTip - nvarchar(20)
				if (dr["KSL03767"]!=DBNull.Value)
				{
					m_strKayitTip=dr["KSL03767"].ToString();
				}
				
				// KSL02546 KayitID - bigint
				if (dr["KSL02546"]!=DBNull.Value)
				{
					m_lngKayitID=(long)dr["KSL02546"];
				}
				
				// KSL04635 KaynakTip - nvarchar(20)
				if (dr["KSL04635"]!=DBNull.Value)
				{
					m_strKaynakTip=dr["KSL04635"].ToString();
				}
				
				// KSL03254 KaynakID - nvarchar(50)
				if (dr["KSL03254"]!=DBNull.Value)
				{
					m_strKaynakID=dr["KSL03254"].ToString();
				}
			}
			else
			{
				ResultCode = "Data.NotFound";
			}
			dr.Close();
			dr.Dispose();
			
			// Return Success
			return new ResultInfo(true, ResultCode);
		}

		/// <summary>
		/// Saves instance to database
		/// </summary>
		/// <returns>Information about operation</returns>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
		{
			string ResultCode = "";
			bool blnEditMode=false;
					
			// Create SqlDataAdapter ( for update )
			SqlDataAdapter da=new SqlDataAdapter("select * from KSL00000 where KSL00209=" + m_lngID.ToString(), scn);
			
			// Create SqlCommandBuilder
			SqlCommandBuilder cb=new SqlCommandBuilder(da);
			
			// Asssign transaction to SqlDataAdapter
			da.SelectCommand.Transaction=trn;
			
			// DataTable to hold data
			DataTable dt=new DataTable();
			DataRow dr;

			// Fill DataTable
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
				
			// New record or Existing record ?			
			if ( dt.Rows.Count<=0 )
			{
				// New record
				ResultCode = "DB.SqlInsert";
				
				da.InsertCommand=cb.GetInsertCommand();
				da.InsertCommand.Transaction=trn;
				
				dr=dt.NewRow();
			}
			else
			{
				// Existing record
				ResultCode = "DB.SqlUpdate";
				blnEditMode=true;
				
				da.UpdateCommand=cb.GetUpdateCommand();
				da.UpdateCommand.Transaction=trn;

				dr=dt.Rows[0];				
			}
			
			dr["KSL03344"]=m_strTrmAgAdi;
			dr["KSL11913"]=m_strTrmKullaniciAdi;
			dr["KSL06795"]=m_dtmIslemZamani;
			dr["KSL04656"]=m_intIslemTipi;
			dr["KSL09178"]=m_strIslemAciklama;
			dr["KSL02197"]=m_strIcerik;
			dr["KSL16590"]=m_strYetkiliKullaniciID;
			dr["KSL01543"]=m_strFirma;
			dr["KSL06160"]=m_lngKullaniciID;
			dr["KSL03767"]=m_strKayitTip;
			dr["KSL02546"]=m_lngKayitID;
			dr["KSL04635"]=m_strKaynakTip;
			dr["KSL03254"]=m_strKaynakID;
			
						
			// If record is new, add row to table 
			if ( blnEditMode==false )
				dt.Rows.Add(dr);
							
			// Update the database
			try
			{
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch(SqlException ex)
			{
                dt.Dispose();
			    cb.Dispose();
			    da.Dispose();
				return new ResultInfo(false, ResultCode, ex);
			}
				
			dt.Dispose();
			cb.Dispose();
			da.Dispose();
			
			// A new record takes its row's ID, so a later Save or Delete finds the row
			if ( blnEditMode==false )
			{
				SqlCommand cmdID=new SqlCommand("select @@IDENTITY", scn, trn);
				m_lngID=Convert.ToInt64(cmdID.ExecuteScalar());
				cmdID.Dispose();
			}
			
			// Return Success
			return new ResultInfo(true, ResultCode);
		}

		/// <summary>
		/// Checks in use status of class
		/// </summary>
		/// <returns>Information about operation</returns>
		public long InUse(SqlConnection scn, SqlTransaction trn)
		{
			return 0;
		}

		/// <summary>
		/// Deletes data from database
		/// </summary>
		/// <returns>Information about operation</returns>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
		{
			int RowCount=0;
			string strDelete="delete from KSL00000 where KSL00209=" + m_lngID.ToString();
			
			SqlCommand cmd=new SqlCommand(strDelete, scn, trn);
				
			try
			{
				RowCount = cmd.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
			    cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", ex);
			}
				
			cmd.Dispose();
			
			return new ResultInfo(true, RowCount.ToString());
		}

		//===============================================================
	}
}
