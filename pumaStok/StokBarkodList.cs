/*
 * Loads StokBarkod rows into a list and looks entries up by their three-part key. Load clears the
 * list first, so a failed select leaves it empty, and it reports the row count as its message
 * text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;
using pumaMaliyet;

namespace pumaStok
{
    public class StokBarkodList : List<StokBarkod>
    {
        public void Init()
        {
            this.Clear();
        }
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            //--------------------
            //Sql Str
            string strSql = "select * from StokBarkod";
            // SqlWhere and SqlOrder are appended verbatim; pass empty strings to leave out either
            // clause.
            if (SqlWhere != "") strSql = strSql + " where " + SqlWhere;
            if (SqlOrder != "") strSql = strSql + " order by " + SqlOrder;
            strSql = strSql + ";";
            //--------------------
            //Data Table, DataAdapter, DA fill
            DataTable tblData = new DataTable();
            SqlDataAdapter objDA = new SqlDataAdapter(strSql, scn);
            objDA.SelectCommand.Transaction = trn;
            try
            {
                objDA.Fill(tblData);
            }
            catch (SqlException SqlExc)
            {
                tblData.Dispose();
                objDA.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", SqlExc);
            }
            //-----------------------
            objDA.Dispose();

            //-----------------------
            //List ekleme
            StokBarkod objItem;
            // The count is taken before the loop and returned as the success message, for example
            // "3" for three rows.
            string strRows = tblData.Rows.Count.ToString();
            foreach (DataRow recData in tblData.Rows)
            {
                // Each object is built with the trimmed key; the optional columns are set only
                // when they are not DBNull and otherwise keep the Init defaults.
                objItem = new StokBarkod((long)recData["StokID"], recData["StokBirim"].ToString().Trim(), recData["Barkod"].ToString().Trim());
                if (recData["BarkodTip"] != DBNull.Value) objItem.BarkodTip = (StokBarkod.BarkodTipi)recData["BarkodTip"];
                if (recData["BarkodFormat"] != DBNull.Value) objItem.BarkodFormat = recData["BarkodFormat"].ToString().Trim();
                if (recData["MiktarCarpan"] != DBNull.Value) objItem.MiktarCarpan = (double)recData["MiktarCarpan"];
                if (recData["FiyatCarpan"] != DBNull.Value) objItem.FiyatCarpan = (double)recData["FiyatCarpan"];

                this.Add(objItem);
            }

            //kapat, dispose
            tblData.Dispose();
            return new ResultInfo(true, strRows, null);

        }
        //-----------------------
        public int IndexOf(long StokID, string StokBirim, string Barkod)
        {
            bool found;
            // A linear scan for the first item whose StokID, trimmed StokBirim and trimmed Barkod
            // equal the arguments under ordinal, case-sensitive comparison, so callers should pass
            // trimmed text.
            foreach (StokBarkod objItemX in this)
            {
                found = true;
                if (objItemX.StokID != StokID) found = false;
                if (objItemX.StokBirim != StokBirim) found = false;
                if (objItemX.Barkod != Barkod) found = false;
                // The position comes from List.IndexOf, which compares references for this class
                // because it does not override Equals, so it returns the index of this very item.
                if (found == true) return (this.IndexOf(objItemX));
            }
            return -1;
        }
        //-----------------------
        public virtual StokBarkod this[long StokID, string StokBirim, string Barkod]
        {
            get
            {
                int intIndex = this.IndexOf(StokID, StokBirim, Barkod);
                // A missing key gives null rather than an exception.
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }

    }
}
