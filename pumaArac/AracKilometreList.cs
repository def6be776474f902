/*
 * Holds AracKilometre objects loaded by one query and lets callers find one by its AracID, Tarih
 * and SevkNo key. Load replaces the list's contents with the rows of a filtered, ordered select,
 * and the keyed indexer scans the loaded objects through the three-argument IndexOf.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaArac
{
	public class AracKilometreList : System.Collections.Generic.List<AracKilometre>
	{
		public void Init()
		{
			Clear();
		}

		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			// Clearing first means a failed query leaves the list empty rather than holding the
			// previous results.
			Init();
			string strSQL = "select * from AracKilometre";

			if(SqlWhere!="")
			{
				strSQL += " where " + SqlWhere;
			}
			if(SqlOrder!="")
			{
				strSQL += " order by " + SqlOrder;
			}
			strSQL += ";";

			DataTable dt = new DataTable();

			SqlDataAdapter da = new SqlDataAdapter(strSQL, scn);
			da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch(SqlException dbError)
			{
				dt.Dispose();
				da.Dispose();

				return new ResultInfo(false, "DB.SqlSelect", dbError);
			}
			da.Dispose();

			// The success message is the row count as text, for example "3" for three rows.
			string strResult = dt.Rows.Count.ToString();
			AracKilometre obj;

			foreach (DataRow dr in dt.Rows)
			{
				// Key columns are cast without a DBNull check, so a null key stops the load with
				// an InvalidCastException. The other columns are set only when they are not null.
				obj = new AracKilometre((long)dr["AracID"], (System.DateTime)dr["Tarih"], (int)dr["SevkNo"]);

				if(dr["SurucuID"] != System.DBNull.Value)
				{
					obj.SurucuID = (long)dr["SurucuID"];
				}

				if(dr["Guzergah"] != System.DBNull.Value)
				{
					obj.Guzergah = (double)dr["Guzergah"];
				}

				if(dr["Gidis"] != System.DBNull.Value)
				{
					obj.Gidis = (double)dr["Gidis"];
				}

				if(dr["Donus"] != System.DBNull.Value)
				{
					obj.Donus = (double)dr["Donus"];
				}

				if(dr["Aciklama"] != System.DBNull.Value)
				{
					obj.Aciklama = (string)dr["Aciklama"];
				}

				Add(obj);
			}
			dt.Dispose();

			return new ResultInfo(true, strResult, null);
		}

		public int IndexOf(long AracID, System.DateTime Tarih, int SevkNo)
		{
			bool blnRecordFound;
			// A linear scan compares all three keys, with Tarih compared to the exact tick. The
			// first match wins, and its position is found with List.IndexOf on that object.
			foreach (AracKilometre obj in this)
			{
				blnRecordFound = true; 
				if(obj.AracID != AracID)
				{
					blnRecordFound = false;
				}
				if(obj.Tarih != Tarih)
				{
					blnRecordFound = false;
				}
				if(obj.SevkNo != SevkNo)
				{
					blnRecordFound = false;
				}

				if(blnRecordFound)
				{
					return IndexOf(obj);
				}
			}

			return -1;
		}

		public virtual AracKilometre this[long AracID, System.DateTime Tarih, int SevkNo]
		{
			get
			{
				int i = IndexOf(AracID, Tarih, SevkNo);

				// If no object matches, the indexer returns null instead of throwing.
				if (i < 0) return null;

				return this[i];
			}
		}
	}
}
