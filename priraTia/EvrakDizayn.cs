using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	/// <summary>
	/// Design record looked up by DizaynKodu. Its only reads are through the loading constructor.
	/// </summary>
	public class EvrakDizayn
	{
		#region Properties

		private string m_strDizaynKodu;
		private string m_strEvrakTip;
		private string m_strEvrakTaslak;

		public string DizaynKodu { get { return m_strDizaynKodu; } }
		public string EvrakTip { get { return m_strEvrakTip; } set { this.m_strEvrakTip = value; } }
		public string EvrakTaslak { get { return m_strEvrakTaslak; } set { this.m_strEvrakTaslak = value; } }

		private void Init()
		{
			this.m_strDizaynKodu="";
			this.m_strEvrakTip="";
			this.m_strEvrakTaslak="";
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakDizayn()
		{
			Init();
		}//end of EvrakDizayn()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakDizayn(string DizaynKodu)
		{
			Init();

			//Copy inputs
			this.m_strDizaynKodu=DizaynKodu;
		}//end of EvrakDizayn()

		/// <summary>
		/// Instantiate a new object and load column data from db
		/// </summary>
		public EvrakDizayn(SqlConnection scn,SqlTransaction trn,string DizaynKodu)
		{
			Init();

			//Copy inputs
			this.m_strDizaynKodu=DizaynKodu;

			// The key is passed as a parameter. Load's result is not checked here. A query error
			// or a missing row leaves EvrakTip and EvrakTaslak empty, with DizaynKodu as given.
			Load(scn,trn,"DizaynKodu=@DizaynKodu",new SqlParameter[] {new SqlParameter("@DizaynKodu",m_strDizaynKodu)});
		}//end of EvrakDizayn()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Load all info from database
		/// </summary>
		private ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,SqlParameter[] Parameters)
		{
			// Only the first row read is used. Found or not found is reported in the message as
			// "Data.Found" or "Data.NotFound" with Success true. Only a SqlException gives Success
			// false.
			String strResult="";

			String strSql;
			strSql = "select * from EvrakDizayn";
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			strSql = strSql + ";";

			SqlCommand cmd = new SqlCommand(strSql,scn,trn);
			// The parameter names must match the placeholders written in SqlWhere.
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
				strResult="Data.Found";

				// Each column goes through ToString, so it accepts any column type. A null column
				// keeps the value set before the read.
				if(sqlr["DizaynKodu"] != System.DBNull.Value) m_strDizaynKodu=sqlr["DizaynKodu"].ToString();
				if(sqlr["EvrakTip"] != System.DBNull.Value) m_strEvrakTip=sqlr["EvrakTip"].ToString();
				if(sqlr["EvrakTaslak"] != System.DBNull.Value) m_strEvrakTaslak=sqlr["EvrakTaslak"].ToString();
			}
			else
			{
				strResult="Data.NotFound";
			}
			sqlr.Close();
			sqlr.Dispose();
			cmd.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()

		#endregion //Public Methods
	}//end of class EvrakDizayn
}//end of namespace priraTia
