/*
 * Keeps one row of table KSE00000 in memory, identified by the three key columns KSE01543,
 * KSE09522 and KSE02877, and reads, writes or deletes that row on a connection and transaction the
 * caller supplies. Only the constructors and Load set the key fields. The other fields have
 * setters, and Save copies them into the row. Save looks up the current key before it writes, so
 * it inserts or updates without needing an earlier Load. Each database method catches SqlException
 * and returns it in a ResultInfo flagged false rather than letting it propagate.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisEntegrasyon
    {
        /// <summary>
        /// These three key fields have getters only. Only the constructors and Load can change
        /// them, and they form the WHERE clause for Save and Delete.
        /// </summary>
        private String m_strFirma;
        private string m_strIslemReferans;
        private long m_lngKayitNo;
        private string m_strKayit;
        /// <summary>
        /// This field is stored in column KSE05938. Init starts it at Kuyruk, not at the zero
        /// member Hazirlik.
        /// </summary>
        private Entegrasyon m_objEntegrason;
        private DateTime m_dtmKayitZamani;
        private DateTime m_dtmEntegrasyonZamani;
        private string m_strHataMesaj;

        public string Firma { get { return m_strFirma; } }
        public string IslemReferans { get { return m_strIslemReferans; } }
        public long KayitNo { get { return m_lngKayitNo; } }
        public string Kayit { get { return m_strKayit; } set { m_strKayit = value; } }
        public Entegrasyon Entegrason { get { return m_objEntegrason; } set { m_objEntegrason = value; } }
        public DateTime KayitZamani { get { return m_dtmKayitZamani; } set { m_dtmKayitZamani = value; } }
        public DateTime EntegrasyonZamani { get { return m_dtmEntegrasyonZamani; } set { m_dtmEntegrasyonZamani = value; } }
        public string HataMesaj { get { return m_strHataMesaj; } set { m_strHataMesaj = value; } }

        #region Entegrasyon

        /// <summary>
        /// Save writes these members to KSE05938 and Load reads them back with an unboxing cast.
        /// The column must therefore come back as a 32-bit integer. A stored number with no named
        /// member still loads as an unnamed enum value.
        /// </summary>
        public enum Entegrasyon
        {
            Hazirlik = 0,
            Kuyruk = 110,
            Islem = 120,
            Tamam = 210,
            Hata = 220
        }

        #endregion

        /// <summary>
        /// Gives every string a non-null value so that the later Replace and ToString calls on the
        /// key fields have something to work on. Both timestamps take the local clock at the moment
        /// of construction.
        /// </summary>
        private void Init()
        {
            m_strFirma = "";
            m_strIslemReferans = "";
            m_lngKayitNo = 0;
            m_strKayit = "";
            m_objEntegrason = Entegrasyon.Kuyruk;
            m_dtmKayitZamani = DateTime.Now;
            m_dtmEntegrasyonZamani = DateTime.Now;
            m_strHataMesaj = "";
        }

        public ServisEntegrasyon()
        {
            Init();
        }

        /// <summary>
        /// Sets only the key and does not touch the database. A later Save will insert or update
        /// depending on whether that key already exists.
        /// </summary>
        public ServisEntegrasyon(string Firma, string IslemReferans, long KayitNo)
        {
            Init();
            m_strFirma = Firma;
            m_strIslemReferans = IslemReferans;
            m_lngKayitNo = KayitNo;
        }

        /// <summary>
        /// Builds the filter by doubling single quotes, so a reference a'b becomes 'a''b'. The
        /// ResultInfo from Load is discarded. If no row is found or the query fails, the object
        /// keeps the given key and the Init defaults.
        /// </summary>
        public ServisEntegrasyon(SqlConnection scn, SqlTransaction trn, string Firma, string IslemReferans, long KayitNo)
        {
            Init();
            m_strFirma = Firma;
            m_strIslemReferans = IslemReferans;
            m_lngKayitNo = KayitNo;
            Load(scn, trn,
                "KSE01543='" + m_strFirma.Replace("'", "''") + "'" +
                " and KSE09522='" + m_strIslemReferans.Replace("'", "''") + "'" +
                " and KSE02877=" + m_lngKayitNo.ToString()
                );
        }

        /// <summary>
        /// The filter is appended after " where " only when SqlWhere is not empty. Only the first
        /// row returned is used. Each column overwrites its field only when it is not DBNull, so a
        /// null column leaves the earlier value in place. Returns true with "Data.Found" or
        /// "Data.NotFound", and false with "DB.SqlSelect" when ExecuteReader raises SqlException.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strSQL;
            SqlCommand objCommand;
            SqlDataReader objReader;

            strSQL = "select * from KSE00000";
            if (SqlWhere != "")
            {
                strSQL = strSQL + " where " + SqlWhere;
            }

            strSQL = strSQL + ";";

            objCommand = new SqlCommand(strSQL, scn, trn);
            try
            {
                objReader = objCommand.ExecuteReader();
            }
            catch (SqlException e)
            {
                objCommand.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }

            // Any further rows that match the filter are ignored.
            if (objReader.Read())
            {
                strResult = "Data.Found";

                if (objReader["KSE01543"] != DBNull.Value)
                {
                    m_strFirma = objReader["KSE01543"].ToString();
                }
                if (objReader["KSE09522"] != DBNull.Value)
                {
                    m_strIslemReferans = objReader["KSE09522"].ToString();
                }
                if (objReader["KSE02877"] != DBNull.Value)
                {
                    // A direct unboxing cast, which succeeds only when the column is bigint.
                    m_lngKayitNo = (Int64)objReader["KSE02877"];
                }
                if (objReader["KSE01632"] != DBNull.Value)
                {
                    m_strKayit = objReader["KSE01632"].ToString();
                }
                if (objReader["KSE05938"] != DBNull.Value)
                {
                    m_objEntegrason = (Entegrasyon)objReader["KSE05938"];
                }
                if (objReader["KSE06851"] != DBNull.Value)
                {
                    m_dtmKayitZamani = (DateTime)objReader["KSE06851"];
                }
                if (objReader["KSE16115"] != DBNull.Value)
                {
                    m_dtmEntegrasyonZamani = (DateTime)objReader["KSE16115"];
                }
                if (objReader["KSE04528"] != DBNull.Value)
                {
                    m_strHataMesaj = objReader["KSE04528"].ToString();
                }

            }
            else
            {
                strResult = "Data.NotFound";
            }
            // Closes the reader before returning, because the connection cannot run another
            // command on the same transaction while a reader is open.
            objReader.Close();
            objReader.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// Selects by the three key values using parameters. If no row comes back it inserts a new
        /// one; otherwise it updates the first row returned. SqlCommandBuilder derives the insert
        /// and update commands from that select, which is why the select must return the table's
        /// key columns.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool boolUpdate = false;
            SqlDataAdapter objAdapter;
            SqlCommandBuilder objBuilder;
            DataTable objTable;
            DataRow objRow;

            objAdapter = new SqlDataAdapter("select * from KSE00000 where KSE01543=@Firma and KSE09522=@IslemReferans and KSE02877=@KayitNo", scn);
            objAdapter.SelectCommand.Parameters.AddWithValue("@Firma", m_strFirma.ToString());
            objAdapter.SelectCommand.Parameters.AddWithValue("@IslemReferans", m_strIslemReferans.ToString());
            objAdapter.SelectCommand.Parameters.AddWithValue("@KayitNo", m_lngKayitNo);
            objBuilder = new SqlCommandBuilder(objAdapter);
            // A command on a connection with a pending transaction fails unless its Transaction is
            // set. The same applies to the generated insert and update commands below.
            objAdapter.SelectCommand.Transaction = trn;

            objTable = new DataTable();
            try
            {
                objAdapter.Fill(objTable);
            }
            catch (SqlException e)
            {
                objTable.Dispose();
                objBuilder.Dispose();
                objAdapter.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", e);
            }

            if (objTable.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";

                objAdapter.InsertCommand = objBuilder.GetInsertCommand();
                objAdapter.InsertCommand.Transaction = trn;

                objRow = objTable.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                boolUpdate = true;

                objAdapter.UpdateCommand = objBuilder.GetUpdateCommand();
                objAdapter.UpdateCommand.Transaction = trn;

                objRow = objTable.Rows[0];
            }

            // All eight columns are written for both a new row and an existing row, so the update
            // overwrites every stored value with the object's current fields.
            objRow["KSE01543"] = m_strFirma;
            objRow["KSE09522"] = m_strIslemReferans;
            objRow["KSE02877"] = m_lngKayitNo;
            objRow["KSE01632"] = m_strKayit;
            objRow["KSE05938"] = m_objEntegrason;
            objRow["KSE06851"] = m_dtmKayitZamani;
            objRow["KSE16115"] = m_dtmEntegrasyonZamani;
            objRow["KSE04528"] = m_strHataMesaj;
            
            // A new row must be added to the table so that Update sees it as Added. An existing
            // row is already in the table and is marked Modified by the assignments above.
            if (!boolUpdate)
            {
                objTable.Rows.Add(objRow);
            }

            try
            {
                // Update sends the single insert or update. AcceptChanges then marks the row as
                // unchanged.
                objAdapter.Update(objTable);
                objTable.AcceptChanges();
            }
            catch (SqlException e)
            {
                objTable.Dispose();
                objBuilder.Dispose();
                objAdapter.Dispose();
                // Returns the chosen action text, "DB.SqlInsert" or "DB.SqlUpdate", so the caller
                // can tell which write failed.
                return new ResultInfo(false, strResult, e);
            }

            objTable.Dispose();
            objBuilder.Dispose();
            objAdapter.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        public Int64 InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by the three key values as parameters. Success returns the affected row count as
        /// text, so a key with no row gives true and "0".
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int intRowsAffected = 0;
            SqlCommand objCommand;
            
            objCommand = new SqlCommand("delete from KSE00000 where KSE01543=@Firma and KSE09522=@IslemReferans and KSE02877=@KayitNo", scn, trn);
            objCommand.Parameters.AddWithValue("@Firma", m_strFirma.ToString());
            objCommand.Parameters.AddWithValue("@IslemReferans", m_strIslemReferans.ToString());
            objCommand.Parameters.AddWithValue("@KayitNo", m_lngKayitNo);
            try
            {
                intRowsAffected = objCommand.ExecuteNonQuery();
            }
            catch (SqlException e)
            {
                objCommand.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", e);
            }
            objCommand.Dispose();

            return new ResultInfo(true, intRowsAffected.ToString(), null);
        }
	}
}
