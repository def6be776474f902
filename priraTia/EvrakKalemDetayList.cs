/*
 * Holds many EvrakKalemDetay rows read from the same table in one query and finds them by key.
 * Load clears the list, runs a select built from the caller's where and order text, and turns each
 * row into an object. It does this through the key constructor and the public setters, not through
 * EvrakKalemDetay.Load. IndexOf and the indexer search the list in memory, and a zero CariID
 * matches any CariID.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Data.SqlClient;

namespace priraTia
{
	/// <summary>
	/// The inherited List&lt;EvrakKalemDetay&gt; members stay available, so items can also be added
	/// or removed directly.
	/// </summary>
	public class EvrakKalemDetayList:List<EvrakKalemDetay>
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

			// Load clears the list first, so a failed query leaves it empty.
			String strSql;
			strSql = "select * from EvrakKalemDetay";
			// The where and order fragments go in verbatim, and an empty string leaves out its
			// clause.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			if (SqlOrder!="") strSql = strSql + " order by " + SqlOrder;
			strSql = strSql + ";";

			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSql,scn);
			// The select has to carry the caller's transaction, or SqlClient refuses to run it on
			// a connection with one pending.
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
			// Only the adapter is released here, because the filled DataTable is still read below.
			da.Dispose();

			String strResult;
			// The message is the row count as text, so no matches give "0", an empty list and
			// Success true.
			strResult=dt.Rows.Count.ToString();

			EvrakKalemDetay oEvrakKalemDetay;
			foreach(DataRow dr in dt.Rows)
			{
				// The four key columns are cast without a null check, so a null there throws
				// InvalidCastException. CariID is left to its default of 0 here and set on the
				// next line.
				oEvrakKalemDetay=new EvrakKalemDetay((string)dr["EvrakTip"],(DateTime)dr["EvrakTarih"],(string)dr["EvrakSeriNo"],(int)dr["SatirNo"]);

				// A null column keeps the default of 0 from Init.
				if(dr["CariID"] != System.DBNull.Value) oEvrakKalemDetay.CariID=(long)dr["CariID"];
				if(dr["IskontoID1"] != System.DBNull.Value) oEvrakKalemDetay.IskontoID1=(long)dr["IskontoID1"];
				if(dr["IskontoYuzde1"] != System.DBNull.Value) oEvrakKalemDetay.IskontoYuzde1=(double)dr["IskontoYuzde1"];
				if(dr["IskontoDTutar1"] != System.DBNull.Value) oEvrakKalemDetay.IskontoDTutar1=(double)dr["IskontoDTutar1"];
				if(dr["IskontoTutar1"] != System.DBNull.Value) oEvrakKalemDetay.IskontoTutar1=(double)dr["IskontoTutar1"];
				if(dr["IskontoID2"] != System.DBNull.Value) oEvrakKalemDetay.IskontoID2=(long)dr["IskontoID2"];
				if(dr["IskontoYuzde2"] != System.DBNull.Value) oEvrakKalemDetay.IskontoYuzde2=(double)dr["IskontoYuzde2"];
				if(dr["IskontoDTutar2"] != System.DBNull.Value) oEvrakKalemDetay.IskontoDTutar2=(double)dr["IskontoDTutar2"];
				if(dr["IskontoTutar2"] != System.DBNull.Value) oEvrakKalemDetay.IskontoTutar2=(double)dr["IskontoTutar2"];
				if(dr["IskontoID3"] != System.DBNull.Value) oEvrakKalemDetay.IskontoID3=(long)dr["IskontoID3"];
				if(dr["IskontoYuzde3"] != System.DBNull.Value) oEvrakKalemDetay.IskontoYuzde3=(double)dr["IskontoYuzde3"];
				if(dr["IskontoDTutar3"] != System.DBNull.Value) oEvrakKalemDetay.IskontoDTutar3=(double)dr["IskontoDTutar3"];
				if(dr["IskontoTutar3"] != System.DBNull.Value) oEvrakKalemDetay.IskontoTutar3=(double)dr["IskontoTutar3"];
				if(dr["IskontoID4"] != System.DBNull.Value) oEvrakKalemDetay.IskontoID4=(long)dr["IskontoID4"];
				if(dr["IskontoYuzde4"] != System.DBNull.Value) oEvrakKalemDetay.IskontoYuzde4=(double)dr["IskontoYuzde4"];
				if(dr["IskontoDTutar4"] != System.DBNull.Value) oEvrakKalemDetay.IskontoDTutar4=(double)dr["IskontoDTutar4"];
				if(dr["IskontoTutar4"] != System.DBNull.Value) oEvrakKalemDetay.IskontoTutar4=(double)dr["IskontoTutar4"];
				if(dr["IskontoID5"] != System.DBNull.Value) oEvrakKalemDetay.IskontoID5=(long)dr["IskontoID5"];
				if(dr["IskontoYuzde5"] != System.DBNull.Value) oEvrakKalemDetay.IskontoYuzde5=(double)dr["IskontoYuzde5"];
				if(dr["IskontoDTutar5"] != System.DBNull.Value) oEvrakKalemDetay.IskontoDTutar5=(double)dr["IskontoDTutar5"];
				if(dr["IskontoTutar5"] != System.DBNull.Value) oEvrakKalemDetay.IskontoTutar5=(double)dr["IskontoTutar5"];
				if(dr["KampanyaID1"] != System.DBNull.Value) oEvrakKalemDetay.KampanyaID1=(long)dr["KampanyaID1"];
				if(dr["KampanyaID2"] != System.DBNull.Value) oEvrakKalemDetay.KampanyaID2=(long)dr["KampanyaID2"];
				if(dr["KampanyaID3"] != System.DBNull.Value) oEvrakKalemDetay.KampanyaID3=(long)dr["KampanyaID3"];
				if(dr["KampanyaID4"] != System.DBNull.Value) oEvrakKalemDetay.KampanyaID4=(long)dr["KampanyaID4"];
				if(dr["KampanyaID5"] != System.DBNull.Value) oEvrakKalemDetay.KampanyaID5=(long)dr["KampanyaID5"];
				this.Add(oEvrakKalemDetay);
			}

			dt.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()

		/// <summary>
		/// A linear scan that returns the first match; a CariID of 0 or less matches any CariID.
		/// EvrakTarih must be equal down to the tick.
		/// </summary>
		public int IndexOf(string EvrakTip,DateTime EvrakTarih,string EvrakSeriNo,int SatirNo,long CariID=0)
		{
			foreach(EvrakKalemDetay oEvrakKalemDetay in this)
			{
				bool blnFound=true;
				if(oEvrakKalemDetay.EvrakTip!=EvrakTip) blnFound=false;
				if(oEvrakKalemDetay.EvrakTarih!=EvrakTarih) blnFound=false;
				if(oEvrakKalemDetay.EvrakSeriNo!=EvrakSeriNo) blnFound=false;
				if(CariID>0 && oEvrakKalemDetay.CariID!=CariID) blnFound=false;
				if(oEvrakKalemDetay.SatirNo!=SatirNo) blnFound=false;
				// The matched item becomes its position through List<T>.IndexOf, which scans the
				// list a second time.
				if (blnFound) return this.IndexOf(oEvrakKalemDetay);
			}
			return -1;
		}

		/// <summary>
		/// Returns null when nothing matches instead of throwing, so callers must check the result.
		/// </summary>
		public virtual EvrakKalemDetay this[string EvrakTip,DateTime EvrakTarih,string EvrakSeriNo,int SatirNo,long CariID=0]
		{
			get
			{
				int index = IndexOf(EvrakTip,EvrakTarih,EvrakSeriNo,SatirNo,CariID);
				return index < 0 ? null : this[index];
			}
		}
	}//end of class EvrakKalemDetayList
}//end of namespace priraTia
