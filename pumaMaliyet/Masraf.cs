using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaMaliyet
{
	#region Masraf
    /// <summary>
    /// An expense item, or a cost centre when Merkez is true. It is found and saved by Kod, while
    /// ID comes from the database identity.
    /// </summary>
    public class Masraf
    {
        /// <summary>
        /// Stored as an int. Values are spaced by 100, and Yok (0) means no business function is
        /// assigned.
        /// </summary>
        public enum IsletmeFonksiyonu { Yok = 0, Tedarik = 100, Uretim = 200, Pazarlama = 300, Finansman = 400, InsanKaynaklari = 500, Muhasebe = 600, ArGe = 700, HalklaIliskiler = 800, Yonetim = 900 };

        #region Member Variables

        private long    m_lngID;
        private string  m_strKod;
        private string  m_strIsim = "";
        private bool    m_blnMerkez = false;
        private string  m_strMHK = "";
        private IsletmeFonksiyonu m_objFonksiyon = IsletmeFonksiyonu.Yok; 
            
        #endregion

        #region Properties

        public long ID
        {
            get
            {
                return m_lngID;
            }
        }

        public string Kod
        {
            get
            {
                return m_strKod;
            }
        }

        public string Isim
        {
            get
            {
                return m_strIsim;
            }
            set
            {
                m_strIsim = value;
            }
        }

        public bool Merkez
        {
            get
            {
                return m_blnMerkez;
            }
            set
            {
                m_blnMerkez = value;
            }
        }

        public string MHK
        {
            get
            {
                return m_strMHK;
            }
            set
            {
                m_strMHK = value;
            }
        }

        public IsletmeFonksiyonu Fonksiyon
        {
            get
            {
                return m_objFonksiyon;
            }
            set
            {
                m_objFonksiyon = value;
            }
        }
        #endregion

        #region Methods

        private void Init()
        {
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_blnMerkez = false;
            m_strMHK = "";
            m_objFonksiyon = IsletmeFonksiyonu.Yok;
        }

        public Masraf()
        {
            Init();
        }

        public Masraf(long ID, string Kod)
        {
            Init();
            m_lngID = ID;
            m_strKod = Kod;
        }

        public Masraf(SqlConnection scn, SqlTransaction trn, string Kod)
        {
            Init();
            m_strKod = Kod;
            // Single quotes are doubled so that Kod fits inside a T-SQL string literal. For
            // example, A'B becomes 'A''B'.
            Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

        // Object Manipulation Methods

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strReturn = "";
            string sql = "select * from Masraf";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            sql = sql + ";";

            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            SqlDataReader dr;

            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (SqlException sqle)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            if (dr.Read())
            {
                strReturn = "Data.Found";

                if (dr["ID"] != System.DBNull.Value)
                    m_lngID = (long)dr["ID"];

                if (dr["Kod"] != System.DBNull.Value)
                    m_strKod = dr["Kod"].ToString();

                if (dr["Isim"] != System.DBNull.Value)
                    m_strIsim = dr["Isim"].ToString();

                if (dr["Merkez"] != System.DBNull.Value)
                    m_blnMerkez = (bool)dr["Merkez"];

                if (dr["MHK"] != System.DBNull.Value)
                    m_strMHK = dr["MHK"].ToString();

                // Unboxing to an enum needs an int column. A value outside the listed members is
                // kept without any check.
                if (dr["Fonksiyon"] != System.DBNull.Value)
                    m_objFonksiyon = (IsletmeFonksiyonu)dr["Fonksiyon"];

            }
            else
                strReturn = "Data.NotFound";

            dr.Close();
            dr.Dispose();

            return new ResultInfo(true, strReturn, null);
        }

        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi kit = NesneKayit.KayitIslemTipi.Insert;
            string ObjTipi = "Masraf";
            // The audit log records cost centres under the type "MasrafMerkezi" and plain items
            // under "Masraf".
            if (m_blnMerkez)
                ObjTipi += "Merkezi";
            string strReturn = "";
            bool blnUpdate = false;

            // Existing rows are matched by Kod, not by ID, so saving with an existing Kod updates
            // that row.
            SqlDataAdapter da = new SqlDataAdapter("select * from Masraf" +
                                                    " where Kod=@Kod", scn);
            da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;

            DataTable dt = new DataTable();
            DataRow dr;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            if (dt.Rows.Count <= 0)
            {
                strReturn = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                // The audit action starts as Insert and switches to Update only when the Kod
                // already exists.
                kit = NesneKayit.KayitIslemTipi.Update;
                strReturn = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
                if (m_lngID == 0) m_lngID = (long)dr["ID"];
            }

            dr["ID"] = m_lngID;
            dr["Kod"] = m_strKod;
            dr["Isim"] = m_strIsim;
            dr["Merkez"] = m_blnMerkez;
            dr["MHK"] = m_strMHK;
            dr["Fonksiyon"] = m_objFonksiyon;

            if (!blnUpdate)
                dt.Rows.Add(dr);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, strReturn, sqle);
            }

            dt.Dispose();
            cb.Dispose();
            da.Dispose();

            object obResult = null;

            // @@IDENTITY returns the last identity value created on this connection in any scope.
            // It must be read right after Update and before the audit save, because the audit
            // insert could replace it. It is only queried while the ID is still 0.
            if (m_lngID == 0)
            {
                SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
                try
                {
                    obResult = cmd.ExecuteScalar();
                }
                catch (SqlException sqle)
                {
                    cmd.Dispose();
                    return new ResultInfo(false, "0 ID", sqle);
                }
            }

            // A null or DBNull result means no identity was generated, so the ID stays 0.
            if ((obResult != null) && (obResult != System.DBNull.Value))
                m_lngID = Convert.ToInt64(obResult);

            // At this point the Masraf row has already been written. Only the caller's transaction
            // can undo it if the ID is still 0.
            if (m_lngID == 0)
                return new ResultInfo(false, "0 ID", null);

            NesneKayit nkyt = new NesneKayit("Masraf", ObjTipi, m_lngID);

            nkyt.KayitIslem = kit;
            nkyt.KayitZamani = System.DateTime.Now;

            // On success, the caller receives the audit log's ResultInfo, not "DB.SqlInsert" or
            // "DB.SqlUpdate".
            return nkyt.Save(scn, trn);
        }

        /// <summary>
        /// Returns 1 if a reference is found, 0 if none is, and -1 on any exception. The checks
        /// stop at the first table that reports a reference.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngInUse = 0;

            // Ask other objects which may use this object
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                // Each query returns 0 or 1. Because of the early returns, the running total never
                // exceeds 1.
                cmd.CommandText = "if exists (select top 1 * from CariHareket where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() +  ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from StokHareket where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from HavuzCari where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from HavuzStok where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));

            }
            catch
            {
                cmd.Dispose();
                return -1;
            }

            cmd.Dispose();
            return lngInUse;
        }

        /// <summary>
        /// The row is deleted by Kod. The audit record uses the in-memory ID and Merkez flag, so
        /// those must match the stored row for the log entry to be correct.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from Masraf" +
                                            " where Kod=@Kod", scn, trn);
            cmd.Parameters.AddWithValue("@Kod", m_strKod.ToString());

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException sqle)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", sqle);
            }

            cmd.Dispose();

            string ObjTipi = "Masraf";
            if (m_blnMerkez)
                ObjTipi += "Merkezi";

            NesneKayit nkyt = new NesneKayit("Masraf", ObjTipi, m_lngID);
            nkyt.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyt.KayitZamani = System.DateTime.Now;

            return nkyt.Save(scn, trn);
        }
        #endregion
    }

    public class MasrafList : List<Masraf>
    {
        public void Init()
        {
            Clear();
        }

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string sql = "select * from Masraf";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            if (SqlOrder != "")
                sql = sql + " order by " + SqlOrder;

            sql = sql + ";";

            DataTable dt = new DataTable();

            SqlDataAdapter da = new SqlDataAdapter(sql, scn);
            da.SelectCommand.Transaction = trn;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            da.Dispose();

            string strReturn = dt.Rows.Count.ToString();

            foreach (DataRow dr in dt.Rows)
            {
                // ID and Kod are cast without a NULL check, so a NULL in either column throws
                // InvalidCastException.
                Masraf obj = new Masraf((long)dr["ID"], (string)dr["Kod"]);

                if (dr["Isim"] != System.DBNull.Value)
                    obj.Isim = (string)dr["Isim"];

                if (dr["Merkez"] != System.DBNull.Value)
                    obj.Merkez = (bool)dr["Merkez"];

                if (dr["MHK"] != System.DBNull.Value)
                    obj.MHK = (string)dr["MHK"];

                if (dr["Fonksiyon"] != System.DBNull.Value)
                    obj.Fonksiyon = (Masraf.IsletmeFonksiyonu)dr["Fonksiyon"];

                Add(obj);

            }

            dt.Dispose();

            return new ResultInfo(true, strReturn, null);
        }

        /// <summary>
        /// Uses string !=, which is an ordinal, case-sensitive comparison, so "ab" does not find
        /// "AB". Returns the first match or -1.
        /// </summary>
        public int IndexOf(string Kod)
        {
            bool blnFound;

            foreach (Masraf o in this)
            {
                blnFound = true;
                if (o.Kod != Kod)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(o);
            }
            return -1;
        }

        /// <summary>
        /// Returns null when the Kod is not in the list.
        /// </summary>
        public virtual Masraf this[string Kod]
        {
            get
            {
                int i = IndexOf(Kod);

                if (i < 0)
                    return null;

                return base[i];
            }
        }
    }

    #endregion
}
