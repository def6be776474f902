using System;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaArac
{
    public class AracGuzergahDetay
    {
        private long m_lngGuzergahID;
        public long GuzergahID { get { return m_lngGuzergahID; } }
        private int m_intSiraNo;
        public int SiraNo { get { return m_intSiraNo; } }
        private string m_strBolge;
        public string Bolge { get { return m_strBolge; } set { m_strBolge = value; } }
        private long m_lngCariID;
        public long CariID { get { return m_lngCariID; } set { m_lngCariID = value; } }
        private double m_dblMesafe;
        public double Mesafe { get { return m_dblMesafe; } set { m_dblMesafe = value; } }

    private void Init()
        {
            m_lngGuzergahID = 0;
            m_intSiraNo = 0;
            m_strBolge = "";
            m_lngCariID = 0;
            m_dblMesafe = 0;
        }

    public AracGuzergahDetay()
        {
            Init();
        }

    public AracGuzergahDetay(long GuzergahID, int SiraNo)
        {
            Init();
            m_lngGuzergahID = GuzergahID;
            m_intSiraNo = SiraNo;
        }

    public AracGuzergahDetay(SqlConnection scn, SqlTransaction trn, long GuzergahID, int SiraNo)
        {
            Init();
            m_lngGuzergahID = GuzergahID;
            m_intSiraNo = SiraNo;
            Load(scn, trn, "GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString());
        }

    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracGuzergahDetay";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            strSelect += ";";
            SqlCommand cmdSelect = new SqlCommand(strSelect, scn, trn);
            SqlDataReader rdrSelect;
            try { rdrSelect = cmdSelect.ExecuteReader(); }
            catch (SqlException ex)
            {
                cmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            if (rdrSelect.Read())
            {
                strResult = "Data.Found";
                if (rdrSelect["GuzergahID"] != DBNull.Value)
                    m_lngGuzergahID = (long)rdrSelect["GuzergahID"];
                if (rdrSelect["SiraNo"] != DBNull.Value)
                    m_intSiraNo = (int)rdrSelect["SiraNo"];
                if (rdrSelect["Bolge"] != DBNull.Value)
                    m_strBolge = rdrSelect["Bolge"].ToString();
                if (rdrSelect["CariID"] != DBNull.Value)
                    m_lngCariID = (long)rdrSelect["CariID"];
                if (rdrSelect["Mesafe"] != DBNull.Value)
                    m_dblMesafe = (double)rdrSelect["Mesafe"];
            }
            else
                strResult = "Data.NotFound";
            rdrSelect.Close();
            rdrSelect.Dispose();

            return new ResultInfo(true, strResult);
        }

    public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            string strSelect = "select * from AracGuzergahDetay where GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            SqlCommandBuilder cmdBldr = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;
            DataTable dt = new DataTable();
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                da.InsertCommand = cmdBldr.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cmdBldr.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            dr["GuzergahID"] = m_lngGuzergahID;
            dr["SiraNo"] = m_intSiraNo;
            dr["Bolge"] = m_strBolge;
            dr["CariID"] = m_lngCariID;
            dr["Mesafe"] = m_dblMesafe;
            if (!blnUpdate) dt.Rows.Add(dr);
            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            cmdBldr.Dispose();
            da.Dispose();

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "GuzergahDetay", m_lngGuzergahID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }

    public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

    public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracGuzergahDetay where GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString(), scn, trn);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "GuzergahDetay", m_lngGuzergahID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }
    }
}
