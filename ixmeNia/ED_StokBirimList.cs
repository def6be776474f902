/*
 * Reads rows of the ED_StokBirim table into this list and finds them by unit code. Load clears the
 * list, builds a select from optional where and order-by text, fills a DataTable within the
 * caller's transaction and turns each row into an ED_StokBirim. IndexOf and the string indexer
 * then scan the loaded items by Kod.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;


namespace ixmeNia
{
    public class ED_StokBirimList : List<ED_StokBirim>
    {
        public void Init()
        {
            this.Clear();
        }

        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder)
        {
            Init();

            String strSql = @"select * from ED_StokBirim";
            // With SqlWhere "Kod='AD'" and SqlOrder "Isim" the text becomes "select * from
            // ED_StokBirim where Kod='AD' order by Isim;", and an empty string drops its clause.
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
                return new priraTia.ResultInfo(false, "DB.SqlSelect", e);
            }
            oDataAdapter.Dispose();

            String strResult;
            strResult = oTable.Rows.Count.ToString();

            foreach (DataRow r in oTable.Rows)
            {
                // Kod has no DBNull check and must hold a value, while a null Isim or Kisaltma
                // keeps the default "".
                ED_StokBirim n = new ED_StokBirim((String)r["Kod"]);
                if (r["Isim"] != DBNull.Value) n.Isim = (String)r["Isim"];
                if (r["Kisaltma"] != DBNull.Value) n.Kisaltma = (String)r["Kisaltma"];
                this.Add(n);
            }

            oTable.Dispose();

            return new priraTia.ResultInfo(true, strResult, null);
        }
        
        public Int32 IndexOf(String Kod)
        {
            foreach (ED_StokBirim n in this)
            {
                Boolean Bulundu = true;
                if (n.Kod != Kod) Bulundu = false;
                if (Bulundu) return base.IndexOf(n);
            }
            return -1;
        }

		public virtual ED_StokBirim this[String Kod]
		{
            get
            {
                int i = this.IndexOf(Kod);
                // Returns null, not an exception, for an unknown Kod.
                if (i < 0) return null;
                else return base[i];
            }
		}
    }
}
