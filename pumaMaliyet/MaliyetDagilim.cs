/*
 * Holds one cost distribution row of the MaliyetDagilim table and moves it to and from SQL Server
 * on the caller's connection and transaction. Six key values (MaliyetTip, NesneTip, NesneID,
 * DonemYil, DonemAy, GurupID) pick the row, and Yuzde is the only non-key column. Load copies the
 * first matching row into the fields, Save inserts or updates the row with the same key, and
 * Delete removes rows with that key. SQL errors are reported through ResultInfo instead of being
 * thrown. MaliyetDagilimList loads many rows into a list and finds items by the same six-value
 * key.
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
    // CLASS: MaliyetDagilim
    //***********************************************************************************************
    //***********************************************************************************************
    public class MaliyetDagilim
    {
        /// <summary>
        /// Key fields: together these six values form the where clause built by Save, Delete and
        /// the loading constructor; only the constructors and Load change them, since they have no
        /// public setter.
        /// </summary>
        private string m_strMaliyetTip;
        private string m_strNesneTip;
        private long m_lngNesneID;
        private int m_intDonemYil;
        private int m_intDonemAy;
        private long m_lngGurupID;
        /// <summary>
        /// Only field with a public setter, and the only one Save writes that is not part of the
        /// key.
        /// </summary>
        private double m_dblYuzde;

        public string MaliyetTip
        {
            get {  return m_strMaliyetTip; }
        }

        public string NesneTip
        {
            get { return m_strNesneTip; }
        }

        public long NesneID
        {
            get { return m_lngNesneID; }
        }

        public int DonemYil
        {
            get { return m_intDonemYil; }
        }

        public int DonemAy
        {
            get { return m_intDonemAy; }
        }

        public long GurupID
        {
            get { return m_lngGurupID; }
        }

        public double Yuzde
        {
            get { return m_dblYuzde; }
            set { m_dblYuzde = value; }
        }

        //***********************************************************************************************
        private void Init()
        {
            // Strings start empty rather than null, which the Replace calls in Save and Delete
            // need when the parameterless constructor was used.
            m_strMaliyetTip = "";
            m_strNesneTip = "";
            m_lngNesneID = 0;
            m_intDonemYil = 0;
            m_intDonemAy = 0;
            m_lngGurupID = 0;
            m_dblYuzde = 0;
        }

        public MaliyetDagilim()
        {
    		Init();
        }

        /// <summary>
        /// Sets the key only; Yuzde stays 0 from Init until assigned. MaliyetDagilimList.Load uses
        /// this and fills Yuzde afterwards.
        /// </summary>
        public MaliyetDagilim(string MaliyetTip, string NesneTip, long NesneID, int DonemYil, int DonemAy, long GurupID)
    	{
    		Init();

            m_strMaliyetTip = MaliyetTip;
            m_strNesneTip = NesneTip;
            m_lngNesneID = NesneID;
            m_intDonemYil = DonemYil;
            m_intDonemAy = DonemAy;
            m_lngGurupID = GurupID;
    	}

        /// <summary>
        /// Sets the key, then loads the matching row at once. Load's ResultInfo is not kept, so
        /// when no row matches, Yuzde simply stays 0 from Init.
        /// </summary>
        public MaliyetDagilim(SqlConnection scn, SqlTransaction trn, string MaliyetTip, string NesneTip, long NesneID, int DonemYil, int DonemAy, long GurupID)
    	{
    		Init();

            m_strMaliyetTip = MaliyetTip;
            m_strNesneTip = NesneTip;
            m_lngNesneID = NesneID;
            m_intDonemYil = DonemYil;
            m_intDonemAy = DonemAy;
            m_lngGurupID = GurupID;

    		// Single quotes inside the string keys are doubled, so a value a'b is written as
    		// 'a''b' and the literal stays closed; numeric keys are written with ToString.
    		Load(scn, trn, "MaliyetTip='" + m_strMaliyetTip.Replace("'", "''") + "' and NesneTip='" + m_strNesneTip.Replace("'", "''") + "' and NesneID=" + m_lngNesneID.ToString()+ " and DonemYil=" + m_intDonemYil.ToString()+ " and DonemAy=" + m_intDonemAy.ToString()+ " and GurupID=" + m_lngGurupID.ToString());
        }

        /// <summary>
        /// Runs select * with the caller's where text (an empty string means no filter) and copies
        /// the first row read into the fields; further rows are ignored. A NULL column leaves its
        /// field unchanged. A SqlException during execution gives (false, DB.SqlSelect); otherwise
        /// success is true with Data.Found or Data.NotFound.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
    	{
            string resultstring = "";
            string cmdSelect = "select * from MaliyetDagilim";

            if (SqlWhere != "")
                 cmdSelect += " where " + SqlWhere;

            cmdSelect += ";";

            // The transaction must be passed when scn has an open one; SqlCommand refuses to
            // execute on such a connection without it.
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

                 if (rdr["MaliyetTip"] != System.DBNull.Value)
                    m_strMaliyetTip = rdr["MaliyetTip"].ToString();

                 if (rdr["NesneTip"] != System.DBNull.Value)
                    m_strNesneTip = rdr["NesneTip"].ToString();

                 // Direct casts need the columns to come back as long, int and double; another SQL
                 // type makes the cast throw InvalidCastException, which this method does not
                 // catch.
                 if (rdr["NesneID"] != System.DBNull.Value)
                    m_lngNesneID = (long)rdr["NesneID"];

                 if (rdr["DonemYil"] != System.DBNull.Value)
                    m_intDonemYil = (int)rdr["DonemYil"];

                 if (rdr["DonemAy"] != System.DBNull.Value)
                    m_intDonemAy = (int)rdr["DonemAy"];

                 if (rdr["GurupID"] != System.DBNull.Value)
                    m_lngGurupID = (long)rdr["GurupID"];

                 if (rdr["Yuzde"] != System.DBNull.Value)
                    m_dblYuzde = (double)rdr["Yuzde"];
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
        /// Upsert by key: selects the rows matching the six key values, inserts a new row when none
        /// exist, otherwise updates the first one. resultstring names the path taken and is
        /// returned both on success and as the failure category. Example: no matching row leaves dt
        /// empty after Fill, so an insert command is generated and the result is (true,
        /// DB.SqlInsert).
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
    	{
            string resultstring = "";
            bool blnUpdate = false;

            SqlDataAdapter da = new SqlDataAdapter("select * from MaliyetDagilim where MaliyetTip='" + m_strMaliyetTip.Replace("'", "''") + "' and NesneTip='" + m_strNesneTip.Replace("'", "''") + "' and NesneID=" + m_lngNesneID.ToString() + " and DonemYil=" + m_intDonemYil.ToString() + " and DonemAy=" + m_intDonemAy.ToString() + " and GurupID=" + m_lngGurupID.ToString(), scn);
            // The builder derives insert and update commands from the select text; generating the
            // update command requires the select to return a primary key or unique column.
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            // Every command the adapter runs gets the transaction: the select here, and the insert
            // or update command in the branch below.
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

            // Rows.Count is never negative, so this branch means no row has this key.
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

            // All columns, key included, are written; on an update the key values equal the
            // selected row's, so only Yuzde can actually change.
            dr["MaliyetTip"] = m_strMaliyetTip;
            dr["NesneTip"] = m_strNesneTip;
            dr["NesneID"] = m_lngNesneID;
            dr["DonemYil"] = m_intDonemYil;
            dr["DonemAy"] = m_intDonemAy;
            dr["GurupID"] = m_lngGurupID;
            dr["Yuzde"] = m_dblYuzde;
            
            // A new row must be added to the table for Update to treat it as an insert; the
            // existing row is already attached and marked modified by the assignments above.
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

        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes every row matching the six key values and returns the affected row count as the
        /// success text, e.g. "1" for one row or "0" when nothing matched, which is still success.
        /// A SqlException gives (false, DB.SqlDelete).
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
    	{
            int intRetVal = 0;
            string cmdDelete = "delete from MaliyetDagilim where MaliyetTip='" + m_strMaliyetTip.Replace("'", "''") + "' and NesneTip='" + m_strNesneTip.Replace("'", "''") + "' and NesneID=" + m_lngNesneID.ToString() + " and DonemYil=" + m_intDonemYil.ToString() + " and DonemAy=" + m_intDonemAy.ToString() + " and GurupID=" + m_lngGurupID.ToString();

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
    // CLASS: MaliyetDagilimList
    //***********************************************************************************************
    //***********************************************************************************************
    public class MaliyetDagilimList : List<MaliyetDagilim>
    {
        public void Init()
        {
            // Load calls this first, so each load replaces the list contents instead of appending.
            this.Clear();
        }

        /// <summary>
        /// Builds a select with optional where and order by fragments given as raw SQL text, fills
        /// a DataTable and turns each row into an item. The success text is the row count, e.g. "3"
        /// for three rows; a SqlException during Fill gives (false, DB.SqlSelect) and an empty
        /// list.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
    	{
            Init();

            string cmdSelect = "select * from MaliyetDagilim";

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
            string resultstring = dt.Rows.Count.ToString();
            MaliyetDagilim MaliyetDagilimItem;

            foreach (DataRow dr in dt.Rows)
            {
                // The six key columns are cast without DBNull checks, so they must be non-NULL in
                // every loaded row; only Yuzde is checked.
                MaliyetDagilimItem = new MaliyetDagilim((string)dr["MaliyetTip"], (string)dr["NesneTip"], (long)dr["NesneID"], (int)dr["DonemYil"], (int)dr["DonemAy"], (long)dr["GurupID"]);
                if (dr["Yuzde"] != DBNull.Value) MaliyetDagilimItem.Yuzde = (double)dr["Yuzde"];
                Add(MaliyetDagilimItem);
            }

            dt.Dispose();

            return new ResultInfo(true, resultstring, null);
    	}

        /// <summary>
        /// Linear scan for the first item whose six key values all equal the arguments; strings
        /// compare by value and case-sensitively. The inherited IndexOf on the item itself then
        /// gives its position, since the class does not override Equals and reference equality
        /// finds that same object. Returns -1 when nothing matches.
        /// </summary>
        public int IndexOf(string MaliyetTip, string NesneTip, long NesneID, int DonemYil, int DonemAy, long GurupID)
        {
            foreach (MaliyetDagilim MaliyetDagilimItem in this)
            {
                bool blnFound = true;

                if (MaliyetDagilimItem.MaliyetTip != MaliyetTip)
                    blnFound = false;

                if (MaliyetDagilimItem.NesneTip != NesneTip)
                    blnFound = false;

                if (MaliyetDagilimItem.NesneID != NesneID)
                    blnFound = false;

                if (MaliyetDagilimItem.DonemYil != DonemYil)
                    blnFound = false;

                if (MaliyetDagilimItem.DonemAy != DonemAy)
                    blnFound = false;

                if (MaliyetDagilimItem.GurupID != GurupID)
                    blnFound = false;

                if (blnFound) 
                    return this.IndexOf(MaliyetDagilimItem);
            }

            return -1;
        }

        /// <summary>
        /// Looks up by key and returns null instead of throwing when no item matches; this[iIndex]
        /// resolves to the inherited integer indexer.
        /// </summary>
        public virtual MaliyetDagilim this[string MaliyetTip, string NesneTip, long NesneID, int DonemYil, int DonemAy, long GurupID]
        {
        	get
            {
                int iIndex = IndexOf(MaliyetTip, NesneTip, NesneID, DonemYil, DonemAy, GurupID);
                if (iIndex < 0) return null;
                else return this[iIndex];
            }
        }
    }
}
