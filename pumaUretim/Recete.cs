/*
 * Maps one row of the Recete table to an object and back. Load fills the fields from the first row
 * a where clause selects. Save inserts or updates the row that has this Kod, then writes a
 * NesneKayit entry under the resulting ID. Delete removes by Kod and writes a Delete entry. Every
 * database method runs its commands on the caller's connection and transaction, so the caller
 * decides when anything commits. InUse counts how many of two other tables refer to this ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class Recete
    {
        private long m_lngID;
        private string m_strKod;
        private string m_strIsim;
        private long m_lngStokID;
        private double m_dblMiktar;
        private int m_intSeviye;
        private bool m_blnReceteAktif;

        public long ID { get { return m_lngID; } }
        public string Kod { get { return m_strKod; } }
        public string Isim { get { return m_strIsim; } set { m_strIsim = value; } }
        public long StokID { get { return m_lngStokID; } set { m_lngStokID = value; } }
        public double Miktar { get { return m_dblMiktar; } set { m_dblMiktar = value; } }
        public int Seviye { get { return m_intSeviye; } set { m_intSeviye = value; } }
        public bool ReceteAktif { get { return m_blnReceteAktif; } set { m_blnReceteAktif = value; } }

        private void Init()
        {
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_lngStokID = 0;
            m_dblMiktar = 0;
            m_intSeviye = 1;
            m_blnReceteAktif = true;
        }

        public Recete()
        {
            Init();
        }

        public Recete(long ID, string Kod)
        {
            Init();

            m_lngID = ID;
            m_strKod = Kod;
        }

        /// <summary>
        /// Loads by Kod. Doubling single quotes keeps a Kod such as O'K inside the string literal.
        /// When no row matches, the object keeps the defaults with this Kod and ID 0.
        /// </summary>
        public Recete(SqlConnection scn, SqlTransaction trn, string Kod)
        {
            Init();

            m_strKod = Kod;

            Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

        /// <summary>
        /// Reads only the first row the query returns, and an empty SqlWhere selects the whole
        /// table. Success is true both when a row is found and when none is; the message Data.Found
        /// or Data.NotFound tells the two apart. Only a SqlException from the query gives Success
        /// false.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";
            string strCmd = "select * from " + "Recete";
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

                // The unboxing casts need ID and StokID as bigint, Miktar as float, Seviye as int
                // and ReceteAktif as bit. Any other column type throws InvalidCastException here.
                if (dre["ID"] != System.DBNull.Value) m_lngID = (long)dre["ID"];
                if (dre["Kod"] != System.DBNull.Value) m_strKod = dre["Kod"].ToString();
                if (dre["Isim"] != System.DBNull.Value) m_strIsim = dre["Isim"].ToString();
                if (dre["StokID"] != System.DBNull.Value) m_lngStokID = (long)dre["StokID"];
                if (dre["Miktar"] != System.DBNull.Value) m_dblMiktar = (double)dre["Miktar"];
                if (dre["Seviye"] != System.DBNull.Value) m_intSeviye = (int)dre["Seviye"];
                if (dre["ReceteAktif"] != System.DBNull.Value) m_blnReceteAktif = (bool)dre["ReceteAktif"];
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
            NesneKayit.KayitIslemTipi KyIslem = NesneKayit.KayitIslemTipi.Insert;
            string strResult = "";
            bool blnUpdate = false;

            // Looks the row up by Kod, not by ID, so Kod is the key Save relies on. The command
            // builder derives the insert and update commands from this select.
            SqlDataAdapter sda = new SqlDataAdapter("select * from " + "Recete" + " where Kod=@Kod", scn);
            sda.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
            SqlCommandBuilder scb = new SqlCommandBuilder(sda);
            // SqlClient refuses commands that are not enlisted in a connection's pending
            // transaction, so the select and the generated insert or update each get trn.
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
            if (dta.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                drw = dta.NewRow();
            }
            else
            {
                KyIslem = NesneKayit.KayitIslemTipi.Update;
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                drw = dta.Rows[0];
                // An object built with only a Kod takes the stored ID here, so the update writes
                // the row's own ID back instead of 0.
                if (m_lngID == 0) m_lngID = (long)drw["ID"];
            }

            drw["ID"] = m_lngID;
            drw["Kod"] = m_strKod;
            drw["Isim"] = m_strIsim;
            drw["StokID"] = m_lngStokID;
            drw["Miktar"] = m_dblMiktar;
            drw["Seviye"] = m_intSeviye;
            drw["ReceteAktif"] = m_blnReceteAktif;

            // A new row must be added to the table so that Update sees it as Added and inserts it.
            // An existing row was edited in place and is already Modified.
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

            Object obResult = null;
            // Still 0 means a new row was inserted without an ID. @@IDENTITY, read on the same
            // connection and transaction, gives the last identity value generated in the session
            // (for example 57), and that becomes ID.
            if (m_lngID == 0)
            {
                SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
                try
                {
                    obResult = cmd.ExecuteScalar();
                }
                catch (SqlException ex)
                {
                    cmd.Dispose();

                    return new ResultInfo(false, "0 ID", ex);
                }
            }
            if ((obResult != null) && (obResult != System.DBNull.Value))
            {
                m_lngID = System.Convert.ToInt64(obResult);
            }
            if (m_lngID == 0)
            {
                return new ResultInfo(false, "0 ID");
            }

            // The Recete row is already written at this point, but Save returns the result of the
            // NesneKayit save. A failure there therefore makes Save report failure.
            NesneKayit ntKayit = new NesneKayit("Recete", "Recete", m_lngID);
            ntKayit.KayitIslem = KyIslem;
            ntKayit.KayitZamani = DateTime.Now;

            return ntKayit.Save(scn, trn);
        }

        /// <summary>
        /// Returns how many of StokKriter and HavuzStok hold a row with this ReceteID: 0, 1 or 2 (1
        /// when, say, only HavuzStok refers to it). Any exception gives -1, so callers must check
        /// for a negative value before treating 0 as unreferenced.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngResult = 0;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                cmd.CommandText = "if exists (select top 1 * from StokKriter where ReceteID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngResult += System.Convert.ToInt64(cmd.ExecuteScalar());

                cmd.CommandText = "if exists (select top 1 * from HavuzStok where ReceteID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngResult += System.Convert.ToInt64(cmd.ExecuteScalar());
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
        /// Deletes by Kod and ignores the affected-row count, so a Kod with no row still succeeds.
        /// It still gets a Delete entry in NesneKayit carrying this object's current ID.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from " + "Recete" + " where Kod=@Kod", scn, trn);
            cmd.Parameters.AddWithValue("@Kod", m_strKod.ToString());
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

            NesneKayit ntKayit = new NesneKayit("Recete", "Recete", m_lngID);
            ntKayit.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            ntKayit.KayitZamani = DateTime.Now;

            return ntKayit.Save(scn, trn);
        }
    }
}
