/*
 * Holds the ReceteDetay rows a query returns and finds them by their three-part key. Load replaces
 * the whole contents from the database. IndexOf and the indexer search only what is already
 * loaded, with no database access.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaUretim
{
    public class ReceteDetayList : List<ReceteDetay>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears the list first, so after a failed query the list is empty. An empty SqlWhere or
        /// SqlOrder leaves that clause out. On success the message is the row count as text, such
        /// as "3".
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strCmd = "select * from " + "ReceteDetay";
            if (SqlWhere != "") strCmd = strCmd + " where " + SqlWhere;
            if (SqlOrder != "") strCmd = strCmd + " order by " + SqlOrder;
            strCmd += ";";

            DataTable dta = new DataTable();
            SqlDataAdapter sda = new SqlDataAdapter(strCmd, scn);
            sda.SelectCommand.Transaction = trn;

            try
            {
                sda.Fill(dta);
            }
            catch (SqlException ex)
            {
                dta.Dispose();
                sda.Dispose();

                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            sda.Dispose();

            string strResult = dta.Rows.Count.ToString();
            foreach (DataRow drw in dta.Rows)
            {
                // ReceteID, StokID and BayatStok are cast without a DBNull check, so those columns
                // must be non-null. The other columns keep the ReceteDetay defaults when null.
                ReceteDetay Nesne = new ReceteDetay((long)drw["ReceteID"], (long)drw["StokID"], (bool)drw["BayatStok"]);

                if (drw["Birim"] != System.DBNull.Value) Nesne.Birim = drw["Birim"].ToString();
                if (drw["Miktar"] != System.DBNull.Value) Nesne.Miktar = (double)drw["Miktar"];
                if (drw["FireMiktar"] != System.DBNull.Value) Nesne.FireMiktar = (double)drw["FireMiktar"];
                if (drw["FireYuzde"] != System.DBNull.Value) Nesne.FireYuzde = (double)drw["FireYuzde"];
                if (drw["AlternatifStok"] != System.DBNull.Value) Nesne.AlternatifStok = (bool)drw["AlternatifStok"];

                Add(Nesne);
            }

            dta.Dispose();

            return new ResultInfo(true, strResult);
        }

        /// <summary>
        /// Linear search that returns the first match or -1. IndexOf(Nesne) then uses the base List
        /// search to find the position of that same instance.
        /// </summary>
        public int IndexOf(long ReceteID, long StokID, bool BayatStok)
        {
            bool blnFound;

            foreach (ReceteDetay Nesne in this)
            {
                blnFound = true;
                if (Nesne.ReceteID != ReceteID) blnFound = false;
                if (Nesne.StokID != StokID) blnFound = false;
                if (Nesne.BayatStok != BayatStok) blnFound = false;
                if (blnFound) return IndexOf(Nesne);
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no loaded item has this key.
        /// </summary>
        public virtual ReceteDetay this[long ReceteID, long StokID, bool BayatStok]
        {
            get
            {
                int intIndex = IndexOf(ReceteID, StokID, BayatStok);
                if (intIndex < 0) return null;
                return this[intIndex];
            }
        }
    }
}
