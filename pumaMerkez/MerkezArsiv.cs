/*
 * Maps one row of KMR00000 to an object and back. Load fills the metadata fields from the first
 * row matching a where clause but never reads the byte content, which LoadData reads separately
 * for the current ID. LoadFromFile and SaveToFile move that content between Icerik and a disk
 * file. Save writes the fields back by ID, and Delete removes the row by ID. Because Icerik starts
 * null and Save writes it only when set, a record can be loaded and saved again without reading or
 * losing its stored content.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
namespace pumaMerkez
{
    /// <summary>
    /// One row of KMR00000 keyed by KMR00209, holding file metadata and the byte content Icerik. ID
    /// has no setter; only a constructor, Load or a Save that inserts sets it.
    /// </summary>
    public class MerkezArsiv
    {
        // Alan tanımları
        private long    m_lngID;
        private DateTime    m_dtmTarih;
        private string    m_strKayit;
        private string    m_strDizin;
        private string    m_strDosyaAdi;
        private string    m_strDosyaTipi;
        private string    m_strAciklama;
        private string    m_strAnahtar;
        /// <summary>
        /// Init does not set this field, so it stays null until LoadData or LoadFromFile fills it;
        /// Save reads null as "leave the stored content as is".
        /// </summary>
        private byte[]    m_byaIcerik;
        private string    m_strFirma;
        private long    m_lngKullaniciID;
        private string    m_strKayitTip;
        private long    m_lngKayitID;
                
        // Alan erişim bildirimleri
        public long    ID
        {
            get { return m_lngID; }
        }
        public DateTime    Tarih
        {
            get { return m_dtmTarih; }
            set { m_dtmTarih = value; }
        }
        public string    Kayit
        {
            get { return m_strKayit; }
            set { m_strKayit = value; }
        }
        public string    Dizin
        {
            get { return m_strDizin; }
            set { m_strDizin = value; }
        }
        public string    DosyaAdi
        {
            get { return m_strDosyaAdi; }
            set { m_strDosyaAdi = value; }
        }
        public string    DosyaTipi
        {
            get { return m_strDosyaTipi; }
            set { m_strDosyaTipi = value; }
        }
        public string    Aciklama
        {
            get { return m_strAciklama; }
            set { m_strAciklama = value; }
        }
        public string    Anahtar
        {
            get { return m_strAnahtar; }
            set { m_strAnahtar = value; }
        }
        /// <summary>
        /// The getter and setter pass the array itself, so changes made to the returned array reach
        /// this object.
        /// </summary>
        public byte[]    Icerik
        {
            get { return m_byaIcerik; }
            set { m_byaIcerik = value; }
        }
        public string    Firma
        {
            get { return m_strFirma; }
            set { m_strFirma = value; }
        }
        public long    KullaniciID
        {
            get { return m_lngKullaniciID; }
            set { m_lngKullaniciID = value; }
        }
        public string    KayitTip
        {
            get { return m_strKayitTip; }
            set { m_strKayitTip = value; }
        }
        public long    KayitID
        {
            get { return m_lngKayitID; }
            set { m_lngKayitID = value; }
        }
        
        // Üye fonksiyonlar
        private void Init()
        {
            m_lngID = 0;
            m_dtmTarih = DateTime.Now;
            m_strKayit = "";
            m_strDizin = "";
            m_strDosyaAdi = "";
            m_strDosyaTipi = "";
            m_strAciklama = "";
            m_strAnahtar = "";
            m_strFirma = "";
            m_lngKullaniciID = 0;
            m_strKayitTip = "";
            m_lngKayitID = 0;
        }

        // Constructor'lar
        public MerkezArsiv()
        {
            Init();
        }
        /// <summary>
        /// Sets the ID without reading the database. Save then updates the row with this ID, or
        /// inserts a new row and replaces the ID with the new one.
        /// </summary>
        public MerkezArsiv(long ID)
        {
            Init();
            m_lngID = ID;
        }
        /// <summary>
        /// If no row has this ID, the object keeps the ID and the defaults, and the "Data.NotFound"
        /// status is lost. A database error throws InvalidOperationException.
        /// </summary>
        public MerkezArsiv(SqlConnection scn, SqlTransaction trn, long ID)
        {
            Init();
            m_lngID = ID;
            ResultInfo res = Load(scn, trn, "KMR00209=" + m_lngID.ToString());
            if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
        }
        
        // Veri erişim işlemleri
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string           sStatus = "";
            string          sSql = "select * from KMR00000";
            if (SqlWhere != "")
                sSql = sSql + " where " + SqlWhere;
            sSql = sSql + ";";
            SqlCommand        cmd = new SqlCommand(sSql, scn, trn);
            SqlDataReader    rd;
            try
            {
                rd = cmd.ExecuteReader();
            }
            catch (SqlException sqlx)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqlx);
            }
            if (rd.Read())
            {
                sStatus = "Data.Found";
                if (rd["KMR00209"] != System.DBNull.Value)
                    m_lngID = (long)rd["KMR00209"];
                if (rd["KMR01560"] != System.DBNull.Value)
                    m_dtmTarih = (DateTime)rd["KMR01560"];
                if (rd["KMR01632"] != System.DBNull.Value)
                    m_strKayit = rd["KMR01632"].ToString();
                if (rd["KMR01614"] != System.DBNull.Value)
                    m_strDizin = rd["KMR01614"].ToString();
                if (rd["KMR03534"] != System.DBNull.Value)
                    m_strDosyaAdi = rd["KMR03534"].ToString();
                if (rd["KMR04684"] != System.DBNull.Value)
                    m_strDosyaTipi = rd["KMR04684"].ToString();
                if (rd["KMR03667"] != System.DBNull.Value)
                    m_strAciklama = rd["KMR03667"].ToString();
                if (rd["KMR02952"] != System.DBNull.Value)
                    m_strAnahtar = rd["KMR02952"].ToString();
                if (rd["KMR01543"] != System.DBNull.Value)
                    m_strFirma = rd["KMR01543"].ToString();
                if (rd["KMR06160"] != System.DBNull.Value)
                    m_lngKullaniciID = (long)rd["KMR06160"];
                if (rd["KMR03767"] != System.DBNull.Value)
                    m_strKayitTip = rd["KMR03767"].ToString();
                if (rd["KMR02546"] != System.DBNull.Value)
                    m_lngKayitID = (long)rd["KMR02546"];
            }
            else
                sStatus = "Data.NotFound";
            rd.Close();
            rd.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Reads only the content column for the current ID. Icerik is cleared first, so it stays
        /// null when the row is missing or its content is null; both cases still return success.
        /// </summary>
        public ResultInfo LoadData(SqlConnection scn, SqlTransaction trn)
        {
            this.m_byaIcerik = null;
            string sqlSorgu = "select KMR02197 from KMR00000 where KMR00209=" + m_lngID.ToString() + ";";
            SqlCommand cmd = new SqlCommand(sqlSorgu, scn, trn);
            SqlDataReader rd;
            string sStatus = "";
            try
            {
                rd = cmd.ExecuteReader();
            }
            catch (SqlException sqlx)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqlx);
            }
            if (rd.Read())
            {
                sStatus = "Data.Found";
                if (rd["KMR02197"] != System.DBNull.Value)
                    this.m_byaIcerik = (byte[])rd["KMR02197"];
            }
            else sStatus = "Data.NotFound";
            rd.Close();
            rd.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Upsert by ID. It updates the first row with this ID, or inserts a new one when none
        /// exists. The ID column is never written; after an insert this object takes the new
        /// row's ID.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string            sStatus = "";
            bool            bUpdate = false;

            SqlDataAdapter    da;
            SqlCommandBuilder  cb;

            // SqlCommandBuilder derives the insert and update commands from this select, and
            // generating the update needs key column information from it.
            da = new SqlDataAdapter("select * from KMR00000 where KMR00209=" + m_lngID.ToString(), scn);
            cb = new SqlCommandBuilder(da);
            // While a transaction is open on scn, SqlClient requires every command run on it to
            // carry that transaction, so each generated command also gets trn.
            da.SelectCommand.Transaction = trn;
            
            DataTable        dt = new DataTable();
            DataRow            ro;
            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqlx)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqlx);
            }
            // No row means an insert; otherwise the first row is changed in place and updated.
            if (dt.Rows.Count <= 0)
            {
                sStatus = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                ro = dt.NewRow();
            }
            else
            {
                sStatus = "DB.SqlUpdate";
                bUpdate = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                ro = dt.Rows[0];
            }
            ro["KMR01560"] = m_dtmTarih;
            ro["KMR01632"] = m_strKayit;
            ro["KMR01614"] = m_strDizin;
            ro["KMR03534"] = m_strDosyaAdi;
            ro["KMR04684"] = m_strDosyaTipi;
            ro["KMR03667"] = m_strAciklama;
            ro["KMR02952"] = m_strAnahtar;
            // Null content (a record loaded without LoadData) keeps the stored content.
            if (m_byaIcerik != null)
                ro["KMR02197"] = m_byaIcerik;
            ro["KMR01543"] = m_strFirma;
            ro["KMR06160"] = m_lngKullaniciID;
            ro["KMR03767"] = m_strKayitTip;
            ro["KMR02546"] = m_lngKayitID;
            if (bUpdate == false)
                dt.Rows.Add(ro);
            try
            {
                // Runs the generated insert or update for the changed row. On failure, the
                // returned status names which of the two failed.
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException sqlx)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, sStatus, sqlx);
            }
            // A new row's ID is read back, so a later Save or Delete finds the row.
            if (bUpdate == false)
            {
                // @@IDENTITY gives the last identity value created in this session. It is read on
                // the same connection and transaction, right after the insert.
                SqlCommand cmdID = new SqlCommand("select @@IDENTITY", scn, trn);
                m_lngID = Convert.ToInt64(cmdID.ExecuteScalar());
                cmdID.Dispose();
            }
            dt.Dispose();
            cb.Dispose();
            da.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Always returns 0; the connection and transaction are not used.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }
        /// <summary>
        /// Deleting an ID that has no row is not an error: the result is a success with message
        /// "0", since the message carries the affected row count as text.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int    intRowsAffected = 0;
            
            SqlCommand cmd = new SqlCommand("delete from KMR00000 where KMR00209=" + m_lngID.ToString(), scn);
            cmd.Transaction = trn;
            try
            {
                intRowsAffected = cmd.ExecuteNonQuery();
            }
            catch (SqlException sqlx)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", sqlx);
            }
            cmd.Dispose();
            return new ResultInfo(true, intRowsAffected.ToString());
        }
        /// <summary>
        /// Reads the whole file into Icerik and replaces any earlier content. The file's length is
        /// read first and cast to int for ReadBytes. File system exceptions reach the caller, and
        /// Icerik stays null if the read fails.
        /// </summary>
        public void LoadFromFile(string FilePath)
        {
            this.m_byaIcerik = null;
            System.IO.FileInfo fi = new System.IO.FileInfo(FilePath);
            long lngUzunluk = fi.Length;
            System.IO.BinaryReader br = new System.IO.BinaryReader(new System.IO.FileStream(FilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read));
            this.m_byaIcerik = br.ReadBytes((int)lngUzunluk);
            br.Close();
        }
        /// <summary>
        /// Does nothing when there is no content. FileMode.CreateNew throws IOException if the file
        /// already exists, so an existing file is never overwritten.
        /// </summary>
        public void SaveToFile(string FilePath)
        {
            if (this.m_byaIcerik == null)
                return;
            System.IO.FileStream fs = new System.IO.FileStream(FilePath, System.IO.FileMode.CreateNew, System.IO.FileAccess.Write);
            fs.Write(this.m_byaIcerik, 0, this.m_byaIcerik.Length);
            fs.Flush();
            fs.Close();
        }
    }
}
