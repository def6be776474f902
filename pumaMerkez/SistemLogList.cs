using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaMerkez
{
	public class SistemLogList : System.Collections.Generic.List<SistemLog>
	{
		//===============================================================

		// Functions

		//---------------------------------------------------------------

		/// <summary>
		/// Initializes instance
		/// </summary>
		public void Init()
		{
			Clear();
		}

		/// <summary>
		/// Loads data from database
		/// </summary>
		/// <returns>Information about operation</returns>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			Init();
			
			// Create a SELECT Transact-SQL string
			string strSelect="select * from KSL00000";
			
			if (SqlWhere!="")
			{
				strSelect=strSelect + " where " + SqlWhere;
			}
			if (SqlOrder!="")
			{
				strSelect=strSelect + " order by " + SqlOrder;
			}
			strSelect=strSelect + ";";
			
			// Create DataTable to hold data
			DataTable dtbl = new DataTable();
			
			// Create SqlDataAdapter to retrieve data
			SqlDataAdapter da=new SqlDataAdapter(strSelect, scn);
			
			// Asssign transaction to SqlDataAdapter
			da.SelectCommand.Transaction=trn;
			
			try
			{
				da.Fill(dtbl);
			}
            catch (SqlException ex)
            {
                dtbl.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
			da.Dispose();
			

			// Fill Columns
			string RetMessage=dtbl.Rows.Count.ToString();

			foreach(DataRow dr in dtbl.Rows)
			{
				SistemLog objSistemLog=new SistemLog((long)dr["KSL00209"]);
				
				// KSL00209 - ID - bigint - NotNull
				// KSL03344 - TrmAgAdi - nvarchar(20)
				if (dr["KSL03344"]!=DBNull.Value)
				{
					objSistemLog.TrmAgAdi=(string)dr["KSL03344"];
				}
				
				// KSL11913 - TrmKullaniciAdi - nvarchar(20)
				if (dr["KSL11913"]!=DBNull.Value)
				{
					objSistemLog.TrmKullaniciAdi=(string)dr["KSL11913"];
				}
				
				// KSL06795 - IslemZamani - datetime
				if (dr["KSL06795"]!=DBNull.Value)
				{
					objSistemLog.IslemZamani=(DateTime)dr["KSL06795"];
				}
				
				// KSL04656 - IslemTipi - int
				if (dr["KSL04656"]!=DBNull.Value)
				{
					objSistemLog.IslemTipi=(int)dr["KSL04656"];
				}
				
				// KSL09178 - IslemAciklama - nvarchar(100)
				if (dr["KSL09178"]!=DBNull.Value)
				{
					objSistemLog.IslemAciklama=(string)dr["KSL09178"];
				}
				
				// KSL02197 - Icerik - text
				if (dr["KSL02197"]!=DBNull.Value)
				{
					objSistemLog.Icerik=(string)dr["KSL02197"];
				}
				
				// KSL16590 - YetkiliKullaniciID - nvarchar(20)
				if (dr["KSL16590"]!=DBNull.Value)
				{
					objSistemLog.YetkiliKullaniciID=(string)dr["KSL16590"];
				}
				
				// KSL01543 - Firma - nvarchar(50)
				if (dr["KSL01543"]!=DBNull.Value)
				{
					objSistemLog.Firma=(string)dr["KSL01543"];
				}
				
				// KSL06160 - KullaniciID - bigint
				if (dr["KSL06160"]!=DBNull.Value)
				{
					objSistemLog.KullaniciID=(long)dr["KSL06160"];
				}
				
				// KSL03767 - KayitTip - nvarchar(20)
				if (dr["KSL03767"]!=DBNull.Value)
				{
					objSistemLog.KayitTip=(string)dr["KSL03767"];
				}
				
				// KSL02546 - KayitID - bigint
				if (dr["KSL02546"]!=DBNull.Value)
				{
					objSistemLog.KayitID=(long)dr["KSL02546"];
				}
				
				// KSL04635 - KaynakTip - nvarchar(20)
				if (dr["KSL04635"]!=DBNull.Value)
				{
					objSistemLog.KaynakTip=(string)dr["KSL04635"];
				}
				
				// KSL03254 - KaynakID - nvarchar(50)
				if (dr["KSL03254"]!=DBNull.Value)
				{
					objSistemLog.KaynakID=(string)dr["KSL03254"];
				}
				

				Add(objSistemLog);
			}
			
			dtbl.Dispose();
			
			// Return Success
			return new ResultInfo(true, RetMessage);

		}

		/// <summary>
		/// Retrieves index of element that has ID field set to specified
		/// </summary>
		/// <returns>Index if found succesfully, otherwise -1</returns>
		public int IndexOf(long ID)
		{
			bool find;

			foreach(SistemLog objSistemLog in this)
			{
				find=true;
				if ( objSistemLog.ID!=ID ) find=false;
				if ( find==true ) 
				{
					return IndexOf(objSistemLog);
				}
			}

			return -1;

		}

		/// <summary>
		/// Retrieves element that has ID field set to specified
		/// </summary>
		/// <returns>element if found succesfully, otherwise null</returns>
		public virtual SistemLog this[long ID]
		{

			get
			{
				int Index = IndexOf(ID);
				if (Index < 0)
				{
					return null;
				}
				else
				{
					return base[Index];
				}
			}
		}

		//===============================================================

	}
	
}
