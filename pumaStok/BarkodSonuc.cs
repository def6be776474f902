/*
 * Resolves a scanned barcode to a stock card and one of its barcode definitions, and reads a
 * quantity and a price out of the scan. Both constructors end in BarkodArastir, which clears the
 * results, takes the first matching barcode and passes it to BarkodYorumla; with no match Stok and
 * StokBarkod are null and both numbers are 0.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;

namespace pumaStok
{
    public class BarkodSonuc
    {
        private StokKarti m_objStok;
        private StokBarkod m_objStokBarkod;
        private double m_dblMiktar;
        private double m_dblFiyat;

        public StokKarti Stok
        {
            get { return m_objStok; }
        }
        public StokBarkod StokBarkod
        {
            get { return m_objStokBarkod; }
        }
        public double Miktar
        {
            get { return m_dblMiktar; }
        }
        public double Fiyat
        {
            get { return m_dblFiyat; }
        }

        public BarkodSonuc(StokKartiList Stoklar, string BarkodData)
        {
            BarkodArastir(Stoklar, BarkodData);
        }
        public BarkodSonuc(SqlConnection scn, SqlTransaction trn, string BarkodData)
        {
            string strBarkodSql = BarkodData == null ? "" : BarkodData.Replace("'", "''");
            // Finds stock cards that have a stored barcode occurring anywhere inside the scanned
            // text; quotes were doubled above so the scan stays inside its SQL literal.
            string strSqlWhere = "ID in (select StokID from StokBarkod where '" + strBarkodSql + "' like ('%'+Barkod+'%'))";

            StokKartiList objList1 = new StokKartiList();
            objList1.Load(scn, trn, strSqlWhere + " and Tip<10", "");
            StokKartiList objList2 = new StokKartiList();
            objList2.Load(scn, trn, strSqlWhere + " and Tip>=10", "");

            //firma amaçlı olanlarda aranıyor
            BarkodArastir(objList2, BarkodData);
        }

        //--------------------------
        private string BarkodVeri(string BarkodData, string BarkodFormat, char Maske)
        {
            string strOutput = "";
            // Keeps the data characters at positions where the format has Maske and skips
            // positions past the end of the data. Example: format KKKKMMMM, data 12340250 and
            // Maske M give 0250.
            for (int i = 0; i < BarkodFormat.Length; i++)
            {
                if (BarkodFormat[i] == Maske)
                {
                    if (i < BarkodData.Length)
                        strOutput = strOutput + BarkodData.Substring(i, 1);
                }
            }
            return strOutput;
        }
        private void BarkodArastir(StokKartiList Stoklar, string BarkodData)
        {
            m_objStok = null;
            m_objStokBarkod = null;
            m_dblMiktar = 0;
            m_dblFiyat = 0;

            if (BarkodData == "") return;

            foreach (StokKarti objItem in Stoklar)
            {
                foreach (StokBarkod objBarkod in objItem.Barkodlar)
                {
                    // An empty format needs an exact match; otherwise the K positions of the scan
                    // must equal the stored barcode. The first hit in list order wins.
                    if (objBarkod.BarkodFormat == "" && objBarkod.Barkod == BarkodData)
                    {
                        BarkodYorumla(objItem, objBarkod, BarkodData);
                        return;
                    }
                    if (objBarkod.Barkod == BarkodVeri(BarkodData, objBarkod.BarkodFormat, 'K'))
                    {
                        BarkodYorumla(objItem, objBarkod, BarkodData);
                        return;
                    }
                }
            }
        }
        private void BarkodYorumla(StokKarti Stok, StokBarkod Barkod, string BarkodData)
        {
            //Miktar hesaplıyorum
            string strMiktar = BarkodVeri(BarkodData, Barkod.BarkodFormat, 'M');
            if (strMiktar == "")
                m_dblMiktar = 0;
            else
                m_dblMiktar = Convert.ToDouble(strMiktar) * Barkod.MiktarCarpan;

            //Fiyat hesaplıyorum
            string strFiyat = BarkodVeri(BarkodData, Barkod.BarkodFormat, 'F');
            if (strFiyat == "")
                m_dblFiyat = 0;
            else
                m_dblFiyat = Convert.ToDouble(strFiyat) * Barkod.FiyatCarpan;
            // Stok and StokBarkod are set only here, after both numbers have been parsed.
            m_objStok = Stok;
            m_objStokBarkod = Barkod;

        }
    }

}
