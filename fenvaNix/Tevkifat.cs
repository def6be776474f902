/*
 * Holds one row of the Tevkifat table, identified by the pair Kod and Secenek, and reads, writes
 * or deletes that row through a caller's connection and transaction. The key is set only by the
 * constructors or by Load. Save and Delete build their WHERE clause from the current key, so it
 * must be right before they are called. Save first selects the keyed row and chooses insert or
 * update depending on whether it exists. SqlExceptions from the query steps come back inside a
 * priraTia.ResultInfo along with a message label.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix {
    public class Tevkifat {
        /// <summary>
        /// Kod and Secenek together form the row key and have no public setters.
        /// </summary>
        private int m_intKod;
        private int m_intSecenek;

        private string m_strIsim;
        /// <summary>
        /// Pay and Payda are stored and saved exactly as given, and nothing here divides them or
        /// checks Payda for zero.
        /// </summary>
        private int m_intPay;
        private int m_intPayda;

        public int Kod {
            get { return m_intKod; }
        }
        public int Secenek {
            get { return m_intSecenek; }
        }

        public string Isim {
            get { return m_strIsim; }
            set { m_strIsim = value; }
        }
        public int Pay {
            get { return m_intPay; }
            set { m_intPay = value; }
        }
        public int Payda {
            get { return m_intPayda; }
            set { m_intPayda = value; }
        }

        /// <summary>
        /// This is the state of an object that has not been loaded: all numbers are zero and Isim
        /// is empty.
        /// </summary>
        private void Init() {
            m_intKod = 0;
            m_intSecenek = 0;

            m_strIsim = "";
            m_intPay = 0;
            m_intPayda = 0;
        }

        public Tevkifat() {
            Init();
        }
        public Tevkifat(int Kod, int Secenek) {
            Init();
            m_intKod = Kod;
            m_intSecenek = Secenek;
        }
        /// <summary>
        /// The ResultInfo from Load is discarded, so a missing row or an SQL error leaves only the
        /// key set and every other field at its default.
        /// </summary>
        public Tevkifat(SqlConnection scn, SqlTransaction trn, int Kod, int Secenek) {
            Init();
            m_intKod = Kod;
            m_intSecenek = Secenek;
            Load(scn, trn, "Kod=" + m_intKod.ToString()
                + " and Secenek=" + m_intSecenek.ToString());
        }

        /// <summary>
        /// Only the first returned row is read, so if SqlWhere matches several rows the rest are
        /// ignored.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere) {
            string MsgText = "";
            string Sql = "select * from Tevkifat";
            //where
            if (SqlWhere != "")
                Sql += " where " + SqlWhere;
            Sql += ";";

            SqlCommand cmd = new SqlCommand(Sql, scn, trn);
            SqlDataReader dtr;
            try {
                dtr = cmd.ExecuteReader();
            }
            catch (SqlException SqlExc) {
                cmd.Dispose();
                return new priraTia.ResultInfo(false,
                    "DB.SqlSelect",
                    SqlExc
                    );
            }
            if (dtr.Read()) {
                MsgText = "Data.Found";

                //alan okuma
                if (dtr["Kod"] != System.DBNull.Value) m_intKod = (int)dtr["Kod"];
                if (dtr["Secenek"] != System.DBNull.Value) m_intSecenek = (int)dtr["Secenek"];

                if (dtr["Isim"] != System.DBNull.Value) m_strIsim = dtr["Isim"].ToString();
                if (dtr["Pay"] != System.DBNull.Value) m_intPay = (int)dtr["Pay"];
                if (dtr["Payda"] != System.DBNull.Value) m_intPayda = (int)dtr["Payda"];
            }
            else {
                // Not finding a row still counts as success, and the fields keep their previous
                // values.
                MsgText = "Data.NotFound";
            }
            dtr.Close();
            dtr.Dispose();

            return new priraTia.ResultInfo(true,
                MsgText,
                null
                );
        }

        public priraTia.ResultInfo Save(SqlConnection scn, SqlTransaction trn) {
            string MsgText = "";
            bool Existing = false;

            // The select by key gives SqlCommandBuilder the schema it needs; generating the update
            // command also requires a primary key or unique column on the table.
            SqlDataAdapter dad = new SqlDataAdapter(
                "select * from Tevkifat"
                + " where Kod=" + m_intKod.ToString()
                + " and Secenek=" + m_intSecenek.ToString()
                , scn);
            SqlCommandBuilder cmb = new SqlCommandBuilder(dad);
            dad.SelectCommand.Transaction = trn;
            DataTable dtb = new DataTable();
            DataRow dr;
            try {
                dad.Fill(dtb);
            }
            catch (SqlException SqlExc) {
                dtb.Dispose();
                cmb.Dispose();
                dad.Dispose();
                return new priraTia.ResultInfo(false,
                    "DB.SqlSelect",
                    SqlExc
                    );
            }
            // No rows means insert ("DB.SqlInsert") into a fresh row, while any existing row means
            // update ("DB.SqlUpdate") of the first one.
            if (dtb.Rows.Count <= 0) {
                MsgText = "DB.SqlInsert";
                dad.InsertCommand = cmb.GetInsertCommand();
                dad.InsertCommand.Transaction = trn;
                dr = dtb.NewRow();
            }
            else {
                MsgText = "DB.SqlUpdate";
                Existing = true;
                dad.UpdateCommand = cmb.GetUpdateCommand();
                dad.UpdateCommand.Transaction = trn;
                dr = dtb.Rows[0];
            }

            //alan doldur
            dr["Kod"] = m_intKod;
            dr["Secenek"] = m_intSecenek;

            dr["Isim"] = m_strIsim;
            dr["Pay"] = m_intPay;
            dr["Payda"] = m_intPayda;

            // Only a new row needs adding, because editing an existing row already marks it
            // Modified for the adapter.
            if (!Existing) {
                dtb.Rows.Add(dr);
            }

            try {
                // Update runs whichever insert or update command was prepared, inside trn, and
                // AcceptChanges then marks the rows unchanged.
                dad.Update(dtb);
                dtb.AcceptChanges();
            }
            catch (SqlException SqlExc) {
                dtb.Dispose();
                cmb.Dispose();
                dad.Dispose();
                // The failure message keeps the insert or update label chosen earlier, so the
                // caller can tell which write failed.
                return new priraTia.ResultInfo(false,
                    MsgText,
                    SqlExc
                    );
            }
            dtb.Dispose();
            cmb.Dispose();
            dad.Dispose();

            return new priraTia.ResultInfo(true,
                MsgText,
                null
                );

        }

        public long InUse(SqlConnection scn, SqlTransaction trn) {
            return 0;
        }

        /// <summary>
        /// Deletes by the current key. The message is the affected row count, so "0" comes back
        /// with success true when no row matched.
        /// </summary>
        public priraTia.ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
            int Result = 0;
            SqlCommand cmd = new SqlCommand("delete from Tevkifat"
                    + " where Kod=" + m_intKod.ToString()
                    + " and Secenek=" + m_intSecenek.ToString()
                    , scn, trn);
            try {
                Result = cmd.ExecuteNonQuery();
            }
            catch (SqlException SqlExc) {
                cmd.Dispose();
                return new priraTia.ResultInfo(false,
                    "DB.SqlDelete",
                    SqlExc
                    );
            }
            cmd.Dispose();

            return new priraTia.ResultInfo(true,
                Result.ToString(),
                null
                );
        }
    }
}
