/*
 * Maps two SQL Server tables, MaliyetSonuc and Masraf, to objects and to typed lists of those
 * objects. Each single-row class loads one row through a SqlDataReader. It saves by first
 * selecting the row by its key, then letting a SqlCommandBuilder generate an INSERT or UPDATE, and
 * it deletes by the same key. The list classes fill a DataTable from an optional where and order
 * clause and build one object per row. All database methods take the caller's connection and
 * transaction and attach that transaction to the commands they create, so the caller decides when
 * to commit or roll back. Results come back as ResultInfo with a success flag and a text code such
 * as "Data.Found", "DB.SqlInsert" or a row count.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaMaliyet
{
    #region MaliyetHesap
    /// <summary>
    /// One row of the MaliyetSonuc table, keyed by year, month, UretimYeriID and UrunID together;
    /// Save and Delete use all four key parts to find their row.
    /// </summary>
    public class MaliyetSonuc
    {
        #region Member Variables

        /// <summary>
        /// The four key fields have getters only, so they change solely through a constructor or
        /// Load, and Save and Delete always act on the key the object was built or loaded with.
        /// </summary>
        private int     m_intMaliyetYil;
        private int     m_intMaliyetAy;
        private long    m_lngUretimYeriID;
        private long    m_lngUrunID;
        /// <summary>
        /// Value fields start at 0.0; Load leaves a field untouched when its column is NULL, so a
        /// NULL column reads back as 0.0 on a fresh object.
        /// </summary>
        private double  m_dblHammadde = 0.0;
        private double  m_dblPersonel = 0.0;
        private double  m_dblMasraf = 0.0;
        private double  m_dblSatinAlma = 0.0;
        private double  m_dblUretilen = 0.0;
        private double  m_dblBirimMaliyet = 0.0;
        private double  m_dblSatilan = 0.0;
        private double  m_dblFire = 0.0;
        private double  m_dblHibe = 0.0;
        private double  m_dblSayimFarki = 0.0;
        private double  m_dblOrtalamaSatisFiyati = 0.0;
        private double  m_dblKarZarar = 0.0;
        private double  m_dblKarZararYuzde = 0.0;
        private long    m_lngMaliyetGurupID = 0;

        #endregion

        #region Properties

        public int  MaliyetYil
        {
            get
            {
                return m_intMaliyetYil;
            }
        }

        public int MaliyetAy
        {
            get
            {
                return m_intMaliyetAy;
            }
        }

        public long UretimYeriID
        {
            get
            {
                return m_lngUretimYeriID;
            }
        }

        public long UrunID
        {
            get
            {
                return m_lngUrunID;
            }
        }

		public double Hammadde
		{
			get
			{
				return m_dblHammadde;
			}
			set
			{
				m_dblHammadde = value;
			}
		}

		public double Personel
		{
			get
			{
				return m_dblPersonel;
			}
			set
			{
				m_dblPersonel = value;
			}
		}

        public double Masraf
        {
            get
            {
                return m_dblMasraf;
            }
            set
            {
                m_dblMasraf = value;
            }
        }

        public double SatinAlma
        {
            get
            {
                return m_dblSatinAlma;
            }
            set
            {
                m_dblSatinAlma = value;
            }
        }

        public double Uretilen
        {
            get
            {
                return m_dblUretilen;
            }
            set
            {
                m_dblUretilen = value;
            }
        }

        public double BirimMaliyet
        {
            get
            {
                return m_dblBirimMaliyet;
            }
            set
            {
                m_dblBirimMaliyet = value;
            }
        }

        public double Satilan
        {
            get
            {
                return m_dblSatilan;
            }
            set
            {
                m_dblSatilan = value;
            }
        }

        public double Fire
        {
            get
            {
                return m_dblFire;
            }
            set
            {
                m_dblFire = value;
            }
        }

        public double Hibe
        {
            get
            {
                return m_dblHibe;
            }
            set
            {
                m_dblHibe = value;
            }
        }

        public double SayimFarki
        {
            get
            {
                return m_dblSayimFarki;
            }
            set
            {
                m_dblSayimFarki = value;
            }
        }

        public double OrtalamaSatisFiyati
        {
            get
            {
                return m_dblOrtalamaSatisFiyati;
            }
            set
            {
                m_dblOrtalamaSatisFiyati = value;
            }
        }

        public double  KarZarar
        {
            get
            {
                return  m_dblKarZarar;
            }
            set
            {
                m_dblKarZarar = value;
            }
        }

        public double  KarZararYuzde
        {
            get
            {
                return  m_dblKarZararYuzde;
            }
            set
            {
                m_dblKarZararYuzde = value;
            }
        }

        public long    MaliyetGurupID
        {
            get
            {
                return  m_lngMaliyetGurupID;
            }
            set
            {
                m_lngMaliyetGurupID = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets every field to zero; each constructor calls it first so that the key-setting and
        /// loading overloads start from a known all-zero state.
        /// </summary>
        private void Init()
        {
            m_intMaliyetYil = 0;
            m_intMaliyetAy = 0;
            m_lngUretimYeriID = 0;
            m_lngUrunID = 0;
            m_dblHammadde = 0.0;
            m_dblPersonel = 0.0;
            m_dblMasraf = 0.0;
            m_dblSatinAlma = 0.0;
            m_dblUretilen = 0.0;
            m_dblBirimMaliyet = 0.0;
            m_dblSatilan = 0.0;
            m_dblFire = 0.0;
            m_dblHibe = 0.0;
            m_dblSayimFarki = 0.0;
            m_dblOrtalamaSatisFiyati = 0.0;
            m_dblKarZarar = 0.0;
            m_dblKarZararYuzde = 0.0;
            m_lngMaliyetGurupID = 0;
        }

        public MaliyetSonuc()
        {
            Init();
        }

        /// <summary>
        /// Builds an in-memory object with its key set and no database access;
        /// MaliyetSonucList.Load uses it before filling the value fields.
        /// </summary>
        public MaliyetSonuc(int MaliyetYil, int MaliyetAy, long UretimYeriID, long UrunID)
        {
            Init();
            m_intMaliyetYil = MaliyetYil;
            m_intMaliyetAy = MaliyetAy;
            m_lngUretimYeriID = UretimYeriID;
            m_lngUrunID = UrunID;
        }

        /// <summary>
        /// Sets the key, then loads the matching row. The ResultInfo from Load is not kept, so on a
        /// missing row the object simply keeps the given key with all values at 0.0.
        /// </summary>
        public MaliyetSonuc(SqlConnection scn, SqlTransaction trn, int MaliyetYil, int MaliyetAy, long UretimYeriID, long UrunID)
        {
            Init();
            m_intMaliyetYil = MaliyetYil;
            m_intMaliyetAy = MaliyetAy;
            m_lngUretimYeriID = UretimYeriID;
            m_lngUrunID = UrunID;
            // The where clause joins the four key values, e.g. month 4, UretimYeriID 3 and UrunID
            // 17 give "... and MaliyetAy=4 and UretimYeriID=3 and UrunID=17".
            Load(scn, trn, "MaliyetYil=" + m_intMaliyetYil.ToString()   +
                           " and MaliyetAy=" + m_intMaliyetAy.ToString() +
                           " and UretimYeriID=" + m_lngUretimYeriID.ToString() +
                           " and UrunID=" + m_lngUrunID.ToString());
        }

        // Object Manipulation Methods

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            // SqlWhere is raw SQL text placed after "where"; an empty string selects the whole
            // table, of which only the first row is read.
            string strReturn = "";
            string sql = "select * from MaliyetSonuc";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            sql = sql + ";";

            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            SqlDataReader dr;

            // Only SqlException is caught here; the command is disposed and a failed ResultInfo
            // with "DB.SqlSelect" is returned.
            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (SqlException sqle)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            // When several rows match, only the first returned is used; without an ORDER BY, which
            // row comes first is up to the server.
            if (dr.Read())
            {
                strReturn = "Data.Found";

				// The casts require exact column types: int for year and month, bigint for the ids
				// and float for the amounts; any other type throws InvalidCastException, which is
				// not caught in this method.
				if (dr["MaliyetYil"] != System.DBNull.Value)
					m_intMaliyetYil = (int)dr["MaliyetYil"];

				if (dr["MaliyetAy"] != System.DBNull.Value)
					m_intMaliyetAy = (int)dr["MaliyetAy"];

				if (dr["UretimYeriID"] != System.DBNull.Value)
					m_lngUretimYeriID = (long)dr["UretimYeriID"];

				if (dr["UrunID"] != System.DBNull.Value)
					m_lngUrunID = (long)dr["UrunID"];

				if (dr["Hammadde"] != System.DBNull.Value)
					m_dblHammadde = (double)dr["Hammadde"];

				if (dr["Personel"] != System.DBNull.Value)
					m_dblPersonel = (double)dr["Personel"];

				if (dr["Masraf"] != System.DBNull.Value)
					m_dblMasraf = (double)dr["Masraf"];

				if (dr["SatinAlma"] != System.DBNull.Value)
					m_dblSatinAlma = (double)dr["SatinAlma"];

				if (dr["Uretilen"] != System.DBNull.Value)
					m_dblUretilen = (double)dr["Uretilen"];

				if (dr["BirimMaliyet"] != System.DBNull.Value)
					m_dblBirimMaliyet = (double)dr["BirimMaliyet"];

				if (dr["Satilan"] != System.DBNull.Value)
					m_dblSatilan = (double)dr["Satilan"];

				if (dr["Fire"] != System.DBNull.Value)
					m_dblFire = (double)dr["Fire"];

				if (dr["Hibe"] != System.DBNull.Value)
					m_dblHibe = (double)dr["Hibe"];

				if (dr["SayimFarki"] != System.DBNull.Value)
					m_dblSayimFarki = (double)dr["SayimFarki"];

				if (dr["OrtalamaSatisFiyati"] != System.DBNull.Value)
					m_dblOrtalamaSatisFiyati = (double)dr["OrtalamaSatisFiyati"];

				if (dr["KarZarar"] != System.DBNull.Value)
					m_dblKarZarar = (double)dr["KarZarar"];

				if (dr["KarZararYuzde"] != System.DBNull.Value)
					m_dblKarZararYuzde = (double)dr["KarZararYuzde"];

				if (dr["MaliyetGurupID"] != System.DBNull.Value)
					m_lngMaliyetGurupID = (long)dr["MaliyetGurupID"];
			}
            else
                strReturn = "Data.NotFound";

            // The reader is closed before returning because a SqlConnection without multiple
            // active result sets cannot run another command while a reader is open on it.
            dr.Close();
            dr.Dispose();

            // Both outcomes report success; callers tell them apart by the text "Data.Found" or
            // "Data.NotFound".
            return new ResultInfo(true, strReturn, null);
        }

        /// <summary>
        /// Writes this object as one row: an update if a row with the same four-part key exists,
        /// otherwise an insert.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            // The lock check receives the first day of the cost month, so the year and month must
            // form a valid DateTime (month 1–12). A default-built object with year 0 throws
            // ArgumentOutOfRangeException here, before any database work.
            if (Araclar.SistemKilitKontrol(scn, trn, new DateTime(m_intMaliyetYil, m_intMaliyetAy, 1, 0, 0, 0)))
            {
                return new ResultInfo(false, "SistemKilit", null);
            }
            string strReturn = "";
			bool   blnUpdate   = false;

			// The select by key decides between insert and update, and it also gives the
			// SqlCommandBuilder the column list from which it generates those commands.
			SqlDataAdapter   da = new SqlDataAdapter("select * from MaliyetSonuc" +
													 " where MaliyetYil=" + m_intMaliyetYil.ToString() +
													 " and MaliyetAy="    + m_intMaliyetAy.ToString()  +
                                                     " and UretimYeriID=" + m_lngUretimYeriID.ToString() +
                                                     " and UrunID="       + m_lngUrunID.ToString(), scn);
			// The builder derives the INSERT and UPDATE from the select's schema; generating an
			// UPDATE needs a primary key or unique column in the result, or GetUpdateCommand
			// throws InvalidOperationException.
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			// While the connection has a pending local transaction, every command on it must carry
			// that transaction, or SqlClient throws InvalidOperationException.
			da.SelectCommand.Transaction = trn;

			DataTable  dt  = new DataTable();
			DataRow    dr;

			try
			{
				da.Fill(dt);
			}
			catch(SqlException sqle)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", sqle);
			}

			// No matching row means an insert with a new DataRow; otherwise the first existing row
			// is changed in place.
			if (dt.Rows.Count <= 0)
			{
				strReturn = "DB.SqlInsert";
				// Each generated command is given the transaction explicitly so the write runs
				// inside the caller's transaction.
				da.InsertCommand = cb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			}
			else
			{
				strReturn = "DB.SqlUpdate";
				blnUpdate = true;
				da.UpdateCommand = cb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}

			// Every column is written, the key columns too; on update they equal the values the
			// row was found by.
			dr["MaliyetYil"]            = m_intMaliyetYil;
			dr["MaliyetAy"]             = m_intMaliyetAy;
			dr["UretimYeriID"]          = m_lngUretimYeriID;
			dr["UrunID"]                = m_lngUrunID;
			dr["Hammadde"]              = m_dblHammadde;
			dr["Personel"]              = m_dblPersonel;
			dr["Masraf"]                = m_dblMasraf;
			dr["SatinAlma"]             = m_dblSatinAlma;
			dr["Uretilen"]              = m_dblUretilen;
			dr["BirimMaliyet"]          = m_dblBirimMaliyet;
			dr["Satilan"]               = m_dblSatilan;
			dr["Fire"]                  = m_dblFire;
			dr["Hibe"]                  = m_dblHibe;
			dr["SayimFarki"]            = m_dblSayimFarki;
			dr["OrtalamaSatisFiyati"]   = m_dblOrtalamaSatisFiyati;
			dr["KarZarar"]              = m_dblKarZarar;
			dr["KarZararYuzde"]         = m_dblKarZararYuzde;
			dr["MaliyetGurupID"]        = m_lngMaliyetGurupID;

			// Only a new row is added to the table, so the adapter sees it as Added and sends an
			// INSERT; an existing row becomes Modified through the assignments above and gets an
			// UPDATE.
			if (!blnUpdate)
				dt.Rows.Add(dr);

			try
			{
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException sqle)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				// On a failed write the message names the attempted operation, "DB.SqlInsert" or
				// "DB.SqlUpdate", together with the exception.
				return new ResultInfo(false, strReturn, sqle);
			}

			dt.Dispose();
			cb.Dispose();
			da.Dispose();

			// On success the message again tells which of the two operations ran.
			return new ResultInfo(true, strReturn, null);
        }

        /// <summary>
        /// Returns 0 for every object, so callers checking references never find any for
        /// MaliyetSonuc.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
			return 0;
        }

		/// <summary>
		/// Applies the same month lock check as Save, then deletes the rows matching the four-part
		/// key. Success carries the affected row count as text, "0" when nothing matched.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            if (Araclar.SistemKilitKontrol(scn, trn, new DateTime(m_intMaliyetYil, m_intMaliyetAy, 1, 0, 0, 0)))
            {
                return new ResultInfo(false, "SistemKilit", null);
            }
            int iRetVal = 0;

			SqlCommand cmd = new SqlCommand("delete from MaliyetSonuc" +
											" where MaliyetYil=" + m_intMaliyetYil.ToString() +
											" and MaliyetAy=" + m_intMaliyetAy.ToString() +
                                            " and UretimYeriID=" + m_lngUretimYeriID.ToString() +
                                            " and UrunID=" + m_lngUrunID.ToString(), scn, trn);

			try
			{
				iRetVal = cmd.ExecuteNonQuery();
			}
			catch(SqlException sqle)
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", sqle);
			}

			cmd.Dispose();
			return new ResultInfo(true, iRetVal.ToString(), null);
        }
        #endregion
    }

    /// <summary>
    /// A list of MaliyetSonuc filled from the table, with lookup by the four-part key.
    /// </summary>
    public class MaliyetSonucList : List<MaliyetSonuc>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears the list first, so after a failed select the list stays empty. SqlWhere and
        /// SqlOrder are raw SQL, and an empty string leaves out its clause.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string sql = "select * from MaliyetSonuc";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            if (SqlOrder != "")
                sql = sql + " order by " + SqlOrder;

            sql = sql + ";";

			DataTable dt = new DataTable();

			SqlDataAdapter da = new SqlDataAdapter(sql, scn);
            da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch(SqlException sqle)
			{
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", sqle);
			}

			da.Dispose();

			// The message is the row count as text, e.g. three rows give "3".
			string strReturn = dt.Rows.Count.ToString();

			foreach(DataRow dr in dt.Rows)
			{
				// The key columns are cast without a NULL check, so they must be non-NULL int and
				// bigint values or the cast throws.
				MaliyetSonuc obj = new MaliyetSonuc((int)dr["MaliyetYil"], (int)dr["MaliyetAy"], (long)dr["UretimYeriID"], (long)dr["UrunID"]);

				if (dr["Hammadde"] != System.DBNull.Value)
					obj.Hammadde = (double)dr["Hammadde"];

				if (dr["Personel"] != System.DBNull.Value)
					obj.Personel = (double)dr["Personel"];

				if (dr["Masraf"] != System.DBNull.Value)
					obj.Masraf = (double)dr["Masraf"];

				if (dr["SatinAlma"] != System.DBNull.Value)
					obj.SatinAlma = (double)dr["SatinAlma"];

				if (dr["Uretilen"] != System.DBNull.Value)
					obj.Uretilen = (double)dr["Uretilen"];

				if (dr["BirimMaliyet"] != System.DBNull.Value)
					obj.BirimMaliyet = (double)dr["BirimMaliyet"];

				if (dr["Satilan"] != System.DBNull.Value)
					obj.Satilan = (double)dr["Satilan"];

				if (dr["Fire"] != System.DBNull.Value)
					obj.Fire = (double)dr["Fire"];

				if (dr["Hibe"] != System.DBNull.Value)
					obj.Hibe = (double)dr["Hibe"];

				if (dr["SayimFarki"] != System.DBNull.Value)
					obj.SayimFarki = (double)dr["SayimFarki"];

				if (dr["OrtalamaSatisFiyati"] != System.DBNull.Value)
					obj.OrtalamaSatisFiyati = (double)dr["OrtalamaSatisFiyati"];

				if (dr["KarZarar"] != System.DBNull.Value)
					obj.KarZarar = (double)dr["KarZarar"];

				if (dr["KarZararYuzde"] != System.DBNull.Value)
					obj.KarZararYuzde = (double)dr["KarZararYuzde"];

				if (dr["MaliyetGurupID"] != System.DBNull.Value)
					obj.MaliyetGurupID = (long)dr["MaliyetGurupID"];
				Add(obj);

			}

			dt.Dispose();

			return new ResultInfo(true, strReturn, null);
        }

		/// <summary>
		/// Linear search that compares all four key parts and returns the position of the first
		/// match, or -1. Since MaliyetSonuc does not override Equals, base.IndexOf compares
		/// references and finds that same object.
		/// </summary>
		public int IndexOf(int MaliyetYil, int MaliyetAy, long UretimYeriID, long UrunID)
        {
			bool blnFound;

			foreach(MaliyetSonuc o in this)
			{
				blnFound = true;
				if (o.MaliyetYil != MaliyetYil)
					blnFound = false;
				if (o.MaliyetAy != MaliyetAy)
					blnFound = false;
				if (o.UretimYeriID != UretimYeriID)
					blnFound = false;
				if (o.UrunID != UrunID)
					blnFound = false;
				if (blnFound)
					return base.IndexOf(o);
			}
			return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no element has the given key.
        /// </summary>
        public virtual MaliyetSonuc this[int MaliyetYil, int MaliyetAy, long UretimYeriID, long UrunID]
        {
			get
			{
				int i = IndexOf(MaliyetYil, MaliyetAy, UretimYeriID, UrunID);

				if (i < 0)
					return null;

				return base[i];
			}
        }
    }
		    #endregion

	#region Masraf
    /// <summary>
    /// One row of the Masraf table, looked up, saved and deleted by Kod; ID comes from the database
    /// and stays 0 until the object is loaded or saved.
    /// </summary>
    public class Masraf
    {
        /// <summary>
        /// Stored in the Fonksiyon column as its integer value. Load unboxes the column straight to
        /// the enum, so the column must be an int; numbers that no member names are still accepted.
        /// </summary>
        public enum IsletmeFonksiyonu { Yok = 0, Tedarik = 100, Uretim = 200, Pazarlama = 300, Finansman = 400, InsanKaynaklari = 500, Muhasebe = 600, ArGe = 700, HalklaIliskiler = 800, Yonetim = 900 };

        #region Member Variables

        /// <summary>
        /// An ID of 0 tells Save that no database identity is known yet.
        /// </summary>
        private long    m_lngID;
        private string  m_strKod;
        private string  m_strIsim = "";
        private bool    m_blnMerkez = false;
        private string  m_strMHK = "";
        private IsletmeFonksiyonu m_objFonksiyon = IsletmeFonksiyonu.Yok; 
            
        #endregion

        #region Properties

        public long ID
        {
            get
            {
                return m_lngID;
            }
        }

        public string Kod
        {
            get
            {
                return m_strKod;
            }
        }

        public string Isim
        {
            get
            {
                return m_strIsim;
            }
            set
            {
                m_strIsim = value;
            }
        }

        public bool Merkez
        {
            get
            {
                return m_blnMerkez;
            }
            set
            {
                m_blnMerkez = value;
            }
        }

        public string MHK
        {
            get
            {
                return m_strMHK;
            }
            set
            {
                m_strMHK = value;
            }
        }

        public IsletmeFonksiyonu Fonksiyon
        {
            get
            {
                return m_objFonksiyon;
            }
            set
            {
                m_objFonksiyon = value;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Resets all fields; the constructors call it first.
        /// </summary>
        private void Init()
        {
            m_lngID = 0;
            m_strKod = "";
            m_strIsim = "";
            m_blnMerkez = false;
            m_strMHK = "";
            m_objFonksiyon = IsletmeFonksiyonu.Yok;
        }

        public Masraf()
        {
            Init();
        }

        /// <summary>
        /// In-memory object with ID and Kod set; MasrafList.Load uses it before filling the other
        /// fields.
        /// </summary>
        public Masraf(long ID, string Kod)
        {
            Init();
            m_lngID = ID;
            m_strKod = Kod;
        }

        /// <summary>
        /// Single quotes in Kod are doubled before being placed in the literal, e.g. Kod A'B
        /// becomes "Kod='A''B'". The ResultInfo from Load is not kept.
        /// </summary>
        public Masraf(SqlConnection scn, SqlTransaction trn, string Kod)
        {
            Init();
            m_strKod = Kod;
            Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
        }

        // Object Manipulation Methods

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
            // Same pattern as MaliyetSonuc.Load: raw SQL where clause, first row only, and NULL
            // columns leave the field unchanged.
            string strReturn = "";
            string sql = "select * from Masraf";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            sql = sql + ";";

            SqlCommand cmd = new SqlCommand(sql, scn, trn);
            SqlDataReader dr;

            try
            {
                dr = cmd.ExecuteReader();
            }
            catch (SqlException sqle)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            if (dr.Read())
            {
                strReturn = "Data.Found";

                if (dr["ID"] != System.DBNull.Value)
                    m_lngID = (long)dr["ID"];

                if (dr["Kod"] != System.DBNull.Value)
                    m_strKod = dr["Kod"].ToString();

                if (dr["Isim"] != System.DBNull.Value)
                    m_strIsim = dr["Isim"].ToString();

                if (dr["Merkez"] != System.DBNull.Value)
                    m_blnMerkez = (bool)dr["Merkez"];

                if (dr["MHK"] != System.DBNull.Value)
                    m_strMHK = dr["MHK"].ToString();

                if (dr["Fonksiyon"] != System.DBNull.Value)
                    m_objFonksiyon = (IsletmeFonksiyonu)dr["Fonksiyon"];

            }
            else
                strReturn = "Data.NotFound";

            dr.Close();
            dr.Dispose();

            return new ResultInfo(true, strReturn, null);
        }

        /// <summary>
        /// Inserts or updates the row with this Kod, finds the row's ID, then writes a NesneKayit
        /// entry in the same transaction and returns that entry's result.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            NesneKayit.KayitIslemTipi kit = NesneKayit.KayitIslemTipi.Insert;
            // The record type becomes "MasrafMerkezi" when Merkez is set and "Masraf" otherwise;
            // Delete uses the same rule.
            string ObjTipi = "Masraf";
            if (m_blnMerkez)
                ObjTipi += "Merkezi";
            string strReturn = "";
            bool blnUpdate = false;

            // Kod is passed as a parameter here, so no quoting is needed.
            SqlDataAdapter da = new SqlDataAdapter("select * from Masraf" +
                                                    " where Kod=@Kod", scn);
            da.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod.ToString());
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            da.SelectCommand.Transaction = trn;

            DataTable dt = new DataTable();
            DataRow dr;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            if (dt.Rows.Count <= 0)
            {
                strReturn = "DB.SqlInsert";
                da.InsertCommand = cb.GetInsertCommand();
                da.InsertCommand.Transaction = trn;
                dr = dt.NewRow();
            }
            else
            {
                // The audit action starts as Insert and switches to Update only when the Kod
                // already exists.
                kit = NesneKayit.KayitIslemTipi.Update;
                strReturn = "DB.SqlUpdate";
                blnUpdate = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                da.UpdateCommand.Transaction = trn;
                dr = dt.Rows[0];
                // An object without an ID takes the existing row's ID, so the update keeps the
                // row's identity and the audit record gets a real ID.
                if (m_lngID == 0) m_lngID = (long)dr["ID"];
            }

            dr["ID"] = m_lngID;
            dr["Kod"] = m_strKod;
            dr["Isim"] = m_strIsim;
            dr["Merkez"] = m_blnMerkez;
            dr["MHK"] = m_strMHK;
            dr["Fonksiyon"] = m_objFonksiyon;

            if (!blnUpdate)
                dt.Rows.Add(dr);

            try
            {
                da.Update(dt);
                dt.AcceptChanges();
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, strReturn, sqle);
            }

            dt.Dispose();
            cb.Dispose();
            da.Dispose();

            object obResult = null;

            // After an insert with ID 0, @@IDENTITY is read on the same connection and transaction
            // to get the new row's identity value.
            if (m_lngID == 0)
            {
                SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
                try
                {
                    obResult = cmd.ExecuteScalar();
                }
                catch (SqlException sqle)
                {
                    cmd.Dispose();
                    return new ResultInfo(false, "0 ID", sqle);
                }
            }

            // A NULL or missing result leaves the ID at 0.
            if ((obResult != null) && (obResult != System.DBNull.Value))
                m_lngID = Convert.ToInt64(obResult);

            // Without an ID the audit record is skipped and a failure with "0 ID" is returned,
            // though the Masraf row was already written in the caller's transaction.
            if (m_lngID == 0)
                return new ResultInfo(false, "0 ID", null);

            // The return value is the audit save's result, so a failing audit write reports
            // failure for the whole Save; the caller's transaction decides whether the row write
            // is kept.
            NesneKayit nkyt = new NesneKayit("Masraf", ObjTipi, m_lngID);

            nkyt.KayitIslem = kit;
            nkyt.KayitZamani = System.DateTime.Now;

            return nkyt.Save(scn, trn);
        }

        /// <summary>
        /// Checks CariHareket, StokHareket, HavuzCari and HavuzStok in that order for rows with
        /// this ID in MasrafMerkeziID or MasrafID. It stops at the first table that has one, so the
        /// result is 1 when used, 0 when not, and -1 on any exception.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            long lngInUse = 0;

            // Ask other objects which may use this object
            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = CommandType.Text;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                // Each query returns 1 or 0 without counting rows; the ID is matched in either
                // column because one Masraf row can be referenced as either kind.
                cmd.CommandText = "if exists (select top 1 * from CariHareket where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() +  ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from StokHareket where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from HavuzCari where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));
                if (lngInUse > 0)
                {
                    cmd.Dispose();
                    return lngInUse;
                }

                cmd.CommandText = "if exists (select top 1 * from HavuzStok where MasrafMerkeziID=" +
                                   m_lngID.ToString() + " or MasrafID=" + m_lngID.ToString() + ") select 1 else select 0;";
                lngInUse = lngInUse + (Convert.ToInt64(cmd.ExecuteScalar()));

            }
            catch
            {
                // Every exception type is caught here, so -1 separates a failed check from "not
                // used".
                cmd.Dispose();
                return -1;
            }

            cmd.Dispose();
            return lngInUse;
        }

        /// <summary>
        /// Deletes every row with this Kod without calling InUse or the lock check, then writes a
        /// Delete audit record using the ID held in memory; the returned result is the audit
        /// save's.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            SqlCommand cmd = new SqlCommand("delete from Masraf" +
                                            " where Kod=@Kod", scn, trn);
            cmd.Parameters.AddWithValue("@Kod", m_strKod.ToString());

            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (SqlException sqle)
            {
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", sqle);
            }

            cmd.Dispose();

            string ObjTipi = "Masraf";
            if (m_blnMerkez)
                ObjTipi += "Merkezi";

            NesneKayit nkyt = new NesneKayit("Masraf", ObjTipi, m_lngID);
            nkyt.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            nkyt.KayitZamani = System.DateTime.Now;

            return nkyt.Save(scn, trn);
        }
        #endregion
    }

    /// <summary>
    /// A list of Masraf filled from the table, with lookup by Kod.
    /// </summary>
    public class MasrafList : List<Masraf>
    {
        public void Init()
        {
            Clear();
        }

        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            // Clears the list first; SqlWhere and SqlOrder are raw SQL, and an empty string leaves
            // out its clause.
            Init();

            string sql = "select * from Masraf";

            if (SqlWhere != "")
                sql = sql + " where " + SqlWhere;

            if (SqlOrder != "")
                sql = sql + " order by " + SqlOrder;

            sql = sql + ";";

            DataTable dt = new DataTable();

            SqlDataAdapter da = new SqlDataAdapter(sql, scn);
            da.SelectCommand.Transaction = trn;

            try
            {
                da.Fill(dt);
            }
            catch (SqlException sqle)
            {
                dt.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", sqle);
            }

            da.Dispose();

            string strReturn = dt.Rows.Count.ToString();

            foreach (DataRow dr in dt.Rows)
            {
                // ID and Kod are cast without a NULL check, so both columns must be non-NULL
                // bigint and string values.
                Masraf obj = new Masraf((long)dr["ID"], (string)dr["Kod"]);

                if (dr["Isim"] != System.DBNull.Value)
                    obj.Isim = (string)dr["Isim"];

                if (dr["Merkez"] != System.DBNull.Value)
                    obj.Merkez = (bool)dr["Merkez"];

                if (dr["MHK"] != System.DBNull.Value)
                    obj.MHK = (string)dr["MHK"];

                if (dr["Fonksiyon"] != System.DBNull.Value)
                    obj.Fonksiyon = (Masraf.IsletmeFonksiyonu)dr["Fonksiyon"];

                Add(obj);

            }

            dt.Dispose();

            return new ResultInfo(true, strReturn, null);
        }

        /// <summary>
        /// Linear search with ordinal, case-sensitive string comparison; returns the first match's
        /// position or -1.
        /// </summary>
        public int IndexOf(string Kod)
        {
            bool blnFound;

            foreach (Masraf o in this)
            {
                blnFound = true;
                if (o.Kod != Kod)
                    blnFound = false;
                if (blnFound)
                    return base.IndexOf(o);
            }
            return -1;
        }

        /// <summary>
        /// Returns null instead of throwing when no element has the given Kod.
        /// </summary>
        public virtual Masraf this[string Kod]
        {
            get
            {
                int i = IndexOf(Kod);

                if (i < 0)
                    return null;

                return base[i];
            }
        }
    }

    #endregion
}
