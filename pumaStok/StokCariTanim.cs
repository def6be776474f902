/*
 * Maps one StokCariTanim row, keyed by a stock ID and a CariID, holding text for a group code and
 * name, a stock code and name, and a barcode. Load copies the first row matched by a raw WHERE
 * fragment, Save selects by key and inserts or updates through a SqlCommandBuilder, and Delete
 * removes the row by key, all on the caller's connection and transaction. Unlike StokBarkod and
 * StokBirim, Save and Delete write no NesneKayit entry and report their own outcome.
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
    /// Strings here are stored and returned without trimming, unlike in StokBarkod and StokBirim.
    /// </summary>
    public class StokCariTanim
    {
        //Private
        private long m_lngStokID;
        private long m_lngCariID;
        private string m_strStokGurupKod;
        private string m_strStokGurupIsim;
        private string m_strStokKod;
        private string m_strStokIsim;
        private string m_strStokBarkod;

        // Public
        public long StokID
        {
            get { return m_lngStokID; }
        }
        public long CariID
        {
            get { return m_lngCariID; }
        }
        public String StokGurupKod
        {
            get { return m_strStokGurupKod; }
            set { m_strStokGurupKod = value; }
        }
        public String StokGurupIsim
        {
            get { return m_strStokGurupIsim; }
            set { m_strStokGurupIsim = value; }
        }
        public String StokKod
        {
            get { return m_strStokKod; }
            set { m_strStokKod = value; }
        }
        public String StokIsim
        {
            get { return m_strStokIsim; }
            set { m_strStokIsim = value; }
        }
        public String StokBarkod
        {
            get { return m_strStokBarkod; }
            set { m_strStokBarkod= value; }
        }
        //Constructors
        private void Init()
        {
            m_lngStokID = 0;
            m_lngCariID = 0;
            m_strStokGurupKod = "";
            m_strStokGurupIsim = "";
            m_strStokKod = "";
            m_strStokIsim = "";
            m_strStokBarkod = "";

        }
        public StokCariTanim()
        {
            Init();
        }
        /// <summary>
        /// Sets only the key; nothing is read until Load is called.
        /// </summary>
        public StokCariTanim(long StokID, long CariID)
        {
            Init();
            m_lngStokID = StokID;
            m_lngCariID = CariID;
        }
        public StokCariTanim(SqlConnection scn, SqlTransaction trn, long StokID, long CariID)
        {
            Init();
            m_lngStokID = StokID;
            m_lngCariID = CariID;
            // Both key parts are numbers, so they go into the WHERE text directly. A select error
            // throws InvalidOperationException wrapping the SqlException; a missing row leaves the
            // key and empty strings.
            ResultInfo res = Load(scn, trn, "StokID=" + m_lngStokID.ToString()
                        + " and CariID=" + m_lngCariID.ToString());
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
            strSql = "select * from StokCariTanim";
            // SqlWhere is appended verbatim; an empty string reads the whole table, of which only
            // the first row is kept.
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
                // A select error disposes the command and returns a failure with DB.SqlSelect.
                objCmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", SqlExc);
            }

            // A missing row still counts as success and is marked by the message Data.NotFound.
            if (objDataReader.Read())
            {
                strOutput = "Data.Found";

                // The casts require both IDs to come back as bigint; DBNull columns keep their
                // current values.
                if (objDataReader["StokID"] != DBNull.Value) m_lngStokID = (long)objDataReader["StokID"];
                if (objDataReader["CariID"] != DBNull.Value) m_lngCariID = (long)objDataReader["CariID"];
                if (objDataReader["StokGurupKod"] != DBNull.Value) m_strStokGurupKod = objDataReader["StokGurupKod"].ToString();
                if (objDataReader["StokGurupIsim"] != DBNull.Value) m_strStokGurupIsim = objDataReader["StokGurupIsim"].ToString();
                if (objDataReader["StokKod"] != DBNull.Value) m_strStokKod = objDataReader["StokKod"].ToString();
                if (objDataReader["StokIsim"] != DBNull.Value) m_strStokIsim = objDataReader["StokIsim"].ToString();
                if (objDataReader["StokBarkod"] != DBNull.Value) m_strStokBarkod = objDataReader["StokBarkod"].ToString();

            }
            else
            {
                strOutput = "Data.NotFound";
            }
            objDataReader.Close();
            objDataReader.Dispose();
            // This Load also disposes its command after closing the reader.
            objCmdSelect.Dispose();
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
            SqlDataAdapter objDA = new SqlDataAdapter("select * from StokCariTanim where StokID=" + m_lngStokID.ToString()
                        + " and CariID=" + m_lngCariID.ToString(), scn);
            // SqlCommandBuilder derives INSERT and UPDATE from the key select above, which puts
            // the numeric IDs in directly with no parameters.
            SqlCommandBuilder objSQLCB = new SqlCommandBuilder(objDA);
            // While a transaction is open on the connection, the select and each generated command
            // must carry it.
            objDA.SelectCommand.Transaction = trn;

            DataTable tblData = new DataTable();
            DataRow recData;

            try
            {
                // A failure while reading the existing row returns DB.SqlSelect before any command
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
                // With no row, a new row is filled and added so that Update inserts; otherwise row
                // 0 is edited in place and Update updates it.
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
            // Every column is written from the fields, so an update overwrites all text columns,
            // including any left empty.
            recData["CariID"] = m_lngCariID;
            recData["StokGurupKod"] = m_strStokGurupKod;
            recData["StokGurupIsim"] = m_strStokGurupIsim;
            recData["StokKod"] = m_strStokKod;
            recData["StokIsim"] = m_strStokIsim;
            recData["StokBarkod"] = m_strStokBarkod;

            //----------------------------------
            if (blnUpdate == false) tblData.Rows.Add(recData);

            //update
            try
            {
                // On error the message names the command that was attempted, DB.SqlInsert or
                // DB.SqlUpdate.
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
            // On success the message is DB.SqlInsert or DB.SqlUpdate, which tells callers which
            // one happened.
            objDA.Dispose();
            //----------------------------------
            return new ResultInfo(true, strOutput, null);
        }
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            //---------------------
            int rowsAffected = 0;
            // Deletes by key; the affected row count becomes the success message, for example "0"
            // when no row matched and "1" when one row was deleted.
            SqlCommand objCmd = new SqlCommand("delete from StokCariTanim where StokID=" + m_lngStokID.ToString()
                        + " and CariID=" + m_lngCariID.ToString(), scn, trn);
            try
            {
                rowsAffected = objCmd.ExecuteNonQuery();
            }
            catch (SqlException SqlExc)
            {
                objCmd.Dispose();
                // A SQL error disposes the command and returns DB.SqlDelete with the exception; no
                // row count is reported.
                return new ResultInfo(false, "DB.SqlDelete", SqlExc);
            }
            objCmd.Dispose();
            //----------------------------------
            return new ResultInfo(true, rowsAffected.ToString(), null);
        }
    }
}
