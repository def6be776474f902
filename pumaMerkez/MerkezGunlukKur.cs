/*
 * Maps one rate row of KGK00000 to an object identified by currency, time and source. The
 * connected constructor loads any stored row for a key; Kur can then be set, and Save writes it
 * back by updating that row or inserting a new one. DovizIslem.GunlukKur_Guncelle uses it in that
 * order. Delete removes the row for the key, and MerkezGunlukKurList builds these objects from
 * query results through the three-argument constructor.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;
namespace pumaMerkez
{
    /// <summary>
    /// One row of KGK00000: a rate keyed by currency KGK01674, date-time KGK01560 and source
    /// KGK02199. The key properties are read-only, so an object always saves to the key it was
    /// built with, its date cut to whole seconds, and only Kur changes.
    /// </summary>
    public class MerkezGunlukKur
    {
        // Alan tanımları
        private string    m_strDoviz;
        private DateTime    m_dtmTarih;
        private string    m_strKaynak;
        private double    m_dblKur;
                
        // Alan erişim bildirimleri
        public string    Doviz
        {
            get { return m_strDoviz; }
        }
        public DateTime    Tarih
        {
            get { return m_dtmTarih; }
        }
        public string    Kaynak
        {
            get { return m_strKaynak; }
        }
        public double    Kur
        {
            get { return m_dblKur; }
            set { m_dblKur = value; }
        }
        
        // Üye fonksiyonlar
        private void Init()
        {
            // Tarih defaults to the current time, fractions of a second included; Save cuts them
            // off before any query.
            m_strDoviz = "";
            m_dtmTarih = DateTime.Now;
            m_strKaynak = "";
            m_dblKur = 0;
        }

        // Constructor'lar
        public MerkezGunlukKur()
        {
            Init();
        }
        /// <summary>
        /// Sets the key without reading the database; Kur stays 0 until it is set.
        /// </summary>
        public MerkezGunlukKur(string Doviz, DateTime Tarih, string Kaynak)
        {
            Init();
            m_strDoviz = Doviz;
            m_dtmTarih = Tarih;
            m_strKaynak = Kaynak;
        }
        /// <summary>
        /// Loads the stored row for this key, matching the time to the second. The Load result is
        /// ignored: when no row is found or the select fails, the object keeps the given key and
        /// Kur 0, and Save will then attempt an insert.
        /// </summary>
        public MerkezGunlukKur(SqlConnection scn, SqlTransaction trn, string Doviz, DateTime Tarih, string Kaynak)
        {
            Init();
            m_strDoviz = Doviz;
            m_dtmTarih = Tarih;
            m_strKaynak = Kaynak;
            Load(scn, trn, "KGK01674='" + m_strDoviz.Replace("'", "''") + "' and KGK01560='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") 
                + "' and KGK02199='" + m_strKaynak.Replace("'", "''") + "'");
        }
        
        // Veri erişim işlemleri
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string           sStatus = "";
            string          sSql = "select * from KGK00000";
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
                if (rd["KGK01674"] != System.DBNull.Value)
                    m_strDoviz = rd["KGK01674"].ToString();
                if (rd["KGK01560"] != System.DBNull.Value)
                    m_dtmTarih = (DateTime)rd["KGK01560"];
                if (rd["KGK02199"] != System.DBNull.Value)
                    m_strKaynak = rd["KGK02199"].ToString();
                if (rd["KGK00651"] != System.DBNull.Value)
                    m_dblKur = (double)rd["KGK00651"];
            }
            else
                sStatus = "Data.NotFound";
            rd.Close();
            rd.Dispose();
            return new ResultInfo(true, sStatus);
        }
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string            sStatus = "";
            bool            bUpdate = false;

            SqlDataAdapter    da;
            SqlCommandBuilder  cb;

            // The date is cut to whole seconds, as every lookup of this key matches it.
            m_dtmTarih = Araclar.TamSaniye(m_dtmTarih);
            // SqlCommandBuilder derives the insert or update command from this key select. Single
            // quotes in currency and source are doubled so the values fit inside the quoted
            // literals.
            da = new SqlDataAdapter("select * from KGK00000 where KGK01674='" + m_strDoviz.Replace("'", "''") + "' and KGK01560='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") 
                + "' and KGK02199='" + m_strKaynak.Replace("'", "''") + "'", scn);
            cb = new SqlCommandBuilder(da);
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
            // No row means an insert; otherwise the first matching row is updated, with its key
            // columns set to the values they already hold.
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
            ro["KGK01674"] = m_strDoviz;
            ro["KGK01560"] = m_dtmTarih;
            ro["KGK02199"] = m_strKaynak;
            ro["KGK00651"] = m_dblKur;
            if (bUpdate == false)
                dt.Rows.Add(ro);
            // On failure, the insert or update status is returned with the exception, and the
            // object keeps its truncated Tarih.
            try
            {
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
            dt.Dispose();
            cb.Dispose();
            da.Dispose();
            return new ResultInfo(true, sStatus);
        }
        /// <summary>
        /// Always returns 0; the arguments are not used.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }
        /// <summary>
        /// Deletes using the same key form as Save. Tarih is not truncated here, but the format
        /// drops fractions of a second anyway. Success carries the affected row count as text, "0"
        /// when nothing matched.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int    intRowsAffected = 0;
            
            SqlCommand cmd = new SqlCommand("delete from KGK00000 where KGK01674='" + m_strDoviz.Replace("'", "''") + "' and KGK01560='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") 
                + "' and KGK02199='" + m_strKaynak.Replace("'", "''") + "'", scn, trn);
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
    }
}
