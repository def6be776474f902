/*
 * Reads one Parametre row, keyed by Modul and Kod, into an object. The loading constructor passes
 * the key as parameters to the private Load, which copies the first matching row into the fields.
 * Init's defaults remain for NULL columns and for a key that isn't stored.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class Parametre
	{
		#region Properties

		private string m_strModul;
		private string m_strKod;
		private string m_strBaslik;
		private string m_strVeriTipi;
		private string m_strMetinDeger;
		private double m_dblSayisalDeger;
		private DateTime m_dtmTarihSaatDeger;

		public string Modul { get { return m_strModul; } }
		public string Kod { get { return m_strKod; } }
		public string Baslik { get { return m_strBaslik; } set { this.m_strBaslik = value; } }
		public string VeriTipi { get { return m_strVeriTipi; } set { this.m_strVeriTipi = value; } }
		public string MetinDeger { get { return m_strMetinDeger; } set { this.m_strMetinDeger = value; } }
		public double SayisalDeger { get { return m_dblSayisalDeger; } set { this.m_dblSayisalDeger = value; } }
		public DateTime TarihSaatDeger { get { return m_dtmTarihSaatDeger; } set { this.m_dtmTarihSaatDeger = value; } }

		private void Init()
		{
			this.m_strModul="";
			this.m_strKod="";
			this.m_strBaslik="";
			this.m_strVeriTipi="";
			this.m_strMetinDeger="";
			this.m_dblSayisalDeger=0;
			// The date defaults to DateTime.MinValue, so a missing row or a NULL column shows as
			// that value, and the text fields as empty strings.
			this.m_dtmTarihSaatDeger=DateTime.MinValue;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public Parametre()
		{
			Init();
		}//end of Parametre()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public Parametre(string Modul,string Kod)
		{
			Init();

			//Copy inputs
			this.m_strModul=Modul;
			this.m_strKod=Kod;
		}//end of Parametre()

		/// <summary>
		/// Instantiate a new object and load column data from db
		/// </summary>
		public Parametre(SqlConnection scn,SqlTransaction trn,string Modul,string Kod)
		{
			Init();

			//Copy inputs
			this.m_strModul=Modul;
			this.m_strKod=Kod;

			// Load's ResultInfo is not kept. A failed query or a missing row leaves Baslik,
			// VeriTipi and the values at their defaults.
			Load(scn,trn,"Modul=@Modul and Kod=@Kod",new SqlParameter[] {new SqlParameter("@Modul",m_strModul),new SqlParameter("@Kod",m_strKod)});
		}//end of Parametre()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Load all info from database
		/// </summary>
		private ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,SqlParameter[] Parameters)
		{
			String strResult="";

			String strSql;
			strSql = "select * from Parametre";
			// SqlWhere is the key condition from the constructor, and the key values travel as
			// parameters.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			strSql = strSql + ";";

			SqlCommand cmd = new SqlCommand(strSql,scn,trn);
			// The parameter objects were created for this one call, since a SqlParameter can
			// belong to only one command's collection.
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
				// Only the first row is copied, and the stored Modul and Kod replace those passed
				// in.
				strResult="Data.Found";

				if(sqlr["Modul"] != System.DBNull.Value) m_strModul=sqlr["Modul"].ToString();
				if(sqlr["Kod"] != System.DBNull.Value) m_strKod=sqlr["Kod"].ToString();
				if(sqlr["Baslik"] != System.DBNull.Value) m_strBaslik=sqlr["Baslik"].ToString();
				if(sqlr["VeriTipi"] != System.DBNull.Value) m_strVeriTipi=sqlr["VeriTipi"].ToString();
				if(sqlr["MetinDeger"] != System.DBNull.Value) m_strMetinDeger=sqlr["MetinDeger"].ToString();
				if(sqlr["SayisalDeger"] != System.DBNull.Value) m_dblSayisalDeger=(double)sqlr["SayisalDeger"];
				if(sqlr["TarihSaatDeger"] != System.DBNull.Value) m_dtmTarihSaatDeger=(DateTime)sqlr["TarihSaatDeger"];
			}
			else
			{
				// A missing row is still a success; the message Data.NotFound marks it.
				strResult="Data.NotFound";
			}
			// The reader is closed before the command is disposed, freeing the connection for its
			// next command.
			sqlr.Close();
			sqlr.Dispose();
			cmd.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()

		#endregion //Public Methods
	}//end of class Parametre
}//end of namespace priraTia
