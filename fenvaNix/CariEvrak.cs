/*
 * Maps one row of the CariEvrak table to an object whose fields mirror its columns, and reads,
 * writes and deletes that row through a connection and transaction supplied by the caller. A row
 * is identified by the pair Tip and SeriNo, and the ID column is never written by Save. Init gives
 * every field a default before any constructor adds its own values. As a result, a Load that finds
 * nothing or meets NULL columns leaves those defaults in place. Save and Delete both consult
 * Araclar.SistemKilitKontrol, and when IslemID is above zero they also consult the
 * Havuz/KilitIslem parameter, before they touch the table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;


namespace fenvaNix
{
    public class CariEvrak
    {
        /// <summary>
        /// Values are grouped by hundreds (1xx, 2xx, 3xx). The integer value is what is stored in
        /// and matched against the Tip column, so renumbering a member breaks its link to existing
        /// rows.
        /// </summary>
        public enum EvrakTipi
        {
            TSEGAlis=110,
            TSEGAlisIade=120,
            TSEGSatis=130,
            TSEGSatisIade=140,

            SiparisAlis=210,
            SiparisSatis=230,
            SiparisBayi=250,
            SiparisArac=260,
            SiparisTezgah=270,

            TeklifAlis=310,
            TeklifSatis=330
        }

        /// <summary>
        /// When true, Save and Delete skip the Havuz/KilitIslem check that otherwise blocks changes
        /// to rows whose IslemID is above zero.
        /// </summary>
        private bool m_blnKilitAtla;
        private long m_lngID;
        private EvrakTipi m_objTip;
        private string m_strSeriNo;
        private string m_strBitisSeriNo;
        private int m_intSayfaSayi;
        private bool m_blnIptal;
        private string m_strUnvan;
        private string m_strVergiDairesi;
        private string m_strVergiNo;
        private string m_strTCKimlikNo;
        private string m_strAdres;
        private string m_strTeslimYeri;
        private string m_strTeslimatAdresi;
        private DateTime m_dtmTarih;
        private DateTime m_dtmSevkTarihi;
        private double m_dblNetToplam;
        private double m_dblIskontoToplami;
        private double m_dblMatrahToplami;
        private double m_dblKDVToplami;
        private double m_dblTutar;
        private double m_dblNakitTutar;
        private double m_dblVadeliTutar;
        private int m_intOrtalamaVadeGun;
        private DateTime m_dtmOrtalamaVadeTarihi;
        private CariHareket.CariOdemeTipi m_objOdemeTipi;
        private long m_lngCariID;
        private string m_strKaynakTip;
        private long m_lngKaynakID;
        private DateTime m_dtmIslemTarihi;
        private string m_strKarsiSeriNo;
        private string m_strAciklama;
        private long m_lngIslemID;

        public long ID { get { return m_lngID; } }
        public EvrakTipi Tip { get { return m_objTip; } }
        public string SeriNo { get { return m_strSeriNo; } }
        public string BitisSeriNo { get { return m_strBitisSeriNo; } set { m_strBitisSeriNo = value; } }
        public int SayfaSayi { get { return m_intSayfaSayi; } set { m_intSayfaSayi = value; } }
        public bool Iptal { get { return m_blnIptal; } set { m_blnIptal = value; } }
        public string Unvan { get { return m_strUnvan; } set { m_strUnvan = value; } }
        public string VergiDairesi { get { return m_strVergiDairesi; } set { m_strVergiDairesi = value; } }
        public string VergiNo { get { return m_strVergiNo; } set { m_strVergiNo = value; } }
        public string TCKimlikNo { get { return m_strTCKimlikNo; } set { m_strTCKimlikNo = value; } }
        public string Adres { get { return m_strAdres; } set { m_strAdres = value; } }
        public string TeslimYeri { get { return m_strTeslimYeri; } set { m_strTeslimYeri = value; } }
        public string TeslimatAdresi { get { return m_strTeslimatAdresi; } set { m_strTeslimatAdresi = value; } }
        public DateTime Tarih { get { return m_dtmTarih; } set { m_dtmTarih = value; } }
        public DateTime SevkTarihi { get { return m_dtmSevkTarihi; } set { m_dtmSevkTarihi = value; } }
        public double NetToplam { get { return m_dblNetToplam; } set { m_dblNetToplam = value; } }
        public double IskontoToplami { get { return m_dblIskontoToplami; } set { m_dblIskontoToplami = value; } }
        public double MatrahToplami { get { return m_dblMatrahToplami; } set { m_dblMatrahToplami = value; } }
        public double KDVToplami { get { return m_dblKDVToplami; } set { m_dblKDVToplami = value; } }
        public double Tutar { get { return m_dblTutar; } set { m_dblTutar = value; } }
        public double NakitTutar { get { return m_dblNakitTutar; } set { m_dblNakitTutar = value; } }
        public double VadeliTutar { get { return m_dblVadeliTutar; } set { m_dblVadeliTutar = value; } }
        public int OrtalamaVadeGun { get { return m_intOrtalamaVadeGun; } set { m_intOrtalamaVadeGun = value; } }
        public DateTime OrtalamaVadeTarihi { get { return m_dtmOrtalamaVadeTarihi; } set { m_dtmOrtalamaVadeTarihi = value; } }
        public CariHareket.CariOdemeTipi OdemeTipi { get { return m_objOdemeTipi; } set { m_objOdemeTipi = value; } }
        public long CariID { get { return m_lngCariID; } set { m_lngCariID = value; } }
        public string KaynakTip { get { return m_strKaynakTip; } set { m_strKaynakTip = value; } }
        public long KaynakID { get { return m_lngKaynakID; } set { m_lngKaynakID = value; } }
        public DateTime IslemTarihi { get { return m_dtmIslemTarihi; } set { m_dtmIslemTarihi = value; } }
        public string KarsiSeriNo { get { return m_strKarsiSeriNo; } set { m_strKarsiSeriNo = value; } }
        public string Aciklama { get { return m_strAciklama; } set { m_strAciklama = value; } }
        public long IslemID { get { return m_lngIslemID; } set { m_lngIslemID = value; } }
        public bool KilitAtla { get { return m_blnKilitAtla; } set { m_blnKilitAtla = value; } }

        /// <summary>
        /// Gives every string field a non-null value so Save never writes a null reference. Date
        /// fields take the local time at construction, not at saving.
        /// </summary>
        private void Init()
        {
            m_blnKilitAtla = false;
            m_lngID = 0;
            m_objTip = EvrakTipi.TSEGSatis;
            m_strSeriNo = "";
            m_strBitisSeriNo = "";
            m_intSayfaSayi = 0;
            m_blnIptal = false;
            m_strUnvan = "";
            m_strVergiDairesi = "";
            m_strVergiNo = "";
            m_strTCKimlikNo = "";
            m_strAdres = "";
            m_strTeslimYeri = "";
            m_strTeslimatAdresi = "";
            m_dtmTarih = DateTime.Now;
            m_dtmSevkTarihi = DateTime.Now;
            m_dblNetToplam = 0;
            m_dblIskontoToplami = 0;
            m_dblMatrahToplami = 0;
            m_dblKDVToplami = 0;
            m_dblTutar = 0;
            m_dblNakitTutar = 0;
            m_dblVadeliTutar = 0;
            m_intOrtalamaVadeGun = 0;
            m_dtmOrtalamaVadeTarihi = DateTime.Now;
            m_objOdemeTipi = CariHareket.CariOdemeTipi.AcikHesap;
            m_lngCariID = 0;
            m_strKaynakTip = "";
            m_lngKaynakID = 0;
            m_dtmIslemTarihi = DateTime.Now;
            m_strKarsiSeriNo = "";
            m_strAciklama = "";
            m_lngIslemID = 0;
        }

        public CariEvrak()
        {
            Init();
        }

        /// <summary>
        /// Builds an object for a known row without a query, as a one-page document whose end
        /// serial equals its start serial.
        /// </summary>
        public CariEvrak(long ID, EvrakTipi Tip, string SeriNo)
        {
            Init();
            m_lngID = ID;
            m_objTip = Tip;
            m_strSeriNo = SeriNo;
            m_strBitisSeriNo = SeriNo;
            m_intSayfaSayi = 1;
        }

        /// <summary>
        /// Looks the row up by Tip and SeriNo, doubling each quote in SeriNo so that AB'12 becomes
        /// 'AB''12' in the filter. The ResultInfo from Load is discarded, so a caller can only tell
        /// a missing row by ID still being 0.
        /// </summary>
        public CariEvrak(SqlConnection scn, SqlTransaction trn, EvrakTipi Tip, string SeriNo)
        {
	        Init();
            m_objTip = Tip;
            m_strSeriNo = SeriNo;
            m_strBitisSeriNo = SeriNo;
            m_intSayfaSayi = 1;

            Load(scn, trn, "Tip=" + Convert.ToInt32(m_objTip).ToString() + " and SeriNo='" + m_strSeriNo.Replace("'", "''") + "'");
        }

        /// <summary>
        /// Runs select * with SqlWhere appended as given, so an empty string selects the whole
        /// table, and copies only the first returned row into the fields. A NULL column leaves the
        /// current field value untouched. A query that matches nothing still succeeds, with
        /// Data.NotFound instead of Data.Found. Only a SqlException while executing gives failure
        /// with DB.SqlSelect.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSQL = "select * from CariEvrak";
            if (SqlWhere != "") strSQL += " where " + SqlWhere;
            strSQL += ";";
            SqlCommand cmd = new SqlCommand(strSQL, scn, trn);

            SqlDataReader dr;
            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }

            if (dr.Read())
            {
                strResult = "Data.Found";
                // The direct casts assume the column types: bigint for the long fields, int for
                // Tip, SayfaSayi, OrtalamaVadeGun and OdemeTipi, and float for the double fields.
                // Any other type throws InvalidCastException here, which is not caught.
                if (dr["ID"] != System.DBNull.Value) m_lngID = (long)dr["ID"];
                if (dr["Tip"] != System.DBNull.Value) m_objTip = (EvrakTipi)dr["Tip"];
                if (dr["SeriNo"] != System.DBNull.Value) m_strSeriNo = dr["SeriNo"].ToString();
                if (dr["BitisSeriNo"] != System.DBNull.Value) m_strBitisSeriNo = dr["BitisSeriNo"].ToString();
                if (dr["SayfaSayi"] != System.DBNull.Value) m_intSayfaSayi = (int)dr["SayfaSayi"];
                if (dr["Iptal"] != System.DBNull.Value) m_blnIptal = (bool)dr["Iptal"];
                if (dr["Unvan"] != System.DBNull.Value) m_strUnvan = dr["Unvan"].ToString();
                if (dr["VergiDairesi"] != System.DBNull.Value) m_strVergiDairesi = dr["VergiDairesi"].ToString();
                if (dr["VergiNo"] != System.DBNull.Value) m_strVergiNo = dr["VergiNo"].ToString();
                if (dr["TCKimlikNo"] != System.DBNull.Value) m_strTCKimlikNo = dr["TCKimlikNo"].ToString();
                if (dr["Adres"] != System.DBNull.Value) m_strAdres = dr["Adres"].ToString();
                if (dr["TeslimYeri"] != System.DBNull.Value) m_strTeslimYeri = dr["TeslimYeri"].ToString();
                if (dr["TeslimatAdresi"] != System.DBNull.Value) m_strTeslimatAdresi = dr["TeslimatAdresi"].ToString();
                if (dr["Tarih"] != System.DBNull.Value) m_dtmTarih = (DateTime)dr["Tarih"];
                if (dr["SevkTarihi"] != System.DBNull.Value) m_dtmSevkTarihi = (DateTime)dr["SevkTarihi"];
                if (dr["NetToplam"] != System.DBNull.Value) m_dblNetToplam = (double)dr["NetToplam"];
                if (dr["IskontoToplami"] != System.DBNull.Value) m_dblIskontoToplami = (double)dr["IskontoToplami"];
                if (dr["MatrahToplami"] != System.DBNull.Value) m_dblMatrahToplami = (double)dr["MatrahToplami"];
                if (dr["KDVToplami"] != System.DBNull.Value) m_dblKDVToplami = (double)dr["KDVToplami"];
                if (dr["Tutar"] != System.DBNull.Value) m_dblTutar = (double)dr["Tutar"];
                if (dr["NakitTutar"] != System.DBNull.Value) m_dblNakitTutar = (double)dr["NakitTutar"];
                if (dr["VadeliTutar"] != System.DBNull.Value) m_dblVadeliTutar = (double)dr["VadeliTutar"];
                if (dr["OrtalamaVadeGun"] != System.DBNull.Value) m_intOrtalamaVadeGun = (int)dr["OrtalamaVadeGun"];
                if (dr["OrtalamaVadeTarihi"] != System.DBNull.Value) m_dtmOrtalamaVadeTarihi = (DateTime)dr["OrtalamaVadeTarihi"];
                if (dr["OdemeTipi"] != System.DBNull.Value) m_objOdemeTipi = (CariHareket.CariOdemeTipi)dr["OdemeTipi"];
                if (dr["CariID"] != System.DBNull.Value) m_lngCariID = (long)dr["CariID"];
                if (dr["KaynakTip"] != System.DBNull.Value) m_strKaynakTip = dr["KaynakTip"].ToString();
                if (dr["KaynakID"] != System.DBNull.Value) m_lngKaynakID = (long)dr["KaynakID"];
                if (dr["IslemTarihi"] != System.DBNull.Value) m_dtmIslemTarihi = (DateTime)dr["IslemTarihi"];
                if (dr["KarsiSeriNo"] != System.DBNull.Value) m_strKarsiSeriNo = dr["KarsiSeriNo"].ToString();
                if (dr["Aciklama"] != System.DBNull.Value) m_strAciklama = dr["Aciklama"].ToString();
                if (dr["IslemID"] != System.DBNull.Value) m_lngIslemID = (long)dr["IslemID"];
            }
            else
            {
                strResult = "Data.NotFound";
            }

            // Closing the reader frees the connection for later commands, since SqlClient by
            // default allows one open reader per connection.
            dr.Close();
            dr.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// Inserts or updates the row keyed by Tip and SeriNo, then makes sure ID is set. The
        /// checks run in this order: SeriNo must be exactly 8 characters, then the system lock for
        /// Tarih, then the Havuz lock, which is checked only when a row already exists. On success
        /// the message is DB.SqlInsert or DB.SqlUpdate.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
	        // A 7- or 9-character SeriNo is rejected with an empty message before any database
	        // access.
	        if(m_strSeriNo.Length!=8) return new ResultInfo(false, "", null);
            if (Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih))
                return new priraTia.ResultInfo(false, "SistemKilit", null);
            
            // A document saved without an end serial or page count is stored as one page ending at
            // its own serial; for example, SayfaSayi -3 becomes 1.
            if(m_strBitisSeriNo=="") m_strBitisSeriNo=m_strSeriNo;
            if(m_intSayfaSayi<=0) m_intSayfaSayi=1;

            string strResult = "";

            bool blnUpdate = false;
            // The select both detects an existing row and gives SqlCommandBuilder the schema from
            // which it derives the insert and update commands.
            SqlDataAdapter adp = new SqlDataAdapter("select * from CariEvrak where Tip=" + Convert.ToInt32(m_objTip).ToString() + " and SeriNo=@SeriNo", scn);
            adp.SelectCommand.Parameters.AddWithValue("@SeriNo", m_strSeriNo);
            SqlCommandBuilder bld = new SqlCommandBuilder(adp);
            // Each command on a connection with an open transaction must carry that transaction,
            // so the generated insert or update command receives it separately below.
            adp.SelectCommand.Transaction = trn;

	        DataTable dt = new DataTable();
            try
            {
                adp.Fill(dt);
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                dt.Dispose(); bld.Dispose(); adp.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }

            DataRow dr;
            // When no row matches, a new DataRow is created, and it joins the table only after its
            // fields are filled.
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                adp.InsertCommand = bld.GetInsertCommand();
                adp.InsertCommand.Transaction = trn;
                dr = dt.NewRow();

	        }
	        else
	        {
                // An existing row tied to an operation (IslemID above zero) cannot be changed
                // while the parameter reads evet in any letter case, unless KilitAtla is set. The
                // check lives in this branch only, so a new row is still inserted while the lock
                // is on.
                if (m_lngIslemID > 0 && !m_blnKilitAtla && (new Parametre(scn, trn, "Havuz", "KilitIslem")).MetinDeger.ToLower() == "evet")
                {
                    dt.Dispose(); bld.Dispose(); adp.Dispose();
                    return new ResultInfo(false, "Havuz Kilidi İşlem", null);
                }
                    
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                adp.UpdateCommand = bld.GetUpdateCommand();
                adp.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
                // Keeps an ID given by the caller and otherwise adopts the stored one. Because ID
                // is then non-zero, the @@IDENTITY query below is skipped for updates.
                if (m_lngID == 0) m_lngID = (long)dr["ID"];
            }
		
            // ID is not assigned, so the database supplies it on insert and an update leaves it
            // unchanged.
            dr["Tip"] = m_objTip;
            dr["SeriNo"] = m_strSeriNo;
            dr["BitisSeriNo"] = m_strBitisSeriNo;
            dr["SayfaSayi"] = m_intSayfaSayi;
            dr["Iptal"] = m_blnIptal;
            dr["Unvan"] = m_strUnvan;
            dr["VergiDairesi"] = m_strVergiDairesi;
            dr["VergiNo"] = m_strVergiNo;
            dr["TCKimlikNo"] = m_strTCKimlikNo;
            dr["Adres"] = m_strAdres;
            dr["TeslimYeri"] = m_strTeslimYeri;
            dr["TeslimatAdresi"] = m_strTeslimatAdresi;
            dr["Tarih"] = m_dtmTarih;
            dr["SevkTarihi"] = m_dtmSevkTarihi;
            dr["NetToplam"] = m_dblNetToplam;
            dr["IskontoToplami"] = m_dblIskontoToplami;
            dr["MatrahToplami"] = m_dblMatrahToplami;
            dr["KDVToplami"] = m_dblKDVToplami;
            dr["Tutar"] = m_dblTutar;
            dr["NakitTutar"] = m_dblNakitTutar;
            dr["VadeliTutar"] = m_dblVadeliTutar;
            dr["OrtalamaVadeGun"] = m_intOrtalamaVadeGun;
            dr["OrtalamaVadeTarihi"] = m_dtmOrtalamaVadeTarihi;
            dr["OdemeTipi"] = m_objOdemeTipi;
            dr["CariID"] = m_lngCariID;
            dr["KaynakTip"] = m_strKaynakTip;
            dr["KaynakID"] = m_lngKaynakID;
            dr["IslemTarihi"] = m_dtmIslemTarihi;
            dr["KarsiSeriNo"] = m_strKarsiSeriNo;
            dr["Aciklama"] = m_strAciklama;
            dr["IslemID"] = m_lngIslemID;

            // An updated row is already in the table, so only a new one is added. adp.Update then
            // sends one insert or one update, chosen by the row state.
            if (!blnUpdate) dt.Rows.Add(dr);
            try
            {
                adp.Update(dt);
                dt.AcceptChanges();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                dt.Dispose(); bld.Dispose(); adp.Dispose();
                return new ResultInfo(false, strResult, e);
            }
            dt.Dispose(); bld.Dispose(); adp.Dispose();

            object oResult=null;
	        SqlCommand cmd = new SqlCommand();
	        cmd.Connection = scn;
	        cmd.Transaction = trn;
	        cmd.CommandType = CommandType.Text;
	        // Only an insert without a caller-given ID reaches this query. @@IDENTITY is read on
	        // the same connection and transaction, giving the last identity value generated there;
	        // for example, a returned 57 becomes ID 57.
	        if(m_lngID == 0)
	        {
		        cmd.CommandText = "select @@IDENTITY";
		        try
		        {
                    oResult = cmd.ExecuteScalar();
		        }
                catch (System.Data.SqlClient.SqlException e)
                {
			        cmd.Dispose();
			        return new ResultInfo(false, "0 ID", e);
		        }
	        }
	        // A NULL result leaves ID at 0, which fails with 0 ID although the row has already
	        // been written inside the caller's transaction.
	        if(oResult!=null && oResult!=System.DBNull.Value) m_lngID=System.Convert.ToInt64(oResult);
	        if(m_lngID==0)
	        {
		        cmd.Dispose();
		        return new ResultInfo(false, "0 ID", null);
	        }

	        cmd.Dispose();

	        return new ResultInfo(true, strResult, null);
        }

        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
	        return 0;
        }

        /// <summary>
        /// Removes every row matching Tip and SeriNo, whatever its ID. The Havuz lock is checked
        /// before the system lock, the reverse of Save's order. Success carries the affected row
        /// count as text, so "0" means nothing matched but is still reported as success.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            if (m_lngIslemID > 0L && !m_blnKilitAtla && new priraTia.Parametre(scn, trn, "Havuz", "KilitIslem").MetinDeger.ToLower() == "evet")
                return new priraTia.ResultInfo(false, "Havuz Kilidi İşlem", null);
            if (Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih))
                return new priraTia.ResultInfo(false, "SistemKilit", null);

	        int intCount=0;
	        SqlCommand cmd = new SqlCommand("delete from CariEvrak where Tip=" + Convert.ToInt32(m_objTip).ToString()
                + " and SeriNo=@SeriNo", scn, trn);
            cmd.Parameters.AddWithValue("@SeriNo", m_strSeriNo);
            
            try
            {
                intCount = cmd.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException e)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", e);
            }
	        cmd.Dispose();

            return new ResultInfo(true, intCount.ToString(), null);
        }
    }
}
