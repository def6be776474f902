/*
 * Loads rows of the CekSenetHareket table into a list of CekSenetHareket objects and finds items
 * in it by the key CekSenetID, Tarih and SiraNo. Load first empties the list and builds each item
 * from four columns that must be present. It copies the other columns only when they are not
 * DBNull, then calls each item's LoadDetails with the caller's connection and transaction. The
 * lookup members scan the list and return the first match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix
{
    public class CekSenetHareketList : List<CekSenetHareket>
    {
        /// <summary>
        /// Load calls this first, so each Load replaces the list's contents instead of adding to
        /// them.
        /// </summary>
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// SqlWhere and SqlOrder are appended as raw SQL text, and an empty string leaves that
        /// clause out. A SqlException during the fill returns a failed result tagged
        /// "DB.SqlSelect". Otherwise the result carries the row count as text, for example "3" for
        /// three rows.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strSql = "select * from CekSenetHareket";
            if (SqlWhere != "") strSql += " where " + SqlWhere;
            if (SqlOrder != "") strSql += " order by " + SqlOrder;
            strSql += ";";

            DataTable dtb = new DataTable();
            SqlDataAdapter dat = new SqlDataAdapter(strSql, scn);
            // The select runs inside the caller's transaction, so it sees that transaction's
            // uncommitted rows.
            dat.SelectCommand.Transaction = trn;
            try
            {
                dat.Fill(dtb);
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                dat.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }

            dat.Dispose();

            string strAffected = dtb.Rows.Count.ToString();

            foreach (DataRow dr in dtb.Rows)
            {
                // ID, CekSenetID, Tarih and SiraNo are cast directly, so a DBNull in any of them
                // throws here. Nothing in this method catches that exception.
                CekSenetHareket cek_senet_hareket = new CekSenetHareket((long)dr["ID"], (long)dr["CekSenetID"], (DateTime)dr["Tarih"], (int)dr["SiraNo"]);
                if (dr["IslemTipi"] != DBNull.Value) cek_senet_hareket.IslemTipi = (CekSenetHareket.CS_IslemTipi)dr["IslemTipi"];
                if (dr["DTutar"] != DBNull.Value) cek_senet_hareket.DTutar = (double)dr["DTutar"];
                if (dr["Kur"] != DBNull.Value) cek_senet_hareket.Kur = (double)dr["Kur"];
                if (dr["Aciklama"] != DBNull.Value) cek_senet_hareket.Aciklama = (string)dr["Aciklama"];
                if (dr["CariID"] != DBNull.Value) cek_senet_hareket.CariID = (long)dr["CariID"];
                if (dr["KarsiCariID"] != DBNull.Value) cek_senet_hareket.KarsiCariID = (long)dr["KarsiCariID"];
                if (dr["BordroTarih"] != DBNull.Value) cek_senet_hareket.BordroTarih = (DateTime)dr["BordroTarih"];
                if (dr["BordroSNo"] != DBNull.Value) cek_senet_hareket.BordroSNo = (string)dr["BordroSNo"];
                if (dr["KaynakTip"] != DBNull.Value) cek_senet_hareket.KaynakTip = (string)dr["KaynakTip"];
                if (dr["KaynakID"] != DBNull.Value) cek_senet_hareket.KaynakID = (long)dr["KaynakID"];
                // The whole result is already in the DataTable, so the connection is free for the
                // extra queries each item may issue.
                cek_senet_hareket.LoadDetails(scn, trn);

                Add(cek_senet_hareket);
            }
            dtb.Dispose();

            return new priraTia.ResultInfo(true, strAffected);
        }
        
        /// <summary>
        /// A match needs all three fields to be equal. Tarih is compared with DateTime inequality,
        /// so the time part must match to the tick. Returns -1 when no item matches.
        /// </summary>
        public int IndexOf(long CekSenetID, DateTime Tarih, int SiraNo)
        {
            foreach (CekSenetHareket cek_senet_hareket in this)
            {
                bool bFound = true;
                if (cek_senet_hareket.CekSenetID != CekSenetID) bFound = false;
                if (cek_senet_hareket.Tarih != Tarih) bFound = false;
                if (cek_senet_hareket.SiraNo != SiraNo) bFound = false;
                if (bFound) return base.IndexOf(cek_senet_hareket);
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when IndexOf finds no match.
        /// </summary>
        public virtual CekSenetHareket this[long CekSenetID, DateTime Tarih, int SiraNo]
        {
            get
            {
                int iFoundIndex;
                iFoundIndex = IndexOf(CekSenetID, Tarih, SiraNo);
                if (iFoundIndex < 0) return null;
                return base[iFoundIndex];
            }
        }
    }
}
