/*
 * Holds StokDepoDetay records read from the StokDepoDetay table and finds one by its five key
 * values. Load clears the list, appends optional where and order clauses to a select, fills a
 * DataTable inside the caller's transaction, and builds one object per row. The five key columns
 * go to the constructor; the six other columns are copied only when they are not DBNull. IndexOf
 * and the five-key indexer then scan the loaded items in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
    public class StokDepoDetayList : List<StokDepoDetay>
    {
        #region "Init"
        public void Init()
        {
            Clear();
        }
        #endregion

        #region "Load"
        /// <summary>
        /// SqlWhere and SqlOrder are inserted as SQL text after their keywords, and an empty string
        /// omits that clause. For example, ("DepoID=3", "") gives "select * from StokDepoDetay
        /// where DepoID=3;". On success the ResultInfo text is the row count, such as "12". On a
        /// SqlException the list is left empty and the text is "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string sqls = "select * from StokDepoDetay";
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
            // The adapter shares the caller's transaction because SqlClient rejects a command on a
            // connection with a pending local transaction unless the command is enlisted in it.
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
                // Key columns are unboxed without a DBNull check, so the columns must be non-null
                // and of exactly matching types (bigint to long, datetime to DateTime). Otherwise
                // the cast throws and Load does not catch it.
                StokDepoDetay obj = new StokDepoDetay((long)dr["DepoID"], (DateTime)dr["Tarih"], (long)dr["StokGurupID"], (long)dr["StokID"], (string)dr["StokBirim"]);
                if (dr["Kapasite"] != DBNull.Value)
                {
                    obj.Kapasite = (double)dr["Kapasite"];
                }
                if (dr["AsgariMiktar"] != DBNull.Value)
                {
                    obj.AsgariMiktar = (double)dr["AsgariMiktar"];
                }
                if (dr["AzamiMiktar"] != DBNull.Value)
                {
                    obj.AzamiMiktar = (double)dr["AzamiMiktar"];
                }
                if (dr["StokOmruBirim"] != DBNull.Value)
                {
                    obj.StokOmruBirim = (string)dr["StokOmruBirim"];
                }
                if (dr["StokOmruMiktar"] != DBNull.Value)
                {
                    obj.StokOmruMiktar = (double)dr["StokOmruMiktar"];
                }
                if (dr["StokYeri"] != DBNull.Value)
                {
                    obj.StokYeri = (string)dr["StokYeri"];
                }
                Add(obj);
            }
            dt.Dispose();
            return new ResultInfo(true, strResult, null);
        } 
        #endregion
        #region "IndexOf"
        /// <summary>
        /// Returns the index of the first item whose five keys all equal the arguments, or -1 if
        /// none does. Tarih must match exactly, including milliseconds. StokBirim is compared
        /// ordinally and case-sensitively, so "KG" does not match "kg".
        /// </summary>
        public int IndexOf(long DepoID, DateTime Tarih, long StokGurupID, long StokID, string StokBirim)
        {
            bool blnFound;
            foreach (StokDepoDetay o in this)
            {
                blnFound = true;
                if(o.DepoID!=DepoID) { blnFound=false;}
                if(o.Tarih!=Tarih) { blnFound=false;}
                if(o.StokGurupID!=StokGurupID) { blnFound=false;}
                if(o.StokID!=StokID) { blnFound=false;}
                if(o.StokBirim!=StokBirim) { blnFound=false;}
                if (blnFound)
                {
                    return base.IndexOf(o);
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns null when no item matches, unlike the base integer indexer, which throws on a
        /// bad index.
        /// </summary>
        public virtual StokDepoDetay this[long DepoID, DateTime Tarih, long StokGurupID, long StokID, string StokBirim]
        {
            get{
                int index=IndexOf(DepoID, Tarih, StokGurupID, StokID, StokBirim);
                if (index<0) { return null;}
                return base[index];
            }
        } 
        #endregion

    }
}
