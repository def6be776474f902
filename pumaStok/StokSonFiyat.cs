/*
 * Reads, writes and deletes a single row of the StokSonFiyat table, identified by eight key
 * values: IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim and ParaBirimi.
 * Everything runs on the caller's connection and transaction. The loading constructor sets the key
 * and then calls Load with a where clause built from it. Save and Delete rebuild the same clause,
 * putting the numeric keys and the BayatStok flag into the SQL text as literals and passing
 * StokBirim and ParaBirimi as parameters. Save selects first to choose between insert and update.
 * After changing the row, Save and Delete both write two NesneKayit entries, one for the Cari and
 * one for the Stok, with a shared timestamp.
 */
#region [using]
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
#endregion

namespace pumaStok
{
    /// <summary>Stok son fiyat.</summary>
    public class StokSonFiyat
    {
        /// <summary>
        /// The first eight fields form the record key. Only the constructors and Load set them, and
        /// every select, save and delete filters on all eight.
        /// </summary>
        private StokHareket.StokIslemTipi m_objIslemTipi;
        private int m_intListeNo;
        private int m_intVadeGun;
        private long m_lngCariID;
        private long m_lngStokID;
        private bool m_blnBayatStok;
        private string m_strStokBirim;
        private string m_strParaBirimi;
        private DateTime m_dtmTarih;
        /// <summary>
        /// The value fields below have public setters and are copied into the row on every Save,
        /// whether it inserts or updates.
        /// </summary>
        private double m_dblFiyat;
        private double m_dblAltLimit;
        private double m_dblUstLimit;
        private double m_dblIskontoYuzde;
        private double m_dblIskontoTutar;

        #region [Read-Only Properties]

        /// <summary>Stok son fiyat-IslemTipi value.</summary>
        public StokHareket.StokIslemTipi IslemTipi
        {
            get
            {
                return m_objIslemTipi;
            }
        }

        /// <summary>Stok son fiyat-ListeNo value.</summary>
        public int ListeNo
        {
            get
            {
                return m_intListeNo;
            }
        }

        /// <summary>Stok son fiyat-VadeGun value.</summary>
        public int VadeGun
        {
            get
            {
                return m_intVadeGun;
            }
        }

        /// <summary>Stok son fiyat-CariID value.</summary>
        public long CariID
        {
            get
            {
                return m_lngCariID;
            }
        }

        /// <summary>Stok son fiyat-StokID value.</summary>
        public long StokID
        {
            get
            {
                return m_lngStokID;
            }
        }

        /// <summary>Stok son fiyat-BayatStok value.</summary>
        public bool BayatStok
        {
            get
            {
                return m_blnBayatStok;
            }
        }

        /// <summary>Stok son fiyat-StokBirim value.</summary>
        public string StokBirim
        {
            get
            {
                return m_strStokBirim;
            }
        }

        /// <summary>Stok son fiyat-ParaBirimi value.</summary>
        public string ParaBirimi
        {
            get
            {
                return m_strParaBirimi;
            }
        }

        #endregion

        #region [Standard Properties]

        /// <summary>Stok son fiyat-Tarih value.</summary>
        public DateTime Tarih
        {
            get
            {
                return m_dtmTarih;
            }
            set
            {
                m_dtmTarih = value;
            }
        }

        /// <summary>Stok son fiyat-Fiyat value.</summary>
        public double Fiyat
        {
            get
            {
                return m_dblFiyat;
            }
            set
            {
                m_dblFiyat = value;
            }
        }

        /// <summary>Stok son fiyat-AltLimit value.</summary>
        public double AltLimit
        {
            get
            {
                return m_dblAltLimit;
            }
            set
            {
                m_dblAltLimit = value;
            }
        }

        /// <summary>Stok son fiyat-UstLimit value.</summary>
        public double UstLimit
        {
            get
            {
                return m_dblUstLimit;
            }
            set
            {
                m_dblUstLimit = value;
            }
        }

        /// <summary>Stok son fiyat-IskontoYuzde value.</summary>
        public double IskontoYuzde
        {
            get
            {
                return m_dblIskontoYuzde;
            }
            set
            {
                m_dblIskontoYuzde = value;
            }
        }

        /// <summary>Stok son fiyat-IskontoTutar value.</summary>
        public double IskontoTutar
        {
            get
            {
                return m_dblIskontoTutar;
            }
            set
            {
                m_dblIskontoTutar = value;
            }
        }

        #endregion

        /// <summary>
        /// Resets every field so that anything a constructor does not set has a known value.
        /// IslemTipi starts as Sevkiyat, Tarih as the current time, strings as empty and numbers as
        /// zero.
        /// </summary>
        private void Init()
        {
            m_objIslemTipi = StokHareket.StokIslemTipi.Sevkiyat;
            m_intListeNo = 0;
            m_intVadeGun = 0;
            m_lngCariID = 0;
            m_lngStokID = 0;
            m_blnBayatStok = false;
            m_strStokBirim = "";
            m_strParaBirimi = "";
            m_dtmTarih = DateTime.Now;
            m_dblFiyat = 0;
            m_dblAltLimit = 0;
            m_dblUstLimit = 0;
            m_dblIskontoYuzde = 0;
            m_dblIskontoTutar = 0;
        }

        /// <summary>Class constructor.</summary>
        public StokSonFiyat()
        {
            Init();
        }

        /// <summary>Class constructor setting KeyIndex fields.</summary>
        public StokSonFiyat(StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, string ParaBirimi)
        {
            // Init must run before the key assignments, because it would otherwise overwrite them
            // with defaults.
            Init(); //-->Default Values for All
            m_objIslemTipi = IslemTipi;
            m_intListeNo = ListeNo;
            m_intVadeGun = VadeGun;
            m_lngCariID = CariID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
            m_strStokBirim = StokBirim;
            m_strParaBirimi = ParaBirimi;
        }

        /// <summary>Constructor taking key values and loading the record.</summary>
        public StokSonFiyat(SqlConnection scn, SqlTransaction trn, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, string ParaBirimi)
        {
            // The key is assigned before Load runs, so a missing row still leaves the object
            // carrying the requested key.
            Init(); //-->Default Values for All
            m_objIslemTipi = IslemTipi;
            m_intListeNo = ListeNo;
            m_intVadeGun = VadeGun;
            m_lngCariID = CariID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
            m_strStokBirim = StokBirim;
            m_strParaBirimi = ParaBirimi;
            // Only the two string key parts are passed as parameters. This array is handed to
            // Load, which adds it to its command.
            SqlParameter[] objParameters = new SqlParameter[]
            {
                new SqlParameter("@StokBirim", m_strStokBirim.ToString()),
                new SqlParameter("@ParaBirimi", m_strParaBirimi.ToString())
            };
            ResultInfo res;
            // The BayatStok flag is not a parameter; it picks which literal, 1 or 0, appears in
            // the where clause.
            if (m_blnBayatStok)
            {
                // When no row matches, the object keeps the given key and the Init defaults,
                // including Tarih set to the current time; a failed select throws.
                res = this.Load(scn, trn, "IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi", objParameters);
            }
            else
            {
                res = this.Load(scn, trn, "IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi", objParameters);
            }
            // Load returns Success false only when the select throws a SqlException, and here that
            // is turned into an InvalidOperationException carrying the original exception. A
            // missing row does not throw.
            if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
        }

        /// <summary>Loads one StokSonFiyat from database server.</summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            // Passes an empty parameter array, so a where string given here cannot refer to @
            // parameters.
            return Load(scn, trn, SqlWhere, new SqlParameter[0]);
        }

        /// <summary>Loads one StokSonFiyat from database server using command parameters.</summary>
        private ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, SqlParameter[] Parameters)
        {
            // Load reports success both when a row is found and when none is. The message is
            // "Data.Found" or "Data.NotFound", so callers must check Message to tell the two
            // apart.
            string strResult = "";

            //Create SQL and DataReader
            string strSql = "select * from StokSonFiyat";
            // An empty SqlWhere selects the whole table. Only the first row returned is then read,
            // so the object takes whichever row the server returns first.
            if (SqlWhere != "")
            {
                strSql = strSql + " where " + SqlWhere;
            }
            strSql += ";";
            SqlCommand cmd = new SqlCommand(strSql, scn, trn);
            // The parameters are attached before execution so that the @StokBirim and @ParaBirimi
            // names in the where clause resolve.
            cmd.Parameters.AddRange(Parameters);
            SqlDataReader dtr;
            try
            {
                // A failed select disposes the command and returns a "DB.SqlSelect" failure with
                // the exception attached, leaving every field unchanged.
                dtr = cmd.ExecuteReader();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            // Only the first row is consumed; any further matching rows are ignored.
            if (dtr.Read())
            {
                strResult = "Data.Found";
                // Fill Class Fields
                if (dtr["IslemTipi"] != DBNull.Value)
                {
                    m_objIslemTipi = (StokHareket.StokIslemTipi)dtr["IslemTipi"];
                }
                if (dtr["ListeNo"] != DBNull.Value)
                {
                    m_intListeNo = (int)dtr["ListeNo"];
                }
                if (dtr["VadeGun"] != DBNull.Value)
                {
                    m_intVadeGun = (int)dtr["VadeGun"];
                }
                if (dtr["CariID"] != DBNull.Value)
                {
                    m_lngCariID = (long)dtr["CariID"];
                }
                if (dtr["StokID"] != DBNull.Value)
                {
                    m_lngStokID = (long)dtr["StokID"];
                }
                if (dtr["BayatStok"] != DBNull.Value)
                {
                    m_blnBayatStok = (bool)dtr["BayatStok"];
                }
                if (dtr["StokBirim"] != DBNull.Value)
                {
                    m_strStokBirim = dtr["StokBirim"].ToString();
                }
                if (dtr["ParaBirimi"] != DBNull.Value)
                {
                    m_strParaBirimi = dtr["ParaBirimi"].ToString();
                }
                if (dtr["Tarih"] != DBNull.Value)
                {
                    m_dtmTarih = (DateTime)dtr["Tarih"];
                }
                if (dtr["Fiyat"] != DBNull.Value)
                {
                    m_dblFiyat = (double)dtr["Fiyat"];
                }
                if (dtr["AltLimit"] != DBNull.Value)
                {
                    m_dblAltLimit = (double)dtr["AltLimit"];
                }
                if (dtr["UstLimit"] != DBNull.Value)
                {
                    m_dblUstLimit = (double)dtr["UstLimit"];
                }
                if (dtr["IskontoYuzde"] != DBNull.Value)
                {
                    m_dblIskontoYuzde = (double)dtr["IskontoYuzde"];
                }
                if (dtr["IskontoTutar"] != DBNull.Value)
                {
                    m_dblIskontoTutar = (double)dtr["IskontoTutar"];
                }
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader is closed before returning.
            dtr.Close();
            dtr.Dispose();
            // Reaching this point always yields Success true, with the found or not-found message.
            return new ResultInfo(true, strResult, null);
        }

        /// <summary>Saves one StokSonFiyat to database server.</summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            // Save Nesne bilgisi:
            NesneKayit.KayitIslemTipi objNesneKayitIslemTipi = NesneKayit.KayitIslemTipi.Insert;
            // strErrorMessage is set to "DB.SqlInsert" or "DB.SqlUpdate" below, so that a failed
            // write reports which operation it was.
            string strErrorMessage = "";
            // blnRowExists tells the later step whether the row still has to be added to the
            // table.
            bool blnRowExists = false;

            //Create SQL
            string strSql = "";
            // Builds the same key filter as the loading constructor, so Save addresses exactly the
            // row that constructor would load.
            if (m_blnBayatStok)
            {
                strSql = "select * from StokSonFiyat where IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi";
            }
            else
            {
                strSql = "select * from StokSonFiyat where IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi";
            }
            // The command builder derives its insert and update statements from this select, so
            // the select must return the table's columns.
            SqlDataAdapter da = new SqlDataAdapter(strSql, scn);
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            // A command on a connection with a pending local transaction must carry that
            // transaction. This applies here and to the generated insert and update commands
            // below.
            da.SelectCommand.Transaction = trn;
            da.SelectCommand.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
            da.SelectCommand.Parameters.AddWithValue("@ParaBirimi", m_strParaBirimi);
            DataTable dtb = new DataTable();
            DataRow dr;
            try
            {
                // A failed select returns "DB.SqlSelect" before anything is written.
                da.Fill(dtb);
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            // With no existing row, a new one is inserted and logged as Insert.
            if (dtb.Rows.Count <= 0)
            {
                strErrorMessage = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dtb.NewRow();
            }
            else
            {
                // An existing row is updated in place and logged as Update rather than Insert.
                objNesneKayitIslemTipi = NesneKayit.KayitIslemTipi.Update;
                strErrorMessage = "DB.SqlUpdate";
                blnRowExists = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                // If several rows match the key, only the first is changed.
                dr = dtb.Rows[0];
            }

            //Table fields.
            dr["IslemTipi"] = m_objIslemTipi;
            dr["ListeNo"] = m_intListeNo;
            dr["VadeGun"] = m_intVadeGun;
            dr["CariID"] = m_lngCariID;
            dr["StokID"] = m_lngStokID;
            dr["BayatStok"] = m_blnBayatStok;
            dr["StokBirim"] = m_strStokBirim;
            dr["ParaBirimi"] = m_strParaBirimi;
            dr["Tarih"] = m_dtmTarih;
            dr["Fiyat"] = m_dblFiyat;
            dr["AltLimit"] = m_dblAltLimit;
            dr["UstLimit"] = m_dblUstLimit;
            dr["IskontoYuzde"] = m_dblIskontoYuzde;
            dr["IskontoTutar"] = m_dblIskontoTutar;
            // A new row must be added to the table so the adapter sees it as Added and runs the
            // insert. An existing row is already in the table and is marked Modified by the
            // assignments above.
            if (!blnRowExists)
            {
                dtb.Rows.Add(dr);
            }

            //Update database
            try
            {
                // Update runs the insert or update command that matches the row state.
                // AcceptChanges then marks the row unchanged.
                da.Update(dtb);
                dtb.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                cb.Dispose();
                da.Dispose();
                // A failed write returns "DB.SqlInsert" or "DB.SqlUpdate" with the exception, and
                // no NesneKayit entry is written.
                return new ResultInfo(false, strErrorMessage, ex);
            }
            dtb.Dispose();
            cb.Dispose();
            da.Dispose();
            // Save Nesne bilgisi:
            DateTime KayitZamani = DateTime.Now;
            // The first log entry is keyed by CariID. The second, written below, is keyed by
            // StokID and uses the same KayitZamani, so both entries carry one timestamp.
            NesneKayit objNesneKayit = new NesneKayit("SonFiyat", "Cari", m_lngCariID);
            objNesneKayit.KayitIslem = objNesneKayitIslemTipi;
            objNesneKayit.KayitZamani = KayitZamani;
            // If the Cari entry fails, the Stok entry is skipped and a "NesneKayit" failure
            // without an exception is returned. The row change already made stays in the
            // transaction.
            if (objNesneKayit.Save(scn, trn).Success)
            {
                objNesneKayit = new NesneKayit("SonFiyat", "Stok", m_lngStokID);
                objNesneKayit.KayitIslem = objNesneKayitIslemTipi;
                objNesneKayit.KayitZamani = KayitZamani;
                // When both entries are attempted, the result of the Stok entry's save becomes the
                // result of Save.
                return objNesneKayit.Save(scn, trn);
            }
            else
            {
                return new ResultInfo(false, "NesneKayit", null);
            }
        }

        /// <summary>InUse control: returns the number of rows using this record (always 0).</summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>Deletes one StokSonFiyat from database.</summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            string strSql = "";
            // Uses the same key filter as Save, with the flag as a literal and the two strings as
            // parameters.
            if (m_blnBayatStok)
            {
                strSql = "delete from StokSonFiyat where IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=1 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi";
            }
            else
            {
                strSql = "delete from StokSonFiyat where IslemTipi=" + ((int)m_objIslemTipi).ToString() + " and ListeNo=" + m_intListeNo.ToString() + " and VadeGun=" + m_intVadeGun.ToString() + " and CariID=" + m_lngCariID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=0 and StokBirim=@StokBirim and ParaBirimi=@ParaBirimi";
            }
            SqlCommand cmd = new SqlCommand(strSql, scn, trn);
            cmd.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
            cmd.Parameters.AddWithValue("@ParaBirimi", m_strParaBirimi);
            try
            {
                // The number of affected rows is not checked, so the log entries below are written
                // even when no row matched the key.
                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            // The command is disposed before the log entries are written.
            cmd.Dispose();
            // Save Nesne bilgisi:
            DateTime KayitZamani = DateTime.Now;
            // Logs the deletion the same way Save logs a change: a Cari entry, then a Stok entry,
            // both with one timestamp and both marked Delete.
            NesneKayit objNesneKayit = new NesneKayit("SonFiyat", "Cari", m_lngCariID);
            objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            objNesneKayit.KayitZamani = KayitZamani;
            // A failed Cari entry skips the Stok entry and returns a "NesneKayit" failure. The
            // delete already run remains in the transaction.
            if (objNesneKayit.Save(scn, trn).Success)
            {
                objNesneKayit = new NesneKayit("SonFiyat", "Stok", m_lngStokID);
                objNesneKayit.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
                objNesneKayit.KayitZamani = KayitZamani;
                return objNesneKayit.Save(scn, trn);
            }
            else
            {
                return new ResultInfo(false, "NesneKayit", null);
            }
        }
    }
}
