/*
 * StokKriter holds one row of the StokKriter table, identified by StokID, KriterTip, GurupNo and
 * KriterNo. Those key parts can only be set through a constructor or Load, while Gurup, Kriter,
 * FiyatYuzde, FiyatTutar and ReceteID have setters. Load copies the first matching row into the
 * fields. Save looks the key up and then either inserts or updates through a SqlCommandBuilder,
 * and Delete removes the row by key. After writing, both Save and Delete load the owning StokKarti
 * to read its Tip, then save a NesneKayit Update entry in the same transaction and return that
 * save's result. StokKriterList loads many rows at once and finds an item by the full four-part
 * key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaStok
{
    public class StokKriter
    {
        /// <value>
        /// İlgili Stok ID
        /// </value>
        private Int64 m_lngStokID;
        public Int64 StokID { get { return m_lngStokID; } }
        /// <value>
        /// Kriter Grup Tipi
        /// </value>
        private string m_strKriterTip;
        /// <summary>
        /// The getter trims on read but the field keeps whatever was stored, and Save and Delete
        /// use the untrimmed field. A KriterTip of "A  " therefore shows as "A" but is written and
        /// matched as "A  ".
        /// </summary>
        public string KriterTip { get { return m_strKriterTip.Trim(); } }
        /// <value>
        /// Kriter Grup Numarası
        /// </value>
        private int m_intGurupNo;
        public int GurupNo { get { return m_intGurupNo; } }
        /// <value>
        /// Krıter Grup Adı
        /// </value>
        private string m_strGurup;
        /// <summary>
        /// The setter trims on the way in, so a stored Gurup never carries surrounding spaces.
        /// Assigning null throws, because Trim is called on the value.
        /// </summary>
        public string Gurup { get { return m_strGurup.Trim(); } set { m_strGurup = value.Trim(); } }
        /// <value>
        /// Kriter Numarası
        /// </value>
        private int m_intKriterNo;
        public int KriterNo { get { return m_intKriterNo; } }
        /// <value>
        /// İlgili Kriter
        /// </value>
        private string m_strKriter;
        public string Kriter { get { return m_strKriter.Trim(); } set { m_strKriter = value.Trim(); } }
        /// <value>
        /// Yüzdesel Fiyat Artış Ya Da Eksilişi
        /// </value>
        private double m_dblFiyatYuzde;
        public double FiyatYuzde { get { return m_dblFiyatYuzde; } set { m_dblFiyatYuzde = value; } }
        /// <value>
        /// Tutarsal Olarak Fiyat Artış Ya Da Eksilişi
        /// </value>
        private double m_dblFiyatTutar;
        public double FiyatTutar { get { return m_dblFiyatTutar; } set { m_dblFiyatTutar = value; } }
        // RECETE ID
        private Int64 m_lngReceteID;
        public Int64 ReceteID { get { return m_lngReceteID; } set { m_lngReceteID = value; } }

        /// <summary>
        /// Every constructor calls this first. It leaves the strings empty rather than null, so the
        /// trimming getters never see a null field before a load.
        /// </summary>
        private void Init()
        {
            m_lngStokID = 0;
            m_strKriterTip = "";
            m_intGurupNo = 0;
            m_strGurup = "";
            m_intKriterNo = 0;
            m_strKriter = "";
            m_dblFiyatYuzde = 0;
            m_dblFiyatTutar = 0;
            m_lngReceteID = 0;
        }

        public StokKriter()
        {
            Init();
        }

        public StokKriter(Int64 StokID, string KriterTip, int GurupNo, int KriterNo)
        {
            Init();
            m_lngStokID = StokID;
            m_strKriterTip = KriterTip;
            m_intGurupNo = GurupNo;
            m_intKriterNo = KriterNo;
        }

        /// <summary>
        /// Loads the row with this exact key. Single quotes in KriterTip are doubled so the literal
        /// stays valid, e.g. O'K becomes 'O''K'. The result of Load is discarded, so if no row
        /// matches, the non-key fields keep their Init values.
        /// </summary>
        public StokKriter(SqlConnection scn, SqlTransaction trn, Int64 StokID, string KriterTip, int GurupNo, int KriterNo)
        {
            Init();
            m_lngStokID = StokID;
            m_strKriterTip = KriterTip;
            m_intGurupNo = GurupNo;
            m_intKriterNo = KriterNo;
            this.Load(scn, trn, "StokID=" + m_lngStokID.ToString() + " and KriterTip='" + m_strKriterTip.Replace("'", "''") + "' and GurupNo=" + m_intGurupNo.ToString() + " and KriterNo=" + m_intKriterNo.ToString());
        }

        /// <summary>
        /// Only the first row returned is read, even if SqlWhere matches several. A missing row
        /// still counts as success, with the message "Data.NotFound". Key fields are overwritten
        /// from the row too, and any column that is null leaves its field unchanged.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string SqlText = "select * from StokKriter";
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
                if (sdr["StokID"] != System.DBNull.Value) m_lngStokID = (Int64)sdr["StokID"];
                if (sdr["KriterTip"] != System.DBNull.Value) m_strKriterTip = sdr["KriterTip"].ToString();
                if (sdr["GurupNo"] != System.DBNull.Value) m_intGurupNo = (int)sdr["GurupNo"];
                if (sdr["Gurup"] != System.DBNull.Value) m_strGurup = sdr["Gurup"].ToString();
                if (sdr["KriterNo"] != System.DBNull.Value) m_intKriterNo = (int)sdr["KriterNo"];
                if (sdr["Kriter"] != System.DBNull.Value) m_strKriter = sdr["Kriter"].ToString();
                if (sdr["FiyatYuzde"] != System.DBNull.Value) m_dblFiyatYuzde = (double)sdr["FiyatYuzde"];
                if (sdr["FiyatTutar"] != System.DBNull.Value) m_dblFiyatTutar = (double)sdr["FiyatTutar"];
                if (sdr["ReceteID"] != System.DBNull.Value) m_lngReceteID = (Int64)sdr["ReceteID"];
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader is closed before returning because a connection without MARS allows only
            // one open reader. Without this, the next command on scn would fail.
            sdr.Close(); sdr.Dispose(); scm.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// This is an upsert by key. It returns a failure tagged "DB.SqlSelect", "DB.SqlInsert" or
        /// "DB.SqlUpdate" at the step where SQL failed. After a successful write, it returns the
        /// result of logging the change.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            // The numeric key parts are inlined as numbers, while KriterTip goes in as the
            // @KriterTip parameter, so no quoting is needed.
            SqlDataAdapter sda = new SqlDataAdapter("select * from StokKriter where StokID=" + m_lngStokID.ToString() + " and KriterTip=@KriterTip and GurupNo=" + m_intGurupNo.ToString() + " and KriterNo=" + m_intKriterNo.ToString(), scn);
            sda.SelectCommand.Parameters.AddWithValue("@KriterTip", m_strKriterTip);
            // The builder derives the insert and update statements from this select.
            // GetUpdateCommand needs the selected columns to include a primary key or a unique
            // column.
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
            // If no row has this key, a new row is inserted. Otherwise the first row found is
            // updated in place.
            if (dts.Rows.Count < 1)
            {
                strResult = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                // The generated commands must be enlisted in trn explicitly, just like the select.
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

            dtr["StokID"] = m_lngStokID;
            dtr["KriterTip"] = m_strKriterTip;
            dtr["GurupNo"] = m_intGurupNo;
            dtr["Gurup"] = m_strGurup;
            dtr["KriterNo"] = m_intKriterNo;
            dtr["Kriter"] = m_strKriter;
            dtr["FiyatYuzde"] = m_dblFiyatYuzde;
            dtr["FiyatTutar"] = m_dblFiyatTutar;
            dtr["ReceteID"] = m_lngReceteID;

            // A new row has to be added to the table, or Update would find no changes to send. An
            // existing row is already in the table and is marked Modified by the assignments
            // above.
            if (!blnUpdate) dts.Rows.Add(dtr);
            try
            {
                // AcceptChanges marks the table's rows as unchanged once Update has written them.
                sda.Update(dts);
                dts.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dts.Dispose();
                scb.Dispose();
                sda.Dispose();
                // The failure message says whether the insert or the update was attempted, taken
                // from strResult.
                return new ResultInfo(false, strResult, ex);
            }
            dts.Dispose();
            scb.Dispose();
            sda.Dispose();
            // STOK KAYIT DURUMU AYARI
            StokKarti stk = new StokKarti();
            // If the owning stock cannot be loaded, the criterion has already been written, but
            // the result is a failure tagged "NesneKayit" with no exception.
            if (!stk.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success) return new ResultInfo(false, "NesneKayit", null);
            // The change is logged as an Update on the parent stock, and the log save's result
            // becomes this method's result.
            NesneKayit stkKYT = new NesneKayit("Stok", stk.Tip.ToString(), m_lngStokID);
            stkKYT.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            stkKYT.KayitZamani = System.DateTime.Now;
            return stkKYT.Save(scn, trn);
        }

        public Int64 InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by the full key. Deleting zero rows is not treated as an error, so the change is
        /// logged either way.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand scm = new SqlCommand("delete from StokKriter where StokID=" + m_lngStokID.ToString() + " and KriterTip=@KriterTip and GurupNo=" + m_intGurupNo.ToString() + " and KriterNo=" + m_intKriterNo.ToString(), scn, trn);
            scm.Parameters.AddWithValue("@KriterTip", m_strKriterTip);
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
            StokKarti stk = new StokKarti();
            // The log entry is made the same way as in Save, so a criterion deletion is recorded
            // as an Update of its stock.
            if (!stk.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success) return new ResultInfo(false, "NesneKayit", null);
            NesneKayit stkKYT = new NesneKayit("Stok", stk.Tip.ToString(), m_lngStokID);
            stkKYT.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            stkKYT.KayitZamani = System.DateTime.Now;
            return stkKYT.Save(scn, trn);
        }
    }

    public class StokKriterList : List<StokKriter>
    {
        public void Init()
        {
            this.Clear();
        }

        /// <summary>
        /// This works like StokKriter.Load over many rows, except that it builds a new StokKriter
        /// for every row. The success message is the row count as text.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string SqlText = "select * from StokKriter";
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
            StokKriter itm;
            foreach (DataRow dtr in dts.Rows)
            {
                // StokID, GurupNo and KriterNo are cast directly, so a null in any of them throws
                // here. KriterTip is trimmed before it is stored.
                itm = new StokKriter((Int64)dtr["StokID"], dtr["KriterTip"].ToString().Trim(), (int)dtr["GurupNo"], (int)dtr["KriterNo"]);
                if (dtr["Gurup"] != System.DBNull.Value) itm.Gurup = dtr["Gurup"].ToString().Trim();
                if (dtr["Kriter"] != System.DBNull.Value) itm.Kriter = dtr["Kriter"].ToString().Trim();
                if (dtr["FiyatYuzde"] != System.DBNull.Value) itm.FiyatYuzde = (double)dtr["FiyatYuzde"];
                if (dtr["FiyatTutar"] != System.DBNull.Value) itm.FiyatTutar = (double)dtr["FiyatTutar"];
                if (dtr["ReceteID"] != System.DBNull.Value) itm.ReceteID = (Int64)dtr["ReceteID"];
                this.Add(itm);
            }
            dts.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// Returns the position of the first item matching all four key parts, or -1. KriterTip is
        /// compared through the trimming getter, so the argument must already be trimmed to match.
        /// </summary>
        public int IndexOf(Int64 StokID, string KriterTip, int GurupNo, int KriterNo)
        {
            bool Selected;
            foreach (StokKriter itm in this)
            {
                Selected = true;
                if (itm.StokID != StokID) Selected = false;
                if (itm.KriterTip != KriterTip) Selected = false;
                if (itm.GurupNo != GurupNo) Selected = false;
                if (itm.KriterNo != KriterNo) Selected = false;
                if (Selected) return this.IndexOf(itm);
            }
            return -1;
        }

        /// <summary>
        /// Returns null when no item matches the four-part key.
        /// </summary>
        public virtual StokKriter this[Int64 StokID, string KriterTip, int GurupNo, int KriterNo]
        {
            get
            {
                int pos = this.IndexOf(StokID, KriterTip, GurupNo, KriterNo);
                if (pos < 0) return null;
                return this[pos];
            }
        }
    }
}
