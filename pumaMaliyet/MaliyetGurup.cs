/*
 * Holds one cost group row of the MaliyetGurup table (ID, Kod, Isim, Aktif, Rapor) and moves it to
 * and from SQL Server on the caller's connection and transaction. Kod is the lookup key for the
 * loading constructor, Save and Delete, while ID, read from the database, is what InUse checks
 * against the tables that refer to groups, among them MaliyetDagilim.GurupID. Isim, Aktif and
 * Rapor are the editable fields; ID and Kod change only through constructors or Load.
 * MaliyetGurupList loads many groups and finds them by Kod.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaMaliyet
{
    //***********************************************************************************************
    //***********************************************************************************************
    // CLASS: MaliyetGurup
    //***********************************************************************************************
    //***********************************************************************************************
    public class MaliyetGurup
    {
        /// <summary>
        /// Filled only from the database by Load or the list loader; Save never writes it.
        /// </summary>
        private long m_lngID;
        /// <summary>
        /// Rows are matched by Kod alone: if several rows share a Kod, Save updates only the first
        /// returned while Delete removes them all.
        /// </summary>
        private string m_strKod;
        private string m_strIsim;
        private bool m_blnAktif;
        private bool m_blnRapor;

        public long ID
        {
            get {  return m_lngID; }
        }

        public string Kod
        {
            get {  return m_strKod; }
        }

        public string Isim
        {
            get { return m_strIsim; }
            set { m_strIsim = value; }
        }

        public bool Aktif
        {
            get { return m_blnAktif; }
            set { m_blnAktif = value; }
        }

        public bool Rapor
        {
            get { return m_blnRapor; }
            set { m_blnRapor = value; }
        }

        //***********************************************************************************************
        private void Init()
        {
            // Defaults used for any column that comes back NULL or for a Kod with no row.
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_blnAktif = false;
            m_blnRapor = false;
        }

        public MaliyetGurup()
        {
    		Init();
        }

        /// <summary>
        /// Sets ID and Kod only; the list loader uses this and assigns the other fields afterwards.
        /// </summary>
        public MaliyetGurup(long ID, string Kod)
    	{
    		Init();

            m_lngID = ID;
            m_strKod = Kod;
    	}

        /// <summary>
        /// Loads by Kod at once; Load's ResultInfo is not kept, so for an unknown Kod the ID stays
        /// 0 and InUse would then check references to ID 0.
        /// </summary>
        public MaliyetGurup(SqlConnection scn, SqlTransaction trn, string Kod)
    	{
    		Init();

            m_strKod = Kod;

    		Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

        /// <summary>
        /// Reads the first row matching the where text (empty means no filter) into the fields;
        /// NULL columns leave their fields unchanged. Returns Data.Found or Data.NotFound on
        /// success and (false, DB.SqlSelect) on a SqlException during execution.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
    	{
            string resultstring = "";
            string cmdSelect = "select * from MaliyetGurup";

            if (SqlWhere != "")
                 cmdSelect += " where " + SqlWhere;

            cmdSelect += ";";

            SqlCommand cmd = new SqlCommand(cmdSelect, scn, trn);
            SqlDataReader rdr;

            try
            {
                rdr = cmd.ExecuteReader();
            }
            catch (SqlException sqlexc)
            {
    			cmd.Dispose();
    			return new ResultInfo(false, "DB.SqlSelect", sqlexc);
            }

            if (rdr.Read())
            {
                 resultstring = "Data.Found";

                 // Direct casts need ID as long and Aktif/Rapor as bool (a bit column); another
                 // type throws InvalidCastException here.
                 if (rdr["ID"] != System.DBNull.Value)
                    m_lngID = (long)rdr["ID"];

                 if (rdr["Kod"] != System.DBNull.Value)
                    m_strKod = rdr["Kod"].ToString();

                 if (rdr["Isim"] != System.DBNull.Value)
                    m_strIsim = rdr["Isim"].ToString();

                 if (rdr["Aktif"] != System.DBNull.Value)
                    m_blnAktif = (bool)rdr["Aktif"];

                 if (rdr["Rapor"] != System.DBNull.Value)
                    m_blnRapor = (bool)rdr["Rapor"];
            }
            else
            {
                resultstring = "Data.NotFound";
            }
            rdr.Close();
            rdr.Dispose();

			return new ResultInfo(true, resultstring, null);
    	}

        /// <summary>
        /// Upsert by Kod: selects rows with this Kod, inserts a new row when none exist, otherwise
        /// updates the first one. resultstring is DB.SqlInsert or DB.SqlUpdate and serves both as
        /// success text and failure category.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
    	{
            string resultstring = "";
            bool blnUpdate = false;

            SqlDataAdapter da = new SqlDataAdapter("select * from MaliyetGurup where Kod='" + m_strKod.Replace("'", "''") + "'", scn);
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;

            DataTable dt = new DataTable();
            DataRow dr;
            
            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqlexc)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
    			return new ResultInfo(false, "DB.SqlSelect", sqlexc);
            }

            if (dt.Rows.Count <= 0)
            {
                resultstring = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else 
            {
                resultstring = "DB.SqlUpdate";
                blnUpdate = true;

                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }

            // ID is not written, so after an insert m_lngID stays as it was (0 for a new object)
            // because nothing reads the new row back; Load reads it.
            dr["Kod"] = m_strKod;
            dr["Isim"] = m_strIsim;
            dr["Aktif"] = m_blnAktif;
            dr["Rapor"] = m_blnRapor;
            
            if (!blnUpdate)
                dt.Rows.Add(dr);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException sqlexc)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
    			return new ResultInfo(false, resultstring, sqlexc);
            }

            dt.Dispose();
            cb.Dispose();
            da.Dispose();

			return new ResultInfo(true, resultstring, null);
        }

        /// <summary>
        /// Reports whether this group's ID is referenced, checking StokKarti.MaliyetGurupID, then
        /// MaliyetDagilim.GurupID, then MaliyetSonuc.MaliyetGurupID, and stops at the first table
        /// with a match. Returns 1 when found, 0 when none, -1 when a query throws. Example: no
        /// StokKarti row but one MaliyetDagilim row whose GurupID equals ID gives 1 after two
        /// queries, and MaliyetSonuc is never queried.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;
            long lngInUse = 0;
            try
            {
                // Each query yields 1 or 0, and the early return after the first hit keeps
                // lngInUse at 0 or 1.
                cmd.CommandText = "if exists (select top 1 * from StokKarti where MaliyetGurupID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from MaliyetDagilim where GurupID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from MaliyetSonuc where MaliyetGurupID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }
            }
            catch
            {
                // Any exception, not only SqlException, maps to -1, so callers can tell a failed
                // check from 0 meaning not in use.
                cmd.Dispose();
                return -1;
            }
            cmd.Dispose();
            return lngInUse;
        }

        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
    	{
            int intRetVal = 0;
            // Deletes by Kod without calling InUse; a reference check has to be done by the caller
            // beforehand.
            string cmdDelete = "delete from MaliyetGurup where Kod='" + m_strKod.Replace("'", "''") + "'";

            SqlCommand cmd = new SqlCommand(cmdDelete, scn, trn);
            try
            {
                intRetVal = cmd.ExecuteNonQuery();
            }
            catch (SqlException sqlexc)
            {
    			cmd.Dispose();
    			return new ResultInfo(false, "DB.SqlDelete", sqlexc);
            }

            cmd.Dispose();

            return new ResultInfo(true, intRetVal.ToString(), null);
    	}
    }

    //***********************************************************************************************
    //***********************************************************************************************
    // CLASS: MaliyetGurupList
    //***********************************************************************************************
    //***********************************************************************************************
    public class MaliyetGurupList : List<MaliyetGurup>
    {
        public void Init()
        {
            this.Clear();
        }

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
    	{
            // Empties the list first, so each load replaces rather than appends; a SqlException
            // during Fill leaves it empty and returns (false, DB.SqlSelect).
            Init();

            string cmdSelect = "select * from MaliyetGurup";

            if (SqlWhere != "")
                cmdSelect += " where " + SqlWhere;

            if (SqlOrder != "")
                cmdSelect += " order by " + SqlOrder;

            cmdSelect += ";";

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(cmdSelect, scn);
            da.SelectCommand.Transaction = trn;
            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqlexc)
            {
                dt.Dispose();
                da.Dispose();
    			return new ResultInfo(false, "DB.SqlSelect", sqlexc);
            }

            da.Dispose();
            // The success text is the number of rows read, e.g. "0" when the filter matches
            // nothing.
            string resultstring = dt.Rows.Count.ToString();
            MaliyetGurup MaliyetGurupItem;

            foreach (DataRow dr in dt.Rows)
            {
                // ID and Kod are cast without DBNull checks and must be non-NULL; Isim, Aktif and
                // Rapor keep the Init defaults ("" and false) when NULL.
                MaliyetGurupItem = new MaliyetGurup((long)dr["ID"], (string)dr["Kod"]);
                if (dr["Isim"] != DBNull.Value) MaliyetGurupItem.Isim = (string)dr["Isim"];
                if (dr["Aktif"] != DBNull.Value) MaliyetGurupItem.Aktif = (bool)dr["Aktif"];
                if (dr["Rapor"] != DBNull.Value) MaliyetGurupItem.Rapor = (bool)dr["Rapor"];
                Add(MaliyetGurupItem);
            }

            dt.Dispose();

            return new ResultInfo(true, resultstring, null);
    	}

        /// <summary>
        /// Returns the position of the first group whose Kod equals the argument exactly (ordinal,
        /// case-sensitive), or -1 when none does.
        /// </summary>
        public int IndexOf(string Kod)
        {
            foreach (MaliyetGurup MaliyetGurupItem in this)
            {
                bool blnFound = true;
                if (MaliyetGurupItem.Kod != Kod)
                    blnFound = false;

                if (blnFound) 
                    return this.IndexOf(MaliyetGurupItem);
            }

            return -1;
        }

        /// <summary>
        /// Looks up by Kod and returns null instead of throwing when no group matches; this[iIndex]
        /// resolves to the inherited integer indexer.
        /// </summary>
        public virtual MaliyetGurup this[string Kod]
        {
        	get
            {
                int iIndex = IndexOf(Kod);
                if (iIndex < 0) return null;
                else return this[iIndex];
            }
        }
    }
}
