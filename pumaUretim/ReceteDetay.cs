/*
 * Maps one ReceteDetay row, identified by ReceteID, StokID and BayatStok together. The same stock
 * can therefore appear twice in one recete: once with BayatStok set and once without. Load fills
 * fields from the first matching row, Save inserts or updates the row with this key, and Delete
 * removes it. Save and Delete then write a NesneKayit entry under the parent ReceteID. All
 * commands run on the caller's connection and transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class ReceteDetay
    {
        private long m_lngReceteID;
        private long m_lngStokID;
        private string m_strBirim;
        private double m_dblMiktar;
        private double m_dblFireMiktar;
        private double m_dblFireYuzde;
        private bool m_blnBayatStok;
        private bool m_blnAlternatifStok;

        /// <summary>
        /// The three key values have no setters; only the constructors and Load assign them. This
        /// fixes which row Save and Delete target once the object is built.
        /// </summary>
        public long ReceteID { get { return m_lngReceteID; } }
        public long StokID { get { return m_lngStokID; } }
        public string Birim { get { return m_strBirim; } set { m_strBirim = value; } }
        public double Miktar { get { return m_dblMiktar; } set { m_dblMiktar = value; } }
        public double FireMiktar { get { return m_dblFireMiktar; } set { m_dblFireMiktar = value; } }
        public double FireYuzde { get { return m_dblFireYuzde; } set { m_dblFireYuzde = value; } }
        public bool BayatStok { get { return m_blnBayatStok; } }
        public bool AlternatifStok { get { return m_blnAlternatifStok; } set { m_blnAlternatifStok = value; } }

        private void Init()
        {
            m_lngReceteID = 0;
            m_lngStokID = 0;
            m_strBirim = "";
            m_dblMiktar = 0;
            m_dblFireMiktar = 0;
            m_dblFireYuzde = 0;
            m_blnBayatStok = false;
            m_blnAlternatifStok = true;
        }

        public ReceteDetay()
        {
            Init();
        }

        public ReceteDetay(long ReceteID, long StokID, bool BayatStok)
        {
            Init();

            m_lngReceteID = ReceteID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;
        }

        /// <summary>
        /// Loads the row for the given key. It throws InvalidOperationException, carrying the
        /// load's message and exception, when the query fails. A missing row does not throw and
        /// leaves the defaults.
        /// </summary>
        public ReceteDetay(SqlConnection scn, SqlTransaction trn, long ReceteID, long StokID, bool BayatStok)
        {
            Init();

            m_lngReceteID = ReceteID;
            m_lngStokID = StokID;
            m_blnBayatStok = BayatStok;

            ResultInfo res;
            // BayatStok becomes the literal 1 or 0. For example, ReceteID 12, StokID 40 and true
            // give "ReceteID=12 and StokID=40 and BayatStok=1".
            if (BayatStok)
            {
                res = Load(scn, trn, "ReceteID=" + m_lngReceteID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=1");
            }
            else
            {
                res = Load(scn, trn, "ReceteID=" + m_lngReceteID.ToString() + " and StokID=" + m_lngStokID.ToString() + " and BayatStok=0");
            }
            if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
        }

        /// <summary>
        /// Works like Recete.Load: only the first row is read, Success is true whether or not a row
        /// is found, and only a SqlException makes it false.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strCmd = "select * from " + "ReceteDetay";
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

                // The unboxing casts need bigint IDs, float amounts and bit flags. Any other
                // column type throws InvalidCastException.
                if (dre["ReceteID"] != System.DBNull.Value) m_lngReceteID = (long)dre["ReceteID"];
                if (dre["StokID"] != System.DBNull.Value) m_lngStokID = (long)dre["StokID"];
                if (dre["Birim"] != System.DBNull.Value) m_strBirim = dre["Birim"].ToString();
                if (dre["Miktar"] != System.DBNull.Value) m_dblMiktar = (double)dre["Miktar"];
                if (dre["FireMiktar"] != System.DBNull.Value) m_dblFireMiktar = (double)dre["FireMiktar"];
                if (dre["FireYuzde"] != System.DBNull.Value) m_dblFireYuzde = (double)dre["FireYuzde"];
                if (dre["BayatStok"] != System.DBNull.Value) m_blnBayatStok = (bool)dre["BayatStok"];
                if (dre["AlternatifStok"] != System.DBNull.Value) m_blnAlternatifStok = (bool)dre["AlternatifStok"];
            }
            else
            {
                strResult = "Data.NotFound";
            }
            dre.Close();
            dre.Dispose();

            return new ResultInfo(true, strResult);
        }

        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            // Selects by the full three-part key, so the builder's update touches only this row.
            // The BayatStok literal is added the same way as in the loading constructor.
            string strCmd = "select * from " + "ReceteDetay" + " where ReceteID=" + m_lngReceteID.ToString() + " and StokID=" + m_lngStokID.ToString();
            if (m_blnBayatStok)
            {
                strCmd = strCmd + " and BayatStok=1";
            }
            else
            {
                strCmd = strCmd + " and BayatStok=0";
            }

            SqlDataAdapter sda = new SqlDataAdapter(strCmd, scn);
            SqlCommandBuilder scb = new SqlCommandBuilder(sda);
            // A command on a connection with a pending transaction must be enlisted in it, so the
            // select and the generated insert or update each get trn.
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
            // No row for this key: insert a new one. Otherwise the first row found is updated in
            // place.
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

            drw["ReceteID"] = m_lngReceteID;
            drw["StokID"] = m_lngStokID;
            drw["Birim"] = m_strBirim;
            drw["Miktar"] = m_dblMiktar;
            drw["FireMiktar"] = m_dblFireMiktar;
            drw["FireYuzde"] = m_dblFireYuzde;
            drw["BayatStok"] = m_blnBayatStok;
            drw["AlternatifStok"] = m_blnAlternatifStok;

            // Only a new row is added to the table, so Update sends it as an insert. The edited
            // existing row goes out as an update.
            if (!blnUpdate) dta.Rows.Add(drw);
            try
            {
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

            // The entry is keyed by the parent ReceteID and always uses the Update kind, whether
            // this Save inserted or updated. The method returns that entry's Save result.
            NesneKayit ntKayit = new NesneKayit("Recete", "ReceteDetay", m_lngReceteID);
            ntKayit.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            ntKayit.KayitZamani = DateTime.Now;

            return ntKayit.Save(scn, trn);
        }

        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes the row with this key. The affected count is discarded, so a key with no row
        /// still succeeds. The NesneKayit entry again goes under the parent ReceteID with the
        /// Update kind.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            string strCmd = "delete from " + "ReceteDetay" + " where ReceteID=" + m_lngReceteID.ToString() + " and StokID=" + m_lngStokID.ToString();
            if (m_blnBayatStok)
            {
                strCmd = strCmd + " and BayatStok=1";
            }
            else
            {
                strCmd = strCmd + " and BayatStok=0";
            }

            SqlCommand cmd = new SqlCommand(strCmd, scn, trn);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException ex)
            {
                cmd.Dispose();

                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit ntKayit = new NesneKayit("Recete", "ReceteDetay", m_lngReceteID);
            ntKayit.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            ntKayit.KayitZamani = DateTime.Now;

            return ntKayit.Save(scn, trn);
        }
    }
}
