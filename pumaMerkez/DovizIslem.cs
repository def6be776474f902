/*
 * Fetches daily exchange rates from a web page, and stores and reads them as MerkezGunlukKur rows.
 * GunlukKur_Guncelle takes a table that starts with only a TL row of rate 1, lets GunlukKur_TCMB
 * add one row per currency parsed from the page, and saves every non-TL row. The GunlukKur_Getir
 * overloads read KGK00000 through MerkezGunlukKurList. One gives a table of the newest rate per
 * currency and source; the others give a single rate.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

namespace pumaMerkez
{
    public class DovizIslem
    {
        /// <summary>
        /// Every table this class returns starts here, so the TL row is always present, with the
        /// requested Tarih, an empty Kaynak and Kur 1. All four columns reject nulls, so any row
        /// added later must set every column.
        /// </summary>
        public static DataTable GunlukKur_TabloHazirla(DateTime Tarih)
        {
            DataTable dtGK = new DataTable();
            dtGK.Columns.Add("Doviz", typeof(string));
            dtGK.Columns.Add("Tarih", typeof(DateTime));
            dtGK.Columns.Add("Kaynak", typeof(string));
            dtGK.Columns.Add("Kur", typeof(double));
            foreach (DataColumn col in dtGK.Columns)
            {
                col.AllowDBNull = false;
            }
            DataRow row = dtGK.NewRow();
            row["Doviz"] = "TL";
            row["Tarih"] = Tarih;
            row["Kaynak"] = "";
            row["Kur"] = 1;
            dtGK.Rows.Add(row);
            dtGK.AcceptChanges();

            return dtGK;
        }

        private static void GunlukKur_TCMB(DateTime Tarih, DataTable dtGK)
        {
            // Fractions of a second are dropped. Before 15:30 the previous day is taken, and
            // weekends are then stepped back over: Monday 10:00 gives Friday, and so does Saturday
            // 16:00.
            DateTime pdtmTarih = new DateTime(Tarih.Year, Tarih.Month, Tarih.Day, Tarih.Hour, Tarih.Minute, Tarih.Second);
            if (pdtmTarih.TimeOfDay < new TimeSpan(15, 30, 0))
                pdtmTarih = pdtmTarih.AddDays(-1);
            while (pdtmTarih.DayOfWeek == DayOfWeek.Saturday || pdtmTarih.DayOfWeek == DayOfWeek.Sunday)
                pdtmTarih = pdtmTarih.AddDays(-1);

            // The address is the TCMBKurAdres setting, followed by a yyyyMM folder and a
            // ddMMyyyy.html file for the chosen day.
            string sUrl = Properties.Settings.Default.TCMBKurAdres + pdtmTarih.ToString("yyyyMM") + "/" + pdtmTarih.ToString("ddMMyyyy") + ".html";
            string sLine = "";
            string[] aLine = null;
            double dKur = 0.00;
            double dBirim = 0.00;

            //bilgisayarımıza gelen datayı plainText halinde okuyacağımız Stream nesnesi için gerekli nesneyi oluşturuyoruz
            System.Net.WebClient WC = new System.Net.WebClient();
            System.IO.Stream strm = null;

            // Any failure to open the page ends the method quietly and leaves only the TL row, so
            // GunlukKur_Guncelle then saves nothing and returns true.
            try
            {
                strm = WC.OpenRead(sUrl);
            }
            catch
            {
                WC.Dispose();
                return;
            }

            if (strm != null)
            {
                System.IO.StreamReader srSayfa = new System.IO.StreamReader(strm, System.Text.Encoding.Default);

                while ((sLine = srSayfa.ReadLine()) != null)
                {
                    sLine = sLine.Trim();        //Baştaki ve sondaki boşlukları giderir
                    // After trimming, a rate line is three characters followed by "/TRY". Removing
                    // that text leaves the three-character code as field 0.
                    if (sLine.Length >= 7 && sLine.Substring(3).StartsWith("/TRY"))
                    {
                        sLine = sLine.Replace("/TRY", "");
                        // Collapsing runs of spaces makes Split give fixed positions. A line
                        // with fewer than five fields is skipped, as the indexing below needs five.
                        while (sLine.IndexOf("  ") >= 0)
                            sLine = sLine.Replace("  ", " ");
                        aLine = sLine.Split(' ');
                        if (aLine.Length < 5)
                            continue;

                        // Field 0 gives Doviz, field 1 the unit and field 4 the rate; fields 2 and
                        // 3 are not used.
                        DataRow row = dtGK.NewRow();
                        row["Kaynak"] = "TCMB";
                        row["Doviz"] = aLine[0].ToUpper();
                        // Every row from one page gets that day at 15:30:00, so a repeated run for
                        // the same day hits the same key and updates the row instead of inserting.
                        row["Tarih"] = new DateTime(pdtmTarih.Year, pdtmTarih.Month, pdtmTarih.Day, 15, 30, 0);
                        // Points are turned into the current culture's separator because TryParse
                        // parses with the current culture; an unparsable value leaves 0. Kur is
                        // the rate for a single unit: unit 100 and rate 5.25 give 0.0525.
                        aLine[1] = aLine[1].Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator);
                        double.TryParse(aLine[1], out dBirim);
                        aLine[4] = aLine[4].Replace(".", System.Globalization.NumberFormatInfo.CurrentInfo.CurrencyDecimalSeparator);
                        double.TryParse(aLine[4], out dKur);
                        row["Kur"] = dKur / dBirim;
                        dtGK.Rows.Add(row);
                        dtGK.AcceptChanges();
                    }
                }
                srSayfa.Close();
                srSayfa.Dispose();
                strm.Close();
                strm.Dispose();
            }

            WC.Dispose();
        }

        /// <summary>
        /// Returns true when every save succeeds or nothing was fetched. After the first failed
        /// Save, the remaining rows are skipped and false is returned.
        /// </summary>
        public static bool GunlukKur_Guncelle(SqlConnection scn, SqlTransaction trn, DateTime Tarih)
        {
            DataTable dtGK = GunlukKur_TabloHazirla(Tarih);
            GunlukKur_TCMB(Tarih, dtGK);

            priraTia.ResultInfo rst = new priraTia.ResultInfo(true, "", null);
            foreach (DataRow row in dtGK.Rows)
            {
                if (row["Doviz"].ToString() != "TL" && rst.Success == true)
                {
                    // The constructor loads any stored row for this currency, time and source, so
                    // Save updates that row; when none exists, Save inserts one.
                    MerkezGunlukKur GK = new MerkezGunlukKur(scn, trn, row["Doviz"].ToString(), (DateTime)row["Tarih"], row["Kaynak"].ToString());
                    GK.Kur = (double)row["Kur"];
                    rst = GK.Save(scn, trn);
                }
            }
            return (rst.Success);
        }

        /// <summary>
        /// Ordering by currency, source and then time descending puts each pair's newest row first,
        /// so later rows of the same pair find a match and are skipped. The TL row already in the
        /// table also blocks any stored TL row with an empty Kaynak.
        /// </summary>
        public static DataTable GunlukKur_Getir(SqlConnection scn, SqlTransaction trn, DateTime Tarih)
        {
            DataTable dtGK = GunlukKur_TabloHazirla(Tarih);

            MerkezGunlukKurList GK = new MerkezGunlukKurList();
            GK.Load(scn, trn, "KGK01560<='" + Tarih.ToString("yyyy-MM-dd HH:mm:ss") + "'",
                "KGK01674,KGK02199,KGK01560 desc");
            foreach (MerkezGunlukKur mrk in GK)
            {
                int ndx = -1;
                for (int i = 0; i < dtGK.Rows.Count; i++)
                {
                    if (dtGK.Rows[i]["Doviz"].ToString() == mrk.Doviz && dtGK.Rows[i]["Kaynak"].ToString() == mrk.Kaynak)
                        ndx = i;
                }
                if (ndx < 0)
                {
                    DataRow row = dtGK.NewRow();
                    row["Doviz"] = mrk.Doviz;
                    row["Tarih"] = mrk.Tarih;
                    row["Kaynak"] = mrk.Kaynak;
                    row["Kur"] = mrk.Kur;
                    dtGK.Rows.Add(row);
                    dtGK.AcceptChanges();
                }
            }
            return dtGK;
        }

        public static double GunlukKur_Getir(SqlConnection scn, SqlTransaction trn, DateTime Tarih, string Doviz)
        {
            return GunlukKur_Getir(scn, trn, Tarih, Doviz, "");
        }

        /// <summary>
        /// Returns the newest rate at or before Tarih from Kaynak. When Kaynak is empty, it returns
        /// the mean of each source's newest rate: A at 30.0 and B at 31.0 give 30.5. Returns 0 when
        /// nothing matches.
        /// </summary>
        public static double GunlukKur_Getir(SqlConnection scn, SqlTransaction trn, DateTime Tarih, string Doviz, string Kaynak)
        {
            double kur = 0.00;
            double toplam = 0.00;
            int sayac = 0;
            string sKaynaklar = "";

            MerkezGunlukKurList GK = new MerkezGunlukKurList();
            string filtre = "KGK01674='" + SqlMetin(Doviz) + "' and KGK01560<='" + Tarih.ToString("yyyy-MM-dd HH:mm:ss") + "'";
            if (Kaynak != "")
                filtre += " and KGK02199='" + SqlMetin(Kaynak) + "'";
            GK.Load(scn, trn, filtre,
                "KGK01560 desc");
            foreach (MerkezGunlukKur mrk in GK)
            {
                // sKaynaklar lists the sources already taken as "A;B;". Rows come newest first, so
                // each source counts once, with its newest rate.
                if (sKaynaklar.IndexOf(mrk.Kaynak + ";") < 0)
                {
                    if (Kaynak == "" || Kaynak == mrk.Kaynak)
                    {
                        sKaynaklar += mrk.Kaynak + ";";
                        kur = mrk.Kur;
                        toplam += mrk.Kur;
                        sayac++;
                    }
                }
            }
            if (Kaynak == "" && sayac > 0)
                kur = toplam / sayac;
            return kur;
        }

        /// <summary>
        /// Doubles single quotes so the value stays inside a quoted SQL literal; null becomes an
        /// empty string.
        /// </summary>
        private static string SqlMetin(string Deger)
        {
            if (Deger == null)
                return "";
            return Deger.Replace("'", "''");
        }

    }

}
