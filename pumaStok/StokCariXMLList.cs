/*
 * Loads rows of the StokCariXML table into the list and finds an entry by its four-part key of
 * StokID, CariID, KimlikNo and Etiket. Load clears and refills the list on each call, and the
 * indexer wraps IndexOf so that a miss returns null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{	public class StokCariXMLList : System.Collections.Generic.List<StokCariXML>
	{
		#region Methods
			public void Init()
			{
				Clear();
			}
			/// <summary>
			/// An empty SqlWhere or SqlOrder adds no clause. On success the message is the row
			/// count, while a failed select leaves the list empty and returns the exception.
			/// </summary>
			public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
			{
				Init();

				string strSql = "select * from StokCariXML";

				if (SqlWhere != "") {strSql += " where " + SqlWhere;}
				if (SqlOrder != "") {strSql += " order by " + SqlOrder;}
				strSql += ";";

				DataTable dtb = new DataTable();
				SqlDataAdapter sda = new SqlDataAdapter(strSql, scn);
				sda.SelectCommand.Transaction = trn;

				try
				{
					sda.Fill(dtb);
				}
				catch (SqlException ex)
				{
					dtb.Dispose();
					sda.Dispose();
					return new ResultInfo(false, "DB.SqlSelect", ex);
				}

				sda.Dispose();

				string strMsg = dtb.Rows.Count.ToString();
				foreach(DataRow drw in dtb.Rows)
				{
					// All four key columns are cast directly, so a null in any of them throws
					// InvalidCastException; only Deger may be null.
					StokCariXML obj = new StokCariXML((long)drw["StokID"], (long)drw["CariID"], (string)drw["KimlikNo"], (string)drw["Etiket"]);

					if (drw["Deger"] != System.DBNull.Value) { obj.Deger = (string)drw["Deger"]; }

					this.Add(obj);
				}
				dtb.Dispose();
				return new ResultInfo(true, strMsg, null);
			}
			/// <summary>
			/// The strings are compared by value with !=, so KimlikNo and Etiket must match
			/// exactly, including case. The scan returns the first matching position or -1.
			/// </summary>
			public int IndexOf(long StokID, long CariID, string KimlikNo, string Etiket)
			{
				bool matched;
				foreach(StokCariXML obj in this)
				{
					matched = true;

					if (obj.StokID != StokID) {matched = false;}
					if (obj.CariID != CariID) {matched = false;}
					if (obj.KimlikNo != KimlikNo) {matched = false;}
					if (obj.Etiket != Etiket) {matched = false;}

					if (matched) {return this.IndexOf(obj);}
				}
				return -1;
			}
		#endregion Methods

		#region Indexers
			public virtual StokCariXML this[long StokID, long CariID, string KimlikNo, string Etiket]
			{
				get
				{
					int index = this.IndexOf(StokID, CariID, KimlikNo, Etiket);
					if (index < 0) {return null;} else {return this[index];}
				}
			}
		#endregion Indexers
	}
}
