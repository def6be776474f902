/*
 * Keeps one row of table SFV00000 in memory, identified by the three columns SFV03369, SFV02884
 * and SFV02106, with SFV03705 and SFV02834 as its data. Only the constructors and Load set the key
 * fields; the setters change only NesneTip and NesneID. Save looks up the key before writing and
 * then inserts or updates. Delete removes the row by the same key. Every database method catches
 * SqlException and returns it in a ResultInfo flagged false.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using priraTia;


namespace pumaMerkez
{
    public class ServisFirmaVeri
    {
        /// <summary>
        /// These three key fields have getters only. Save and Delete build their WHERE clause from
        /// them.
        /// </summary>
        private Int64 m_lngServisID;
        private string m_strVeriTip;
        private int m_intVeriNo;
        private string m_strNesneTip;
        private Int64 m_lngNesneID;

        public Int64 ServisID { get { return m_lngServisID; } }
        public string VeriTip { get { return m_strVeriTip; } }
        public int VeriNo { get { return m_intVeriNo; } }
        public string NesneTip { get { return m_strNesneTip; } set { m_strNesneTip = value; } }
        public Int64 NesneID { get { return m_lngNesneID; } set { m_lngNesneID = value; } }

        private void Init()
        {
            m_lngServisID = 0;
            m_strVeriTip = "";
            m_intVeriNo = 0;
            m_strNesneTip = "";
            m_lngNesneID = 0;
        }

        public ServisFirmaVeri()
        {
            Init();
        }

        public ServisFirmaVeri(Int64 ServisID, string VeriTip, int VeriNo)
        {
            Init();
            m_lngServisID = ServisID;
            m_strVeriTip = VeriTip;
            m_intVeriNo = VeriNo;
        }

        /// <summary>
        /// The numeric key parts go in as plain numbers and VeriTip with doubled single quotes, so
        /// a value x'y becomes 'x''y'. The ResultInfo from Load is discarded, so a missing row
        /// leaves NesneTip empty and NesneID at 0.
        /// </summary>
        public ServisFirmaVeri(SqlConnection scn, SqlTransaction trn, Int64 ServisID, string VeriTip, int VeriNo)
        {
            Init();
            m_lngServisID = ServisID;
            m_strVeriTip = VeriTip;
            m_intVeriNo = VeriNo;
            Load(scn, trn,
                "SFV03369=" + m_lngServisID.ToString() +
                " and SFV02884='" + m_strVeriTip.Replace("'", "''") + "'" +
                " and SFV02106=" + m_intVeriNo.ToString()
                );
        }

        /// <summary>
        /// Appends " where " plus the filter only when the filter is not empty. Only the first row
        /// is read, and a DBNull column keeps the field's current value. Returns true with
        /// "Data.Found" or "Data.NotFound", and false with "DB.SqlSelect" when the query fails.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strSQL;
            SqlCommand objCommand;
            SqlDataReader objReader;

            strSQL = "select * from SFV00000";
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

                if (objReader["SFV03369"] != DBNull.Value)
                {
                    m_lngServisID = (Int64)objReader["SFV03369"];
                }
                if (objReader["SFV02884"] != DBNull.Value)
                {
                    m_strVeriTip = objReader["SFV02884"].ToString();
                }
                if (objReader["SFV02106"] != DBNull.Value)
                {
                    // An unboxing cast that needs an int column, just as SFV02834 below needs
                    // bigint.
                    m_intVeriNo = (int)objReader["SFV02106"];
                }
                if (objReader["SFV03705"] != DBNull.Value)
                {
                    m_strNesneTip = objReader["SFV03705"].ToString();
                }
                if (objReader["SFV02834"] != DBNull.Value)
                {
                    m_lngNesneID = (Int64)objReader["SFV02834"];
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

        /// <summary>
        /// ServisID and VeriNo are built into the select text as numbers, while VeriTip is a
        /// parameter. A missing row leads to an insert, and an existing one to an update of the
        /// first row returned. On a write failure the result carries "DB.SqlInsert" or
        /// "DB.SqlUpdate" to show which was attempted.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool boolUpdate = false;
            SqlDataAdapter objAdapter;
            SqlCommandBuilder objBuilder;
            DataTable objTable;
            DataRow objRow;
            
            objAdapter = new SqlDataAdapter("select * from SFV00000 where SFV03369=" + m_lngServisID.ToString() + " and SFV02884=@VeriTip and SFV02106=" + m_intVeriNo.ToString(), scn);
            objAdapter.SelectCommand.Parameters.AddWithValue("@VeriTip", m_strVeriTip.ToString());
            objBuilder = new SqlCommandBuilder(objAdapter);
            // Every command, including the generated ones, must carry the caller's transaction or
            // it fails on a connection that has one pending.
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

            // All five columns are written, including the key columns, whose values match the
            // select that found or created this row.
            objRow["SFV03369"] = m_lngServisID;
            objRow["SFV02884"] = m_strVeriTip;
            objRow["SFV02106"] = m_intVeriNo;
            objRow["SFV03705"] = m_strNesneTip;
            objRow["SFV02834"] = m_lngNesneID;
            
            // Only a new row has to be added to the table. An existing row is already Modified by
            // the assignments above.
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

            return new ResultInfo(true, strResult, null);
        }

        public Int64 InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by the three key values and returns the affected row count as text, so success
        /// with "0" means no row had that key.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int intRowsAffected = 0;
            SqlCommand objCommand;
            
            objCommand = new SqlCommand("delete from SFV00000 where SFV03369=" + m_lngServisID.ToString() + " and SFV02884=@VeriTip and SFV02106=" + m_intVeriNo.ToString(), scn, trn);
            objCommand.Parameters.AddWithValue("@VeriTip", m_strVeriTip.ToString());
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
