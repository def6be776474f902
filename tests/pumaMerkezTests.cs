/*
 * Exercises the central database layer through real SQL connections: catalog setup, existence
 * checks, admin creation, backup and restore, then saving, loading, listing, changing and deleting
 * central records, daily exchange rates and archive entries. The assertions follow a convention
 * used throughout: a Save that updates an existing row reports "DB.SqlUpdate", a list Load reports
 * the number of rows read as text, a single Delete reports "1", and loading a missing record gives
 * "Data.NotFound" or an ID of 0. Values read back through TestDb.Scalar come back as object, so
 * each expected value is typed to match the column.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using priraTia;
using pumaMerkez;
using Xunit;

/// <summary>
/// Each test takes its own connection string from TestDb.NewServer and creates only the catalogs it
/// needs, naming them itself ("Merkez", "Firma", "Arsiv"), so no test relies on what another one
/// created.
/// </summary>
public class DatabaseTests
{
	/// <summary>
	/// Views that CreateViews must leave queryable in the company catalog; the setup test selects
	/// from each one, so a new view is only covered once its name is added here.
	/// </summary>
	private static readonly string[] s_Views = { "CariHareketView", "CariIrsFatView", "CariFatKalemView", "CariIrsKalemView", "StokHareketView", "CekSenetKartiView", "CekSenetHareketView", "PersonelHareketView", "AracKilometreView", "UretimReceteView", "StokSonDurumView", "CariSonDurumView", "HavuzIslemView", "HavuzStokView", "HavuzCariView" };

	[Fact]
	public void SetupCreatesServerCompanyViewsAndAdmin()
	{
		string strConStr = TestDb.NewServer();
		// Each step reports through ResultInfo.Success; CreateAdmin writes into the catalog
		// CreateDBServer has just made, and CreateViews runs on the "Firma" catalog CreateDB has
		// just made.
		Assert.True(Database.CreateDBServer(strConStr, "Merkez").Success);
		Assert.True(Database.CreateAdmin(strConStr, "Merkez").Success);
		Assert.True(Database.CreateDB(strConStr, "Firma").Success);
		Assert.True(Database.CreateViews(strConStr, "Firma").Success);
		Assert.True(Database.CreateDBArsiv(strConStr, "Arsiv").Success);

		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			MerkezKullanici admin = new MerkezKullanici(scn, null, "admin");
			Assert.True(admin.ID > 0);
			// The default admin password reads back as "puma" through MerkezKullanici, while the
			// raw TMK01560 column holds something else, so the password is stored transformed and
			// only the class turns it back.
			Assert.Equal("puma", admin.Sifre);
			Assert.NotEqual("puma", TestDb.Scalar(scn, "select TMK01560 from TMK00000 where TMK07692='admin'"));
		}
		using (SqlConnection scn = TestDb.Open(strConStr, "Firma"))
		{
			// The counts are compared with 0L because Scalar returns object and Assert.Equal then
			// compares boxed values with Equals, under which a boxed int zero does not equal a
			// boxed long zero.
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokKarti"));
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from MagazaStok"));
			// Filling a DataTable from each view carries no assertion: a view that is missing or
			// fails to run makes Fill throw, which fails the test.
			foreach (string strView in s_Views)
				new SqlDataAdapter("select * from " + strView, scn).Fill(new DataTable());
		}
		using (SqlConnection scn = TestDb.Open(strConStr, "Arsiv"))
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from TezgahHesapFisi"));
	}

	[Fact]
	public void IsDBExistsAnswersMissingPresentAndUnreachable()
	{
		string strConStr = TestDb.NewServer();
		// IsDBExists answers with three values: 0 when the server is reached but the catalog is
		// absent, 1 when it exists, and -1 when no server answers at the given Data Source.
		Assert.Equal(0, Database.IsDBExists(strConStr, "Firma"));
		Database.CreateDB(strConStr, "Firma");
		Assert.Equal(1, Database.IsDBExists(strConStr, "Firma"));
		// A connection string that already names the catalog still gets 1; the text is appended
		// directly, so strConStr is expected to end with a semicolon.
		Assert.Equal(1, Database.IsDBExists(strConStr + "Initial Catalog=Firma;", "Firma"));
		// The Data Source is a path under the temp folder that no test creates, so no server can
		// be reached there.
		Assert.Equal(-1, Database.IsDBExists("Data Source=" + Path.Combine(Path.GetTempPath(), "pumatest", "no-such-server") + ";", "Firma"));
	}

	[Fact]
	public void CreateDBRerunFailsAtCreateDatabase()
	{
		string strConStr = TestDb.NewServer();
		Assert.True(Database.CreateDB(strConStr, "Firma").Success);
		// Running CreateDB a second time for the same name comes back as a failed ResultInfo whose
		// Message contains "already exists", not as an exception.
		ResultInfo ri = Database.CreateDB(strConStr, "Firma");
		Assert.False(ri.Success);
		Assert.Contains("already exists", ri.Message);
	}

	[Fact]
	public void CreateAdminGivesTheSettingsPasswordAndKeepsAnExistingOne()
	{
		string strConStr = TestDb.NewServer();
		Database.CreateDBServer(strConStr, "Merkez");
		// AdminSifre in the application settings supplies the first admin password;
		// Settings.Default is shared by every test in the process, so the finally block puts back
		// "puma", which the setup test expects.
		pumaMerkez.Properties.Settings.Default["AdminSifre"] = "ilk";
		try { Database.CreateAdmin(strConStr, "Merkez"); }
		finally { pumaMerkez.Properties.Settings.Default["AdminSifre"] = "puma"; }
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			MerkezKullanici admin = new MerkezKullanici(scn, null, "admin");
			Assert.Equal("ilk", admin.Sifre);
			admin.Sifre = "yeni";
			Assert.True(admin.Save(scn, null).Success);
		}
		// A second CreateAdmin still succeeds but leaves the existing admin's password ("yeni") as
		// it was.
		Assert.True(Database.CreateAdmin(strConStr, "Merkez").Success);
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
			Assert.Equal("yeni", new MerkezKullanici(scn, null, "admin").Sifre);
	}

	[Fact]
	public void RestoreTakesBackWhatCameAfterTheBackup()
	{
		string strConStr = TestDb.NewServer();
		Database.CreateDBServer(strConStr, "Merkez");
		Database.CreateAdmin(strConStr, "Merkez");
		// The backup file gets a unique name under temp/pumatest so tests do not share a file.
		string strFile = Path.Combine(Path.GetTempPath(), "pumatest", Guid.NewGuid().ToString("N") + ".bak");
		Assert.True(Database.Backup(strConStr, "Merkez", strFile).Success);
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
			Assert.True(new MerkezKullanici(0, "ikinci").Save(scn, null).Success);
		Assert.True(Database.Restore(strConStr, "Merkez", strFile).Success);
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			Assert.True(new MerkezKullanici(scn, null, "admin").ID > 0);
			// After the restore the admin from before the backup is back and "ikinci" loads with
			// ID 0, the not-found value.
			Assert.Equal(0L, new MerkezKullanici(scn, null, "ikinci").ID);
		}
		// Restoring from a file that does not exist fails through ResultInfo.
		Assert.False(Database.Restore(strConStr, "Merkez", strFile + ".yok").Success);
	}
}

public class MerkezKullaniciTests
{
	[Fact]
	public void UserSavedLoadedListedChangedDeletedWithSecretsEncrypted()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// ID 0 marks a new user; the name is the lookup key used by the (connection,
			// transaction, name) constructor and by the list indexer.
			Assert.True(new MerkezKullanici(0, "ali") { Sifre = "gizli", PIN = "1234", Bilgi = "not", Isim = "Ali" }.Save(scn, null).Success);
			Assert.True(new MerkezKullanici(0, "veli") { Sifre = "v" }.Save(scn, null).Success);
			// Each of the three secret columns of ali's row is checked against all three plain
			// values, so none of Sifre, PIN or Bilgi may be stored as given.
			foreach (string strColumn in new[] { "TMK01560", "TMK00460", "TMK01537" })
				Assert.DoesNotContain(TestDb.Scalar(scn, "select " + strColumn + " from TMK00000 where TMK07692='ali'").ToString(), new[] { "gizli", "1234", "not" });
			MerkezKullanici ali = new MerkezKullanici(scn, null, "ali");
			Assert.True(ali.ID > 0);
			// Loading by name turns the stored values back into the plain ones.
			Assert.Equal(new[] { "gizli", "1234", "not", "Ali" }, new[] { ali.Sifre, ali.PIN, ali.Bilgi, ali.Isim });
			MerkezKullaniciList lst = new MerkezKullaniciList();
			// The third Load argument is a where clause and the fourth the order by column; the
			// Message is the number of rows read.
			Assert.Equal("2", lst.Load(scn, null, "", "TMK07692").Message);
			Assert.Equal("1234", lst["ali"].PIN);
			ali.Sifre = "yeni";
			// Saving a user that already has an ID updates its row and reports "DB.SqlUpdate".
			Assert.Equal("DB.SqlUpdate", ali.Save(scn, null).Message);
			Assert.Equal("yeni", new MerkezKullanici(scn, null, "ali").Sifre);
			// Delete reports "1", and the reload that follows finds only veli.
			Assert.Equal("1", ali.Delete(scn, null).Message);
			Assert.Equal("1", lst.Load(scn, null, "", "").Message);
		}
	}

	[Fact]
	public void UnknownUserLoadsAsNotFound()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// Load with a where clause that matches nothing returns "Data.NotFound"; the name
			// constructor does not throw and leaves ID at 0.
			Assert.Equal("Data.NotFound", new MerkezKullanici().Load(scn, null, "TMK07692='yok'").Message);
			Assert.Equal(0L, new MerkezKullanici(scn, null, "yok").ID);
		}
	}

	[Fact]
	public void PasswordDoesNotDecryptUnderAnotherUsersKey()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			new MerkezKullanici(0, "ali") { Sifre = "gizli" }.Save(scn, null);
			new MerkezKullanici(0, "veli") { Sifre = "v" }.Save(scn, null);
			// ali's encrypted password is copied into veli's row by SQL; loading veli must not
			// yield "gizli", so reading the value back depends on which user's row it sits in.
			TestDb.Scalar(scn, "update TMK00000 set TMK01560=(select TMK01560 from TMK00000 where TMK07692='ali') where TMK07692='veli'");
			Assert.NotEqual("gizli", new MerkezKullanici(scn, null, "veli").Sifre);
		}
	}
}

public class MerkezKayitTests
{
	[Fact]
	public void CentralRecordsSavedLoadedListedChangedDeleted()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// Two records of each kind are saved, keyed "A" and "B"; every later list count of "2"
			// counts these, and each block below then works on the "B" record.
			DateTime dtmGun = new DateTime(2024, 3, 15);
			foreach (string strKod in new[] { "A", "B" })
			{
				Assert.True(new MerkezParametre("Genel", strKod) { MetinDeger = "m" + strKod, SayisalDeger = 1.5 }.Save(scn, null).Success);
				// CevreselParametre is saved ten hours into dtmGun but is loaded and indexed below
				// with dtmGun itself, so its date key is matched by day rather than by exact time.
				Assert.True(new CevreselParametre("C1", dtmGun.AddHours(10), strKod) { PrmDeger = 7, PrmBilgi = "b" + strKod }.Save(scn, null).Success);
				// SistemLog has no key of its own here; it is found later through KaynakID and
				// then loaded by ID.
				Assert.True(new SistemLog { Firma = "F", IslemTipi = 3, KaynakID = strKod }.Save(scn, null).Success);
				Assert.True(new MobilCihaz(0, strKod, "El") { Isim = "i" + strKod, DepoID = 4 }.Save(scn, null).Success);
				Assert.True(new ServisEntegrasyon("F", strKod, 1) { Kayit = "k", Entegrason = ServisEntegrasyon.Entegrasyon.Tamam }.Save(scn, null).Success);
				Assert.True(new ServisFirmaBaglanti(0, 2, strKod) { IPA = "127.0.0.1", FirmaYil = 2024 }.Save(scn, null).Success);
				Assert.True(new ServisFirmaVeri(9, strKod, 1) { NesneTip = "Stok", NesneID = 5 }.Save(scn, null).Success);
			}

			MerkezParametre prm = new MerkezParametre(scn, null, "Genel", "B");
			Assert.Equal("mB", prm.MetinDeger);
			prm.SayisalDeger = 2;
			Assert.Equal("DB.SqlUpdate", prm.Save(scn, null).Message);
			MerkezParametreList lstPrm = new MerkezParametreList();
			Assert.Equal("2", lstPrm.Load(scn, null, "", "TMP00597").Message);
			Assert.Equal(2.0, lstPrm["Genel", "B"].SayisalDeger);
			Assert.Equal("1", prm.Delete(scn, null).Message);

			CevreselParametre cp = new CevreselParametre(scn, null, "C1", dtmGun, "B");
			Assert.Equal("bB", cp.PrmBilgi);
			cp.PrmDeger = 8;
			Assert.Equal("DB.SqlUpdate", cp.Save(scn, null).Message);
			CevreselParametreList lstCp = new CevreselParametreList();
			Assert.Equal("2", lstCp.Load(scn, null, "", "").Message);
			Assert.Equal(8, lstCp["C1", dtmGun, "B"].PrmDeger);
			Assert.Equal("1", cp.Delete(scn, null).Message);

			SistemLogList lstLog = new SistemLogList();
			Assert.Equal("2", lstLog.Load(scn, null, "", "KSL00209").Message);
			SistemLog log = new SistemLog(scn, null, lstLog.Find(l => l.KaynakID == "B").ID);
			Assert.Equal("B", log.KaynakID);
			log.IslemAciklama = "degisti";
			Assert.Equal("DB.SqlUpdate", log.Save(scn, null).Message);
			Assert.Equal("degisti", new SistemLog(scn, null, log.ID).IslemAciklama);
			Assert.Equal("1", log.Delete(scn, null).Message);

			MobilCihaz mc = new MobilCihaz(scn, null, "B", "El");
			Assert.Equal("iB", mc.Isim);
			mc.KasaID = 6;
			Assert.Equal("DB.SqlUpdate", mc.Save(scn, null).Message);
			MobilCihazList lstMc = new MobilCihazList();
			Assert.Equal("2", lstMc.Load(scn, null, "", "").Message);
			Assert.Equal(6L, lstMc["B", "El"].KasaID);
			Assert.Equal("1", mc.Delete(scn, null).Message);

			ServisEntegrasyon se = new ServisEntegrasyon(scn, null, "F", "B", 1);
			Assert.Equal(ServisEntegrasyon.Entegrasyon.Tamam, se.Entegrason);
			se.HataMesaj = "h";
			Assert.Equal("DB.SqlUpdate", se.Save(scn, null).Message);
			ServisEntegrasyonList lstSe = new ServisEntegrasyonList();
			Assert.Equal("2", lstSe.Load(scn, null, "", "").Message);
			Assert.Equal("h", lstSe["F", "B", 1].HataMesaj);
			Assert.Equal("1", se.Delete(scn, null).Message);

			ServisFirmaBaglanti sfb = new ServisFirmaBaglanti(scn, null, 2, "B");
			Assert.True(sfb.ID > 0);
			sfb.Firma = "F";
			Assert.Equal("DB.SqlUpdate", sfb.Save(scn, null).Message);
			ServisFirmaBaglantiList lstSfb = new ServisFirmaBaglantiList();
			Assert.Equal("2", lstSfb.Load(scn, null, "", "").Message);
			Assert.Equal("F", lstSfb[2, "B"].Firma);
			// A new ServisFirmaBaglanti with ID 0 but the same key (2, "A") as a saved one is not
			// inserted twice: Save updates the existing row and takes over its ID.
			ServisFirmaBaglanti sfbAyniKod = new ServisFirmaBaglanti(0, 2, "A") { Firma = "G" };
			Assert.Equal("DB.SqlUpdate", sfbAyniKod.Save(scn, null).Message);
			Assert.Equal(lstSfb[2, "A"].ID, sfbAyniKod.ID);
			Assert.Equal("1", sfb.Delete(scn, null).Message);

			ServisFirmaVeri sfv = new ServisFirmaVeri(scn, null, 9, "B", 1);
			Assert.Equal(5L, sfv.NesneID);
			sfv.NesneID = 6;
			Assert.Equal("DB.SqlUpdate", sfv.Save(scn, null).Message);
			ServisFirmaVeriList lstSfv = new ServisFirmaVeriList();
			Assert.Equal("2", lstSfv.Load(scn, null, "", "").Message);
			Assert.Equal(6L, lstSfv[9, "B", 1].NesneID);
			Assert.Equal("1", sfv.Delete(scn, null).Message);

			// Bitis is one second before the start of the fourth day, so the entry covers three
			// whole days.
			Ajanda ust = new Ajanda { Konu = "ust", Baslangic = dtmGun, Bitis = dtmGun.AddDays(3).AddSeconds(-1) };
			Assert.True(ust.Save(scn, null).Success);
			Ajanda alt = new Ajanda { UstAjandaID = ust.ID, Tip = Ajanda.AjandaTipi.Odeme, Tutar = 10 };
			Assert.True(alt.Save(scn, null).Success);
			// InUse on the parent counts the child that points at it through UstAjandaID; it
			// returns long, so the expectation is a long array.
			Assert.Equal(new long[] { 1, 0 }, new[] { ust.InUse(scn, null), alt.InUse(scn, null) });
			Ajanda yuklu = new Ajanda(scn, null, ust.ID);
			// TumGun is true on dtmGun and two days later, and false three days on, a day Bitis
			// never reaches.
			Assert.True(yuklu.TumGun(dtmGun) && yuklu.TumGun(dtmGun.AddDays(2)) && !yuklu.TumGun(dtmGun.AddDays(3)));
			alt.Sonuc = Ajanda.AjandaSonuc.Tamam;
			Assert.Equal("DB.SqlUpdate", alt.Save(scn, null).Message);
			AjandaList lstAj = new AjandaList();
			Assert.Equal("2", lstAj.Load(scn, null, "", "").Message);
			Assert.Equal(Ajanda.AjandaSonuc.Tamam, lstAj[alt.ID].Sonuc);
			Assert.Equal("1", alt.Delete(scn, null).Message);
			// With the child deleted the parent is no longer in use.
			Assert.Equal(0L, ust.InUse(scn, null));
		}
	}
}

public class DovizIslemTests
{
	/// <summary>
	/// s_KurZamani is half an hour before s_Cuma on the same day; rates fetched for s_Cuma are
	/// stored under s_KurZamani, which is why records are loaded by it.
	/// </summary>
	private static readonly DateTime s_Cuma = new DateTime(2024, 3, 15, 16, 0, 0);
	private static readonly DateTime s_KurZamani = new DateTime(2024, 3, 15, 15, 30, 0);

	/// <summary>Points the rate page's address at a new folder holding the 15.03.2024 page with these lines, if any.</summary>
	private static void Sayfa(params string[] Satirlar)
	{
		// The folder gets a month subfolder and a day file named from s_Cuma's date; with no lines
		// the folder exists but the day file does not, which is the missing-page case.
		string strFolder = Path.Combine(Path.GetTempPath(), "pumatest", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(Path.Combine(strFolder, "202403"));
		if (Satirlar.Length > 0) File.WriteAllLines(Path.Combine(strFolder, "202403", "15032024.html"), Satirlar);
		// Every rate test calls Sayfa first and the setting is never put back, so each test points
		// it at its own folder before reading rates.
		pumaMerkez.Properties.Settings.Default["TCMBKurAdres"] = new Uri(strFolder + "/").AbsoluteUri;
	}

	[Fact]
	public void GunlukKurGuncelleStoresEachCurrencyLineAndGetirReturnsThem()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// Lines are split on spaces and each currency name here is two words, so the rate
			// lands in the fifth field; the <pre> lines produce no rate.
			Sayfa("<pre>", "USD/TRY 1 ABD DOLARI 32.10 32.20", "EUR/TRY 1 EURO AVRUPA 35.00 35.10", "</pre>");
			Assert.True(DovizIslem.GunlukKur_Guncelle(scn, null, s_Cuma));
			DataTable dt = DovizIslem.GunlukKur_Getir(scn, null, s_Cuma);
			// TL comes first, then EUR, then USD; TL is not among the stored rows, since the list
			// count below is 2.
			Assert.Equal(new[] { "TL", "EUR", "USD" }, new[] { dt.Rows[0]["Doviz"], dt.Rows[1]["Doviz"], dt.Rows[2]["Doviz"] });
			Assert.Equal(32.10, DovizIslem.GunlukKur_Getir(scn, null, s_Cuma, "USD"));
			Assert.Equal(35.00, DovizIslem.GunlukKur_Getir(scn, null, s_Cuma, "EUR", "TCMB"));
			Assert.Equal(32.10, new MerkezGunlukKur(scn, null, "USD", s_KurZamani, "TCMB").Kur);
			MerkezGunlukKurList lst = new MerkezGunlukKurList();
			Assert.Equal("2", lst.Load(scn, null, "", "KGK01674").Message);
			Assert.Equal("1", lst["EUR", s_KurZamani, "TCMB"].Delete(scn, null).Message);
			Assert.Equal("1", lst.Load(scn, null, "", "").Message);
			// The GBP key time has 250 milliseconds; the second Save still finds the row and
			// updates it, and loading with the time without milliseconds finds it too.
			MerkezGunlukKur gbp = new MerkezGunlukKur("GBP", s_KurZamani.AddMilliseconds(250), "TCMB") { Kur = 40 };
			Assert.True(gbp.Save(scn, null).Success);
			Assert.Equal("DB.SqlUpdate", gbp.Save(scn, null).Message);
			Assert.Equal(40.0, new MerkezGunlukKur(scn, null, "GBP", s_KurZamani, "TCMB").Kur);
			Assert.Equal("1", gbp.Delete(scn, null).Message);
		}
	}

	[Fact]
	public void RateIsFieldFourOverFieldOne()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// The second field is the unit count: 21.50 for 100 units gives 0.215 a unit.
			Sayfa("JPY/TRY 100 JAPON YENI 21.50 21.60");
			DovizIslem.GunlukKur_Guncelle(scn, null, s_Cuma);
			Assert.Equal(0.215, DovizIslem.GunlukKur_Getir(scn, null, s_Cuma, "JPY"), 10);
		}
	}

	[Fact]
	public void MissingPageLeavesTLAloneAtOne()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			// No day file: GunlukKur_Guncelle still returns true, and GunlukKur_Getir falls back
			// to a single TL row at 1.
			Sayfa();
			Assert.True(DovizIslem.GunlukKur_Guncelle(scn, null, s_Cuma));
			DataTable dt = DovizIslem.GunlukKur_Getir(scn, null, s_Cuma);
			Assert.Single(dt.Rows);
			Assert.Equal(1.0, dt.Rows[0]["Kur"]);
		}
	}
}

public class MerkezArsivTests
{
	[Fact]
	public void ArchiveEntryKeepsAFilesBytesThroughSaveLoadAndFiles()
	{
		using (SqlConnection scn = TestDb.Server())
		{
			string strFolder = Path.Combine(Path.GetTempPath(), "pumatest", Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(strFolder);
			byte[] bytIcerik = { 0, 1, 127, 128, 255, 10, 13 };
			File.WriteAllBytes(Path.Combine(strFolder, "a.bin"), bytIcerik);
			// Both entries take a.bin's bytes and differ only in DosyaAdi; the second Save on the
			// same object updates it.
			foreach (string strDosya in new[] { "a.bin", "b.bin" })
			{
				MerkezArsiv yeni = new MerkezArsiv { DosyaAdi = strDosya, Firma = "F" };
				yeni.LoadFromFile(Path.Combine(strFolder, "a.bin"));
				Assert.True(yeni.Save(scn, null).Success);
				Assert.Equal("DB.SqlUpdate", yeni.Save(scn, null).Message);
			}
			// A new entry with no content loaded is refused.
			Assert.False(new MerkezArsiv { DosyaAdi = "bos" }.Save(scn, null).Success);
			MerkezArsivList lst = new MerkezArsivList();
			// The fifth argument true makes the list load Icerik as well; the four-argument Load
			// further down leaves it unloaded.
			Assert.Equal("2", lst.Load(scn, null, "", "KMR00209", true).Message);
			Assert.Equal(bytIcerik, lst.Find(a => a.DosyaAdi == "b.bin").Icerik);
			MerkezArsiv arsiv = new MerkezArsiv(scn, null, lst.Find(a => a.DosyaAdi == "a.bin").ID);
			// Loading by ID leaves Icerik null; LoadData fetches it separately and reports
			// "Data.Found".
			Assert.Null(arsiv.Icerik);
			Assert.Equal("Data.Found", arsiv.LoadData(scn, null).Message);
			arsiv.SaveToFile(Path.Combine(strFolder, "geri.bin"));
			Assert.Equal(bytIcerik, File.ReadAllBytes(Path.Combine(strFolder, "geri.bin")));
			arsiv.Aciklama = "degisti";
			Assert.Equal("DB.SqlUpdate", arsiv.Save(scn, null).Message);
			Assert.Equal("1", arsiv.Delete(scn, null).Message);
			Assert.Equal("1", lst.Load(scn, null, "", "").Message);
			MerkezArsiv icerikYok = lst.Find(a => a.DosyaAdi == "b.bin");
			icerikYok.Aciklama = "yeni";
			// icerikYok came from a list load without content, yet saving it succeeds and the
			// stored bytes stay, as LoadData shows.
			Assert.True(icerikYok.Save(scn, null).Success);
			icerikYok.LoadData(scn, null);
			Assert.Equal(bytIcerik, icerikYok.Icerik);
			TestDb.Scalar(scn, "drop table KMR00000");
			// With its table dropped, loading by ID throws InvalidOperationException instead of
			// returning a failed result.
			Assert.Throws<InvalidOperationException>(() => new MerkezArsiv(scn, null, icerikYok.ID));
		}
	}
}
