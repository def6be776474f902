/*
 * Loads CariEvrak rows into a list of CariEvrak objects and finds entries by the Tip and SeriNo
 * pair. Load clears the list and fills a DataTable using the caller's filter and order. It then
 * builds one object per row through the three-argument constructor and sets the other columns only
 * where they are not NULL. IndexOf and the two-key indexer search the loaded items in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;


namespace fenvaNix
{
    public class CariEvrakList:List<CariEvrak>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// SqlWhere and SqlOrder are appended as given, and an empty string omits that clause. The
        /// list is cleared first, so a failed select leaves it empty. The success message is the
        /// row count as text, for example "3" for three rows.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strSQL = "select * from CariEvrak";
            if (SqlWhere != "") strSQL += " where " + SqlWhere;
            if (SqlOrder != "") strSQL += " order by " + SqlOrder;
            strSQL += ";";

            DataTable dt = new DataTable();
            SqlDataAdapter adp = new SqlDataAdapter(strSQL, scn);
            adp.SelectCommand.Transaction = trn;
            try
            {
                adp.Fill(dt);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                dt.Dispose();
                adp.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }
            adp.Dispose();

            string strResult = dt.Rows.Count.ToString();

            CariEvrak obj;
            
            foreach (DataRow dr in dt.Rows)
            {
                // ID, Tip and SeriNo are cast without a NULL check, so a NULL in any of them
                // throws. Unlike CariEvrak.Load, string columns are cast directly here and must be
                // character types. The constructor already sets BitisSeriNo to SeriNo and
                // SayfaSayi to 1, and those values stay when the columns are NULL.
                obj = new CariEvrak((long)dr["ID"], (CariEvrak.EvrakTipi)dr["Tip"], (string)dr["SeriNo"]);
                if (dr["BitisSeriNo"] != System.DBNull.Value) obj.BitisSeriNo = (string)dr["BitisSeriNo"];
                if (dr["SayfaSayi"] != System.DBNull.Value) obj.SayfaSayi = (int)dr["SayfaSayi"];
                if (dr["Iptal"] != System.DBNull.Value) obj.Iptal = (bool)dr["Iptal"];
                if (dr["Unvan"] != System.DBNull.Value) obj.Unvan = (string)dr["Unvan"];
                if (dr["VergiDairesi"] != System.DBNull.Value) obj.VergiDairesi = (string)dr["VergiDairesi"];
                if (dr["VergiNo"] != System.DBNull.Value) obj.VergiNo = (string)dr["VergiNo"];
                if (dr["TCKimlikNo"] != System.DBNull.Value) obj.TCKimlikNo = (string)dr["TCKimlikNo"];
                if (dr["Adres"] != System.DBNull.Value) obj.Adres = (string)dr["Adres"];
                if (dr["TeslimYeri"] != System.DBNull.Value) obj.TeslimYeri = (string)dr["TeslimYeri"];
                if (dr["TeslimatAdresi"] != System.DBNull.Value) obj.TeslimatAdresi = (string)dr["TeslimatAdresi"];
                if (dr["Tarih"] != System.DBNull.Value) obj.Tarih = (DateTime)dr["Tarih"];
                if (dr["SevkTarihi"] != System.DBNull.Value) obj.SevkTarihi = (DateTime)dr["SevkTarihi"];
                if (dr["NetToplam"] != System.DBNull.Value) obj.NetToplam = (double)dr["NetToplam"];
                if (dr["IskontoToplami"] != System.DBNull.Value) obj.IskontoToplami = (double)dr["IskontoToplami"];
                if (dr["MatrahToplami"] != System.DBNull.Value) obj.MatrahToplami = (double)dr["MatrahToplami"];
                if (dr["KDVToplami"] != System.DBNull.Value) obj.KDVToplami = (double)dr["KDVToplami"];
                if (dr["Tutar"] != System.DBNull.Value) obj.Tutar = (double)dr["Tutar"];
                if (dr["NakitTutar"] != System.DBNull.Value) obj.NakitTutar = (double)dr["NakitTutar"];
                if (dr["VadeliTutar"] != System.DBNull.Value) obj.VadeliTutar = (double)dr["VadeliTutar"];
                if (dr["OrtalamaVadeGun"] != System.DBNull.Value) obj.OrtalamaVadeGun = (int)dr["OrtalamaVadeGun"];
                if (dr["OrtalamaVadeTarihi"] != System.DBNull.Value) obj.OrtalamaVadeTarihi = (DateTime)dr["OrtalamaVadeTarihi"];
                if (dr["OdemeTipi"] != System.DBNull.Value) obj.OdemeTipi = (CariHareket.CariOdemeTipi)dr["OdemeTipi"];
                if (dr["CariID"] != System.DBNull.Value) obj.CariID = (long)dr["CariID"];
                if (dr["KaynakTip"] != System.DBNull.Value) obj.KaynakTip = (string)dr["KaynakTip"];
                if (dr["KaynakID"] != System.DBNull.Value) obj.KaynakID = (long)dr["KaynakID"];
                if (dr["IslemTarihi"] != System.DBNull.Value) obj.IslemTarihi = (DateTime)dr["IslemTarihi"];
                if (dr["KarsiSeriNo"] != System.DBNull.Value) obj.KarsiSeriNo = (string)dr["KarsiSeriNo"];
                if (dr["Aciklama"] != System.DBNull.Value) obj.Aciklama = (string)dr["Aciklama"];
                if (dr["IslemID"] != System.DBNull.Value) obj.IslemID = (long)dr["IslemID"];
                
                Add(obj);
            }

            dt.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// A linear scan returns the first item whose Tip and SeriNo both match, with SeriNo
        /// compared by exact, case-sensitive string equality, and -1 if none matches. The inner
        /// List.IndexOf then gives the position of that same object.
        /// </summary>
        public int IndexOf(CariEvrak.EvrakTipi Tip, string SeriNo)
        {
            bool blnEq;
	        foreach(CariEvrak obj in this)
	        {
                blnEq = true;
                if (obj.Tip != Tip) blnEq = false;
                if (obj.SeriNo != SeriNo) blnEq = false;
		        if(blnEq) return IndexOf(obj);
	        }
	        return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no item matches the pair.
        /// </summary>
        public virtual CariEvrak this[CariEvrak.EvrakTipi Tip, string SeriNo]
        {
	        get 
	        {
		        int i;
		        i=IndexOf(Tip, SeriNo);
		        if(i<0) return null; else return this[i]; 
	        }
        }    }
}
