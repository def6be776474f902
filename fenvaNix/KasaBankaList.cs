/*
 * Loads rows of the KasaBanka table into an in-memory list and finds entries by CariID. Load
 * builds the SQL from caller-supplied where and order fragments and fills a DataTable inside the
 * given transaction. It then copies each row into a KasaBanka, keeping that object's own defaults
 * wherever a column is null. Lookups scan the list linearly, so they only see what the last Load
 * brought in.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix {
    public class KasaBankaList : List<KasaBanka> {
        public void Init() {
            this.Clear();
        }

        /// <summary>
        /// SqlWhere and SqlOrder are appended as raw SQL text, and an empty string leaves that
        /// clause out.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder) {
            // The list is cleared before the query runs, so a failed select leaves it empty rather
            // than holding the earlier results.
            Init();
            string Sql = "select * from KasaBanka";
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

            // On success the message is the row count, for example "3" when three rows were read.
            string MsgText = dtb.Rows.Count.ToString();
            foreach (DataRow dr in dtb.Rows) {
                // CariID is cast without a null check, so the column must be a non-null bigint for
                // the cast to long to succeed.
                KasaBanka item = new KasaBanka((long)dr["CariID"]);

                if (dr["Tip"] != System.DBNull.Value) item.Tip = (KasaBanka.KasaBankaTip)dr["Tip"];
                if (dr["Banka"] != System.DBNull.Value) item.Banka = (string)dr["Banka"];
                if (dr["Sube"] != System.DBNull.Value) item.Sube = (string)dr["Sube"];
                if (dr["HesapNo"] != System.DBNull.Value) item.HesapNo = (string)dr["HesapNo"];
                if (dr["ParaBirimi"] != System.DBNull.Value) item.ParaBirimi = (string)dr["ParaBirimi"];
                if (dr["RefCariID"] != System.DBNull.Value) item.RefCariID = (long)dr["RefCariID"];
                if (dr["MHK"] != System.DBNull.Value) item.MHK = (string)dr["MHK"];
                if (dr["IBAN"] != System.DBNull.Value) item.IBAN = (string)dr["IBAN"];
                this.Add(item);
            }
            dtb.Dispose();

            return new priraTia.ResultInfo(true,
                MsgText,
                null
                );
        }

        public int IndexOf(long CariID) {
            foreach (KasaBanka o in this) {
                bool blnEq = true;
                if (o.CariID != CariID) blnEq = false;
                // The first item whose CariID matches wins, and -1 comes back when none matches.
                if (blnEq) return IndexOf(o);
            }
            return -1;
        }
        /// <summary>
        /// An absent CariID gives null instead of an exception. base[i] is the List's ordinary int
        /// indexer.
        /// </summary>
        public virtual KasaBanka this[long CariID] {
            get {
                int i = IndexOf(CariID);
                if (i < 0) {
                    return null;
                }
                else {
                    return base[i];
                }
            }
        }
    }
}
