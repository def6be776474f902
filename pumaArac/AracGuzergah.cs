using System;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaArac
{
    public class AracGuzergah
    {
        private long m_lngID;
        public long ID { get { return m_lngID; } }
        private string m_strKod;
        public string Kod { get { return m_strKod; } }
        private string m_strIsim;
        public string Isim { get { return m_strIsim; } set { m_strIsim = value; } }
        private bool m_blnDinamikSevkiyat;
        public bool DinamikSevkiyat { get { return m_blnDinamikSevkiyat; } set { m_blnDinamikSevkiyat = value; } }

    private void Init()
        {
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_blnDinamikSevkiyat = false;
        }

    public AracGuzergah()
        {
            Init();
        }

    public AracGuzergah(long ID, string Kod)
        {
            Init();
            m_lngID = ID;
            m_strKod = Kod;
        }

    public AracGuzergah(SqlConnection scn, SqlTransaction trn, string Kod)
        {
            Init();
            m_strKod = Kod;
            Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracGuzergah";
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
                if (rdrSelect["ID"] != DBNull.Value)
                    m_lngID = (long)rdrSelect["ID"];
                if (rdrSelect["Kod"] != DBNull.Value)
                    m_strKod = rdrSelect["Kod"].ToString();
                if (rdrSelect["Isim"] != DBNull.Value)
                    m_strIsim = rdrSelect["Isim"].ToString();
                if (rdrSelect["DinamikSevkiyat"] != DBNull.Value)
                    m_blnDinamikSevkiyat = (bool)rdrSelect["DinamikSevkiyat"];
            }
            else
                strResult = "Data.NotFound";
            rdrSelect.Close();
            rdrSelect.Dispose();

            return new ResultInfo(true, strResult);
        }

    public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi kit = NesneKayit.KayitIslemTipi.Insert;
            string strResult = "";
            bool blnUpdate = false;

            string strSelect = "select * from AracGuzergah where Kod=@Kod";
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod);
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
                kit = NesneKayit.KayitIslemTipi.Update;
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cmdBldr.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            dr["ID"] = m_lngID;
            dr["Kod"] = m_strKod;
            dr["Isim"] = m_strIsim;
            dr["DinamikSevkiyat"] = m_blnDinamikSevkiyat;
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

            object obj = null;
            if (m_lngID == 0)
            {
                SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
                try { obj = cmd.ExecuteScalar(); }
                catch (SqlException ex)
                {
                    cmd.Dispose();
                    return new ResultInfo(false, "0 ID", ex);
                }
            }
            if (obj != null && obj != DBNull.Value)
                m_lngID = Convert.ToInt64(obj);
            if (m_lngID == 0)
                return new ResultInfo(false, "0 ID");

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "Guzergah", m_lngID);
            nkyGuzergah.KayitIslem = kit;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }

    public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngR = 0;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                cmd.CommandText = "if exists (select top 1 * from NesneBaglanti where HedefTip='Guzergah' and HedefID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngR > 0)
                {
                    cmd.Dispose();
                    return lngR;
                }
                cmd.CommandText = "if exists (select top 1 * from SevkiyatKayit where GuzergahID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngR > 0)
                {
                    cmd.Dispose();
                    return lngR;
                }
                cmd.CommandText = "if exists (select top 1 * from HavuzIslem where GuzergahID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
            }
            catch
            {
                cmd.Dispose();
                return -1;
            }

            cmd.Dispose();
            return lngR;
        }

    public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracGuzergah where Kod=@Kod", scn, trn);
            cmd.Parameters.AddWithValue("@Kod", m_strKod);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "Guzergah", m_lngID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }
    }
}
