/*
 * Fills the list itself with NesneBaglanti objects. Load empties it, builds a select on the
 * NesneBaglanti table from the caller's where and order text, runs it in the given transaction and
 * converts each row. A SqlException from the query becomes a failed ResultInfo, and on success the
 * message is the row count.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneBaglantiList:List<NesneBaglanti>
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
			strSql = "select * from NesneBaglanti";
			// The text is appended verbatim. Only an empty string drops the clause, and null
			// counts as non-empty.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			if (SqlOrder!="") strSql = strSql + " order by " + SqlOrder;
			strSql = strSql + ";";

			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSql,scn);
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
			// Three matching rows give the message "3".
			strResult=dt.Rows.Count.ToString();

			NesneBaglanti oNesneBaglanti;
			foreach(DataRow dr in dt.Rows)
			{
				// Key columns are cast directly, so a NULL or a value of another type throws
				// InvalidCastException, which isn't caught.
				oNesneBaglanti=new NesneBaglanti((string)dr["Modul"],(string)dr["KaynakTip"],(long)dr["KaynakID"],(string)dr["HedefTip"],(long)dr["HedefID"]);

				if(dr["VeriTipi"] != System.DBNull.Value) oNesneBaglanti.VeriTipi=dr["VeriTipi"].ToString();
				if(dr["MetinDeger"] != System.DBNull.Value) oNesneBaglanti.MetinDeger=dr["MetinDeger"].ToString();
				if(dr["SayisalDeger"] != System.DBNull.Value) oNesneBaglanti.SayisalDeger=(double)dr["SayisalDeger"];
				if(dr["TarihSaatDeger"] != System.DBNull.Value) oNesneBaglanti.TarihSaatDeger=(DateTime)dr["TarihSaatDeger"];
				this.Add(oNesneBaglanti);
			}

			dt.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()
	}//end of class NesneBaglantiList
}//end of namespace priraTia
