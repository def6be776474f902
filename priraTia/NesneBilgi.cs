/*
 * Maps one NesneBilgi row, identified by Modul, NesneTip, NesneID and BilgiNo, to an object that
 * can be read, written back or deleted. The key is fixed at construction, and the loading
 * constructor passes a parameterized key condition to the private Load, which copies the first
 * matching row into the fields. Save selects the row by the same key and lets a SqlCommandBuilder
 * generate an insert or an update, and Delete removes by key. All three use the caller's
 * connection and transaction, and a SqlException caught while querying or writing becomes a failed
 * ResultInfo whose message names the step.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneBilgi
	{
		#region Properties

		private string m_strModul;
		private string m_strNesneTip;
		private long m_lngNesneID;
		private int m_intBilgiNo;
		private string m_strBaslik;
		private int m_intVeriTipi;
		private string m_strVeriFormat;
		private string m_strMetinDeger;
		private double m_dblSayisalDeger;
		private DateTime m_dtmTarihSaatDeger;

		public string Modul { get { return m_strModul; } }
		public string NesneTip { get { return m_strNesneTip; } }
		public long NesneID { get { return m_lngNesneID; } }
		public int BilgiNo { get { return m_intBilgiNo; } }
		public string Baslik { get { return m_strBaslik; } set { this.m_strBaslik = value; } }
		public int VeriTipi { get { return m_intVeriTipi; } set { this.m_intVeriTipi = value; } }
		public string VeriFormat { get { return m_strVeriFormat; } set { this.m_strVeriFormat = value; } }
		public string MetinDeger { get { return m_strMetinDeger; } set { this.m_strMetinDeger = value; } }
		public double SayisalDeger { get { return m_dblSayisalDeger; } set { this.m_dblSayisalDeger = value; } }
		public DateTime TarihSaatDeger { get { return m_dtmTarihSaatDeger; } set { this.m_dtmTarihSaatDeger = value; } }

		private void Init()
		{
			this.m_strModul="";
			this.m_strNesneTip="";
			this.m_lngNesneID=0;
			this.m_intBilgiNo=0;
			this.m_strBaslik="";
			this.m_intVeriTipi=0;
			this.m_strVeriFormat="";
			this.m_strMetinDeger="";
			this.m_dblSayisalDeger=0;
			// Because the date starts at the current time, a row with a NULL TarihSaatDeger keeps
			// that time after Load, and a later Save writes it into the column.
			this.m_dtmTarihSaatDeger=DateTime.Now;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneBilgi()
		{
			Init();
		}//end of NesneBilgi()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneBilgi(string Modul,string NesneTip,long NesneID,int BilgiNo)
		{
			Init();

			//Copy inputs
			this.m_strModul=Modul;
			this.m_strNesneTip=NesneTip;
			this.m_lngNesneID=NesneID;
			this.m_intBilgiNo=BilgiNo;
		}//end of NesneBilgi()

		/// <summary>
		/// Instantiate a new object and load column data from db
		/// </summary>
		public NesneBilgi(SqlConnection scn,SqlTransaction trn,string Modul,string NesneTip,long NesneID,int BilgiNo)
		{
			Init();

			//Copy inputs
			this.m_strModul=Modul;
			this.m_strNesneTip=NesneTip;
			this.m_lngNesneID=NesneID;
			this.m_intBilgiNo=BilgiNo;

			// Load's ResultInfo is not kept. A missing row or a failed query leaves the object
			// holding the given key and Init's defaults.
			Load(scn,trn,"Modul=@Modul and NesneTip=@NesneTip and NesneID=@NesneID and BilgiNo=@BilgiNo",new SqlParameter[] {new SqlParameter("@Modul",m_strModul),new SqlParameter("@NesneTip",m_strNesneTip),new SqlParameter("@NesneID",m_lngNesneID),new SqlParameter("@BilgiNo",m_intBilgiNo)});
		}//end of NesneBilgi()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Load all info from database
		/// </summary>
		private ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,SqlParameter[] Parameters)
		{
			String strResult="";

			String strSql;
			strSql = "select * from NesneBilgi";
			// The where text comes only from the loading constructor: the fixed key condition,
			// with its values passed as parameters.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			strSql = strSql + ";";

			SqlCommand cmd = new SqlCommand(strSql,scn,trn);
			// Each call gets newly built parameters, because a SqlParameter can belong to only one
			// command's collection and adding it to a second throws.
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
				// Only the first row is used. A column is copied only when it isn't NULL, so a
				// NULL keeps the Init default, and the key fields take the stored values.
				strResult="Data.Found";

				if(sqlr["Modul"] != System.DBNull.Value) m_strModul=sqlr["Modul"].ToString();
				if(sqlr["NesneTip"] != System.DBNull.Value) m_strNesneTip=sqlr["NesneTip"].ToString();
				if(sqlr["NesneID"] != System.DBNull.Value) m_lngNesneID=(long)sqlr["NesneID"];
				if(sqlr["BilgiNo"] != System.DBNull.Value) m_intBilgiNo=(int)sqlr["BilgiNo"];
				if(sqlr["Baslik"] != System.DBNull.Value) m_strBaslik=sqlr["Baslik"].ToString();
				if(sqlr["VeriTipi"] != System.DBNull.Value) m_intVeriTipi=(int)sqlr["VeriTipi"];
				if(sqlr["VeriFormat"] != System.DBNull.Value) m_strVeriFormat=sqlr["VeriFormat"].ToString();
				if(sqlr["MetinDeger"] != System.DBNull.Value) m_strMetinDeger=sqlr["MetinDeger"].ToString();
				if(sqlr["SayisalDeger"] != System.DBNull.Value) m_dblSayisalDeger=(double)sqlr["SayisalDeger"];
				if(sqlr["TarihSaatDeger"] != System.DBNull.Value) m_dtmTarihSaatDeger=(DateTime)sqlr["TarihSaatDeger"];
			}
			else
			{
				// No matching row still counts as success. Callers tell the cases apart by the
				// message, Data.Found or Data.NotFound.
				strResult="Data.NotFound";
			}
			// Closing the reader frees the connection, since SqlClient refuses another command
			// while a reader is open unless MARS is enabled.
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

			SqlDataAdapter da=new SqlDataAdapter("select * from NesneBilgi where " + "Modul=@Modul and NesneTip=@NesneTip and NesneID=@NesneID and BilgiNo=@BilgiNo",scn);
			da.SelectCommand.Parameters.AddRange(new SqlParameter[] {new SqlParameter("@Modul",m_strModul),new SqlParameter("@NesneTip",m_strNesneTip),new SqlParameter("@NesneID",m_lngNesneID),new SqlParameter("@BilgiNo",m_intBilgiNo)});
			// SqlCommandBuilder derives the insert and update from this select. The update needs
			// the table's key columns in the result, or GetUpdateCommand throws
			// InvalidOperationException.
			SqlCommandBuilder cmdb=new SqlCommandBuilder(da);
			// This is set before Fill and before the builder reads the schema, because SqlClient
			// rejects a command without the Transaction while its connection has one pending.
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
			// Zero rows means an insert through a new DataRow, with message DB.SqlInsert.
			// Otherwise the first fetched row is edited for an update.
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

			dr["Modul"]=m_strModul;
			dr["NesneTip"]=m_strNesneTip;
			dr["NesneID"]=m_lngNesneID;
			dr["BilgiNo"]=m_intBilgiNo;
			dr["Baslik"]=m_strBaslik;
			dr["VeriTipi"]=m_intVeriTipi;
			dr["VeriFormat"]=m_strVeriFormat;
			dr["MetinDeger"]=m_strMetinDeger;
			dr["SayisalDeger"]=m_dblSayisalDeger;
			dr["TarihSaatDeger"]=m_dtmTarihSaatDeger;

			// Only the new row is added. The fetched row already belongs to dt, and adding it
			// again would throw.
			if(!blnUpdate) dt.Rows.Add(dr);

			try
			{
				// Update runs the command for the row's state. A DBConcurrencyException, raised
				// when an update matches no row, isn't a SqlException and reaches the caller.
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

		/// <summary>
		/// Delete the object from database
		/// </summary>
		public ResultInfo Delete(SqlConnection scn,SqlTransaction trn)
		{
			int intResult=0;
			SqlCommand cmd=new SqlCommand("delete from NesneBilgi where " + "Modul=@Modul and NesneTip=@NesneTip and NesneID=@NesneID and BilgiNo=@BilgiNo",scn,trn);
			cmd.Parameters.AddRange(new SqlParameter[] {new SqlParameter("@Modul",m_strModul),new SqlParameter("@NesneTip",m_strNesneTip),new SqlParameter("@NesneID",m_lngNesneID),new SqlParameter("@BilgiNo",m_intBilgiNo)});
			try
			{
				intResult=cmd.ExecuteNonQuery();
			}
			catch (SqlException oErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlDelete",oErr);
			}

			cmd.Dispose();

			// A key with no stored row still succeeds, with message "0". One deleted row gives
			// "1".
			return new ResultInfo(true,intResult.ToString());
		}//end of Delete()

		#endregion //Public Methods
	}//end of class NesneBilgi
}//end of namespace priraTia
