/*
 * Static helpers for the stock module. They load the stock cards planned for a warehouse, pick the
 * price that applies from a price list by date, term and customer, and compute weighted average
 * and cost prices. They also reshape stored price periods, push changed shipment prices into
 * movements and waybill lines, keep running stock totals per depot and day, and sum document
 * totals. Every database call runs on the connection and transaction the caller passes in, and
 * most filters are built as SQL text, with SqlMetin doubling quotes in text values. FiyatGetir
 * relies on FiyatNesneGetir, which relies on VadeBul. FiyatDuzenle calls SevkiyatFiyatDuzelt,
 * which in turn uses SevkiyatFiyatUygula and IrsFat_Hesapla.
 */
using System;
using System.Data;
using System.Globalization;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;
using fenvaNix;
using pumaStok;
using pumaMaliyet;

namespace pumaStok
{
    /// <summary>
    /// Has no fields, only static methods and two nested enums, so calls share no in-memory state;
    /// anything that persists between calls lives in the database rows these methods read and
    /// write.
    /// </summary>
    public class StokEkstra
    {
        /// <summary>
        /// KartKod_Getir uses the member names through ToString() as StokKarti column names, so
        /// renaming a member changes which column is queried.
        /// </summary>
        public enum KartKodSahalari
        {
            OzelKod1,
            OzelKod2,
            OzelKod3,
            OzelKod4,
            OzelKod5
        }

        /// <summary>
        /// KodMarka_Getir uses the member names through ToString() as StokHareket column names, so
        /// each member must match a column of that table exactly.
        /// </summary>
        public enum MarkaKodSahalari
        {
            Marka,
            Kod1,
            Kod2,
            Kod3,
            Kod4
        }

        /// <summary>
        /// Returns the stock cards planned in StokIslemPlan for one depot, operation, weekday and
        /// operation number, each card at most once, with its groups, units, barcodes and criteria
        /// loaded. Any error while reading the rows yields an empty list, so the caller cannot tell
        /// a failed query from a plan with no rows.
        /// </summary>
        public static StokKartiList DepoStokListesi(SqlConnection scn, SqlTransaction trn,
        long DepoID, string Islem, DateTime Tarih, int IslemNo, string Kosul, string Siralama)
        {
            StokKartiList sk_liste = new StokKartiList();
            // DayOfWeek counts Sunday as 0, but the plan table numbers days Monday-first from 1 to
            // 7. Sunday maps to 7 and Wednesday to 3; a plan row with IslemGun 0 matches every
            // day.
            int gun_no = 0;
            switch (Tarih.DayOfWeek)
            {
                case DayOfWeek.Monday: gun_no = 1; break;
                case DayOfWeek.Tuesday: gun_no = 2; break;
                case DayOfWeek.Wednesday: gun_no = 3; break;
                case DayOfWeek.Thursday: gun_no = 4; break;
                case DayOfWeek.Friday: gun_no = 5; break;
                case DayOfWeek.Saturday: gun_no = 6; break;
                case DayOfWeek.Sunday: gun_no = 7; break;
            }

            //seçilen depoya göre stok kartlarını getirir
            String sql = "select dbo.StokIslemPlan.*, dbo.StokKarti.* from dbo.StokIslemPlan left outer join dbo.StokKarti ";
            sql += "ON dbo.StokIslemPlan.StokID = dbo.StokKarti.ID";
            // DepoID and IslemNo are numbers, so they are written straight into the text; only the
            // Islem string goes through a parameter, and null is sent as an empty string.
            sql += " where DepoID=" + DepoID.ToString() + " and Islem=@Islem";
            sql += " and (IslemGun=0 or IslemGun=" + gun_no.ToString() + ") and IslemNo=" + IslemNo.ToString();
            // Kosul is an extra SQL condition placed inside parentheses and joined with AND; an
            // empty string adds nothing.
            if (Kosul != "") { sql += " and (" + Kosul + ")"; }
            // With no ordering given, rows come sorted by plan group and then SiraNo, which also
            // decides which duplicate row supplies a card's group below.
            if (Siralama == "") { sql += " order by Gurup,SiraNo"; }
            else { sql += " order by " + Siralama; }

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(sql, scn);
            // SqlClient rejects a command on a connection with a pending local transaction unless
            // the command is enlisted in it, so the adapter's select command gets the caller's
            // transaction.
            da.SelectCommand.Transaction = trn;
            da.SelectCommand.Parameters.AddWithValue("@Islem", Islem ?? "");
            // On failure both the table and the adapter are disposed before the empty list is
            // returned.
            try { da.Fill(dt); }
            catch { dt.Dispose(); da.Dispose(); return sk_liste; }
            da.Dispose();

            foreach (DataRow dr in dt.Rows)
            {
                // The list's string indexer serves as a lookup by Kod, and a row is used only when
                // that lookup gives null. When a stock appears in several plan rows, the first row
                // in sort order wins and later ones are skipped.
                if (sk_liste[dr["Kod"].ToString()] == null)
                {
                    // ID and Kod are cast without a DBNull check, so each joined row must carry
                    // both values; the other columns below are copied only when they are not null.
                    StokKarti sk2 = new StokKarti((long)dr["ID"], (string)dr["Kod"]);
                    if (dr["StokGurupID"] != DBNull.Value) { sk2.StokGurupID = (long)dr["StokGurupID"]; }
                    // Tip is read back as the StokTipi enum, so the stored number must be one of
                    // that enum's values for the card to be meaningful.
                    if (dr["Tip"] != DBNull.Value) { sk2.Tip = (StokTipi)dr["Tip"]; }
                    if (dr["Isim"] != DBNull.Value) { sk2.Isim = (string)dr["Isim"]; }
                    if (dr["Birim"] != DBNull.Value) { sk2.Birim = (string)dr["Birim"]; }
                    if (dr["KDVYuzde"] != DBNull.Value) { sk2.KDVYuzde = (double)dr["KDVYuzde"]; }
                    if (dr["KDVDahil"] != DBNull.Value) { sk2.KDVDahil = (bool)dr["KDVDahil"]; }
                    if (dr["StokAlis"] != DBNull.Value) { sk2.StokAlis = (bool)dr["StokAlis"]; }
                    if (dr["StokSatis"] != DBNull.Value) { sk2.StokSatis = (bool)dr["StokSatis"]; }
                    if (dr["StokRapor"] != DBNull.Value) { sk2.StokRapor = (bool)dr["StokRapor"]; }
                    if (dr["StokSevk"] != DBNull.Value) { sk2.StokSevk = (bool)dr["StokSevk"]; }
                    if (dr["StokSevkAktif"] != DBNull.Value) { sk2.StokSevkAktif = (bool)dr["StokSevkAktif"]; }
                    if (dr["StokSevkIade"] != DBNull.Value) { sk2.StokSevkIade = (bool)dr["StokSevkIade"]; }
                    if (dr["OzelKod1"] != DBNull.Value) { sk2.OzelKod1 = (string)dr["OzelKod1"]; }
                    if (dr["OzelKod2"] != DBNull.Value) { sk2.OzelKod2 = (string)dr["OzelKod2"]; }
                    if (dr["OzelKod3"] != DBNull.Value) { sk2.OzelKod3 = (string)dr["OzelKod3"]; }
                    if (dr["OzelKod4"] != DBNull.Value) { sk2.OzelKod4 = (string)dr["OzelKod4"]; }
                    if (dr["OzelKod5"] != DBNull.Value) { sk2.OzelKod5 = (string)dr["OzelKod5"]; }
                    if (dr["POSIsim"] != DBNull.Value) { sk2.POSIsim = (string)dr["POSIsim"]; }
                    if (dr["POSDepartman"] != DBNull.Value) { sk2.POSDepartman = (int)dr["POSDepartman"]; }
                    if (dr["POSPLU"] != DBNull.Value) { sk2.POSPLU = (long)dr["POSPLU"]; }
                    if (dr["MHKAlis"] != DBNull.Value) { sk2.MHKAlis = (string)dr["MHKAlis"]; }
                    if (dr["MHKSatis"] != DBNull.Value) { sk2.MHKSatis = (string)dr["MHKSatis"]; }
                    if (dr["MHKSatisIade"] != DBNull.Value) { sk2.MHKSatisIade = (string)dr["MHKSatisIade"]; }
                    if (dr["MHKAlisIade"] != DBNull.Value) { sk2.MHKAlisIade = (string)dr["MHKAlisIade"]; }
                    // Gurup comes from the plan row, not from the card, and becomes the card's
                    // IslemGurubu for this operation.
                    if (dr["Gurup"] != DBNull.Value) { sk2.IslemGurubu = (string)dr["Gurup"]; }
                    // Each new card makes four more loads on the same transaction, so the database
                    // work grows with the number of distinct cards returned.
                    sk2.LoadGroups(scn, trn);
                    sk2.LoadUnits(scn, trn);
                    sk2.LoadBarcodes(scn, trn);
                    sk2.LoadCriterias(scn, trn);
                    sk_liste.Add(sk2);
                }
            }
            // The list holds only new StokKarti objects, so the table is not needed after the
            // loop.
            dt.Dispose();
            return sk_liste;
        }

        //fiyat listesindeki tüm liste numaraları için vade bulma
        public static int VadeBul(StokFiyatList FiyatListe, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long StokID, long CariID, DateTime Tarih, bool BayatStok, string ParaBirimi, string StokBirim)
        {
            // Finds the longest term, in days, among the price entries that are valid on Tarih,
            // match every key field and do not exceed the requested term. If entries have terms 0,
            // 30 and 60 and VadeGun is 45, the result is 30. The result is 0 when nothing matches.
            int vade = 0;
            // A zero or negative requested term means payment on the spot, so the term-0 price is
            // used without scanning the list.
            if (VadeGun <= 0) { return 0; }
            foreach (StokFiyat SF in FiyatListe)
            {
                // The validity range is checked on date parts only and includes both ends, so an
                // entry ending on Tarih's day still counts.
                if (Tarih.Date >= SF.Baslangic.Date)
                {
                    if (Tarih.Date <= SF.Bitis.Date)
                    {
                        // CariID must match exactly, so FiyatNesneGetir passes 0 here to find the
                        // term among the general entries that are not tied to a customer.
                        if ((SF.IslemTipi == IslemTipi) && (SF.ListeNo == ListeNo) && (SF.VadeGun <= VadeGun) && (SF.CariID == CariID) && (SF.StokID == StokID) && (SF.BayatStok == BayatStok) && (SF.ParaBirimi == ParaBirimi) && (SF.StokBirim == StokBirim))
                        {
                            if (SF.VadeGun > vade)
                            {
                                vade = SF.VadeGun;
                            }
                        }
                    }
                }
            }
            return vade;
        }
        
        //CarikartPlus ile CariKart Varlıklarının kalkması nedeniyle aşağıdaki dönüşüme alındı
        public static bool KDVDahil(fenvaNix.CariKart cari, StokKarti stok, bool Varsayilan)
        {
            // The customer's setting decides first: Dahil gives true and Haric gives false
            // whatever the stock card says. Yok defers to the stock card, and any other setting
            // returns Varsayilan.
            if ((cari == null) && (stok == null)) { return Varsayilan; }
            // With no customer given, the stock card's own VAT-inclusive flag decides.
            if (cari == null) { return stok.KDVDahil; }
            switch (cari.KDVSekli)
            {
                case CariKart.CariKDVSekli.Yok:
                    // When the customer leaves it open and there is no stock card, the caller's
                    // default is used.
                    if (stok == null) { return Varsayilan; }
                    return stok.KDVDahil;
                case CariKart.CariKDVSekli.Dahil:
                    return true;
                case CariKart.CariKDVSekli.Haric:
                    return false;
                default:
                    return Varsayilan;
            }
        }

        /// <summary>
        /// Returns the VAT rate for a customer and stock pair: a customer marked Muaf gets 0,
        /// otherwise the stock card's rate applies. It returns 0 when no stock card is given.
        /// </summary>
        public static double KDVYuzde(fenvaNix.CariKart cari, StokKarti stok)
        {
            if ((cari == null) && (stok == null)) { return 0; }
            if (cari == null) { return stok.KDVYuzde; }
            if (cari.KDVSekli == CariKart.CariKDVSekli.Muaf) { return 0; }
            if (stok == null) { return 0; }
            return stok.KDVYuzde;
        }

        #region Fiyat Getirme Fonksiyonları

        //zaman dilimi ile birlikte fiyatın belirlenmesi
        public static StokFiyat FiyatNesneGetir(StokFiyatList FiyatListe, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long StokID, long CariID, DateTime Tarih, bool BayatStok, string ParaBirimi, string StokBirim)
        {
            // Picks the price entry for a sale or purchase in two passes. The first pass looks at
            // entries tied to this customer and the second at general entries with CariID 0. Each
            // pass fixes the term with VadeBul and, among the entries valid on Tarih, keeps the
            // one with the latest start date. If both passes find nothing, a new, unsaved
            // StokFiyat is built from the request, with Tarih as both start and end.
            StokFiyat SF = null;
            int vade = 0;
            // The 1900 sentinel takes part in a strict greater-than test, so an entry starting on
            // or before that day is never picked.
            DateTime sonBaslangic = new DateTime(1900, 1, 1, 0, 0, 0);

            // A CariID of zero or less skips the customer pass and goes straight to the general
            // price.
            if (CariID > 0)    //hem vade hem de zaman dilimi uygun olan fiyat listesi elemanı bulunmaya çalışılıyor
            {
                #region Cariye göre vadeli fiyat taraması
                // The term is fixed first and then only entries with exactly that term are
                // compared. If the customer has entries with terms 0 and 30 and VadeGun is 45,
                // only the term-30 entries are kept.
                vade = VadeBul(FiyatListe, IslemTipi, ListeNo, VadeGun, StokID, CariID, Tarih, BayatStok, ParaBirimi, StokBirim);
                //bulunan vade üzerinden referanslı tarama         
                sonBaslangic = new DateTime(1900, 1, 1, 0, 0, 0);
                foreach (StokFiyat SF2 in FiyatListe)
                {
                    if ((SF2.IslemTipi == IslemTipi) && (SF2.ListeNo == ListeNo) && (SF2.VadeGun == vade)
                        && (SF2.CariID == CariID) && (SF2.StokID == StokID) && (SF2.BayatStok == BayatStok)
                        && (SF2.ParaBirimi == ParaBirimi) && (SF2.StokBirim == StokBirim))
                    {
                        if (Tarih.Date >= SF2.Baslangic.Date)
                        {
                            if (Tarih.Date <= SF2.Bitis.Date)
                            {
                                // The latest start wins among overlapping valid periods. If one
                                // entry starts on day 1 and another on day 20 and both cover day
                                // 25, the day-20 entry is used. The strict comparison keeps the
                                // earlier one in list order when start dates tie.
                                if (SF2.Baslangic.Date > sonBaslangic.Date)
                                {
                                    sonBaslangic = SF2.Baslangic.Date;
                                    SF = SF2;
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // The general pass also runs when the customer has entries but none of them is valid
            // on Tarih with the chosen term.
            if (SF == null)     //stok+tip tabanlı arama yapılıyor
            {
                #region Genel vadeli fiyat taraması
                // The term is worked out again from general entries only, so it can differ from
                // the customer's term.
                vade = VadeBul(FiyatListe, IslemTipi, ListeNo, VadeGun, StokID, 0, Tarih, BayatStok, ParaBirimi, StokBirim);
                //bulunan vade üzerinden referanslı tarama
                sonBaslangic = new DateTime(1900, 1, 1, 0, 0, 0);
                foreach (StokFiyat SF2 in FiyatListe)
                {
                    if ((SF2.IslemTipi == IslemTipi) && (SF2.ListeNo == ListeNo) && (SF2.VadeGun == vade) && (SF2.CariID == 0) && (SF2.StokID == StokID) && (SF2.BayatStok == BayatStok) && (SF2.ParaBirimi == ParaBirimi) && (SF2.StokBirim == StokBirim))
                    {
                        if (Tarih.Date >= SF2.Baslangic.Date)
                        {
                            if (Tarih.Date <= SF2.Bitis.Date)
                            {
                                if (SF2.Baslangic.Date > sonBaslangic.Date)
                                {
                                    sonBaslangic = SF2.Baslangic.Date;
                                    SF = SF2;
                                }
                            }
                        }
                    }
                }
                #endregion
            }

            // The new entry uses the requested term VadeGun rather than the term VadeBul found,
            // and it is not saved to the database here.
            if (SF == null)  //yeni fiyat nesnesi oluşturuluyor
            {
                SF = new StokFiyat(IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, Tarih, Tarih, ParaBirimi);
            }
            return SF;
        }
        //fiyát sonucunu döndürür
        public static double FiyatGetir(StokFiyatList FiyatListe, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long StokID, long CariID, DateTime Tarih, bool BayatStok, string ParaBirimi, string StokBirim)
        {
            // Returns the net unit price of the chosen entry. The fixed discount comes off first
            // and the percentage is then taken from what is left. With Fiyat 100, IskontoTutar 10
            // and IskontoYuzde 5, the price goes 100 → 90 → 85.5.
            StokFiyat SF = FiyatNesneGetir(FiyatListe, IslemTipi, ListeNo, VadeGun, StokID, CariID, Tarih, BayatStok, ParaBirimi, StokBirim);
            if (SF == null) { return 0; }

            double fyt = SF.Fiyat;
            if (SF.IskontoTutar != 0) { fyt = fyt - SF.IskontoTutar; }
            // The percentage applies after the fixed discount, so swapping these two lines changes
            // the result: 100 less 5% is 95, and less 10 gives 85 instead of 85.5.
            if (SF.IskontoYuzde != 0) { fyt = fyt - (fyt * SF.IskontoYuzde / 100); }
            return fyt;
        }

        //sevkiyat için 0 liste ve satış fiyatı getirme
        public static double FiyatGetir(StokFiyatList FiyatListe, long StokID, long CariID, DateTime Tarih, bool BayatStok, string StokBirim)
        {
            // The shipment price is looked up as type Sevkiyat with price list 0, term 0 and
            // currency "TL"; only stock, customer, date, stale-stock flag and unit vary.
            StokFiyat SF = FiyatNesneGetir(FiyatListe, StokHareket.StokIslemTipi.Sevkiyat, 0, 0, StokID, CariID, Tarih, BayatStok, "TL", StokBirim);
            if (SF == null) { return 0; }

            double fyt = SF.Fiyat;
            if (SF.IskontoTutar != 0) { fyt = fyt - SF.IskontoTutar; }
            if (SF.IskontoYuzde != 0) { fyt = fyt - (fyt * SF.IskontoYuzde / 100); }
            return fyt;
        }
        public static double FiyatGetir(StokFiyatList FiyatListe, long StokID, long CariID, DateTime Tarih, string StokBirim)
        {
            // Same as the overload above but fixed to fresh stock, with BayatStok false.
            StokFiyat SF = FiyatNesneGetir(FiyatListe, StokHareket.StokIslemTipi.Sevkiyat, 0, 0, StokID, CariID, Tarih, false, "TL", StokBirim);
            if (SF == null) { return 0; }

            double fyt = SF.Fiyat;
            if (SF.IskontoTutar != 0) { fyt = fyt - SF.IskontoTutar; }
            if (SF.IskontoYuzde != 0) { fyt = fyt - (fyt * SF.IskontoYuzde / 100); }
            return fyt;
        }

        //son fiyatın belirlenmesi
        public static double SonFiyatGetir(StokSonFiyatList FiyatListe, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long StokID, long CariID, DateTime Tarih, bool BayatStok, string ParaBirimi, string StokBirim)
        {
            // Looks up the single last-price record by its composite indexer. The term must match
            // exactly, with no fallback to a shorter term as in FiyatNesneGetir. The same
            // net-price formula as FiyatGetir then applies.
            StokSonFiyat SF = FiyatListe[IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, ParaBirimi];
            if (SF == null) { return 0; }
            // A last price only counts from its own date onward, so a query for an earlier day
            // gets 0 and not a price that did not yet apply.
            if (Tarih.Date < SF.Tarih.Date) { return 0; }

            double fyt = SF.Fiyat;
            if (SF.IskontoTutar != 0) { fyt = fyt - SF.IskontoTutar; }
            if (SF.IskontoYuzde != 0) { fyt = fyt - (fyt * SF.IskontoYuzde / 100); }
            return fyt;
        }

        #endregion

        #region Ortalama Fiyat Hesaplama

        /// <summary>
        /// Computes a running average unit price, VAT included, from movements held in memory, for
        /// one stock in one depot or, with DepoID 0, in all depots. Outgoing lines add to the
        /// amount and the quantity and incoming lines subtract from both. The result is their
        /// ratio, or 0 when the net quantity is not positive.
        /// </summary>
        public static double OrtalamaFiyatHesapla(StokHareketList SHList, long DepoID, long StokID)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)
            double toplamMiktar = 0;
            double ortalamaFiyat = 0;
            double tutar = 0;
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                // DepoID 0 matches every depot, so the same loop serves both a single-depot and a
                // company-wide average.
                if ((SH.DepoID == DepoID) || (DepoID == 0))
                {
                    if (SH.StokID == StokID)   //ilgili stok okunuyor
                    {
                        // Unit price is the list price less the line's discount spread over the
                        // quantity the price is expressed in: Miktar2 when priced in the second
                        // unit, otherwise Miktar1. Fiyat 10 with IskontoTutar 20 over Miktar1 4
                        // gives 5.
                        double unitFiy = 0;
                        if (SH.HesapBirim2)
                        {
                            unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                        }
                        else
                        {
                            unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                        }
                        // Prices stored without VAT are raised so all lines are averaged
                        // VAT-included; 5 at 18% becomes 5.9.
                        if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                        // GC is compared to the exact strings "Cikis" and "Giris", so any other
                        // value, or a different letter case, leaves the line out of both totals.
                        if (SH.GC == "Cikis")
                        {
                            // With one unit, or when priced in the second unit, the amount is
                            // Miktar2 times the net unit price. Otherwise Fiyat is turned into a
                            // second-unit price through Miktar1/Miktar2, so the amount equals
                            // Fiyat times Miktar1 with no discount or VAT applied; Miktar1 12,
                            // Miktar2 1 and Fiyat 2 give 24.
                            if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                            { tutar = tutar + (SH.Miktar2 * unitFiy); }
                            else
                            { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                            // Quantities are always counted in the second unit, so the average is
                            // a price per Miktar2 unit.
                            toplamMiktar = toplamMiktar + SH.Miktar2;
                        }
                        if (SH.GC == "Giris")
                        {
                            if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                            { tutar = tutar - (SH.Miktar2 * unitFiy); }
                            else
                            { tutar = tutar - (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                            toplamMiktar = toplamMiktar - SH.Miktar2;
                        }
                    }
                }
            }
            // Without this check a zero net quantity would divide by zero, and a negative one
            // would give a price with a flipped sign.
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }
            return ortalamaFiyat;
        }

        //ortalama miktar hesabının yapıldığı kısımdır
        public static double OrtalamaFiyatHesapla(SqlConnection scn, SqlTransaction trn, long StokID, string GC, DateTime Baslangic, DateTime Bitis)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)

            double toplamMiktar = 0;
            // Averages stored movements of one stock and direction over a date range. Every
            // matching row adds to both totals, with no subtraction, so the result is a plain
            // quantity-weighted average price, VAT included.
            double ortalamaFiyat = 0;
            double tutar = 0;

            // Only rows with a positive price and non-zero quantities in both units are loaded,
            // which keeps the per-row divisions by Miktar1 and Miktar2 below from hitting zero.
            string sql = "StokID=" + StokID.ToString() + " and GC='" + SqlMetin(GC) + "' and Fiyat>0 and Miktar1<>0 and Miktar2<>0";
            if (GC == "Giris") { sql += " and IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString(); }
            // These two appends open and close one parenthesised OR of sales and sales returns, so
            // they must stay together. A GC other than "Giris" or "Cikis" adds no type filter at
            // all.
            if (GC == "Cikis") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString(); }
            if (GC == "Cikis") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.SatisIade).ToString() + ")"; }
            // Both ends are written as yyyy-MM-dd strings and between includes both of them.
            sql += " and (Tarih between '" + Baslangic.ToString("yyyy-MM-dd") + "' and '" + Bitis.ToString("yyyy-MM-dd") + "')";
            StokHareketList SHList = new StokHareketList();
            // Row order does not matter here because every row is summed.
            SHList.Load(scn, trn, sql, "");

            // Unit price, VAT handling and the two unit branches follow the in-memory overload
            // above, except that every row adds.
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                double unitFiy = 0;
                if (SH.HesapBirim2)
                {
                    unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                }
                else
                {
                    unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                }
                if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                { tutar = tutar + (SH.Miktar2 * unitFiy); }
                else
                { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                toplamMiktar = toplamMiktar + SH.Miktar2;
            }
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }
            return ortalamaFiyat;
        }

        //update version for taking into account of quantity weighted average
        public static double OrtalamaFiyatHesapla(SqlConnection scn, SqlTransaction trn, long StokID, string GC, double Miktar)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)

            double toplamMiktar = 0;
            // Averages the most recent movements until their second-unit quantity reaches Miktar,
            // newest first. For "Giris", purchases and sales both count; for "Cikis", sales and
            // sales returns count.
            double ortalamaFiyat = 0;
            double tutar = 0;

            string sql = "StokID=" + StokID.ToString() + " and GC='" + SqlMetin(GC) + "' and Fiyat>0 and Miktar1<>0 and Miktar2<>0";
            // This "Giris" filter takes purchases or sales, while the date-range overload above
            // takes purchases only; the two overloads can give different averages for the same
            // stock.
            if (GC == "Giris") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString(); }
            if (GC == "Giris") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString() + ")"; }
            if (GC == "Cikis") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString(); }
            if (GC == "Cikis") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.SatisIade).ToString() + ")"; }
            StokHareketList SHList = new StokHareketList();
            // Newest-first order makes the quantity limit pick the latest movements.
            SHList.Load(scn, trn, sql, "Tarih desc");

            //ilk adımda miktar ve fiyatların toplamları alınıyor
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                // The test runs before each row is added, so the row that crosses the limit is
                // taken whole. With Miktar 10 and rows of 6, 6 and 6, the first two are used for a
                // total of 12. A Miktar of 0 or less takes no rows and gives 0.
                if (toplamMiktar < Miktar)
                {
                    double unitFiy = 0;
                    if (SH.HesapBirim2)
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                    }
                    else
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                    }
                    if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                    if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                    { tutar = tutar + (SH.Miktar2 * unitFiy); }
                    else
                    { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                    toplamMiktar = toplamMiktar + SH.Miktar2;
                }
            }
            // The divisor is the quantity actually summed, which can be larger than Miktar.
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }

            return ortalamaFiyat;
        }

        //update version for taking into account of quantity weighted average at a specified date
        public static double OrtalamaFiyatHesapla(SqlConnection scn, SqlTransaction trn, long StokID, string GC, double Miktar, DateTime Tarih)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)

            double toplamMiktar = 0;
            // Same quantity-limited average as above, but only movements dated on or before Tarih
            // are considered.
            double ortalamaFiyat = 0;
            double tutar = 0;

            // The bound is "earlier than the next day" so rows with any time of day on Tarih are
            // still included.
            string sql = "StokID=" + StokID.ToString() + " and GC='" + SqlMetin(GC) + "' and Fiyat>0 and Miktar1<>0 and Miktar2<>0" + " and Tarih<'" + Tarih.AddDays(1).ToString("yyyy-MM-dd") + "'";
            if (GC == "Giris") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString(); }
            if (GC == "Giris") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString() + ")"; }
            if (GC == "Cikis") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString(); }
            if (GC == "Cikis") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.SatisIade).ToString() + ")"; }
            StokHareketList SHList = new StokHareketList();
            SHList.Load(scn, trn, sql, "Tarih desc");

            //ilk adımda miktar ve fiyatların toplamları alınıyor
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                // The loop keeps going after the limit is reached but adds nothing more, so the
                // limit works like a break.
                if (toplamMiktar < Miktar)
                {
                    double unitFiy = 0;
                    if (SH.HesapBirim2)
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                    }
                    else
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                    }
                    if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                    if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                    { tutar = tutar + (SH.Miktar2 * unitFiy); }
                    else
                    { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                    toplamMiktar = toplamMiktar + SH.Miktar2;
                }
            }
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }

            return ortalamaFiyat;
        }
        /// <summary>
        /// Averages the newest KalemSayi movement rows instead of a quantity. The rows are still
        /// weighted by their Miktar2, so larger lines count more.
        /// </summary>
        public static double OrtalamaFiyatHesaplaKalem(SqlConnection scn, SqlTransaction trn, long StokID, string GC, int KalemSayi)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)

            double toplamMiktar = 0;
            double ortalamaFiyat = 0;
            double tutar = 0;
            // kalemno starts at 1 and is compared with <=, so KalemSayi 3 takes rows 1, 2 and 3,
            // and KalemSayi 0 or less takes none and returns 0.
            int kalemno = 1;

            string sql = "StokID=" + StokID.ToString() + " and GC='" + SqlMetin(GC) + "' and Fiyat>0 and Miktar1<>0 and Miktar2<>0";
            if (GC == "Giris") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString(); }
            if (GC == "Giris") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString() + ")"; }
            if (GC == "Cikis") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString(); }
            if (GC == "Cikis") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.SatisIade).ToString() + ")"; }
            StokHareketList SHList = new StokHareketList();
            SHList.Load(scn, trn, sql, "Tarih desc");

            //ilk adımda miktar ve fiyatların toplamları alınıyor
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                // The count goes up only for rows actually used, and every loaded row passes the
                // filters, so exactly the first KalemSayi rows by date are taken.
                if (kalemno <= KalemSayi)
                {
                    kalemno++;
                    double unitFiy = 0;
                    if (SH.HesapBirim2)
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                    }
                    else
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                    }
                    if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                    if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                    { tutar = tutar + (SH.Miktar2 * unitFiy); }
                    else
                    { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                    toplamMiktar = toplamMiktar + SH.Miktar2;
                }
            }
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }

            return ortalamaFiyat;
        }
        /// <summary>
        /// Same count-limited average, limited to movements dated on or before Bitis.
        /// </summary>
        public static double OrtalamaFiyatHesaplaKalem(SqlConnection scn, SqlTransaction trn, long StokID, string GC, int KalemSayi, DateTime Bitis)
        {
            //Ord_i = Toplam Hareket Tutarı_i /  Toplam Miktar_i
            //Ord_i+1 = (Toplam Hareket TUtarı_i + Hareket Tutarı_i+1)/(Toplam Miktar_i + Miktar_i+1)

            double toplamMiktar = 0;
            double ortalamaFiyat = 0;
            double tutar = 0;
            int kalemno = 1;

            // The "earlier than Bitis plus one day" bound keeps every time of day on Bitis.
            string sql = "StokID=" + StokID.ToString() + " and GC='" + SqlMetin(GC) + "' and Fiyat>0 and Miktar1<>0 and Miktar2<>0 and Tarih<'" + Bitis.AddDays(1).ToString("yyyy-MM-dd") + "'";
            if (GC == "Giris") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString(); }
            if (GC == "Giris") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString() + ")"; }
            if (GC == "Cikis") { sql += " and (IslemTipi=" + ((int)StokHareket.StokIslemTipi.Satis).ToString(); }
            if (GC == "Cikis") { sql += " or IslemTipi=" + ((int)StokHareket.StokIslemTipi.SatisIade).ToString() + ")"; }
            StokHareketList SHList = new StokHareketList();
            SHList.Load(scn, trn, sql, "Tarih desc");

            //ilk adımda miktar ve fiyatların toplamları alınıyor
            foreach (StokHareket SH in SHList)  //tüm döküman kalemleri tarandırılıyor
            {
                if (kalemno <= KalemSayi)
                {
                    kalemno++;
                    double unitFiy = 0;
                    if (SH.HesapBirim2)
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar2);
                    }
                    else
                    {
                        unitFiy = SH.Fiyat - (SH.IskontoTutar / SH.Miktar1);
                    }
                    if (SH.KDVDahil == false) { unitFiy = unitFiy + unitFiy * SH.KDVYuzde / 100; }
                    if ((SH.Birim1 == SH.Birim2) || (SH.HesapBirim2))
                    { tutar = tutar + (SH.Miktar2 * unitFiy); }
                    else
                    { tutar = tutar + (SH.Miktar2 * (SH.Fiyat * (SH.Miktar1 / SH.Miktar2))); }
                    toplamMiktar = toplamMiktar + SH.Miktar2;
                }
            }
            if (toplamMiktar > 0) { ortalamaFiyat = tutar / toplamMiktar; }

            return ortalamaFiyat;
        }

        #endregion

        #region Fiyat Düzeltme

        //fiyat düzeltme
        public static ResultInfo FiyatDuzenle(SqlConnection scn, SqlTransaction trn, StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long StokID, long CariID, bool BayatStok, string ParaBirimi, string StokBirim, DateTime Baslangic, DateTime Bitis, StokFiyat Fiyat)
        {
            // Writes price Fiyat for one key over [Baslangic, Bitis] and reshapes the stored
            // periods of that key so none overlaps the new one. It then refreshes the last-price
            // record, and for shipment types it pushes the new price into existing shipment
            // movements. Each step runs only while result is successful; the first failure skips
            // the rest and is returned, and earlier writes stay in the caller's transaction
            // because nothing is rolled back here.
            if (Araclar.SistemKilitKontrol(scn, trn, Baslangic)) { return new ResultInfo(false, "SistemKilit", null); }
            ResultInfo result = new ResultInfo(true, "", null);

            string sql = "";
            // This key filter is reused by every query below and by the last-price lookup; only
            // the BayatStok flag differs between the branches.
            if (BayatStok)
            {
                sql = "IslemTipi=" + ((int)IslemTipi).ToString() + " and ListeNo=" + ListeNo.ToString() + " and VadeGun=" + VadeGun.ToString() + " and CariID=" + CariID.ToString() + " and StokID=" + StokID.ToString() + " and StokBirim='" + SqlMetin(StokBirim.ToString()) + "' and ParaBirimi='" + SqlMetin(ParaBirimi.ToString()) + "' and BayatStok=1";
            }
            else
            {
                sql = "IslemTipi=" + ((int)IslemTipi).ToString() + " and ListeNo=" + ListeNo.ToString() + " and VadeGun=" + VadeGun.ToString() + " and CariID=" + CariID.ToString() + " and StokID=" + StokID.ToString() + " and StokBirim='" + SqlMetin(StokBirim.ToString()) + "' and ParaBirimi='" + SqlMetin(ParaBirimi.ToString()) + "' and BayatStok=0";
            }
            //kesen fiyat nesneleri görülüyor
            StokFiyatList SFlist = new StokFiyatList();
            // First come the periods that span the new range on both sides. An existing days 1–30
            // against a new 10–20 is split into days 1–9 and 21–30. The spanning pass has to run
            // first: the two halves it leaves end before Baslangic and start after Bitis, so none
            // of the later queries picks them up.
            SFlist.Load(scn, trn, sql + " and Baslangic<'" + Baslangic.ToString("yyyy-MM-dd") + "' and Bitis>'" + Bitis.ToString("yyyy-MM-dd") + "'", "");
            foreach (StokFiyat SF in SFlist)    //kesen nesnelerin kısaltma işlemi yapılıyor
            {
                if (result.Success)
                {
                    result = SF.Delete(scn, trn);
                }
                if (result.Success)
                {
                    // The upper half is a new record from the day after Bitis to the old end, and
                    // it copies price, limits and discounts.
                    StokFiyat SF2 = new StokFiyat(scn, trn, SF.IslemTipi, SF.ListeNo, SF.VadeGun, SF.CariID, SF.StokID, SF.BayatStok, SF.StokBirim, Bitis.AddDays(1).Date, SF.Bitis, SF.ParaBirimi);
                    SF2.Fiyat = SF.Fiyat;
                    SF2.AltLimit = SF.AltLimit;
                    SF2.UstLimit = SF.UstLimit;
                    SF2.IskontoYuzde = SF.IskontoYuzde;
                    SF2.IskontoTutar = SF.IskontoTutar;
                    result = SF2.Save(scn, trn);
                    // The original record is cut to end the day before Baslangic. It is saved only
                    // after the delete and the new upper half succeed, so records are deleted and
                    // saved again instead of being updated in place.
                    SF.Bitis = Baslangic.AddDays(-1).Date;
                    if (result.Success) { result = SF.Save(scn, trn); }
                }
            }

            //tamamen kapsanan fiyat nesneleri görülüyor
            SFlist.Load(scn, trn, sql + " and Baslangic>='" + Baslangic.ToString("yyyy-MM-dd") + "' and Bitis<'" + Bitis.AddDays(1).ToString("yyyy-MM-dd") + "'", "");
            // Periods lying wholly inside the new range are deleted. They start on or after
            // Baslangic and end before the day after Bitis.
            foreach (StokFiyat SF in SFlist)    //nesnelerin silinme işlemi yapılıyor
            {
                if (result.Success) { result = SF.Delete(scn, trn); }
            }

            //yukarıdan kesen fiyat nesneleri görülüyor        
            SFlist.Load(scn, trn, sql + " and Baslangic>='" + Baslangic.ToString("yyyy-MM-dd") + "' and Baslangic<='" + Bitis.ToString("yyyy-MM-dd") + "' and Bitis>'" + Bitis.ToString("yyyy-MM-dd") + "'", "");
            // Periods that start inside the range and run past Bitis keep their tail. An existing
            // days 15–40 against a new 10–20 becomes days 21–40.
            foreach (StokFiyat SF in SFlist)    //nesnelerin baş tarihi yeniden düzenleniyor
            {
                if (result.Success) { result = SF.Delete(scn, trn); }
                if (result.Success)
                {
                    SF.Baslangic = Bitis.AddDays(1).Date;
                    result = SF.Save(scn, trn);
                }
            }

            //aşağıdan kesen fiyat nesneleri görülüyor        
            SFlist.Load(scn, trn, sql + " and Baslangic<'" + Baslangic.ToString("yyyy-MM-dd") + "' and Bitis>='" + Baslangic.ToString("yyyy-MM-dd") + "' and Bitis<='" + Bitis.ToString("yyyy-MM-dd") + "'", "");
            // Periods that start before Baslangic and end inside the range keep their head. An
            // existing days 1–12 against a new 10–20 becomes days 1–9.
            foreach (StokFiyat SF in SFlist)    //nesnelerin bitiş tarihi yeniden düzenleniyor
            {
                if (result.Success) { result = SF.Delete(scn, trn); }
                if (result.Success)
                {
                    SF.Bitis = Baslangic.AddDays(-1).Date;
                    result = SF.Save(scn, trn);
                }
            }

            //yeni fiyat kaydı yapılıyor
            if (result.Success)
            {
                // The new period is saved only after all the clearing steps; saving it earlier
                // would let the "wholly inside" pass delete it. Only price, limits and discounts
                // come from Fiyat; the key fields come from the arguments.
                StokFiyat SF = new StokFiyat(scn, trn, IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim,Baslangic.Date, Bitis.Date, ParaBirimi);
                SF.Fiyat = Fiyat.Fiyat;
                SF.AltLimit = Fiyat.AltLimit;
                SF.UstLimit = Fiyat.UstLimit;
                SF.IskontoYuzde = Fiyat.IskontoYuzde;
                SF.IskontoTutar = Fiyat.IskontoTutar;
                result = SF.Save(scn, trn);
            }

            //seçilen fiyatın son fiyat nesnesi güncellenir
            if (result.Success)
            {
                // Keeps the rows of this key whose start equals the largest start of the same key.
                // The unqualified columns in the subquery refer to the aliased inner table, so the
                // latest-starting period is found whether or not it covers today.
                sql = "Baslangic=(select max(Baslangic) from StokFiyat as sf where StokFiyat.CariID=sf.CariID and " + sql + ") and " + sql;

                StokFiyatList SFList = new StokFiyatList();
                SFList.Load(scn, trn, sql, "");


                // When several rows share that latest start, the first one loaded is used.
                if (SFList.Count > 0)   //en son fiyat bulunmuş demektir
                {
                    StokFiyat SF = SFList[0];
                    StokSonFiyat SFSon = new StokSonFiyat(scn, trn, SF.IslemTipi, SF.ListeNo, SF.VadeGun, SF.CariID, SF.StokID, SF.BayatStok, SF.StokBirim, SF.ParaBirimi);
                    // A zero price removes the last-price record, and SonFiyatGetir then reports 0
                    // for this key.
                    if (SF.Fiyat == 0)   //Son Fiyat Nesnesi Sıfır ise Sil
                    {
                        result = SFSon.Delete(scn, trn);    //o stok için yeni fiyat yoksa siliyor ve stokkartı sayfasındaki fiyatı sıfırlıyor.
                    }
                    else    //Son Fiyat Nesnesi Sıfır değilse kaydet
                    {
                        // The last price takes effect from the start of the period it came from,
                        // which is what the date check in SonFiyatGetir compares against.
                        SFSon.Tarih = SF.Baslangic;     //bulunan fiyat başlangıcı son fiyatın zamanı oluyor.
                        SFSon.Fiyat = SF.Fiyat;
                        SFSon.IskontoYuzde = SF.IskontoYuzde;
                        SFSon.IskontoTutar = SF.IskontoTutar;
                        SFSon.AltLimit = SF.AltLimit;
                        SFSon.UstLimit = SF.UstLimit;
                        result = SFSon.Save(scn, trn);
                    }
                }
                else    //fiyat bulunamadıysa son fiyat nesnesi siliniyor
                {
                    // No periods are left for the key, so the last-price record is removed as
                    // well.
                    StokSonFiyat SFSon = new StokSonFiyat(scn, trn, IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, ParaBirimi);
                    result = SFSon.Delete(scn, trn);
                }
            }

            //sevkiyat ise tüm sistemde stok fiyatı düzelt
            if (result.Success)
            {
                // The test is on the enum member's name, so any processing type whose name begins
                // with "Sevkiyat" triggers the propagation.
                if (IslemTipi.ToString().StartsWith("Sevkiyat"))
                {
                    // Without a percentage the customer price is Fiyat less the fixed discount,
                    // and with one it is Fiyat less that percentage, ignoring IskontoTutar. Fiyat
                    // 100 at 15% gives 85.
                    if (Fiyat.IskontoYuzde == 0)
                    {
                        result = SevkiyatFiyatDuzelt(scn, trn, CariID, StokID, StokBirim, Fiyat.Fiyat, Fiyat.Fiyat - Fiyat.IskontoTutar, Baslangic, Bitis, BayatStok);
                    }
                    else
                    {
                        double cariFiyat = Fiyat.Fiyat - (Fiyat.Fiyat * Fiyat.IskontoYuzde / 100);
                        result = SevkiyatFiyatDuzelt(scn, trn, CariID, StokID, StokBirim, Fiyat.Fiyat, cariFiyat, Baslangic, Bitis, BayatStok);
                    }
                }
            }
            return result;
        }

        //sevkiyat fiyatlarının düzenlenmesi StokCari Fiyat İle
        public static void SevkiyatFiyatUygula(StokHareket Kalem, double SatisFiyat, double CariFiyat)
        {
            // Sets a shipment movement's price so the customer ends up paying CariFiyat. If
            // CariFiyat is not below SatisFiyat, it becomes the price with no discount. Otherwise
            // SatisFiyat stays and the difference, times the quantity, goes into the fixed
            // discount. A null line, a non-positive sales price or a negative customer price
            // leaves the line unchanged.
            if (Kalem == null) { return; }
            if (SatisFiyat <= 0) { return; }
            if (CariFiyat < 0) { return; }

            // An equal or higher customer price is charged directly, and any earlier discount on
            // the line is cleared.
            if (CariFiyat >= SatisFiyat)
            {
                Kalem.DFiyat = CariFiyat;
                Kalem.IskontoYuzde = 0;
                Kalem.DIskontoTutar = 0;
            }
            else
            {   //cari fiyat satış fiyatından küçükse doğrudan iskonto atılıyor
                // With SatisFiyat 11.8, CariFiyat 10.62, VAT 18% included and Miktar1 5, fdif is
                // 1.18, which is 1 net of VAT, so the discount becomes 5.
                double fdif = SatisFiyat - CariFiyat;
                Kalem.DFiyat = SatisFiyat;

                // The discount is scaled by the quantity the line is priced in, matching the
                // choice made in the average price functions.
                if (Kalem.HesapBirim2)
                {
                    // On VAT-inclusive lines the gap is reduced to its net amount, because the
                    // discount is held before VAT.
                    if (Kalem.KDVDahil)
                    { Kalem.DIskontoTutar = (fdif / (1 + Kalem.KDVYuzde / 100)) * Kalem.Miktar2; }
                    else
                    { Kalem.DIskontoTutar = fdif * Kalem.Miktar2; }
                }
                else
                {
                    if (Kalem.KDVDahil)
                    { Kalem.DIskontoTutar = (fdif / (1 + Kalem.KDVYuzde / 100)) * Kalem.Miktar1; }
                    else
                    { Kalem.DIskontoTutar = fdif * Kalem.Miktar1; }
                }
            }
        }

        //sevkiyat fiyatlarının düzenlenmesi CariId ile 
        public static void SevkiyatFiyatUygula(EvrakKalem Kalem, double SatisFiyat, double CariFiyat)
        {
            // Same rule as the StokHareket overload, applied to a document line so the waybill
            // line carries the same price and discount as its movement.
            if (Kalem == null) { return; }
            if (SatisFiyat <= 0) { return; }
            if (CariFiyat < 0) { return; }

            if (CariFiyat >= SatisFiyat)
            {
                Kalem.DFiyat = CariFiyat;
                Kalem.IskontoYuzde = 0;
                Kalem.DIskontoTutar = 0;
            }
            else
            {   //cari fiyat satış fiyatından küçükse doğrudan iskonto atılıyor
                double fdif = SatisFiyat - CariFiyat;
                Kalem.DFiyat = SatisFiyat;

                if (Kalem.HesapBirim2)
                {
                    if (Kalem.KDVDahil)
                    { Kalem.DIskontoTutar = (fdif / (1 + Kalem.KDVYuzde / 100)) * Kalem.Miktar2; }
                    else
                    { Kalem.DIskontoTutar = fdif * Kalem.Miktar2; }
                }
                else
                {
                    if (Kalem.KDVDahil)
                    { Kalem.DIskontoTutar = (fdif / (1 + Kalem.KDVYuzde / 100)) * Kalem.Miktar1; }
                    else
                    { Kalem.DIskontoTutar = fdif * Kalem.Miktar1; }
                }
            }
        }

        //sevkiyat fiyat düzeltme, sadece bayat stok değil
        //son değişen fiyat hareketleri için karşılama yapılmaktadır.
        public static ResultInfo SevkiyatFiyatDuzelt(SqlConnection scn, SqlTransaction trn, long CariID, long StokID, string StokBirim, double SatisFiyat, double CariFiyat, DateTime Baslangic, DateTime Bitis, bool BayatStok)
        {
            // Reprices every shipment movement for one customer, stock and unit dated within
            // [Baslangic, Bitis]. For movements on a waybill that is not yet invoiced, it also
            // reprices the matching waybill lines and recomputes that waybill's totals. It stops
            // at the first failed save and returns that result.
            if (Araclar.SistemKilitKontrol(scn, trn, Baslangic)) { return new ResultInfo(false, "SistemKilit", null); }

            // The "Sevkiyat.Iskonto" setting equal to "Evet" switches on discount mode. It decides
            // which stored price is compared and whether waybill lines show the customer price or
            // the full sales price.
            bool iskontoAc = (new Parametre(scn, trn, "Sevkiyat", "Sevkiyat.Iskonto").MetinDeger == "Evet");

            EvrakKalemList KalemList = new EvrakKalemList();
            // Movements are chosen by KaynakTip beginning with "Sevkiyat", by the date range up to
            // the end of Bitis, and by Birim1 matching the price's unit.
            string sql = "CariID=" + CariID.ToString() + " and StokID=" + StokID.ToString() + " and (KaynakTip like 'Sevkiyat%') and Tarih>='" + Baslangic.ToString("yyyy-MM-dd") + "'";
            sql += " and Birim1='" + SqlMetin(StokBirim) + "' and Tarih<'" + Bitis.AddDays(1).ToString("yyyy-MM-dd") + "'";
            StokHareketList SHList = new StokHareketList();
            SHList.Load(scn, trn, sql, "");

            //eğer bulunan hareket kalemleri var ise ve fiyatlar uygun değil ise fiyat girilmesi uyarısı verilir.
            if (SHList.Count > 0)
            {
                // Prices that are unusable fail the call, with an empty message, only when there
                // are movements to reprice. With no movements the call succeeds whatever the
                // prices are.
                if ((SatisFiyat <= 0) || (CariFiyat < 0) || (CariFiyat > SatisFiyat))
                {
                    return new ResultInfo(false, "", null);
                }
            }

            ResultInfo result = new ResultInfo(true, "", null);
            foreach (StokHareket SH in SHList)
            {
                // Rows that came from a Sevkiyat source but carry another processing type are left
                // alone.
                if ((SH.IslemTipi == StokHareket.StokIslemTipi.Sevkiyat) || (SH.IslemTipi == StokHareket.StokIslemTipi.SevkiyatIade))
                {
                    double odenenFiy = 0.0;
                    if (iskontoAc)
                    {
                        // In discount mode the price compared is the VAT-inclusive unit price or
                        // the net price, according to the line's VAT flag. Otherwise the stored
                        // Fiyat is compared.
                        if (SH.KDVDahil) { odenenFiy = SH.FiyatBirim; } else { odenenFiy = SH.FiyatMatrah; }
                    }
                    else
                    {
                        odenenFiy = SH.Fiyat;
                    }

                    // A line is skipped only when the price it already has equals both CariFiyat
                    // and SatisFiyat. With SatisFiyat 10, CariFiyat 9 and a current price of 9,
                    // the line is still rewritten.
                    if ((result.Success) && ((odenenFiy != CariFiyat) || (odenenFiy != SatisFiyat)))
                    {
                        // The stale-stock flag must match the price being applied, but shipment
                        // returns are repriced whatever their flag.
                        if ((SH.BayatStok == BayatStok) || (SH.IslemTipi == StokHareket.StokIslemTipi.SevkiyatIade))
                        {
                            SevkiyatFiyatUygula(SH, SatisFiyat, CariFiyat); //hareket kalemi cari fiyata göre düzenleniyor
                            result = SH.Save(scn, trn);

                            KalemList.Clear();
                            // Waybill lines are touched only when the movement sits on a waybill
                            // with no invoice yet, and only for fresh-stock prices.
                            if ((result.Success) && (SH.IrsaliyeID > 0) && (SH.FaturaID == 0) && (BayatStok == false))
                            {
                                sql = "StokHareketID=" + SH.ID.ToString();
                                KalemList.Load(scn, trn, sql, "");
                                if (KalemList.Count > 0) //Kalemin irsaliye kalemi olması lazım.
                                {
                                    foreach (EvrakKalem EK in KalemList)
                                    {
                                        if (result.Success)
                                        {
                                            // In discount mode the waybill line gets the customer
                                            // price. Otherwise both prices passed are SatisFiyat,
                                            // so the line keeps the full sales price with no
                                            // discount.
                                            if (iskontoAc)
                                            {
                                                SevkiyatFiyatUygula(EK, SatisFiyat, CariFiyat); //önce matrah cari fiyata göre düzenleniyor
                                            }
                                            else
                                            {
                                                SevkiyatFiyatUygula(EK, SatisFiyat, SatisFiyat); //önce matrah cari fiyata göre düzenleniyor
                                            }
                                            result = EK.Save(scn, trn);
                                        }
                                    }

                                    if (result.Success)
                                    {
                                        // The header and all of its lines are reloaded, so the
                                        // totals cover every line of the waybill and not just the
                                        // ones changed here.
                                        IrsaliyeFatura IrsFat = new IrsaliyeFatura();
                                        IrsFat.Load(scn, trn, "ID=" + SH.IrsaliyeID.ToString());
                                        KalemList.Load(scn, trn, "IrsaliyeID=" + SH.IrsaliyeID.ToString(), "");
                                        IrsFat_Hesapla(IrsFat, KalemList);
                                        result = IrsFat.Save(scn, trn);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Deletes every stored price of a stock, but only when no stock movement and no document
        /// line refers to it; otherwise it returns "InUse" and deletes nothing. A SqlException from
        /// the delete is returned inside the result, and other exception types are not caught.
        /// </summary>
        public static ResultInfo FiyatSifirla(SqlConnection scn, SqlTransaction trn, long StokID)
        {
            StokHareketList shlist = new StokHareketList();
            shlist.Load(scn, trn, "StokID=" + StokID.ToString(), "");
            EvrakKalemList ekllist = new EvrakKalemList();
            ekllist.Load(scn, trn, "StokID=" + StokID.ToString(), "");
            // Both lists are loaded in full just to test whether they are empty.
            if ((shlist.Count > 0) || (ekllist.Count > 0))
            {
                return new ResultInfo(false, "InUse", null);
            }

            SqlCommand cmd = new SqlCommand("delete from StokFiyat where StokID=" + StokID.ToString(), scn, trn);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException exc) { cmd.Dispose(); return new ResultInfo(false, "", exc); }
            cmd.Dispose();

            return new ResultInfo(true, "", null);
        }

        //Cari Fiyat silme
        public static ResultInfo FiyatSifirlaCari(SqlConnection scn, SqlTransaction trn, long CariID)
        {
            // Same guarded delete as FiyatSifirla, but for every price tied to one customer.
            StokHareketList shlist = new StokHareketList();
            shlist.Load(scn, trn, "CariID=" + CariID.ToString(), "");
            EvrakKalemList ekllist = new EvrakKalemList();
            ekllist.Load(scn, trn, "CariID=" + CariID.ToString(), "");
            if ((shlist.Count > 0) || (ekllist.Count > 0))
            {
                return new ResultInfo(false, "InUse", null);
            }

            SqlCommand cmd = new SqlCommand("delete from StokFiyat where CariID=" + CariID.ToString(), scn, trn);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException exc) { cmd.Dispose(); return new ResultInfo(false, "", exc); }
            cmd.Dispose();

            return new ResultInfo(true, "", null);
        }

        /// <summary>
        /// Gives a blended unit cost up to Tarih from two sources. The recorded production results
        /// up to Tarih's month are weighted by produced quantity. Fresh-stock purchases to date are
        /// valued at the quantity-limited average purchase price. With results of 100 units at 5
        /// and purchases of 50 units averaging 8, the cost is (500 + 400) / 150 = 6, rounded to 5
        /// decimals.
        /// </summary>
        public static double MaliyetFiyatHesapla(SqlConnection scn, SqlTransaction trn, long StokID, DateTime Tarih)
        {
            double toplam = 0;
            double miktar = 0;

            //önce araştırma son tarihine kadar mali müşavirden alınmış olabilecek maliyet değerleri
            string sql = "(MaliyetYil<" + Tarih.Year.ToString() + " or (MaliyetYil=" + Tarih.Year.ToString() + " and MaliyetAy<=" + Tarih.Month.ToString() + ")) and UrunID=" + StokID.ToString();
            // "Up to Tarih's month" means an earlier year, or the same year with a month not after
            // Tarih's. The sort order does not affect the sums.
            MaliyetSonucList MSlist = new MaliyetSonucList();
            MSlist.Load(scn, trn, sql, "MaliyetYil,MaliyetAy");
            foreach (MaliyetSonuc ms in MSlist)
            {
                // Results with no positive produced quantity are skipped, so they neither add cost
                // nor dilute the average.
                if (ms.Uretilen > 0)
                {
                    toplam = toplam + (ms.Uretilen * ms.BirimMaliyet);
                    miktar = miktar + ms.Uretilen;
                }
            }

            // Total second-unit quantity of fresh-stock purchase receipts dated up to Tarih; it is
            // also the quantity target for the average below.
            double uretToplam = Araclar.ToplamGetir(scn, trn, "Miktar2", "StokHareket", "IslemTipi=" + ((int)StokHareket.StokIslemTipi.Alis).ToString() + " and GC='Giris' and BayatStok=0 and Tarih<='" + Tarih.ToString("yyyy-MM-dd") + "' and StokID=" + StokID.ToString());
            //kapanış tarihine kadar olan ortalama giriş fiyatı
            if (uretToplam > 0)
            {
                //mali müşavir maliyetlerine eklenmek üzere ilk adımda hareketlerden toplam alınıyor
                double ortgiristutar = OrtalamaFiyatHesapla(scn, trn, StokID, "Giris", uretToplam, Tarih);
                // The average comes from the "Giris" quantity-limited overload, which also takes
                // sales rows, and it may cover slightly more than uretToplam because the last row
                // is taken whole.
                toplam = toplam + (uretToplam * ortgiristutar);
                miktar = miktar + uretToplam;
            }

            double fiytutar = 0;
            // With no production and no purchases the cost is 0 instead of a division by zero.
            if (miktar != 0)
            {
                fiytutar = toplam / miktar;
            }
            fiytutar = Araclar.SayiYuvarla(fiytutar, 5);
            return fiytutar;
        }

        /// <summary>
        /// Stores or clears the cost price of one stock for one month as a NesneBilgi record. The
        /// month is keyed by a yyyyMM integer, and a zero price deletes the record. A locked period
        /// fails with "SistemKilit", and StokID 0 succeeds without writing anything.
        /// </summary>
        public static ResultInfo MaliyetFiyatKaydet(SqlConnection scn, SqlTransaction trn, long StokID, int DonemYil, int DonemAy, double MaliyetFiyat)
        {
            // The lock is checked against the first day of the period. An out-of-range month or
            // year throws from the DateTime constructor.
            DateTime Tarih = new DateTime(DonemYil, DonemAy, 1).Date;
            if (Araclar.SistemKilitKontrol(scn, trn, Tarih)) { return new ResultInfo(false, "SistemKilit", null); }

            ResultInfo result = new ResultInfo(true, "", null);
            // The lock check runs before this early success, so a StokID of 0 in a locked period
            // still reports "SistemKilit".
            if (StokID == 0) { return result; }

            //Seçilen yılın Ayının Son Gününün Tarihi isteniyor
            DateTime Tarih2 = new DateTime(DonemYil, DonemAy, DateTime.DaysInMonth(DonemYil, DonemAy));
            // Only the year and month of the last day are formatted, so BilgiNo equals year times
            // 100 plus month, and periods compare in calendar order as integers.
            int BilgiNo = System.Convert.ToInt32(Tarih2.ToString("yyyyMM"));

            NesneBilgi NB = new NesneBilgi(scn, trn, "MaliyetFiyat", "Stok", StokID, BilgiNo);
            NB.SayisalDeger = MaliyetFiyat;
            // MaliyetFiyatGetir falls back to earlier months, so deleting a month makes it inherit
            // the most recent earlier stored cost instead of reading 0.
            if (MaliyetFiyat == 0)
            {
                result = NB.Delete(scn, trn);
            }
            else
            {
                result = NB.Save(scn, trn);
            }
            return result;
        }
        /// <summary>
        /// Date form of the call above; only the year and month of Tarih are used.
        /// </summary>
        public static ResultInfo MaliyetFiyatKaydet(SqlConnection scn, SqlTransaction trn, long StokID, DateTime Tarih, double MaliyetFiyat)
        {
            return MaliyetFiyatKaydet(scn, trn, StokID, Tarih.Year, Tarih.Month, MaliyetFiyat);
        }

        /// <summary>
        /// Returns the cost stored for the given month or, failing that, for the most recent
        /// earlier month. It returns 0 when no month up to that one has a value.
        /// </summary>
        public static double MaliyetFiyatGetir(SqlConnection scn, SqlTransaction trn, long StokID, int DonemYil, int DonemAy)
        {
            double sayi = 0;

            //Seçilen yılın Ayının Son Gününün Tarihi isteniyor
            DateTime Tarih2 = new DateTime(DonemYil, DonemAy, DateTime.DaysInMonth(DonemYil, DonemAy));
            // BilgiNo is built the same way as in MaliyetFiyatKaydet, so the two methods refer to
            // the same records.
            int BilgiNo = System.Convert.ToInt32(Tarih2.ToString("yyyyMM"));

            NesneBilgiList NBlist = new NesneBilgiList();
            // Descending order with a "not after" bound puts the latest applicable month first.
            NBlist.Load(scn, trn, "Modul='MaliyetFiyat' and NesneTip='Stok' and NesneID=" + StokID.ToString() + " and BilgiNo<=" + BilgiNo.ToString(), "BilgiNo desc");
            if (NBlist.Count > 0)
            {
                sayi = NBlist[0].SayisalDeger;
            }
            return sayi;
        }
        public static double MaliyetFiyatGetir(SqlConnection scn, SqlTransaction trn, long StokID, DateTime Tarih)
        {
            return MaliyetFiyatGetir(scn, trn, StokID, Tarih.Year, Tarih.Month);
        }

        #endregion

        #region Stok Durum Hesaplamaları

        /// <summary>
        /// Returns the latest StokDurum date for a stock, depot and stale-stock flag.
        /// DateTime.MinValue stands for both "no rows" and a failed query.
        /// </summary>
        public static DateTime DurumSonKayit(SqlConnection scn, SqlTransaction trn, long StokID, long DepoID, bool BayatStok)
        {
            DateTime Tarih = DateTime.MinValue;
            object obj = null;
            // DepoID is written inside quotes here, unlike the other StokDurum queries, and the
            // comparison relies on SQL Server converting the literal.
            string sql = "select max(Tarih) from StokDurum where StokID=" + StokID.ToString() + " and DepoID='" + DepoID.ToString() + "' and ";
            if (BayatStok) { sql = sql + "BayatStok=1;"; } else { sql = sql + "BayatStok=0;"; }
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try { obj = cmd.ExecuteScalar(); }
            catch { cmd.Dispose(); return Tarih; }
            cmd.Dispose();
            // max() gives DBNull when no rows match, so that case falls back to MinValue.
            if ((obj != null) && (obj != DBNull.Value)) { Tarih = (DateTime)obj; }
            return Tarih;
        }

        /// <summary>
        /// StokDurum rows hold running totals. The cumulative incoming quantity up to Tarih is
        /// therefore the ToplamGiris of the latest row on or before that day. It returns 0 when no
        /// such row exists and -1 when the query fails.
        /// </summary>
        public static double DurumToplamGiris(SqlConnection scn, SqlTransaction trn, long StokID, long DepoID, DateTime Tarih, bool BayatStok)
        {
            double sayi = 0;
            object obj = null;
            string sql = "select ToplamGiris from StokDurum where StokID=" + StokID.ToString() + " and DepoID=" + DepoID.ToString() + " and Tarih<='" + Tarih.ToString("yyyy-MM-dd") + "' and ";
            // ExecuteScalar reads the first column of the first row, and the descending date order
            // makes that the latest snapshot.
            if (BayatStok) { sql = sql + "BayatStok=1 order by Tarih desc;"; } else { sql = sql + "BayatStok=0 order by Tarih desc;"; }
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try { obj = cmd.ExecuteScalar(); }
            catch { cmd.Dispose(); return -1; }
            cmd.Dispose();
            // The unboxing cast expects the column to come back as a double, as a SQL float does.
            if ((obj != null) && (obj != DBNull.Value)) { sayi = (double)obj; }
            return sayi;
        }
        /// <summary>
        /// Counterpart of DurumToplamGiris for cumulative outgoing quantity, with the same 0 and -1
        /// results.
        /// </summary>
        public static double DurumToplamCikis(SqlConnection scn, SqlTransaction trn, long StokID, long DepoID, DateTime Tarih, bool BayatStok)
        {
            double sayi = 0;
            object obj = null;
            string sql = "select ToplamCikis from StokDurum where StokID=" + StokID.ToString() + " and DepoID=" + DepoID.ToString() + " and Tarih<='" + Tarih.ToString("yyyy-MM-dd") + "' and ";
            if (BayatStok) { sql = sql + "BayatStok=1 order by Tarih desc;"; } else { sql = sql + "BayatStok=0 order by Tarih desc;"; }
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try { obj = cmd.ExecuteScalar(); }
            catch { cmd.Dispose(); return -1; }
            cmd.Dispose();
            if ((obj != null) && (obj != DBNull.Value)) { sayi = (double)obj; }
            return sayi;
        }

        /// <summary>
        /// Stock on hand in one depot at Tarih is cumulative incoming less cumulative outgoing. It
        /// is rounded to the decimal places set for the stock's unit, with 2 as the fallback.
        /// </summary>
        public static double DurumGetir(SqlConnection scn, SqlTransaction trn, long StokID, long DepoID, DateTime Tarih, bool BayatStok)
        {
            double giris = DurumToplamGiris(scn, trn, StokID, DepoID, Tarih, BayatStok);
            double cikis = DurumToplamCikis(scn, trn, StokID, DepoID, Tarih, BayatStok);

            StokKarti sk = new StokKarti();
            sk.Load(scn, trn, "ID=" + StokID.ToString());
            // The stock card is loaded only to get its unit for the rounding setting.
            int OndalikHane = Araclar.PrmStk_MiktarOndalikGetir(scn, trn, sk.Birim, 2);

            return Araclar.SayiYuvarla(giris - cikis, OndalikHane);
        }
        /// <summary>
        /// Sums on-hand stock over every depot. Each depot's figure is rounded and the total is
        /// rounded again; the stock card is reloaded once per depot and once more here.
        /// </summary>
        public static double DurumGetir(SqlConnection scn, SqlTransaction trn, long StokID, DateTime Tarih, bool BayatStok)
        {
            double toplam = 0;
            StokDepoList DepoList = new StokDepoList();
            // An empty filter and empty ordering load all depots.
            DepoList.Load(scn, trn, "", "");
            foreach (StokDepo depo in DepoList)
            {
                toplam = toplam + DurumGetir(scn, trn, StokID, depo.ID, Tarih, BayatStok);
            }

            StokKarti sk = new StokKarti();
            sk.Load(scn, trn, "ID=" + StokID.ToString());
            int OndalikHane = Araclar.PrmStk_MiktarOndalikGetir(scn, trn, sk.Birim, 2);

            return Araclar.SayiYuvarla(toplam, OndalikHane);
        }

        /// <summary>
        /// Records incoming and outgoing quantities on Tarih in the running totals. It makes sure a
        /// row exists for that day, seeded from the latest earlier totals, then adds the amounts to
        /// that row and every later one. With rows on day 5 (10 in, 2 out) and day 9 (15 in, 4
        /// out), adding 3 in on day 7 inserts day 7 as 10/2, and the three rows become 10/2, 13/2
        /// and 18/4.
        /// </summary>
        public static ResultInfo DurumKaydet(SqlConnection scn, SqlTransaction trn, long StokID, long DepoID, DateTime Tarih, double Giris, double Cikis, bool BayatStok)
        {
            // Missing keys, or a change of zero in both directions, count as success with no
            // write.
            if ((StokID == 0) || (DepoID == 0) || ((Giris == 0) && (Cikis == 0)))
            {
                return new ResultInfo(true, "", null);
            }

            StokKarti SK = new StokKarti();
            ResultInfo result = SK.Load(scn, trn, "ID=" + StokID.ToString());
            if (result.Success == false) { return result; }

            object obj = null;
            string ToplamGiris = "0";
            string ToplamCikis = "0";

            // The row is read only to see whether it exists; the value of its first column is not
            // used.
            string sql = "select * from StokDurum where StokID=" + StokID.ToString() + " and DepoID=" + DepoID.ToString() + " and Tarih='" + Tarih.ToString("yyyy-MM-dd") + "' and ";
            if (BayatStok) { sql = sql + "BayatStok=1;"; } else { sql = sql + "BayatStok=0;"; }
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try { obj = cmd.ExecuteScalar(); }
            catch (SqlException exc) { cmd.Dispose(); return new ResultInfo(false, "DB.Update", exc); }

            // No row yet for this day, so one is inserted holding the totals carried over from the
            // last earlier day before the increment is applied.
            if ((obj == null) || (obj == DBNull.Value))
            {
                // No row exists on Tarih, so these "on or before Tarih" lookups return the latest
                // earlier snapshot, or 0 when there is none.
                double TG = DurumToplamGiris(scn, trn, StokID, DepoID, Tarih, BayatStok);
                double TC = DurumToplamCikis(scn, trn, StokID, DepoID, Tarih, BayatStok);

                // Invariant culture keeps '.' as the decimal separator in the SQL text whatever
                // the thread culture is.
                ToplamGiris = TG.ToString(CultureInfo.InvariantCulture.NumberFormat);
                ToplamCikis = TC.ToString(CultureInfo.InvariantCulture.NumberFormat);
                if (BayatStok)
                {
                    // The positional insert depends on the table's column order being stock, stale
                    // flag, depot, date, total in and total out.
                    sql = "insert into StokDurum values(" + StokID.ToString() + ",1," + DepoID.ToString() + ",'" + Tarih.ToString("yyyy-MM-dd") + "'," + ToplamGiris + "," + ToplamCikis + ");";
                }
                else
                {
                    sql = "insert into StokDurum values(" + StokID.ToString() + ",0," + DepoID.ToString() + ",'" + Tarih.ToString("yyyy-MM-dd") + "'," + ToplamGiris + "," + ToplamCikis + ");";
                }
                cmd.CommandText = sql;
                try { obj = cmd.ExecuteScalar(); }
                catch (SqlException exc) { cmd.Dispose(); return new ResultInfo(false, "DB.Insert", exc); }
            }

            ToplamGiris = Giris.ToString(CultureInfo.InvariantCulture.NumberFormat);
            ToplamCikis = Cikis.ToString(CultureInfo.InvariantCulture.NumberFormat);
            sql = "update StokDurum set ToplamGiris=ToplamGiris+" + ToplamGiris + ",ToplamCikis=ToplamCikis+" + ToplamCikis;
            // Using ">=" carries the change into every later day's running total, which is what
            // keeps each row cumulative.
            sql = sql + " where StokID=" + StokID.ToString() + " and DepoID=" + DepoID.ToString() + " and Tarih>='" + Tarih.ToString("yyyy-MM-dd") + "' and ";
            if (BayatStok) { sql = sql + "BayatStok=1;"; } else { sql = sql + "BayatStok=0;"; }
            cmd.CommandText = sql;
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException exc) { cmd.Dispose(); return new ResultInfo(false, "DB.Update", exc); }
            cmd.Dispose();

            // A change record is saved for the stock card so other parts of the system can see
            // that its stock status was updated.
            NesneKayit NK = new NesneKayit("StokDurum", SK.Tip.ToString(), SK.ID);
            NK.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            NK.KayitZamani = System.DateTime.Now;
            result = NK.Save(scn, trn);
            return result;
        }
        #endregion

        #region KodMarkaGetir
        //kodların, marka'ların getirilmesi
        public static List<string> KodMarka_Getir(SqlConnection scn, SqlTransaction trn, MarkaKodSahalari Saha, long StokID)
        {
            // Returns the distinct non-empty values of one StokHareket column, named by the enum,
            // for one stock or, with StokID 0 or less, for all stocks. SQL sorts the values. The
            // command is disposed even when the reader throws, and the exception still propagates.
            List<string> sonuc = new List<string>();
            sonuc.Clear();
            // The column name comes from an enum member, so only the listed columns can appear
            // here.
            string sql = "select distinct " + Saha.ToString() + " from StokHareket";
            if (StokID > 0) { sql += " where StokID=" + StokID.ToString(); }
            sql += " order by " + Saha.ToString() + ";";
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try
            {
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Null and empty values are skipped, so the list holds only real codes.
                    if ((dr[0] != DBNull.Value) && (dr[0].ToString() != ""))
                    {
                        sonuc.Add(dr[0].ToString());
                    }
                }
                dr.Close();
                dr.Dispose();
            }
            finally
            {
                cmd.Dispose();
            }
            return sonuc;
        }
        /// <summary>
        /// Values across all stocks.
        /// </summary>
        public static List<string> KodMarka_Getir(SqlConnection scn, SqlTransaction trn, MarkaKodSahalari Saha)
        {
            return KodMarka_Getir(scn, trn, Saha, 0);
        }
        /// <summary>
        /// Same lookup as KodMarka_Getir, but over StokKarti columns and filtered by the card's own
        /// ID.
        /// </summary>
        public static List<string> KartKod_Getir(SqlConnection scn, SqlTransaction trn, KartKodSahalari Saha, long StokID)
        {
            List<string> sonuc = new List<string>();
            sonuc.Clear();
            string sql = "select distinct " + Saha.ToString() + " from StokKarti";
            if (StokID > 0) { sql += " where ID=" + StokID.ToString(); }
            sql += " order by " + Saha.ToString() + ";";
            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            try
            {
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    if ((dr[0] != DBNull.Value) && (dr[0].ToString() != ""))
                    {
                        sonuc.Add(dr[0].ToString());
                    }
                }
                dr.Close();
                dr.Dispose();
            }
            finally
            {
                cmd.Dispose();
            }
            return sonuc;
        }
        public static List<string> KartKod_Getir(SqlConnection scn, SqlTransaction trn, KartKodSahalari Saha)
        {
            return KartKod_Getir(scn, trn, Saha, 0);
        }
        #endregion

        #region Hesap Metotları
        //stok evrağı üzerindeki toplamları hesaplıyor
        public static void CariEvrak_Hesapla(CariEvrak Evrak, StokHareketList Kalemler)
        {
            // Fills a stock document's totals from its movement lines. Each total is reset and
            // then summed. A line counts as cash when it falls due on the document's own day and
            // as term otherwise. The average term is weighted by line amount and truncated: 100
            // due in 30 days and 300 due in 60 give (3000 + 18000) / 400 = 52.5, stored as 52.
            Evrak.MatrahToplami = 0;
            Evrak.IskontoToplami = 0;
            Evrak.KDVToplami = 0;
            Evrak.Tutar = 0;
            Evrak.NetToplam = 0;
            Evrak.OrtalamaVadeGun = 0;
            Evrak.OrtalamaVadeTarihi = Evrak.Tarih;
            Evrak.NakitTutar = 0;
            Evrak.VadeliTutar = 0;
            double ortgun = 0, ortgtop = 0;
            foreach (StokHareket SH in Kalemler)
            {
                Evrak.NetToplam = Evrak.NetToplam + SH.NetTutar;
                Evrak.Tutar = Evrak.Tutar + SH.Tutar;
                Evrak.KDVToplami = Evrak.KDVToplami + SH.KDVTutar;
                Evrak.IskontoToplami = Evrak.IskontoToplami + SH.IskontoTutar;
                Evrak.MatrahToplami = Evrak.MatrahToplami + SH.MatrahTutar;

                // Cash and term are told apart by calendar day only, ignoring the time of day.
                if (SH.VadeTarihi.Date == Evrak.Tarih.Date)
                {
                    Evrak.NakitTutar = Evrak.NakitTutar + SH.Tutar;
                }
                else
                {
                    Evrak.VadeliTutar = Evrak.VadeliTutar + SH.Tutar;
                    // TimeSpan.Days counts whole days. A due date on another day but less than 24
                    // hours later adds to VadeliTutar while staying out of the average, and due
                    // dates before the document date pull the average down.
                    TimeSpan ts = SH.VadeTarihi - Evrak.Tarih;
                    if (ts.Days != 0)
                    {
                        ortgun = ortgun + (ts.Days * SH.Tutar);
                        ortgtop = ortgtop + SH.Tutar;
                    }
                }
            }
            //hesaplanan ortalama gün kullanılarak ortalama vade tarihi bulunuyor
            if (ortgtop != 0)
            {
                // The int cast truncates toward zero, and an average of 0 leaves the average due
                // date at the document date.
                Evrak.OrtalamaVadeGun = (int)(ortgun / ortgtop);
                if (Evrak.OrtalamaVadeGun != 0)
                {
                    Evrak.OrtalamaVadeTarihi = Evrak.Tarih.AddDays(Evrak.OrtalamaVadeGun).Date;
                }
            }
        }

        //cari evrağı üzerindeki toplamları hesaplıyor
        public static void CariEvrak_Hesapla(CariEvrak Evrak, EvrakKalemList Kalemler)
        {
            // Same totals and weighted average term as the StokHareketList overload, taken from
            // document lines instead.
            Evrak.MatrahToplami = 0;
            Evrak.IskontoToplami = 0;
            Evrak.KDVToplami = 0;
            Evrak.Tutar = 0;
            Evrak.NetToplam = 0;
            Evrak.OrtalamaVadeGun = 0;
            Evrak.OrtalamaVadeTarihi = Evrak.Tarih;
            Evrak.NakitTutar = 0;
            Evrak.VadeliTutar = 0;
            double ortgun = 0, ortgtop = 0;
            foreach (EvrakKalem EK in Kalemler)
            {
                Evrak.NetToplam = Evrak.NetToplam + EK.NetTutar;
                Evrak.Tutar = Evrak.Tutar + EK.Tutar;
                Evrak.KDVToplami = Evrak.KDVToplami + EK.KDVTutar;
                Evrak.IskontoToplami = Evrak.IskontoToplami + EK.IskontoTutar;
                Evrak.MatrahToplami = Evrak.MatrahToplami + EK.MatrahTutar;

                if (EK.VadeTarihi.Date == Evrak.Tarih.Date)
                {
                    Evrak.NakitTutar = Evrak.NakitTutar + EK.Tutar;
                }
                else
                {
                    Evrak.VadeliTutar = Evrak.VadeliTutar + EK.Tutar;
                    TimeSpan ts = EK.VadeTarihi - Evrak.Tarih;
                    if (ts.Days != 0)
                    {
                        ortgun = ortgun + (ts.Days * EK.Tutar);
                        ortgtop = ortgtop + EK.Tutar;
                    }
                }
            }
            //hesaplanan ortalama gün kullanılarak ortalama vade tarihi bulunuyor
            if (ortgtop != 0)
            {
                Evrak.OrtalamaVadeGun = (int)(ortgun / ortgtop);
                if (Evrak.OrtalamaVadeGun != 0)
                {
                    Evrak.OrtalamaVadeTarihi = Evrak.Tarih.AddDays(Evrak.OrtalamaVadeGun).Date;
                }
            }
        }

        //irsaliye fatura evrağı üzerindeki toplamları hesaplıyor
        public static void IrsFat_Hesapla(IrsaliyeFatura IrsFat, StokHareketList Kalemler)
        {
            // Same scheme as CariEvrak_Hesapla, plus withholding tax. Each line's withholding is
            // rounded to 2 decimals before it is added, so the total equals the sum of the rounded
            // line values.
            IrsFat.MatrahToplami = 0;
            IrsFat.IskontoToplami = 0;
            IrsFat.KDVToplami = 0;
            IrsFat.TevkifatToplami = 0;
            IrsFat.Tutar = 0;
            IrsFat.NetToplam = 0;
            IrsFat.OrtalamaVadeGun = 0;
            IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih;
            IrsFat.NakitTutar = 0;
            IrsFat.VadeliTutar = 0;
            double ortgun = 0, ortgtop = 0;
            foreach (StokHareket SH in Kalemler)
            {
                IrsFat.NetToplam = IrsFat.NetToplam + SH.NetTutar;
                IrsFat.Tutar = IrsFat.Tutar + SH.Tutar;
                IrsFat.KDVToplami = IrsFat.KDVToplami + SH.KDVTutar;
                // Rounding per line rather than once on the total keeps the header equal to the
                // sum of the line figures as they would be shown.
                IrsFat.TevkifatToplami = IrsFat.TevkifatToplami + Araclar.SayiYuvarla(SH.TevkifatTutar, 2);
                IrsFat.IskontoToplami = IrsFat.IskontoToplami + SH.IskontoTutar;
                IrsFat.MatrahToplami = IrsFat.MatrahToplami + SH.MatrahTutar;

                if (SH.VadeTarihi.Date == IrsFat.Tarih.Date)
                {
                    IrsFat.NakitTutar = IrsFat.NakitTutar + SH.Tutar;
                }
                else
                {
                    IrsFat.VadeliTutar = IrsFat.VadeliTutar + SH.Tutar;
                    TimeSpan ts = SH.VadeTarihi - IrsFat.Tarih;
                    if (ts.Days != 0)
                    {
                        ortgun = ortgun + (ts.Days * SH.Tutar);
                        ortgtop = ortgtop + SH.Tutar;
                    }
                }
            }
            //hesaplanan ortalama gün kullanılarak ortalama vade tarihi bulunuyor
            if (ortgtop != 0)
            {
                IrsFat.OrtalamaVadeGun = (int)(ortgun / ortgtop);
                if (IrsFat.OrtalamaVadeGun != 0)
                {
                    IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih.AddDays(IrsFat.OrtalamaVadeGun).Date;
                }
            }
        }

        //irsaliye fatura evrağı üzerindeki toplamları hesaplıyor
        public static void IrsFat_Hesapla(IrsaliyeFatura IrsFat, EvrakKalemList Kalemler)
        {
            // Document-line version of IrsFat_Hesapla above, with the same totals, per-line
            // withholding rounding and weighted average term.
            IrsFat.MatrahToplami = 0;
            IrsFat.IskontoToplami = 0;
            IrsFat.KDVToplami = 0;
            IrsFat.TevkifatToplami = 0;
            IrsFat.Tutar = 0;
            IrsFat.NetToplam = 0;
            IrsFat.OrtalamaVadeGun = 0;
            IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih;
            IrsFat.NakitTutar = 0;
            IrsFat.VadeliTutar = 0;
            double ortgun = 0, ortgtop = 0;
            foreach (EvrakKalem EK in Kalemler)
            {
                IrsFat.NetToplam = IrsFat.NetToplam + EK.NetTutar;
                IrsFat.Tutar = IrsFat.Tutar + EK.Tutar;
                IrsFat.KDVToplami = IrsFat.KDVToplami + EK.KDVTutar;
                IrsFat.TevkifatToplami = IrsFat.TevkifatToplami + Araclar.SayiYuvarla(EK.TevkifatTutar, 2);
                IrsFat.IskontoToplami = IrsFat.IskontoToplami + EK.IskontoTutar;
                IrsFat.MatrahToplami = IrsFat.MatrahToplami + EK.MatrahTutar;

                if (EK.VadeTarihi.Date == IrsFat.Tarih.Date)
                {
                    IrsFat.NakitTutar = IrsFat.NakitTutar + EK.Tutar;
                }
                else
                {
                    IrsFat.VadeliTutar = IrsFat.VadeliTutar + EK.Tutar;
                    TimeSpan ts = EK.VadeTarihi - IrsFat.Tarih;
                    if (ts.Days != 0)
                    {
                        ortgun = ortgun + (ts.Days * EK.Tutar);
                        ortgtop = ortgtop + EK.Tutar;
                    }
                }
            }
            //hesaplanan ortalama gün kullanılarak ortalama vade tarihi bulunuyor
            if (ortgtop != 0)
            {
                IrsFat.OrtalamaVadeGun = (int)(ortgun / ortgtop);
                if (IrsFat.OrtalamaVadeGun != 0)
                {
                    IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih.AddDays(IrsFat.OrtalamaVadeGun).Date;
                }
            }
        }

        //girilen liste üzerinden irsaliye veya faturaların toplamları toplanmaktadır.
        //parmetre olarak gelen irs fatura dökmana aktarılmaktadır.
        public static void IrsFat_HesapBirlestir(IrsaliyeFatura IrsFat, IrsaliyeFaturaList IrsFatList)
        {
            // Merges the totals of several waybills or invoices into IrsFat. A null target does
            // nothing, and a null list leaves the target's totals at zero. The merged average term
            // weights each document's average by its term amount: 30 days on 100 and 90 days on
            // 300 give (3000 + 27000) / 400 = 75.
            if (IrsFat == null) { return; }
            IrsFat.MatrahToplami = 0;
            IrsFat.IskontoToplami = 0;
            IrsFat.KDVToplami = 0;
            IrsFat.TevkifatToplami = 0;
            IrsFat.Tutar = 0;
            IrsFat.NetToplam = 0;
            IrsFat.OrtalamaVadeGun = 0;
            IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih;
            IrsFat.NakitTutar = 0;
            IrsFat.VadeliTutar = 0;
            // The reset comes before this check, so a null list still clears totals the target
            // already had.
            if (IrsFatList == null) { return; }

            double ortgun = 0, ortgtop = 0;
            foreach (IrsaliyeFatura IF in IrsFatList)
            {
                // Documents whose net total is zero are left out of every sum, including cash and
                // term amounts.
                if (IF.NetToplam != 0)
                {
                    IrsFat.NetToplam = IrsFat.NetToplam + IF.NetToplam;
                    IrsFat.IskontoToplami = IrsFat.IskontoToplami + IF.IskontoToplami;
                    IrsFat.MatrahToplami = IrsFat.MatrahToplami + IF.MatrahToplami;
                    IrsFat.KDVToplami = IrsFat.KDVToplami + IF.KDVToplami;
                    IrsFat.TevkifatToplami = IrsFat.TevkifatToplami + IF.TevkifatToplami;
                    IrsFat.Tutar = IrsFat.Tutar + IF.Tutar;
                    IrsFat.NakitTutar = IrsFat.NakitTutar + IF.NakitTutar;
                    IrsFat.VadeliTutar = IrsFat.VadeliTutar + IF.VadeliTutar;
                    // Documents with no average term add nothing to the weighting, even when they
                    // have a term amount.
                    if (IF.OrtalamaVadeGun != 0)
                    {
                        ortgun = ortgun + (IF.OrtalamaVadeGun * IF.VadeliTutar);
                        ortgtop = ortgtop + IF.VadeliTutar;
                    }
                }
            }
            //hesaplanan ortalama gün kullanılarak ortalama vade tarihi bulunuyor
            if (ortgtop != 0)
            {
                IrsFat.OrtalamaVadeGun = (int)(ortgun / ortgtop);
                if (IrsFat.OrtalamaVadeGun != 0)
                {
                    IrsFat.OrtalamaVadeTarihi = IrsFat.Tarih.AddDays(IrsFat.OrtalamaVadeGun).Date;
                }
            }
        }
        #endregion        

        /// <summary>
        /// Returns the next batch number for a source type and direction on Tarih's day: the
        /// largest KaynakID that day plus 1. It returns 1 when that day has no rows and 0 when the
        /// query fails.
        /// </summary>
        public static long PartiNo_Bul(SqlConnection scn, SqlTransaction trn, String KaynakTip, DateTime Tarih, string GC)
        {
            object obj = null;
            long PartiNo = 1;
            // The day window runs from midnight of Tarih to midnight of the next day, so batch
            // numbers restart for each calendar day.
            SqlCommand cmd = new SqlCommand("select max(KaynakID)+1 from StokHareket where GC=@GC and KaynakTip=@KaynakTip and Tarih>='" + Tarih.ToString("yyyy-MM-dd") + "' and Tarih<'" + Tarih.AddDays(1).ToString("yyyy-MM-dd") + "'", scn, trn);
            cmd.Parameters.AddWithValue("@GC", GC ?? "");
            cmd.Parameters.AddWithValue("@KaynakTip", KaynakTip ?? "");
            try { obj = cmd.ExecuteScalar(); }
            catch { PartiNo = 0; obj = null; }
            if ((obj != null) && (obj != DBNull.Value)) { PartiNo = System.Convert.ToInt64(obj); }
            return PartiNo;
        }

        /// <summary>
        /// Returns the depot detail for a group, stock and unit with the latest date, or null when
        /// none matches. Because the comparison is "&gt;=", a later entry in the list replaces an
        /// earlier one with the same date.
        /// </summary>
        public static StokDepoDetay DepoDetayGetir(StokDepoDetayList liste, long gurupid, long stokid, string birim)
        {
            StokDepoDetay detay = null;

            foreach (StokDepoDetay SDD in liste)
            {
                if ((SDD.StokGurupID == gurupid) && (SDD.StokID == stokid) && (SDD.StokBirim == birim))
                {
                    if (detay == null)
                    {
                        detay = SDD;
                    }
                    else
                    {
                        // The first match is taken as is; each later match replaces it when its
                        // date is not earlier.
                        if (SDD.Tarih.Date >= detay.Tarih)
                        {
                            detay = SDD;
                        }
                    }
                }
            }
            return detay;
        }

        //metin değerini sql sabiti içinde kullanılacak biçime getirir
        private static string SqlMetin(string deger)
        {
            // Doubles each single quote so a value can sit inside a quoted SQL literal; "a'b"
            // becomes "a''b". A null value becomes an empty string, so the filter compares against
            // empty text.
            if (deger == null) { return ""; }
            return deger.Replace("'", "''");
        }

    }
}
