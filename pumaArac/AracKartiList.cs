using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using priraTia;

namespace pumaArac
{
    public class AracKartiList : List<AracKarti>
    {
        public void Init()
        {
            Clear();
        }

    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracKarti";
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
                AracKarti obj = new AracKarti((string)dr["Plaka"]);
                if (dr["DepoID"] != DBNull.Value)
                    obj.DepoID = (long)dr["DepoID"];
                if (dr["Marka"] != DBNull.Value)
                    obj.Marka = (string)dr["Marka"];
                if (dr["Model"] != DBNull.Value)
                    obj.Model = (string)dr["Model"];
                if (dr["MotorNo"] != DBNull.Value)
                    obj.MotorNo = (string)dr["MotorNo"];
                if (dr["SaseNo"] != DBNull.Value)
                    obj.SaseNo = (string)dr["SaseNo"];
                if (dr["TezgahID"] != DBNull.Value)
                    obj.TezgahID = (long)dr["TezgahID"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    public int IndexOf(string Plaka)
        {
            bool blnFound;

        foreach (AracKarti obj in this)
            {
                blnFound = true;
                if (obj.Plaka != Plaka)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    public virtual AracKarti this[string Plaka]
        {
            get
            {
                int intIndex = IndexOf(Plaka);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }
}
