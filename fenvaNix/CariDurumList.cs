/*
 * Holds CariDurum objects loaded in bulk from the CariDurum table and lets callers find one by its
 * CariID, Tarih and ParaBirimi key. Load clears the list before filling it, so each call replaces
 * the contents rather than adding to them.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using priraTia;

namespace fenvaNix
{
	public class CariDurumList : List<CariDurum>
	{
		public void Init()
		{
			this.Clear();
		}

		/// <summary>
		/// SqlWhere and SqlOrder are appended verbatim, and an empty string skips its clause. On
		/// success the message is the row count, for example "3" for three rows; on SqlException
		/// the list stays empty.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			this.Init();
			string strSql = "select * from CariDurum";
			if (SqlWhere != "")
			{
				strSql += " where " + SqlWhere;
			}
			if (SqlOrder != "")
			{
				strSql += " order by " + SqlOrder;
			}
			strSql += ";";

			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSql, scn);
			da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch (SqlException ex)
			{
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}
			da.Dispose();
			string strResult = dt.Rows.Count.ToString();			
			foreach(DataRow dr in dt.Rows)
			{
				// Key columns are cast without a null check, so a null key value throws; null
				// totals stay at zero from the constructor.
				CariDurum oCariDurum = new CariDurum(
(long)dr["CariID"]
,(System.DateTime)dr["Tarih"]
,(string)dr["ParaBirimi"]
);
				if (dr["ToplamBorc"] != System.DBNull.Value)
				{
					oCariDurum.ToplamBorc = (double) dr["ToplamBorc"];
				}
				if (dr["ToplamAlacak"] != System.DBNull.Value)
				{
					oCariDurum.ToplamAlacak = (double) dr["ToplamAlacak"];
				}
				if (dr["ToplamRiskBorc"] != System.DBNull.Value)
				{
					oCariDurum.ToplamRiskBorc = (double) dr["ToplamRiskBorc"];
				}
				if (dr["ToplamRiskAlacak"] != System.DBNull.Value)
				{
					oCariDurum.ToplamRiskAlacak = (double) dr["ToplamRiskAlacak"];
				}
				this.Add(oCariDurum);
			}

			dt.Dispose();
			return new ResultInfo(true, strResult, null);
		}

		/// <summary>
		/// Linear search that returns the first item matching all three fields, or -1. Tarih must
		/// match exactly, including fractions of a second, and ParaBirimi is compared
		/// case-sensitively.
		/// </summary>
		public int IndexOf(long CariID, DateTime Tarih, string ParaBirimi)
		{
			foreach(CariDurum cd in this)
			{
				bool bFound = true;
				if (cd.CariID != CariID)
				{
					bFound = false;
				}
				if (cd.Tarih != Tarih)
				{
					bFound = false;
				}
				if (cd.ParaBirimi != ParaBirimi)
				{
					bFound = false;
				}
				
				if (bFound)
				{
					return base.IndexOf(cd);
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns null instead of throwing when no item has the key.
		/// </summary>
		public virtual CariDurum this[long CariID, DateTime Tarih, string ParaBirimi]
		{
			get
			{
				int index =  this.IndexOf(CariID, Tarih, ParaBirimi);
				if (index < 0)
				{
					return null;
				}
				return base[index];
			}
		}
	}
}
