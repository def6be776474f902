/*
 * Holds ServisFirmaVeri items loaded from SFV00000 with a caller-given filter and sort order, and
 * finds items by ServisID, VeriTip and VeriNo. Load empties the list, fills a DataTable and builds
 * each item from its key columns. It then copies NesneTip and NesneID through the setters when
 * they are not null. Lookups return the first match in list order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisFirmaVeriList : List<ServisFirmaVeri>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Appends the filter and order only when they are not empty. On success the message is the
        /// number of rows loaded as text. On failure it is "DB.SqlSelect", with the list left
        /// empty.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strSQL;

            strSQL = "select * from SFV00000";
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
                // The three key columns are cast with no DBNull check, so a null key throws
                // InvalidCastException partway through filling the list.
                ServisFirmaVeri objItem = new ServisFirmaVeri((Int64)objItemRow["SFV03369"], (string)objItemRow["SFV02884"], (int)objItemRow["SFV02106"]);
                if (objItemRow["SFV03705"] != DBNull.Value)
                {
                    objItem.NesneTip = (string)objItemRow["SFV03705"];
                }
                if (objItemRow["SFV02834"] != DBNull.Value)
                {
                    objItem.NesneID = (Int64)objItemRow["SFV02834"];
                }

                Add(objItem);
            }
            objTable.Dispose();

            return new ResultInfo(true, strResult, null);
        }
        
        /// <summary>
        /// Scans in list order with a case-sensitive comparison for VeriTip and returns the index
        /// of the first item whose three keys all match, or -1 when none do.
        /// </summary>
        public int IndexOf(Int64 ServisID, string VeriTip, int VeriNo)
        {
            bool Ok;
            foreach (ServisFirmaVeri fndItem in this)
            {
                Ok = true;
                if (fndItem.ServisID != ServisID) { Ok = false; }
                if (fndItem.VeriTip != VeriTip) { Ok = false; }
                if (fndItem.VeriNo != VeriNo) { Ok = false; }

                if (Ok)
                {
                    return base.IndexOf(fndItem);
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no item matches the three key values.
        /// </summary>
        public virtual ServisFirmaVeri this[Int64 ServisID, string VeriTip, int VeriNo]
        {
            get
            {
                int index = IndexOf(ServisID, VeriTip, VeriNo);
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
