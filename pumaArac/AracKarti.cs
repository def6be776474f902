using System;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaArac
{
    public class AracKarti
    {
        private long m_lngDepoID;
        public long DepoID { get { return m_lngDepoID; } set { m_lngDepoID = value; } }
        private string m_strMarka;
        public string Marka { get { return m_strMarka; } set { m_strMarka = value; } }
        private string m_strModel;
        public string Model { get { return m_strModel; } set { m_strModel = value; } }
        private string m_strPlaka;
        public string Plaka { get { return m_strPlaka; } }
        private string m_strMotorNo;
        public string MotorNo { get { return m_strMotorNo; } set { m_strMotorNo = value; } }
        private string m_strSaseNo;
        public string SaseNo { get { return m_strSaseNo; } set { m_strSaseNo = value; } }
        private long m_lngTezgahID;
        public long TezgahID { get { return m_lngTezgahID; } set { m_lngTezgahID = value; } }

        private void Init()
        {
            m_lngDepoID = 0;
            m_strMarka = "";
            m_strModel = "";
            m_strPlaka = "";
            m_strMotorNo = "";
            m_strSaseNo = "";
            m_lngTezgahID = 0;
        }

        public AracKarti()
        {
            Init();
        }

        public AracKarti(string Plaka)
        {
            Init();
            m_strPlaka = Plaka;
        }

        public AracKarti(SqlConnection scn, SqlTransaction trn, string Plaka)
        {
            Init();
            m_strPlaka = Plaka;
            Load(scn, trn, "Plaka='" + m_strPlaka.Replace("'", "''") + "'");
        }

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracKarti";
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
                if (rdrSelect["DepoID"] != DBNull.Value)
                    m_lngDepoID = (long)rdrSelect["DepoID"];
                if (rdrSelect["Marka"] != DBNull.Value)
                    m_strMarka = rdrSelect["Marka"].ToString();
                if (rdrSelect["Model"] != DBNull.Value)
                    m_strModel = rdrSelect["Model"].ToString();
                if (rdrSelect["Plaka"] != DBNull.Value)
                    m_strPlaka = rdrSelect["Plaka"].ToString();
                if (rdrSelect["MotorNo"] != DBNull.Value)
                    m_strMotorNo = rdrSelect["MotorNo"].ToString();
                if (rdrSelect["SaseNo"] != DBNull.Value)
                    m_strSaseNo = rdrSelect["SaseNo"].ToString();
                if (rdrSelect["TezgahID"] != DBNull.Value)
                    m_lngTezgahID = (long)rdrSelect["TezgahID"];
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

            string strSelect = "select * from AracKarti where Plaka=@Plaka";
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Parameters.AddWithValue("@Plaka", m_strPlaka);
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
            dr["DepoID"] = m_lngDepoID;
            dr["Marka"] = m_strMarka;
            dr["Model"] = m_strModel;
            dr["Plaka"] = m_strPlaka;
            dr["MotorNo"] = m_strMotorNo;
            dr["SaseNo"] = m_strSaseNo;
            dr["TezgahID"] = m_lngTezgahID;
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

            NesneKayit nkyDepo = new NesneKayit("Depo", "Arac", m_lngDepoID);
            nkyDepo.KayitIslem = kit;
            nkyDepo.KayitZamani = DateTime.Now;
            return nkyDepo.Save(scn, trn);
        }

        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracKarti where Plaka=@Plaka", scn, trn);
            cmd.Parameters.AddWithValue("@Plaka", m_strPlaka);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyDepo = new NesneKayit("Depo", "Arac", m_lngDepoID);
            nkyDepo.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyDepo.KayitZamani = DateTime.Now;
            return nkyDepo.Save(scn, trn);
        }
    }
}
