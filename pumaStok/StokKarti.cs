/*
 * Holds one row of the StokKarti table in memory, together with its unit, barcode and criteria
 * lists. It can read that row from the database, write it back and delete it. Every constructor
 * calls Init first. The constructor that takes a Kod then calls Load, which reads the row and then
 * refreshes group codes, units, barcodes and criteria in that order. Save and Delete find the row
 * by Kod, clear NesneVergiIstisna rows for the ID and record the action through NesneKayit.
 * InMovement and InUse check other tables for rows with this StokID. All database work runs on the
 * connection and transaction the caller passes in.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
	/// <summary>
	/// Stok_Olay bölümünde stok seçildiğinde stok bilgilerini taşıyan obje.
	/// </summary>
	public class StokKarti
	{
		/// <summary>
		/// Zero means the card has no stored ID yet. Load reads it from the ID column, and Save
		/// takes it from the existing row or from the new identity value.
		/// </summary>
		private long m_lngID;
		/// <summary>
		/// Zero means no group. LoadGroups skips its lookups when this or the subgroup ID is zero
		/// or less.
		/// </summary>
		private long m_lngStokGurupID;
		private long m_lngStokAltGurupID;
		private string m_strKod;
		private StokTipi m_objTip;
		private string m_strIsim;
		private string m_strBirim;
		/// <summary>
		/// A nonzero rate makes Save delete this card's NesneVergiIstisna rows. A zero rate leaves
		/// them in place.
		/// </summary>
		private double m_dblKDVYuzde;
		private bool m_blnKDVDahil;
		private bool m_blnStokAlis;
		private bool m_blnStokSatis;
		private bool m_blnStokRapor;
		private bool m_blnStokSevk;
		private bool m_blnStokSevkAktif;
		private bool m_blnStokSevkIade;
		private bool m_blnIstatistik;
		private string m_strOzelKod1;
		private string m_strOzelKod2;
		private string m_strOzelKod3;
		private string m_strOzelKod4;
		private string m_strOzelKod5;
		private string m_strPOSIsim;
		private int m_intPOSDepartman;
		private string m_strPOSDepartmanIsim;
		private long m_lngPOSPLU;
		private string m_strMHKAlis;
		private string m_strMHKSatis;
		private string m_strMHKSatisIade;
		private string m_strMHKAlisIade;
		private long m_lngMaliyetGurupID;

		/// <summary>
		/// Init clears it and the property reads and writes it, but neither Load nor Save copies it
		/// to or from a column.
		/// </summary>
		private string m_strIslemGurubu;

		/// <summary>
		/// These codes are not columns in StokKarti. LoadGroups or SetGroups fills them from
		/// StokGurupTanim data.
		/// </summary>
		private string m_strGurupKodu;
		private string m_strAltGurupKodu;
		/// <summary>
		/// These lists are created once and are never reassigned, only cleared. The objects
		/// returned by Birimler, Barkodlar and Kriterler therefore stay the same for the card's
		/// whole life.
		/// </summary>
		private StokBirimList m_objBirimler = new StokBirimList();
		private StokBarkodList m_objBarkodlar = new StokBarkodList();
		private StokKriterList m_objKriterler = new StokKriterList();

		/// <summary>
		/// Read-only from outside. Only the constructors, Load and Save change it.
		/// </summary>
		public long ID
		{ get { return m_lngID; }}

		public long StokGurupID
		{
			get { return m_lngStokGurupID; }
			set
			{ m_lngStokGurupID = value; }
		}

		public long StokAltGurupID
		{
			get { return m_lngStokAltGurupID; }
			set
			{ m_lngStokAltGurupID = value; }
		}

		/// <summary>
		/// Load stores the column text as it was read, so the getter trims when it returns the
		/// value.
		/// </summary>
		public string Kod
		{ get { return m_strKod.Trim(); }}

		public StokTipi Tip
		{
			get { return m_objTip; }
			set { m_objTip = value; }
		}

		/// <summary>
		/// Both getter and setter trim, because text copied by Load is not trimmed when it is
		/// stored.
		/// </summary>
		public string Isim
		{
			get { return m_strIsim.Trim(); }
			set { m_strIsim = value.Trim(); }
		}

		public string Birim
		{
			get { return m_strBirim.Trim(); }
			set { m_strBirim = value.Trim(); }
		}

		public double KDVYuzde
		{
			get { return m_dblKDVYuzde; }
			set { m_dblKDVYuzde = value; }
		}

		public bool KDVDahil
		{
			get { return m_blnKDVDahil; }
			set { m_blnKDVDahil = value; }
		}

		public bool StokAlis
		{
			get { return m_blnStokAlis; }
			set { m_blnStokAlis = value; }
		}

		public bool StokSatis
		{
			get { return m_blnStokSatis; }
			set { m_blnStokSatis = value; }
		}

		public bool StokRapor
		{
			get { return m_blnStokRapor; }
			set { m_blnStokRapor = value; }
		}

		public bool StokSevk
		{
			get { return m_blnStokSevk; }
			set { m_blnStokSevk = value; }
		}

		public bool StokSevkAktif
		{
			get { return m_blnStokSevkAktif; }
			set { m_blnStokSevkAktif = value; }
		}
		
		public bool StokSevkIade
		{
			get { return m_blnStokSevkIade; }
			set { m_blnStokSevkIade = value; }
		}
		
		public bool Istatistik
		{
			get { return m_blnIstatistik; }
			set { m_blnIstatistik = value; }
		}

		public string OzelKod1
		{
			get { return m_strOzelKod1.Trim(); }
			set { m_strOzelKod1 = value.Trim(); }
		}

		public string OzelKod2
		{
			get { return m_strOzelKod2.Trim(); }
			set { m_strOzelKod2 = value.Trim(); }
		}

		public string OzelKod3
		{
			get { return m_strOzelKod3.Trim(); }
			set { m_strOzelKod3 = value.Trim(); }
		}

		public string OzelKod4
		{
			get { return m_strOzelKod4.Trim(); }
			set { m_strOzelKod4 = value.Trim(); }
		}

		public string OzelKod5
		{
			get { return m_strOzelKod5.Trim(); }
			set { m_strOzelKod5 = value.Trim(); }
		}

		public string POSIsim
		{
			get { return m_strPOSIsim.Trim(); }
			set { m_strPOSIsim = value.Trim(); }
		}

		public int POSDepartman
		{
			get { return m_intPOSDepartman; }
			set { m_intPOSDepartman = value; }
		}

		/// <summary>
		/// Unlike most string properties here, this value is returned and stored without trimming.
		/// </summary>
		public string POSDepartmanIsim
		{
			get { return m_strPOSDepartmanIsim; }
			set { m_strPOSDepartmanIsim = value; }
		}

		public long POSPLU
		{
			get { return m_lngPOSPLU; }
			set { m_lngPOSPLU = value; }
		}

		public string MHKAlis
		{
			get { return m_strMHKAlis.Trim(); }
			set { m_strMHKAlis = value.Trim(); }
		}

		public string MHKSatis
		{
			get { return m_strMHKSatis.Trim(); }
			set { m_strMHKSatis = value.Trim(); }
		}

		public string MHKSatisIade
		{
			get { return m_strMHKSatisIade.Trim(); }
			set { m_strMHKSatisIade = value.Trim(); }
		}

		public string MHKAlisIade
		{
			get { return m_strMHKAlisIade.Trim(); }
			set { m_strMHKAlisIade = value; }
		}

		public long MaliyetGurupID
		{
			get { return m_lngMaliyetGurupID; }
			set { m_lngMaliyetGurupID = value; }
		}

		public string IslemGurubu
		{
			get { return m_strIslemGurubu.Trim(); }
			set { m_strIslemGurubu = value.Trim(); }
		}

		public string GurupKodu
		{
			get { return m_strGurupKodu.Trim(); }
			set { m_strGurupKodu = value.Trim(); }
		}

		public string AltGurupKodu
		{
			get { return m_strAltGurupKodu.Trim(); }
			set { m_strAltGurupKodu = value.Trim(); }
		}

		/// <summary>
		/// Returns the live list, so a caller who adds or removes items changes this card's units
		/// directly.
		/// </summary>
		public StokBirimList Birimler
		{ get { return m_objBirimler; }}

		public StokBarkodList Barkodlar
		{ get { return m_objBarkodlar; }}

		public StokKriterList Kriterler
		{ get { return m_objKriterler; }}

		/// <summary>
		/// Gives every field a non-null default: zeros, empty strings, Tip set to Stok, and empty
		/// lists. The string getters call Trim, which would throw on null, so the empty strings are
		/// needed.
		/// </summary>
		private void Init()
		{
			m_lngID = 0;
			m_lngStokGurupID = 0;
			m_lngStokAltGurupID = 0;
			m_strKod = "";
			m_objTip = StokTipi.Stok;
			m_strIsim = "";
			m_strBirim = "";
			m_dblKDVYuzde = 0;
			m_blnKDVDahil = false;
			m_blnStokAlis = false;
			m_blnStokSatis = false;
			m_blnStokRapor = false;
			m_blnStokSevk = false;
			m_blnStokSevkAktif = false;
			m_blnStokSevkIade = false;
			m_blnIstatistik = false;
			m_strOzelKod1 = "";
			m_strOzelKod2 = "";
			m_strOzelKod3 = "";
			m_strOzelKod4 = "";
			m_strOzelKod5 = "";
			m_strPOSIsim = "";
			m_intPOSDepartman = 0;
			m_strPOSDepartmanIsim = "";
			m_lngPOSPLU = 0;
			m_strMHKAlis = "";
			m_strMHKSatis = "";
			m_strMHKSatisIade="";
			m_strMHKAlisIade="";
			m_lngMaliyetGurupID = 0;
			m_strIslemGurubu = "";
			m_strGurupKodu = "";
			m_strAltGurupKodu = "";
			m_objBirimler.Clear();
			m_objBarkodlar.Clear();
			m_objKriterler.Clear();
		}

		/// <summary>
		/// Boş bir StokKarti nesnesi yaratır.
		/// </summary>
		public StokKarti()
		{ Init(); }

		/// <summary>
		/// Verilen ID ve kod ile bir StokKarti nesnesi yaratır.
		/// </summary>
		/// <param name="ID">Stokun ID numarası</param>
		/// <param name="Kod">Stok kodu</param>
		public StokKarti(long ID, string Kod)
		{
			// Init runs first so the fields not given here still get their defaults.
			Init();
			m_lngID = ID;
			// Trim is called on Kod directly, so a null Kod throws here.
			m_strKod = Kod.Trim();
		}


		/// <summary>
		/// Veritabanından stok bilgileri yükler.
		/// </summary>
		/// <param name="scn">Sql Connection.</param>
		/// <param name="trn">Sql Transaction.</param>
		/// <param name="Kod">Stok kodu.</param>
		public StokKarti(SqlConnection scn, SqlTransaction trn, string Kod)
		{
			Init();
			// Kod must be set before Load, because a row that is not found leaves the card with
			// only this Kod and the Init defaults.
			m_strKod = Kod.Trim();
			// Single quotes are doubled so Kod can sit inside a quoted SQL literal; for example
			// A'B becomes 'A''B'. The ResultInfo returned by Load is not kept.
			this.Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''") + "'");
		}


		/// <summary>
		/// Veritabanından stok bilgilerini yükler.
		/// </summary>
		/// <param name="scn">Sql Connection.</param>
		/// <param name="trn">Sql Transaction.</param>
		/// <param name="SqlWhere">Load methodunda kullanılan Sql sorgusundaki Where ifadesi.</param>
		/// <returns>İşlem sonucu.</returns>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{
			string strResult = "";
			string strSQL;
			strSQL = "select * from StokKarti";
			// An empty SqlWhere selects the whole table. Only the first row returned is used
			// either way.
			if (SqlWhere != "") strSQL = strSQL + " where " + SqlWhere;
			strSQL += ";";

			SqlCommand cmdQuery = new SqlCommand(strSQL, scn, trn);
			SqlDataReader drQuery;
			try
			{
				// Only a SqlException is caught and turned into a failed result; other exceptions
				// leave the method.
				drQuery = cmdQuery.ExecuteReader();
			}
			catch (SqlException ex)
			{
				cmdQuery.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			// Only the first row is read. A DBNull column leaves its field unchanged: the Init
			// default, or the earlier value if Load runs again on the same object. The casts unbox
			// directly, so each column's type must match exactly (for example bigint for long, int
			// for POSDepartman, float for double, bit for bool), or an InvalidCastException is
			// thrown.
			if (drQuery.Read())
			{
				strResult = "Data.Found";
				if (drQuery["ID"] != System.DBNull.Value) m_lngID = (long) drQuery["ID"];
				if (drQuery["StokGurupID"] != System.DBNull.Value) m_lngStokGurupID = (long) drQuery["StokGurupID"];
				if (drQuery["StokAltGurupID"] != System.DBNull.Value) m_lngStokAltGurupID = (long) drQuery["StokAltGurupID"];
				if (drQuery["Kod"] != System.DBNull.Value) m_strKod = drQuery["Kod"].ToString();
				// Unboxing into StokTipi needs the column's boxed value to have the enum's
				// underlying integer type.
				if (drQuery["Tip"] != System.DBNull.Value) m_objTip = (StokTipi) drQuery["Tip"];
				if (drQuery["Isim"] != System.DBNull.Value) m_strIsim = drQuery["Isim"].ToString();
				if (drQuery["Birim"] != System.DBNull.Value) m_strBirim = drQuery["Birim"].ToString();
				if (drQuery["KDVYuzde"] != System.DBNull.Value) m_dblKDVYuzde = (double) drQuery["KDVYuzde"];
				if (drQuery["KDVDahil"] != System.DBNull.Value) m_blnKDVDahil = (bool) drQuery["KDVDahil"];
				if (drQuery["StokAlis"] != System.DBNull.Value) m_blnStokAlis = (bool) drQuery["StokAlis"];
				if (drQuery["StokSatis"] != System.DBNull.Value) m_blnStokSatis = (bool) drQuery["StokSatis"];
				if (drQuery["StokRapor"] != System.DBNull.Value) m_blnStokRapor = (bool) drQuery["StokRapor"];
				if (drQuery["StokSevk"] != System.DBNull.Value) m_blnStokSevk = (bool) drQuery["StokSevk"];
				if (drQuery["StokSevkAktif"] != System.DBNull.Value) m_blnStokSevkAktif = (bool) drQuery["StokSevkAktif"];
				if (drQuery["StokSevkIade"] != System.DBNull.Value) m_blnStokSevkIade = (bool) drQuery["StokSevkIade"];
				if (drQuery["Istatistik"] != System.DBNull.Value) m_blnIstatistik = (bool) drQuery["Istatistik"];
				if (drQuery["OzelKod1"] != System.DBNull.Value) m_strOzelKod1 = drQuery["OzelKod1"].ToString();
				if (drQuery["OzelKod2"] != System.DBNull.Value) m_strOzelKod2 = drQuery["OzelKod2"].ToString();
				if (drQuery["OzelKod3"] != System.DBNull.Value) m_strOzelKod3 = drQuery["OzelKod3"].ToString();
				if (drQuery["OzelKod4"] != System.DBNull.Value) m_strOzelKod4 = drQuery["OzelKod4"].ToString();
				if (drQuery["OzelKod5"] != System.DBNull.Value) m_strOzelKod5 = drQuery["OzelKod5"].ToString();
				if (drQuery["POSIsim"] != System.DBNull.Value) m_strPOSIsim = drQuery["POSIsim"].ToString();
				if (drQuery["POSDepartman"] != System.DBNull.Value) m_intPOSDepartman = (int) drQuery["POSDepartman"];
				if (drQuery["POSDepartmanIsim"] != System.DBNull.Value) m_strPOSDepartmanIsim = drQuery["POSDepartmanIsim"].ToString();
				if (drQuery["POSPLU"] != System.DBNull.Value) m_lngPOSPLU = (long) drQuery["POSPLU"];
				if (drQuery["MHKAlis"] != System.DBNull.Value) m_strMHKAlis = drQuery["MHKAlis"].ToString();
				if (drQuery["MHKSatis"] != System.DBNull.Value) m_strMHKSatis = drQuery["MHKSatis"].ToString();
				if (drQuery["MHKSatisIade"] != System.DBNull.Value) m_strMHKSatisIade = drQuery["MHKSatisIade"].ToString();
				if (drQuery["MHKAlisIade"] != System.DBNull.Value) m_strMHKAlisIade = drQuery["MHKAlisIade"].ToString();
				if (drQuery["MaliyetGurupID"] != System.DBNull.Value) m_lngMaliyetGurupID = (long) drQuery["MaliyetGurupID"];
			}
			else
				strResult = "Data.NotFound";
			// The reader is closed before the Load calls below run their own commands. Without
			// multiple active result sets, a SqlConnection allows only one open reader at a time.
			drQuery.Close();
			drQuery.Dispose();
			// LoadGroups needs the group IDs just read, and LoadUnits needs m_lngID and
			// m_strBirim. These steps also run when no row was found.
			this.LoadGroups(scn, trn);
			this.LoadUnits(scn, trn);
			this.LoadBarcodes(scn, trn);
			this.LoadCriterias(scn, trn);
			// Found and not found both return success; callers tell them apart by the message
			// text, Data.Found or Data.NotFound.
			return new ResultInfo(true, strResult, null);
		}

		/// <summary>
		/// Değişen bilgileri database e yazar.
		/// </summary>
		/// <param name="scn">Sql Connection.</param>
		/// <param name="trn">Sql Transaction.</param>
		/// <returns>İşlem sonucu bilgileri.</returns>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
		{
			// Starts as Insert and becomes Update once a row with this Kod is found. The value
			// chosen is the action passed to NesneKayit.
			NesneKayit.KayitIslemTipi Islem = NesneKayit.KayitIslemTipi.Insert;
			string strAction = "";
			bool blnUpdate = false;
			string strSQL = "";
			// The lookup uses Kod, so a card whose Kod matches no row is inserted as a new row
			// even if m_lngID is nonzero.
			strSQL = "select * from StokKarti where Kod=@Kod";
			
			SqlDataAdapter daUpdate = new SqlDataAdapter(strSQL, scn);
			daUpdate.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod);
			// The builder derives the insert and update commands from this select. To build the
			// update command, the selected table must have a primary key or unique column.
			SqlCommandBuilder cbUpdate = new SqlCommandBuilder(daUpdate);
			// A command on a connection with an open transaction must carry that transaction. The
			// built insert and update commands are given it separately below.
			daUpdate.SelectCommand.Transaction = trn;
			DataTable dtbl = new DataTable();
			try
			{
				daUpdate.Fill(dtbl);
			}
			catch (SqlException ex)
			{
				dtbl.Dispose();
				cbUpdate.Dispose();
				daUpdate.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			DataRow drow;
			if (dtbl.Rows.Count <= 0)
			{
				strAction = "DB.SqlInsert";
				daUpdate.InsertCommand = cbUpdate.GetInsertCommand ();
				daUpdate.InsertCommand.Transaction = trn;
				drow = dtbl.NewRow();
			}
			else
			{
				Islem = NesneKayit.KayitIslemTipi.Update;
				strAction = "DB.SqlUpdate";
				blnUpdate = true;
				daUpdate.UpdateCommand = cbUpdate.GetUpdateCommand ();
				daUpdate.UpdateCommand.Transaction = trn;
				drow = dtbl.Rows[0];
				// An unsaved card whose Kod already exists takes the stored ID. That makes the ID
				// nonzero, so the identity lookup below is skipped.
				if (m_lngID == 0) m_lngID = (long) drow["ID"];
			}

			drow["ID"] = m_lngID;
			drow["StokGurupID"] = m_lngStokGurupID;
			drow["StokAltGurupID"] = m_lngStokAltGurupID;
			drow["Kod"] = m_strKod;
			drow["Tip"] = m_objTip;
			drow["Isim"] = m_strIsim;
			drow["Birim"] = m_strBirim;
			drow["KDVYuzde"] = m_dblKDVYuzde;
			drow["KDVDahil"] = m_blnKDVDahil;
			drow["StokAlis"] = m_blnStokAlis;
			drow["StokSatis"] = m_blnStokSatis;
			drow["StokRapor"] = m_blnStokRapor;
			drow["StokSevk"] = m_blnStokSevk;
			drow["StokSevkAktif"] = m_blnStokSevkAktif;
			drow["StokSevkIade"] = m_blnStokSevkIade;
			drow["Istatistik"] = m_blnIstatistik;
			drow["OzelKod1"] = m_strOzelKod1;
			drow["OzelKod2"] = m_strOzelKod2;
			drow["OzelKod3"] = m_strOzelKod3;
			drow["OzelKod4"] = m_strOzelKod4;
			drow["OzelKod5"] = m_strOzelKod5;
			drow["POSIsim"] = m_strPOSIsim;
			drow["POSDepartman"] = m_intPOSDepartman;
			drow["POSDepartmanIsim"] = m_strPOSDepartmanIsim;
			drow["POSPLU"] = m_lngPOSPLU;
			drow["MHKAlis"] = m_strMHKAlis;
			drow["MHKSatis"] = m_strMHKSatis;
			drow["MHKSatisIade"] = m_strMHKSatisIade;
			drow["MHKAlisIade"] = m_strMHKAlisIade;
			drow["MaliyetGurupID"] = m_lngMaliyetGurupID;

			// A new row must be added to the table so Update sees it as Added. An existing row is
			// already in the table and is marked Modified by the assignments above.
			if (!blnUpdate) dtbl.Rows.Add(drow);

			try
			{
				// Update sends the single insert or update statement. AcceptChanges then marks the
				// rows as unchanged.
				daUpdate.Update(dtbl);
				dtbl.AcceptChanges();
			}
			catch (SqlException ex)
			{
				dtbl.Dispose();
				cbUpdate.Dispose();
				daUpdate.Dispose();
				return new ResultInfo(false, strAction, ex);
			}

			dtbl.Dispose();
			cbUpdate.Dispose();
			daUpdate.Dispose();

			object NewIdentity = null;

			// Runs only after an insert made without a known ID. @@IDENTITY gives the last
			// identity value made in this session, and Convert.ToInt64 turns the returned numeric
			// (for example 57) into 57.
			if (m_lngID == 0)
			{
				SqlCommand cmdQuery = new SqlCommand("select @@IDENTITY", scn, trn);
				try
				{
					NewIdentity = cmdQuery.ExecuteScalar();
				}
				catch (SqlException ex)
				{
					cmdQuery.Dispose();
					return new ResultInfo(false, "0 ID", ex);
				}
			}
			if (NewIdentity != null && NewIdentity != System.DBNull.Value) m_lngID = Convert.ToInt64(NewIdentity);
			// If the ID is still zero, Save reports failure with "0 ID" even though the row was
			// written inside the caller's transaction.
			if (m_lngID == 0) return new ResultInfo(false, "0 ID", null);

			// With a nonzero KDVYuzde, exemption rows for this ID are removed. A failure there
			// stops Save before the NesneKayit entry is made.
			if (m_dblKDVYuzde != 0)
			{
				ResultInfo rsInfo = VergiIstisnaSil(scn, trn);
				if (!rsInfo.Success) return rsInfo;
			}

			// The change is recorded under "Stok" with the Tip name and ID, and NesneKayit's
			// result becomes Save's result.
			NesneKayit nkay = new NesneKayit("Stok", m_objTip.ToString(), m_lngID);
			nkay.KayitIslem = Islem;
			nkay.KayitZamani = DateTime.Now;
			return nkay.Save(scn, trn);
		}


		/// <summary>
		/// Bu stokun, hareket tablolarında kullanılıp kullanılmadığına  bakar
		/// </summary>
		/// <param name="scn">Transection için açılmış conntection</param>
		/// <param name="trn">Stok Kayıtının gerçekleştirileceği transection</param>
		public long InMovement(SqlConnection scn, SqlTransaction trn)
		{
			// Returns 0 when no rows were found and -1 when any exception occurred. It returns 1
			// as soon as one table has a row, checking NesneIslem, StokHareket and EvrakKalem in
			// that order. Because it returns on the first hit, the sum never goes above 1.
			long ReturnVal=0;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandType = CommandType.Text;
			cmd.Connection = scn;
			cmd.Transaction = trn;
			try
			{
				//Nesne Islem
				cmd.CommandText = "if exists (select top 1 * from NesneIslem where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				// The "if exists … select 1 else select 0" batch always returns one scalar, 1 or
				// 0, which is added to the total.
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok Hareket
				cmd.CommandText = "if exists (select top 1 * from StokHareket where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Evrak Kalem
				cmd.CommandText = "if exists (select top 1 * from EvrakKalem where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
			}
			catch
			{
				// Any exception, not only a SqlException, ends here. -1 keeps a failed check apart
				// from 0.
				cmd.Dispose();
				return -1;
			}
			cmd.Dispose();
			return ReturnVal;
		}


		/// <summary>
		/// Bu stokun, tüm tablolarda kullanılıp kullanılmadığına  bakar
		/// </summary>
		/// <param name="scn">Transection için açılmış conntection</param>
		/// <param name="trn">Stok Kayıtının gerçekleştirileceği transection</param>
		public long InUse(SqlConnection scn, SqlTransaction trn)
		{
			// Uses the same pattern as InMovement over ten tables: Recete, ReceteDetay, StokFiyat,
			// StokIslemPlan, MagazaStok, StokDurum, the three InMovement tables, HavuzStok and
			// StokIslem. It returns 1 on the first table with a row, 0 if none has one, and -1 on
			// any exception.
			long ReturnVal=0;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandType = CommandType.Text;
			cmd.Connection = scn;
			cmd.Transaction = trn;
			try
			{
				//Recete
				cmd.CommandText = "if exists (select top 1 * from Recete where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Recete Detay
				cmd.CommandText = "if exists (select top 1 * from ReceteDetay where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok Fiyat
				cmd.CommandText = "if exists (select top 1 * from StokFiyat where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok İşlem Plan
				cmd.CommandText = "if exists (select top 1 * from StokIslemPlan where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Mağaza Stok
				cmd.CommandText = "if exists (select top 1 * from MagazaStok where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok Durum
				cmd.CommandText = "if exists (select top 1 * from StokDurum where (ToplamGiris!=0 or ToplamCikis!=0) and StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				// A StokDurum row counts as use only when ToplamGiris or ToplamCikis is nonzero.
				// Rows with both totals at zero are ignored.
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Nesne Islem
				cmd.CommandText = "if exists (select top 1 * from NesneIslem where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok Hareket
				cmd.CommandText = "if exists (select top 1 * from StokHareket where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Evrak Kalem
				cmd.CommandText = "if exists (select top 1 * from EvrakKalem where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//HavuzStok
				cmd.CommandText = "if exists (select top 1 * from HavuzStok where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
				if (ReturnVal>0)
				{
					cmd.Dispose();
					return ReturnVal;
				}

				//Stok İşlem
				cmd.CommandText = "if exists (select top 1 * from StokIslem where StokID=" + m_lngID.ToString() + ") select 1 else select 0;";
				ReturnVal += Convert.ToInt64(cmd.ExecuteScalar());
			}
			catch
			{
				cmd.Dispose();
				return -1;
			}
			cmd.Dispose();
			return ReturnVal;
		}


		/// <summary>
		/// Bu bilgilerin veritabanındaki kaydını siler.
		/// </summary>
		/// <param name="scn">Sql Connection.</param>
		/// <param name="trn">Sql Transaction.</param>
		/// <returns>İşlem sonucu bilgileri.</returns>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
		{
			// Deletes by Kod. If no row matches, no exception is raised and the method goes on.
			SqlCommand cmdQuery = new SqlCommand("delete from StokKarti where Kod=@Kod", scn, trn);
			cmdQuery.Parameters.AddWithValue("@Kod", m_strKod);
			try
			{
				cmdQuery.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				cmdQuery.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", ex);
			}
			cmdQuery.Dispose();

			// Unlike Save, this clears exemption rows whatever the KDV rate, using m_lngID rather
			// than Kod.
			ResultInfo rsInfo = VergiIstisnaSil(scn, trn);

			if (!rsInfo.Success) return rsInfo;

			// The deletion is recorded under the same "Stok" and Tip name pair that Save uses.
			NesneKayit nkay = new NesneKayit("Stok", m_objTip.ToString(), m_lngID);
			nkay.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
			nkay.KayitZamani = DateTime.Now;
			return nkay.Save(scn,trn);
		}


		/// <summary>
		/// Muafiyet ve İstisnalara ait bilgileri siler.
		/// </summary>
		/// <param name="scn">Sql Connection.</param>
		/// <param name="trn">Sql Transaction.</param>
		/// <returns>İşlem sonucu bilgileri.</returns>
		public ResultInfo VergiIstisnaSil(SqlConnection scn, SqlTransaction trn)
		{
			// Starts as success. Only a SqlException from the delete turns it into a failure named
			// NesneVergiIstisna; other exceptions leave the method.
			ResultInfo rsInfo = new ResultInfo(true, "", null);
			// Removes the rows whose NesneTip is 'StokKarti' and whose NesneID is this card's ID.
			SqlCommand cmdQuery = new SqlCommand("delete from NesneVergiIstisna where NesneTip='StokKarti' and NesneID=" + m_lngID.ToString(), scn, trn);
			try
			{
				cmdQuery.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				rsInfo = new ResultInfo(false, "NesneVergiIstisna", ex);
			}
			cmdQuery.Dispose();
			return rsInfo;
		}

		/// <summary>
		/// Both arguments null clears both groups and returns true. A null group with a non-null
		/// subgroup, or a group ID of zero or less, returns false with nothing changed. Otherwise
		/// the group is set and the subgroup cleared before the subgroup is checked. For example,
		/// group 5 with subgroup 9 whose GurupID is 5 sets both; if GurupID were 4, the method
		/// returns false but keeps group 5 with no subgroup.
		/// </summary>
		public bool SetGroups(StokGurupTanim gurup, StokGurupTanim altgurup)
		{
			if (gurup == null)
			{
				if (altgurup == null) 
				{
					m_lngStokGurupID = 0;
					m_lngStokAltGurupID = 0;
					m_strGurupKodu = "";
					m_strAltGurupKodu = "";
					return true;
				}
				else return false;
			}
			if (gurup.ID <= 0) return false;
			m_lngStokGurupID = gurup.ID;
			m_strGurupKodu = gurup.Kod;

			m_lngStokAltGurupID = 0;
			m_strAltGurupKodu = "";
			if (altgurup != null) 
			{
				if (altgurup.ID <= 0) return false;
				if (altgurup.GurupID != gurup.ID) return false;

				m_lngStokAltGurupID = altgurup.ID;
				m_strAltGurupKodu = altgurup.Kod;
			}
			return true;
		}

		/// <summary>
		/// Clears both codes first, so a failed lookup leaves them empty. The main group is matched
		/// with GurupID=0, and the subgroup with GurupID equal to the main group's ID. If the main
		/// group is not found, the subgroup is not looked up.
		/// </summary>
		public void LoadGroups(SqlConnection scn, SqlTransaction trn)
		{
			m_strGurupKodu = "";
			m_strAltGurupKodu = "";
			if (m_lngStokGurupID <= 0) return;

			StokGurupTanim objGurup = new StokGurupTanim();
			objGurup.Load(scn, trn, "GurupID=0 and ID=" + m_lngStokGurupID.ToString());

			// An ID above zero after Load is taken to mean the group row was found.
			if (objGurup.ID > 0) m_strGurupKodu = objGurup.Kod;
			else return;

			if (m_lngStokAltGurupID <= 0) return;

			objGurup = new StokGurupTanim();
			objGurup.Load(scn, trn, "GurupID=" + m_lngStokGurupID.ToString() + " and ID=" + m_lngStokAltGurupID.ToString());

			if (objGurup.ID > 0) m_strAltGurupKodu = objGurup.Kod;
		}

		/// <summary>
		/// Loads the stored units for this ID, then puts a base unit made from m_strBirim at index
		/// 0 with Carpan 1, Bolen 1 and Degisken false. After this call the list always starts with
		/// that in-memory base unit.
		/// </summary>
		public void LoadUnits(SqlConnection scn, SqlTransaction trn)
		{
			m_objBirimler.Clear();
			m_objBirimler.Load(scn, trn, "StokID=" + m_lngID.ToString(), "");
			StokBirim objBirim = new StokBirim(m_lngID, m_strBirim);
			objBirim.Carpan = 1;
			objBirim.Bolen = 1;
			objBirim.Degisken = false;
			m_objBirimler.Insert(0, objBirim);
		}

		/// <summary>
		/// Replaces the contents with only those given units whose StokID equals this card's ID;
		/// for an unsaved card with ID 0, only units with StokID 0 are kept. Unlike LoadUnits, no
		/// base unit is added.
		/// </summary>
		public void SetUnits(StokBirimList Birimler)
		{
			m_objBirimler.Clear();
			foreach (StokBirim objBirim in Birimler)
			{
				if (objBirim.StokID == m_lngID) m_objBirimler.Add(objBirim);
			}
		}

		/// <summary>
		/// Clears the list first, so the barcodes afterwards are only those loaded for this ID.
		/// </summary>
		public void LoadBarcodes(SqlConnection scn, SqlTransaction trn)
		{
			m_objBarkodlar.Clear();
			m_objBarkodlar.Load(scn, trn, "StokID=" + m_lngID.ToString(), "StokBirim,Barkod");
		}

		/// <summary>
		/// Keeps only the barcodes whose StokID matches this card's ID and drops the rest.
		/// </summary>
		public void SetBarcodes(StokBarkodList Barkodlar)
		{
			m_objBarkodlar.Clear();
			foreach (StokBarkod objBarkod in Barkodlar)
			{
				if (objBarkod.StokID == m_lngID) m_objBarkodlar.Add(objBarkod);
			}
		}

		/// <summary>
		/// Like LoadBarcodes, this clears the list first and then loads the criteria rows for this
		/// StokID.
		/// </summary>
		public void LoadCriterias(SqlConnection scn, SqlTransaction trn)
		{
			m_objKriterler.Clear();
			m_objKriterler.Load(scn, trn, "StokID=" + m_lngID.ToString(), "KriterTip,GurupNo,KriterNo");
		}

		/// <summary>
		/// Keeps only the criteria whose StokID matches this card's ID and drops the rest.
		/// </summary>
		public void SetCriterias(StokKriterList Kriterler)
		{
			m_objKriterler.Clear();
			foreach (StokKriter objKriter in Kriterler)
			{
				if (objKriter.StokID == m_lngID) m_objKriterler.Add(objKriter);
			}
		}
	}
}
