/*
 * Loads StokSonFiyat rows into a list of StokSonFiyat objects using a caller-supplied where clause
 * and order, then finds entries by their full eight-part key. Load clears the list, fills a
 * DataTable in one query and builds each object through the key constructor, then sets the value
 * properties. IndexOf and the eight-key indexer scan the loaded items linearly, so lookups only
 * see what the last Load brought in.
 */
#region [using]
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;
#endregion

namespace pumaStok
{
    public class StokSonFiyatList : List<StokSonFiyat>
    {
        /// <summary>Clears list.</summary>
        public void Init()
        {
            // Clear the list.
            this.Clear();
        }

        /// <summary>Loads a StokSonFiyatList from database using a sql where string.</summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            // The list is cleared first, so after a failed select it is left empty rather than
            // holding earlier results.
            this.Init();
            // Create SQL Command
            string strSql = "select * from StokSonFiyat";
            // Empty strings leave out the where and order clauses. For example, "StokID=5" and
            // "Tarih desc" produce "select * from StokSonFiyat where StokID=5 order by Tarih
            // desc;".
            if (SqlWhere != "")
            {
                strSql = strSql + " where " + SqlWhere;
            }
            if (SqlOrder != "")
            {
                strSql = strSql + " order by " + SqlOrder;
            }
            strSql += ";";
            DataTable dtb = new DataTable();
            // Fill Data
            SqlDataAdapter da = new SqlDataAdapter(strSql, scn);
            da.SelectCommand.Transaction = trn;
            try
            {
                // On a SqlException the list stays empty and the result is a "DB.SqlSelect"
                // failure with the exception.
                da.Fill(dtb);
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            // Load Records to List
            string strResult = dtb.Rows.Count.ToString();
            foreach (DataRow dr in dtb.Rows)
            {
                // The key columns are cast directly, while the value columns below are first
                // checked for DBNull. A null value column keeps the Init default; for Tarih that
                // is the time of loading.
                StokSonFiyat objStokSonFiyat = new StokSonFiyat(
                    (StokHareket.StokIslemTipi)dr["IslemTipi"],
                    (int)dr["ListeNo"],
                    (int)dr["VadeGun"],
                    (long)dr["CariID"],
                    (long)dr["StokID"],
                    (bool)dr["BayatStok"],
                    (string)dr["StokBirim"],
                    (string)dr["ParaBirimi"]
                );
                // Fill other class fields
                if (dr["Tarih"] != DBNull.Value)
                {
                    objStokSonFiyat.Tarih = (DateTime)dr["Tarih"];
                }
                if (dr["Fiyat"] != DBNull.Value)
                {
                    objStokSonFiyat.Fiyat = (double)dr["Fiyat"];
                }
                if (dr["AltLimit"] != DBNull.Value)
                {
                    objStokSonFiyat.AltLimit = (double)dr["AltLimit"];
                }
                if (dr["UstLimit"] != DBNull.Value)
                {
                    objStokSonFiyat.UstLimit = (double)dr["UstLimit"];
                }
                if (dr["IskontoYuzde"] != DBNull.Value)
                {
                    objStokSonFiyat.IskontoYuzde = (double)dr["IskontoYuzde"];
                }
                if (dr["IskontoTutar"] != DBNull.Value)
                {
                    objStokSonFiyat.IskontoTutar = (double)dr["IskontoTutar"];
                }

                // Items are appended in the order the rows arrive, so SqlOrder decides the list
                // order.
                this.Add(objStokSonFiyat);
            }
            dtb.Dispose();
            return new ResultInfo(true, strResult, null);
        }

        /// <summary>Get index of a StokSonFiyat.</summary>
        public int IndexOf(StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, string ParaBirimi)
        {
            // Returns the position of the first item whose eight key values all match. Strings are
            // compared with the ordinal, case-sensitive != operator.
            foreach (StokSonFiyat objStokSonFiyat in this)
            {
                bool check = true;
                if (objStokSonFiyat.IslemTipi != IslemTipi)
                {
                    check = false;
                }
                if (objStokSonFiyat.ListeNo != ListeNo)
                {
                    check = false;
                }
                if (objStokSonFiyat.VadeGun != VadeGun)
                {
                    check = false;
                }
                if (objStokSonFiyat.CariID != CariID)
                {
                    check = false;
                }
                if (objStokSonFiyat.StokID != StokID)
                {
                    check = false;
                }
                if (objStokSonFiyat.BayatStok != BayatStok)
                {
                    check = false;
                }
                if (objStokSonFiyat.StokBirim != StokBirim)
                {
                    check = false;
                }
                if (objStokSonFiyat.ParaBirimi != ParaBirimi)
                {
                    check = false;
                }

                //If all the fields match we found the match
                if (check)
                {
                    // The matched object is looked up again in the base list to turn it into a
                    // position.
                    return base.IndexOf(objStokSonFiyat);
                }
            }
            // -1 means no loaded item has this key.
            return -1;
        }

        /// <summary>default property for retrieving a StokSonFiyat from the list using KeyIndex field.</summary>
        public virtual StokSonFiyat this[StokHareket.StokIslemTipi IslemTipi, int ListeNo, int VadeGun, long CariID, long StokID, bool BayatStok, string StokBirim, string ParaBirimi]
        {
            get
            {
                // Returns null when the key is not in the list, so a missing entry must be checked
                // for rather than caught.
                int i = this.IndexOf(IslemTipi, ListeNo, VadeGun, CariID, StokID, BayatStok, StokBirim, ParaBirimi);
                if (i >= 0)
                {
                    return base[i];
                }
                return null;
            }
        }
    }
}
