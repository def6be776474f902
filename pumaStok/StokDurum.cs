/*
 * Represents one StokDurum row, keyed by stock ID, the BayatStok flag, depot ID and a timestamp,
 * and carries its entry and exit totals. The database constructor and Load read the row selected
 * by those keys. Save replaces the timestamp with the result of Araclar.TamSaniye, then updates
 * the row if it exists or inserts it if not. Delete removes the row by the same keys. After a
 * successful Save or Delete, the stock card is loaded for its Tip, and a NesneKayit entry records
 * the operation in the same transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;
using pumaMaliyet;

namespace pumaStok
{
    public class StokDurum
    {
        #region "Members"

        long m_lngStokID;
        public long StokID { get { return m_lngStokID; } }

        bool m_blnBayatStok;
        public bool BayatStok { get { return m_blnBayatStok; } }

        long m_lngDepoID;
        public long DepoID { get { return m_lngDepoID; } }

        /// <summary>
        /// Part of the key. In every query the timestamp is written as 'yyyy-MM-dd HH:mm:ss', so
        /// only whole seconds reach the SQL filter.
        /// </summary>
        DateTime m_dtmTarih;
        public DateTime Tarih { get { return m_dtmTarih; } }

        double m_dblToplamGiris;
        public double ToplamGiris { get { return m_dblToplamGiris; } set { m_dblToplamGiris = value; } }

        double m_dblToplamCikis;
        public double ToplamCikis { get { return m_dblToplamCikis; } set { m_dblToplamCikis = value; } }

        #endregion

        #region "Init"
        /// <summary>
        /// Resets all fields. Tarih defaults to the current time, so an instance built with the
        /// parameterless constructor keys on DateTime.Now until Load or a later assignment replaces
        /// it.
        /// </summary>
        void Init()
        {
            m_lngStokID = 0;
            m_blnBayatStok = false;
            m_lngDepoID = 0;
            m_dtmTarih = DateTime.Now;

            m_dblToplamGiris = 0;
            m_dblToplamCikis = 0;
        }
        public StokDurum() { Init(); }
        public StokDurum(long StokID, bool BayatStok, long DepoID, DateTime Tarih) 
        {
            Init();
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
            m_lngDepoID = DepoID;
            m_dtmTarih = Tarih;
        }
        /// <summary>
        /// Loads the row matching the given keys. If none exists, the passed keys stay and both
        /// totals remain 0. The ResultInfo from Load is not kept, so the caller cannot tell found,
        /// not found or a failed select apart.
        /// </summary>
        public StokDurum(SqlConnection scn, SqlTransaction trn, long StokID, bool BayatStok, long DepoID, DateTime Tarih)
        {
            Init();
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
            m_lngDepoID = DepoID;
            m_dtmTarih = Tarih;
            // The flag is written into the filter as the literal 1 or 0; the two branches differ
            // only in that literal.
            if (m_blnBayatStok)
            {
                Load(scn, trn, "StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }
            else
            {
                Load(scn, trn, "StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'");
            }
        }
        #endregion

        #region "Load"
        /// <summary>
        /// Reads only the first row returned and copies each non-null column into its field; a
        /// DBNull column leaves its field unchanged. "Data.Found" and "Data.NotFound" both come
        /// back with success true. Only a SqlException from ExecuteReader gives false with
        /// "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string sqls = "select * from StokDurum";
            if (SqlWhere != "")
            {
                sqls = sqls + " where " + SqlWhere;
            }
            sqls = sqls + ";";
            SqlCommand cmd = new SqlCommand(sqls, scn, trn);
            SqlDataReader dr;
            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            if (dr.Read())
            {
                strResult = "Data.Found";
                if (dr["StokID"] != DBNull.Value)
                {
                    m_lngStokID = (long)dr["StokID"];
                }
                if (dr["BayatStok"] != DBNull.Value)
                {
                    m_blnBayatStok = (bool)dr["BayatStok"];
                }
                if (dr["DepoID"] != DBNull.Value)
                {
                    m_lngDepoID = (long)dr["DepoID"];
                }
                if (dr["Tarih"] != DBNull.Value)
                {
                    m_dtmTarih = (DateTime)dr["Tarih"];
                }
                if (dr["ToplamGiris"] != DBNull.Value)
                {
                    m_dblToplamGiris = (double)dr["ToplamGiris"];
                }
                if (dr["ToplamCikis"] != DBNull.Value)
                {
                    m_dblToplamCikis = (double)dr["ToplamCikis"];
                }
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader is closed before returning because a SqlConnection without multiple
            // active result sets cannot run another command, such as Save's, while a reader is
            // open.
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
            return new ResultInfo(true, strResult, null);
        }
        #endregion

        #region "Save"
        /// <summary>
        /// Selects the row for the current keys, then either edits the returned row or adds a new
        /// one, and lets the adapter run the INSERT or UPDATE that SqlCommandBuilder generates from
        /// that select.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi KayitIslem = NesneKayit.KayitIslemTipi.Insert;

            string strResult = "";
            bool blnUpdate = false;
            string sqls = "";
            // Tarih is replaced before the lookup, so the select, the stored value and any later
            // Delete on this instance all use the same timestamp.
            m_dtmTarih = Araclar.TamSaniye(m_dtmTarih);
            if (m_blnBayatStok)
            {
                sqls = "select * from StokDurum where StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            else
            {
                sqls = "select * from StokDurum where StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            SqlDataAdapter da = new SqlDataAdapter(sqls, scn);
            // The builder derives its INSERT and UPDATE from the select text. Generating an UPDATE
            // requires the selected columns to include a key or unique column of StokDurum.
            SqlCommandBuilder sb = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;
            DataTable dt = new DataTable();
            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                sb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            // No matching row means insert: a detached new row is filled below and added to the
            // table. Otherwise the first returned row is edited in place. The generated command
            // gets trn, since it is not enlisted in it on its own.
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                da.InsertCommand = sb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                KayitIslem = NesneKayit.KayitIslemTipi.Update;
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = sb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            dr["StokID"] = m_lngStokID;
            dr["BayatStok"] = m_blnBayatStok;
            dr["DepoID"] = m_lngDepoID;
            dr["Tarih"] = m_dtmTarih;
            dr["ToplamGiris"] = m_dblToplamGiris;
            dr["ToplamCikis"] = m_dblToplamCikis;
            // A new row is picked up by da.Update only after it joins the table; an existing row
            // is already in it.
            if (blnUpdate == false)
            {
                dt.Rows.Add(dr);
            }
            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                sb.Dispose();
                da.Dispose();
                return new ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            sb.Dispose();
            da.Dispose();
            // From here on, a failure returns false even though the StokDurum row is already
            // written within trn. Whether that write persists depends on the caller's commit or
            // rollback.
            StokKarti objStok = new StokKarti();
            if (!objStok.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success)
            {
                return new ResultInfo(false, "NesneKayit", null);
            }
            // The log entry carries the table name, the stock card's Tip as text, and the stock
            // ID. Its operation is the Insert or Update chosen above, and the result of its Save
            // becomes the result of this method.
            NesneKayit objNesneKayit = new NesneKayit("StokDurum", objStok.Tip.ToString(), m_lngStokID);
            objNesneKayit.KayitIslem = KayitIslem;
            objNesneKayit.KayitZamani = DateTime.Now;
            return objNesneKayit.Save(scn, trn);
        }
        #endregion

        #region "InUse"
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }
        #endregion

        #region "Delete"
        /// <summary>
        /// Deletes by the four keys, with the flag as literal 1 or 0. Zero affected rows is not
        /// treated as an error, so the log entry with operation Delete is still written.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            string sqls = "";
            if (m_blnBayatStok)
            {
                sqls = "delete from StokDurum where StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            else
            {
                sqls = "delete from StokDurum where StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and DepoID=" + m_lngDepoID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            SqlCommand cmd = new SqlCommand(sqls, scn, trn);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();
            StokKarti objStok = new StokKarti();
            if (!objStok.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success)
            {
                return new ResultInfo(false, "NesneKayit", null);
            }
            NesneKayit objNesneKayit = new NesneKayit("StokDurum", objStok.Tip.ToString(), m_lngStokID);
            objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            objNesneKayit.KayitZamani = DateTime.Now;
            return objNesneKayit.Save(scn, trn);
        } 
        #endregion
    }
}
