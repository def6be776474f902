/*
 * Loads rows of the UretimPlan table into this list as UretimPlan objects and finds entries by a
 * seven-field key. Load clears the list, builds a select with optional where and order clauses,
 * runs it in the given transaction and maps each row; IndexOf and the indexer scan for a match.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaUretim
{
	public class UretimPlanList : List<UretimPlan>
	{
		public void Init()
		{
			Clear();
		}
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			string strSQL;
			DataTable dt;
			SqlDataAdapter da;
			string strResult;
			UretimPlan obj;

			// Clearing first makes a repeated Load replace the contents rather than append.
			Init();
			strSQL = "select * from UretimPlan";
			// Empty strings skip a clause, so SqlWhere "X=1" with SqlOrder "" gives "select * from
			// UretimPlan where X=1;".
			if (SqlWhere != "")
				strSQL = strSQL + " where " + SqlWhere;
			if (SqlOrder != "")
				strSQL = strSQL + " order by " + SqlOrder;
			strSQL = strSQL + ";";
			dt = new DataTable();
			da = new SqlDataAdapter(strSQL, scn);
			da.SelectCommand.Transaction = trn;
			try {
				da.Fill(dt);
			}
			catch (SqlException ex) {
				dt.Dispose();
				da.Dispose();
				// On a SqlException the list stays empty, because Init already ran.
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}
			da.Dispose();

			// On success the result text is the row count, such as "3".
			strResult = dt.Rows.Count.ToString();
			foreach (DataRow drw in dt.Rows) {
				obj = new UretimPlan((DateTime)drw["Tarih"],
									 (int)drw["VardiyaNo"],
									 (int)drw["UretimNo"],
									 (long)drw["UretimDepoID"],
									 (long)drw["DagitimDepoID"],
									 (long)drw["ReceteID"],
									 (long)drw["StokID"]);
				// When UretimMiktar is DBNull, the property is left unset.
				if (drw["UretimMiktar"] != DBNull.Value) obj.UretimMiktar = (double)drw["UretimMiktar"];
				Add(obj);
			}
			dt.Dispose();
			return new ResultInfo(true, strResult, null);
		}
		public int IndexOf(DateTime Tarih, int VardiyaNo, int UretimNo, long UretimDepoID, long DagitimDepoID, long ReceteID, long StokID)
		{
			bool blnFound;
			foreach (UretimPlan obj in this) {
				blnFound = true;
				if (obj.Tarih != Tarih) blnFound = false;
				if (obj.VardiyaNo != VardiyaNo) blnFound = false;
				if (obj.UretimNo != UretimNo) blnFound = false;
				if (obj.UretimDepoID != UretimDepoID) blnFound = false;
				if (obj.DagitimDepoID != DagitimDepoID) blnFound = false;
				if (obj.ReceteID != ReceteID) blnFound = false;
				if (obj.StokID != StokID) blnFound = false;
				// A match needs all seven fields to be equal.
				if (blnFound) return IndexOf(obj);
			}
			return -1;
		}
		public virtual UretimPlan this[DateTime Tarih, Int32 VardiyaNo, Int32 UretimNo, Int64 UretimDepoID, Int64 DagitimDepoID, Int64 ReceteID, Int64 StokID]
		{
			get {
				int index;
				index = IndexOf(Tarih, VardiyaNo, UretimNo, UretimDepoID, DagitimDepoID, ReceteID, StokID);
				// A missing key gives null instead of throwing.
				if (index < 0) return null;
				return base[index];
			}
		}
	}
}
