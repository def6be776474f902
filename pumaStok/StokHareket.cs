/*
 * StokHareket models one row of the StokHareket table and keeps its money fields consistent while
 * callers set quantities, prices, discounts, tax rates and Kur. Most setters round their input and
 * rerun IskontoHesapla and TutarHesapla, which derive every D-prefixed amount and then the
 * matching amount multiplied by Kur. Load fills the fields straight from a row, and both Load and
 * a successful top-level Save record the stock, depot, counterpart depot, date and Miktar2
 * direction through FillDummy. Save and Delete use that record to take back the stock quantities
 * posted last time through StokEkstra.DurumKaydet before posting the current ones, so an object
 * should be loaded or saved before it is edited and saved again. Save also rebuilds the linked
 * CariHareket, writes a mirrored row for KarsiDepoID by calling itself with swapped fields,
 * corrects a GHK_ summary row and moves NesneIslem dates forward, all on the caller's connection
 * and transaction.
 */
using System;

namespace pumaStok
{
    public class StokHareket
    {
        //Enums
        public enum StokIslemTipi
        {
            /// <summary>
            /// The numeric values matter beyond this enum: Save writes them to the IslemTipi
            /// column, builds "SH." plus the number as the code passed to NesneIslem, and casts
            /// them by number to CariHareket.CariIslemTipi, so renumbering a member changes all
            /// three.
            /// </summary>
            Devir = 110,
            SayimFarki = 120,
            Kullanim = 130,
            Uretim = 210,
            UretimFire = 220,
            AracSevk = 310,
            AracSevkIade = 320,
            AracSevkBayat = 330,
            AracSevkIadeBayat = 340,
            Sevkiyat = 410,
            SevkiyatIade = 420,
            SevkiyatBayat = 430,
            GHK = 500,
            KDK = 510,
            Alis = 610,
            Satis = 620,
            AlisIade = 630,
            SatisIade = 640,
            OduncAlma = 650,
            OduncVerme = 660,
            Hibe = 670,
            Fire = 680,
            Transfer = 690,
            Paketleme = 700,
            Diger = 900
        }

        /// <summary>
        /// True for a normal movement and false only while Save is writing the mirrored counterpart
        /// row. It stops the nested Save from creating a mirror of the mirror, decides whether Save
        /// refreshes the recorded state at the end, and decides whether Delete also removes the
        /// mirror row.
        /// </summary>
        private bool m_blnKarsiHareket;
        /// <summary>
        /// Recorded BayatStok from the last Load or top-level Save; stock reversal and the choice
        /// between the two GHK_ KaynakTip values read this copy, not the current BayatStok.
        /// </summary>
        private bool m_blnBayat;
        /// <summary>
        /// When true, the update path of Save and the whole of Delete skip the "Havuz" KilitKIOSK
        /// and KilitIslem parameter checks; the date check through SistemKilitKontrol still runs.
        /// </summary>
        private bool m_blnKilitAtla;
        /// <summary>
        /// Recorded Miktar2 of the last stored state, held on the side named by GC at that time.
        /// Save and Delete pass it negated to StokEkstra.DurumKaydet to take back what was posted
        /// before.
        /// </summary>
        private double m_dblGiris;
        /// <summary>
        /// Counterpart of m_dblGiris for a recorded "Cikis" movement. FillDummy only writes the
        /// side matching GC, so Save clears both before refreshing them.
        /// </summary>
        private double m_dblCikis;
        /// <summary>
        /// Recorded StokID used when reversing earlier stock postings.
        /// </summary>
        private long m_lngSID;
        /// <summary>
        /// Recorded DepoID; the previous quantities are taken back from this depot even if DepoID
        /// has since changed.
        /// </summary>
        private long m_lngDID;
        /// <summary>
        /// Recorded KarsiDepoID. When it is above zero, the previous counterpart posting has to be
        /// taken back as well, with the Giris and Cikis sides swapped.
        /// </summary>
        private long m_lngKDID;
        /// <summary>
        /// Recorded Tarih; reversals are posted at this date, and the lock check for an existing
        /// row also tests it.
        /// </summary>
        private DateTime m_dtmTrh;
        /// <summary>
        /// Digit counts handed to SayiYuvarla for each kind of value. Init sets them to 2, 2, 5, 6
        /// and 2, and Load replaces the two quantity counts from the unit parameters.
        /// </summary>
        private int m_intOndalikMiktar1;
        private int m_intOndalikMiktar2;
        private int m_intOndalikFiyat;
        private int m_intOndalikKur;
        private int m_intOndalikTutar;

        //Alanlar
        private long m_lngID;
        /// <summary>
        /// Movement date; the Tarih setter also copies it into m_dtmEvrakTarih.
        /// </summary>
        private DateTime m_dtmTarih;
        /// <summary>
        /// Defaults to Diger in Init.
        /// </summary>
        private StokIslemTipi m_objIslemTipi;
        private long m_lngStokID;
        private bool m_blnBayatStok;
        private long m_lngDepoID;
        /// <summary>
        /// Direction text. Save accepts only "Giris" or "Cikis" and deletes or rejects the movement
        /// for anything else.
        /// </summary>
        private string m_strGC;
        /// <summary>
        /// Quantity in Birim1; amounts use it unless m_blnHesapBirim2 is set. Stock postings always
        /// use m_dblMiktar2.
        /// </summary>
        private double m_dblMiktar1;
        private string m_strBirim1;
        private double m_dblMiktar2;
        private string m_strBirim2;
        /// <summary>
        /// Chooses Miktar2 instead of Miktar1 as the quantity multiplied by DFiyat in
        /// IskontoHesapla and TutarHesapla.
        /// </summary>
        private bool m_blnHesapBirim2;
        private string m_strParaBirimi;
        /// <summary>
        /// Multiplier turning each D-prefixed amount into its plain counterpart, for example DTutar
        /// 35.4 with Kur 2 gives Tutar 70.8. The ParaBirimi setter forces it to 1 for "TL".
        /// </summary>
        private double m_dblKur;
        /// <summary>
        /// Derived only in TutarHesapla as DFiyat times Kur, rounded to OndalikFiyat digits; it has
        /// no setter.
        /// </summary>
        private double m_dblFiyat;
        private double m_dblDFiyat;
        /// <summary>
        /// Amount before discount in the Kur-multiplied form, calculated as MatrahTutar plus
        /// IskontoTutar.
        /// </summary>
        private double m_dblNetTutar;
        private double m_dblDNetTutar;
        private double m_dblIskontoYuzde;
        private double m_dblIskontoTutar;
        private double m_dblDIskontoTutar;
        /// <summary>
        /// Taxable amount after discount. VergiDuzelt finally sets its D form to DTutar minus
        /// DKDVTutar, so base plus tax always adds up to the rounded total.
        /// </summary>
        private double m_dblMatrahTutar;
        private double m_dblDMatrahTutar;
        private double m_dblKDVYuzde;
        private bool m_blnKDVDahil;
        private double m_dblKDVTutar;
        private double m_dblDKDVTutar;
        /// <summary>
        /// Only TevkifatPay and TevkifatPayda enter the calculation; this code is stored and passed
        /// through unchanged.
        /// </summary>
        private int m_intTevkifatKod;
        private int m_intTevkifatPay;
        private int m_intTevkifatPayda;
        private string m_strTevkifatAciklama;
        /// <summary>
        /// Share of the tax split off when both TevkifatPay and TevkifatPayda are above zero;
        /// TutarHesapla resets it to 0 otherwise.
        /// </summary>
        private double m_dblTevkifatTutar = 0;
        private double m_dblDTevkifatTutar = 0;
        private double m_dblTutar;
        private double m_dblDTutar;
        private long m_lngCariID;
        private long m_lngIrsaliyeID;
        private long m_lngFaturaID;
        private long m_lngTSEGID;
        private string m_strKaynakTip;
        private long m_lngKaynakID;
        private string m_strAciklama;
        private long m_lngKarsiDepoID;
        private DateTime m_dtmVadeTarihi;
        private DateTime m_dtmEvrakTarih;
        private string m_strEvrakSNo;
        private string m_strMarka;
        private string m_strBarkod;
        private string m_strKod1;
        private string m_strKod2;
        private string m_strKod3;
        private string m_strKod4;
        private long m_lngMasrafMerkeziID;
        private long m_lngMasrafID;
        /// <summary>
        /// Init starts it at 1, unlike the other numeric fields; Save copies it to the linked
        /// CariHareket.
        /// </summary>
        private int m_intMasrafGun;
        /// <summary>
        /// KIOSKID and IslemID above zero switch on the "Havuz" lock checks in Save and Delete.
        /// </summary>
        private long m_lngKIOSKID = 0;
        private long m_lngPOSID = 0;
        private long m_lngGuzergahID = 0;
        private long m_lngIslemID = 0;
        private int m_intIslemKNo = 0;
        /// <summary>
        /// Ten free criteria strings; Kriterler joins the non-empty ones.
        /// </summary>
        private string m_strStokKriter1;
        private string m_strStokKriter2;
        private string m_strStokKriter3;
        private string m_strStokKriter4;
        private string m_strStokKriter5;
        private string m_strStokKriter6;
        private string m_strStokKriter7;
        private string m_strStokKriter8;
        private string m_strStokKriter9;
        private string m_strStokKriter10;

        // Property tanımlamaları
        public long ID
        {
            get
            {
                return (m_lngID);
            }
        }
        public DateTime Tarih
        {
            get
            {
                return (m_dtmTarih);
            }
            // Setting Tarih also overwrites EvrakTarih, so a different document date must be
            // assigned after Tarih, not before.
            set
            {
                m_dtmTarih = value;
                m_dtmEvrakTarih = value;
            }
        }
        public StokIslemTipi IslemTipi
        {
            get
            {
                return (m_objIslemTipi);
            }
            set
            {
                m_objIslemTipi = value;
            }
        }
        public long StokID
        {
            get
            {
                return (m_lngStokID);
            }
            set
            {
                m_lngStokID = value;
            }
        }
        public bool BayatStok
        {
            get
            {
                return (m_blnBayatStok);
            }
            set
            {
                m_blnBayatStok = value;
            }
        }
        public long DepoID
        {
            get
            {
                return (m_lngDepoID);
            }
            set
            {
                m_lngDepoID = value;
            }
        }
        public string GC
        {
            get
            {
                return (m_strGC);
            }
            set
            {
                m_strGC = value;
            }
        }
        public double Miktar1
        {
            get
            {
                return (m_dblMiktar1);
            }
            // The value is rounded with the current OndalikMiktar1, so the digit count has to be
            // set first. IskontoYuzde is cleared so that IskontoHesapla keeps the discount amount
            // fixed and recomputes its percentage: with DFiyat 10 and DIskontoTutar 5, raising
            // Miktar1 from 5 to 10 changes the percentage from 10 to 5 rather than doubling the
            // discount.
            set
            {
                m_dblMiktar1 = value;
                m_dblMiktar1 = priraTia.Araclar.SayiYuvarla(m_dblMiktar1, m_intOndalikMiktar1);
                m_dblIskontoYuzde = 0;
                IskontoHesapla();
                TutarHesapla();
            }
        }
        public string Birim1
        {
            get
            {
                return (m_strBirim1);
            }
            set
            {
                m_strBirim1 = value;
            }
        }
        public double Miktar2
        {
            get
            {
                return (m_dblMiktar2);
            }
            // Only rounds the value. Amounts that depend on Miktar2 through HesapBirim2 stay as
            // they are until a setter that calls TutarHesapla runs.
            set
            {
                m_dblMiktar2 = value;
                m_dblMiktar2 = priraTia.Araclar.SayiYuvarla(m_dblMiktar2, m_intOndalikMiktar2);
            }
        }
        public string Birim2
        {
            get
            {
                return (m_strBirim2);
            }
            set
            {
                m_strBirim2 = value;
            }
        }
        public bool HesapBirim2
        {
            get
            {
                return (m_blnHesapBirim2);
            }
            // Switching the quantity source reruns both calculations with IskontoYuzde cleared, so
            // the discount amount stays and its percentage is derived again from the new gross.
            set
            {
                m_blnHesapBirim2 = value;
                m_dblIskontoYuzde = 0;
                IskontoHesapla();
                TutarHesapla();
            }
        }
        public string ParaBirimi
        {
            get
            {
                return (m_strParaBirimi);
            }
            // Only "TL" changes anything else: Kur becomes 1 and amounts are recalculated. For any
            // other currency the existing Kur stays, so Kur should be set after ParaBirimi.
            set
            {
                m_strParaBirimi = value;
                if (m_strParaBirimi == "TL")
                {
                    m_dblKur = 1;
                    TutarHesapla();
                }
            }
        }
        public double Kur
        {
            get
            {
                return (m_dblKur);
            }
            // Rounded to OndalikKur digits (6 by default) before TutarHesapla runs. IskontoHesapla
            // is not called here, so IskontoTutar still uses the Kur that was in force at its last
            // discount calculation.
            set
            {
                m_dblKur = value;
                m_dblKur = priraTia.Araclar.SayiYuvarla(m_dblKur, m_intOndalikKur);
                TutarHesapla();
            }
        }
        public double Fiyat
        {
            get
            {
                return (m_dblFiyat);
            }
        }
        public double DFiyat
        {
            get
            {
                return (m_dblDFiyat);
            }
            // Rounded to OndalikFiyat digits. The percentage is cleared so that the discount
            // amount is kept and its percentage is recomputed against the new gross.
            set
            {
                m_dblDFiyat = value;
                m_dblDFiyat = priraTia.Araclar.SayiYuvarla(m_dblDFiyat, m_intOndalikFiyat);
                m_dblIskontoYuzde = 0;
                IskontoHesapla();
                TutarHesapla();
            }
        }
        public double NetTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblNetTutar);
            }
        }
        public double DNetTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblDNetTutar);
            }
        }
        public double IskontoYuzde
        {
            get
            {
                return (m_dblIskontoYuzde);
            }
            // Clearing DIskontoTutar makes IskontoHesapla derive the amount from the percentage:
            // gross 200 at 5 gives 10. A value of 0 or less takes the amount branch instead, and
            // with the amount already cleared the result is 0.
            set
            {
                m_dblIskontoYuzde = value;
                m_dblDIskontoTutar = 0;
                IskontoHesapla();
                TutarHesapla();
            }
        }
        public double IskontoTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblIskontoTutar);
            }
        }
        public double DIskontoTutar
        {
            get
            {
                return (m_dblDIskontoTutar);
            }
            // The percentage is cleared before IskontoHesapla runs, so the amount, rounded to
            // OndalikTutar digits, takes precedence and the percentage is derived from it, for
            // example 10 of a gross of 200 gives 5.
            set
            {
                m_dblDIskontoTutar = value;
                m_dblIskontoYuzde = 0;
                m_dblDIskontoTutar = priraTia.Araclar.SayiYuvarla(m_dblDIskontoTutar, m_intOndalikTutar);
                IskontoHesapla();
                TutarHesapla();
            }
        }
        public double MatrahTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblMatrahTutar);
            }
        }
        public double DMatrahTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblDMatrahTutar);
            }
        }
        public double KDVYuzde
        {
            get
            {
                return (m_dblKDVYuzde);
            }
            // Only TutarHesapla reruns. The discount amount stays as it is even when KDVDahil is
            // set, and a percentage computed earlier against the old net gross is not updated.
            set
            {
                m_dblKDVYuzde = value;
                TutarHesapla();
            }
        }
        public bool KDVDahil
        {
            get
            {
                return (m_blnKDVDahil);
            }
            // Switching between the two ways of reading DFiyat reruns TutarHesapla only, with the
            // same limit on the discount as the KDVYuzde setter.
            set
            {
                m_blnKDVDahil = value;
                TutarHesapla();
            }
        }
        public double KDVTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblKDVTutar);
            }
        }
        public double DKDVTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblDKDVTutar);
            }
        }
        public int TevkifatKod
        {
            get
            {
                return (m_intTevkifatKod);
            }
            set
            {
                m_intTevkifatKod = value;
            }
        }
        public int TevkifatPay
        {
            get
            {
                return (m_intTevkifatPay);
            }
            // Takes part in the split of the tax amount only when both TevkifatPay and
            // TevkifatPayda are above zero; each setter recalculates immediately.
            set
            {
                m_intTevkifatPay = value;
                TutarHesapla();
            }
        }
        public int TevkifatPayda
        {
            get
            {
                return (m_intTevkifatPayda);
            }
            set
            {
                m_intTevkifatPayda = value;
                TutarHesapla();
            }
        }
        public string TevkifatAciklama
        {
            get
            {
                return (m_strTevkifatAciklama);
            }
            set
            {
                m_strTevkifatAciklama = value;
            }
        }
        public double TevkifatTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblTevkifatTutar);
            }
        }
        public double DTevkifatTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblDTevkifatTutar);
            }
        }
        public double Tutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblTutar);
            }
        }
        public double DTutar
        {   //Sadece okunabilir
            get
            {
                return (m_dblDTutar);
            }
        }
        public long CariID
        {
            get
            {
                return (m_lngCariID);
            }
            set
            {
                m_lngCariID = value;
            }
        }
        public long IrsaliyeID
        {
            get
            {
                return (m_lngIrsaliyeID);
            }
            set
            {
                m_lngIrsaliyeID = value;
            }
        }
        public long FaturaID
        {
            get
            {
                return (m_lngFaturaID);
            }
            set
            {
                m_lngFaturaID = value;
            }
        }
        public long TSEGID
        {
            get
            {
                return (m_lngTSEGID);
            }
            set
            {
                m_lngTSEGID = value;
            }
        }
        public string KaynakTip
        {
            get
            {
                return (m_strKaynakTip);
            }
            set
            {
                m_strKaynakTip = value;
            }
        }
        public long KaynakID
        {
            get
            {
                return (m_lngKaynakID);
            }
            set
            {
                m_lngKaynakID = value;
            }
        }
        public string Aciklama
        {
            get
            {
                return (m_strAciklama);
            }
            set
            {
                m_strAciklama = value;
            }
        }
        public long KarsiDepoID
        {
            get
            {
                return (m_lngKarsiDepoID);
            }
            set
            {
                m_lngKarsiDepoID = value;
            }
        }
        public DateTime VadeTarihi
        {
            get
            {
                return (m_dtmVadeTarihi);
            }
            set
            {
                m_dtmVadeTarihi = value;
            }
        }
        public DateTime EvrakTarih
        {
            get
            {
                return (m_dtmEvrakTarih);
            }
            set
            {
                m_dtmEvrakTarih = value;
            }
        }
        public string EvrakSNo
        {
            get
            {
                return (m_strEvrakSNo);
            }
            set
            {
                m_strEvrakSNo = value;
            }
        }
        public string Marka
        {
            get
            {
                return (m_strMarka);
            }
            set
            {
                m_strMarka = value;
            }
        }
        public string Barkod
        {
            get
            {
                return (m_strBarkod);
            }
            set
            {
                m_strBarkod = value;
            }
        }
        public string Kod1
        {
            get
            {
                return (m_strKod1);
            }
            set
            {
                m_strKod1 = value;
            }
        }
        public string Kod2
        {
            get
            {
                return (m_strKod2);
            }
            set
            {
                m_strKod2 = value;
            }
        }
        public string Kod3
        {
            get
            {
                return (m_strKod3);
            }
            set
            {
                m_strKod3 = value;
            }
        }
        public string Kod4
        {
            get
            {
                return (m_strKod4);
            }
            set
            {
                m_strKod4 = value;
            }
        }
        public long MasrafMerkeziID
        {
            get
            {
                return (m_lngMasrafMerkeziID);
            }
            set
            {
                m_lngMasrafMerkeziID = value;
            }
        }
        public long MasrafID
        {
            get
            {
                return (m_lngMasrafID);
            }
            set
            {
                m_lngMasrafID = value;
            }
        }
        public int MasrafGun
        {
            get
            {
                return (m_intMasrafGun);
            }
            set
            {
                m_intMasrafGun = value;
            }
        }
        public long KIOSKID
        {
            get
            {
                return (m_lngKIOSKID);
            }
            set
            {
                m_lngKIOSKID = value;
            }
        }
        public long POSID
        {
            get
            {
                return (m_lngPOSID);
            }
            set
            {
                m_lngPOSID = value;
            }
        }
        public long GuzergahID
        {
            get
            {
                return (m_lngGuzergahID);
            }
            set
            {
                m_lngGuzergahID = value;
            }
        }
        public long IslemID
        {
            get
            {
                return (m_lngIslemID);
            }
            set
            {
                m_lngIslemID = value;
            }
        }
        public int IslemKNo
        {
            get
            {
                return (m_intIslemKNo);
            }
            set
            {
                m_intIslemKNo = value;
            }
        }
        public string StokKriter1
        {
            get
            {
                return (m_strStokKriter1);
            }
            set
            {
                m_strStokKriter1 = value;
            }
        }
        public string StokKriter2
        {
            get
            {
                return (m_strStokKriter2);
            }
            set
            {
                m_strStokKriter2 = value;
            }
        }
        public string StokKriter3
        {
            get
            {
                return (m_strStokKriter3);
            }
            set
            {
                m_strStokKriter3 = value;
            }
        }
        public string StokKriter4
        {
            get
            {
                return (m_strStokKriter4);
            }
            set
            {
                m_strStokKriter4 = value;
            }
        }
        public string StokKriter5
        {
            get
            {
                return (m_strStokKriter5);
            }
            set
            {
                m_strStokKriter5 = value;
            }
        }
        public string StokKriter6
        {
            get
            {
                return (m_strStokKriter6);
            }
            set
            {
                m_strStokKriter6 = value;
            }
        }
        public string StokKriter7
        {
            get
            {
                return (m_strStokKriter7);
            }
            set
            {
                m_strStokKriter7 = value;
            }
        }
        public string StokKriter8
        {
            get
            {
                return (m_strStokKriter8);
            }
            set
            {
                m_strStokKriter8 = value;
            }
        }
        public string StokKriter9
        {
            get
            {
                return (m_strStokKriter9);
            }
            set
            {
                m_strStokKriter9 = value;
            }
        }
        public string StokKriter10
        {
            get
            {
                return (m_strStokKriter10);
            }
            set
            {
                m_strStokKriter10 = value;
            }
        }
        public int OndalikMiktar1
        {
            get
            {
                return (m_intOndalikMiktar1);
            }
            // Negative input falls back to 2 digits, unlike OndalikFiyat, OndalikKur and
            // OndalikTutar, which ignore negative input and keep the previous count. Values
            // already stored are not rounded again.
            set
            {
                if (value >= 0)
                    m_intOndalikMiktar1 = value;
                else
                    m_intOndalikMiktar1 = 2;
            }
        }
        public int OndalikMiktar2
        {
            get
            {
                return (m_intOndalikMiktar2);
            }
            set
            {
                if (value >= 0)
                    m_intOndalikMiktar2 = value;
                else
                    m_intOndalikMiktar2 = 2;
            }
        }
        public int OndalikFiyat
        {
            get
            {
                return (m_intOndalikFiyat);
            }
            set
            {
                if (value >= 0)
                {
                    m_intOndalikFiyat = value;
                }
            }
        }
        public int OndalikKur
        {
            get
            {
                return (m_intOndalikKur);
            }
            set
            {
                if (value >= 0)
                {
                    m_intOndalikKur = value;
                }
            }
        }
        public int OndalikTutar
        {
            get
            {
                return (m_intOndalikTutar);
            }
            set
            {
                if (value >= 0)
                {
                    m_intOndalikTutar = value;
                }
            }
        }
        /// <summary>
        /// These six per-unit values divide by Miktar1 even when HesapBirim2 is set. With Miktar1
        /// of zero the double division yields an infinity or NaN, which is what SayiYuvarla
        /// receives.
        /// </summary>
        public double FiyatNet
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblNetTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        public double FiyatMatrah
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblMatrahTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        public double FiyatBirim
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        public double DFiyatNet
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblDNetTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        public double DFiyatMatrah
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblDMatrahTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        public double DFiyatBirim
        {   //Sadece okunabilir
            get
            {
                return (priraTia.Araclar.SayiYuvarla(m_dblDTutar / m_dblMiktar1, m_intOndalikFiyat));
            }
        }
        /// <summary>
        /// Joins StokKriter1 to StokKriter10 in order with commas, adding a comma only before the
        /// second and later non-empty values and skipping empty strings, so criteria "A", "", "B"
        /// give "A,B" and all empty gives "".
        /// </summary>
        public string Kriterler
        {   //Sadece okunabilir
            get
            {
                string strKriterler;

                strKriterler = "";
                if (m_strStokKriter1 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter1;
                }
                if (m_strStokKriter2 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter2;
                }
                if (m_strStokKriter3 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter3;
                }
                if (m_strStokKriter4 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter4;
                }
                if (m_strStokKriter5 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter5;
                }
                if (m_strStokKriter6 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter6;
                }
                if (m_strStokKriter7 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter7;
                }
                if (m_strStokKriter8 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter8;
                }
                if (m_strStokKriter9 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter9;
                }
                if (m_strStokKriter10 != "")
                {
                    if (strKriterler != "")
                        strKriterler += ",";
                    strKriterler += m_strStokKriter10;
                }

                return (strKriterler);
            }
        }
        public bool KilitAtla
        {
            get
            {
                return (m_blnKilitAtla);
            }
            set
            {
                m_blnKilitAtla = value;
            }
        }


        //Methods
        private void Init()
        {
            // The recorded state starts empty (zero IDs and quantities) with m_blnKarsiHareket
            // true, so the first Save of a new object takes nothing back. Fields are written
            // directly, so no setter recalculation runs here.
            m_blnKarsiHareket = true;
            m_blnBayat = false;
            m_blnKilitAtla = false;
            m_dblGiris = 0;
            m_dblCikis = 0;
            m_lngSID = 0;
            m_lngDID = 0;
            m_lngKDID = 0;
            m_dtmTrh = DateTime.Now;
            m_intOndalikMiktar1 = 2;
            m_intOndalikMiktar2 = 2;
            m_intOndalikFiyat = 5;
            m_intOndalikKur = 6;
            m_intOndalikTutar = 2;
            m_lngID = 0;
            m_dtmTarih = DateTime.Now;
            m_objIslemTipi = StokIslemTipi.Diger;
            m_lngStokID = 0;
            m_blnBayatStok = false;
            m_lngDepoID = 0;
            m_strGC = "";
            m_dblMiktar1 = 0;
            m_strBirim1 = "";
            m_dblMiktar2 = 0;
            m_strBirim2 = "";
            m_blnHesapBirim2 = false;
            m_strParaBirimi = "TL";
            m_dblKur = 1;
            m_dblFiyat = 0;
            m_dblDFiyat = 0;
            m_dblNetTutar = 0;
            m_dblDNetTutar = 0;
            m_dblIskontoYuzde = 0;
            m_dblIskontoTutar = 0;
            m_dblDIskontoTutar = 0;
            m_dblMatrahTutar = 0;
            m_dblDMatrahTutar = 0;
            m_dblKDVYuzde = 0;
            m_blnKDVDahil = false;
            m_dblKDVTutar = 0;
            m_dblDKDVTutar = 0;
            m_intTevkifatKod = 0;
            m_intTevkifatPay = 0;
            m_intTevkifatPayda = 0;
            m_strTevkifatAciklama = "";
            m_dblTevkifatTutar = 0;
            m_dblDTevkifatTutar = 0;
            m_dblTutar = 0;
            m_dblDTutar = 0;
            m_lngCariID = 0;
            m_lngIrsaliyeID = 0;
            m_lngFaturaID = 0;
            m_lngTSEGID = 0;
            m_strKaynakTip = "";
            m_lngKaynakID = 0;
            m_strAciklama = "";
            m_lngKarsiDepoID = 0;
            m_dtmVadeTarihi = DateTime.Now;
            m_dtmEvrakTarih = DateTime.Now;
            m_strEvrakSNo = "";
            m_strMarka = "";
            m_strBarkod = "";
            m_strKod1 = "";
            m_strKod2 = "";
            m_strKod3 = "";
            m_strKod4 = "";
            m_lngMasrafMerkeziID = 0;
            m_lngMasrafID = 0;
            m_intMasrafGun = 1;
            m_lngKIOSKID = 0;
            m_lngPOSID = 0;
            m_lngGuzergahID = 0;
            m_lngIslemID = 0;
            m_intIslemKNo = 0;
            m_strStokKriter1 = "";
            m_strStokKriter2 = "";
            m_strStokKriter3 = "";
            m_strStokKriter4 = "";
            m_strStokKriter5 = "";
            m_strStokKriter6 = "";
            m_strStokKriter7 = "";
            m_strStokKriter8 = "";
            m_strStokKriter9 = "";
            m_strStokKriter10 = "";
        }

        /// <summary>
        /// The gross is DFiyat times Miktar1, or Miktar2 under HesapBirim2, and is reduced to its
        /// net when KDVDahil is set. A positive IskontoYuzde produces the amount, otherwise the
        /// stored amount produces the percentage, skipped on a zero gross to avoid dividing by it.
        /// Example: DFiyat 118, Miktar1 2, KDVDahil with 18 gives gross 236 / 1.18 = 200; 10
        /// percent gives DIskontoTutar 20, and Kur 1.5 gives IskontoTutar 30.
        /// </summary>
        private void IskontoHesapla()
        {
            double dblBrutTutar = 0;
            bool blnYuzde;
            if (m_blnHesapBirim2)
            {
                dblBrutTutar = m_dblDFiyat * m_dblMiktar2;
            }
            else
            {
                dblBrutTutar = m_dblDFiyat * m_dblMiktar1;
            }
            blnYuzde = m_dblIskontoYuzde > 0;
            if (m_blnKDVDahil)
            {
                dblBrutTutar = dblBrutTutar / (1 + (m_dblKDVYuzde / 100));
            }
            if (blnYuzde)
            {
                m_dblDIskontoTutar = dblBrutTutar * m_dblIskontoYuzde / 100;
            }
            else
            {
                if (dblBrutTutar != 0)
                    m_dblIskontoYuzde = m_dblDIskontoTutar / dblBrutTutar * 100;
            }
            // IskontoTutar is multiplied from the still unrounded D amount, and only then are both
            // rounded to OndalikTutar digits.
            m_dblIskontoTutar = m_dblDIskontoTutar * m_dblKur;
            m_dblDIskontoTutar = priraTia.Araclar.SayiYuvarla(m_dblDIskontoTutar, m_intOndalikTutar);
            m_dblIskontoTutar = priraTia.Araclar.SayiYuvarla(m_dblIskontoTutar, m_intOndalikTutar);
        }

        /// <summary>
        /// Works out the D-prefixed amounts first and derives the Kur-multiplied ones from them,
        /// then hands over to VergiDuzelt. It uses the discount amount left by IskontoHesapla, so
        /// setters that change the discount run that method first.
        /// </summary>
        private void TutarHesapla()
        {
            double dblMiktar;
            double dblFiyat;

            if (m_blnHesapBirim2)
            {
                dblMiktar = m_dblMiktar2;
            }
            else
            {
                dblMiktar = m_dblMiktar1;
            }
            dblFiyat = m_dblDFiyat;
            if (m_blnKDVDahil)
            {
                // With tax included, the unit price is reduced to its net and rounded to
                // OndalikFiyat digits before the quantity is applied, so the base comes from the
                // rounded unit price, not from the rounded total.
                dblFiyat = m_dblDFiyat / (1 + (m_dblKDVYuzde / 100));
            }
            dblFiyat = priraTia.Araclar.SayiYuvarla(dblFiyat, m_intOndalikFiyat);

            // Example with DFiyat 10, quantity 3, no discount, KDVYuzde 18: DMatrahTutar 30,
            // DKDVTutar 5.4 and DTutar 35.4. Both intermediate results are rounded to OndalikFiyat
            // digits here; VergiDuzelt rounds the tax to OndalikTutar afterwards.
            m_dblDMatrahTutar = dblMiktar * dblFiyat - m_dblDIskontoTutar;
            m_dblDMatrahTutar = priraTia.Araclar.SayiYuvarla(m_dblDMatrahTutar, m_intOndalikFiyat);
            m_dblDKDVTutar = m_dblDMatrahTutar * m_dblKDVYuzde / 100;
            m_dblDKDVTutar = priraTia.Araclar.SayiYuvarla(m_dblDKDVTutar, m_intOndalikFiyat);
            m_dblDTevkifatTutar = 0;
            // Both parts must be above zero. The withheld share is taken out of the tax: Pay 2 and
            // Payda 10 on a tax of 5.4 give DTevkifatTutar 1.08 and leave DKDVTutar 4.32, so
            // DTutar becomes 34.32.
            if (m_intTevkifatPay > 0 && m_intTevkifatPayda > 0)
            {
                m_dblDTevkifatTutar = m_dblDKDVTutar * ((double)m_intTevkifatPay / m_intTevkifatPayda);
                m_dblDTevkifatTutar = priraTia.Araclar.SayiYuvarla(m_dblDTevkifatTutar, m_intOndalikFiyat);
                m_dblDKDVTutar -= m_dblDTevkifatTutar;
            }
            m_dblDTutar = m_dblDMatrahTutar + m_dblDKDVTutar;
            m_dblDTutar = priraTia.Araclar.SayiYuvarla(m_dblDTutar, m_intOndalikTutar);

            // Each plain amount is its D value times Kur. Fiyat is rounded to OndalikFiyat digits
            // and the amounts to OndalikTutar digits; with Kur 2 the example gives Fiyat 20,
            // MatrahTutar 60, KDVTutar 10.8 and Tutar 70.8.
            m_dblFiyat = m_dblDFiyat * m_dblKur;
            m_dblFiyat = priraTia.Araclar.SayiYuvarla(m_dblFiyat, m_intOndalikFiyat);
            m_dblMatrahTutar = m_dblDMatrahTutar * m_dblKur;
            m_dblMatrahTutar = priraTia.Araclar.SayiYuvarla(m_dblMatrahTutar, m_intOndalikTutar);
            m_dblKDVTutar = m_dblDKDVTutar * m_dblKur;
            m_dblKDVTutar = priraTia.Araclar.SayiYuvarla(m_dblKDVTutar, m_intOndalikTutar);
            m_dblTevkifatTutar = m_dblDTevkifatTutar * m_dblKur;
            m_dblTevkifatTutar = priraTia.Araclar.SayiYuvarla(m_dblTevkifatTutar, m_intOndalikTutar);
            // NetTutar adds the discount back onto the base, giving the amount before discount.
            m_dblNetTutar = m_dblMatrahTutar + m_dblIskontoTutar;
            m_dblNetTutar = priraTia.Araclar.SayiYuvarla(m_dblNetTutar, m_intOndalikTutar);
            m_dblDNetTutar = m_dblDMatrahTutar + m_dblDIskontoTutar;
            m_dblDNetTutar = priraTia.Araclar.SayiYuvarla(m_dblDNetTutar, m_intOndalikTutar);
            m_dblTutar = m_dblDTutar * m_dblKur;
            m_dblTutar = priraTia.Araclar.SayiYuvarla(m_dblTutar, m_intOndalikTutar);
            VergiDuzelt();
        }

        // Vergiler üstünden işlem yapıldığında fiyatların dengede kalması için
        private void VergiDuzelt()
        {
            // The tax parts are rounded to OndalikTutar digits and the base is re-derived as the
            // rounded total minus the tax, so any rounding remainder lands in the base. Example:
            // base 10.33333 and tax 1.86 give DTutar 12.19333, rounded to 12.19; the base then
            // becomes 12.19 - 1.86 = 10.33. Every plain amount is recomputed from these final D
            // values.
            m_dblDKDVTutar = priraTia.Araclar.SayiYuvarla(m_dblDKDVTutar, m_intOndalikTutar);
            m_dblDTevkifatTutar = priraTia.Araclar.SayiYuvarla(m_dblDTevkifatTutar, m_intOndalikTutar);
            m_dblDMatrahTutar = m_dblDTutar - m_dblDKDVTutar;
            m_dblMatrahTutar = m_dblDMatrahTutar * m_dblKur;
            m_dblMatrahTutar = priraTia.Araclar.SayiYuvarla(m_dblMatrahTutar, m_intOndalikTutar);
            m_dblKDVTutar = m_dblDKDVTutar * m_dblKur;
            m_dblKDVTutar = priraTia.Araclar.SayiYuvarla(m_dblKDVTutar, m_intOndalikTutar);
            m_dblTevkifatTutar = m_dblDTevkifatTutar * m_dblKur;
            m_dblTevkifatTutar = priraTia.Araclar.SayiYuvarla(m_dblTevkifatTutar, m_intOndalikTutar);
            m_dblNetTutar = m_dblMatrahTutar + m_dblIskontoTutar;
            m_dblNetTutar = priraTia.Araclar.SayiYuvarla(m_dblNetTutar, m_intOndalikTutar);
            m_dblDNetTutar = m_dblDMatrahTutar + m_dblDIskontoTutar;
            m_dblDNetTutar = priraTia.Araclar.SayiYuvarla(m_dblDNetTutar, m_intOndalikTutar);
            m_dblTutar = m_dblDTutar * m_dblKur;
            m_dblTutar = priraTia.Araclar.SayiYuvarla(m_dblTutar, m_intOndalikTutar);
        }

        /// <summary>
        /// Records the state that the next Save or Delete will take back. Only the side named by GC
        /// is written, and a GC other than "Giris" or "Cikis" leaves both sides as they were, which
        /// is why Save clears them before calling this.
        /// </summary>
        public void FillDummy(bool BayatStok, long StokID, long DepoID, long KarsiDepoID, string GC, double Miktar2, DateTime Tarih)
        {
            m_blnBayat = BayatStok;
            m_lngSID = StokID;
            m_lngDID = DepoID;
            m_lngKDID = KarsiDepoID;
            if (GC == "Giris")
            {
                m_dblGiris = Miktar2;
            }
            if (GC == "Cikis")
            {
                m_dblCikis = Miktar2;
            }
            m_dtmTrh = Tarih;
        }


        // Yapıcılar ve Yıkıcılar
        public StokHareket()
        {
            // Starts with Init values only; nothing is read from the database.
            Init();
        }
        public StokHareket(long ID)
        {
            // Sets ID without loading. Save then updates that row if it exists, but the recorded
            // state is empty, so no earlier stock quantities are taken back.
            Init();
            m_lngID = ID;
        }
        public StokHareket(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn, long ID)
        {
            // Loads the row with this ID. The result of Load is dropped, so a missing row leaves
            // the Init values with the given ID in place.
            Init();
            m_lngID = ID;
            Load(scn, trn, "ID=" + m_lngID.ToString());
        }

        //Methods
        public priraTia.ResultInfo Load(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn, string SqlWhere)
        {
            // Builds "select * from StokHareket", adds the caller's WHERE text when it is not
            // empty, and reads only the first returned row. Fields are assigned directly, so
            // stored amounts are kept exactly as saved and not recalculated; a DBNull column keeps
            // the field's current value.
            string strResult;
            string strSelect;
            System.Data.SqlClient.SqlCommand dCommand;
            System.Data.SqlClient.SqlDataReader dr;

            strResult = "";
            strSelect = "select * from StokHareket";
            if (SqlWhere != "")
            {
                strSelect += " where " + SqlWhere;
            }
            strSelect += ";";
            dCommand = new System.Data.SqlClient.SqlCommand(strSelect, scn, trn);
            try
            {
                // Only a SqlException from running the query becomes a failure result,
                // "DB.SqlSelect". A missing row is still reported as success, with
                // "Data.NotFound".
                dr = dCommand.ExecuteReader();
            }
            catch (System.Data.SqlClient.SqlException se)
            {
                dCommand.Dispose();
                return (new priraTia.ResultInfo(false, "DB.SqlSelect", se));
            }
            if (dr.Read())
            {
                strResult = "Data.Found";
                // Each cast unboxes the column value, so the column types have to match the field
                // types exactly (bigint to long, int to int, float to double), otherwise an
                // InvalidCastException is thrown.
                if (dr["ID"] != System.DBNull.Value) { m_lngID = (long)dr["ID"]; }
                if (dr["Tarih"] != System.DBNull.Value) { m_dtmTarih = (DateTime)dr["Tarih"]; }
                // The stored integer unboxes straight into the enum because the enum's underlying
                // type is int; numbers outside the listed members are kept as they are.
                if (dr["IslemTipi"] != System.DBNull.Value) { m_objIslemTipi = (StokHareket.StokIslemTipi)dr["IslemTipi"]; }
                if (dr["StokID"] != System.DBNull.Value) { m_lngStokID = (long)dr["StokID"]; }
                if (dr["BayatStok"] != System.DBNull.Value) { m_blnBayatStok = (bool)dr["BayatStok"]; }
                if (dr["DepoID"] != System.DBNull.Value) { m_lngDepoID = (long)dr["DepoID"]; }
                if (dr["GC"] != System.DBNull.Value) { m_strGC = dr["GC"].ToString(); }
                if (dr["Miktar1"] != System.DBNull.Value) { m_dblMiktar1 = (double)dr["Miktar1"]; }
                if (dr["Birim1"] != System.DBNull.Value) { m_strBirim1 = dr["Birim1"].ToString(); }
                if (dr["Miktar2"] != System.DBNull.Value) { m_dblMiktar2 = (double)dr["Miktar2"]; }
                if (dr["Birim2"] != System.DBNull.Value) { m_strBirim2 = dr["Birim2"].ToString(); }
                if (dr["HesapBirim2"] != System.DBNull.Value) { m_blnHesapBirim2 = (bool)dr["HesapBirim2"]; }
                if (dr["ParaBirimi"] != System.DBNull.Value) { m_strParaBirimi = dr["ParaBirimi"].ToString(); }
                if (dr["Kur"] != System.DBNull.Value) { m_dblKur = (double)dr["Kur"]; }
                if (dr["Fiyat"] != System.DBNull.Value) { m_dblFiyat = (double)dr["Fiyat"]; }
                if (dr["DFiyat"] != System.DBNull.Value) { m_dblDFiyat = (double)dr["DFiyat"]; }
                if (dr["NetTutar"] != System.DBNull.Value) { m_dblNetTutar = (double)dr["NetTutar"]; }
                if (dr["DNetTutar"] != System.DBNull.Value) { m_dblDNetTutar = (double)dr["DNetTutar"]; }
                if (dr["IskontoYuzde"] != System.DBNull.Value) { m_dblIskontoYuzde = (double)dr["IskontoYuzde"]; }
                if (dr["IskontoTutar"] != System.DBNull.Value) { m_dblIskontoTutar = (double)dr["IskontoTutar"]; }
                if (dr["DIskontoTutar"] != System.DBNull.Value) { m_dblDIskontoTutar = (double)dr["DIskontoTutar"]; }
                if (dr["MatrahTutar"] != System.DBNull.Value) { m_dblMatrahTutar = (double)dr["MatrahTutar"]; }
                if (dr["DMatrahTutar"] != System.DBNull.Value) { m_dblDMatrahTutar = (double)dr["DMatrahTutar"]; }
                if (dr["KDVYuzde"] != System.DBNull.Value) { m_dblKDVYuzde = (double)dr["KDVYuzde"]; }
                if (dr["KDVDahil"] != System.DBNull.Value) { m_blnKDVDahil = (bool)dr["KDVDahil"]; }
                if (dr["KDVTutar"] != System.DBNull.Value) { m_dblKDVTutar = (double)dr["KDVTutar"]; }
                if (dr["DKDVTutar"] != System.DBNull.Value) { m_dblDKDVTutar = (double)dr["DKDVTutar"]; }
                if (dr["TevkifatKod"] != System.DBNull.Value) { m_intTevkifatKod = (int)dr["TevkifatKod"]; }
                if (dr["TevkifatPay"] != System.DBNull.Value) { m_intTevkifatPay = (int)dr["TevkifatPay"]; }
                if (dr["TevkifatPayda"] != System.DBNull.Value) { m_intTevkifatPayda = (int)dr["TevkifatPayda"]; }
                if (dr["TevkifatAciklama"] != System.DBNull.Value) { m_strTevkifatAciklama = dr["TevkifatAciklama"].ToString(); }
                if (dr["TevkifatTutar"] != System.DBNull.Value) { m_dblTevkifatTutar = (double)dr["TevkifatTutar"]; }
                if (dr["DTevkifatTutar"] != System.DBNull.Value) { m_dblDTevkifatTutar = (double)dr["DTevkifatTutar"]; }
                if (dr["Tutar"] != System.DBNull.Value) { m_dblTutar = (double)dr["Tutar"]; }
                if (dr["DTutar"] != System.DBNull.Value) { m_dblDTutar = (double)dr["DTutar"]; }
                if (dr["CariID"] != System.DBNull.Value) { m_lngCariID = (long)dr["CariID"]; }
                if (dr["IrsaliyeID"] != System.DBNull.Value) { m_lngIrsaliyeID = (long)dr["IrsaliyeID"]; }
                if (dr["FaturaID"] != System.DBNull.Value) { m_lngFaturaID = (long)dr["FaturaID"]; }
                if (dr["TSEGID"] != System.DBNull.Value) { m_lngTSEGID = (long)dr["TSEGID"]; }
                if (dr["KaynakTip"] != System.DBNull.Value) { m_strKaynakTip = dr["KaynakTip"].ToString(); }
                if (dr["KaynakID"] != System.DBNull.Value) { m_lngKaynakID = (long)dr["KaynakID"]; }
                if (dr["Aciklama"] != System.DBNull.Value) { m_strAciklama = dr["Aciklama"].ToString(); }
                if (dr["KarsiDepoID"] != System.DBNull.Value) { m_lngKarsiDepoID = (long)dr["KarsiDepoID"]; }
                if (dr["VadeTarihi"] != System.DBNull.Value) { m_dtmVadeTarihi = (DateTime)dr["VadeTarihi"]; }
                if (dr["EvrakTarih"] != System.DBNull.Value) { m_dtmEvrakTarih = (DateTime)dr["EvrakTarih"]; }
                if (dr["EvrakSNo"] != System.DBNull.Value) { m_strEvrakSNo = dr["EvrakSNo"].ToString(); }
                if (dr["Marka"] != System.DBNull.Value) { m_strMarka = dr["Marka"].ToString(); }
                if (dr["Barkod"] != System.DBNull.Value) { m_strBarkod = dr["Barkod"].ToString(); }
                if (dr["Kod1"] != System.DBNull.Value) { m_strKod1 = dr["Kod1"].ToString(); }
                if (dr["Kod2"] != System.DBNull.Value) { m_strKod2 = dr["Kod2"].ToString(); }
                if (dr["Kod3"] != System.DBNull.Value) { m_strKod3 = dr["Kod3"].ToString(); }
                if (dr["Kod4"] != System.DBNull.Value) { m_strKod4 = dr["Kod4"].ToString(); }
                if (dr["MasrafMerkeziID"] != System.DBNull.Value) { m_lngMasrafMerkeziID = (long)dr["MasrafMerkeziID"]; }
                if (dr["MasrafID"] != System.DBNull.Value) { m_lngMasrafID = (long)dr["MasrafID"]; }
                if (dr["MasrafGun"] != System.DBNull.Value) { m_intMasrafGun = (int)dr["MasrafGun"]; }
                if (dr["KIOSKID"] != System.DBNull.Value) { m_lngKIOSKID = (long)dr["KIOSKID"]; }
                if (dr["POSID"] != System.DBNull.Value) { m_lngPOSID = (long)dr["POSID"]; }
                if (dr["GuzergahID"] != System.DBNull.Value) { m_lngGuzergahID = (long)dr["GuzergahID"]; }
                if (dr["IslemID"] != System.DBNull.Value) { m_lngIslemID = (long)dr["IslemID"]; }
                if (dr["IslemKNo"] != System.DBNull.Value) { m_intIslemKNo = (int)dr["IslemKNo"]; }
                if (dr["StokKriter1"] != System.DBNull.Value) { m_strStokKriter1 = dr["StokKriter1"].ToString(); }
                if (dr["StokKriter2"] != System.DBNull.Value) { m_strStokKriter2 = dr["StokKriter2"].ToString(); }
                if (dr["StokKriter3"] != System.DBNull.Value) { m_strStokKriter3 = dr["StokKriter3"].ToString(); }
                if (dr["StokKriter4"] != System.DBNull.Value) { m_strStokKriter4 = dr["StokKriter4"].ToString(); }
                if (dr["StokKriter5"] != System.DBNull.Value) { m_strStokKriter5 = dr["StokKriter5"].ToString(); }
                if (dr["StokKriter6"] != System.DBNull.Value) { m_strStokKriter6 = dr["StokKriter6"].ToString(); }
                if (dr["StokKriter7"] != System.DBNull.Value) { m_strStokKriter7 = dr["StokKriter7"].ToString(); }
                if (dr["StokKriter8"] != System.DBNull.Value) { m_strStokKriter8 = dr["StokKriter8"].ToString(); }
                if (dr["StokKriter9"] != System.DBNull.Value) { m_strStokKriter9 = dr["StokKriter9"].ToString(); }
                if (dr["StokKriter10"] != System.DBNull.Value) { m_strStokKriter10 = dr["StokKriter10"].ToString(); }
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader is closed before any further command runs on the same connection and
            // transaction.
            dr.Close();
            dr.Dispose();
            // The current digit counts are passed in together with the unit names, and the
            // returned counts govern later rounding in the Miktar1 and Miktar2 setters.
            m_intOndalikMiktar1 = priraTia.Araclar.PrmStk_MiktarOndalikGetir(scn, trn, m_strBirim1, m_intOndalikMiktar1);
            m_intOndalikMiktar2 = priraTia.Araclar.PrmStk_MiktarOndalikGetir(scn, trn, m_strBirim2, m_intOndalikMiktar2);
            // Records the loaded state so that the next Save or Delete takes back exactly what
            // this row posted. If no row was found, the values already in the object are recorded
            // instead.
            FillDummy(m_blnBayatStok, m_lngStokID, m_lngDepoID, m_lngKarsiDepoID, m_strGC, m_dblMiktar2, m_dtmTarih);
            return (new priraTia.ResultInfo(true, strResult, null));
        }

        public priraTia.ResultInfo Save(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn)
        {
            // Default save: writes the mirrored counterpart row and integrates with CariHareket.
            return (Save(scn, trn, true, true));
        }
        /// <summary>
        /// KarsiHareket false suppresses writing the mirrored row, and CariEntegrasyon false
        /// suppresses creating a CariHareket, though an existing linked one is still deleted. Steps
        /// run in order: validate, check locks, insert or update the row, fetch the new ID, adjust
        /// stock, rebuild CariHareket, rebuild the mirror, correct the GHK_ row, update NesneIslem,
        /// refresh the recorded state. The first failure is returned, and earlier writes stay in
        /// the caller's transaction.
        /// </summary>
        public priraTia.ResultInfo Save(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn, bool KarsiHareket, bool CariEntegrasyon)
        {
            // A zero quantity, a blank unit or a direction other than "Giris" or "Cikis" makes
            // this Save a deletion for an existing row (ID above zero). For a new one it returns
            // "Miktar,Birim,GC Kontrol" without writing anything.
            if (m_dblMiktar1 == 0 || m_dblMiktar2 == 0 || m_strBirim1.Trim() == "" || m_strBirim2.Trim() == "" || (m_strGC != "Giris" && m_strGC != "Cikis"))
            {
                if (m_lngID > 0)
                    return Delete(scn, trn);
                else
                    return (new priraTia.ResultInfo(false, "Miktar,Birim,GC Kontrol", null));
            }

            // Both the new date and, for an existing row, the recorded old date are tested, so a
            // movement cannot be moved into or out of a date for which SistemKilitKontrol returns
            // true.
            if (priraTia.Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih) || (m_lngID > 0 && priraTia.Araclar.SistemKilitKontrol(scn, trn, m_dtmTrh)))
            {
                return (new priraTia.ResultInfo(false, "SistemKilit", null));
            }

            string strResult;
            string strSelect;
            bool blnUpdate = false;
            System.Data.SqlClient.SqlDataAdapter da;
            System.Data.SqlClient.SqlCommandBuilder cb;
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataRow dr;

            strResult = "";
            // An ID of 0 matches no row and leads to the insert path. SqlCommandBuilder derives
            // the insert and update commands from this select, and each derived command is given
            // the transaction because the connection is inside it.
            strSelect = "select * from StokHareket where ID=" + m_lngID.ToString();
            da = new System.Data.SqlClient.SqlDataAdapter(strSelect, scn);
            cb = new System.Data.SqlClient.SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;
            try
            {
                da.Fill(dt);
            }
            catch (System.Data.SqlClient.SqlException se)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return (new priraTia.ResultInfo(false, "DB.SqlSelect", se));
            }
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                // The "Havuz" checks apply only when an existing row is changed and KilitAtla is
                // off. A parameter value of "evet", compared in lower case, blocks the update for
                // rows with a KIOSKID or IslemID above zero.
                if (!m_blnKilitAtla)
                {
                    if (m_lngKIOSKID > 0)
                    {
                        if (new priraTia.Parametre(scn, trn, "Havuz", "KilitKIOSK").MetinDeger.ToLower() == "evet")
                        {
                            dt.Dispose();
                            cb.Dispose();
                            da.Dispose();
                            return (new priraTia.ResultInfo(false, "Havuz Kilidi KIOSK", null));
                        }
                    }
                    if (m_lngIslemID > 0)
                    {
                        if (new priraTia.Parametre(scn, trn, "Havuz", "KilitIslem").MetinDeger.ToLower() == "evet")
                        {
                            dt.Dispose();
                            cb.Dispose();
                            da.Dispose();
                            return (new priraTia.ResultInfo(false, "Havuz Kilidi İşlem", null));
                        }
                    }
                }
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            // Every column except ID is written from the fields. A new row's ID is read back after
            // the insert.
            dr["Tarih"] = m_dtmTarih;
            dr["IslemTipi"] = m_objIslemTipi;
            dr["StokID"] = m_lngStokID;
            dr["BayatStok"] = m_blnBayatStok;
            dr["DepoID"] = m_lngDepoID;
            dr["GC"] = m_strGC;
            dr["Miktar1"] = m_dblMiktar1;
            dr["Birim1"] = m_strBirim1;
            dr["Miktar2"] = m_dblMiktar2;
            dr["Birim2"] = m_strBirim2;
            dr["HesapBirim2"] = m_blnHesapBirim2;
            dr["ParaBirimi"] = m_strParaBirimi;
            dr["Kur"] = m_dblKur;
            dr["Fiyat"] = m_dblFiyat;
            dr["DFiyat"] = m_dblDFiyat;
            dr["NetTutar"] = m_dblNetTutar;
            dr["DNetTutar"] = m_dblDNetTutar;
            dr["IskontoYuzde"] = m_dblIskontoYuzde;
            dr["IskontoTutar"] = m_dblIskontoTutar;
            dr["DIskontoTutar"] = m_dblDIskontoTutar;
            dr["MatrahTutar"] = m_dblMatrahTutar;
            dr["DMatrahTutar"] = m_dblDMatrahTutar;
            dr["KDVYuzde"] = m_dblKDVYuzde;
            dr["KDVDahil"] = m_blnKDVDahil;
            dr["KDVTutar"] = m_dblKDVTutar;
            dr["DKDVTutar"] = m_dblDKDVTutar;
            dr["TevkifatKod"] = m_intTevkifatKod;
            dr["TevkifatPay"] = m_intTevkifatPay;
            dr["TevkifatPayda"] = m_intTevkifatPayda;
            dr["TevkifatAciklama"] = m_strTevkifatAciklama;
            dr["TevkifatTutar"] = m_dblTevkifatTutar;
            dr["DTevkifatTutar"] = m_dblDTevkifatTutar;
            dr["Tutar"] = m_dblTutar;
            dr["DTutar"] = m_dblDTutar;
            dr["CariID"] = m_lngCariID;
            dr["IrsaliyeID"] = m_lngIrsaliyeID;
            dr["FaturaID"] = m_lngFaturaID;
            dr["TSEGID"] = m_lngTSEGID;
            dr["KaynakTip"] = m_strKaynakTip;
            dr["KaynakID"] = m_lngKaynakID;
            dr["Aciklama"] = m_strAciklama;
            dr["KarsiDepoID"] = m_lngKarsiDepoID;
            dr["VadeTarihi"] = m_dtmVadeTarihi;
            dr["EvrakTarih"] = m_dtmEvrakTarih;
            dr["EvrakSNo"] = m_strEvrakSNo;
            dr["Marka"] = m_strMarka;
            dr["Barkod"] = m_strBarkod;
            dr["Kod1"] = m_strKod1;
            dr["Kod2"] = m_strKod2;
            dr["Kod3"] = m_strKod3;
            dr["Kod4"] = m_strKod4;
            dr["MasrafMerkeziID"] = m_lngMasrafMerkeziID;
            dr["MasrafID"] = m_lngMasrafID;
            dr["MasrafGun"] = m_intMasrafGun;
            dr["KIOSKID"] = m_lngKIOSKID;
            dr["POSID"] = m_lngPOSID;
            dr["GuzergahID"] = m_lngGuzergahID;
            dr["IslemID"] = m_lngIslemID;
            dr["IslemKNo"] = m_intIslemKNo;
            dr["StokKriter1"] = m_strStokKriter1;
            dr["StokKriter2"] = m_strStokKriter2;
            dr["StokKriter3"] = m_strStokKriter3;
            dr["StokKriter4"] = m_strStokKriter4;
            dr["StokKriter5"] = m_strStokKriter5;
            dr["StokKriter6"] = m_strStokKriter6;
            dr["StokKriter7"] = m_strStokKriter7;
            dr["StokKriter8"] = m_strStokKriter8;
            dr["StokKriter9"] = m_strStokKriter9;
            dr["StokKriter10"] = m_strStokKriter10;
            // A new row has to be added to the table to be inserted; the row for an update is
            // already the table's first row.
            if (!blnUpdate)
            {
                dt.Rows.Add(dr);
            }
            try
            {
                // Update sends the derived insert or update command. On failure the result carries
                // "DB.SqlInsert" or "DB.SqlUpdate" together with the SqlException.
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (System.Data.SqlClient.SqlException se)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return (new priraTia.ResultInfo(false, strResult, se));
            }
            dt.Dispose();
            cb.Dispose();
            da.Dispose();

            object LID;
            System.Data.SqlClient.SqlCommand cmd;

            LID = null;
            cmd = new System.Data.SqlClient.SqlCommand();
            cmd.Connection = scn;
            cmd.Transaction = trn;
            cmd.CommandType = System.Data.CommandType.Text;
            // For a new row, @@IDENTITY on the same connection returns the last identity value
            // generated in this session, which becomes the object's ID.
            if (m_lngID == 0)
            {
                cmd.CommandText = "select @@IDENTITY";
                try
                {
                    LID = cmd.ExecuteScalar();
                }
                catch (System.Data.SqlClient.SqlException se)
                {
                    cmd.Dispose();
                    return (new priraTia.ResultInfo(false, "0 ID", se));
                }
            }
            if (LID != null && LID != DBNull.Value)
            {
                m_lngID = Convert.ToInt64(LID);
            }
            // Without an ID none of the linked records below can be keyed, so the save stops with
            // "0 ID".
            if (m_lngID == 0)
            {
                cmd.Dispose();
                return (new priraTia.ResultInfo(false, "0 ID", null));
            }
            priraTia.ResultInfo ReturnCode;

            //Stok Durumu Kaydet
            ReturnCode = StokEkstra.DurumKaydet(scn, trn, this.m_lngSID, this.m_lngDID, this.m_dtmTrh, this.m_dblGiris * -1, this.m_dblCikis * -1, this.m_blnBayat);
            // The earlier posting was just taken back by posting the recorded Giris and Cikis
            // negated at the recorded stock, depot, date and BayatStok. The current Miktar2 is now
            // posted on its GC side. Example: an earlier Cikis of 5 changed to 8 posts -5 and then
            // +8 on the Cikis side, a net change of 3.
            if (ReturnCode.Success)
            {
                if (m_strGC == "Giris")
                {
                    ReturnCode = StokEkstra.DurumKaydet(scn, trn, m_lngStokID, m_lngDepoID, m_dtmTarih, m_dblMiktar2, 0, m_blnBayatStok);
                }
                if (m_strGC == "Cikis")
                {
                    ReturnCode = StokEkstra.DurumKaydet(scn, trn, m_lngStokID, m_lngDepoID, m_dtmTarih, 0, m_dblMiktar2, m_blnBayatStok);
                }
            }
            // When no mirror will be written this time (KarsiDepoID 0 or KarsiHareket false), the
            // old counterpart depot's posting is taken back here with the sides swapped. Otherwise
            // the nested mirror Save does it, because its recorded depot is the old counterpart
            // depot. The check on KaynakTip keeps the mirror row itself from doing this.
            if (m_lngKDID > 0)
            {
                if (m_lngKarsiDepoID == 0 || !KarsiHareket)
                {
                    if (ReturnCode.Success && m_strKaynakTip != "KarsiHareket")
                        ReturnCode = StokEkstra.DurumKaydet(scn, trn, this.m_lngSID, this.m_lngKDID, this.m_dtmTrh, this.m_dblCikis * -1, this.m_dblGiris * -1, this.m_blnBayat);
                }
            }

            //Cari Hareketi Kaydet
            if (ReturnCode.Success)
            {
                fenvaNix.CariHareket CariHrk;

                // Any CariHareket linked through KaynakTip 'StokHareket' and this ID is removed
                // first, so a save never leaves a stale one. A new one is made only for a CariID
                // above zero, a Tutar above zero and CariEntegrasyon true, which the mirror save
                // never passes.
                CariHrk = new fenvaNix.CariHareket();
                CariHrk.Load(scn, trn, "KaynakTip='StokHareket' and KaynakID=" + m_lngID.ToString());
                if (CariHrk.ID > 0)
                    ReturnCode = CariHrk.Delete(scn, trn);
                if (m_lngCariID > 0 && m_dblTutar > 0 && CariEntegrasyon && ReturnCode.Success)
                {
                    CariHrk = new fenvaNix.CariHareket();
                    CariHrk.Tarih = m_dtmTarih;
                    try
                    {
                        CariHrk.IslemTipi = (fenvaNix.CariHareket.CariIslemTipi)this.m_objIslemTipi;
                    }
                    catch
                    {
                        CariHrk.IslemTipi = fenvaNix.CariHareket.CariIslemTipi.Diger;
                    }
                    CariHrk.CariID = m_lngCariID;
                    // A stock entry is posted as "Alacak" and a stock exit as "Borc"; validation
                    // has already limited GC to these two values.
                    if (m_strGC == "Giris")
                    {
                        CariHrk.BA = "Alacak";
                    }
                    if (m_strGC == "Cikis")
                    {
                        CariHrk.BA = "Borc";
                    }
                    CariHrk.ParaBirimi = m_strParaBirimi;
                    CariHrk.Kur = m_dblKur;
                    // The CariHareket gets DTutar together with ParaBirimi and Kur, not the
                    // Kur-multiplied Tutar.
                    CariHrk.DTutar = m_dblDTutar;
                    CariHrk.KaynakTip = "StokHareket";
                    CariHrk.KaynakID = m_lngID;
                    CariHrk.VadeTarihi = m_dtmVadeTarihi;
                    CariHrk.MakbuzSNo = m_strEvrakSNo;
                    CariHrk.MakbuzTarih = m_dtmEvrakTarih;
                    CariHrk.IrsaliyeID = m_lngIrsaliyeID;
                    CariHrk.FaturaID = m_lngFaturaID;
                    CariHrk.TSEGID = m_lngTSEGID;
                    CariHrk.Aciklama = m_strAciklama;
                    CariHrk.MasrafMerkeziID = m_lngMasrafMerkeziID;
                    CariHrk.MasrafID = m_lngMasrafID;
                    CariHrk.MasrafGun = m_intMasrafGun;
                    CariHrk.KIOSKID = m_lngKIOSKID;
                    CariHrk.POSID = m_lngPOSID;
                    CariHrk.GuzergahID = m_lngGuzergahID;
                    CariHrk.IslemID = m_lngIslemID;
                    CariHrk.IslemKNo = m_intIslemKNo;
                    ReturnCode = CariHrk.Save(scn, trn);
                }
            }
            // Stops before the mirror step if a stock posting or the CariHareket work failed; this
            // method does not roll back what it has already written.
            if (!ReturnCode.Success)
            {
                cmd.Dispose();
                return (ReturnCode);
            }

            //Karşı Hareketi Kaydet
            if (m_blnKarsiHareket)
            {
                long KHID;
                fenvaNix.CariHareket LastCH;

                // Only the primary row rebuilds its mirror. The old mirror row is deleted by plain
                // SQL rather than through Delete, because its stock posting was already taken back
                // above; its linked CariHareket is looked up by the mirror's ID and deleted
                // separately.
                KHID = 0;
                LastCH = null;
                LID = null;
                // ExecuteScalar returns null when no mirror exists, leaving KHID at 0 so no mirror
                // CariHareket is looked up.
                cmd.CommandText = "select ID from StokHareket where KaynakTip='KarsiHareket' and KaynakID=" + m_lngID.ToString() + ";";
                try
                {
                    LID = cmd.ExecuteScalar();
                }
                catch (System.Data.SqlClient.SqlException se)
                {
                    cmd.Dispose();
                    return (new priraTia.ResultInfo(false, "KarsiHareket", se));
                }
                if (LID != null && LID != DBNull.Value)
                {
                    KHID = Convert.ToInt64(LID);
                }
                cmd.CommandText = "delete from StokHareket where KaynakTip='KarsiHareket' and KaynakID=" + m_lngID.ToString() + ";";
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException se)
                {
                    cmd.Dispose();
                    return (new priraTia.ResultInfo(false, "KarsiHareket", se));
                }
                if (ReturnCode.Success && KHID > 0)
                {
                    LastCH = new fenvaNix.CariHareket();
                    LastCH.Load(scn, trn, "KaynakTip='StokHareket' and KaynakID=" + KHID.ToString());
                    if (LastCH.ID > 0)
                        ReturnCode = LastCH.Delete(scn, trn);
                }
                // A new mirror is written only for a non-zero KarsiDepoID and when the caller
                // allows it; with KarsiHareket false, any previous mirror has been deleted and not
                // replaced.
                if (m_lngKarsiDepoID != 0 && (m_strGC == "Giris" || m_strGC == "Cikis") && m_blnKarsiHareket && KarsiHareket == true)
                {
                    long TLID;
                    long TDepoID;
                    long TKarsiDepoID;
                    long TDID;
                    long TKDID;
                    long TKaynakID;
                    string TKaynakTip;
                    double TGiris;
                    double TCikis;
                    string TGC;

                    // The mirror is produced by reusing this object. ID 0 forces an insert, depots
                    // and recorded depots trade places, recorded Giris and Cikis swap, GC flips
                    // once (a "Cikis" of 5 from depot 1 to depot 2 becomes a "Giris" of 5 in depot
                    // 2), and KaynakTip "KarsiHareket" with KaynakID pointing back marks it. Every
                    // value is restored after the nested Save, whose new ID is discarded.
                    TLID = this.m_lngID;
                    TDepoID = this.m_lngDepoID;
                    TKarsiDepoID = this.m_lngKarsiDepoID;
                    TDID = this.m_lngDID;
                    TKDID = this.m_lngKDID;
                    TKaynakID = this.m_lngKaynakID;
                    TKaynakTip = this.m_strKaynakTip;
                    TGiris = this.m_dblGiris;
                    TCikis = this.m_dblCikis;
                    TGC = this.m_strGC;

                    m_lngID = 0;
                    m_lngDepoID = TKarsiDepoID;
                    m_lngKarsiDepoID = TDepoID;
                    this.m_lngDID = TKDID;
                    this.m_lngKDID = TDID;
                    this.m_dblGiris = TCikis;
                    this.m_dblCikis = TGiris;
                    if (m_strGC == TGC && m_strGC == "Giris")
                        m_strGC = "Cikis";
                    if (m_strGC == TGC && m_strGC == "Cikis")
                        m_strGC = "Giris";
                    m_strKaynakTip = "KarsiHareket";
                    m_lngKaynakID = TLID;
                    // False stops the nested Save from recursing again and from refreshing the
                    // recorded state, which is restored from the locals instead.
                    m_blnKarsiHareket = false;
                    priraTia.ResultInfo RC;
                    RC = Save(scn, trn, false, false);
                    m_lngID = TLID;
                    m_lngDepoID = TDepoID;
                    m_lngKarsiDepoID = TKarsiDepoID;
                    this.m_lngDID = TDID;
                    this.m_lngKDID = TKDID;
                    this.m_dblGiris = TGiris;
                    this.m_dblCikis = TCikis;
                    if (m_strGC != TGC && m_strGC == "Giris")
                        m_strGC = "Cikis";
                    if (m_strGC != TGC && m_strGC == "Cikis")
                        m_strGC = "Giris";
                    m_strKaynakTip = TKaynakTip;
                    m_lngKaynakID = TKaynakID;
                    m_blnKarsiHareket = true;
                    // The nested result is checked only after the original fields are restored, so
                    // the object is back in its own state even on failure.
                    if (!RC.Success)
                    {
                        cmd.Dispose();
                        return (RC);
                    }
                }
            }
            cmd.Dispose();

            // Unless this row is itself a GHK_ row, the matching daily GHK_ row for the same
            // depot, stock and date has its quantity corrected when the NesneIslem date is on or
            // after this movement's date. The recorded exit is added back and entry taken off,
            // then the current exit is taken off or entry added: 100 with an old Cikis of 5
            // changed to 8 becomes 97. A result of zero or less deletes that row.
            if (!m_strKaynakTip.StartsWith("GHK_") && ReturnCode.Success)
            {
                string TKaynakTip;
                // The recorded BayatStok, not the current one, picks which of the two GHK_
                // KaynakTip values is corrected.
                if (m_blnBayat) { TKaynakTip = "GHK_HBC_Satis"; } else { TKaynakTip = "GHK_HTC_Satis"; }
                priraTia.NesneIslem NI = new priraTia.NesneIslem(scn, trn, "SH." + ((int)StokIslemTipi.Satis).ToString(), this.m_lngStokID, this.m_lngDepoID, this.m_lngCariID, TKaynakTip, this.m_strMarka, this.m_strKod1, this.m_strKod2, this.m_strKod3, this.m_strKod4);
                if (m_dtmTarih.Date <= NI.Tarih.Date)
                {
                    StokHareket SH = new StokHareket();
                    string Wh;
                    Wh = "DepoID=" + m_lngDepoID.ToString();
                    Wh += " and StokID=" + m_lngStokID.ToString();
                    Wh += " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd") + "'";
                    Wh += " and KaynakTip='" + TKaynakTip + "'";
                    SH.Load(scn, trn, Wh);
                    if (SH.ID > 0)
                    {
                        bool kaydet = false;
                        if (m_dblCikis != 0)
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 + m_dblCikis;
                            SH.Miktar2 = SH.Miktar2 + m_dblCikis;
                        }
                        if (m_dblGiris != 0)
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 - m_dblGiris;
                            SH.Miktar2 = SH.Miktar2 - m_dblGiris;
                        }
                        if (m_strGC == "Cikis")
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 - m_dblMiktar2;
                            SH.Miktar2 = SH.Miktar2 - m_dblMiktar2;
                        }
                        if (m_strGC == "Giris")
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 + m_dblMiktar2;
                            SH.Miktar2 = SH.Miktar2 + m_dblMiktar2;
                        }
                        if (kaydet)
                        {
                            if (SH.Miktar1 > 0 && SH.Miktar2 > 0)
                            {
                                ReturnCode = SH.Save(scn, trn);
                            }
                            else
                            {
                                ReturnCode = SH.Delete(scn, trn);
                            }
                        }
                    }
                }
            }

            // Stok işlemi ve Stok Son Hareket Tarih için Nesne güncelleme
            priraTia.NesneIslem NI2;
            string strIslemKod;
            NI2 = null;
            // The code is "SH." plus the numeric IslemTipi, for example "SH.620" for Satis.
            strIslemKod = "SH." + ((int)m_objIslemTipi).ToString();
            // Skipped for mirror rows and rows without a stock. The NesneIslem date is moved only
            // forward, to this movement's date, first for DepoID and then for KarsiDepoID when it
            // is set.
            if (ReturnCode.Success && m_strKaynakTip != "KarsiHareket" && m_lngStokID > 0)
            {
                NI2 = new priraTia.NesneIslem(scn, trn, strIslemKod, m_lngStokID, m_lngDepoID, m_lngCariID, m_strKaynakTip, m_strMarka, m_strKod1, m_strKod2, m_strKod3, m_strKod4);
                if (m_dtmTarih.Date > NI2.Tarih.Date)
                {
                    NI2.Tarih = m_dtmTarih;
                    ReturnCode = NI2.Save(scn, trn);
                }
                if (m_lngKarsiDepoID > 0 && ReturnCode.Success)
                {
                    NI2 = new priraTia.NesneIslem(scn, trn, strIslemKod, m_lngStokID, m_lngKarsiDepoID, m_lngCariID, m_strKaynakTip, m_strMarka, m_strKod1, m_strKod2, m_strKod3, m_strKod4);
                    if (m_dtmTarih.Date > NI2.Tarih.Date)
                    {
                        NI2.Tarih = m_dtmTarih;
                        ReturnCode = NI2.Save(scn, trn);
                    }
                }
            }
            //kaydedilen hareket bir sonraki kayıt ve silmede geri alınacak durum olarak saklanıyor
            if (ReturnCode.Success && m_blnKarsiHareket)
            {
                // FillDummy writes only the side that matches GC, so both sides are cleared first;
                // otherwise a movement changed from "Giris" to "Cikis" would keep its old Giris
                // and have it taken back twice. Only the primary Save refreshes this; the mirror
                // path restores it from locals.
                m_dblGiris = 0;
                m_dblCikis = 0;
                FillDummy(m_blnBayatStok, m_lngStokID, m_lngDepoID, m_lngKarsiDepoID, m_strGC, m_dblMiktar2, m_dtmTarih);
            }
            return (ReturnCode);
        }

        public long InUse(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn)
        {
            // Returns 0 for every call without querying the database.
            return 0;
        }

        /// <summary>
        /// Takes back what the recorded state posted, not what the current fields hold, so an
        /// object created with only an ID and never loaded reverses nothing. Like Save it first
        /// applies the "Havuz" checks unless KilitAtla is on, and it checks the recorded date with
        /// SistemKilitKontrol.
        /// </summary>
        public priraTia.ResultInfo Delete(System.Data.SqlClient.SqlConnection scn, System.Data.SqlClient.SqlTransaction trn)
        {
            if (!m_blnKilitAtla)
            {
                if (m_lngKIOSKID > 0)
                {
                    if (new priraTia.Parametre(scn, trn, "Havuz", "KilitKIOSK").MetinDeger.ToLower() == "evet")
                    {
                        return (new priraTia.ResultInfo(false, "Havuz Kilidi KIOSK", null));
                    }
                }
                if (m_lngIslemID > 0)
                {
                    if (new priraTia.Parametre(scn, trn, "Havuz", "KilitIslem").MetinDeger.ToLower() == "evet")
                    {
                        return (new priraTia.ResultInfo(false, "Havuz Kilidi İşlem", null));
                    }
                }
            }

            if (priraTia.Araclar.SistemKilitKontrol(scn, trn, m_dtmTrh))
            {
                return (new priraTia.ResultInfo(false, "SistemKilit", null));
            }

            long KHID;
            fenvaNix.CariHareket LastCH;
            System.Data.SqlClient.SqlCommand cmd;

            KHID = 0;
            LastCH = null;
            cmd = new System.Data.SqlClient.SqlCommand("delete from StokHareket where ID=" + m_lngID.ToString(), scn, trn);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException se)
            {
                cmd.Dispose();
                return (new priraTia.ResultInfo(false, "DB.SqlDelete", se));
            }
            // The mirror row is found by KaynakID after the primary row is gone, which works
            // because the link is stored on the mirror itself. Its ID is kept so its CariHareket
            // can be removed below.
            if (m_blnKarsiHareket)
            {
                object LID;
                LID = null;
                cmd.CommandText = "select ID from StokHareket where KaynakTip='KarsiHareket' and KaynakID=" + m_lngID.ToString() + ";";
                try
                {
                    LID = cmd.ExecuteScalar();
                }
                catch (System.Data.SqlClient.SqlException se)
                {
                    cmd.Dispose();
                    return (new priraTia.ResultInfo(false, "KarsiHareket", se));
                }
                if (LID != null && LID != DBNull.Value)
                {
                    KHID = Convert.ToInt64(LID);
                }
                cmd.CommandText = "delete from StokHareket where KaynakTip='KarsiHareket' and KaynakID=" + m_lngID.ToString() + ";";
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (System.Data.SqlClient.SqlException se)
                {
                    cmd.Dispose();
                    return (new priraTia.ResultInfo(false, "KarsiHareket", se));
                }
            }
            cmd.Dispose();
            priraTia.ResultInfo ReturnCode;

            //Stok Durumu Bas
            ReturnCode = StokEkstra.DurumKaydet(scn, trn, this.m_lngSID, this.m_lngDID, this.m_dtmTrh, this.m_dblGiris * -1, this.m_dblCikis * -1, this.m_blnBayat);
            // The counterpart depot is reversed only if a mirror row actually existed, with the
            // Giris and Cikis sides swapped as in Save.
            if (ReturnCode.Success && m_lngKDID > 0 && KHID > 0)
                ReturnCode = StokEkstra.DurumKaydet(scn, trn, this.m_lngSID, this.m_lngKDID, this.m_dtmTrh, this.m_dblCikis * -1, this.m_dblGiris * -1, this.m_blnBayat);

            //Cari Hareket Bas
            if (ReturnCode.Success)
            {
                LastCH = new fenvaNix.CariHareket();
                LastCH.Load(scn, trn, "KaynakTip='StokHareket' and KaynakID=" + m_lngID.ToString());
                if (LastCH.ID > 0)
                    ReturnCode = LastCH.Delete(scn, trn);
            }
            // The mirror's CariHareket is keyed by the mirror's ID, not by this row's.
            if (ReturnCode.Success && KHID > 0)
            {
                LastCH = new fenvaNix.CariHareket();
                LastCH.Load(scn, trn, "KaynakTip='StokHareket' and KaynakID=" + KHID.ToString());
                if (LastCH.ID > 0)
                    ReturnCode = LastCH.Delete(scn, trn);
            }

            //Stok Son Hareket Sil
            if (!m_strKaynakTip.StartsWith("GHK_") && ReturnCode.Success)
            {
                string TKaynakTip;
                if (m_blnBayat) { TKaynakTip = "GHK_HBC_Satis"; } else { TKaynakTip = "GHK_HTC_Satis"; }
                priraTia.NesneIslem NI = new priraTia.NesneIslem(scn, trn, "SH." + ((int)StokIslemTipi.Satis).ToString(), this.m_lngStokID, this.m_lngDepoID, this.m_lngCariID, TKaynakTip, this.m_strMarka, this.m_strKod1, this.m_strKod2, this.m_strKod3, this.m_strKod4);
                // Uses the recorded date and only puts back the recorded quantities (exit added,
                // entry taken off), since nothing new is posted on deletion; the GHK_ row is
                // deleted when its quantity reaches zero or less.
                if (m_dtmTrh.Date <= NI.Tarih.Date)
                {
                    StokHareket SH = new StokHareket();
                    string Wh;
                    Wh = "DepoID=" + m_lngDepoID.ToString();
                    Wh += " and StokID=" + m_lngStokID.ToString();
                    Wh += " and Tarih='" + m_dtmTrh.ToString("yyyy-MM-dd") + "'";
                    Wh += " and KaynakTip='" + TKaynakTip + "'";
                    SH.Load(scn, trn, Wh);
                    if (SH.ID > 0)
                    {
                        bool kaydet = false;
                        if (m_dblCikis != 0)
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 + m_dblCikis;
                            SH.Miktar2 = SH.Miktar2 + m_dblCikis;
                        }
                        if (m_dblGiris != 0)
                        {
                            kaydet = true;
                            SH.Miktar1 = SH.Miktar1 - m_dblGiris;
                            SH.Miktar2 = SH.Miktar2 - m_dblGiris;
                        }
                        if (kaydet)
                        {
                            if (SH.Miktar1 > 0 && SH.Miktar2 > 0)
                            {
                                ReturnCode = SH.Save(scn, trn);
                            }
                            else
                            {
                                ReturnCode = SH.Delete(scn, trn);
                            }
                        }
                    }
                }
            }
            return (ReturnCode);
        }
    }
}
