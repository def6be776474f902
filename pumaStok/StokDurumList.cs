/*
 * Holds StokDurum records read from the StokDurum table and finds one by its four-part key. Load
 * clears the list, appends optional where and order clauses to a select run in the caller's
 * transaction, and builds one object per row. The totals are set only when non-null. IndexOf and
 * the four-key indexer then search the loaded items in order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
    public class StokDurumList : List<StokDurum>
    {
        #region "Init"
        public void Init()
        {
            Clear();
        }
        #endregion

        #region "Load"
        /// <summary>
        /// On success the ResultInfo text is the row count as a string; on a SqlException the list
        /// is left empty and the text is "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string sqls = "select * from StokDurum";
            if (SqlWhere != "")
            {
                sqls = sqls + " where " + SqlWhere;
            }
            if (SqlOrder != "")
            {
                sqls = sqls + " order by " + SqlOrder;
            }
            sqls = sqls + ";";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(sqls, scn);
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
            foreach (DataRow dr in dt.Rows)
            {
                // The four key columns are unboxed directly, so a DBNull or differently typed key
                // column throws here instead of being skipped.
                StokDurum obj = new StokDurum((long)dr["StokID"], (bool)dr["BayatStok"], (long)dr["DepoID"], (DateTime)dr["Tarih"]);
                if (dr["ToplamGiris"] != DBNull.Value)
                {
                    obj.ToplamGiris = (double)dr["ToplamGiris"];
                }
                if (dr["ToplamCikis"] != DBNull.Value)
                {
                    obj.ToplamCikis = (double)dr["ToplamCikis"];
                }
                Add(obj);
            }
            dt.Dispose();
            return new ResultInfo(true, strResult, null);
        } 
        #endregion
        #region "IndexOf"
        /// <summary>
        /// Returns the index of the first item whose four keys all equal the arguments, or -1 if
        /// none does. Tarih must match to the tick, so a value that differs only in milliseconds
        /// finds nothing.
        /// </summary>
        public int IndexOf(long StokID, bool BayatStok, long DepoID, DateTime Tarih)
        {
            bool blnFound;
            foreach (StokDurum o in this)
            {
                blnFound = true;
                if(o.StokID!=StokID) { blnFound=false;}
                if(o.BayatStok!=BayatStok) { blnFound=false;}
                if(o.DepoID!=DepoID) { blnFound=false;}
                if(o.Tarih!=Tarih) { blnFound=false;}
                if (blnFound)
                {
                    return base.IndexOf(o);
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns null when no item has these keys.
        /// </summary>
        public virtual StokDurum this[long StokID, bool BayatStok, long DepoID, DateTime Tarih]
        {
            get{
                int index=IndexOf(StokID, BayatStok, DepoID, Tarih);
                if (index<0) { return null;}
                return base[index];
            }
        } 
        #endregion

    }
}
