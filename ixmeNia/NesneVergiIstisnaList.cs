/*
 * Reads rows of the NesneVergiIstisna table into this list and finds an entry by its three-part
 * key of record kind, record id and line number. Load clears the list, runs a select built from
 * optional where and order-by text inside the caller's transaction and adds one NesneVergiIstisna
 * per row. IndexOf and the three-argument indexer then scan that list for an exact key match.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;


namespace ixmeNia
{
    public class NesneVergiIstisnaList : List<NesneVergiIstisna>
    {
        public void Init()
        {
            this.Clear();
        }

        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, String SqlWhere, String SqlOrder)
        {
            Init();

            String strSql = @"select * from NesneVergiIstisna";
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
                // NesneID must be a non-null bigint and KalemNo a non-null int, while a missing
                // IstisnaKod stays 0 and a missing IstisnaBilgi stays "".
                NesneVergiIstisna n = new NesneVergiIstisna((String)r["NesneTip"], (Int64)r["NesneID"], (Int32)r["KalemNo"]);
                if (r["IstisnaKod"] != DBNull.Value) n.IstisnaKod = (Int32)r["IstisnaKod"];
                if (r["IstisnaBilgi"] != DBNull.Value) n.IstisnaBilgi = (String)r["IstisnaBilgi"];
                this.Add(n);
            }

            oTable.Dispose();

            // Success carries the loaded row count as text, for example "0" when the filter
            // matches nothing.
            return new priraTia.ResultInfo(true, strResult, null);
        }
        
        public Int32 IndexOf(String NesneTip, Int64 NesneID, Int32 KalemNo)
        {
            foreach (NesneVergiIstisna n in this)
            {
                Boolean Bulundu = true;
                if (n.NesneTip != NesneTip) Bulundu = false;
                if (n.NesneID != NesneID) Bulundu = false;
                if (n.KalemNo != KalemNo) Bulundu = false;
                // An item matches only when all three parts are equal, so for the key
                // ("StokKarti", 5, 1) an entry ("StokKarti", 5, 2) is skipped.
                if (Bulundu) return base.IndexOf(n);
            }
            return -1;
        }

		public virtual NesneVergiIstisna this[String NesneTip, Int64 NesneID, Int32 KalemNo]
		{
            get
            {
                int i = this.IndexOf(NesneTip, NesneID, KalemNo);
                // Returns null when no entry has that key.
                if (i < 0) return null;
                else return base[i];
            }
		}
    }
}
