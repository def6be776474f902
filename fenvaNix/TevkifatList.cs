/*
 * Loads rows of the Tevkifat table into a list of Tevkifat objects and finds one by its Kod and
 * Secenek pair. Load clears the list and fills a DataTable within the caller's transaction. It
 * then builds each item with the key constructor and copies the non-null columns through the
 * setters. Lookups scan linearly, so they only reflect the last Load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix {
    public class TevkifatList : List<Tevkifat> {
        public void Init() {
            this.Clear();
        }

        /// <summary>
        /// SqlWhere and SqlOrder are raw SQL fragments, and an empty string omits that clause; on
        /// success the message is the row count.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder) {
            Init();
            string Sql = "select * from Tevkifat";
            //where
            if (SqlWhere != "")
                Sql += " where " + SqlWhere;
            //order by
            if (SqlOrder != "")
                Sql += " order by " + SqlOrder;
            Sql += ";";

            DataTable dtb = new DataTable();
            SqlDataAdapter dad = new SqlDataAdapter(Sql, scn);
            dad.SelectCommand.Transaction = trn;
            try {
                dad.Fill(dtb);
            }
            catch (SqlException SqlExc) {
                dtb.Dispose();
                dad.Dispose();
                return new priraTia.ResultInfo(false,
                    "DB.SqlSelect",
                    SqlExc
                    );
            }
            dad.Dispose();

            string MsgText = dtb.Rows.Count.ToString();
            foreach (DataRow dr in dtb.Rows) {
                // Kod and Secenek are cast without null checks, so both must be non-null int
                // columns.
                Tevkifat item = new Tevkifat((int)dr["Kod"], (int)dr["Secenek"]);

                if (dr["Isim"] != System.DBNull.Value) item.Isim = (string)dr["Isim"];
                if (dr["Pay"] != System.DBNull.Value) item.Pay = (int)dr["Pay"];
                if (dr["Payda"] != System.DBNull.Value) item.Payda = (int)dr["Payda"];
                this.Add(item);
            }
            dtb.Dispose();

            return new priraTia.ResultInfo(true,
                MsgText,
                null
                );
        }

        public int IndexOf(int Kod, int Secenek) {
            foreach (Tevkifat o in this) {
                bool blnEq = true;
                if (o.Kod != Kod) blnEq = false;
                if (o.Secenek != Secenek) blnEq = false;
                // Both parts must match: a search for (5,2) skips an item with Kod 5 and Secenek
                // 3.
                if (blnEq) return IndexOf(o);
            }
            return -1;
        }
        public virtual Tevkifat this[int Kod, int Secenek] {
            get {
                int i = IndexOf(Kod, Secenek);
                if (i < 0) {
                    return null;
                }
                else {
                    // With one int argument, this[i] resolves to the List's own positional
                    // indexer. A key with no match gives null.
                    return this[i];
                }
            }
        }
    }
}
