/*
 * Holds MerkezGunlukKur rates read from KGK00000 using a where and an order clause given by the
 * caller, as DovizIslem.GunlukKur_Getir does, and finds a rate by its full key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
namespace pumaMerkez
{
    public class MerkezGunlukKurList : System.Collections.Generic.List<MerkezGunlukKur>
    {
        public void Init()
        {
            Clear();
        }
        /// <summary>
        /// Clears the list first, so a failed select leaves it empty; success carries the row count
        /// as text. Key columns are cast without a null check, while a null rate leaves Kur at 0.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string          sSql = "select * from KGK00000";
            if (SqlWhere != "")
                sSql = sSql + " where " + SqlWhere;
            if (SqlOrder != "")
                sSql = sSql + " order by " + SqlOrder;
            sSql = sSql + ";";
            
            DataTable            dt = new DataTable();
            SqlDataAdapter        da = new SqlDataAdapter(sSql, scn);
            da.SelectCommand.Transaction = trn;
            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqlx)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqlx);
            }
            da.Dispose();
            string            sStatus = dt.Rows.Count.ToString();
            MerkezGunlukKur        item;
            foreach (DataRow row in dt.Rows)
            {
                item = new MerkezGunlukKur((string)row["KGK01674"], (DateTime)row["KGK01560"], (string)row["KGK02199"]);
                if (row["KGK00651"] != System.DBNull.Value)
                    item.Kur = (double)row["KGK00651"];
                Add(item);
            }
            dt.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Returns the first position where currency, time and source all match, or -1. Strings are
        /// compared exactly and DateTime values to the tick.
        /// </summary>
        public int IndexOf(string Doviz, DateTime Tarih, string Kaynak)
        {
            bool        found;
            foreach (MerkezGunlukKur item in this)
            {
                found = true;
                if (item.Doviz != Doviz) found = false;
                if (item.Tarih != Tarih) found = false;
                if (item.Kaynak != Kaynak) found = false;
                if (found)
                    return base.IndexOf(item);
            }
            return -1;
        }
        /// <summary>
        /// Returns null when the key is absent. Inside the getter, this[n] with a single int
        /// argument reaches List's positional indexer, because this three-argument indexer does not
        /// apply.
        /// </summary>
        public virtual MerkezGunlukKur this[string Doviz, DateTime Tarih, string Kaynak]
        {
            get
            {
                int n;
                n = this.IndexOf(Doviz, Tarih, Kaynak);
                if (n < 0) return null;
                else return this[n];
            }
        }
    }
}
