/*
 * Holds MerkezArsiv records read from KMR00000 using a where and an order clause given by the
 * caller, optionally together with each record's content, and finds records by ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
namespace pumaMerkez
{
    public class MerkezArsivList : System.Collections.Generic.List<MerkezArsiv>
    {
        public void Init()
        {
            Clear();
        }
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            return Load(scn, trn, SqlWhere, SqlOrder, false);
        }
        /// <summary>
        /// Clears the list first, so a failed select leaves it empty. With VeriYukle, each record
        /// also runs LoadData, one extra query per row, and its result is ignored; otherwise every
        /// Icerik is null. On success, the message is the row count as text.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder, bool VeriYukle)
        {
            Init();
            string          sSql = "select * from KMR00000";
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
            MerkezArsiv        item;
            foreach (DataRow row in dt.Rows)
            {
                // ID has no setter, so it goes through the constructor. The other fields use
                // setters and keep Init's defaults when their column is null.
                item = new MerkezArsiv((long)row["KMR00209"]);
                if (row["KMR01560"] != System.DBNull.Value)
                    item.Tarih = (DateTime)row["KMR01560"];
                if (row["KMR01632"] != System.DBNull.Value)
                    item.Kayit = (string)row["KMR01632"];
                if (row["KMR01614"] != System.DBNull.Value)
                    item.Dizin = (string)row["KMR01614"];
                if (row["KMR03534"] != System.DBNull.Value)
                    item.DosyaAdi = (string)row["KMR03534"];
                if (row["KMR04684"] != System.DBNull.Value)
                    item.DosyaTipi = (string)row["KMR04684"];
                if (row["KMR03667"] != System.DBNull.Value)
                    item.Aciklama = (string)row["KMR03667"];
                if (row["KMR02952"] != System.DBNull.Value)
                    item.Anahtar = (string)row["KMR02952"];
                if (row["KMR01543"] != System.DBNull.Value)
                    item.Firma = (string)row["KMR01543"];
                if (row["KMR06160"] != System.DBNull.Value)
                    item.KullaniciID = (long)row["KMR06160"];
                if (row["KMR03767"] != System.DBNull.Value)
                    item.KayitTip = (string)row["KMR03767"];
                if (row["KMR02546"] != System.DBNull.Value)
                    item.KayitID = (long)row["KMR02546"];
                Add(item);
                if (VeriYukle == true)
                    item.LoadData(scn, trn);
            }
            dt.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Returns the position of the first record with this ID, or -1 when none has it.
        /// </summary>
        public int IndexOf(long ID)
        {
            bool        found;
            foreach (MerkezArsiv item in this)
            {
                found = true;
                if (item.ID != ID) found = false;
                if (found)
                    return base.IndexOf(item);
            }
            return -1;
        }
        /// <summary>
        /// Returns null when no record has this ID. Because an int argument converts to long, C#
        /// overload rules let this indexer hide List's positional one for callers: list[3] looks up
        /// ID 3. That is why the getter uses base[n] to read by position.
        /// </summary>
        public virtual MerkezArsiv this[long ID]
        {
            get
            {
                int n;
                n = this.IndexOf(ID);
                if (n < 0) return null;
                else return base[n];
            }
        }
    }
}
