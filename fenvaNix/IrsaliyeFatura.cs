/*
 * Maps one waybill or invoice header row of the IrsaliyeFatura table onto an object that callers
 * fill, save and delete through its properties. Load reads the first row that matches a WHERE
 * text. Save adds a row or overwrites one, keyed by Tip, SeriNo and CariID. Delete removes that
 * row, then its tax-exemption and info rows. Every database method runs on the SqlConnection and
 * SqlTransaction the caller passes in and never commits or rolls back, so a caller that gets a
 * failed ResultInfo back must roll back itself to undo any writes already made.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix
{
    /// <summary>
    /// One record holds party, address, date, total and e-document status fields; ID, Tip and
    /// SeriNo have no setters and change only through the constructors, Load or the ID read back in
    /// Save.
    /// </summary>
    public class IrsaliyeFatura
    {
        /// <summary>
        /// When true, Save and Delete skip the Havuz/KilitIslem lock check that otherwise applies
        /// to records with IslemID above zero.
        /// </summary>
        private bool m_blnKilitAtla;
        private long m_lngID;
        private EvrakTipi m_objTip;
        /// <summary>
        /// Save refuses to write unless this is exactly 16 characters; its first 7 characters also
        /// act as the series prefix in the date-order check.
        /// </summary>
        private String m_strSeriNo;
        /// <summary>
        /// Save sets this to SeriNo when it is empty.
        /// </summary>
        private String m_strBitisSeriNo;
        /// <summary>
        /// Save raises this to 1 when it is zero or negative.
        /// </summary>
        private int m_intSayfaSayi;
        private bool m_blnIptal;
        private String m_strUnvan;
        private String m_strIsim;
        private String m_strSoyad;
        private String m_strVergiDairesi;
        private String m_strVergiNo;
        private String m_strTCKimlikNo;
        private String m_strAdres;
        private String m_strIlce;
        private String m_strIl;
        private String m_strPostaKodu;
        private String m_strUlkeKodu;
        private String m_strTeslimYeri;
        private String m_strTeslimatAdresi;
        private DateTime m_dtmTarih;
        private DateTime m_dtmSevkTarihi;
        private double m_dblNetToplam;
        private double m_dblIskontoToplami;
        private double m_dblMatrahToplami;
        private double m_dblKDVToplami;
        private double m_dblTevkifatToplami;
        private double m_dblTutar;
        private double m_dblNakitTutar;
        private double m_dblVadeliTutar;
        private int m_intOrtalamaVadeGun;
        private DateTime m_dtmOrtalamaVadeTarihi;
        private CariHareket.CariOdemeTipi m_objOdemeTipi;
        private long m_lngCariID;
        private string m_strKaynakTip;
        private long m_lngKaynakID;
        private DateTime m_dtmIslemTarihi;
        private String m_strKarsiSeriNo;
        private String m_strAciklama;
        private int m_intEFatura;
        private string m_strEFaturaOdeyenVKN;
        private int m_intEIrsaliye;
        private string m_strETTN;
        private long m_lngIslemID;
        private long m_lngPOSID;
        private int m_intEntegrator;
        private int m_intEntegratorDurum;
        private int m_intGIBDurum;

        /// <summary>
        /// Save writes these as integers in the Tip column and every query filters on them, so
        /// changing a value breaks matching against stored rows. InUse tells waybills from invoices
        /// by the name prefix "Irsaliye", not by the number.
        /// </summary>
        public enum EvrakTipi
        {
            IrsaliyeAlis = 110,
            IrsaliyeAlisIade = 120,
            IrsaliyeSatis = 130,
            IrsaliyeSatisIade = 140,
            IrsaliyeSevk = 150,
            FaturaAlis = 210,
            FaturaAlisIade = 220,
            FaturaSatis = 230,
            FaturaSatisIade = 240,
        }

        public long ID { get { return m_lngID; } }
        public EvrakTipi Tip { get { return m_objTip; } }
        public string SeriNo { get { return m_strSeriNo; } }
        public string BitisSeriNo { get { return m_strBitisSeriNo; } set { m_strBitisSeriNo = value; } }
        public int SayfaSayi { get { return m_intSayfaSayi; } set { m_intSayfaSayi = value; } }
        public bool Iptal { get { return m_blnIptal; } set { m_blnIptal = value; } }
        public String Unvan { get { return m_strUnvan; } set { m_strUnvan = value; } }
        public String VergiDairesi { get { return m_strVergiDairesi; } set { m_strVergiDairesi = value; } }
        public String VergiNo { get { return m_strVergiNo; } set { m_strVergiNo = value; } }
        public String TCKimlikNo { get { return m_strTCKimlikNo; } set { m_strTCKimlikNo = value; } }
        public String Isim { get { return m_strIsim; } set { m_strIsim = value; } }
        public String Soyad { get { return m_strSoyad; } set { m_strSoyad = value; } }
        public String Adres { get { return m_strAdres; } set { m_strAdres = value; } }
        public String Ilce { get { return m_strIlce; } set { m_strIlce = value; } }
        public String Il { get { return m_strIl; } set { m_strIl = value; } }
        public String PostaKodu { get { return m_strPostaKodu; } set { m_strPostaKodu = value; } }
        public String UlkeKodu { get { return m_strUlkeKodu; } set { m_strUlkeKodu = value; } }
        public String TeslimYeri { get { return m_strTeslimYeri; } set { m_strTeslimYeri = value; } }
        public String TeslimatAdresi { get { return m_strTeslimatAdresi; } set { m_strTeslimatAdresi = value; } }
        public DateTime Tarih { get { return m_dtmTarih; } set { m_dtmTarih = value; } }
        public DateTime SevkTarihi { get { return m_dtmSevkTarihi; } set { m_dtmSevkTarihi = value; } }
        public double NetToplam { get { return m_dblNetToplam; } set { m_dblNetToplam = value; } }
        public double IskontoToplami { get { return m_dblIskontoToplami; } set { m_dblIskontoToplami = value; } }
        public double MatrahToplami { get { return m_dblMatrahToplami; } set { m_dblMatrahToplami = value; } }
        public double KDVToplami { get { return m_dblKDVToplami; } set { m_dblKDVToplami = value; } }
        public double TevkifatToplami { get { return m_dblTevkifatToplami; } set { m_dblTevkifatToplami = value; } }
        public double Tutar { get { return m_dblTutar; } set { m_dblTutar = value; } }
        public double NakitTutar { get { return m_dblNakitTutar; } set { m_dblNakitTutar = value; } }
        public double VadeliTutar { get { return m_dblVadeliTutar; } set { m_dblVadeliTutar = value; } }
        public int OrtalamaVadeGun { get { return m_intOrtalamaVadeGun; } set { m_intOrtalamaVadeGun = value; } }
        public DateTime OrtalamaVadeTarihi { get { return m_dtmOrtalamaVadeTarihi; } set { m_dtmOrtalamaVadeTarihi = value; } }
        public CariHareket.CariOdemeTipi OdemeTipi { get { return m_objOdemeTipi; } set { m_objOdemeTipi = value; } }
        public long CariID { get { return m_lngCariID; } set { m_lngCariID = value; } }
        public string KaynakTip { get { return m_strKaynakTip; } set { m_strKaynakTip = value; } }
        public long KaynakID { get { return m_lngKaynakID; } set { m_lngKaynakID = value; } }
        public DateTime IslemTarihi { get { return m_dtmIslemTarihi; } set { m_dtmIslemTarihi = value; } }
        public String KarsiSeriNo { get { return m_strKarsiSeriNo; } set { m_strKarsiSeriNo = value; } }
        public String Aciklama { get { return m_strAciklama; } set { m_strAciklama = value; } }
        public int EFatura { get { return m_intEFatura; } set { m_intEFatura = value; } }
        public string EFaturaOdeyenVKN { get { return m_strEFaturaOdeyenVKN; } set { m_strEFaturaOdeyenVKN = value; } }
        public int EIrsaliye { get { return m_intEIrsaliye; } set { m_intEIrsaliye = value; } }
        public string ETTN { get { return m_strETTN; } set { m_strETTN = value; } }
        public long IslemID { get { return m_lngIslemID; } set { m_lngIslemID = value; } }
        public long POSID { get { return m_lngPOSID; } set { m_lngPOSID = value; } }
        public int Entegrator { get { return m_intEntegrator; } set { m_intEntegrator = value; } }
        public int EntegratorDurum { get { return m_intEntegratorDurum; } set { m_intEntegratorDurum = value; } }
        public int GIBDurum { get { return m_intGIBDurum; } set { m_intGIBDurum = value; } }

        /// <summary>
        /// Drops the four characters at positions 3 to 6 and keeps the rest, so 16 characters
        /// become 12; "XYZ1111000000045" gives "XYZ" + "000000045" = "XYZ000000045". Any other
        /// length gives an empty string.
        /// </summary>
        public string SeriNoKisa
        {
            get
            {
                if (m_strSeriNo.Length != 16) return "";
                return m_strSeriNo.Substring(0, 3) + m_strSeriNo.Substring(7);
            }
        }
        /// <summary>
        /// Same shortening as SeriNoKisa, applied to the end serial. A null value set through
        /// BitisSeriNo makes this throw.
        /// </summary>
        public string BitisSeriNoKisa
        {
            get
            {
                if (m_strBitisSeriNo.Length != 16) return "";
                return m_strBitisSeriNo.Substring(0, 3) + m_strBitisSeriNo.Substring(7);
            }
        }
        /// <summary>
        /// Has an effect only when IslemID is above zero; see m_blnKilitAtla.
        /// </summary>
        public bool KilitAtla { get { return m_blnKilitAtla; } set { m_blnKilitAtla = value; } }

        /// <summary>
        /// Gives every field a non-null start value so that the Length, Replace and string-building
        /// calls in this class do not meet null on a fresh object. Load keeps these values for any
        /// column that comes back NULL.
        /// </summary>
        private void Init()
        {
            m_blnKilitAtla = false;
            m_lngID = 0;
            m_objTip = EvrakTipi.FaturaSatis;
            m_strSeriNo = "";
            m_strBitisSeriNo = "";
            m_intSayfaSayi = 0;
            m_blnIptal = false;
            m_strUnvan = "";
            m_strVergiDairesi = "";
            m_strVergiNo = "";
            m_strTCKimlikNo = "";
            m_strIsim = "";
            m_strSoyad = "";
            m_strAdres = "";
            m_strIlce = "";
            m_strIl = "";
            m_strPostaKodu = "";
            // The country code defaults to "TR" rather than empty.
            m_strUlkeKodu = "TR";
            m_strTeslimYeri = "";
            m_strTeslimatAdresi = "";
            // All four date fields start at the current time, and Tarih drives the system-lock
            // check, so set it before calling Save or Delete.
            m_dtmTarih = DateTime.Now;
            m_dtmSevkTarihi = DateTime.Now;
            m_dblNetToplam = 0;
            m_dblIskontoToplami = 0;
            m_dblMatrahToplami = 0;
            m_dblKDVToplami = 0;
            m_dblTevkifatToplami = 0;
            m_dblTutar = 0;
            m_dblNakitTutar = 0;
            m_dblVadeliTutar = 0;
            m_intOrtalamaVadeGun = 0;
            m_dtmOrtalamaVadeTarihi = DateTime.Now;
            m_objOdemeTipi = CariHareket.CariOdemeTipi.AcikHesap;
            m_lngCariID = 0;
            m_strKaynakTip = "";
            m_lngKaynakID = 0;
            m_dtmIslemTarihi = DateTime.Now;
            m_strKarsiSeriNo = "";
            m_strAciklama = "";
            m_intEFatura = 0;
            m_strEFaturaOdeyenVKN = "";
            m_intEIrsaliye = 0;
            m_strETTN = "";
            m_lngIslemID = 0;
            m_lngPOSID = 0;
            m_intEntegrator = 0;
            m_intEntegratorDurum = 0;
            m_intGIBDurum = 0;
        }

        /// <summary>
        /// Makes an empty record with Init defaults and ID 0, so a later Save inserts unless a row
        /// with the same Tip, SeriNo and CariID already exists.
        /// </summary>
        public IrsaliyeFatura()
        {
            Init();
        }

        /// <summary>
        /// Builds a record in memory only, without touching the database; a single-page document
        /// whose end serial equals its start serial.
        /// </summary>
        public IrsaliyeFatura(long ID, EvrakTipi Tip, string SeriNo, long CariID = 0)
        {
            Init();
            m_lngID = ID;
            m_objTip = Tip;
            m_lngCariID = CariID;
            m_strSeriNo = SeriNo;
            m_strBitisSeriNo = SeriNo;
            m_intSayfaSayi = 1;
        }

        /// <summary>
        /// Loads the record whose type and serial match; when nothing is found it keeps the given
        /// Tip, SeriNo and CariID with ID 0, so a following Save inserts it. Load's result is
        /// discarded here, so a failed or empty select is not reported to the caller.
        /// </summary>
        public IrsaliyeFatura(SqlConnection scn, SqlTransaction trn, EvrakTipi Tip, String SeriNo, long CariID = 0)
        {
            Init();
            m_objTip = Tip;
            m_strSeriNo = SeriNo;
            m_lngCariID = CariID;
            m_strBitisSeriNo = SeriNo;
            m_intSayfaSayi = 1;

            // Single quotes are doubled because the serial is pasted into the SQL text; a null
            // SeriNo throws NullReferenceException at this Replace.
            String SqlWhere = "Tip=" + ((int)m_objTip).ToString()
                            + " and SeriNo='" + m_strSeriNo.Replace("'", "''") + "'";
            // CariID narrows the match only when above zero; with 0 the first row of that type and
            // serial is taken, whatever its CariID.
            if (CariID > 0) SqlWhere += " and CariID=" + m_lngCariID.ToString();
            this.Load(scn, trn, SqlWhere);
        }

        /// <summary>
        /// Returns success both when a row is found and when none is; the message, "Data.Found" or
        /// "Data.NotFound", tells the two apart. Only a SqlException from the select turns into a
        /// failed result, with "DB.SqlSelect".
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string sql = "select * from IrsaliyeFatura";
            // An empty SqlWhere selects the whole table and only its first row is read.
            if (SqlWhere != "") sql += " where " + SqlWhere;
            sql += ";";
            SqlCommand scmd = new SqlCommand(sql, scn, trn);
            SqlDataReader dr;
            try
            {
                dr = scmd.ExecuteReader();
            }
            catch (SqlException ex)
            {
                scmd.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }
            // Only the first row is used even when the filter matches several.
            if (dr.Read())
            {
                strResult = "Data.Found";
                // These casts unbox, so each column must hold exactly the CLR type named here
                // (bigint for long, int for int, float for double); any other type throws
                // InvalidCastException, which this method does not catch.
                if (dr["ID"] != DBNull.Value) m_lngID = (long)dr["ID"];
                if (dr["Tip"] != DBNull.Value) m_objTip = (EvrakTipi)dr["Tip"];
                if (dr["SeriNo"] != DBNull.Value) m_strSeriNo = dr["SeriNo"].ToString();
                if (dr["BitisSeriNo"] != DBNull.Value) m_strBitisSeriNo = dr["BitisSeriNo"].ToString();
                if (dr["SayfaSayi"] != DBNull.Value) m_intSayfaSayi = (int)dr["SayfaSayi"];
                if (dr["Iptal"] != DBNull.Value) m_blnIptal = (bool)dr["Iptal"];
                if (dr["Unvan"] != DBNull.Value) m_strUnvan = dr["Unvan"].ToString();
                if (dr["VergiDairesi"] != DBNull.Value) m_strVergiDairesi = dr["VergiDairesi"].ToString();
                if (dr["VergiNo"] != DBNull.Value) m_strVergiNo = dr["VergiNo"].ToString();
                if (dr["TCKimlikNo"] != DBNull.Value) m_strTCKimlikNo = dr["TCKimlikNo"].ToString();
                if (dr["Isim"] != DBNull.Value) m_strIsim = dr["Isim"].ToString();
                if (dr["Soyad"] != DBNull.Value) m_strSoyad = dr["Soyad"].ToString();
                if (dr["Adres"] != DBNull.Value) m_strAdres = dr["Adres"].ToString();
                if (dr["Ilce"] != DBNull.Value) m_strIlce = dr["Ilce"].ToString();
                if (dr["Il"] != DBNull.Value) m_strIl = dr["Il"].ToString();
                if (dr["PostaKodu"] != DBNull.Value) m_strPostaKodu = dr["PostaKodu"].ToString();
                if (dr["UlkeKodu"] != DBNull.Value) m_strUlkeKodu = dr["UlkeKodu"].ToString();
                if (dr["TeslimYeri"] != DBNull.Value) m_strTeslimYeri = dr["TeslimYeri"].ToString();
                if (dr["TeslimatAdresi"] != DBNull.Value) m_strTeslimatAdresi = dr["TeslimatAdresi"].ToString();
                if (dr["Tarih"] != DBNull.Value) m_dtmTarih = (DateTime)dr["Tarih"];
                if (dr["SevkTarihi"] != DBNull.Value) m_dtmSevkTarihi = (DateTime)dr["SevkTarihi"];
                if (dr["NetToplam"] != DBNull.Value) m_dblNetToplam = (double)dr["NetToplam"];
                if (dr["IskontoToplami"] != DBNull.Value) m_dblIskontoToplami = (double)dr["IskontoToplami"];
                if (dr["MatrahToplami"] != DBNull.Value) m_dblMatrahToplami = (double)dr["MatrahToplami"];
                if (dr["KDVToplami"] != DBNull.Value) m_dblKDVToplami = (double)dr["KDVToplami"];
                if (dr["TevkifatToplami"] != DBNull.Value) m_dblTevkifatToplami = (double)dr["TevkifatToplami"];
                if (dr["Tutar"] != DBNull.Value) m_dblTutar = (double)dr["Tutar"];
                if (dr["NakitTutar"] != DBNull.Value) m_dblNakitTutar = (double)dr["NakitTutar"];
                if (dr["VadeliTutar"] != DBNull.Value) m_dblVadeliTutar = (double)dr["VadeliTutar"];
                if (dr["OrtalamaVadeGun"] != DBNull.Value) m_intOrtalamaVadeGun = (int)dr["OrtalamaVadeGun"];
                if (dr["OrtalamaVadeTarihi"] != DBNull.Value) m_dtmOrtalamaVadeTarihi = (DateTime)dr["OrtalamaVadeTarihi"];
                if (dr["OdemeTipi"] != DBNull.Value) m_objOdemeTipi = (CariHareket.CariOdemeTipi)dr["OdemeTipi"];
                if (dr["CariID"] != DBNull.Value) m_lngCariID = (long)dr["CariID"];
                if (dr["KaynakTip"] != DBNull.Value) m_strKaynakTip = dr["KaynakTip"].ToString();
                if (dr["KaynakID"] != DBNull.Value) m_lngKaynakID = (long)dr["KaynakID"];
                if (dr["IslemTarihi"] != DBNull.Value) m_dtmIslemTarihi = (DateTime)dr["IslemTarihi"];
                if (dr["KarsiSeriNo"] != DBNull.Value) m_strKarsiSeriNo = dr["KarsiSeriNo"].ToString();
                if (dr["Aciklama"] != DBNull.Value) m_strAciklama = dr["Aciklama"].ToString();
                if (dr["EFatura"] != DBNull.Value) m_intEFatura = (int)dr["EFatura"];
                if (dr["EFaturaOdeyenVKN"] != DBNull.Value) m_strEFaturaOdeyenVKN = dr["EFaturaOdeyenVKN"].ToString();
                if (dr["EIrsaliye"] != DBNull.Value) m_intEIrsaliye = (int)dr["EIrsaliye"];
                if (dr["ETTN"] != DBNull.Value) m_strETTN = dr["ETTN"].ToString();
                if (dr["IslemID"] != DBNull.Value) m_lngIslemID = (long)dr["IslemID"];
                if (dr["POSID"] != DBNull.Value) m_lngPOSID = (long)dr["POSID"];
                if (dr["Entegrator"] != DBNull.Value) m_intEntegrator = (int)dr["Entegrator"];
                if (dr["EntegratorDurum"] != DBNull.Value) m_intEntegratorDurum = (int)dr["EntegratorDurum"];
                if (dr["GIBDurum"] != DBNull.Value) m_intGIBDurum = (int)dr["GIBDurum"];
            }
            else
            {
                // The fields keep their earlier values, so an object loaded before keeps its old
                // data.
                strResult = "Data.NotFound";
            }
            dr.Close();
            dr.Dispose();
            return new priraTia.ResultInfo(true, strResult);
        }

        /// <summary>
        /// Runs its checks in order: serial length, system lock for Tarih, references, then serial
        /// date order for new selling and purchase-return documents. It then picks insert or update
        /// by looking up Tip, SeriNo and CariID, not by ID, writes every field, and finally makes
        /// sure ID is set. On success the message is "DB.SqlInsert" or "DB.SqlUpdate".
        /// </summary>
        public priraTia.ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            //  -- Serialno Length <> 16 kayit edilmez
            if (m_strSeriNo.Length != 16) return new priraTia.ResultInfo(false);

            // 1. SISTEM KILIDI
            if (priraTia.Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih))
                return new priraTia.ResultInfo(false, "SistemKilit");                

            // 2. REFERANS KONTROL
            priraTia.ResultInfo ri = this.ReferansKontrol(scn, trn);
            // ReferansKontrol passes at once when ID is 0, so a new record is never blocked here.
            if (!ri.Success) return ri;

            // 3. SERI NOYU TARIH ILE DEGISTIRME KONTROLU - SERI NO DIZISI OLUYORSA
            if (m_lngID <= 0)
            {
                // Insert
                if (m_objTip == EvrakTipi.FaturaSatis || m_objTip == EvrakTipi.IrsaliyeSatis
                    || m_objTip == EvrakTipi.FaturaAlisIade || m_objTip == EvrakTipi.IrsaliyeAlisIade)
                {
                    // Builds the parameter name from the type name: FaturaSatis becomes
                    // "SeriNoKontrol.Fatura620" and IrsaliyeAlisIade becomes
                    // "SeriNoKontrol.Irsaliye630".
                    string sPrm = "SeriNoKontrol." + m_objTip.ToString();
                    sPrm = sPrm.Replace("Satis", "620");
                    sPrm = sPrm.Replace("AlisIade", "630");
                    priraTia.Parametre prm = new priraTia.Parametre(scn, trn, "IrsaliyeFatura", sPrm);
                    // An empty parameter counts as enabled, so the check runs unless the parameter
                    // is set to something other than "EVET" in any case.
                    if (prm.MetinDeger == "" || prm.MetinDeger.ToUpper() == "EVET")
                    {
                        bool blnTarihTamam = true;
                        // Finds the latest date among same-type documents whose serial starts with
                        // the same 7 characters and is not greater than the new one. If that date
                        // is after the new Tarih, the save is refused. For example, a stored
                        // serial in the series dated the 10th rejects a new one dated the 9th,
                        // while one dated the 10th passes, because only the date parts are
                        // compared.
                        SqlCommand scmd = new SqlCommand("select max(Tarih) from IrsaliyeFatura"
                            + " where Tip=" + ((int)m_objTip).ToString()
                            + " and SeriNo like @SeriNoOnEk + '%'"
                            + " and SeriNo<=@SeriNo", scn, trn);
                        scmd.Parameters.AddWithValue("@SeriNoOnEk", m_strSeriNo.Substring(0,7));
                        scmd.Parameters.AddWithValue("@SeriNo", m_strSeriNo);
                        try
                        {
                            Object objDate = scmd.ExecuteScalar();
                            // With no earlier serial in the series, max returns NULL and the check
                            // passes.
                            if (objDate != DBNull.Value && objDate != null)
                                blnTarihTamam = (Convert.ToDateTime(objDate).Date <= m_dtmTarih.Date);
                        }
                        catch (SqlException ex)
                        {
                            scmd.Dispose();
                            return new priraTia.ResultInfo(false, "SeriNoKontrol", ex);
                        }
                        scmd.Dispose();
                        // A refusal carries no exception; the message "SeriNoKontrol" alone
                        // separates it from a query error.
                        if (!blnTarihTamam) return new priraTia.ResultInfo(false, "SeriNoKontrol");
                    } 
                }
            }

            // 4. BITIS SERI NO VE SAYFA
            if (m_strBitisSeriNo == "") m_strBitisSeriNo = m_strSeriNo;
            // Both defaults are written back to the fields, so they stay on the object after Save.
            if (m_intSayfaSayi <= 0) m_intSayfaSayi = 1;

            // 5. DATABASE EKLEME/DEGISTIRME
            string strResult = "";
            bool blnUpdate = false;

            // The select both decides insert or update and gives SqlCommandBuilder the column list
            // for the generated commands, so it must return all columns of the table.
            SqlDataAdapter sda = new SqlDataAdapter("select * from IrsaliyeFatura where"
                + " Tip=" + ((int)m_objTip).ToString()
                + " and SeriNo=@SeriNo"
                + " and CariID=" + m_lngCariID.ToString(),
                scn);
            sda.SelectCommand.Parameters.AddWithValue("@SeriNo", m_strSeriNo);
            SqlCommandBuilder scb = new SqlCommandBuilder(sda);
            // The transaction is set on each command by hand, because SqlClient throws when a
            // command runs on a connection with an open local transaction without that transaction
            // assigned.
            sda.SelectCommand.Transaction = trn;

            DataTable dt = new DataTable();
            try
            { 
                sda.Fill(dt); 
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                scb.Dispose();
                sda.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            // No matching row means insert; this is the only path where the Havuz lock is checked
            // in Save, so updates of locked records go through.
            if (dt.Rows.Count <= 0)
            {
                // KILIT KONTROL - Sadece yeni ekleme yapilabilir
                if (m_lngIslemID > 0 && !m_blnKilitAtla)
                {
                    // A lock value of "evet" in any case refuses the insert when the record
                    // carries an IslemID, unless KilitAtla is set.
                    priraTia.Parametre prmKilit = new priraTia.Parametre(scn, trn, "Havuz", "KilitIslem");
                    if (prmKilit.MetinDeger.ToLower() == "evet")
                    {
                        dt.Dispose();
                        scb.Dispose();
                        sda.Dispose();
                        return new priraTia.ResultInfo(false, "Havuz Kilidi İşlem");
                    }
                }

                strResult = "DB.SqlInsert";
                // Insert and update commands are generated only after the path is known, and each
                // is given the transaction the same way as the select.
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
                // A record saved with ID 0 whose key already exists updates that row and takes
                // over its ID instead of inserting a duplicate.
                if (m_lngID == 0) m_lngID = (long)dr["ID"];
            }

            // Every column is overwritten from the fields, so an update replaces the whole stored
            // row with the object's current values.
            dr["Tip"] = m_objTip;
            dr["SeriNo"] = m_strSeriNo;
            dr["BitisSeriNo"] = m_strBitisSeriNo;

            dr["SayfaSayi"] = m_intSayfaSayi;
            dr["Iptal"] = m_blnIptal;
            dr["Unvan"] = m_strUnvan;            
            dr["VergiDairesi"] = m_strVergiDairesi;
            dr["VergiNo"] = m_strVergiNo;
            dr["TCKimlikNo"] = m_strTCKimlikNo;
            dr["Isim"] = m_strIsim;
            dr["Soyad"] = m_strSoyad;
            dr["Adres"] = m_strAdres;
            dr["Ilce"] = m_strIlce;
            dr["Il"] = m_strIl;
            dr["PostaKodu"] = m_strPostaKodu;
            dr["UlkeKodu"] = m_strUlkeKodu;
            dr["TeslimYeri"] = m_strTeslimYeri;
            dr["TeslimatAdresi"] = m_strTeslimatAdresi;
            dr["Tarih"] = m_dtmTarih;
            dr["SevkTarihi"] = m_dtmSevkTarihi;

            dr["NetToplam"] = m_dblNetToplam;
            dr["IskontoToplami"] = m_dblIskontoToplami;
            dr["MatrahToplami"] = m_dblMatrahToplami;
            dr["KDVToplami"] = m_dblKDVToplami;
            dr["TevkifatToplami"] = m_dblTevkifatToplami;
            dr["Tutar"] = m_dblTutar;
            dr["NakitTutar"] = m_dblNakitTutar;
            dr["VadeliTutar"] = m_dblVadeliTutar;
            dr["OrtalamaVadeGun"] = m_intOrtalamaVadeGun;
            dr["OrtalamaVadeTarihi"] = m_dtmOrtalamaVadeTarihi;
            dr["OdemeTipi"] = m_objOdemeTipi;

            dr["CariID"] = m_lngCariID;
            dr["KaynakTip"] = m_strKaynakTip;
            dr["KaynakID"] = m_lngKaynakID;
            dr["IslemTarihi"] = m_dtmIslemTarihi;
            dr["KarsiSeriNo"] = m_strKarsiSeriNo;
            dr["Aciklama"] = m_strAciklama;
            dr["EFatura"] = m_intEFatura;
            dr["EFaturaOdeyenVKN"] = m_strEFaturaOdeyenVKN;
            dr["EIrsaliye"] = m_intEIrsaliye;
            dr["ETTN"] = m_strETTN;
            dr["IslemID"] = m_lngIslemID;
            dr["POSID"] = m_lngPOSID;
            dr["Entegrator"] = m_intEntegrator;
            dr["EntegratorDurum"] = m_intEntegratorDurum;
            dr["GIBDurum"] = m_intGIBDurum;

            // A new row has to be added to the table for the adapter to see it as an insert; the
            // update row already belongs to the table and changed in place.
            if (!blnUpdate) dt.Rows.Add(dr);

            try
            {
                // On failure the message names the attempted operation, "DB.SqlInsert" or
                // "DB.SqlUpdate", together with the exception.
                sda.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                scb.Dispose();
                sda.Dispose();
                return new priraTia.ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            scb.Dispose();
            sda.Dispose();

            // SONRASI - ID
            Object RetVal = null;
            SqlCommand scmdID = new SqlCommand();
            scmdID.Connection = scn;
            scmdID.Transaction = trn;
            scmdID.CommandType = CommandType.Text;
            // For a new record, the generated ID is read back on the same connection and
            // transaction right after the insert. An update keeps the ID it already had, or took the
            // stored row's ID when it had none.
            if (m_lngID == 0)
            {
                scmdID.CommandText = "select @@IDENTITY";
                try
                {
                    RetVal = scmdID.ExecuteScalar();
                }
                catch (SqlException ex)
                {
                    scmdID.Dispose();
                    return new priraTia.ResultInfo(false, "0 ID", ex);
                }
            }
            // Reached also when the insert kept an ID given beforehand, for example through the ID
            // constructor; then no query runs and that ID stays.
            if (RetVal != null && RetVal != DBNull.Value) m_lngID = Convert.ToInt64(RetVal);
            // Save fails with "0 ID" when no usable ID came back, even though the row is already
            // written inside the transaction.
            if (m_lngID == 0)
            {
                scmdID.Dispose();
                return new priraTia.ResultInfo(false, "0 ID");
            }
            scmdID.Dispose();

            return new priraTia.ResultInfo(true, strResult);
        }

        /// <summary>
        /// Returns 1 when the record is in use, 0 when it is not, and -1 when any exception occurs.
        /// Only waybill types query IrsaliyeFaturaBilgi, for a BilgiTip 220 row pointing at this
        /// ID; invoice types always return 0.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngUse = 0;
            SqlCommand scmd = new SqlCommand();
            scmd.CommandType = CommandType.Text;
            scmd.Connection = scn;
            scmd.Transaction = trn;
            try
            {
                // The type is told by its enum name, so every waybill member of EvrakTipi must
                // keep the "Irsaliye" prefix.
                if (m_objTip.ToString().StartsWith("Irsaliye"))
                {
                    scmd.CommandText = "if exists (select top 1 * from IrsaliyeFaturaBilgi"
                            + " where BilgiTip=220"
                            + " and NesneID=" + m_lngID.ToString()
                            + ") select 1 else select 0;";
                    lngUse += Convert.ToInt64(scmd.ExecuteScalar());
                    if (lngUse > 0)
                    {
                        scmd.Dispose();
                        return lngUse;
                    }
                }
            }
            catch
            {
                scmd.Dispose();
                // Catches every exception, not only SqlException, and reports it as -1 with no
                // details.
                return -1;
            }
            scmd.Dispose();

            return lngUse;
        }

        /// <summary>
        /// Deletes by Tip, SeriNo and CariID, then deletes the tax-exemption and info rows by ID,
        /// so ID must already be loaded for those two steps to reach this record's rows. The
        /// success message is the number of header rows deleted as text, "0" when none matched. A
        /// failure in a child step returns after the header row is gone, leaving the rollback to
        /// the caller.
        /// </summary>
        public priraTia.ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            // KILIT KONTROL
            if (m_lngIslemID > 0 && !m_blnKilitAtla)
            {
                // Unlike Save, this lock check runs before anything else and applies to every
                // delete of a record with an IslemID.
                priraTia.Parametre prmKilit = new priraTia.Parametre(scn, trn, "Havuz", "KilitIslem");
                if (prmKilit.MetinDeger.ToLower() == "evet")
                    return new priraTia.ResultInfo(false, "Havuz Kilidi İşlem");
            }

            // 1. SISTEM KILIDI
            if (priraTia.Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih))
                return new priraTia.ResultInfo(false, "SistemKilit");

            // 2. REFERANS KONTROL
            priraTia.ResultInfo ri = this.ReferansKontrol(scn, trn);
            if (!ri.Success) return ri;

            // 3. DATABASE SILME
            int iRec = 0;
            // The same three-part key as in Save, so a CariID different from the stored row
            // deletes nothing.
            SqlCommand scmd = new SqlCommand("delete from IrsaliyeFatura"
                            + " where Tip=" + ((int)m_objTip).ToString()
                            + " and SeriNo=@SeriNo"
                            + " and CariID=" + m_lngCariID.ToString(),
                            scn, trn);
            scmd.Parameters.AddWithValue("@SeriNo", m_strSeriNo);
            try
            {
                iRec = scmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                scmd.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlDelete", ex);
            }
            scmd.Dispose();

            // VERGI ISTISNA SILME
            priraTia.ResultInfo riVergiIst = this.VergiIstisnaSil(scn, trn);
            // Child rows are deleted only after the header delete succeeds, and the info rows only
            // after the exemptions.
            if (!riVergiIst.Success) return riVergiIst;

            // BILGI SILME
            priraTia.ResultInfo riBilgi = this.BilgiSil(scn, trn);
            if (!riBilgi.Success) return riBilgi;

            // Zero deleted rows still counts as success; check the message to tell whether
            // anything was removed.
            return new priraTia.ResultInfo(true, iRec.ToString()); 
        }

        /// <summary>
        /// Removes the NesneVergiIstisna rows linked to this ID with NesneTip 'IrsaliyeFatura'. A
        /// SqlException becomes a failed result instead of being thrown, and the command is
        /// disposed on both paths.
        /// </summary>
        public priraTia.ResultInfo VergiIstisnaSil(SqlConnection scn, SqlTransaction trn)
        {
            priraTia.ResultInfo ri = new priraTia.ResultInfo(true);
            // IRSALIYE ISTISNA SILME
            SqlCommand scmd = new SqlCommand(
                "delete from NesneVergiIstisna where NesneTip='IrsaliyeFatura' and NesneID=" + m_lngID.ToString(),
                scn, trn);
            try
            {
                scmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                ri = new priraTia.ResultInfo(false, "NesneVergiIstisna", ex);
            }
            scmd.Dispose();
            return ri;
        }

        /// <summary>
        /// Removes every IrsaliyeFaturaBilgi row whose IrsaliyeFaturaID is this record's ID,
        /// reporting a SqlException as a failed result.
        /// </summary>
        public priraTia.ResultInfo BilgiSil(SqlConnection scn, SqlTransaction trn)
        {
            priraTia.ResultInfo ri = new priraTia.ResultInfo(true);
            // IRSALIYE BILGI SILME
            SqlCommand scmd = new SqlCommand(
                "delete from IrsaliyeFaturaBilgi where IrsaliyeFaturaID=" + m_lngID.ToString(),
                scn, trn);
            try
            {
                scmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                ri = new priraTia.ResultInfo(false, "NesneVergiIstisna", ex);
            }
            scmd.Dispose();
            return ri;
        }

        /// <summary>
        /// Fails when any IrsaliyeFaturaBilgi row points at this record through NesneTip
        /// 'IrsaliyeFatura' and NesneID; Save and Delete both stop on that failure. A query error
        /// also fails, and carries the exception.
        /// </summary>
        public priraTia.ResultInfo ReferansKontrol(SqlConnection scn, SqlTransaction trn)
        {
            // A record without an ID cannot be referenced yet, so the check passes without
            // querying.
            if (m_lngID <= 0) return new priraTia.ResultInfo(true);

            long lngRef = 0;
            SqlCommand scmd = new SqlCommand();
            scmd.CommandType = CommandType.Text;
            scmd.Connection = scn;
            scmd.Transaction = trn;
            try
            {
                // The query returns 1 or 0, so lngRef ends as 0 or 1.
                scmd.CommandText = "if exists (select top 1 * from IrsaliyeFaturaBilgi"
                            + " where NesneTip='IrsaliyeFatura'"
                            + " and NesneID=" + m_lngID.ToString()
                            + ") select 1 else select 0;";
                lngRef += Convert.ToInt64(scmd.ExecuteScalar());
            }
            catch (SqlException ex)
            { 
                scmd.Dispose(); 
                return new priraTia.ResultInfo(false, "RefearansKontrol", ex);
            }
            scmd.Dispose();
            // A reference yields the same message as a query error but no exception, which is how
            // callers tell them apart.
            if (lngRef > 0)
                return new priraTia.ResultInfo(false, "RefearansKontrol");

            return new priraTia.ResultInfo(true);
        }
    }
}
