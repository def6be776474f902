/*
 * Loads StokIslemPlan rows into a list and finds plans by their five-part key. Load builds each
 * plan with the key-only constructor, so no further query runs for each row, and then sets Gurup
 * and SiraNo when those columns are not null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaStok
{
	/// <summary>
	/// Stok Logistiğe giren Plan diziyi gösterir
	/// </summary>
	public class StokIslemPlanList : List<StokIslemPlan>
	{
		#region "Methods"
		/// <summary>
		/// Empties the list. Load calls this first, so a failed Load leaves no items.
		/// </summary>
		public void Init()
		{
			Clear();
		}
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			this.Init();
			// Select Command
			string strSelect = "select * from StokIslemPlan";
			if (SqlWhere != "") {
				strSelect = strSelect + " where " + SqlWhere;
			}
			if (SqlOrder != "") {
				strSelect = strSelect + " order by " + SqlOrder;
			}
			strSelect = strSelect + ";";

			// Execute Command
			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
			da.SelectCommand.Transaction = trn;
			try {
				da.Fill(dt);
			} catch (SqlException ex) {
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}
			da.Dispose();

			string strCount = dt.Rows.Count.ToString();
			foreach (System.Data.DataRow dr in dt.Rows) {
				// The five key columns are unboxed with no null check, so each must be non-null
				// and of the exact type (bigint or int); Islem is trimmed.
				StokIslemPlan sip = new StokIslemPlan(dr["Islem"].ToString().Trim(), (long) dr["DepoID"], (int) dr["IslemGun"], (int) dr["IslemNo"], (long) dr["StokID"]);
                if (dr["Gurup"] != System.DBNull.Value) 
				{
                    sip.Gurup = dr["Gurup"].ToString().Trim();
                }
                if (dr["SiraNo"] != System.DBNull.Value) 
				{
                    sip.SiraNo = (long) dr["SiraNo"];
                }
				Add(sip);
			}
			dt.Dispose();
			return new ResultInfo(true, strCount, null);
		}
		/// <summary>
		/// Returns the position of the first item matching all five values, or -1. The trimmed
		/// stored Islem is compared by exact, case-sensitive equality, so callers need to pass it
		/// trimmed.
		/// </summary>
		public int IndexOf(string Islem, long DepoID, int IslemGun, int IslemNo, long StokID)
		{
			bool blnIslemOK;
			foreach (StokIslemPlan sip in this) {
				blnIslemOK = true;
				if (sip.Islem != Islem) {
					blnIslemOK = false;
				}
				if (sip.DepoID != DepoID) {
					blnIslemOK = false;
				}
				if (sip.IslemGun != IslemGun) {
					blnIslemOK = false;
				}
				if (sip.IslemNo != IslemNo) {
					blnIslemOK = false;
				}
				if (sip.StokID != StokID) {
					blnIslemOK = false;
				}
				if (blnIslemOK) {
					return (IndexOf(sip));
				}
			}
			return -1;
		}
        public virtual StokIslemPlan this[string Islem, long DepoID, int IslemGun, int IslemNo, long StokID] {
            get {
                int intIndex = IndexOf(Islem, DepoID, IslemGun, IslemNo, StokID);
                if (intIndex < 0) {
                    return null;
                } else {
                    // With a single int argument the five-part indexer does not apply, so this
                    // call reaches List's positional indexer.
                    return this[intIndex];
                }
            }
        }
		#endregion
	}
}
