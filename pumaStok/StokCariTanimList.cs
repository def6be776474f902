/*
 * Holds rows of the StokCariTanim table as StokCariTanim objects. Load replaces the list contents
 * with the result of a select built from the caller's where and order-by text. IndexOf and the
 * two-key indexer find an entry by its StokID and CariID pair.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using fenvaNix;
using pumaMaliyet;
using priraTia;

namespace pumaStok
{	public class StokCariTanimList : System.Collections.Generic.List<StokCariTanim>
	{
		#region Methods
			public void Init()
			{
				Clear();
			}
			/// <summary>
			/// SqlWhere and SqlOrder are appended exactly as given, so an empty string adds no
			/// clause. On success the message is the row count as text, for example "3" for three
			/// rows. On a select error the list is left empty and the SqlException is returned.
			/// </summary>
			public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
			{
				Init();

				string strSql = "select * from StokCariTanim";

				if (SqlWhere != "") {strSql += " where " + SqlWhere;}
				if (SqlOrder != "") {strSql += " order by " + SqlOrder;}
				strSql += ";";

				DataTable dtb = new DataTable();
				SqlDataAdapter sda = new SqlDataAdapter(strSql, scn);
				// The select runs inside trn, because a command on a connection with an open local
				// transaction must carry that transaction or it fails.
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
					// StokID and CariID are cast without a DBNull check, so a null in either
					// throws InvalidCastException. The text columns below are only assigned when
					// they are not null.
					StokCariTanim obj = new StokCariTanim((long)drw["StokID"], (long)drw["CariID"]);

					if (drw["StokGurupKod"] != System.DBNull.Value) { obj.StokGurupKod = (string)drw["StokGurupKod"]; }
					if (drw["StokGurupIsim"] != System.DBNull.Value) { obj.StokGurupIsim = (string)drw["StokGurupIsim"]; }
					if (drw["StokKod"] != System.DBNull.Value) { obj.StokKod = (string)drw["StokKod"]; }
					if (drw["StokIsim"] != System.DBNull.Value) { obj.StokIsim = (string)drw["StokIsim"]; }
					if (drw["StokBarkod"] != System.DBNull.Value) { obj.StokBarkod = (string)drw["StokBarkod"]; }

					this.Add(obj);
				}
				dtb.Dispose();
				return new ResultInfo(true, strMsg, null);
			}
			/// <summary>
			/// Linear scan that returns the position of the first entry whose StokID and CariID
			/// both match, or -1 if none does.
			/// </summary>
			public int IndexOf(long StokID, long CariID)
			{
				bool matched;
				foreach(StokCariTanim obj in this)
				{
					matched = true;

					if (obj.StokID != StokID) {matched = false;}
					if (obj.CariID != CariID) {matched = false;}

					if (matched) {return this.IndexOf(obj);}
				}
				return -1;
			}
		#endregion Methods

		#region Indexers
			/// <summary>
			/// Returns null instead of throwing when the pair is not in the list.
			/// </summary>
			public virtual StokCariTanim this[long StokID, long CariID]
			{
				get
				{
					int index = this.IndexOf(StokID, CariID);
					if (index < 0) {return null;} else {return this[index];}
				}
			}
		#endregion Indexers
	}
}
