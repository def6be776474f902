using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using priraTia;

namespace pumaArac
{
    public class AracGuzergahDetayList : List<AracGuzergahDetay>
    {
        public void Init()
        {
            Clear();
        }

    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracGuzergahDetay";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            if (SqlOrder != "")
                strSelect += " order by " + SqlOrder;
            strSelect += ";";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Transaction = trn;
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            string strResult = dt.Rows.Count.ToString();

        foreach (DataRow dr in dt.Rows)
            {

                AracGuzergahDetay obj = new AracGuzergahDetay((long)dr["GuzergahID"], (int)dr["SiraNo"]);
                if (dr["Bolge"] != DBNull.Value)
                    obj.Bolge = (string)dr["Bolge"];
                if (dr["CariID"] != DBNull.Value)
                    obj.CariID = (long)dr["CariID"];
                if (dr["Mesafe"] != DBNull.Value)
                    obj.Mesafe = (double)dr["Mesafe"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    public int IndexOf(long GuzergahID, int SiraNo)
        {
            bool blnFound;

        foreach (AracGuzergahDetay obj in this)
            {
                blnFound = true;
                if (obj.GuzergahID != GuzergahID)
                    blnFound = false;
                if (obj.SiraNo != SiraNo)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    public virtual AracGuzergahDetay this[long GuzergahID, int SiraNo]
        {
            get
            {
                int intIndex = IndexOf(GuzergahID, SiraNo);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }
}
