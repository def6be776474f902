/*
 * Maps one UretimPlan row, identified by seven values: Tarih, VardiyaNo, UretimNo, UretimDepoID,
 * DagitimDepoID, ReceteID and StokID. Only UretimMiktar has a setter. The usual flow is to build
 * or load a plan for a key, set the amount, and call Save, which inserts or updates the row with
 * that key. Delete removes the row with the key and reports how many rows went. Unlike Recete and
 * ReceteDetay, nothing here writes a NesneKayit entry.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class UretimPlan
    {
        /// <summary>
        /// Part of the key. Init sets it to DateTime.Now, and the where clauses below write it only
        /// to whole seconds.
        /// </summary>
        private DateTime m_dtmTarih;
        private int m_intVardiyaNo;
        private int m_intUretimNo;
        private long m_lngUretimDepoID;
        private long m_lngDagitimDepoID;
        private long m_lngReceteID;
        private long m_lngStokID;
        private double m_dblUretimMiktar;

        /// <summary>
        /// The seven key values are read-only; only the constructors and Load set them.
        /// </summary>
        public DateTime Tarih { get { return m_dtmTarih; } }
        public int VardiyaNo { get { return m_intVardiyaNo; } }
        public int UretimNo { get { return m_intUretimNo; } }
        public long UretimDepoID { get { return m_lngUretimDepoID; } }
        public long DagitimDepoID { get { return m_lngDagitimDepoID; } }
        public long ReceteID { get { return m_lngReceteID; } }
        public long StokID { get { return m_lngStokID; } }
        public double UretimMiktar { get { return m_dblUretimMiktar; } set { m_dblUretimMiktar = value; } }

        /// <summary>
        /// Defaults every constructor starts from; Load keeps them for any column that is DBNull.
        /// </summary>
        private void Init()
        {
            m_dtmTarih = DateTime.Now;
            m_intVardiyaNo = 0;
            m_intUretimNo = 0;
            m_lngUretimDepoID = 0;
            m_lngDagitimDepoID = 0;
            m_lngReceteID = 0;
            m_lngStokID = 0;
            m_dblUretimMiktar = 0;
        }

        public UretimPlan()
        {
            Init();
        }

        /// <summary>
        /// Sets the key without database access; UretimMiktar stays 0 until it is set.
        /// </summary>
        public UretimPlan(DateTime Tarih, int VardiyaNo, int UretimNo, long UretimDepoID, long DagitimDepoID, long ReceteID, long StokID)
        {
            Init();

            m_dtmTarih = Tarih;
            m_intVardiyaNo = VardiyaNo;
            m_intUretimNo = UretimNo;
            m_lngUretimDepoID = UretimDepoID;
            m_lngDagitimDepoID = DagitimDepoID;
            m_lngReceteID = ReceteID;
            m_lngStokID = StokID;
        }

        /// <summary>
        /// Loads the row for the given key. When none exists, the object keeps the key and
        /// UretimMiktar 0, ready for Save to insert it.
        /// </summary>
        public UretimPlan(SqlConnection scn, SqlTransaction trn, DateTime Tarih, int VardiyaNo, int UretimNo, long UretimDepoID, long DagitimDepoID, long ReceteID, long StokID)
        {
            Init();

            m_dtmTarih = Tarih;
            m_intVardiyaNo = VardiyaNo;
            m_intUretimNo = UretimNo;
            m_lngUretimDepoID = UretimDepoID;
            m_lngDagitimDepoID = DagitimDepoID;
            m_lngReceteID = ReceteID;
            m_lngStokID = StokID;

            // Tarih goes in as a quoted yyyy-MM-dd HH:mm:ss literal, so the match is to the
            // second. The other six values are plain numbers, such as VardiyaNo=2 and UretimNo=5.
            Load(scn, trn, "Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" +
                           " and VardiyaNo=" + m_intVardiyaNo.ToString() +
                           " and UretimNo=" + m_intUretimNo.ToString() +
                           " and UretimDepoID=" + m_lngUretimDepoID.ToString() +
                           " and DagitimDepoID=" + m_lngDagitimDepoID.ToString() +
                           " and ReceteID=" + m_lngReceteID.ToString() +
                           " and StokID=" + m_lngStokID.ToString());
        }

        /// <summary>
        /// Reads only the first row. Success is true for both Data.Found and Data.NotFound, and
        /// false only on a SqlException from the query.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strCmd = "select * from " + "UretimPlan";
            if (SqlWhere != "") strCmd = strCmd + " where " + SqlWhere;
            strCmd += ";";

            SqlCommand cmd = new SqlCommand(strCmd, scn, trn);

            SqlDataReader dre;
            try
            {
                dre = cmd.ExecuteReader();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();

                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            if (dre.Read())
            {
                strResult = "Data.Found";

                // Unboxing needs Tarih as datetime, the two numbers as int, the IDs as bigint and
                // UretimMiktar as float. Any other column type throws InvalidCastException.
                if (dre["Tarih"] != System.DBNull.Value) m_dtmTarih = (System.DateTime)dre["Tarih"];
                if (dre["VardiyaNo"] != System.DBNull.Value) m_intVardiyaNo = (int)dre["VardiyaNo"];
                if (dre["UretimNo"] != System.DBNull.Value) m_intUretimNo = (int)dre["UretimNo"];
                if (dre["UretimDepoID"] != System.DBNull.Value) m_lngUretimDepoID = (long)dre["UretimDepoID"];
                if (dre["DagitimDepoID"] != System.DBNull.Value) m_lngDagitimDepoID = (long)dre["DagitimDepoID"];
                if (dre["ReceteID"] != System.DBNull.Value) m_lngReceteID = (long)dre["ReceteID"];
                if (dre["StokID"] != System.DBNull.Value) m_lngStokID = (long)dre["StokID"];
                if (dre["UretimMiktar"] != System.DBNull.Value) m_dblUretimMiktar = (double)dre["UretimMiktar"];
            }
            else
            {
                strResult = "Data.NotFound";
            }
            dre.Close();
            dre.Dispose();

            return new ResultInfo(true, strResult);
        }

        /// <summary>
        /// Selects by the full key, then inserts a new row or updates the existing one. The success
        /// message is DB.SqlInsert or DB.SqlUpdate, so callers can tell which happened.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            SqlDataAdapter sda = new SqlDataAdapter("select * from " + "UretimPlan" +
                                                    " where Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" +
                                                    " and VardiyaNo=" + m_intVardiyaNo.ToString() +
                                                    " and UretimNo=" + m_intUretimNo.ToString() +
                                                    " and UretimDepoID=" + m_lngUretimDepoID.ToString() +
                                                    " and DagitimDepoID=" + m_lngDagitimDepoID.ToString() +
                                                    " and ReceteID=" + m_lngReceteID.ToString() +
                                                    " and StokID=" + m_lngStokID.ToString(),
                                                    scn);
            SqlCommandBuilder scb = new SqlCommandBuilder(sda);
            // A command on a connection with a pending transaction must be enlisted in it, so the
            // select and the builder's insert or update each get trn.
            sda.SelectCommand.Transaction = trn;
            DataTable dta = new DataTable();

            try
            {
                sda.Fill(dta);
            }
            catch (SqlException ex)
            {
                dta.Dispose();
                scb.Dispose();
                sda.Dispose();

                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            DataRow drw;
            // No row for the key: the builder's insert command is prepared and a fresh row is
            // filled. Otherwise the first row found is reused and updated.
            if (dta.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                drw = dta.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                drw = dta.Rows[0];
            }

            drw["Tarih"] = m_dtmTarih;
            drw["VardiyaNo"] = m_intVardiyaNo;
            drw["UretimNo"] = m_intUretimNo;
            drw["UretimDepoID"] = m_lngUretimDepoID;
            drw["DagitimDepoID"] = m_lngDagitimDepoID;
            drw["ReceteID"] = m_lngReceteID;
            drw["StokID"] = m_lngStokID;
            drw["UretimMiktar"] = m_dblUretimMiktar;

            // An existing row was edited in place and is already Modified. Only a new row is
            // added, so that Update sends it as an insert.
            if (!blnUpdate) dta.Rows.Add(drw);
            try
            {
                // AcceptChanges marks the rows unchanged after the write. On a SqlException the
                // three objects are disposed and the failure carries DB.SqlInsert or DB.SqlUpdate.
                sda.Update(dta);
                dta.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dta.Dispose();
                scb.Dispose();
                sda.Dispose();

                return new ResultInfo(false, strResult, ex);
            }

            dta.Dispose();
            scb.Dispose();
            sda.Dispose();

            return new ResultInfo(true, strResult);
        }

        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by the same seven-part key. The message carries the affected row count, for
        /// example "0" when no row matched, which still counts as success.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            int intResult = 0;

            SqlCommand cmd = new SqlCommand("delete from " + "UretimPlan" +
                                             " where Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "'" +
                                             " and VardiyaNo=" + m_intVardiyaNo.ToString() +
                                             " and UretimNo=" + m_intUretimNo.ToString() +
                                             " and UretimDepoID=" + m_lngUretimDepoID.ToString() +
                                             " and DagitimDepoID=" + m_lngDagitimDepoID.ToString() +
                                             " and ReceteID=" + m_lngReceteID.ToString() +
                                             " and StokID=" + m_lngStokID.ToString(),
                                             scn, trn);
            try
            {
                // ExecuteNonQuery returns how many rows matched the key and were deleted.
                intResult = cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();

                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            return new ResultInfo(true, intResult.ToString());
        }
    }
}
