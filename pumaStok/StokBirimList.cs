/*
 * Loads StokBirim rows into a list and finds units by stock ID and unit name. Load clears the list
 * first, so a failed select leaves it empty, and it reports the row count as its message.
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
    public class StokBirimList : List<StokBirim>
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
            string strSql = "select * from StokBirim";
            // The where and order fragments are appended verbatim; empty strings leave them out.
            if (SqlWhere != "") strSql = strSql + " where " + SqlWhere;
            if (SqlOrder != "") strSql = strSql + " order by " + SqlOrder;
            strSql = strSql + ";";
            //--------------------
            //Data Table, DataAdapter, DA fill
            DataTable tblData = new DataTable();
            // The select runs in the caller's transaction, which SqlClient requires when one is
            // open on the connection.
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
            StokBirim objItem;
            // The row count is captured for the success message.
            string strRows = tblData.Rows.Count.ToString();
            foreach (DataRow recData in tblData.Rows)
            {
                // Values go through the setters, so unlike StokBirim.Load no Degisken adjustment
                // happens: a row with Carpan 0 and Degisken 0 stays Degisken false here.
                objItem = new StokBirim((long)recData["StokID"], recData["Birim"].ToString().Trim());
                if (recData["Carpan"] != DBNull.Value) objItem.Carpan = (double)recData["Carpan"];
                if (recData["Bolen"] != DBNull.Value) objItem.Bolen = (double)recData["Bolen"];
                if (recData["Degisken"] != DBNull.Value) objItem.Degisken = (bool)recData["Degisken"];
                if (recData["Siparis"] != DBNull.Value) objItem.Siparis = (bool)recData["Siparis"];
                if (recData["Masa"] != DBNull.Value) objItem.Masa = (bool)recData["Masa"];

                this.Add(objItem);
            }

            //kapat, dispose
            tblData.Dispose();
            return new ResultInfo(true, strRows, null);

        }
        //-----------------------
        public int IndexOf(long StokID, string Birim)
        {
            bool found;
            // Returns the first unit with an equal StokID and an equal trimmed Birim, compared
            // ordinally and case-sensitively, so pass a trimmed name.
            foreach (StokBirim objItemX in this)
            {
                found = true;
                if (objItemX.StokID != StokID) found = false;
                if (objItemX.Birim != Birim) found = false;
                // List.IndexOf compares references here because StokBirim does not override
                // Equals, so this gives the found item's own position.
                if (found == true) return (this.IndexOf(objItemX));
            }
            return -1;
        }
        //-----------------------
        public virtual StokBirim this[long StokID, string Birim]
        {
            get
            {
                int intIndex = this.IndexOf(StokID, Birim);
                // An absent key returns null.
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }

    }
}
