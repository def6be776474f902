/*
 * Holds StokDepo records read from the StokDepo table and looks one up by its Kod. Load clears the
 * list, appends optional where and order clauses to a select, fills a DataTable within the
 * caller's transaction, and builds one object per row from ID and Kod. The other five columns are
 * copied only when they are not DBNull. IndexOf and the string indexer scan the loaded items in
 * order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
    public class StokDepoList : List<StokDepo>
    {
        #region "Init"
        public void Init()
        {
            Clear();
        }
        #endregion

        #region "Load"
        /// <summary>
        /// An empty SqlWhere or SqlOrder omits that clause. On success the ResultInfo text is the
        /// row count as a string; on a SqlException the list stays empty and the text is
        /// "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string sqls = "select * from StokDepo";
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
                // Kod goes through ToString and Trim, so a DBNull Kod becomes an empty string
                // instead of throwing, and trailing spaces are dropped. Lookups must therefore
                // pass the trimmed form, such as "A1" rather than "A1  ".
                StokDepo obj = new StokDepo((long)dr["ID"], dr["Kod"].ToString().Trim());
                if (dr["Tip"] != DBNull.Value)
                {
                    // The boxed column value is unboxed straight to DepoTipi, which works only
                    // when the stored type matches the enum's underlying type.
                    obj.Tip = (StokDepo.DepoTipi)dr["Tip"];
                }
                if (dr["Isim"] != DBNull.Value)
                {
                    obj.Isim = dr["Isim"].ToString().Trim();
                }
                if (dr["CariID"] != DBNull.Value)
                {
                    obj.CariID = (long)dr["CariID"];
                }
                if (dr["Aktif"] != DBNull.Value)
                {
                    obj.Aktif = (bool)dr["Aktif"];
                }
                if (dr["Rapor"] != DBNull.Value)
                {
                    obj.Rapor = (bool)dr["Rapor"];
                }
                Add(obj);
            }
            dt.Dispose();
            return new ResultInfo(true, strResult, null);
        } 
        #endregion
        #region "IndexOf"
        /// <summary>
        /// Returns the index of the first item whose Kod equals the argument under ordinal,
        /// case-sensitive comparison, or -1 if none does. With duplicate codes, only the earliest
        /// one is found.
        /// </summary>
        public int IndexOf(string Kod)
        {
            bool blnFound;
            foreach (StokDepo o in this)
            {
                blnFound = true;
                if(o.Kod!=Kod) { blnFound=false;}
                if (blnFound)
                {
                    return base.IndexOf(o);
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns null when IndexOf reports -1 rather than throwing.
        /// </summary>
        public virtual StokDepo this[string Kod]
        {
            get{
                int index=IndexOf(Kod);
                if (index<0) { return null;}
                return base[index];
            }
        } 
        #endregion

    }
}
