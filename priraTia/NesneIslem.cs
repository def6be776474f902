/*
 * Maps one NesneIslem row to an object identified by ten columns: IslemKod, StokID, DepoID,
 * CariID, KaynakTip, Marka and Kod1 to Kod4, all fixed at construction. Tarih is the only other
 * field and the only settable one. The loading constructor fills Tarih, and re-reads the key, from
 * the first row matching all ten through the private Load. Save looks up the row by the same
 * condition and has a SqlCommandBuilder generate an insert or an update. Both return a ResultInfo,
 * and SqlExceptions from running the commands are caught into a failed result.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneIslem
	{
		#region Properties

		private string m_strIslemKod;
		private long m_lngStokID;
		private long m_lngDepoID;
		private long m_lngCariID;
		private string m_strKaynakTip;
		private string m_strMarka;
		private string m_strKod1;
		private string m_strKod2;
		private string m_strKod3;
		private string m_strKod4;
		private DateTime m_dtmTarih;

		public string IslemKod { get { return m_strIslemKod; } }
		public long StokID { get { return m_lngStokID; } }
		public long DepoID { get { return m_lngDepoID; } }
		public long CariID { get { return m_lngCariID; } }
		public string KaynakTip { get { return m_strKaynakTip; } }
		public string Marka { get { return m_strMarka; } }
		public string Kod1 { get { return m_strKod1; } }
		public string Kod2 { get { return m_strKod2; } }
		public string Kod3 { get { return m_strKod3; } }
		public string Kod4 { get { return m_strKod4; } }
		public DateTime Tarih { get { return m_dtmTarih; } set { this.m_dtmTarih = value; } }

		private void Init()
		{
			this.m_strIslemKod="";
			this.m_lngStokID=0;
			this.m_lngDepoID=0;
			this.m_lngCariID=0;
			this.m_strKaynakTip="";
			this.m_strMarka="";
			this.m_strKod1="";
			this.m_strKod2="";
			this.m_strKod3="";
			this.m_strKod4="";
			// Tarih starts at DateTime.MinValue and keeps it when no row is found or its Tarih is
			// NULL. Save then writes that value.
			this.m_dtmTarih=DateTime.MinValue;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneIslem()
		{
			Init();
		}//end of NesneIslem()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneIslem(string IslemKod,long StokID,long DepoID,long CariID,string KaynakTip,string Marka,string Kod1,string Kod2,string Kod3,string Kod4)
		{
			Init();

			//Copy inputs
			this.m_strIslemKod=IslemKod;
			this.m_lngStokID=StokID;
			this.m_lngDepoID=DepoID;
			this.m_lngCariID=CariID;
			this.m_strKaynakTip=KaynakTip;
			this.m_strMarka=Marka;
			this.m_strKod1=Kod1;
			this.m_strKod2=Kod2;
			this.m_strKod3=Kod3;
			this.m_strKod4=Kod4;
		}//end of NesneIslem()

		/// <summary>
		/// Instantiate a new object and load column data from db
		/// </summary>
		public NesneIslem(SqlConnection scn,SqlTransaction trn,string IslemKod,long StokID,long DepoID,long CariID,string KaynakTip,string Marka,string Kod1,string Kod2,string Kod3,string Kod4)
		{
			Init();

			//Copy inputs
			this.m_strIslemKod=IslemKod;
			this.m_lngStokID=StokID;
			this.m_lngDepoID=DepoID;
			this.m_lngCariID=CariID;
			this.m_strKaynakTip=KaynakTip;
			this.m_strMarka=Marka;
			this.m_strKod1=Kod1;
			this.m_strKod2=Kod2;
			this.m_strKod3=Kod3;
			this.m_strKod4=Kod4;

			// Load's result is dropped, so a missing row or a failed query leaves the given key
			// with Tarih at DateTime.MinValue.
			Load(scn,trn,"IslemKod=@IslemKod and StokID=@StokID and DepoID=@DepoID and CariID=@CariID and KaynakTip=@KaynakTip and Marka=@Marka and Kod1=@Kod1 and Kod2=@Kod2 and Kod3=@Kod3 and Kod4=@Kod4",new SqlParameter[] {new SqlParameter("@IslemKod",m_strIslemKod),new SqlParameter("@StokID",m_lngStokID),new SqlParameter("@DepoID",m_lngDepoID),new SqlParameter("@CariID",m_lngCariID),new SqlParameter("@KaynakTip",m_strKaynakTip),new SqlParameter("@Marka",m_strMarka),new SqlParameter("@Kod1",m_strKod1),new SqlParameter("@Kod2",m_strKod2),new SqlParameter("@Kod3",m_strKod3),new SqlParameter("@Kod4",m_strKod4)});
		}//end of NesneIslem()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Load all info from database
		/// </summary>
		private ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,SqlParameter[] Parameters)
		{
			String strResult="";

			String strSql;
			strSql = "select * from NesneIslem";
			// The where text is the loading constructor's ten-column key condition. Because it
			// compares with =, a stored NULL in any key column never matches, so such a row is
			// found neither here nor by Save.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			strSql = strSql + ";";

			SqlCommand cmd = new SqlCommand(strSql,scn,trn);
			// These parameter objects were built for this call alone, since a SqlParameter already
			// in another command's collection can't be added.
			cmd.Parameters.AddRange(Parameters);

			SqlDataReader sqlr;
			try
			{
				sqlr = cmd.ExecuteReader();
			}
			catch (SqlException oErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}

			// Read the first record and fill current class
			if (sqlr.Read()) 
			{
				// Only the first row is copied, column by column, and only where the column isn't
				// NULL.
				strResult="Data.Found";

				if(sqlr["IslemKod"] != System.DBNull.Value) m_strIslemKod=sqlr["IslemKod"].ToString();
				if(sqlr["StokID"] != System.DBNull.Value) m_lngStokID=(long)sqlr["StokID"];
				if(sqlr["DepoID"] != System.DBNull.Value) m_lngDepoID=(long)sqlr["DepoID"];
				if(sqlr["CariID"] != System.DBNull.Value) m_lngCariID=(long)sqlr["CariID"];
				if(sqlr["KaynakTip"] != System.DBNull.Value) m_strKaynakTip=sqlr["KaynakTip"].ToString();
				if(sqlr["Marka"] != System.DBNull.Value) m_strMarka=sqlr["Marka"].ToString();
				if(sqlr["Kod1"] != System.DBNull.Value) m_strKod1=sqlr["Kod1"].ToString();
				if(sqlr["Kod2"] != System.DBNull.Value) m_strKod2=sqlr["Kod2"].ToString();
				if(sqlr["Kod3"] != System.DBNull.Value) m_strKod3=sqlr["Kod3"].ToString();
				if(sqlr["Kod4"] != System.DBNull.Value) m_strKod4=sqlr["Kod4"].ToString();
				if(sqlr["Tarih"] != System.DBNull.Value) m_dtmTarih=(DateTime)sqlr["Tarih"];
			}
			else
			{
				// Not finding the row is still a success. Only the message, Data.Found or
				// Data.NotFound, tells the cases apart.
				strResult="Data.NotFound";
			}
			// The reader is closed before returning so the connection can run its next command.
			sqlr.Close();
			sqlr.Dispose();
			cmd.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()

		/// <summary>
		/// Save all info to database
		/// </summary>
		public ResultInfo Save(SqlConnection scn,SqlTransaction trn)
		{
			String strResult="";
			bool blnUpdate=false;

			SqlDataAdapter da=new SqlDataAdapter("select * from NesneIslem where " + "IslemKod=@IslemKod and StokID=@StokID and DepoID=@DepoID and CariID=@CariID and KaynakTip=@KaynakTip and Marka=@Marka and Kod1=@Kod1 and Kod2=@Kod2 and Kod3=@Kod3 and Kod4=@Kod4",scn);
			// Fresh parameters carry the current key values. A null string key gives a parameter
			// without a value, which SqlClient rejects as not supplied.
			da.SelectCommand.Parameters.AddRange(new SqlParameter[] {new SqlParameter("@IslemKod",m_strIslemKod),new SqlParameter("@StokID",m_lngStokID),new SqlParameter("@DepoID",m_lngDepoID),new SqlParameter("@CariID",m_lngCariID),new SqlParameter("@KaynakTip",m_strKaynakTip),new SqlParameter("@Marka",m_strMarka),new SqlParameter("@Kod1",m_strKod1),new SqlParameter("@Kod2",m_strKod2),new SqlParameter("@Kod3",m_strKod3),new SqlParameter("@Kod4",m_strKod4)});
			// The builder derives the insert and update from this select. The update therefore
			// needs key column information in its result, or GetUpdateCommand throws
			// InvalidOperationException.
			SqlCommandBuilder cmdb=new SqlCommandBuilder(da);
			// The command joins the transaction before Fill and before the builder reads the
			// schema with it.
			da.SelectCommand.Transaction = trn;
			DataTable dt=new DataTable();

			try
			{
				da.Fill(dt);
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}

			DataRow dr;
			// Zero rows means an insert through a new row, with message DB.SqlInsert. Otherwise
			// the first fetched row is updated, with message DB.SqlUpdate.
			if( dt.Rows.Count<=0 )
			{
				strResult="DB.SqlInsert";

				da.InsertCommand=cmdb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr=dt.NewRow();
			}
			else
			{
				strResult="DB.SqlUpdate";
				blnUpdate=true;

				da.UpdateCommand=cmdb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr=dt.Rows[0];
			}

			dr["IslemKod"]=m_strIslemKod;
			dr["StokID"]=m_lngStokID;
			dr["DepoID"]=m_lngDepoID;
			dr["CariID"]=m_lngCariID;
			dr["KaynakTip"]=m_strKaynakTip;
			dr["Marka"]=m_strMarka;
			dr["Kod1"]=m_strKod1;
			dr["Kod2"]=m_strKod2;
			dr["Kod3"]=m_strKod3;
			dr["Kod4"]=m_strKod4;
			// All ten key fields are written back with the values they were selected by, so an
			// update changes only Tarih.
			dr["Tarih"]=m_dtmTarih;

			// Only the new row is added, because the fetched one is already in dt.
			if(!blnUpdate) dt.Rows.Add(dr);

			try
			{
				// Update runs the command matching the row's state. A DBConcurrencyException,
				// raised when an update affects no row, is not a SqlException and reaches the
				// caller.
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				return new ResultInfo(false,strResult,oErr);
			}

			dt.Dispose();
			cmdb.Dispose();
			da.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Save()

		#endregion //Public Methods
	}//end of class NesneIslem
}//end of namespace priraTia
