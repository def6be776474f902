/*
 * Maps rows of the StokGurupTanim table to objects. Each row has a database ID but is looked up by
 * the pair GurupID and Kod, which the loading constructor, Save, Delete and
 * StokGurupTanimList.IndexOf all use. After a successful Save or Delete a NesneKayit record is
 * written: when GurupID is 0 it names the row's own ID with the operation done, otherwise it names
 * GurupID as an Update. InUse checks three tables for rows that refer to this ID, and
 * StokGurupTanimList loads many rows and finds them by GurupID and Kod.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
    /// <summary>
    /// ID, GurupID and Kod can be set only through a constructor or Load; Isim, SiraNo and POSIsim
    /// have setters.
    /// </summary>
    public class StokGurupTanim
    {
        private             long   m_lngID;
        private             long   m_lngGurupID;
        private             string m_strKod;
        private             string m_strIsim;
        private             int    m_intSiraNo;
        private             string m_strPOSIsim;

        public long ID
        {
            get
            {
                return( m_lngID);
            }
        }

        public long GurupID
        {
            get
            {
                return( m_lngGurupID);
            }
        }

        /// <summary>
        /// Trimmed on every read, so trailing padding from a fixed-width column never reaches
        /// callers or IndexOf.
        /// </summary>
        public string Kod
        {
            get
            {
                return( m_strKod.Trim());
            }
        }

        public string Isim
        {
            get
            {
                return( m_strIsim.Trim());
            }
            set
            {
                // Trims on the way in; a null value throws NullReferenceException here.
                m_strIsim = value.Trim();
            }
        }

        public int SiraNo
        {
            get
            {
                return( m_intSiraNo);
            }
            set
            {
                m_intSiraNo = value;
            }
        }

        public string POSIsim
        {
            get
            {
                return( m_strPOSIsim.Trim());
            }
            set
            {
                m_strPOSIsim = value.Trim();
            }
        }

        private void Init()
        {
            m_lngID                 = 0;
            m_lngGurupID            = 0;
            m_strKod                = "";
            m_strIsim               = "";
            m_intSiraNo             = 0;
            m_strPOSIsim            = "";
        }

        public StokGurupTanim()
        {
            Init();
        }

        /// <summary>
        /// Sets the identity fields without any query; StokGurupTanimList.Load uses it for each
        /// row.
        /// </summary>
        public StokGurupTanim( long ID, long GurupID, string Kod)
        {
            Init();
            m_lngID      = ID;
            m_lngGurupID = GurupID;
            m_strKod     = Kod.Trim();
        }

        /// <summary>
        /// Loads by GurupID and Kod. A failed query throws InvalidOperationException carrying
        /// Load's message and exception, but a missing row does not: ID stays 0 and the text fields
        /// stay empty.
        /// </summary>
        public StokGurupTanim( SqlConnection scn, SqlTransaction trn, long GurupID, string Kod)
        {
            Init();
            m_lngGurupID = GurupID;
            m_strKod     = Kod.Trim();
            ResultInfo res = Load( scn, trn, "GurupID="+m_lngGurupID+" and Kod='"+m_strKod.Replace( "'", "''")+"'");
            if (res.Success==false) throw new InvalidOperationException( res.Message, res.Exception);
        }

        /// <summary>
        /// Same pattern as the other Load methods: the first row of "select * from StokGurupTanim"
        /// with the optional where clause is copied in, null columns leave fields unchanged, and
        /// the message is "Data.Found", "Data.NotFound" or, on a SqlException, "DB.SqlSelect".
        /// </summary>
        public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            string        strResult;
            string        strSql        = "select * from StokGurupTanim";
            SqlCommand    scm;
            SqlDataReader sdr;

            if (SqlWhere!="")
            {
                strSql  += " where "+SqlWhere;
            }
            strSql  += ";";
            scm  = new SqlCommand( strSql, scn, trn);
            try
            {
                sdr  = scm.ExecuteReader();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                scm.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            if (sdr.Read())
            {
                strResult  = "Data.Found";
                if (sdr[ "ID"]!=DBNull.Value) m_lngID = (long) sdr[ "ID"];
                if (sdr[ "GurupID"]!=DBNull.Value) m_lngGurupID = (long) sdr[ "GurupID"];
                if (sdr[ "Kod"]!=DBNull.Value) m_strKod = sdr[ "Kod"].ToString();
                if (sdr[ "Isim"]!=DBNull.Value) m_strIsim = sdr[ "Isim"].ToString();
                if (sdr[ "SiraNo"]!=DBNull.Value) m_intSiraNo = (int) sdr[ "SiraNo"];
                if (sdr[ "POSIsim"]!=DBNull.Value) m_strPOSIsim = sdr[ "POSIsim"].ToString();
            }
            else
            {
                strResult  = "Data.NotFound";
            }
            sdr.Close();
            sdr.Dispose();
            return( new ResultInfo( true, strResult));
        }

        /// <summary>
        /// Insert-or-update by GurupID and Kod, then makes sure ID is known and writes a NesneKayit
        /// record. Failure messages are "DB.SqlSelect", "DB.SqlInsert"/"DB.SqlUpdate", or "0 ID"
        /// when no ID can be obtained.
        /// </summary>
        public ResultInfo Save( SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi KayitIslemTip   = NesneKayit.KayitIslemTipi.Insert;
            string        strResult;
            bool          blnUpdate                   = false;
            SqlDataAdapter sda                        = new SqlDataAdapter( "select * from StokGurupTanim where GurupID="+m_lngGurupID+" and Kod=@Kod", scn);
            SqlCommandBuilder scb                     = new SqlCommandBuilder( sda);
            DataTable     dat;
            DataRow       drDataRow;
            Object        objResult;

            sda.SelectCommand.Transaction = trn;
            sda.SelectCommand.Parameters.AddWithValue( "@Kod", m_strKod);
            dat  = new DataTable();
            try
            {
                sda.Fill( dat);
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                dat.Dispose();
                scb.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            if (dat.Rows.Count<=0)
            {
                strResult    = "DB.SqlInsert";
                sda.InsertCommand = scb.GetInsertCommand();
                sda.InsertCommand.Transaction = trn;
                drDataRow    = dat.NewRow();
            }
            else
            {
                KayitIslemTip = NesneKayit.KayitIslemTipi.Update;
                strResult     = "DB.SqlUpdate";
                blnUpdate     = true;
                sda.UpdateCommand = scb.GetUpdateCommand();
                sda.UpdateCommand.Transaction = trn;
                drDataRow     = dat.Rows[0];
                // An existing row supplies the ID when the object had none; an ID already on the
                // object is kept.
                if (m_lngID==0) m_lngID = (long) drDataRow[ "ID"];
            }
            // ID is not written, so on insert the database assigns it.
            drDataRow[ "GurupID"]              = m_lngGurupID;
            drDataRow[ "Kod"]                  = m_strKod;
            drDataRow[ "Isim"]                 = m_strIsim;
            drDataRow[ "SiraNo"]               = m_intSiraNo;
            drDataRow[ "POSIsim"]              = m_strPOSIsim;
            if (!blnUpdate) dat.Rows.Add( drDataRow);
            try
            {
                sda.Update( dat);
                dat.AcceptChanges();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                dat.Dispose();
                scb.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, strResult, sqlEx));
            }
            dat.Dispose();
            scb.Dispose();
            sda.Dispose();
            objResult = null;
            // Only an object that still has ID 0 here, which after the update branch means a newly
            // inserted row, asks for the identity value. Example: a new group is inserted,
            // @@IDENTITY returns 42, m_lngID becomes 42 and, with GurupID 0, the NesneKayit record
            // names 42.
            if (m_lngID==0)
            {
                SqlCommand    scm = new SqlCommand( "select @@IDENTITY", scn, trn);
                try
                {
                    objResult = scm.ExecuteScalar();
                }
                catch (SqlException sqlEx)
                {
                    scm.Dispose();
                    return( new ResultInfo( false, "0 ID", sqlEx));
                }
            }
            if ((objResult!=null) && (objResult!=DBNull.Value))
                m_lngID = Convert.ToInt64( objResult);
            // Reached with ID 0 when the identity query gave null or DBNull; this fails with "0
            // ID" and no exception, and no NesneKayit record is written.
            if (m_lngID==0)
                return( new ResultInfo( false, "0 ID", null));
            else
                if (m_lngGurupID==0)
                    return( new NesneKayit( "StokGurup", "AnaGurup", this.m_lngID){KayitIslem = KayitIslemTip, KayitZamani = DateTime.Now}.Save( scn, trn));
                else
                    return( new NesneKayit( "StokGurup", "AnaGurup", this.m_lngGurupID){KayitIslem = NesneKayit.KayitIslemTipi.Update, KayitZamani = DateTime.Now}.Save( scn, trn));
        }

        /// <summary>
        /// Returns 1 as soon as one table refers to this ID, checking in turn StokGurupTanim rows
        /// whose GurupID is this ID, StokDepoDetay, and StokKarti through either StokGurupID or
        /// StokAltGurupID; 0 when none does, and -1 when any query throws. An object with ID 0
        /// checks for references to 0.
        /// </summary>
        public long InUse( SqlConnection scn, SqlTransaction trn)
        {
            long       lngInUse = 0;
            SqlCommand scm      = new SqlCommand();

            scm.CommandType = CommandType.Text;
            scm.Connection  = scn;
            scm.Transaction = trn;
            try
            {
                scm.CommandText       = "if exists (select top 1 * from StokGurupTanim where GurupID="+m_lngID+") select 1 else select 0;";
                lngInUse              = lngInUse + Convert.ToInt64( scm.ExecuteScalar());
                // Stops early so later tables are queried only when the earlier ones had no match.
                if (lngInUse>0) {scm.Dispose(); return(lngInUse);}
                scm.CommandText       = "if exists (select top 1 * from StokDepoDetay where StokGurupID="+m_lngID+") select 1 else select 0;";
                lngInUse              = lngInUse + Convert.ToInt64( scm.ExecuteScalar());
                if (lngInUse>0) {scm.Dispose(); return(lngInUse);}
                scm.CommandText       = "if exists (select top 1 * from StokKarti where StokGurupID="+m_lngID+" or StokAltGurupID="+m_lngID+") select 1 else select 0;";
                lngInUse              = lngInUse + Convert.ToInt64( scm.ExecuteScalar());
            }
            catch
            {
                scm.Dispose();
                return( -1);
            }
            scm.Dispose();
            return( lngInUse);
        }

        /// <summary>
        /// Removes the row by GurupID and Kod; InUse is not consulted here, so references in other
        /// tables are left as they are. The NesneKayit choice matches Save: a Delete record for the
        /// own ID when GurupID is 0, otherwise an Update record for GurupID.
        /// </summary>
        public ResultInfo Delete( SqlConnection scn, SqlTransaction trn)
        {
            string     strSql  = "delete from StokGurupTanim where GurupID="+m_lngGurupID+" and Kod=@Kod";
            SqlCommand scm     = new SqlCommand( strSql, scn, trn);

            scm.Parameters.AddWithValue( "@Kod", m_strKod);
            try
            {
                scm.ExecuteNonQuery();
            }
            catch (System.Data.SqlClient.SqlException sqlEx)
            {
                scm.Dispose();
                return( new ResultInfo( false, "DB.SqlDelete", sqlEx));
            }
            scm.Dispose();
            if (m_lngGurupID==0)
                return( new NesneKayit( "StokGurup", "AnaGurup", this.m_lngID){KayitIslem = NesneKayit.KayitIslemTipi.Delete, KayitZamani = DateTime.Now}.Save( scn, trn));
            else
                return( new NesneKayit( "StokGurup", "AnaGurup", this.m_lngGurupID){KayitIslem = NesneKayit.KayitIslemTipi.Update, KayitZamani = DateTime.Now}.Save( scn, trn));
        }
    }

    /// <summary>
    /// List of group rows from one query, with lookup by GurupID and Kod.
    /// </summary>
    public class StokGurupTanimList : System.Collections.Generic.List<StokGurupTanim>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears the list, appends the optional where and order by clauses, and returns the row
        /// count as the message, or "DB.SqlSelect" with an empty list on failure.
        /// </summary>
        public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            string              strLastResult;
            int                 intIndex;
            string              strSql   = "select * from StokGurupTanim";
            DataTable           dat;
            SqlDataAdapter      sda;
            DataRow             drDataRow;
            StokGurupTanim objSubObject;

            Init();
            if (SqlWhere!="")
            {
                strSql  += " where "+SqlWhere;
            }
            if (SqlOrder!="")
            {
                strSql  += " order by "+SqlOrder;
            }
            strSql  += ";";
            dat  = new DataTable();
            sda  = new SqlDataAdapter( strSql, scn);
            sda.SelectCommand.Transaction = trn;
            try
            {
                sda.Fill( dat);
            }
            catch (SqlException sqlEx)
            {
                dat.Dispose();
                sda.Dispose();
                return( new ResultInfo( false, "DB.SqlSelect", sqlEx));
            }
            sda.Dispose();
            strLastResult  = dat.Rows.Count.ToString();
            for (intIndex=0;intIndex<dat.Rows.Count;intIndex++)
            {
                drDataRow     = dat.Rows[intIndex];
                // ID and GurupID are cast without a DBNull test, while Kod goes through ToString,
                // which turns a null into an empty string.
                objSubObject  = new StokGurupTanim( (long) drDataRow[ "ID"], (long) drDataRow[ "GurupID"], drDataRow[ "Kod"].ToString().Trim());
                if (drDataRow[ "Isim"]!=DBNull.Value) objSubObject.Isim               = drDataRow[ "Isim"].ToString().Trim();
                if (drDataRow[ "SiraNo"]!=DBNull.Value) objSubObject.SiraNo           = (int) drDataRow[ "SiraNo"];
                if (drDataRow[ "POSIsim"]!=DBNull.Value) objSubObject.POSIsim         = drDataRow[ "POSIsim"].ToString().Trim();
                this.Add(objSubObject);
            }
            dat.Dispose();
            return( new ResultInfo( true, strLastResult));
        }

        /// <summary>
        /// Returns the first position whose GurupID and trimmed Kod equal the arguments, or -1. Kod
        /// compares ordinally, so the argument must be trimmed and match case: IndexOf(5, "A1 ")
        /// does not find a row stored as "A1".
        /// </summary>
        public int IndexOf( long GurupID, string Kod)
        {
            bool blnFound;

            foreach( StokGurupTanim objSubObject in this)
            {
                blnFound = true;
                if (objSubObject.GurupID!=GurupID) blnFound = false;
                if (objSubObject.Kod!=Kod) blnFound = false;
                if (blnFound)
                    return( base.IndexOf( objSubObject));
            }
            return( -1);
        }

        /// <summary>
        /// Lookup through IndexOf; null when no row matches.
        /// </summary>
        public virtual StokGurupTanim this[ long GurupID, string Kod]
        {
            get
            {
                int intIndex = IndexOf( GurupID, Kod);
                return( (intIndex>=0)?this[ intIndex]:null);
            }
        }
    }
}
