/*
 * StokPaketIcerik maps one row of the StokPaketIcerik table, identified by StokPaketID, StokID and
 * the BayatStok flag; only Miktar can be changed after construction. Load reads the first matching
 * row into the fields. Save inserts or updates by key through a SqlCommandBuilder, and Delete
 * removes the row by key. After writing, both Save and Delete save a NesneKayit Update entry for
 * the StokPaketID in the same transaction and return that result. Unlike StokKriter, this class
 * loads no parent object before logging. StokPaketIcerikList loads many rows and finds items by
 * the three-part key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaStok
{
    public class StokPaketIcerik
    {
        /// <value>
        /// Ana Stoğun ID Numarası
        /// </value>
        private Int64 m_lngStokPaketID;
        public Int64 StokPaketID { get { return m_lngStokPaketID; } }
        /// <value>
        /// İçerik Stoğunun ID Numarası
        /// </value>
        private Int64 m_lngStokID;
        public Int64 StokID { get { return m_lngStokID; } }
        /// <value>
        /// İçerik Stoğunun Bayat Stoktan Düşüleceğini Belirten Bayrak
        /// </value>
        private bool m_blnBayatStok;
        public bool BayatStok { get { return m_blnBayatStok; } }
        /// <value>
        /// İçerik Miktarı
        /// </value>
        private double m_dblMiktar;
        public double Miktar { get { return m_dblMiktar; } set { m_dblMiktar = value; } }
        
        private void Init()
        {
            m_lngStokPaketID = 0;
            m_lngStokID = 0;
            m_blnBayatStok = false;
            m_dblMiktar = 0;
        }

        public StokPaketIcerik()
        {
            Init();
        }

        public StokPaketIcerik(Int64 StokPaketID, Int64 StokID, bool BayatStok)
        {
            Init();
            m_lngStokPaketID = StokPaketID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
        }

        /// <summary>
        /// The flag becomes a literal 1 or 0 in the where clause. For example, (5, 9, true) loads
        /// "StokPaketID=5 and StokID=9 and BayatStok=1". The load result is discarded, so Miktar
        /// stays 0 when no row matches.
        /// </summary>
        public StokPaketIcerik(SqlConnection scn, SqlTransaction trn, Int64 StokPaketID, Int64 StokID, bool BayatStok)
        {
            Init();
            m_lngStokPaketID = StokPaketID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
            if (BayatStok) this.Load(scn, trn, "StokPaketID=" + m_lngStokPaketID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=1");
            else this.Load(scn, trn, "StokPaketID=" + m_lngStokPaketID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=0");
        }

        /// <summary>
        /// Reads only the first row that SqlWhere returns. A missing row is a success with the
        /// message "Data.NotFound", and a select error is a failure tagged "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string SqlText = "select * from StokPaketIcerik";
            if (SqlWhere != "") SqlText += " where " + SqlWhere;
            SqlText += ";";

            SqlCommand scm = new SqlCommand(SqlText, scn, trn);
            SqlDataReader sdr;
            try
            {
                sdr = scm.ExecuteReader();
            }
            catch (SqlException ex)
            {
                scm.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            if (sdr.Read())
            {
                strResult = "Data.Found";
                if (sdr["StokPaketID"] != System.DBNull.Value) m_lngStokPaketID = (Int64)sdr["StokPaketID"];
                if (sdr["StokID"] != System.DBNull.Value) m_lngStokID = (Int64)sdr["StokID"];
                // The BayatStok column is read as bool, so it has to come back from SQL as a bit
                // value.
                if (sdr["BayatStok"] != System.DBNull.Value) m_blnBayatStok = (bool)sdr["BayatStok"];
                if (sdr["Miktar"] != System.DBNull.Value) m_dblMiktar = (double)sdr["Miktar"];
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader is closed here so that the connection is free for the next command, which
            // matters when MARS is off.
            sdr.Close(); sdr.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// This is an upsert keyed on all three parts. Rows that differ only in BayatStok are
        /// therefore separate rows and are saved independently.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            string SqlText = "select * from StokPaketIcerik where StokPaketID=" + m_lngStokPaketID.ToString() + " and StokID=" + m_lngStokID.ToString();
            // This uses the same 1 or 0 translation as the loading constructor, so Save targets
            // exactly the row that constructor reads.
            if (m_blnBayatStok) SqlText += " and BayatStok=1"; else SqlText += " and BayatStok=0";
            SqlDataAdapter sda = new SqlDataAdapter(SqlText, scn);
            SqlCommandBuilder scb = new SqlCommandBuilder(sda);
            sda.SelectCommand.Transaction = trn;

            DataTable dts = new DataTable();
            DataRow dtr;
            try
            {
                sda.Fill(dts);
            }
            catch (SqlException ex)
            {
                dts.Dispose();
                scb.Dispose();
                sda.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            // With no matching row, a new one is inserted. Otherwise the first match is updated,
            // and the generated command is enlisted in trn in either case.
            if (dts.Rows.Count < 1)
            {
                strResult = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                dtr = dts.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                dtr = dts.Rows[0];
            }
            
            dtr["StokPaketID"] = m_lngStokPaketID;
            dtr["StokID"] = m_lngStokID;
            dtr["BayatStok"] = m_blnBayatStok;
            dtr["Miktar"] = m_dblMiktar;

            // Only a new row needs adding to the table. An existing row is already in it and is
            // marked Modified by the assignments above.
            if (!blnUpdate) dts.Rows.Add(dtr);
            try
            {
                sda.Update(dts);
                dts.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dts.Dispose();
                scb.Dispose();
                sda.Dispose();
                // The failure message is "DB.SqlInsert" or "DB.SqlUpdate", matching the statement
                // that was attempted.
                return new ResultInfo(false, strResult, ex);
            }
            dts.Dispose();
            scb.Dispose();
            sda.Dispose();
            // STOK KAYIT DURUMU AYARI
            NesneKayit stkKYT = new NesneKayit("Stok", "Paket", m_lngStokPaketID);
            stkKYT.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            stkKYT.KayitZamani = System.DateTime.Now;
            return stkKYT.Save(scn, trn);
        }

        public Int64 InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes the row with the same three-part key that Save uses. If no row is affected, no
        /// error is raised and the logging still runs.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            string SqlText = "delete from StokPaketIcerik where StokPaketID=" + m_lngStokPaketID.ToString() + " and StokID=" + m_lngStokID.ToString();
            if (m_blnBayatStok) SqlText += " and BayatStok=1"; else SqlText += " and BayatStok=0";
            SqlCommand scm = new SqlCommand(SqlText, scn, trn);
            try
            {
                scm.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                scm.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            scm.Dispose();
            // STOK KAYIT DURUMU AYARI
            NesneKayit stkKYT = new NesneKayit("Stok", "Paket", m_lngStokPaketID);
            stkKYT.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            stkKYT.KayitZamani = System.DateTime.Now;
            return stkKYT.Save(scn, trn);
        }
    }

    public class StokPaketIcerikList : List<StokPaketIcerik>
    {
        public void Init()
        {
            this.Clear();
        }

        /// <summary>
        /// Clears the list, selects with the optional where and order fragments, and adds one item
        /// per row. The success message is the row count as text.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string SqlText = "select * from StokPaketIcerik";
            if (SqlWhere != "") SqlText += " where " + SqlWhere;
            if (SqlOrder != "") SqlText += " order by " + SqlOrder;
            SqlText += ";";

            DataTable dts = new DataTable();
            SqlDataAdapter sda = new SqlDataAdapter(SqlText, scn);
            sda.SelectCommand.Transaction = trn;
            try
            {
                sda.Fill(dts);
            }
            catch (SqlException ex)
            {
                dts.Dispose();
                sda.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            sda.Dispose();

            string strResult = dts.Rows.Count.ToString();
            StokPaketIcerik itm;
            foreach (DataRow dtr in dts.Rows)
            {
                // The three key columns are cast directly, so a null in any of them throws. Miktar
                // stays 0 when its column is null.
                itm = new StokPaketIcerik((Int64)dtr["StokPaketID"], (Int64)dtr["StokID"], (bool)dtr["BayatStok"]);
                if (dtr["Miktar"] != System.DBNull.Value) itm.Miktar = (double)dtr["Miktar"];
                this.Add(itm);
            }
            dts.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// Returns the position of the first item matching all three key parts, or -1. The flag has
        /// to match as well, so (5, 9, false) will not find (5, 9, true).
        /// </summary>
        public int IndexOf(Int64 StokPaketID, Int64 StokID, bool BayatStok)
        {
            bool Selected;
            foreach (StokPaketIcerik itm in this)
            {
                Selected = true;
                if (itm.StokPaketID != StokPaketID) Selected = false;
                if (itm.StokID != StokID) Selected = false;
                if (itm.BayatStok != BayatStok) Selected = false;
                if (Selected) return this.IndexOf(itm);
            }
            return -1;
        }

        /// <summary>
        /// Returns null, rather than throwing, when no item has this key.
        /// </summary>
        public virtual StokPaketIcerik this[Int64 StokPaketID, Int64 StokID, bool BayatStok]
        {
            get
            {
                int pos = this.IndexOf(StokPaketID, StokID, BayatStok);
                if (pos < 0) return null;
                return this[pos];
            }
        }
    }
}
