/*
 * Holds ServisFirmaBaglanti items loaded from SFB00000 with a caller-given filter and sort order,
 * and finds items by ServisTip and Kod. Load empties the list and reads all rows into a DataTable.
 * It then builds each item with the constructor that takes ID, ServisTip and Kod, and fills the
 * non-null data columns through the setters. Lookups scan the list in order and return the first
 * match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisFirmaBaglantiList : List<ServisFirmaBaglanti>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// The filter and order strings are appended as given, and an empty string leaves out that
        /// clause. A successful result carries the row count as text. A failed select returns
        /// "DB.SqlSelect" with the list already cleared.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strSQL;

            strSQL = "select * from SFB00000";
            if (SqlWhere != "")
            {
                strSQL = strSQL + " where " + SqlWhere;
            }
            if (SqlOrder != "")
            {
                strSQL = strSQL + " order by " + SqlOrder;
            }
            strSQL = strSQL + ";";


            DataTable objTable;
            SqlDataAdapter objAdapter;

            objTable = new DataTable();
            objAdapter = new SqlDataAdapter(strSQL, scn);
            objAdapter.SelectCommand.Transaction = trn;
            try
            {
                objAdapter.Fill(objTable);
            }
            catch (SqlException e)
            {
                objTable.Dispose();
                objAdapter.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }
            objAdapter.Dispose();

            string strResult;
            strResult = objTable.Rows.Count.ToString();

            foreach (DataRow objItemRow in objTable.Rows)
            {
                // SFB00209, SFB04750 and SFB00597 are cast with no DBNull check, so a null in any
                // of them throws InvalidCastException during the loop.
                ServisFirmaBaglanti objItem = new ServisFirmaBaglanti((Int64)objItemRow["SFB00209"], (int)objItemRow["SFB04750"], (string)objItemRow["SFB00597"]);
                if (objItemRow["SFB01054"] != DBNull.Value)
                {
                    objItem.Isim = (string)objItemRow["SFB01054"];
                }
                if (objItemRow["SFB01543"] != DBNull.Value)
                {
                    objItem.Firma = (string)objItemRow["SFB01543"];
                }
                if (objItemRow["SFB03676"] != DBNull.Value)
                {
                    objItem.FirmaYil = (int)objItemRow["SFB03676"];
                }
                if (objItemRow["SFB00428"] != DBNull.Value)
                {
                    objItem.IPA = (string)objItemRow["SFB00428"];
                }
                if (objItemRow["SFB05505"] != DBNull.Value)
                {
                    objItem.APIAnahtar = (string)objItemRow["SFB05505"];
                }

                Add(objItem);
            }
            objTable.Dispose();

            return new ResultInfo(true, strResult, null);
        }
        
        /// <summary>
        /// Matches on ServisTip and Kod only, not on ID, with a case-sensitive string comparison
        /// for Kod. Returns -1 when nothing matches.
        /// </summary>
        public int IndexOf(int ServisTip, string Kod)
        {
            bool Ok;
            foreach (ServisFirmaBaglanti fndItem in this)
            {
                Ok = true;
                if (fndItem.ServisTip != ServisTip) { Ok = false; }
                if (fndItem.Kod != Kod) { Ok = false; }

                if (Ok)
                {
                    return base.IndexOf(fndItem);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null when no item matches, so callers must check before using the result.
        /// </summary>
        public virtual ServisFirmaBaglanti this[int ServisTip, string Kod]
        {
            get
            {
                int index = IndexOf(ServisTip, Kod);
                if (index < 0)
                {
                    return null;
                }
                else
                {
                    return this[index];
                }
            }
        }
    }
}
