/*
 * Fills the list itself with NesneBilgi objects. Load empties it, selects from NesneBilgi with the
 * caller's where and order text in the given transaction, and builds one object per row through
 * the four-argument constructor, which runs no query. On success the message is the row count.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneBilgiList:List<NesneBilgi>
	{
		/// <summary>
		/// Initialize the class
		/// </summary>
		public void Init()
		{
			//Empty the list
			this.Clear();
		}//end of Init()

		/// <summary>
		/// Load the list using specified parameters
		/// </summary>
		public ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,String SqlOrder)
		{
			//Reinit
			Init();

			String strSql;
			strSql = "select * from NesneBilgi";
			// The text is appended verbatim. Only an empty string drops the clause, and null
			// counts as non-empty.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			if (SqlOrder!="") strSql = strSql + " order by " + SqlOrder;
			strSql = strSql + ";";

			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSql,scn);
			// The select must carry the caller's transaction, because SqlClient rejects a command
			// without it on a connection with a pending transaction.
			da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}
			da.Dispose();

			String strResult;
			strResult=dt.Rows.Count.ToString();

			NesneBilgi oNesneBilgi;
			foreach(DataRow dr in dt.Rows)
			{
				// NesneID is cast to long and BilgiNo to int, so the columns must come back as
				// those types. A NULL throws InvalidCastException, which isn't caught.
				oNesneBilgi=new NesneBilgi((string)dr["Modul"],(string)dr["NesneTip"],(long)dr["NesneID"],(int)dr["BilgiNo"]);

				if(dr["Baslik"] != System.DBNull.Value) oNesneBilgi.Baslik=dr["Baslik"].ToString();
				if(dr["VeriTipi"] != System.DBNull.Value) oNesneBilgi.VeriTipi=(int)dr["VeriTipi"];
				if(dr["VeriFormat"] != System.DBNull.Value) oNesneBilgi.VeriFormat=dr["VeriFormat"].ToString();
				if(dr["MetinDeger"] != System.DBNull.Value) oNesneBilgi.MetinDeger=dr["MetinDeger"].ToString();
				if(dr["SayisalDeger"] != System.DBNull.Value) oNesneBilgi.SayisalDeger=(double)dr["SayisalDeger"];
				if(dr["TarihSaatDeger"] != System.DBNull.Value) oNesneBilgi.TarihSaatDeger=(DateTime)dr["TarihSaatDeger"];
				this.Add(oNesneBilgi);
			}

			dt.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()
	}//end of class NesneBilgiList
}//end of namespace priraTia
