/*
 * Loads SevkiyatPlan table rows into an in-memory list and finds entries by their Kod, CariID and
 * StokID. Load empties the list, builds the select, fills a DataTable within the caller's
 * transaction and turns each row into a SevkiyatPlan; the indexer searches those loaded items
 * through IndexOf.
 */
using System;
using System.Collections.Generic;

using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaArac
{
    #region SevkiyatPlan

    public class SevkiyatPlanList : List<SevkiyatPlan>
    {
        public void Init()
        {
            Clear();
        }
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string SqlStr = "select * from SevkiyatPlan";
            // An empty SqlWhere or SqlOrder leaves that clause out; for example, "CariID=5" and
            // "Kod" give select * from SevkiyatPlan where CariID=5 order by Kod;.
            if (SqlWhere != "") SqlStr += " where " + SqlWhere;
            if (SqlOrder != "") SqlStr += " order by " + SqlOrder;
            SqlStr += ";";
            DataTable tbl = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(SqlStr, scn);
            da.SelectCommand.Transaction = trn;
            try
            {
                da.Fill(tbl);
            }
            catch (SqlException ex)
            {
                tbl.Dispose();
                da.Dispose();
                // On a query error the list stays empty and the error is returned, not thrown.
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            // On success the row count goes back as the result text.
            string strResult = tbl.Rows.Count.ToString();
            foreach (DataRow dr in tbl.Rows)
            {
                SevkiyatPlan obj = new SevkiyatPlan((string)dr["Kod"], (long)dr["CariID"], (long)dr["StokID"]);

                // The quantity and unit columns are optional and are set only when the column is
                // not null.
                if (dr["Miktar1"] != DBNull.Value) obj.Miktar1 = (double)dr["Miktar1"];
                if (dr["Birim1"] != DBNull.Value) obj.Birim1 = (string)dr["Birim1"];
                if (dr["Miktar2"] != DBNull.Value) obj.Miktar2 = (double)dr["Miktar2"];
                if (dr["Birim2"] != DBNull.Value) obj.Birim2 = (string)dr["Birim2"];
                Add(obj);
            }
            tbl.Dispose();
            return new ResultInfo(true, strResult, null);
        }

        public int IndexOf(string Kod, long CariID, long StokID)
        {
            bool blnFound;
            foreach (SevkiyatPlan obj in this)
            {
                blnFound = true;
                if (obj.Kod != Kod) blnFound = false;
                if (obj.CariID != CariID) blnFound = false;
                if (obj.StokID != StokID) blnFound = false;
                // An item matches only when all three keys are equal, and the first match's
                // position is returned.
                if (blnFound) return base.IndexOf(obj);
            }
            return -1;
        }
        public virtual SevkiyatPlan this[string Kod, long CariID, long StokID]
        {
            get
            {
                int intIndex = IndexOf(Kod, CariID, StokID);
                // Returns null instead of throwing when no item has these keys.
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }

    #endregion
}
