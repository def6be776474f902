/*
 * Reads rows of the ED_VergiIstisna table into this list and finds them by integer exemption code.
 * Load clears the list, builds a select from optional where and order-by text, fills a DataTable
 * within the caller's transaction and adds one ED_VergiIstisna per row, which IndexOf then scans
 * by Kod.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;


namespace ixmeNia
{
    public class ED_VergiIstisnaList : List<ED_VergiIstisna>
    {
        public void Init()
        {
            this.Clear();
        }

        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder)
        {
            Init();

            String strSql = @"select * from ED_VergiIstisna";
            if (SqlWhere != "") strSql += " where " + SqlWhere;
            if (SqlOrder != "") strSql += " order by " + SqlOrder;
            strSql += ";";

            DataTable oTable = new DataTable();
            SqlDataAdapter oDataAdapter = new SqlDataAdapter(strSql, scn);
            oDataAdapter.SelectCommand.Transaction = trn;
            try
            {
                oDataAdapter.Fill(oTable);
            }
            catch (SqlException e)
            {
                oTable.Dispose();
                oDataAdapter.Dispose();
                // Only SqlException is caught and reported as a failed ResultInfo, and the list
                // stays empty because Init ran before the query.
                return new priraTia.ResultInfo(false, "DB.SqlSelect", e);
            }
            oDataAdapter.Dispose();

            String strResult;
            strResult = oTable.Rows.Count.ToString();

            foreach (DataRow r in oTable.Rows)
            {
                // The unboxing cast needs Kod to be a non-null int column, since a bigint or null
                // value throws InvalidCastException.
                ED_VergiIstisna n = new ED_VergiIstisna((Int32)r["Kod"]);
                if (r["Isim"] != DBNull.Value) n.Isim = (String)r["Isim"];
                this.Add(n);
            }

            oTable.Dispose();

            return new priraTia.ResultInfo(true, strResult, null);
        }
        
        public Int32 IndexOf(Int32 Kod)
        {
            foreach (ED_VergiIstisna n in this)
            {
                Boolean Bulundu = true;
                if (n.Kod != Kod) Bulundu = false;
                // base.IndexOf locates this same object, so the first item with a matching Kod
                // wins, and -1 means no match.
                if (Bulundu) return base.IndexOf(n);
            }
            return -1;
        }

    }
}
