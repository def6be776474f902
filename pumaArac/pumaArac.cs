/*
 * Maps the AracGuzergah, AracGuzergahDetay and AracKarti tables to objects and typed lists, using
 * ADO.NET against SQL Server. Each entity class fills itself from one row chosen by a WHERE
 * fragment from the caller. It upserts by its key (Kod, the GuzergahID and SiraNo pair, or Plaka)
 * through a command builder, and deletes by that same key. Every method takes the caller's
 * connection and transaction, so several saves can share one transaction. After a successful
 * write, each class builds a NesneKayit from fixed type strings and an ID, and returns whatever
 * that object's Save returns. The list classes clear themselves, fill from one select with
 * optional WHERE and ORDER BY, and offer linear lookups by the same keys.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

using priraTia;

namespace pumaArac
{
    /// <summary>
    /// Holds one AracGuzergah row. Kod is the key that Save and Delete match on. ID has no setter,
    /// so it changes only through the (ID, Kod) constructor, Load, or the identity read at the end
    /// of Save.
    /// </summary>
    public class AracGuzergah
    {
        private long m_lngID;
        public long ID { get { return m_lngID; } }
        private string m_strKod;
        public string Kod { get { return m_strKod; } }
        private string m_strIsim;
        public string Isim { get { return m_strIsim; } set { m_strIsim = value; } }
        private bool m_blnDinamikSevkiyat;
        public bool DinamikSevkiyat { get { return m_blnDinamikSevkiyat; } set { m_blnDinamikSevkiyat = value; } }

    /// <summary>
    /// Every constructor calls this first, so all fields start from the same empty values. Load
    /// overwrites only columns that are not NULL, so a NULL column keeps these defaults.
    /// </summary>
    private void Init()
        {
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_blnDinamikSevkiyat = false;
        }

    public AracGuzergah()
        {
            Init();
        }

    /// <summary>
    /// Used by AracGuzergahList.Load to build objects from rows it has already read. It makes no
    /// database call.
    /// </summary>
    public AracGuzergah(long ID, string Kod)
        {
            Init();
            m_lngID = ID;
            m_strKod = Kod;
        }

    /// <summary>
    /// Quotes are doubled so that Kod can sit inside a SQL string literal: Kod A'B becomes the
    /// filter Kod='A''B'. The ResultInfo from Load is not kept. If no row matches, the object keeps
    /// ID 0 and the Kod given.
    /// </summary>
    public AracGuzergah(SqlConnection scn, SqlTransaction trn, string Kod)
        {
            Init();
            m_strKod = Kod;
            Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

    /// <summary>
    /// SqlWhere goes into the statement as raw SQL text, and an empty string selects the whole
    /// table. Only a SqlException from ExecuteReader gives ResultInfo(false, "DB.SqlSelect", ex).
    /// Both the found and not-found cases return true, with "Data.Found" or "Data.NotFound". The
    /// casts expect ID as bigint and DinamikSevkiyat as bit; any other column type throws
    /// InvalidCastException.
    /// </summary>
    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracGuzergah";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            strSelect += ";";
            SqlCommand cmdSelect = new SqlCommand(strSelect, scn, trn);
            SqlDataReader rdrSelect;
            try { rdrSelect = cmdSelect.ExecuteReader(); }
            catch (SqlException ex)
            {
                cmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            // Only the first row is read. If the filter matches several rows, the rest are ignored
            // and their order is whatever the server returns.
            if (rdrSelect.Read())
            {
                strResult = "Data.Found";
                if (rdrSelect["ID"] != DBNull.Value)
                    m_lngID = (long)rdrSelect["ID"];
                if (rdrSelect["Kod"] != DBNull.Value)
                    m_strKod = rdrSelect["Kod"].ToString();
                if (rdrSelect["Isim"] != DBNull.Value)
                    m_strIsim = rdrSelect["Isim"].ToString();
                if (rdrSelect["DinamikSevkiyat"] != DBNull.Value)
                    m_blnDinamikSevkiyat = (bool)rdrSelect["DinamikSevkiyat"];
            }
            else
                strResult = "Data.NotFound";
            // The reader is closed before returning. Without MARS, a SqlConnection allows only one
            // open reader, so the caller's next command on scn would otherwise fail.
            rdrSelect.Close();
            rdrSelect.Dispose();

            return new ResultInfo(true, strResult);
        }

    /// <summary>
    /// An upsert keyed on Kod. It selects rows with the same Kod; if there are none, a new row is
    /// inserted, otherwise the first row found is updated. kit records which of the two happened,
    /// for the NesneKayit entry at the end. A SqlException in the select, the write or the identity
    /// read returns a failed ResultInfo, with the matching code and the exception.
    /// </summary>
    public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi kit = NesneKayit.KayitIslemTipi.Insert;
            string strResult = "";
            bool blnUpdate = false;

            string strSelect = "select * from AracGuzergah where Kod=@Kod";
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod);
            // The builder derives its INSERT and UPDATE statements from the select's schema. For
            // the UPDATE, the selected columns must include a primary key or unique column,
            // otherwise GetUpdateCommand throws.
            SqlCommandBuilder cmdBldr = new SqlCommandBuilder(da);
            // While a local transaction is pending on the connection, every command on it must
            // carry that transaction. That includes the select used by Fill and the generated
            // commands set below.
            da.SelectCommand.Transaction = trn;
            DataTable dt = new DataTable();
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                // The generated commands are not linked to trn by the builder, so each one gets
                // the transaction here before Update runs.
                da.InsertCommand = cmdBldr.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                kit = NesneKayit.KayitIslemTipi.Update;
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cmdBldr.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            // ID is written from the field on both paths, even when it is still 0 for a new row.
            dr["ID"] = m_lngID;
            dr["Kod"] = m_strKod;
            dr["Isim"] = m_strIsim;
            dr["DinamikSevkiyat"] = m_blnDinamikSevkiyat;
            // A new row must be added to the table to become Added. An existing row is edited in
            // place and becomes Modified, so adding it again would throw.
            if (!blnUpdate) dt.Rows.Add(dr);
            try
            {
                // Update sends one INSERT or UPDATE for the changed row. AcceptChanges then marks
                // it as Unchanged.
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            cmdBldr.Dispose();
            da.Dispose();

            // This runs only when no ID was known before the write. @@IDENTITY gives the last
            // identity value made in this session, in any table, so a trigger that inserts
            // elsewhere would change it. A NULL result leaves ID at 0, and the check below then
            // returns "0 ID".
            object obj = null;
            if (m_lngID == 0)
            {
                SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
                try { obj = cmd.ExecuteScalar(); }
                catch (SqlException ex)
                {
                    cmd.Dispose();
                    return new ResultInfo(false, "0 ID", ex);
                }
            }
            if (obj != null && obj != DBNull.Value)
                m_lngID = Convert.ToInt64(obj);
            // For example, a new object with ID 0 is inserted and @@IDENTITY returns 42: m_lngID
            // becomes 42, and the NesneKayit below is built with 42 and Insert. If the value had
            // stayed 0, the method would stop here, even though the row was already written.
            if (m_lngID == 0)
                return new ResultInfo(false, "0 ID");

            // The result of this Save becomes the result of the whole method. So a row write that
            // succeeded can still return whatever failure NesneKayit.Save reports.
            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "Guzergah", m_lngID);
            nkyGuzergah.KayitIslem = kit;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }

    /// <summary>
    /// Checks three tables in a fixed order, NesneBaglanti (with HedefTip 'Guzergah'), then
    /// SevkiyatKayit, then HavuzIslem, each matched on this object's ID. Each query returns 1 or 0,
    /// and the method returns as soon as one of them gives 1. The result is therefore 1 when
    /// referenced and 0 when not. Any exception gives -1, so a negative value means the check
    /// itself did not finish.
    /// </summary>
    public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngR = 0;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                cmd.CommandText = "if exists (select top 1 * from NesneBaglanti where HedefTip='Guzergah' and HedefID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngR > 0)
                {
                    cmd.Dispose();
                    return lngR;
                }
                cmd.CommandText = "if exists (select top 1 * from SevkiyatKayit where GuzergahID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
                if (lngR > 0)
                {
                    cmd.Dispose();
                    return lngR;
                }
                cmd.CommandText = "if exists (select top 1 * from HavuzIslem where GuzergahID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngR += Convert.ToInt64(cmd.ExecuteScalar());
            }
            catch
            {
                // This catch takes every exception type, not only SqlException, and turns each
                // into -1.
                cmd.Dispose();
                return -1;
            }

            cmd.Dispose();
            return lngR;
        }

    /// <summary>
    /// Deletes by Kod, not by ID. A Kod with no matching row deletes nothing and still counts as
    /// success. The NesneKayit entry uses whatever ID the object holds at that moment, which is 0
    /// if the object was never loaded or saved.
    /// </summary>
    public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracGuzergah where Kod=@Kod", scn, trn);
            cmd.Parameters.AddWithValue("@Kod", m_strKod);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "Guzergah", m_lngID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }
    }

    /// <summary>
    /// Holds one AracGuzergahDetay row, keyed by the GuzergahID and SiraNo pair. Both key fields
    /// have no setters, so they change only through the constructors or Load.
    /// </summary>
    public class AracGuzergahDetay
    {
        private long m_lngGuzergahID;
        public long GuzergahID { get { return m_lngGuzergahID; } }
        private int m_intSiraNo;
        public int SiraNo { get { return m_intSiraNo; } }
        private string m_strBolge;
        public string Bolge { get { return m_strBolge; } set { m_strBolge = value; } }
        private long m_lngCariID;
        public long CariID { get { return m_lngCariID; } set { m_lngCariID = value; } }
        private double m_dblMesafe;
        public double Mesafe { get { return m_dblMesafe; } set { m_dblMesafe = value; } }

    private void Init()
        {
            m_lngGuzergahID = 0;
            m_intSiraNo = 0;
            m_strBolge = "";
            m_lngCariID = 0;
            m_dblMesafe = 0;
        }

    public AracGuzergahDetay()
        {
            Init();
        }

    /// <summary>
    /// Used by AracGuzergahDetayList.Load for rows it has already read. It makes no database call.
    /// </summary>
    public AracGuzergahDetay(long GuzergahID, int SiraNo)
        {
            Init();
            m_lngGuzergahID = GuzergahID;
            m_intSiraNo = SiraNo;
        }

    /// <summary>
    /// Both key parts are numbers, so they are put into the filter without quoting. For example, 5
    /// and 2 give GuzergahID=5 and SiraNo=2. The ResultInfo from Load is discarded.
    /// </summary>
    public AracGuzergahDetay(SqlConnection scn, SqlTransaction trn, long GuzergahID, int SiraNo)
        {
            Init();
            m_lngGuzergahID = GuzergahID;
            m_intSiraNo = SiraNo;
            Load(scn, trn, "GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString());
        }

    /// <summary>
    /// Follows the same pattern as AracGuzergah.Load. The casts expect GuzergahID and CariID as
    /// bigint, SiraNo as int and Mesafe as float. With a different SqlWhere, Load can replace both
    /// key fields with those of another row.
    /// </summary>
    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracGuzergahDetay";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            strSelect += ";";
            SqlCommand cmdSelect = new SqlCommand(strSelect, scn, trn);
            SqlDataReader rdrSelect;
            try { rdrSelect = cmdSelect.ExecuteReader(); }
            catch (SqlException ex)
            {
                cmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            if (rdrSelect.Read())
            {
                strResult = "Data.Found";
                if (rdrSelect["GuzergahID"] != DBNull.Value)
                    m_lngGuzergahID = (long)rdrSelect["GuzergahID"];
                if (rdrSelect["SiraNo"] != DBNull.Value)
                    m_intSiraNo = (int)rdrSelect["SiraNo"];
                if (rdrSelect["Bolge"] != DBNull.Value)
                    m_strBolge = rdrSelect["Bolge"].ToString();
                if (rdrSelect["CariID"] != DBNull.Value)
                    m_lngCariID = (long)rdrSelect["CariID"];
                if (rdrSelect["Mesafe"] != DBNull.Value)
                    m_dblMesafe = (double)rdrSelect["Mesafe"];
            }
            else
                strResult = "Data.NotFound";
            rdrSelect.Close();
            rdrSelect.Dispose();

            return new ResultInfo(true, strResult);
        }

    /// <summary>
    /// An upsert on the composite key, built into the select as numbers. There is no identity step,
    /// because the caller supplies both parts of the key.
    /// </summary>
    public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            string strResult = "";
            bool blnUpdate = false;

            string strSelect = "select * from AracGuzergahDetay where GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            SqlCommandBuilder cmdBldr = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;
            DataTable dt = new DataTable();
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                da.InsertCommand = cmdBldr.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cmdBldr.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            dr["GuzergahID"] = m_lngGuzergahID;
            dr["SiraNo"] = m_intSiraNo;
            dr["Bolge"] = m_strBolge;
            dr["CariID"] = m_lngCariID;
            dr["Mesafe"] = m_dblMesafe;
            // Only a new row is added; an existing row is changed in place, as in
            // AracGuzergah.Save.
            if (!blnUpdate) dt.Rows.Add(dr);
            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            cmdBldr.Dispose();
            da.Dispose();

            // The entry uses the GuzergahID with "Guzergah" and "GuzergahDetay", and it is Update
            // whether the row was just inserted or updated.
            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "GuzergahDetay", m_lngGuzergahID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }

    /// <summary>
    /// Always returns 0 without querying anything. Delete does not call it.
    /// </summary>
    public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

    /// <summary>
    /// Deletes the row matching both key parts. The entry that follows is built as an Update
    /// against GuzergahID, not as a Delete.
    /// </summary>
    public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracGuzergahDetay where GuzergahID=" + m_lngGuzergahID.ToString() + " and SiraNo=" + m_intSiraNo.ToString(), scn, trn);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyGuzergah = new NesneKayit("Guzergah", "GuzergahDetay", m_lngGuzergahID);
            nkyGuzergah.KayitIslem = NesneKayit.KayitIslemTipi.Update;
            nkyGuzergah.KayitZamani = DateTime.Now;
            return nkyGuzergah.Save(scn, trn);
        }
    }

    /// <summary>
    /// A List of AracGuzergahDetay that fills itself from a single query. It also adds lookup by
    /// the composite key.
    /// </summary>
    public class AracGuzergahDetayList : List<AracGuzergahDetay>
    {
        public void Init()
        {
            Clear();
        }

    /// <summary>
    /// Init empties the list first, so after any call the list holds only this query's rows, or
    /// nothing at all if Fill failed. SqlWhere and SqlOrder are added as raw SQL; an empty string
    /// leaves that clause out. On success, the result string is the row count, for example "3" for
    /// three rows.
    /// </summary>
    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracGuzergahDetay";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            if (SqlOrder != "")
                strSelect += " order by " + SqlOrder;
            strSelect += ";";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Transaction = trn;
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            string strResult = dt.Rows.Count.ToString();

        foreach (DataRow dr in dt.Rows)
            {

                // GuzergahID and SiraNo are cast with no check for NULL, so a NULL in either
                // column throws here.
                AracGuzergahDetay obj = new AracGuzergahDetay((long)dr["GuzergahID"], (int)dr["SiraNo"]);
                if (dr["Bolge"] != DBNull.Value)
                    obj.Bolge = (string)dr["Bolge"];
                if (dr["CariID"] != DBNull.Value)
                    obj.CariID = (long)dr["CariID"];
                if (dr["Mesafe"] != DBNull.Value)
                    obj.Mesafe = (double)dr["Mesafe"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    /// <summary>
    /// A linear scan that returns the position of the first item matching both values, or -1.
    /// base.IndexOf scans the list again for that same object. No Equals override is shown, so it
    /// compares by reference.
    /// </summary>
    public int IndexOf(long GuzergahID, int SiraNo)
        {
            bool blnFound;

        foreach (AracGuzergahDetay obj in this)
            {
                blnFound = true;
                if (obj.GuzergahID != GuzergahID)
                    blnFound = false;
                if (obj.SiraNo != SiraNo)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    /// <summary>
    /// Returns null for a missing key instead of throwing. It takes two arguments, so it does not
    /// clash with List's own int indexer.
    /// </summary>
    public virtual AracGuzergahDetay this[long GuzergahID, int SiraNo]
        {
            get
            {
                int intIndex = IndexOf(GuzergahID, SiraNo);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }

    /// <summary>
    /// A List of AracGuzergah, filled from a single query, with lookup by Kod.
    /// </summary>
    public class AracGuzergahList : List<AracGuzergah>
    {
        public void Init()
        {
            Clear();
        }

    /// <summary>
    /// Works like AracGuzergahDetayList.Load: it clears first, inserts the clauses as raw text, and
    /// on success reports the row count as the result string.
    /// </summary>
    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracGuzergah";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            if (SqlOrder != "")
                strSelect += " order by " + SqlOrder;
            strSelect += ";";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Transaction = trn;
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            string strResult = dt.Rows.Count.ToString();

        foreach (DataRow dr in dt.Rows)
            {
                // ID and Kod are cast directly, so both columns must be non-NULL. Isim and
                // DinamikSevkiyat are optional.
                AracGuzergah obj = new AracGuzergah((long)dr["ID"], (string)dr["Kod"]);
                if (dr["Isim"] != DBNull.Value)
                    obj.Isim = (string)dr["Isim"];
                if (dr["DinamikSevkiyat"] != DBNull.Value)
                    obj.DinamikSevkiyat = (bool)dr["DinamikSevkiyat"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    /// <summary>
    /// Compares Kod with the string inequality operator, which is ordinal and case-sensitive. So
    /// "ab" does not match "AB". It returns the first match, or -1.
    /// </summary>
    public int IndexOf(string Kod)
        {
            bool blnFound;

        foreach (AracGuzergah obj in this)
            {
                blnFound = true;
                if (obj.Kod != Kod)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    /// <summary>
    /// Returns null when no item has this Kod. Because the parameter is a string, this indexer and
    /// List's int indexer resolve separately.
    /// </summary>
    public virtual AracGuzergah this[string Kod]
        {
            get
            {
                int intIndex = IndexOf(Kod);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }

    /// <summary>
    /// Holds one AracKarti row, keyed by Plaka, which has no setter. The class has no ID of its
    /// own: Save and Delete build their NesneKayit from DepoID, with "Depo" and "Arac".
    /// </summary>
    public class AracKarti
    {
        private long m_lngDepoID;
        public long DepoID { get { return m_lngDepoID; } set { m_lngDepoID = value; } }
        private string m_strMarka;
        public string Marka { get { return m_strMarka; } set { m_strMarka = value; } }
        private string m_strModel;
        public string Model { get { return m_strModel; } set { m_strModel = value; } }
        private string m_strPlaka;
        public string Plaka { get { return m_strPlaka; } }
        private string m_strMotorNo;
        public string MotorNo { get { return m_strMotorNo; } set { m_strMotorNo = value; } }
        private string m_strSaseNo;
        public string SaseNo { get { return m_strSaseNo; } set { m_strSaseNo = value; } }
        private long m_lngTezgahID;
        public long TezgahID { get { return m_lngTezgahID; } set { m_lngTezgahID = value; } }

        private void Init()
        {
            m_lngDepoID = 0;
            m_strMarka = "";
            m_strModel = "";
            m_strPlaka = "";
            m_strMotorNo = "";
            m_strSaseNo = "";
            m_lngTezgahID = 0;
        }

        public AracKarti()
        {
            Init();
        }

        public AracKarti(string Plaka)
        {
            Init();
            m_strPlaka = Plaka;
        }

        /// <summary>
        /// Doubles any quote in Plaka before embedding it in the filter, as the AracGuzergah
        /// constructor does. The result of Load is discarded.
        /// </summary>
        public AracKarti(SqlConnection scn, SqlTransaction trn, string Plaka)
        {
            Init();
            m_strPlaka = Plaka;
            Load(scn, trn, "Plaka='" + m_strPlaka.Replace("'", "''") + "'");
        }

        /// <summary>
        /// The casts expect DepoID and TezgahID as bigint. Only the first row matching SqlWhere is
        /// read.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string strResult = "";

            string strSelect = "select * from AracKarti";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            strSelect += ";";
            SqlCommand cmdSelect = new SqlCommand(strSelect, scn, trn);
            SqlDataReader rdrSelect;
            try { rdrSelect = cmdSelect.ExecuteReader(); }
            catch (SqlException ex)
            {
                cmdSelect.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            if (rdrSelect.Read())
            {
                strResult = "Data.Found";
                if (rdrSelect["DepoID"] != DBNull.Value)
                    m_lngDepoID = (long)rdrSelect["DepoID"];
                if (rdrSelect["Marka"] != DBNull.Value)
                    m_strMarka = rdrSelect["Marka"].ToString();
                if (rdrSelect["Model"] != DBNull.Value)
                    m_strModel = rdrSelect["Model"].ToString();
                if (rdrSelect["Plaka"] != DBNull.Value)
                    m_strPlaka = rdrSelect["Plaka"].ToString();
                if (rdrSelect["MotorNo"] != DBNull.Value)
                    m_strMotorNo = rdrSelect["MotorNo"].ToString();
                if (rdrSelect["SaseNo"] != DBNull.Value)
                    m_strSaseNo = rdrSelect["SaseNo"].ToString();
                if (rdrSelect["TezgahID"] != DBNull.Value)
                    m_lngTezgahID = (long)rdrSelect["TezgahID"];
            }
            else
                strResult = "Data.NotFound";
            rdrSelect.Close();
            rdrSelect.Dispose();

            return new ResultInfo(true, strResult);
        }

        /// <summary>
        /// An upsert on Plaka, using the same select, builder, transaction and write steps as
        /// AracGuzergah.Save. There is no identity read. kit still tells apart an insert from an
        /// update for the entry.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi kit = NesneKayit.KayitIslemTipi.Insert;
            string strResult = "";
            bool blnUpdate = false;

            string strSelect = "select * from AracKarti where Plaka=@Plaka";
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Parameters.AddWithValue("@Plaka", m_strPlaka);
            SqlCommandBuilder cmdBldr = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;
            DataTable dt = new DataTable();
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            DataRow dr;
            if (dt.Rows.Count <= 0)
            {
                strResult = "DB.SqlInsert";
                da.InsertCommand = cmdBldr.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                kit = NesneKayit.KayitIslemTipi.Update;
                strResult = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cmdBldr.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
            }
            dr["DepoID"] = m_lngDepoID;
            dr["Marka"] = m_strMarka;
            dr["Model"] = m_strModel;
            dr["Plaka"] = m_strPlaka;
            dr["MotorNo"] = m_strMotorNo;
            dr["SaseNo"] = m_strSaseNo;
            dr["TezgahID"] = m_lngTezgahID;
            // Only a new row is added; an existing one is edited in place.
            if (!blnUpdate) dt.Rows.Add(dr);
            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                cmdBldr.Dispose();
                da.Dispose();
                return new ResultInfo(false, strResult, ex);
            }
            dt.Dispose();
            cmdBldr.Dispose();
            da.Dispose();

            // The entry's ID is DepoID, so a vehicle with DepoID 0 produces an entry with ID 0.
            NesneKayit nkyDepo = new NesneKayit("Depo", "Arac", m_lngDepoID);
            nkyDepo.KayitIslem = kit;
            nkyDepo.KayitZamani = DateTime.Now;
            return nkyDepo.Save(scn, trn);
        }

        /// <summary>
        /// Always returns 0 without querying anything.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            return 0;
        }

        /// <summary>
        /// Deletes by Plaka. A missing row still counts as success. The Delete entry then uses the
        /// DepoID the object holds at that moment.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from AracKarti where Plaka=@Plaka", scn, trn);
            cmd.Parameters.AddWithValue("@Plaka", m_strPlaka);
            try { cmd.ExecuteNonQuery(); }
            catch (SqlException ex)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
            }
            cmd.Dispose();

            NesneKayit nkyDepo = new NesneKayit("Depo", "Arac", m_lngDepoID);
            nkyDepo.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyDepo.KayitZamani = DateTime.Now;
            return nkyDepo.Save(scn, trn);
        }
    }

    /// <summary>
    /// A List of AracKarti, filled from a single query, with lookup by Plaka.
    /// </summary>
    public class AracKartiList : List<AracKarti>
    {
        public void Init()
        {
            Clear();
        }

    /// <summary>
    /// Clears the list first. SqlWhere and SqlOrder are raw SQL. On success, the result string is
    /// the row count.
    /// </summary>
    public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string strSelect = "select * from AracKarti";
            if (SqlWhere != "")
                strSelect += " where " + SqlWhere;
            if (SqlOrder != "")
                strSelect += " order by " + SqlOrder;
            strSelect += ";";
            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
            da.SelectCommand.Transaction = trn;
            try { da.Fill(dt); }
            catch (SqlException ex)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            da.Dispose();
            string strResult = dt.Rows.Count.ToString();

        foreach (DataRow dr in dt.Rows)
            {
                // Plaka is cast with no check for NULL, so a NULL Plaka throws. Every other column
                // is optional and keeps its Init default when NULL.
                AracKarti obj = new AracKarti((string)dr["Plaka"]);
                if (dr["DepoID"] != DBNull.Value)
                    obj.DepoID = (long)dr["DepoID"];
                if (dr["Marka"] != DBNull.Value)
                    obj.Marka = (string)dr["Marka"];
                if (dr["Model"] != DBNull.Value)
                    obj.Model = (string)dr["Model"];
                if (dr["MotorNo"] != DBNull.Value)
                    obj.MotorNo = (string)dr["MotorNo"];
                if (dr["SaseNo"] != DBNull.Value)
                    obj.SaseNo = (string)dr["SaseNo"];
                if (dr["TezgahID"] != DBNull.Value)
                    obj.TezgahID = (long)dr["TezgahID"];
                Add(obj);
            }
            dt.Dispose();

            return new ResultInfo(true, strResult);
        }

    /// <summary>
    /// An ordinal, case-sensitive scan that returns the first item whose Plaka equals the argument,
    /// or -1.
    /// </summary>
    public int IndexOf(string Plaka)
        {
            bool blnFound;

        foreach (AracKarti obj in this)
            {
                blnFound = true;
                if (obj.Plaka != Plaka)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(obj);
            }
            return -1;
        }

    /// <summary>
    /// Returns null when no item has this Plaka, instead of throwing.
    /// </summary>
    public virtual AracKarti this[string Plaka]
        {
            get
            {
                int intIndex = IndexOf(Plaka);
                if (intIndex < 0) return null;
                return base[intIndex];
            }
        }
    }
}
