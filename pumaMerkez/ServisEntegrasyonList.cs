/*
 * Holds ServisEntegrasyon items loaded from KSE00000 with a caller-given filter and sort order,
 * and finds items by their three key values. Load empties the list and fills a DataTable. It then
 * builds each item with the key constructor, which does no database access, and copies the
 * non-null columns in through the setters. Lookups scan the list in order and return the first
 * match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisEntegrasyonList : List<ServisEntegrasyon>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// SqlWhere and SqlOrder are appended as written, and an empty string leaves out that
        /// clause. On success the message is the row count as text, for example "3" for three rows,
        /// and the list holds exactly those rows in query order.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            // Clearing before the query means a failed select leaves the list empty instead of
            // holding the previous results.
            Init();

            string strSQL;

            strSQL = "select * from KSE00000";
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
            // The adapter is released right after Fill; the rows are read from the DataTable,
            // which no longer needs it.
            objAdapter.Dispose();

            string strResult;
            strResult = objTable.Rows.Count.ToString();

            foreach (DataRow objItemRow in objTable.Rows)
            {
                // The key columns are cast with no DBNull check, so a null key value throws
                // InvalidCastException and stops the load partway through.
                ServisEntegrasyon objItem = new ServisEntegrasyon((string)objItemRow["KSE01543"], (string)objItemRow["KSE09522"], (Int64)objItemRow["KSE02877"]);
                if (objItemRow["KSE01632"] != DBNull.Value)
                {
                    objItem.Kayit = (string)objItemRow["KSE01632"];
                }
                if (objItemRow["KSE05938"] != DBNull.Value)
                {
                    objItem.Entegrason = (ServisEntegrasyon.Entegrasyon)objItemRow["KSE05938"];
                }
                if (objItemRow["KSE06851"] != DBNull.Value)
                {
                    objItem.KayitZamani = (DateTime)objItemRow["KSE06851"];
                }
                if (objItemRow["KSE16115"] != DBNull.Value)
                {
                    objItem.EntegrasyonZamani = (DateTime)objItemRow["KSE16115"];
                }
                if (objItemRow["KSE04528"] != DBNull.Value)
                {
                    objItem.HataMesaj = (string)objItemRow["KSE04528"];
                }

                Add(objItem);
            }
            objTable.Dispose();

            return new ResultInfo(true, strResult, null);
        }
        
        /// <summary>
        /// Compares with string equality, which is case-sensitive. The match is then located again
        /// through List.IndexOf, which for this class compares references. Returns -1 when nothing
        /// matches.
        /// </summary>
        public int IndexOf(string Firma, string IslemReferans, Int64 KayitNo)
        {
            bool Ok;
            foreach (ServisEntegrasyon fndItem in this)
            {
                Ok = true;
                if (fndItem.Firma != Firma) { Ok = false; }
                if (fndItem.IslemReferans != IslemReferans) { Ok = false; }
                if (fndItem.KayitNo != KayitNo) { Ok = false; }

                if (Ok)
                {
                    return base.IndexOf(fndItem);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no item has the given key.
        /// </summary>
        public virtual ServisEntegrasyon this[string Firma, string IslemReferans, Int64 KayitNo]
        {
            get
            {
                int index = IndexOf(Firma, IslemReferans, KayitNo);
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
