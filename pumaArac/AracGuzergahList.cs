using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using priraTia;

namespace pumaArac
{
    public class AracGuzergahList : List<AracGuzergah>
    {
        public void Init()
        {
            Clear();
        }

    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracGuzergah";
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
                AracGuzergah obj = new AracGuzergah((long)dr["ID"], (string)dr["Kod"]);
                if (dr["Isim"] != DBNull.Value)
                    obj.Isim = (string)dr["Isim"];
                if (dr["DinamikSevkiyat"] != DBNull.Value)
                    obj.DinamikSevkiyat = (bool)dr["DinamikSevkiyat"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    public int IndexOf(string Kod)
        {
            bool blnFound;

        foreach (AracGuzergah obj in this)
            {
                blnFound = true;
                if (obj.Kod != Kod)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    public virtual AracGuzergah this[string Kod]
        {
            get
            {
                int intIndex = IndexOf(Kod);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }
}
