/*
 * Maps one StokBirim row, a unit of a stock card keyed by stock ID and unit name, with its Carpan
 * and Bolen values and three flags. Load and Save both force Degisken to true when either value is
 * zero, so after Save or a successful Load a zero value always comes with Degisken true. Save
 * upserts through a SqlCommandBuilder and Delete removes the row by key; both then log a
 * NesneKayit entry for the owning stock card in the caller's transaction.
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
    /// Only this class's Load and Save apply the Degisken rule; StokBirimList assigns fields
    /// through the setters, which do not.
    /// </summary>
    public class StokBirim
    {
        //Private
        private long m_lngStokID;
        private string m_strBirim;
        private double m_dblCarpan;
        private double m_dblBolen;
        private bool m_blnDegisken;
        private bool m_blnSiparis;
        private bool m_blnMasa;

        // Public
        public long StokID
        {
            get { return m_lngStokID; }
        }
        public string Birim
        {
            get { return m_strBirim.Trim(); }
        }
        public double Carpan
        {
            get { return m_dblCarpan; }
            set { m_dblCarpan = value; }
        }
        public double Bolen
        {
            get { return m_dblBolen; }
            set { m_dblBolen = value; }
        }
        public bool Degisken
        {
            get { return m_blnDegisken; }
            set { m_blnDegisken = value; }
        }
        public bool Siparis
        {
            get { return m_blnSiparis; }
            set { m_blnSiparis = value; }
        }
        public bool Masa
        {
            get { return m_blnMasa; }
            set { m_blnMasa = value; }
        }
        //Constructors
        private void Init()
        {
            m_lngStokID = 0;
            m_strBirim = "";
            m_dblCarpan = 0;
            m_dblBolen = 0;
            m_blnDegisken = false;
            m_blnSiparis = false;
            m_blnMasa = false;
        }
        public StokBirim()
        {
            Init();
        }
        public StokBirim(long StokID, string Birim)
        {
            Init();
            m_lngStokID = StokID;
            m_strBirim = Birim.Trim();
        }
        public StokBirim(SqlConnection scn, SqlTransaction trn, long StokID, string Birim)
        {
            Init();
            m_lngStokID = StokID;
            m_strBirim = Birim.Trim();
            // Loads by key with quotes in the unit name doubled. A select error throws
            // InvalidOperationException with the SqlException inside; a missing row does not throw
            // and leaves the key with the Init defaults, whose zero values make Degisken true.
            ResultInfo res = Load(scn, trn, "StokID=" + m_lngStokID.ToString()
                        + " and Birim='" + m_strBirim.Replace("'", "''") + "'");
            if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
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
            strSql = "select * from StokBirim";
            // SqlWhere is appended as given; any values inside it must already be quoted and
            // escaped.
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
                // A select error disposes the command and returns DB.SqlSelect without touching
                // the fields or applying the Degisken rule.
                objCmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", SqlExc);
            }

            // Only the first returned row is read; an empty result still succeeds with
            // Data.NotFound.
            if (objDataReader.Read())
            {
                strOutput = "Data.Found";

                // The casts need StokID as bigint, Carpan and Bolen as float and the flags as bit;
                // DBNull leaves each field unchanged.
                if (objDataReader["StokID"] != DBNull.Value) m_lngStokID = (long)objDataReader["StokID"];
                if (objDataReader["Birim"] != DBNull.Value) m_strBirim = objDataReader["Birim"].ToString();
                if (objDataReader["Carpan"] != DBNull.Value) m_dblCarpan = (double)objDataReader["Carpan"];
                if (objDataReader["Bolen"] != DBNull.Value) m_dblBolen = (double)objDataReader["Bolen"];
                if (objDataReader["Degisken"] != DBNull.Value) m_blnDegisken = (bool)objDataReader["Degisken"];
                if (objDataReader["Siparis"] != DBNull.Value) m_blnSiparis = (bool)objDataReader["Siparis"];
                if (objDataReader["Masa"] != DBNull.Value) m_blnMasa = (bool)objDataReader["Masa"];

            }
            else
            {
                strOutput = "Data.NotFound";
            }
            // After the reader is closed, a zero Carpan or Bolen forces Degisken to true; this
            // also runs when no row was found, so with the Init zeros a not-found load ends with
            // Degisken true.
            objDataReader.Close();
            objDataReader.Dispose();
            //------------------------
            if (m_dblBolen == 0 || m_dblCarpan == 0)
                m_blnDegisken = true;

            //--------------------------
            return new ResultInfo(true, strOutput, null);
        }

        //kayıt datasını kaydediyorum
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            // The same rule is applied before writing, so a unit whose values were set to zero
            // through the setters is stored with Degisken true. Example: Carpan 12 and Bolen 0
            // save Degisken true even if it was set to false.
            if (m_dblBolen == 0 || m_dblCarpan == 0)
                m_blnDegisken = true;

            // Ver kaydı eklemeli ve değiştirmeli
            // için ihtiyacım var.
            string strOutput = "";
            bool blnUpdate = false;

            //SqlDataAdapter ıdng informations
            SqlDataAdapter objDA = new SqlDataAdapter("select * from StokBirim where StokID=" + m_lngStokID.ToString()
                        + " and Birim=@Birim", scn);
            // Selecting by key, with the name as a parameter, gives SqlCommandBuilder the table
            // shape for its INSERT and UPDATE.
            objDA.SelectCommand.Parameters.AddWithValue("@Birim", m_strBirim);
            SqlCommandBuilder objSQLCB = new SqlCommandBuilder(objDA);
            // Each command must carry the caller's transaction, because a connection with an open
            // transaction rejects commands without it.
            objDA.SelectCommand.Transaction = trn;

            DataTable tblData = new DataTable();
            DataRow recData;

            try
            {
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
                // With no row, a new one is filled and added so that Update inserts; otherwise the
                // existing row is edited and updated.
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
            recData["Birim"] = m_strBirim;
            recData["Carpan"] = m_dblCarpan;
            recData["Bolen"] = m_dblBolen;
            recData["Degisken"] = m_blnDegisken;
            recData["Siparis"] = m_blnSiparis;
            recData["Masa"] = m_blnMasa;

            //----------------------------------
            if (blnUpdate == false) tblData.Rows.Add(recData);

            //update
            try
            {
                // A failure here returns DB.SqlInsert or DB.SqlUpdate as the message, together
                // with the SqlException.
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
            // The log entry needs the owning stock card's Tip; if loading the card fails, the unit
            // row has already been written in the transaction, yet the result is a failure named
            // NesneKayit.
            if (objStok.Load(scn, trn, "ID=" + m_lngStokID.ToString()).Success == false)
                return new ResultInfo(false, "NesneKayit", null);
            //----------------------------------
            NesneKayit objNesneKayit = new NesneKayit("Stok", objStok.Tip.ToString(), m_lngStokID);
            // Inserts and updates are both logged as Update against the stock item.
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
            SqlCommand objCmd = new SqlCommand("delete from StokBirim where StokID=" + m_lngStokID.ToString()
                        + " and Birim=@Birim", scn, trn);
            objCmd.Parameters.AddWithValue("@Birim", m_strBirim);
            // Deletes by key; a missing row is not an error and the log entry is still written.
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
            // As in Save, the removal is logged as an Update of the stock card, and the log's
            // result is returned.
            objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            objNesneKayit.KayitZamani = DateTime.Now;
            return objNesneKayit.Save(scn, trn);
        }
    }
}
