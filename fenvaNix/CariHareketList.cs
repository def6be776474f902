/*
 * Reads rows of the CariHareket table into this list of CariHareket objects and finds entries by
 * their ID. Load clears the list and builds a select from optional where and order text. It runs
 * the query on the caller's connection and transaction and copies each non-null column onto a new
 * object. It then calls FillDummy with the account IDs, amount and a chosen date, and appends the
 * object. On success the returned ResultInfo carries the row count as text; on a SqlException it
 * signals failure and the list is left empty. IndexOf(long) and the long indexer scan the list by
 * ID, and the indexer returns null when no entry matches.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{

    public class CariHareketList : System.Collections.Generic.List<CariHareket>
    {

        #region Constants
        #endregion

        #region Enums
        #endregion

        #region Delegates and Events
        #endregion

        #region Constructors
        #endregion

        #region Operators
        #endregion

        #region Properties
        #endregion

        #region Methods
        //---------------------------------------------------------------------------
        public void Init()
        {
            //Bu metod onceki otomotik atanmis degerlerin ustune yazilmamasi 
            //icin onceden clear'lamak icin.
            this.Clear();
        }
        //---------------------------------------------------------------------------
        
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            // Clearing first means a failed or empty load leaves an empty list instead of rows
            // left over from an earlier call.
            this.Init();

            string SqlStr;
            SqlStr = "select * from CariHareket";

            // Only an empty string skips the clause; SqlWhere is inserted as given, so the caller
            // supplies the whole condition, e.g. "CariID = 5" gives "select * from CariHareket
            // where CariID = 5;". SqlOrder is handled the same way below.
            if (SqlWhere != "")
            {
                SqlStr = SqlStr + " where " + SqlWhere;
            }
            if (SqlOrder != "")
            {
                SqlStr = SqlStr + " order by " + SqlOrder;
            }

            SqlStr = SqlStr + ";";

            DataTable dt = new DataTable();
            SqlDataAdapter da = new SqlDataAdapter(SqlStr, scn);
            // When trn is an open transaction on scn, ADO.NET requires the command to carry it,
            // otherwise executing the command throws instead of reading within that transaction.
            da.SelectCommand.Transaction = trn;

            // Only SqlException is caught here; both the table and the adapter are disposed before
            // the failure result with "DB.SqlSelect" and the exception is returned.
            try
            {
                da.Fill(dt);
            }
            catch (SqlException ex)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }

            da.Dispose();

            string resultCode;
            // The row count is captured as text and becomes the success result's second argument,
            // e.g. 12 rows give "12".
            resultCode = dt.Rows.Count.ToString();
            
            CariHareket tmp;

            foreach (DataRow row in dt.Rows)
            {
                // ID is read without a null check, so that column must never be null. Unboxing
                // needs exact types: a long cast needs a bigint value, an int cast needs an int
                // value, a double cast needs a float value and a DateTime cast needs a date value.
                // A mismatch throws an InvalidCastException, which this method does not catch.
                tmp = new CariHareket((long)row["ID"]);

                // Each column is copied only when it is not null, so a null column leaves that
                // property at whatever value the CariHareket constructor gave it.
                if (row["Tarih"] != System.DBNull.Value)
                    tmp.Tarih = (System.DateTime)row["Tarih"];

                if (row["IslemTipi"] != System.DBNull.Value)
                    tmp.IslemTipi = (CariHareket.CariIslemTipi)row["IslemTipi"];

                if (row["CariID"] != System.DBNull.Value)
                    tmp.CariID = (long)row["CariID"];

                if (row["BA"] != System.DBNull.Value)
                    tmp.BA = (string)row["BA"];

                if (row["ParaBirimi"] != System.DBNull.Value)
                    tmp.ParaBirimi = (string)row["ParaBirimi"];

                if (row["Kur"] != System.DBNull.Value)
                    tmp.Kur = (double)row["Kur"];

                if (row["DTutar"] != System.DBNull.Value)
                    tmp.DTutar = (double)row["DTutar"];

                if (row["OdemeTipi"] != System.DBNull.Value)
                    tmp.OdemeTipi = (CariHareket.CariOdemeTipi)row["OdemeTipi"];

                if (row["OdemeBilgi"] != System.DBNull.Value)
                    tmp.OdemeBilgi = (string)row["OdemeBilgi"];

                if (row["CekSenetID"] != System.DBNull.Value)
                    tmp.CekSenetID = (long)row["CekSenetID"];

                if (row["CSHareketID"] != System.DBNull.Value)
                    tmp.CSHareketID = (long)row["CSHareketID"];

                if (row["CSIslemTipi"] != System.DBNull.Value)
                    tmp.CSIslemTipi = (int)row["CSIslemTipi"];

                if (row["VadeTarihi"] != System.DBNull.Value)
                    tmp.VadeTarihi = (System.DateTime)row["VadeTarihi"];

                if (row["MakbuzTarih"] != System.DBNull.Value)
                    tmp.MakbuzTarih = (System.DateTime)row["MakbuzTarih"];

                if (row["MakbuzSNo"] != System.DBNull.Value)
                    tmp.MakbuzSNo = (string)row["MakbuzSNo"];

                if (row["IrsaliyeID"] != System.DBNull.Value)
                    tmp.IrsaliyeID = (long)row["IrsaliyeID"];

                if (row["FaturaID"] != System.DBNull.Value)
                    tmp.FaturaID = (long)row["FaturaID"];

                if (row["TSEGID"] != System.DBNull.Value)
                    tmp.TSEGID = (long)row["TSEGID"];

                if (row["KaynakTip"] != System.DBNull.Value)
                    tmp.KaynakTip = (string)row["KaynakTip"];

                if (row["KaynakID"] != System.DBNull.Value)
                    tmp.KaynakID = (long)row["KaynakID"];

                if (row["Aciklama"] != System.DBNull.Value)
                    tmp.Aciklama = (string)row["Aciklama"];

                if (row["KarsiCariID"] != System.DBNull.Value)
                    tmp.KarsiCariID = (long)row["KarsiCariID"];

                if (row["Kod1"] != System.DBNull.Value)
                    tmp.Kod1 = (string)row["Kod1"];

                if (row["Kod2"] != System.DBNull.Value)
                    tmp.Kod2 = (string)row["Kod2"];

                if (row["Kod3"] != System.DBNull.Value)
                    tmp.Kod3 = (string)row["Kod3"];

                if (row["Kod4"] != System.DBNull.Value)
                    tmp.Kod4 = (string)row["Kod4"];

                if (row["MasrafMerkeziID"] != System.DBNull.Value)
                    tmp.MasrafMerkeziID = (long)row["MasrafMerkeziID"];

                if (row["MasrafID"] != System.DBNull.Value)
                    tmp.MasrafID = (long)row["MasrafID"];

                if (row["MasrafGun"] != System.DBNull.Value)
                    tmp.MasrafGun = (int)row["MasrafGun"];

                if (row["KIOSKID"] != System.DBNull.Value)
                    tmp.KIOSKID = (long)row["KIOSKID"];

                if (row["POSID"] != System.DBNull.Value)
                    tmp.POSID = (long)row["POSID"];

                if (row["GuzergahID"] != System.DBNull.Value)
                    tmp.GuzergahID = (long)row["GuzergahID"];

                if (row["IslemID"] != System.DBNull.Value)
                    tmp.IslemID = (long)row["IslemID"];

                if (row["IslemKNo"] != System.DBNull.Value)
                    tmp.IslemKNo = (int)row["IslemKNo"];

                // The upper account IDs are not stored on the object; they default to 0 when the
                // column is null and are only passed to FillDummy.
                long ustid = 0;
                long karsiustid = 0;

                if (row["UstCariID"] != System.DBNull.Value)
                    ustid = (long)row["UstCariID"];

                if (row["KarsiUstCariID"] != System.DBNull.Value)
                    karsiustid = (long)row["KarsiUstCariID"];

                // These checks read the properties after assignment. If any of TSEGID, IrsaliyeID
                // or FaturaID is nonzero, MakbuzTarih is passed; otherwise Tarih is passed. For
                // example, FaturaID 40 with TSEGID and IrsaliyeID 0 passes MakbuzTarih.
                if (tmp.TSEGID != 0 || tmp.IrsaliyeID != 0 || tmp.FaturaID != 0)
                    tmp.FillDummy(tmp.CariID, ustid,
                        tmp.KarsiCariID, karsiustid,
                        tmp.BA, tmp.DTutar, tmp.ParaBirimi, tmp.MakbuzTarih);
                else
                    tmp.FillDummy(tmp.CariID, ustid,
                        tmp.KarsiCariID, karsiustid,
                        tmp.BA, tmp.DTutar, tmp.ParaBirimi, tmp.Tarih);

                // Objects are appended in DataTable row order, which follows SqlOrder when one was
                // given.
                this.Add(tmp);
            }

            dt.Dispose();

            return new ResultInfo(true, resultCode, null);
        }
        //---------------------------------------------------------------------------
        public int IndexOf(long ID)
        {
            // This is a linear scan on ID alone, and the first match wins. If two entries share an
            // ID, the later one is never returned by this method or by the indexer. The position
            // returned comes from the base List IndexOf for the matched item.
            foreach (CariHareket item in this)
            {
                bool isEqual = true;

                if (item.ID != ID)
                {
                    isEqual = false;
                }

                if (isEqual == true)
                {
                    return base.IndexOf(item);
                }
            }

            return -1;
        }
        //---------------------------------------------------------------------------
        public virtual CariHareket this[long ID]
        {
            get
            {
                // The lookup goes through IndexOf(long), so each access costs a full scan in the
                // worst case.
                int index = this.IndexOf(ID);

                // An unknown ID gives null rather than an exception, so callers must check the
                // result before using it.
                if (index < 0)
                {
                    return null;
                }
                else
                {
                    return base[index];
                }
            }
        }
        #endregion
    }
}
