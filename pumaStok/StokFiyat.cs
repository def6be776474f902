/*
 * Maps rows of the StokFiyat table to StokFiyat objects and back. A row has no single id column
 * here: Load, Save, Delete and StokFiyatList.IndexOf all pick a row by the same ten fields
 * (IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, Baslangic, Bitis,
 * ParaBirimi), while Fiyat, AltLimit, UstLimit, IskontoYuzde and IskontoTutar are the values
 * stored under that key. Every database call runs on the caller's SqlConnection and
 * SqlTransaction, and a successful Save or Delete then writes two NesneKayit records, one under
 * the Cari id and one under the Stok id, sharing one timestamp. StokFiyatList fills many objects
 * from one query and finds them again by the ten-field key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
    /// <summary>
    /// One price row. Of the ten key fields only Baslangic and Bitis have setters; the others can
    /// be set only through a constructor or Load. Changing Baslangic or Bitis therefore makes the
    /// next Save or Delete match a different row than the one the object was loaded from.
    /// </summary>
    public class StokFiyat
    {
        /// <summary>
        /// Enum value; every where clause writes it as its int value, and Load casts the column
        /// straight back to the enum.
        /// </summary>
        private StokHareket.StokIslemTipi m_objIslemTipi;
        private int      m_intListeNo;
        private int      m_intVadeGun;
        private long     m_lngCariID;
        private long     m_lngStokID;
        /// <summary>
        /// Part of the key; each query appends either "BayatStok=1" or "BayatStok=0" depending on
        /// this flag.
        /// </summary>
        private bool     m_blnBayatStok;
        private string   m_strStokBirim;
        private DateTime m_dtmBaslangic;
        private DateTime m_dtmBitis;
        private string   m_strParaBirimi;
        /// <summary>
        /// Fiyat and the four fields below are not part of the key; Save overwrites them on the
        /// matched row.
        /// </summary>
        private double   m_dblFiyat;
        private double   m_dblAltLimit;
        private double   m_dblUstLimit;
        private double   m_dblIskontoYuzde;
        private double   m_dblIskontoTutar;

        public StokHareket.StokIslemTipi IslemTipi
        {
            get
            {
                return(m_objIslemTipi);
            }
        }

        public int ListeNo
        {
            get
            {
                return( m_intListeNo);
            }
        }

        public int VadeGun
        {
            get
            {
                return( m_intVadeGun);
            }
        }

        public long CariID
        {
            get
            {
                return( m_lngCariID);
            }
        }

        public long StokID
        {
            get
            {
                return( m_lngStokID);
            }
        }

        public bool BayatStok
        {
            get
            {
                return( m_blnBayatStok);
            }
        }

        public string StokBirim
        {
            get
            {
                return( m_strStokBirim);
            }
        }

        public DateTime Baslangic
        {
            get
            {
                return( m_dtmBaslangic);
            }
            set
            {
                m_dtmBaslangic = value;
            }
        }

        public DateTime Bitis
        {
            get
            {
                return( m_dtmBitis);
            }
            set
            {
                m_dtmBitis = value;
            }
        }

        public string ParaBirimi
        {
            get
            {
                return( m_strParaBirimi);
            }
        }

        public double Fiyat
        {
            get
            {
                return(m_dblFiyat);
            }
            set
            {
                m_dblFiyat = value;
            }
        }

        public double AltLimit
        {
            get
            {
                return(m_dblAltLimit);
            }
            set
            {
                m_dblAltLimit = value;
            }
        }

        public double UstLimit
        {
            get
            {
                return(m_dblUstLimit);
            }
            set
            {
                m_dblUstLimit = value;
            }
        }

        public double IskontoYuzde
        {
            get
            {
                return(m_dblIskontoYuzde);
            }
            set
            {
                m_dblIskontoYuzde = value;
            }
        }

        public double IskontoTutar
        {
            get
            {
                return(m_dblIskontoTutar);
            }
            set
            {
                m_dblIskontoTutar = value;
            }
        }

        /// <summary>
        /// Shared by all constructors so that every field has a value before any key field is
        /// assigned. IslemTipi defaults to Sevkiyat.
        /// </summary>
        private void Init()
        {
            m_objIslemTipi      = StokHareket.StokIslemTipi.Sevkiyat;
            m_intListeNo        = 0;
            m_intVadeGun        = 0;
            m_lngCariID         = 0;
            m_lngStokID         = 0;
            m_blnBayatStok      = false;
            m_strStokBirim      = "";
            // Both dates default to the moment of construction, so an object saved without setting
            // them is keyed on that time.
            m_dtmBaslangic      = DateTime.Now;
            m_dtmBitis          = DateTime.Now;
            m_strParaBirimi     = "";
            m_dblFiyat          = 0;
            m_dblAltLimit       = 0;
            m_dblUstLimit       = 0;
            m_dblIskontoYuzde   = 0;
            m_dblIskontoTutar   = 0;
        }

        public StokFiyat()
        {
            Init();
        }

        /// <summary>
        /// Sets the key only and touches no database; the value fields stay 0 until set by the
        /// caller or by StokFiyatList.Load.
        /// </summary>
        public StokFiyat( StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, DateTime Baslangic, DateTime Bitis, string ParaBirimi)
        {
            Init();
            m_objIslemTipi  = IslemTipi;
            m_intListeNo    = ListeNo;
            m_intVadeGun    = VadeGun;
            m_lngCariID     = CariID;
            m_lngStokID     = StokID;
            m_blnBayatStok  = BayatStok;
            m_strStokBirim  = StokBirim;
            m_dtmBaslangic  = Baslangic;
            m_dtmBitis      = Bitis;
            m_strParaBirimi = ParaBirimi;
        }

        /// <summary>
        /// Sets the key, then reads the matching row through Load. Load's ResultInfo is discarded,
        /// so a caller cannot tell from this object whether the row was found; when it was not,
        /// Fiyat and the other value fields keep their 0 defaults.
        /// </summary>
        public StokFiyat( SqlConnection scn, SqlTransaction trn, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, DateTime Baslangic, DateTime Bitis, string ParaBirimi)
        {
            Init();
            m_objIslemTipi  = IslemTipi;
            m_intListeNo    = ListeNo;
            m_intVadeGun    = VadeGun;
            m_lngCariID     = CariID;
            m_lngStokID     = StokID;
            m_blnBayatStok  = BayatStok;
            m_strStokBirim  = StokBirim;
            m_dtmBaslangic  = Baslangic;
            m_dtmBitis      = Bitis;
            m_strParaBirimi = ParaBirimi;
            // Both branches build the same where clause and differ only in the trailing BayatStok
            // test. Quotes in StokBirim and ParaBirimi are doubled, so a unit O'K becomes 'O''K'.
            // Dates are formatted to whole seconds, so a stored value with a fraction of a second
            // does not match.
            if (m_blnBayatStok) Load( scn, trn, "IslemTipi="+((int) m_objIslemTipi)+" and ListeNo="+m_intListeNo+" and VadeGun="+m_intVadeGun+" and CariID="+m_lngCariID+" and StokID="+m_lngStokID+" and StokBirim='"+m_strStokBirim.Replace( "'", "''")+"' and Baslangic='"+m_dtmBaslangic.ToString( "yyyy-MM-dd HH:mm:ss")+"' and Bitis='"+m_dtmBitis.ToString( "yyyy-MM-dd HH:mm:ss")+"' and ParaBirimi='"+m_strParaBirimi.Replace( "'", "''")+"' and BayatStok=1");
                               else Load( scn, trn, "IslemTipi="+((int) m_objIslemTipi)+" and ListeNo="+m_intListeNo+" and VadeGun="+m_intVadeGun+" and CariID="+m_lngCariID+" and StokID="+m_lngStokID+" and StokBirim='"+m_strStokBirim.Replace( "'", "''")+"' and Baslangic='"+m_dtmBaslangic.ToString( "yyyy-MM-dd HH:mm:ss")+"' and Bitis='"+m_dtmBitis.ToString( "yyyy-MM-dd HH:mm:ss")+"' and ParaBirimi='"+m_strParaBirimi.Replace( "'", "''")+"' and BayatStok=0");
        }

        /// <summary>
        /// Runs "select * from StokFiyat", adding " where " plus SqlWhere when it is not empty, and
        /// copies the first returned row into the fields. A null column leaves the field as it was.
        /// Returns success with message "Data.Found" or "Data.NotFound"; a SqlException from the
        /// query returns failure with "DB.SqlSelect". With an empty SqlWhere the whole table is
        /// read and whichever row comes first is used.
        /// </summary>
        public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string        strResult;
            string        strSql        = "select * from StokFiyat";
            SqlCommand    scm;
            SqlDataReader sdr;

            if (SqlWhere!="")
            {
                strSql  += " where "+SqlWhere;
            }
            strSql  += ";";
            scm  = new SqlCommand( strSql, scn, trn);
            try
            {
                sdr  = scm.ExecuteReader();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                scm.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            // Only the first row is read; any further matches are ignored.
            if (sdr.Read())
            {
                strResult  = "Data.Found";
                // These are unboxing casts, so each column must hold exactly the matching type
                // (int for IslemTipi, ListeNo and VadeGun, bigint for the ids, bit, datetime,
                // float for the amounts); any other type throws InvalidCastException, which this
                // method does not catch.
                if (sdr[ "IslemTipi"]!=DBNull.Value) m_objIslemTipi = (StokHareket.StokIslemTipi) sdr[ "IslemTipi"];
                if (sdr[ "ListeNo"]!=DBNull.Value) m_intListeNo = (int) sdr[ "ListeNo"];
                if (sdr[ "VadeGun"]!=DBNull.Value) m_intVadeGun = (int) sdr[ "VadeGun"];
                if (sdr[ "CariID"]!=DBNull.Value) m_lngCariID = (long) sdr[ "CariID"];
                if (sdr[ "StokID"]!=DBNull.Value) m_lngStokID = (long) sdr[ "StokID"];
                if (sdr[ "BayatStok"]!=DBNull.Value) m_blnBayatStok = (bool) sdr[ "BayatStok"];
                if (sdr[ "StokBirim"]!=DBNull.Value) m_strStokBirim = sdr[ "StokBirim"].ToString();
                if (sdr[ "Baslangic"]!=DBNull.Value) m_dtmBaslangic = (DateTime) sdr[ "Baslangic"];
                if (sdr[ "Bitis"]!=DBNull.Value) m_dtmBitis = (DateTime) sdr[ "Bitis"];
                if (sdr[ "ParaBirimi"]!=DBNull.Value) m_strParaBirimi = sdr[ "ParaBirimi"].ToString();
                if (sdr[ "Fiyat"]!=DBNull.Value) m_dblFiyat = (double) sdr[ "Fiyat"];
                if (sdr[ "AltLimit"]!=DBNull.Value) m_dblAltLimit = (double) sdr[ "AltLimit"];
                if (sdr[ "UstLimit"]!=DBNull.Value) m_dblUstLimit = (double) sdr[ "UstLimit"];
                if (sdr[ "IskontoYuzde"]!=DBNull.Value) m_dblIskontoYuzde = (double) sdr[ "IskontoYuzde"];
                if (sdr[ "IskontoTutar"]!=DBNull.Value) m_dblIskontoTutar = (double) sdr[ "IskontoTutar"];
            }
            else
            {
                strResult  = "Data.NotFound";
            }
            // The reader is closed before returning because the connection carries at most one
            // open reader unless multiple active result sets are enabled, and later commands on
            // scn would fail.
            sdr.Close();
            sdr.Dispose();
            return( new ResultInfo( true, strResult));
        }

        /// <summary>
        /// Insert-or-update by the ten-field key. A select finds the existing row; with none, a new
        /// row is added and inserted, otherwise the first match is updated. Failure messages are
        /// "DB.SqlSelect" for the lookup, "DB.SqlInsert" or "DB.SqlUpdate" for the write, and
        /// "NesneKayit" when the Cari record fails; on success the result of the Stok NesneKayit
        /// save is returned.
        /// </summary>
        public ResultInfo Save( SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi KayitIslemTip   = NesneKayit.KayitIslemTipi.Insert;
            string        strResult;
            bool          blnUpdate                   = false;
            DateTime      dtKayitZamani;
            // Both dates are passed through Araclar.TamSaniye and stored back in the fields before
            // the where clause and the row values are built, so the lookup, the saved columns and
            // any later Delete use the same values.
            m_dtmBaslangic = Araclar.TamSaniye(m_dtmBaslangic);
            m_dtmBitis     = Araclar.TamSaniye(m_dtmBitis);
            // StokBirim and ParaBirimi go in as parameters here; the numeric keys and the
            // seconds-formatted dates are written into the text.
            string        strSql                      = "select * from StokFiyat where IslemTipi="+((int) m_objIslemTipi)+" and ListeNo="+m_intListeNo+" and VadeGun="+m_intVadeGun+" and CariID="+m_lngCariID+" and StokID="+m_lngStokID+" and StokBirim=@StokBirim and Baslangic='"+m_dtmBaslangic.ToString( "yyyy-MM-dd HH:mm:ss")+"' and Bitis='"+m_dtmBitis.ToString( "yyyy-MM-dd HH:mm:ss")+"' and ParaBirimi=@ParaBirimi";
            SqlDataAdapter sda;
            SqlCommandBuilder scb;
            DataTable     dat;
            DataRow       drDataRow;

            if (m_blnBayatStok) strSql += " and BayatStok=1";
                           else strSql += " and BayatStok=0";
            sda  = new SqlDataAdapter( strSql, scn);
            // The builder derives the insert and update commands from this select;
            // GetUpdateCommand needs the select result to include a primary key or unique column
            // of StokFiyat.
            scb  = new SqlCommandBuilder( sda);
            // Each command is given trn so that the lookup and the write run inside the caller's
            // transaction.
            sda.SelectCommand.Transaction = trn;
            sda.SelectCommand.Parameters.AddWithValue( "@StokBirim", m_strStokBirim.ToString());
            sda.SelectCommand.Parameters.AddWithValue( "@ParaBirimi", m_strParaBirimi.ToString());
            dat  = new DataTable();
            try
            {
                sda.Fill( dat);
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                dat.Dispose();
                scb.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            if (dat.Rows.Count<=0)
            {
                strResult    = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                drDataRow    = dat.NewRow();
            }
            else
            {
                // If more than one row matches the key, only Rows[0] is changed.
                KayitIslemTip = NesneKayit.KayitIslemTipi.Update;
                strResult     = "DB.SqlUpdate";
                blnUpdate     = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                drDataRow     = dat.Rows[0];
            }
            // Every column, key columns included, is written; on an update the key columns get the
            // same values they were matched on.
            drDataRow[ "IslemTipi"]    = m_objIslemTipi;
            drDataRow[ "ListeNo"]      = m_intListeNo;
            drDataRow[ "VadeGun"]      = m_intVadeGun;
            drDataRow[ "CariID"]       = m_lngCariID;
            drDataRow[ "StokID"]       = m_lngStokID;
            drDataRow[ "BayatStok"]    = m_blnBayatStok;
            drDataRow[ "StokBirim"]    = m_strStokBirim;
            drDataRow[ "Baslangic"]    = m_dtmBaslangic;
            drDataRow[ "Bitis"]        = m_dtmBitis;
            drDataRow[ "ParaBirimi"]   = m_strParaBirimi;
            drDataRow[ "Fiyat"]        = m_dblFiyat;
            drDataRow[ "AltLimit"]     = m_dblAltLimit;
            drDataRow[ "UstLimit"]     = m_dblUstLimit;
            drDataRow[ "IskontoYuzde"] = m_dblIskontoYuzde;
            drDataRow[ "IskontoTutar"] = m_dblIskontoTutar;
            // Only a new row has to be added; an existing row is already in the table and the
            // assignments above marked it Modified.
            if (!blnUpdate) dat.Rows.Add( drDataRow);
            try
            {
                // The adapter chooses the insert or update command from each row's RowState;
                // AcceptChanges afterwards only resets the local table.
                sda.Update( dat);
                dat.AcceptChanges();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                dat.Dispose();
                scb.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, strResult, sqlEx));
            }
            dat.Dispose();
            scb.Dispose();
            sda.Dispose();
            // Taken once so that the Cari and Stok records carry the same time.
            dtKayitZamani = DateTime.Now;
            // The Stok record is saved only when the Cari record succeeded. A NesneKayit failure
            // does not undo the price row written above; that rests on what the caller does with
            // trn.
            if ((new NesneKayit( "Fiyat", "Cari", this.m_lngCariID){ KayitIslem = KayitIslemTip, KayitZamani = dtKayitZamani}.Save(  scn, trn)).Success)
                return( new NesneKayit( "Fiyat", "Stok", this.m_lngStokID){ KayitIslem = KayitIslemTip, KayitZamani = dtKayitZamani}.Save(  scn, trn));
            else
                return( new ResultInfo( false, "NesneKayit"));
        }

        public long InUse( SqlConnection scn, SqlTransaction trn)
        {
            return(0);
        }

        /// <summary>
        /// Deletes every row matching the ten-field key and does not check how many rows went, so
        /// deleting a row that is not there still succeeds and still writes both Delete records.
        /// The dates are used as stored in the fields, formatted to whole seconds.
        /// </summary>
        public ResultInfo Delete( SqlConnection scn, SqlTransaction trn)
        {
            string     strSql      = "delete from StokFiyat where IslemTipi="+((int) m_objIslemTipi)+" and ListeNo="+m_intListeNo+" and VadeGun="+m_intVadeGun+" and CariID="+m_lngCariID+" and StokID="+m_lngStokID+" and StokBirim=@StokBirim and Baslangic='"+m_dtmBaslangic.ToString( "yyyy-MM-dd HH:mm:ss")+"' and Bitis='"+m_dtmBitis.ToString( "yyyy-MM-dd HH:mm:ss")+"' and ParaBirimi=@ParaBirimi";
            SqlCommand scm;
            DateTime   dtKayitZamani;

            if (m_blnBayatStok) strSql      += " and BayatStok=1";
                           else strSql      += " and BayatStok=0";
            scm  = new SqlCommand( strSql, scn, trn);
            scm.Parameters.AddWithValue( "@StokBirim", m_strStokBirim.ToString());
            scm.Parameters.AddWithValue( "@ParaBirimi", m_strParaBirimi.ToString());
            try
            {
                scm.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                scm.Dispose();
                return( new ResultInfo( false, "DB.SqlDelete", sqlEx));
            }
            scm.Dispose();
            // One timestamp for both Delete records, as in Save.
            dtKayitZamani = DateTime.Now;
            if ((new NesneKayit( "Fiyat", "Cari", this.m_lngCariID){ KayitIslem = NesneKayit.KayitIslemTipi.Delete, KayitZamani = dtKayitZamani}.Save(  scn, trn)).Success)
                return( new NesneKayit( "Fiyat", "Stok", this.m_lngStokID){ KayitIslem = NesneKayit.KayitIslemTipi.Delete, KayitZamani = dtKayitZamani}.Save(  scn, trn));
            else
                return( new ResultInfo( false, "NesneKayit"));
        }
    }

    /// <summary>
    /// List of price rows filled by one query, with lookup by the same ten-field key that StokFiyat
    /// uses.
    /// </summary>
    public class StokFiyatList : System.Collections.Generic.List<StokFiyat>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears the list first, so on a failed query it is left empty. Non-empty SqlWhere and
        /// SqlOrder are appended after " where " and " order by ". On success the message is the
        /// row count as text, for example "3" for three rows.
        /// </summary>
        public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            string              strLastResult;
            int                 intIndex;
            string              strSql   = "select * from StokFiyat";
            DataTable           dat;
            SqlDataAdapter      sda;
            DataRow             drDataRow;
            StokFiyat     objSubObject;

            Init();
            if (SqlWhere!="")
            {
                strSql  += " where "+SqlWhere;
            }
            if (SqlOrder!="")
            {
                strSql  += " order by "+SqlOrder;
            }
            strSql  += ";";
            dat  = new DataTable();
            sda  = new SqlDataAdapter( strSql, scn);
            sda.SelectCommand.Transaction = trn;
            try
            {
                sda.Fill( dat);
            }
            catch (SqlException sqlEx)
            {
                dat.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            // The adapter can go once Fill has copied the rows into dat.
            sda.Dispose();
            strLastResult  = dat.Rows.Count.ToString();
            for (intIndex=0;intIndex<dat.Rows.Count;intIndex++)
            {
                drDataRow     = dat.Rows[intIndex];
                // Builds each object with the key-only constructor, so no query per row. The key
                // columns are cast without a DBNull test and a null key column throws
                // InvalidCastException; only the five value columns are tested for null.
                objSubObject  = new StokFiyat( (StokHareket.StokIslemTipi) drDataRow[ "IslemTipi"], (int) drDataRow[ "ListeNo"], (int) drDataRow[ "VadeGun"], (long) drDataRow[ "CariID"], (long) drDataRow[ "StokID"], (bool) drDataRow[ "BayatStok"], (string) drDataRow[ "StokBirim"], (DateTime) drDataRow[ "Baslangic"], (DateTime) drDataRow[ "Bitis"], (string) drDataRow[ "ParaBirimi"]);
                if (drDataRow[ "Fiyat"]!=DBNull.Value) objSubObject.Fiyat                 = (double) drDataRow[ "Fiyat"];
                if (drDataRow[ "AltLimit"]!=DBNull.Value) objSubObject.AltLimit           = (double) drDataRow[ "AltLimit"];
                if (drDataRow[ "UstLimit"]!=DBNull.Value) objSubObject.UstLimit           = (double) drDataRow[ "UstLimit"];
                if (drDataRow[ "IskontoYuzde"]!=DBNull.Value) objSubObject.IskontoYuzde   = (double) drDataRow[ "IskontoYuzde"];
                if (drDataRow[ "IskontoTutar"]!=DBNull.Value) objSubObject.IskontoTutar   = (double) drDataRow[ "IskontoTutar"];
                this.Add(objSubObject);
            }
            dat.Dispose();
            return( new ResultInfo( true, strLastResult));
        }

        /// <summary>
        /// Linear scan returning the position of the first object whose ten key fields all equal
        /// the arguments, or -1. Strings compare ordinally and case-sensitively, and dates must
        /// match to the tick. base.IndexOf finds that same object again by reference, since
        /// StokFiyat does not override Equals.
        /// </summary>
        public int IndexOf( StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, DateTime Baslangic, DateTime Bitis, string ParaBirimi)
        {
            bool blnFound;

            foreach( StokFiyat objSubObject in this)
            {
                blnFound = true;
                if (objSubObject.IslemTipi!=IslemTipi) blnFound = false;
                if (objSubObject.ListeNo!=ListeNo) blnFound = false;
                if (objSubObject.VadeGun!=VadeGun) blnFound = false;
                if (objSubObject.CariID!=CariID) blnFound = false;
                if (objSubObject.StokID!=StokID) blnFound = false;
                if (objSubObject.BayatStok!=BayatStok) blnFound = false;
                if (objSubObject.StokBirim!=StokBirim) blnFound = false;
                if (objSubObject.Baslangic!=Baslangic) blnFound = false;
                if (objSubObject.Bitis!=Bitis) blnFound = false;
                if (objSubObject.ParaBirimi!=ParaBirimi) blnFound = false;
                if (blnFound)
                    return( base.IndexOf( objSubObject));
            }
            return( -1);
        }

        /// <summary>
        /// Key lookup through IndexOf; gives null rather than throwing when nothing matches.
        /// </summary>
        public virtual StokFiyat this[ StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, DateTime Baslangic, DateTime Bitis, string ParaBirimi]
        {
            get
            {
                int intIndex = IndexOf( IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, Baslangic, Bitis, ParaBirimi);
                return( (intIndex>=0)?this[ intIndex]:null);
            }
        }
    }
}
