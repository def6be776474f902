/*
 * Maps one StokBarkod row, keyed by stock ID, unit and barcode text, to an object that can load,
 * upsert and delete itself. Load copies the first row matched by a raw WHERE fragment, Save
 * selects the row by key and lets a SqlCommandBuilder produce an insert or an update, and Delete
 * removes the row by key. After a successful write, Save and Delete load the owning StokKarti to
 * get its Tip and save a NesneKayit entry, and that entry's result becomes the method's result.
 * Every database call runs on the caller's connection and transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;
using pumaMaliyet;

namespace pumaStok
{
    /// <summary>
    /// Holds the barcode definition that BarkodSonuc matches a scan against: the stored barcode, a
    /// position mask in BarkodFormat, and the multipliers applied to the quantity and price digits
    /// read through that mask.
    /// </summary>
    public class StokBarkod
    {
        //Sıralama Mutlaka SQL deki gibi olmalı
        /// <summary>
        /// These numbers are the codes stored in the BarkodTip column. Load unboxes that column
        /// straight to this enum, which only works if the column comes back as int.
        /// </summary>
        public enum BarkodTipi
        {
            EAN8 = 110,
            EAN13 = 120,
            Code39 = 210,
            Code93 = 220,
            Code128 = 230,
        }
        //Private
        private long m_lngStokID;
        /// <summary>
        /// The keyed constructors trim text on the way in, and the string getters trim again,
        /// because Load stores database text untrimmed.
        /// </summary>
        private string m_strStokBirim;
        private string m_strBarkod;
        private BarkodTipi m_objBarkodTip;
        private string m_strBarkodFormat;
        private double m_dblMiktarCarpan;
        private double m_dblFiyatCarpan;

        // Public
        public long StokID
        {
            get { return m_lngStokID; }
        }
        public string StokBirim
        {
            get { return m_strStokBirim.Trim(); }
        }
        public string Barkod
        {
            get { return m_strBarkod.Trim(); }
        }
        public BarkodTipi BarkodTip
        {
            get { return m_objBarkodTip; }
            set { m_objBarkodTip = value; }
        }
        public string BarkodFormat
        {
            get { return m_strBarkodFormat.Trim(); }
            // The setter trims as well, so assigning null throws when Trim is called on it.
            set { m_strBarkodFormat = value.Trim(); }
        }
        public double MiktarCarpan
        {
            get { return m_dblMiktarCarpan; }
            set { m_dblMiktarCarpan = value; }
        }
        public double FiyatCarpan
        {
            get { return m_dblFiyatCarpan; }
            set { m_dblFiyatCarpan = value; }
        }
        //Constructors
        private void Init()
        {
            m_lngStokID = 0;
            m_strStokBirim = "";
            m_strBarkod = "";
            // With these defaults (EAN13, empty format, zero multipliers), a barcode yields
            // quantity 0 and price 0 in BarkodSonuc.
            m_objBarkodTip = BarkodTipi.EAN13;
            m_strBarkodFormat = "";
            m_dblMiktarCarpan = 0;
            m_dblFiyatCarpan = 0;

        }
        public StokBarkod()
        {
            Init();
        }
        public StokBarkod(long StokID, string StokBirim, string Barkod)
        {
            Init();
            m_lngStokID = StokID;
            m_strStokBirim = StokBirim.Trim();
            m_strBarkod = Barkod.Trim();
        }
        public StokBarkod(SqlConnection scn, SqlTransaction trn, long StokID, string StokBirim, string Barkod)
        {
            Init();
            m_lngStokID = StokID;
            m_strStokBirim = StokBirim.Trim();
            m_strBarkod = Barkod.Trim();
            // Loads by the full key with quotes doubled; if no row matches, the given key and the
            // Init defaults remain.
            Load(scn, trn, "StokID=" + m_lngStokID.ToString()
                        + " and StokBirim='" + m_strStokBirim.Replace("'", "''") + "'"
                        + " and Barkod='" + m_strBarkod.Replace("'", "''") + "'");
        }
        //kayıt Data dan yükleniyor
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            //---------------------------------- 
            string strOutput = "";
            SqlCommand objCmdSelect;
            SqlDataReader objDataReader;
            string strSql;

            //--------------------
            strSql = "select * from StokBarkod";
            // SqlWhere is appended as given, so callers must quote and escape any values in it; an
            // empty string selects the whole table.
            if (SqlWhere != "") strSql = strSql + " where " + SqlWhere;
            strSql = strSql + ";";

            //Connection
            objCmdSelect = new SqlCommand(strSql, scn, trn);

            try
            {
                objDataReader = objCmdSelect.ExecuteReader();
            }
            catch (SqlException SqlExc)
            {
                // On a select error the command is disposed and a failure carrying the
                // SqlException is returned; no reader exists to close.
                objCmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", SqlExc);
            }

            // Only the first row is copied, whatever the WHERE clause returns. A missing row still
            // counts as success and is told apart only by the message Data.NotFound.
            if (objDataReader.Read())
            {
                strOutput = "Data.Found";

                // The direct unboxing casts require StokID to come back as bigint and the
                // multipliers as float; DBNull columns keep their current values.
                if (objDataReader["StokID"] != DBNull.Value) m_lngStokID = (long)objDataReader["StokID"];
                if (objDataReader["StokBirim"] != DBNull.Value) m_strStokBirim = objDataReader["StokBirim"].ToString();
                if (objDataReader["Barkod"] != DBNull.Value) m_strBarkod = objDataReader["Barkod"].ToString();
                if (objDataReader["BarkodTip"] != DBNull.Value) m_objBarkodTip = (BarkodTipi)objDataReader["BarkodTip"];
                if (objDataReader["BarkodFormat"] != DBNull.Value) m_strBarkodFormat = objDataReader["BarkodFormat"].ToString();
                if (objDataReader["MiktarCarpan"] != DBNull.Value) m_dblMiktarCarpan = (double)objDataReader["MiktarCarpan"];
                if (objDataReader["FiyatCarpan"] != DBNull.Value) m_dblFiyatCarpan = (double)objDataReader["FiyatCarpan"];

            }
            else
            {
                strOutput = "Data.NotFound";
            }
            objDataReader.Close();
            objDataReader.Dispose();
            //--------------------------
            return new ResultInfo(true, strOutput, null);
        }

        //kayıt datasını kaydediyorum
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            // Ver kaydı eklemeli ve değiştirmeli
            // için ihtiyacım var.
            string strOutput = "";
            bool blnUpdate = false;

            //SqlDataAdapter ıdng informations
            SqlDataAdapter objDA = new SqlDataAdapter("select * from StokBarkod where StokID=" + m_lngStokID.ToString()
                        + " and StokBirim=@StokBirim"
                        + " and Barkod=@Barkod", scn);
            // The key select with parameters gives SqlCommandBuilder the table shape from which it
            // derives the INSERT and UPDATE commands.
            objDA.SelectCommand.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
            objDA.SelectCommand.Parameters.AddWithValue("@Barkod", m_strBarkod);
            SqlCommandBuilder objSQLCB = new SqlCommandBuilder(objDA);
            // While a transaction is open on the connection, every command must carry it, so the
            // transaction is set on the select here and on each generated command below.
            objDA.SelectCommand.Transaction = trn;

            DataTable tblData = new DataTable();
            DataRow recData;

            try
            {
                // An error while reading the existing row returns DB.SqlSelect before any command
                // is generated.
                objDA.Fill(tblData);
            }
            catch (SqlException SqlExc)
            {
                tblData.Dispose();
                objSQLCB.Dispose();
                objDA.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", SqlExc);
            }

            //DA komutları oluşturyorum INSERT ve UPDATE
            if (tblData.Rows.Count <= 0)
            {
                // With no stored row, a new row is filled and added to the table so that Update
                // sends an INSERT; otherwise row 0 is changed in place and Update sends an UPDATE.
                strOutput = "DB.SqlInsert";
                objDA.InsertCommand = objSQLCB.GetInsertCommand();
                objDA.InsertCommand.Transaction = trn;
                recData = tblData.NewRow();
            }
            else
            {
                strOutput = "DB.SqlUpdate";
                blnUpdate = true;
                objDA.UpdateCommand = objSQLCB.GetUpdateCommand();
                objDA.UpdateCommand.Transaction = trn;
                recData = tblData.Rows[0];
            }
            //----------------------------------
            recData["StokID"] = m_lngStokID;
            recData["StokBirim"] = m_strStokBirim;
            recData["Barkod"] = m_strBarkod;
            recData["BarkodTip"] = m_objBarkodTip;
            recData["BarkodFormat"] = m_strBarkodFormat;
            recData["MiktarCarpan"] = m_dblMiktarCarpan;
            recData["FiyatCarpan"] = m_dblFiyatCarpan;

            //----------------------------------
            if (blnUpdate == false) tblData.Rows.Add(recData);

            //update
            try
            {
                // On failure the message is DB.SqlInsert or DB.SqlUpdate, which tells the caller
                // which command failed.
                objDA.Update(tblData);
                tblData.AcceptChanges();
            }
            catch (SqlException SqlExc)
            {
                tblData.Dispose();
                objSQLCB.Dispose();
                objDA.Dispose();
                return new ResultInfo(false, strOutput, SqlExc);
            }

            //objects close, dispsoe
            tblData.Dispose();
            objSQLCB.Dispose();
            objDA.Dispose();
            //----------------------------------
            StokKarti objStok = new StokKarti();
            // The owning stock card supplies the Tip for the log entry; if it cannot be loaded,
            // the barcode row has already been written in the transaction, yet the method reports
            // a failure named NesneKayit.
            if (objStok.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success == false)
                return new ResultInfo(false, "NesneKayit", null);
            //----------------------------------
            NesneKayit objNesneKayit = new NesneKayit("Stok", objStok.Tip.ToString(), m_lngStokID);
            // Inserts and updates are both logged as Update against the stock item. The method
            // returns the log's result, not strOutput.
            objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            objNesneKayit.KayitZamani = DateTime.Now;
            return objNesneKayit.Save(scn, trn);
        }
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            //---------------------
            SqlCommand objCmd = new SqlCommand("delete from StokBarkod where StokID=" + m_lngStokID.ToString()
                        + " and StokBirim=@StokBirim"
                        + " and Barkod=@Barkod", scn, trn);
            objCmd.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
            objCmd.Parameters.AddWithValue("@Barkod", m_strBarkod);
            // Deletes by the full key; a key that matches no row deletes nothing, raises no error
            // and still goes on to the log entry.
            try
            {
                objCmd.ExecuteNonQuery();
            }
            catch (SqlException SqlExc)
            {
                objCmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", SqlExc);
            }
            objCmd.Dispose();
            //----------------------------------
            StokKarti objStok = new StokKarti();
            if (objStok.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success == false)
                return new ResultInfo(false, "NesneKayit", null);
            //----------------------------------
            NesneKayit objNesneKayit = new NesneKayit("Stok", objStok.Tip.ToString(), m_lngStokID);
            // A delete is also logged as Update of the stock item, not as its own kind of
            // entry.
            objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            objNesneKayit.KayitZamani = DateTime.Now;
            return objNesneKayit.Save(scn, trn);
        }
    }
}
