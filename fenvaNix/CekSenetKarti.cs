/*
 * Maps one row of the CekSenetKarti table to an object and offers list loading over the same
 * table. Save and Delete find the card's row by PortfoySNo, while InUse and LoadDetails use ID.
 * Load reads the first matching row with a data reader and closes the reader, then calls
 * LoadDetails. LoadDetails looks through the card's CekSenetHareket rows to find its first
 * customer and loads that customer as IlkCari. CekSenetKartiList fills many cards through a data
 * adapter, calls LoadDetails on each card and finds cards by PortfoySNo. Every database member
 * works on the caller's connection and transaction; none of them opens, commits or rolls back.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace fenvaNix
{
    public class CekSenetKarti
    {
        #region Tanimlari

        /// <summary>
        /// Load reads CekSenetTip back into this enum and Save writes it out from it. Init leaves
        /// the field at 0, which matches none of these members.
        /// </summary>
        public enum CS_Tip
        {
            CekAlacak = 110,
            CekBorc = 120,

            SenetAlacak = 210,
            SenetBorc = 220,
        }

        public enum CS_Durum
        {
            /// <summary>
            /// Init sets this as the starting state.
            /// </summary>
            IslemYok = 0,

            Portfoy = 100,
            Ciro = 200,
            GeriAlindi = 300,
            Karsiliksiz = 400,
            Iade = 500,
            TahsilEdildi = 600,
            Odendi = 700,
            Iptal = 800,

            ParcaTahsil = 900,
            ParcaOdeme = 1000,
        }
        #endregion

        #region Properties

        /// <summary>
        /// Only the ID constructor and Load set this field. Save neither writes nor reads it back,
        /// so a newly inserted card keeps ID 0 until it is loaded again.
        /// </summary>
        private long m_lngID;
        public long ID
        {
            get { return m_lngID; }
        }

        /// <summary>
        /// Save and Delete find the row by this value. It is read-only from outside and set only by
        /// the constructors or by Load.
        /// </summary>
        private string m_strPortfoySNo;
        public string PortfoySNo
        {
            get { return m_strPortfoySNo; }
        }

        private CS_Tip m_objCekSenetTip;
        public CS_Tip CekSenetTip
        {
            get { return m_objCekSenetTip; }
            set { m_objCekSenetTip = value; }
        }

        private string m_strCekSenetNo;
        public string CekSenetNo
        {
            get { return m_strCekSenetNo; }
            set { m_strCekSenetNo = value; }
        }

        private string m_strBanka;
        public string Banka
        {
            get { return m_strBanka; }
            set { m_strBanka = value; }
        }

        private string m_strSube;
        public string Sube
        {
            get { return m_strSube; }
            set { m_strSube = value; }
        }

        private DateTime m_dtmVadeTarihi;
        public DateTime VadeTarihi
        {
            get { return m_dtmVadeTarihi; }
            set { m_dtmVadeTarihi = value; }
        }

        private string m_strParaBirimi;
        public string ParaBirimi
        {
            get { return m_strParaBirimi; }
            set { m_strParaBirimi = value; }
        }

        private double m_dblTutar;
        public double Tutar
        {
            get { return m_dblTutar; }
            set { m_dblTutar = value; }
        }

        private string m_strSahibi;
        public string Sahibi
        {
            get { return m_strSahibi; }
            set { m_strSahibi = value; }
        }

        private CS_Durum m_objSonDurum;
        public CS_Durum SonDurum
        {
            get { return m_objSonDurum; }
            set { m_objSonDurum = value; }
        }

        private int m_intSonPozisyon;
        public int SonPozisyon
        {
            get { return m_intSonPozisyon; }
            set { m_intSonPozisyon = value; }
        }

        private long m_lngSonCariID;
        public long SonCariID
        {
            get { return m_lngSonCariID; }
            set { m_lngSonCariID = value; }
        }

        private DateTime m_dtmSonIslemTarihi;
        public DateTime SonIslemTarihi
        {
            get { return m_dtmSonIslemTarihi; }
            set { m_dtmSonIslemTarihi = value; }
        }

        /// <summary>
        /// Only LoadDetails assigns this. It stays null when no qualifying movement row exists,
        /// when the customer ID is 0 or when the lookup throws.
        /// </summary>
        private CariKart m_objIlkCari;
        public CariKart IlkCari
        {
            get { return m_objIlkCari; }
        }
        #endregion

        #region Reserved for internal use
        /// <summary>
        /// Both date fields take the current time, so a card that was never loaded reports its
        /// construction time as VadeTarihi and SonIslemTarihi.
        /// </summary>
        private void Init()
        {
            m_lngID = 0;
            m_strPortfoySNo = "";
            m_objCekSenetTip = 0;
            m_strCekSenetNo = "";
            m_strBanka = "";
            m_strSube = "";
            m_dtmVadeTarihi = DateTime.Now;
            m_strParaBirimi = "";
            m_dblTutar = 0;
            m_strSahibi = "";
            m_objSonDurum = CS_Durum.IslemYok;
            m_intSonPozisyon = 0;
            m_lngSonCariID = 0;
            m_dtmSonIslemTarihi = DateTime.Now;
            m_objIlkCari = null;
        }
        #endregion

        #region public methods
        public CekSenetKarti()
        {
            Init();
        }

        /// <summary>
        /// Does not touch the database and does not call LoadDetails. The list loader relies on
        /// this and calls LoadDetails itself.
        /// </summary>
        public CekSenetKarti(long ID, string PortfoySNo)
        {
            Init();

            m_lngID = ID;
            m_strPortfoySNo = PortfoySNo;
        }

        /// <summary>
        /// Single quotes are doubled so the value fits inside the SQL literal. Load's result is
        /// dropped, so after a miss or a failed select ID stays 0.
        /// </summary>
        public CekSenetKarti(SqlConnection scn, SqlTransaction trn, string PortfoySNo)
        {
            Init();

            m_strPortfoySNo = PortfoySNo;
            Load(scn, trn, "PortfoySNo='" + m_strPortfoySNo.Replace("'", "''") + "'");
        }

        /// <summary>
        /// Only the first row is used. A SqlException from ExecuteReader returns a failed result
        /// tagged "DB.SqlSelect". Otherwise the result is success with "Data.Found" or
        /// "Data.NotFound", and LoadDetails runs in both cases.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSql = "select * from CekSenetKarti";
            if (SqlWhere != "") strSql += " where " + SqlWhere;
            strSql += ";";

            SqlCommand exec = new SqlCommand(strSql, scn, trn);
            SqlDataReader dtr;
            try
            {
                dtr = exec.ExecuteReader();
            }
            catch (SqlException ex)
            {
                exec.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }

            if (dtr.Read())
            {
                strResult = "Data.Found";
                // Columns that are DBNull leave the field as it was, because Load does not call
                // Init. Loading an object that already holds another row's data can therefore keep
                // old values.
                if (dtr["ID"] != DBNull.Value) m_lngID = (long)dtr["ID"];
                if (dtr["PortfoySNo"] != DBNull.Value) m_strPortfoySNo = dtr["PortfoySNo"].ToString();
                if (dtr["CekSenetTip"] != DBNull.Value) m_objCekSenetTip = (CS_Tip)dtr["CekSenetTip"];
                if (dtr["CekSenetNo"] != DBNull.Value) m_strCekSenetNo = dtr["CekSenetNo"].ToString();
                if (dtr["Banka"] != DBNull.Value) m_strBanka = dtr["Banka"].ToString();
                if (dtr["Sube"] != DBNull.Value) m_strSube = dtr["Sube"].ToString();
                if (dtr["VadeTarihi"] != DBNull.Value) m_dtmVadeTarihi = (DateTime)dtr["VadeTarihi"];
                if (dtr["ParaBirimi"] != DBNull.Value) m_strParaBirimi = dtr["ParaBirimi"].ToString();
                if (dtr["Tutar"] != DBNull.Value) m_dblTutar = (double)dtr["Tutar"];
                if (dtr["Sahibi"] != DBNull.Value) m_strSahibi = dtr["Sahibi"].ToString();
                if (dtr["SonDurum"] != DBNull.Value) m_objSonDurum = (CS_Durum)dtr["SonDurum"];
                if (dtr["SonPozisyon"] != DBNull.Value) m_intSonPozisyon = (int)dtr["SonPozisyon"];
                if (dtr["SonCariID"] != DBNull.Value) m_lngSonCariID = (long)dtr["SonCariID"];
                if (dtr["SonIslemTarihi"] != DBNull.Value) m_dtmSonIslemTarihi = (DateTime)dtr["SonIslemTarihi"];
            }
            else
            {
                strResult = "Data.NotFound";
            }
            // The reader must be closed before LoadDetails runs. A connection without multiple
            // active result sets allows only one open reader.
            dtr.Close();
            dtr.Dispose();

            LoadDetails(scn, trn);

            return new priraTia.ResultInfo(true, strResult);
        }
        
        /// <summary>
        /// Inserts or updates the row whose PortfoySNo equals this card's. On success the result
        /// carries "DB.SqlInsert" or "DB.SqlUpdate"; on a SqlException the same tag comes with the
        /// exception.
        /// </summary>
        public priraTia.ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool bUpdate = false;

            // The command builder creates its insert and update statements from this select's
            // schema. An update command can only be built when the select returns a primary key or
            // unique column.
            SqlDataAdapter dat = new SqlDataAdapter("select * from CekSenetKarti where PortfoySNo=@PortfoySNo", scn);
            dat.SelectCommand.Parameters.AddWithValue("@PortfoySNo", m_strPortfoySNo.ToString());
            SqlCommandBuilder cmb = new SqlCommandBuilder(dat);
            // This must be set before Fill, or the select would run outside the caller's
            // transaction.
            dat.SelectCommand.Transaction = trn;
            DataTable dtb = new DataTable();
            DataRow row;
            try
            {
                dat.Fill(dtb);
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                cmb.Dispose();
                dat.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }

            // When no row has this PortfoySNo, a new row is inserted. Otherwise the first returned
            // row is updated in place.
            if (dtb.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                // Each generated command is given trn so the write joins the caller's transaction.
                dat.InsertCommand = cmb.GetInsertCommand();
                dat.InsertCommand.Transaction = trn;
                row = dtb.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                bUpdate = true;
                dat.UpdateCommand = cmb.GetUpdateCommand();
                dat.UpdateCommand.Transaction = trn;
                row = dtb.Rows[0];
            }

            // ID is not among the written columns.
            row["PortfoySNo"] = m_strPortfoySNo;
            row["CekSenetTip"] = m_objCekSenetTip;
            row["CekSenetNo"] = m_strCekSenetNo;
            row["Banka"] = m_strBanka;
            row["Sube"] = m_strSube;
            row["VadeTarihi"] = m_dtmVadeTarihi;
            row["ParaBirimi"] = m_strParaBirimi;
            row["Tutar"] = m_dblTutar;
            row["Sahibi"] = m_strSahibi;
            row["SonDurum"] = m_objSonDurum;
            row["SonPozisyon"] = m_intSonPozisyon;
            row["SonCariID"] = m_lngSonCariID;
            row["SonIslemTarihi"] = m_dtmSonIslemTarihi; 

            // Only a new row is added to the table. An existing row is edited in place, so it is
            // marked Modified and Update sends an UPDATE for it.
            if (!bUpdate) dtb.Rows.Add(row);

            try
            {
                dat.Update(dtb);
                dtb.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                cmb.Dispose();
                dat.Dispose();
                return new priraTia.ResultInfo(false, strResult, ex);
            }

            dtb.Dispose();
            cmb.Dispose();
            dat.Dispose();

            return new priraTia.ResultInfo(true, strResult);
        }

        /// <summary>
        /// Returns 1 when CekSenetHareket or CariHareket holds a row with this card's ID, 0 when
        /// neither does, and -1 on any exception. CekSenetHareket is checked first, and a hit there
        /// returns at once, so the result never exceeds 1. Example: ID 5 referenced only in
        /// CariHareket gives 0 from the first query and then 1.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngResult = 0;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                string strSql = "if exists (select top 1 * from CekSenetHareket where CekSenetID=" + m_lngID.ToString() + ") select 1 else select 0;";
                cmd.CommandText = strSql;
                lngResult += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngResult > 0)
                {
                    cmd.Dispose();
                    return lngResult;
                }

                strSql = "if exists (select top 1 * from CariHareket where CekSenetID=" + m_lngID.ToString() + ") select 1 else select 0;";
                cmd.CommandText = strSql;
                lngResult += Convert.ToInt64(cmd.ExecuteScalar());
            }
            catch
            {
                cmd.Dispose();
                return -1;
            }

            cmd.Dispose();
            return lngResult;
        }

        /// <summary>
        /// Deletes by PortfoySNo without calling InUse first. Success carries the affected row
        /// count as text, for example "0" when no row matched.
        /// </summary>
        public priraTia.ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int iAffected = 0;

            SqlCommand cmd = new SqlCommand("delete from CekSenetKarti where PortfoySNo=@PortfoySNo", scn, trn);
            cmd.Parameters.AddWithValue("@PortfoySNo", m_strPortfoySNo.ToString());
            try
            {
                iAffected = cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            return new priraTia.ResultInfo(true, iAffected.ToString());
        }

        /// <summary>
        /// Clears IlkCari, then reads this card's movement rows for two IslemTipi values, ordered
        /// by Tarih and SiraNo, and looks only at the first row. For Giris the customer is CariID
        /// and for CiroCari it is KarsiCariID. The CariKart load result is not checked.
        /// </summary>
        public void LoadDetails(SqlConnection scn, SqlTransaction trn)
        {
            m_objIlkCari = null;

            long lngCariID = 0;
            {
                SqlCommand objCmd = new SqlCommand("select IslemTipi,CariID,KarsiCariID "
                                                 + "from CekSenetHareket "
                                                 + "where CekSenetID=" + m_lngID.ToString() + " "
                                                 + "and (IslemTipi=110 or IslemTipi=210) "
                                                 + "order by Tarih,SiraNo", scn, trn);
                try
                {
                    SqlDataReader objDR = objCmd.ExecuteReader();
                    if (objDR.Read())
                    {
                        // The long casts throw on DBNull. The catch below then returns with
                        // IlkCari still null.
                        if ((CekSenetHareket.CS_IslemTipi)objDR["IslemTipi"] == CekSenetHareket.CS_IslemTipi.Giris) lngCariID = (long)objDR["CariID"];
                        if ((CekSenetHareket.CS_IslemTipi)objDR["IslemTipi"] == CekSenetHareket.CS_IslemTipi.CiroCari) lngCariID = (long)objDR["KarsiCariID"];
                    }
                    objDR.Close();
                    objDR.Dispose();
                }
                catch
                {
                    objCmd.Dispose();
                    return;
                }
                objCmd.Dispose();
            }
            // ID 0 means no qualifying row was read, so no CariKart is created.
            if (lngCariID > 0)
            {
                m_objIlkCari = new CariKart();
                m_objIlkCari.Load(scn, trn, "ID=" + lngCariID.ToString());
            }
        }
        #endregion
    }


    /// <summary>
    /// Load first clears the list, then builds each card from a DataTable.
    /// </summary>
    public class CekSenetKartiList : List<CekSenetKarti>
    {
        public void Init()
        {
            Clear();
        }
        /// <summary>
        /// SqlWhere and SqlOrder are added as raw SQL text, and an empty string omits that clause.
        /// The result follows CekSenetHareketList.Load: "DB.SqlSelect" with the exception on
        /// failure, otherwise the row count as text.
        /// </summary>
        public priraTia.ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strSql = "select * from CekSenetKarti";
            if (SqlWhere != "") strSql += " where " + SqlWhere;
            if (SqlOrder != "") strSql += " order by " + SqlOrder;
            strSql += ";";

            DataTable dtb = new DataTable();
            SqlDataAdapter dat = new SqlDataAdapter(strSql, scn);
            dat.SelectCommand.Transaction = trn;
            try
            {
                dat.Fill(dtb);
            }
            catch (SqlException ex)
            {
                dtb.Dispose();
                dat.Dispose();
                return new priraTia.ResultInfo(false, "DB.SqlSelect", ex);
            }

            dat.Dispose();

            string strAffected = dtb.Rows.Count.ToString();

            foreach (DataRow dr in dtb.Rows)
            {
                // ID and PortfoySNo are cast directly, so a DBNull in either column throws.
                CekSenetKarti cek_senet = new CekSenetKarti((long)dr["ID"], (string)dr["PortfoySNo"]);
                if (dr["CekSenetTip"] != DBNull.Value) cek_senet.CekSenetTip = (CekSenetKarti.CS_Tip)dr["CekSenetTip"];
                if (dr["CekSenetNo"] != DBNull.Value) cek_senet.CekSenetNo = (string)dr["CekSenetNo"];
                if (dr["Banka"] != DBNull.Value) cek_senet.Banka = (string)dr["Banka"];
                if (dr["Sube"] != DBNull.Value) cek_senet.Sube = (string)dr["Sube"];
                if (dr["VadeTarihi"] != DBNull.Value) cek_senet.VadeTarihi = (DateTime)dr["VadeTarihi"];
                if (dr["ParaBirimi"] != DBNull.Value) cek_senet.ParaBirimi = (string)dr["ParaBirimi"];
                if (dr["Tutar"] != DBNull.Value) cek_senet.Tutar = (double)dr["Tutar"];
                if (dr["Sahibi"] != DBNull.Value) cek_senet.Sahibi = (string)dr["Sahibi"];
                if (dr["SonDurum"] != DBNull.Value) cek_senet.SonDurum = (CekSenetKarti.CS_Durum)dr["SonDurum"];
                if (dr["SonPozisyon"] != DBNull.Value) cek_senet.SonPozisyon = (int)dr["SonPozisyon"];
                if (dr["SonCariID"] != DBNull.Value) cek_senet.SonCariID = (long)dr["SonCariID"];
                if (dr["SonIslemTarihi"] != DBNull.Value) cek_senet.SonIslemTarihi = (DateTime)dr["SonIslemTarihi"];
                // Each card costs one more query here, plus one CariKart load when a first
                // customer is found.
                cek_senet.LoadDetails(scn, trn);

                Add(cek_senet);
            }
            dtb.Dispose();

            return new priraTia.ResultInfo(true, strAffected);
        }

        /// <summary>
        /// Uses string inequality, which is ordinal and case-sensitive. Returns the first matching
        /// index, or -1.
        /// </summary>
        public int IndexOf(string PortfoySNo)
        {
            foreach (CekSenetKarti cek_senet in this)
            {
                bool bFound = true;
                if (cek_senet.PortfoySNo != PortfoySNo) bFound = false;
                if (bFound) return base.IndexOf(cek_senet);
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no card has this PortfoySNo.
        /// </summary>
        public virtual CekSenetKarti this[string PortfoySNo]
        {
            get
            {
                int iFoundIndex;
                iFoundIndex = IndexOf(PortfoySNo);
                if (iFoundIndex < 0) return null;
                return base[iFoundIndex];
            }
        }
    }
}
