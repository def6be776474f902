/*
 * Keeps one row of table SFB00000 in memory. The row is identified by the pair SFB04750 and
 * SFB00597, and carries a separate identity value in SFB00209. Load and the list constructor fill
 * ID from that column, while Save never writes it. After an insert, Save reads the new ID with
 * select @@IDENTITY. If the object ends up with no ID, Save returns "0 ID" as a failure even
 * though the row was already written in the caller's transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisFirmaBaglanti
    {
        /// <summary>
        /// Stays 0 until Load, the list constructor or Save supplies a value. Save treats 0 as
        /// having no ID.
        /// </summary>
        private Int64 m_lngID;
        private int m_intServisTip;
        private string m_strKod;
        private string m_strIsim;
        private string m_strFirma;
        private int m_intFirmaYil;
        private string m_strIPA;
        private string m_strAPIAnahtar;

        public Int64 ID { get { return m_lngID; } }
        public int ServisTip { get { return m_intServisTip; } }
        public string Kod { get { return m_strKod; } }
        public string Isim { get { return m_strIsim; } set { m_strIsim = value; } }
        public string Firma { get { return m_strFirma; } set { m_strFirma = value; } }
        public int FirmaYil { get { return m_intFirmaYil; } set { m_intFirmaYil = value; } }
        public string IPA { get { return m_strIPA; } set { m_strIPA = value; } }
        public string APIAnahtar { get { return m_strAPIAnahtar; } set { m_strAPIAnahtar = value; } }

        private void Init()
        {
            m_lngID = 0;
            m_intServisTip = 0;
            m_strKod = "";
            m_strIsim = "";
            m_strFirma = "";
            m_intFirmaYil = 0;
            m_strIPA = "";
            m_strAPIAnahtar = "";
        }

        public ServisFirmaBaglanti()
        {
            Init();
        }

        /// <summary>
        /// Used by the list loader to set ID and key straight from a row, without a database round
        /// trip.
        /// </summary>
        public ServisFirmaBaglanti(Int64 ID, int ServisTip, string Kod)
        {
            Init();
            m_lngID = ID;
            m_intServisTip = ServisTip;
            m_strKod = Kod;
        }

        /// <summary>
        /// ServisTip goes into the filter as a plain number and Kod with doubled single quotes. The
        /// ResultInfo from Load is discarded, so when no row matches, ID stays 0.
        /// </summary>
        public ServisFirmaBaglanti(SqlConnection scn, SqlTransaction trn, int ServisTip, string Kod)
        {
            Init();
            m_intServisTip = ServisTip;
            m_strKod = Kod;
            Load(scn, trn,
                "SFB04750=" + m_intServisTip.ToString() +
                " and SFB00597='" + m_strKod.Replace("'", "''") + "'"
                );
        }

        /// <summary>
        /// Follows the same first-row, skip-DBNull pattern as the other Load methods in this
        /// namespace. This version also disposes the command after closing the reader.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strSQL;
            SqlCommand objCommand;
            SqlDataReader objReader;

            strSQL = "select * from SFB00000";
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

            if (objReader.Read())
            {
                strResult = "Data.Found";

                if (objReader["SFB00209"] != DBNull.Value)
                {
                    m_lngID = (Int64)objReader["SFB00209"];
                }
                if (objReader["SFB04750"] != DBNull.Value)
                {
                    // The int casts here and below require the columns to come back as 32-bit
                    // integers.
                    m_intServisTip = (int)objReader["SFB04750"];
                }
                if (objReader["SFB00597"] != DBNull.Value)
                {
                    m_strKod = objReader["SFB00597"].ToString();
                }
                if (objReader["SFB01054"] != DBNull.Value)
                {
                    m_strIsim = objReader["SFB01054"].ToString();
                }
                if (objReader["SFB01543"] != DBNull.Value)
                {
                    m_strFirma = objReader["SFB01543"].ToString();
                }
                if (objReader["SFB03676"] != DBNull.Value)
                {
                    m_intFirmaYil = (int)objReader["SFB03676"];
                }
                if (objReader["SFB00428"] != DBNull.Value)
                {
                    m_strIPA = objReader["SFB00428"].ToString();
                }
                if (objReader["SFB05505"] != DBNull.Value)
                {
                    m_strAPIAnahtar = objReader["SFB05505"].ToString();
                }

            }
            else
            {
                strResult = "Data.NotFound";
            }
            objReader.Close();
            objReader.Dispose();
            objCommand.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool boolUpdate = false;
            SqlDataAdapter objAdapter;
            SqlCommandBuilder objBuilder;
            DataTable objTable;
            DataRow objRow;
            
            object objResult;
            SqlCommand cmdResult;

            // ServisTip is built into the select text as an integer, while Kod travels as a
            // parameter. The command builder derives the insert and update commands from this
            // select.
            objAdapter = new SqlDataAdapter("select * from SFB00000 where SFB04750=" + m_intServisTip.ToString() + " and SFB00597=@Kod", scn);
            objAdapter.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
            objBuilder = new SqlCommandBuilder(objAdapter);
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

            // No row with this ServisTip and Kod exists, so a new row is inserted and the database
            // generates SFB00209.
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
                // When updating an object that has no ID yet, the ID is taken from the existing
                // row so that the identity query below is skipped.
                if (m_lngID == 0) m_lngID = (Int64)objRow["SFB00209"];
            }

            // SFB00209 is never assigned here. The database supplies it for an insert and it stays
            // unchanged for an update.
            objRow["SFB04750"] = m_intServisTip;
            objRow["SFB00597"] = m_strKod;
            objRow["SFB01054"] = m_strIsim;
            objRow["SFB01543"] = m_strFirma;
            objRow["SFB03676"] = m_intFirmaYil;
            objRow["SFB00428"] = m_strIPA;
            objRow["SFB05505"] = m_strAPIAnahtar;
            
            if (!boolUpdate)
            {
                objTable.Rows.Add(objRow);
            }

            try
            {
                objAdapter.Update(objTable);
                objTable.AcceptChanges();
            }
            catch (SqlException e)
            {
                objTable.Dispose();
                objBuilder.Dispose();
                objAdapter.Dispose();
                return new ResultInfo(false, strResult, e);
            }

            objTable.Dispose();
            objBuilder.Dispose();
            objAdapter.Dispose();

            // Starts as null, so when an ID is already known the check below leaves m_lngID as it
            // is.
            objResult = null;

            cmdResult = new SqlCommand();
            cmdResult.Connection = scn;
            cmdResult.Transaction = trn;
            cmdResult.CommandType = CommandType.Text;
            // Runs only when no ID was known beforehand and the row was inserted. @@IDENTITY
            // returns the last identity value created on this connection in the current session.
            if (m_lngID == 0)
            {
                cmdResult.CommandText = "select @@IDENTITY";
                try
                {
                    objResult = cmdResult.ExecuteScalar();
                }
                catch (SqlException e)
                {
                    cmdResult.Dispose();
                    return new ResultInfo(false, "0 ID", e);
                }
            }

            // @@IDENTITY comes back as a numeric value, which arrives as a decimal, so
            // Convert.ToInt64 is used rather than an unboxing cast.
            if (objResult != null && objResult != DBNull.Value)
            {
                m_lngID = Convert.ToInt64(objResult);
            }

            // The insert or update has already been sent inside the transaction at this point.
            // Whether to keep it after this failure result is left to the caller.
            if (m_lngID == 0)
            {
                cmdResult.Dispose();
                return new ResultInfo(false, "0 ID", null);
            }

            cmdResult.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        public Int64 InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by ServisTip and Kod, not by ID. The affected row count is returned as text, so
        /// "0" means no row matched.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int intRowsAffected = 0;
            SqlCommand objCommand;
            
            objCommand = new SqlCommand("delete from SFB00000 where SFB04750=" + m_intServisTip.ToString() + " and SFB00597=@Kod", scn, trn);
            objCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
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
