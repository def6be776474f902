/*
 * xUnit tests that drive account cards, cash and bank records, account movements with their
 * running balances, documents with their serials and pages, and cheque and bill movements, each
 * test on its own new company database from TestDb.Company. A test opens the connection in a using
 * block, builds rows through the library classes, or through TestDb.Insert for tables such as
 * Parametre and NesneBaglanti, and then checks the ResultInfo Success and Message, reloaded lists,
 * CariEkstra balance queries and raw counts from TestDb.Scalar. Each test class has its own
 * helpers that save a card and hand back its ID. fenvaNixIrsaliyeFaturaTests reuses
 * fenvaNixEvrakTests.Kart and Gun. Every database sits in a new GUID-named folder, so the tests do
 * not depend on each other's order.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;
using ixmeNia;
using Xunit;

/// <summary>
/// Card, cash and bank, movement and balance tests, all run against the company database.
/// </summary>
public class fenvaNixTests
{
	/// <summary>
	/// Loads the card by code through the (scn, null, Kod) constructor, sets its type and a short
	/// title built from the code, and asserts the save. The returned card carries the ID that the
	/// save gave it, which the tests pass to movements.
	/// </summary>
	private static CariKart Kart(SqlConnection scn, string Kod, CariTipi Tip)
	{
		CariKart ck = new CariKart(scn, null, Kod) { Tip = Tip, KisaUnvan = Kod + " Ltd" };
		Assert.True(ck.Save(scn, null).Success);
		return ck;
	}

	/// <summary>
	/// The movement comes back unsaved with only the key money fields set, so a test can add
	/// fields, or expect the save to fail, before it saves.
	/// </summary>
	private static CariHareket Hareket(long CariID, DateTime Tarih, string BA, double DTutar)
	{
		return new CariHareket { CariID = CariID, Tarih = Tarih, BA = BA, DTutar = DTutar };
	}

	[Fact]
	public void CariKartAndKasaBankaAreSavedLoadedChangedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			foreach (CariTipi tip in Enum.GetValues(typeof(CariTipi)))
				Kart(scn, "C" + (int)tip, tip);
			CariKart kasa = new CariKart(scn, null, "C70");
			Assert.Equal(CariTipi.Kasa, kasa.Tip);
			Assert.Equal("C70 Ltd", kasa.KisaUnvan);
			kasa.KDVSekli = CariKart.CariKDVSekli.Dahil;
			kasa.OdemeGun = CariKart.CariOdemeGun.Aylik;
			kasa.VadeGun = 45;
			Assert.True(kasa.Save(scn, null).Success);

			CariKartList kartlar = new CariKartList();
			// Load takes a where fragment and an order; its Message holds the row count as text,
			// and four types have a value of 70 or more.
			ResultInfo ri = kartlar.Load(scn, null, "Tip>=70", "Kod desc");
			Assert.True(ri.Success);
			Assert.Equal("4", ri.Message);
			Assert.Equal(CariKart.CariKDVSekli.Dahil, kartlar["C70"].KDVSekli);
			Assert.Equal(CariKart.CariOdemeGun.Aylik, kartlar["C70"].OdemeGun);
			Assert.Equal(45, kartlar["C70"].VadeGun);
			Assert.Equal(kasa.ID, kartlar["C70"].ID);
			// A card built with ID 0 but the existing code C80 ends up with the ID of the row
			// already stored, so the save matches on code instead of adding a second C80 row.
			CariKart ayni = new CariKart(0, "C80") { Tip = CariTipi.Banka, KisaUnvan = "C80 Ltd" };
			Assert.True(ayni.Save(scn, null).Success);
			Assert.Equal(kartlar["C80"].ID, ayni.ID);

			KasaBanka kb1 = new KasaBanka(kasa.ID) { Tip = KasaBanka.KasaBankaTip.Kasa };
			Assert.True(kb1.Save(scn, null).Success);
			KasaBanka kb2 = new KasaBanka(kartlar["C80"].ID) { Tip = KasaBanka.KasaBankaTip.Banka, Banka = "Ziraat", IBAN = "TR01", ParaBirimi = "USD", RefCariID = kasa.ID };
			Assert.True(kb2.Save(scn, null).Success);
			// Reloading through the constructor proves Banka was stored, and the reloaded object
			// is then changed and saved again as an update.
			kb2 = new KasaBanka(scn, null, kb2.CariID);
			Assert.Equal("Ziraat", kb2.Banka);
			kb2.Sube = "Merkez";
			Assert.True(kb2.Save(scn, null).Success);

			KasaBankaList kbl = new KasaBankaList();
			Assert.True(kbl.Load(scn, null, "", "Tip").Success);
			Assert.Equal(2, kbl.Count);
			Assert.Equal("TL", kbl[kasa.ID].ParaBirimi);
			Assert.Equal("Merkez", kbl[kb2.CariID].Sube);
			Assert.Equal(KasaBanka.KasaBankaTip.Banka, kbl[kb2.CariID].Tip);

			// The Kasa card, which kb1 is keyed on and kb2 names in RefCariID, reports 1. kb2,
			// which nothing names, reports 0 and can be deleted, leaving kb1 alone in the reloaded
			// list.
			Assert.Equal(1, kasa.InUse(scn, null));
			Assert.Equal(0, kb2.InUse(scn, null));
			Assert.True(kb2.Delete(scn, null).Success);
			Assert.True(kbl.Load(scn, null, "", "").Success);
			Assert.Single(kbl);

			// C100 came from the enum loop and nothing refers to it, so it is not in use and
			// deletes. Reloading by code then yields ID 0, and a filtered Load reports
			// "Data.NotFound".
			CariKart cari = new CariKart(scn, null, "C100");
			Assert.Equal(0, cari.InUse(scn, null));
			Assert.True(cari.Delete(scn, null).Success);
			Assert.Equal(0L, new CariKart(scn, null, "C100").ID);
			Assert.Equal("Data.NotFound", new CariKart().Load(scn, null, "Kod='C100'").Message);
		}
	}

	[Fact]
	public void CariHareketKeepsRunningBalancesAndTakesThemBackOnDelete()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1", CariTipi.Cari).ID;
			DateTime d1 = new DateTime(2024, 3, 1), d2 = new DateTime(2024, 3, 5);
			// A debit of 100 on d1 and a credit of 30 on d2 give the two balance dates that the
			// asserts below query.
			CariHareket borc = Hareket(id, d1, "Borc", 100);
			borc.IslemTipi = CariHareket.CariIslemTipi.Satis;
			Assert.True(borc.Save(scn, null).Success);
			CariHareket alacak = Hareket(id, d2, "Alacak", 30);
			alacak.IslemTipi = CariHareket.CariIslemTipi.Tahsilat;
			alacak.OdemeTipi = CariHareket.CariOdemeTipi.Nakit;
			Assert.True(alacak.Save(scn, null).Success);

			// The balances run forward by date: on d1 the debit is 100 and the credit 0; on d2 the
			// debit is still 100; three days after d2 the credit is still 30, because a query date
			// with no row of its own returns the latest balance before it.
			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d1));
			Assert.Equal(0.0, CariEkstra.DurumToplamAlacak(scn, null, id, d1));
			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			Assert.Equal(30.0, CariEkstra.DurumToplamAlacak(scn, null, id, d2.AddDays(3)));
			Assert.Equal(d2, CariEkstra.DurumSonKayit(scn, null, id));
			// The save also writes a NesneIslem row under the code the query names, dated like the
			// latest movement.
			Assert.Equal(d2, TestDb.Scalar(scn, "select Tarih from NesneIslem where IslemKod='CH.210' and CariID=" + id));

			CariHareketList hl = new CariHareketList();
			Assert.True(hl.Load(scn, null, "CariID=" + id, "Tarih").Success);
			Assert.Equal(2, hl.Count);
			Assert.Equal(CariHareket.CariOdemeTipi.Nakit, hl[alacak.ID].OdemeTipi);
			Assert.Equal(CariHareket.CariIslemTipi.Satis, hl.ToArray()[0].IslemTipi);

			// CariDurum keeps one row per account, date and currency, so the two movement dates
			// give two rows, indexed here with the "TL" currency key.
			CariDurumList dl = new CariDurumList();
			Assert.True(dl.Load(scn, null, "CariID=" + id, "Tarih").Success);
			Assert.Equal(2, dl.Count);
			Assert.Equal(30.0, dl[id, d2, "TL"].ToplamAlacak);

			// An info row hangs off the debit movement. Deleting that movement removes the info
			// row, and takes its 100 back out of the d2 debit while the 30 credit stays.
			NesneBilgi nb = new NesneBilgi("ParaSayim", "CariHareket", borc.ID, 1) { Baslik = "100", SayisalDeger = 1 };
			Assert.True(nb.Save(scn, null).Success);
			CariHareket sil = new CariHareket(scn, null, borc.ID);
			Assert.True(sil.Delete(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			Assert.Equal(30.0, CariEkstra.DurumToplamAlacak(scn, null, id, d2));
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from NesneBilgi"));

			// BA must be one of the values used above; "B" makes the save fail with the combined
			// check message.
			CariHareket yanlis = Hareket(id, d1, "B", 10);
			ResultInfo ri = yanlis.Save(scn, null);
			Assert.False(ri.Success);
			Assert.Equal("Tutar,ParaBirim,BA Kontrol", ri.Message);
		}
	}

	[Fact]
	public void OnlyAMuafCardKeepsItsTaxExemptions()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			CariKart ck = Kart(scn, "C1", CariTipi.Cari);
			ck.KDVSekli = CariKart.CariKDVSekli.Muaf;
			// Three exemption rows go in: two under NesneTip "CariKart" for the card, and one
			// under "StokKarti" with the same numeric ID.
			TestDb.Insert(scn, "NesneVergiIstisna", "CariKart", ck.ID, 0, 301, "Ihracat");
			TestDb.Insert(scn, "NesneVergiIstisna", "CariKart", ck.ID, 1, 350, "Diger");
			TestDb.Insert(scn, "NesneVergiIstisna", "StokKarti", ck.ID, 0, 350, "Stok");
			Assert.True(ck.Save(scn, null).Success);
			NesneVergiIstisnaList nvl = new NesneVergiIstisnaList();
			Assert.True(nvl.Load(scn, null, "NesneTip='CariKart'", "").Success);
			Assert.Equal(2, nvl.Count);
			// Once the card is saved as Haric, its own exemption rows go, while the StokKarti row
			// with the same ID stays. Removal therefore matches on object type as well as on ID.
			ck.KDVSekli = CariKart.CariKDVSekli.Haric;
			Assert.True(ck.Save(scn, null).Success);
			Assert.True(nvl.Load(scn, null, "", "").Success);
			Assert.Equal("StokKarti", Assert.Single(nvl).NesneTip);
		}
	}

	[Fact]
	public void CariDurumDatedWithAFractionOfASecondIsSavedAgainAsTheSameRow()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1", CariTipi.Cari).ID;
			// The timestamp carries 250 ms, so the second save must still find the first row. The
			// reload by cd.Tarih gives 7 and the table holds one row, not two.
			CariDurum cd = new CariDurum(id, new DateTime(2024, 3, 1, 10, 0, 0, 250), "TL") { ToplamBorc = 5 };
			Assert.True(cd.Save(scn, null).Success);
			cd.ToplamBorc = 7;
			Assert.True(cd.Save(scn, null).Success);
			Assert.Equal(7.0, new CariDurum(scn, null, id, cd.Tarih, "TL").ToplamBorc);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from CariDurum"));
		}
	}

	[Fact]
	public void KasaBankaWithMovementsIsInUse()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			CariKart cari = Kart(scn, "C1", CariTipi.Cari);
			KasaBanka kb = new KasaBanka(Kart(scn, "K1", CariTipi.Kasa).ID) { Tip = KasaBanka.KasaBankaTip.Kasa };
			Assert.True(kb.Save(scn, null).Success);
			// A new cash record is not in use. Naming it as a movement's KarsiCariID makes it
			// count 1, and the movement's own account counts 1 as well.
			Assert.Equal(0, kb.InUse(scn, null));
			CariHareket ch = Hareket(cari.ID, new DateTime(2024, 3, 1), "Alacak", 50);
			ch.KarsiCariID = kb.CariID;
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(1, kb.InUse(scn, null));
			Assert.Equal(1, cari.InUse(scn, null));
		}
	}

	[Fact]
	public void SystemLockDateRefusesSavingAndDeletingOnOrBeforeIt()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1", CariTipi.Cari).ID;
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, new DateTime(2024, 3, 1));
			// The movement falls later on the lock date itself and is still refused, so the lock
			// compares by day and not by time. Nothing is written, so the table stays empty.
			ResultInfo ri = Hareket(id, new DateTime(2024, 3, 1, 15, 0, 0), "Borc", 10).Save(scn, null);
			Assert.False(ri.Success);
			Assert.Equal("SistemKilit", ri.Message);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			CariHareket ch = Hareket(id, new DateTime(2024, 3, 2), "Borc", 10);
			Assert.True(ch.Save(scn, null).Success);
			TestDb.Scalar(scn, "update Parametre set TarihSaatDeger='2024-03-02'");
			// Moving the lock forward onto an already saved movement's day makes its delete fail
			// with the same message, and its 10 stays in the balance.
			Assert.Equal("SistemKilit", new CariHareket(scn, null, ch.ID).Delete(scn, null).Message);
			Assert.Equal(10.0, CariEkstra.DurumToplamBorc(scn, null, id, new DateTime(2024, 3, 2)));
		}
	}

	[Fact]
	public void RiskTotalsStayApartFromPlainTotals()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			CariKart ck = Kart(scn, "C1", CariTipi.Cari);
			DateTime d = new DateTime(2024, 3, 1);
			// DurumKaydet takes debit, credit, risk debit and risk credit in that order:
			// (0,0,50,20) shows up only in the risk totals, and writing this row alone makes the
			// card count as in use.
			Assert.True(CariEkstra.DurumKaydet(scn, null, ck.ID, d, 0, 0, 50, 20).Success);
			Assert.Equal(1, ck.InUse(scn, null));
			// The day-after row is written with zero risk, yet it still reports 50 and 20, so
			// amounts from earlier dates carry forward. Its debit of 10 does not reach back to d,
			// which stays 0.
			Assert.True(CariEkstra.DurumKaydet(scn, null, ck.ID, d.AddDays(1), 10, 0, 0, 0).Success);
			Assert.Equal(50.0, CariEkstra.DurumToplamRiskBorc(scn, null, ck.ID, d.AddDays(1)));
			Assert.Equal(20.0, CariEkstra.DurumToplamRiskAlacak(scn, null, ck.ID, d.AddDays(1)));
			Assert.Equal(10.0, CariEkstra.DurumToplamBorc(scn, null, ck.ID, d.AddDays(1)));
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, ck.ID, d));
		}
	}

	[Fact]
	public void MovementInAnotherCurrencyKeepsItsBalanceInThatCurrency()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1", CariTipi.Cari).ID;
			DateTime d = new DateTime(2024, 3, 1);
			// Tutar is the amount times the rate: 100 × 32.5 = 3250. The balance, however, is kept
			// in USD as 100, and the default-currency query sees 0.
			CariHareket ch = new CariHareket { CariID = id, Tarih = d, BA = "Borc", ParaBirimi = "USD", DTutar = 100, Kur = 32.5 };
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(3250.0, TestDb.Scalar(scn, "select Tutar from CariHareket"));
			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d, "USD"));
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d));
			// With only a foreign-currency balance stored, DurumSonKayit returns
			// DateTime.MinValue.
			Assert.Equal(DateTime.MinValue, CariEkstra.DurumSonKayit(scn, null, id));
		}
	}

	[Fact]
	public void CounterAccountGetsAMirrorMovementThatGoesWithIt()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long a = Kart(scn, "C1", CariTipi.Cari).ID, b = Kart(scn, "C2", CariTipi.Cari).ID;
			DateTime d = new DateTime(2024, 3, 1);
			CariHareket ch = Hareket(a, d, "Borc", 200);
			// A Virman with a counter account produces a mirror row on that account, with
			// KaynakTip "KarsiHareket", KaynakID set to this movement's ID and the opposite BA.
			ch.IslemTipi = CariHareket.CariIslemTipi.Virman;
			ch.KarsiCariID = b;
			ch.KaynakID = 5;
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(5L, ch.KaynakID);
			CariHareketList hl = new CariHareketList();
			Assert.True(hl.Load(scn, null, "KaynakTip='KarsiHareket' and KaynakID=" + ch.ID, "").Success);
			Assert.Equal("Alacak", Assert.Single(hl).BA);
			Assert.Equal(200.0, CariEkstra.DurumToplamBorc(scn, null, a, d));
			Assert.Equal(200.0, CariEkstra.DurumToplamAlacak(scn, null, b, d));
			// Changing the amount to 150 updates both sides; neither side adds the change on top,
			// so both totals become 150.
			ch.DTutar = 150;
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(5L, TestDb.Scalar(scn, "select KaynakID from CariHareket where ID=" + ch.ID));
			Assert.Equal(150.0, CariEkstra.DurumToplamBorc(scn, null, a, d));
			Assert.Equal(150.0, CariEkstra.DurumToplamAlacak(scn, null, b, d));
			// Deleting the original takes the mirror row with it: the table ends empty and b's
			// credit is back to 0.
			Assert.True(new CariHareket(scn, null, ch.ID).Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			Assert.Equal(0.0, CariEkstra.DurumToplamAlacak(scn, null, b, d));
		}
	}

	[Fact]
	public void ChangingAMovementMovesItsAmountToTheNewDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1", CariTipi.Cari).ID;
			DateTime d1 = new DateTime(2024, 3, 1), d2 = new DateTime(2024, 3, 5);
			CariHareket ch = Hareket(id, d1, "Borc", 100);
			Assert.True(ch.Save(scn, null).Success);
			// Moving the reloaded 100 debit to d2 as 70 takes the 100 off d1, which returns to 0,
			// and posts 70 on d2.
			ch = new CariHareket(scn, null, ch.ID) { Tarih = d2, DTutar = 70 };
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d1));
			Assert.Equal(70.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			// A second change on the same date replaces 70 with 40, so the old amount is taken
			// back before the new one is posted.
			ch.DTutar = 40;
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d1));
			Assert.Equal(40.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			Assert.True(ch.Delete(scn, null).Success);
			// A second delete of the already deleted movement also reports success, and it takes
			// nothing more off: the balance is 0, not −40.
			Assert.True(ch.Delete(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
		}
	}

	[Fact]
	public void BalancesLandOnTheParentAccountInForceOnTheDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long ust = Kart(scn, "U1", CariTipi.Bayi).ID, alt = Kart(scn, "C1", CariTipi.Cari).ID;
			// Links C1 to the parent U1 under "UstCari_1" from a link date, with the row's values
			// in table column order.
			TestDb.Insert(scn, "NesneBaglanti", "Cari", "CariKart", alt, "UstCari_1", ust, "TarihSaat", DBNull.Value, DBNull.Value, new DateTime(2024, 3, 2));
			// The debit dated before the link stays on the child. The debit on the link date gets
			// UstCariID = ust, and its 60 lands on the parent, so the child still shows 40 on that
			// date.
			Assert.True(Hareket(alt, new DateTime(2024, 3, 1), "Borc", 40).Save(scn, null).Success);
			CariHareket ch = Hareket(alt, new DateTime(2024, 3, 2), "Borc", 60);
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(ust, ch.UstCariID);
			Assert.Equal(40.0, CariEkstra.DurumToplamBorc(scn, null, alt, new DateTime(2024, 3, 2)));
			Assert.Equal(60.0, CariEkstra.DurumToplamBorc(scn, null, ust, new DateTime(2024, 3, 2)));
		}
	}
}

/// <summary>
/// Tests for documents, serial numbers, page counts, code lists, parent-account chains and route
/// account lists.
/// </summary>
public class fenvaNixEvrakTests
{
	/// <summary>
	/// Shared date for documents; the IrsaliyeFatura tests reuse it.
	/// </summary>
	internal static readonly DateTime Gun = new DateTime(2024, 3, 4);

	/// <summary>
	/// OzelKod1 is optional; the code-list test uses it to give cards card-level codes.
	/// </summary>
	internal static long Kart(SqlConnection scn, string Kod, string OzelKod1 = "")
	{
		CariKart ck = new CariKart(scn, null, Kod) { Tip = CariTipi.Cari, KisaUnvan = Kod, OzelKod1 = OzelKod1 };
		Assert.True(ck.Save(scn, null).Success);
		return ck.ID;
	}

	/// <summary>
	/// Writes a NesneBaglanti row that makes Ust the Alt card's parent under the link type
	/// HedefTip, in force from Tarih.
	/// </summary>
	private static void Bagla(SqlConnection scn, long Alt, string HedefTip, long Ust, DateTime Tarih)
	{
		TestDb.Insert(scn, "NesneBaglanti", "Cari", "CariKart", Alt, HedefTip, Ust, "TarihSaat", DBNull.Value, DBNull.Value, Tarih);
	}

	// A layout with lines 11 to 20 for the items, and one field.
	private static EvrakDizayn Dizayn(SqlConnection scn, string Veri)
	{
		// The layout's name and its one Saha/Veri field get the same text, so the caller's
		// "Toplam" or "Ara Toplam" decides which field the layout holds. The item lines run from
		// 11 to 20, which gives ten lines per page.
		TestDb.Insert(scn, "EvrakDizayn", Veri, "Fatura", "<Taslak><Yazdirma><KalemUst>11</KalemUst><KalemAlt>20</KalemAlt></Yazdirma><Saha><Veri>" + Veri + "</Veri></Saha></Taslak>");
		return new EvrakDizayn(scn, null, Veri);
	}

	private static EvrakKalemList Kalemler(int Sayi, int SatirTip = 0)
	{
		EvrakKalemList l = new EvrakKalemList();
		// Items are blank apart from SatirTip; the page calculation only needs how many there are
		// and of which kind.
		for (int i = 0; i < Sayi; i++) l.Add(new EvrakKalem { SatirTip = SatirTip });
		return l;
	}

	[Fact]
	public void CariEvrakOfEachTypeTakesTheNextSerialAndIsListedLoadedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1");
			// Each CariEvrak type gets two documents with serials from EvrakSeriNoBul and amounts
			// 10 and 11. Eleven types × 2 gives the "22" that Load reports.
			foreach (CariEvrak.EvrakTipi tip in Enum.GetValues(typeof(CariEvrak.EvrakTipi)))
				for (int i = 0; i < 2; i++)
					Assert.True(new CariEvrak(0, tip, CariEkstra.EvrakSeriNoBul(scn, null, tip, "ts")) { CariID = id, Tarih = Gun, Tutar = 10 + i }.Save(scn, null).Success);
			CariEvrakList l = new CariEvrakList();
			Assert.Equal("22", l.Load(scn, null, "CariID=" + id, "Tip,SeriNo").Message);
			// The lower-case prefix "ts" comes back as "TS" with six digits, and each type counts
			// on its own, so every type has TS000001 and TS000002.
			Assert.Equal(id, l[CariEvrak.EvrakTipi.TeklifSatis, "TS000002"].CariID);
			CariEvrak e = new CariEvrak(scn, null, CariEvrak.EvrakTipi.SiparisArac, "TS000002") { Aciklama = "Degisti" };
			Assert.Equal(11.0, e.Tutar);
			// Saving a loaded document reports an update; deleting it reports the row count "1".
			Assert.Equal("DB.SqlUpdate", e.Save(scn, null).Message);
			Assert.Equal("1", l.Load(scn, null, "Aciklama='Degisti'", "").Message);
			Assert.Equal("1", e.Delete(scn, null).Message);
			// With SiparisArac's TS000002 deleted, the next serial for that type drops back to
			// TS000002, and the serial "TS1", which is not in the fixed form, is refused.
			Assert.Equal("TS000002", CariEkstra.EvrakSeriNoBul(scn, null, CariEvrak.EvrakTipi.SiparisArac, "TS"));
			Assert.False(new CariEvrak(0, CariEvrak.EvrakTipi.SiparisArac, "TS1").Save(scn, null).Success);
		}
	}

	[Fact]
	public void SerialNumbersFollowTheHighestStoredOne()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = Kart(scn, "C1");
			// A document stored as the range AB000003 to AB000005, across several pages.
			CariEvrak ce = new CariEvrak(0, CariEvrak.EvrakTipi.SiparisSatis, "AB000003") { BitisSeriNo = "AB000005", Tarih = Gun };
			Assert.True(ce.Save(scn, null).Success);
			// Asking for 4 lands inside the stored range, so the answer is one past its end,
			// AB000006; asking for 9, which no range covers, returns AB000009 as asked.
			Assert.Equal("AB000006", CariEkstra.EvrakSeriNoBul(scn, null, CariEvrak.EvrakTipi.SiparisSatis, "ab", 4));
			Assert.Equal("AB000009", CariEkstra.EvrakSeriNoBul(scn, null, CariEvrak.EvrakTipi.SiparisSatis, "ab", 9));

			IrsaliyeFatura.EvrakTipi fs = IrsaliyeFatura.EvrakTipi.FaturaSatis;
			// Invoice serials carry the year: ABC, then 2024, then nine digits. This invoice
			// covers 1 to 3.
			Assert.True(new IrsaliyeFatura(0, fs, "ABC2024000000001", id) { BitisSeriNo = "ABC2024000000003", Tarih = Gun }.Save(scn, null).Success);
			// The answer comes back without the year part. With 0, or with 2, which lies inside 1
			// to 3, it is 4; for the year 2025, which has no invoices, numbering restarts at 1.
			Assert.Equal("ABC000000004", CariEkstra.IrsFatSeriNoBul(scn, null, fs, "abc", 2024, 0));
			Assert.Equal("ABC000000004", CariEkstra.IrsFatSeriNoBul(scn, null, fs, "abc", 2024, 2));
			Assert.Equal("ABC000000001", CariEkstra.IrsFatSeriNoBul(scn, null, fs, "abc", 2025, 0));

			CariHareket.CariIslemTipi th = CariHareket.CariIslemTipi.Tahsilat;
			// The receipt serial rides on a Tahsilat movement as MakbuzSNo.
			Assert.True(new CariHareket { CariID = id, Tarih = Gun, BA = "Alacak", DTutar = 5, IslemTipi = th, KaynakTip = "Makbuz", MakbuzSNo = "MK000004" }.Save(scn, null).Success);
			// With 0, or with the stored 4, the answer is MK000005; 2 is not in use, so it is
			// returned as asked.
			Assert.Equal("MK000005", CariEkstra.MakbuzSeriNoBul(scn, null, th, "mk", 0));
			Assert.Equal("MK000005", CariEkstra.MakbuzSeriNoBul(scn, null, th, "mk", 4));
			Assert.Equal("MK000002", CariEkstra.MakbuzSeriNoBul(scn, null, th, "mk", 2));

			// Raw cheque card and cheque movement rows in table column order: one card with
			// portfolio serial PF000003, and one movement carrying the slip serial BR000007. The
			// next serials are one higher.
			TestDb.Insert(scn, "CekSenetKarti", DBNull.Value, "PF000003", 1, "1", "", "", Gun, "TL", 1.0, "", 0, 0, 0L, Gun);
			TestDb.Insert(scn, "CekSenetHareket", DBNull.Value, 1L, Gun, 1, 1, 1.0, 1.0, 1.0, "", id, 0L, Gun, "BR000007", "", 0L);
			TestDb.Insert(scn, "CekSenetHareket", DBNull.Value, 1L, Gun, 2, 1, 1.0, 1.0, 1.0, "", id, 0L, Gun, "", "", 0L);
			Assert.Equal("PF000004", CariEkstra.PortfoySeriNoBul(scn, null, "pf"));
			Assert.Equal("BR000008", CariEkstra.BordroSeriNoBul(scn, null, "br"));
		}
	}

	[Fact]
	public void SerialsAreWrittenInTheirFixedForm()
	{
		// "ab12" becomes the upper-case prefix plus a number padded to six digits. With
		// "x1234567", the one-letter prefix is padded with a space, and a seven-digit number comes
		// out as zeros.
		Assert.Equal("AB000012", CariEkstra.EvrakSeriNo("ab12"));
		Assert.Equal("X 000000", CariEkstra.EvrakSeriNo("x1234567"));
		// IrsFatSeriNo keeps the first three characters, "AB-", and collects the digits that
		// follow, 1, 2 and 3, into nine places. EIrsFatSeriNo gives "" for a text that starts with
		// a digit.
		Assert.Equal("AB-000000123", CariEkstra.IrsFatSeriNo("ab-12x3"));
		Assert.Equal("ABC000000012", CariEkstra.IrsFatSeriNo("ABC12", true));
		Assert.Equal("", CariEkstra.EIrsFatSeriNo("1BC12"));
	}

	[Fact]
	public void DocumentsRunOverAsManyPagesAsTheirLinesNeed()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			CariEvrak ce = new CariEvrak(0, CariEvrak.EvrakTipi.SiparisSatis, "AB000001");
			EvrakKalemList kalemler = Kalemler(25);
			kalemler.AddRange(Kalemler(5, 2));
			// Thirty items on a ten-line page give three pages, and the end serial is the start
			// plus two: AB000001 to AB000003.
			CariEkstra.EvrakBitisBul(ce, Dizayn(scn, "Toplam"), kalemler);
			Assert.Equal(3, ce.SayfaSayi);
			Assert.Equal("AB000003", ce.BitisSeriNo);

			IrsaliyeFatura f = new IrsaliyeFatura(0, IrsaliyeFatura.EvrakTipi.FaturaSatis, "ABC2024000000001");
			EvrakDizayn araToplam = Dizayn(scn, "Ara Toplam");
			// With the subtotal field, 18 items fit on two pages but 19 need three, so each page
			// holds nine items here, one fewer than the layout's ten lines.
			CariEkstra.IrsFatBitisBul(f, araToplam, Kalemler(18));
			Assert.Equal(2, f.SayfaSayi);
			CariEkstra.IrsFatBitisBul(f, araToplam, Kalemler(19));
			Assert.Equal(3, f.SayfaSayi);
			Assert.Equal("ABC2024000000003", f.BitisSeriNo);
			// An e-invoice is always one page, whatever its item count, and its end serial equals
			// its start.
			f.EFatura = 1;
			CariEkstra.IrsFatBitisBul(f, araToplam, Kalemler(19));
			Assert.Equal(1, f.SayfaSayi);
			Assert.Equal(f.SeriNo, f.BitisSeriNo);
			f.EFatura = 0;
			CariEkstra.IrsFatBitisBul(f, new EvrakDizayn(), Kalemler(3));
			Assert.Equal(1, f.SayfaSayi);
			CariEkstra.IrsFatBitisBul(f, new EvrakDizayn { EvrakTaslak = araToplam.EvrakTaslak.Replace("<KalemAlt>20", "<KalemAlt>11") }, Kalemler(3));
			Assert.Equal(1, f.SayfaSayi);
		}
	}

	[Fact]
	public void DocumentLinesAreRenumberedFromZero()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			foreach (int satir in new[] { 9, 2, 5 })
				Assert.True(new EvrakKalem("Siparis", Gun, "AB000001", 1, satir) { KaynakTip = "CariEvrak", KaynakID = 7, Miktar1 = satir }.Save(scn, null).Success);
			Assert.True(new EvrakKalemDetay("Siparis", Gun, "AB000001", 5, 1) { IskontoYuzde1 = 5 }.Save(scn, null).Success);
			Assert.True(new EvrakKalemDetay("Siparis", Gun, "AB000001", 9) { IskontoYuzde1 = 9 }.Save(scn, null).Success);
			Assert.True(CariEkstra.EvrakSatirNoSirala(scn, null, "CariEvrak", 7).Success);
			EvrakKalemList l = new EvrakKalemList();
			Assert.True(l.Load(scn, null, "KaynakID=7", "SatirNo").Success);
			// Lines are renumbered 0, 1, 2 in their old order, shown by the amounts 2, 5 and 9.
			Assert.Equal(new[] { 0, 1, 2 }, l.ConvertAll(k => k.SatirNo));
			Assert.Equal(new[] { 2.0, 5.0, 9.0 }, l.ConvertAll(k => k.Miktar1));
			EvrakKalemDetayList dl = new EvrakKalemDetayList();
			Assert.True(dl.Load(scn, null, "", "SatirNo").Success);
			Assert.Equal(new[] { 1, 2 }, dl.ConvertAll(k => k.SatirNo));
			Assert.Equal(new[] { 5.0, 9.0 }, dl.ConvertAll(k => k.IskontoYuzde1));
		}
	}

	[Fact]
	public void CodesInUseAreListedOnceEachInOrder()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long a = Kart(scn, "C1", "Y"), b = Kart(scn, "C2", "X");
			Kart(scn, "C3", "Y");
			// Card a gets the codes B, A and B, and card b gets C. The lists come back distinct
			// and sorted, and passing a card ID narrows them to that card's codes.
			foreach (string kod in new[] { "B", "A", "B" })
				Assert.True(new CariHareket { CariID = a, Tarih = Gun, BA = "Borc", DTutar = 1, Kod1 = kod }.Save(scn, null).Success);
			Assert.True(new CariHareket { CariID = b, Tarih = Gun, BA = "Borc", DTutar = 1, Kod1 = "C" }.Save(scn, null).Success);
			Assert.Equal(new[] { "A", "B", "C" }, CariEkstra.Kod_Getir(scn, null, CariEkstra.KodSahalari.Kod1));
			Assert.Equal(new[] { "A", "B" }, CariEkstra.Kod_Getir(scn, null, CariEkstra.KodSahalari.Kod1, a));
			// Card codes Y, X and Y give X and Y; card b alone gives X.
			Assert.Equal(new[] { "X", "Y" }, CariEkstra.KartKod_Getir(scn, null, CariEkstra.KartKodSahalari.OzelKod1));
			Assert.Equal(new[] { "X" }, CariEkstra.KartKod_Getir(scn, null, CariEkstra.KartKodSahalari.OzelKod1, b));
		}
	}

	[Fact]
	public void ParentAccountsAreFollowedUpAndDownAsOfTheDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long c = Kart(scn, "C1"), u1 = Kart(scn, "U1"), u2 = Kart(scn, "U2"), f = Kart(scn, "F1");
			// C1 is under U1 from the first link date, and U1 is under U2 from a later one; Gun
			// falls between the two.
			Bagla(scn, c, "UstCari_1", u1, new DateTime(2024, 3, 1));
			Bagla(scn, u1, "UstCari_1", u2, new DateTime(2024, 3, 5));
			Bagla(scn, c, "UstCariFatura_1", f, new DateTime(2024, 3, 1));
			// On Gun the chain stops at U1. From the second link date it climbs two levels to U2.
			// Before any link, the card itself is returned.
			Assert.Equal(u1, CariEkstra.UstCari_Getir(scn, null, c, Gun).ID);
			Assert.Equal(u2, CariEkstra.UstCari_Getir(scn, null, c, new DateTime(2024, 3, 5)).ID);
			Assert.Equal(c, CariEkstra.UstCari_Getir(scn, null, c, new DateTime(2024, 2, 1)).ID);
			Assert.Equal(f, CariEkstra.UstCariFatura_Getir(scn, null, c, Gun).ID);

			CariKartList alt = new CariKartList();
			// Walking down from U2 on the later date adds U1 and then C1 to the list.
			CariEkstra.UstCari_Kapsam(scn, null, new CariKart(scn, null, "U2"), new DateTime(2024, 3, 5), alt);
			Assert.Equal(new[] { "U1", "C1" }, alt.ConvertAll(k => k.Kod));
			// The invoice-parent condition holds F1's own four columns and the child's CariID and
			// KarsiCariID. With true, the plain parent condition uses only CariID terms.
			Assert.Equal("(CariID=" + f + " or KarsiCariID=" + f + " or UstCariID=" + f + " or KarsiUstCariID=" + f + " or CariID=" + c + " or KarsiCariID=" + c + ")",
				CariEkstra.UstCariFatura_KapsamKosul(scn, null, new CariKart(scn, null, "F1"), Gun, false));
			Assert.Equal("(CariID=" + u1 + " or CariID=" + c + ")", CariEkstra.UstCari_KapsamKosul(scn, null, new CariKart(scn, null, "U1"), Gun, true));
		}
	}

	[Fact]
	public void RouteAccountsComeInTheRoutesOrder()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long a = Kart(scn, "C1"), b = Kart(scn, "C2"), c = Kart(scn, "C3");
			// Route 1 holds C1 at position 2 and C2 at position 1, while route 2 holds C3. The
			// list follows that position and takes an extra where fragment.
			TestDb.Insert(scn, "AracGuzergahDetay", 1L, 2, "", a, 0.0);
			TestDb.Insert(scn, "AracGuzergahDetay", 1L, 1, "", b, 0.0);
			TestDb.Insert(scn, "AracGuzergahDetay", 2L, 1, "", c, 0.0);
			Assert.Equal(new[] { "C2", "C1" }, CariEkstra.GuzzergahCariListe(scn, null, 1, "").ConvertAll(k => k.Kod));
			Assert.Equal(new[] { "C1" }, CariEkstra.GuzzergahCariListe(scn, null, 1, "Kod<>'C2'").ConvertAll(k => k.Kod));
		}
	}
}

/// <summary>
/// Tests for waybills and invoices, their info rows, sale-serial order, references, the pool lock,
/// document lines and withholding rows.
/// </summary>
public class fenvaNixIrsaliyeFaturaTests
{
	private static readonly DateTime Gun = fenvaNixEvrakTests.Gun;

	private static IrsaliyeFatura Evrak(long CariID, int No, DateTime Tarih, IrsaliyeFatura.EvrakTipi Tip = IrsaliyeFatura.EvrakTipi.FaturaSatis)
	{
		// The serial is "ABC2024" plus a nine-digit No, and Tutar = No, so amounts show which
		// document a row is.
		return new IrsaliyeFatura(0, Tip, "ABC2024" + No.ToString("000000000"), CariID) { Tarih = Tarih, Tutar = No };
	}

	[Fact]
	public void IrsaliyeFaturaOfEachTypeIsSavedListedLoadedAndDeletedWithItsDetails()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = fenvaNixEvrakTests.Kart(scn, "C1");
			foreach (IrsaliyeFatura.EvrakTipi tip in Enum.GetValues(typeof(IrsaliyeFatura.EvrakTipi)))
				for (int i = 1; i <= 2; i++)
					Assert.Equal("DB.SqlInsert", Evrak(id, i, Gun, tip).Save(scn, null).Message);
			IrsaliyeFaturaList l = new IrsaliyeFaturaList();
			// Nine IrsaliyeFatura types × 2 gives "18". The list is indexed by type, serial and
			// account.
			Assert.Equal("18", l.Load(scn, null, "CariID=" + id, "Tip,SeriNo").Message);
			Assert.Equal(2.0, l[IrsaliyeFatura.EvrakTipi.IrsaliyeSevk, "ABC2024000000002", id].Tutar);

			IrsaliyeFatura f = new IrsaliyeFatura(scn, null, IrsaliyeFatura.EvrakTipi.FaturaSatis, "ABC2024000000002");
			Assert.Equal(id, f.CariID);
			f.Aciklama = "Degisti";
			Assert.Equal("DB.SqlUpdate", f.Save(scn, null).Message);
			Assert.Equal("1", l.Load(scn, null, "Aciklama='Degisti'", "").Message);
			// A new object with an existing type and serial saves as an update and takes that
			// row's ID, so no duplicate is stored.
			IrsaliyeFatura ayni = Evrak(id, 2, Gun);
			Assert.Equal("DB.SqlUpdate", ayni.Save(scn, null).Message);
			Assert.Equal(f.ID, ayni.ID);

			for (int no = 1; no <= 2; no++)
				Assert.True(new IrsaliyeFaturaBilgi(f.ID, 110, 1, no) { Icerik = "Not" + no }.Save(scn, null).Success);
			// Info rows are keyed by document ID, the two numbers given and BilgiNo. Loading the
			// second row and changing NesneID saves it as an update.
			IrsaliyeFaturaBilgi b = new IrsaliyeFaturaBilgi(scn, null, f.ID, 110, 1, 2) { NesneID = 9 };
			Assert.Equal("Not2", b.Icerik);
			Assert.Equal("DB.SqlUpdate", b.Save(scn, null).Message);
			IrsaliyeFaturaBilgiList bl = new IrsaliyeFaturaBilgiList();
			Assert.True(bl.Load(scn, null, "IrsaliyeFaturaID=" + f.ID, "BilgiNo").Success);
			Assert.Equal(9L, bl[f.ID, 110, 1, 2].NesneID);
			Assert.Equal("1", bl[0].Delete(scn, null).Message);
			// One exemption row names f and another names the next ID, so the delete below must
			// remove only f's row.
			TestDb.Insert(scn, "NesneVergiIstisna", "IrsaliyeFatura", f.ID, 0, 301, "Ihracat");
			TestDb.Insert(scn, "NesneVergiIstisna", "IrsaliyeFatura", f.ID + 1, 0, 301, "Ihracat");

			// Deleting f also removes its remaining info row and its own exemption row, leaving 17
			// documents. A twelve-character serial without the year is refused.
			Assert.Equal("1", f.Delete(scn, null).Message);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from IrsaliyeFaturaBilgi"));
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from NesneVergiIstisna"));
			Assert.Equal("17", l.Load(scn, null, "", "").Message);
			Assert.False(new IrsaliyeFatura(0, IrsaliyeFatura.EvrakTipi.FaturaSatis, "ABC000000003", id).Save(scn, null).Success);

			// Withholding rows are keyed by Kod and Secenek; the first save inserts, and a loaded
			// row whose Payda changes saves as an update.
			Assert.Equal("DB.SqlInsert", new Tevkifat(601, 1) { Isim = "Yapim", Pay = 4, Payda = 10 }.Save(scn, null).Message);
			Assert.True(new Tevkifat(601, 2) { Isim = "Etut", Pay = 9, Payda = 10 }.Save(scn, null).Success);
			Tevkifat t = new Tevkifat(scn, null, 601, 1) { Payda = 5 };
			Assert.Equal("DB.SqlUpdate", t.Save(scn, null).Message);
			TevkifatList tl = new TevkifatList();
			Assert.True(tl.Load(scn, null, "Kod=601", "Secenek").Success);
			Assert.Equal(5, tl[601, 1].Payda);
			Assert.Equal("1", tl[601, 2].Delete(scn, null).Message);
			Assert.Equal("1", tl.Load(scn, null, "", "").Message);
		}
	}

	[Fact]
	public void ASaleMayNotTakeASerialBelowOneOfALaterDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = fenvaNixEvrakTests.Kart(scn, "C1");
			// Sale #2 dated a day before #1 is refused with "SeriNoKontrol". #3 an hour later is
			// accepted, and a purchase #2 on the earlier day is not checked.
			Assert.True(Evrak(id, 1, Gun).Save(scn, null).Success);
			Assert.Equal("SeriNoKontrol", Evrak(id, 2, Gun.AddDays(-1)).Save(scn, null).Message);
			Assert.True(Evrak(id, 3, Gun.AddHours(1)).Save(scn, null).Success);
			Assert.True(Evrak(id, 2, Gun.AddDays(-1), IrsaliyeFatura.EvrakTipi.FaturaAlis).Save(scn, null).Success);
			// This Parametre row, with the value "Hayir", turns the check off, after which the
			// same sale #2 saves.
			TestDb.Insert(scn, "Parametre", "IrsaliyeFatura", "SeriNoKontrol.Fatura620", "Kontrol", "Metin", "Hayir", DBNull.Value, DBNull.Value);
			Assert.True(Evrak(id, 2, Gun.AddDays(-1)).Save(scn, null).Success);
		}
	}

	[Fact]
	public void AWaybillThatAnInvoiceNamesIsInUseAndKeptAsItIs()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = fenvaNixEvrakTests.Kart(scn, "C1");
			IrsaliyeFatura irs = Evrak(id, 1, Gun, IrsaliyeFatura.EvrakTipi.IrsaliyeSatis), fat = Evrak(id, 1, Gun);
			Assert.True(irs.Save(scn, null).Success);
			Assert.True(fat.Save(scn, null).Success);
			Assert.Equal(0, irs.InUse(scn, null));
			// The invoice's info row names the waybill through NesneType and NesneID, which makes
			// the waybill count as in use, while the invoice itself does not.
			Assert.True(new IrsaliyeFaturaBilgi(fat.ID, 220, 0, 1) { NesneTip = "IrsaliyeFatura", NesneID = irs.ID }.Save(scn, null).Success);
			Assert.Equal(1, irs.InUse(scn, null));
			Assert.Equal(0, fat.InUse(scn, null));
			// A referenced waybill can be neither saved nor deleted. Once the invoice, and its
			// info rows with it, is deleted, the reference check passes.
			Assert.Equal("RefearansKontrol", irs.Save(scn, null).Message);
			Assert.Equal("RefearansKontrol", irs.Delete(scn, null).Message);
			Assert.Equal("1", fat.Delete(scn, null).Message);
			Assert.True(irs.ReferansKontrol(scn, null).Success);
		}
	}

	[Fact]
	public void PoolLockKeepsLockedDocumentsFromChanging()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			CariEvrak ce = new CariEvrak(0, CariEvrak.EvrakTipi.SiparisSatis, "AB000001") { Tarih = Gun, IslemID = 5 };
			Assert.True(ce.Save(scn, null).Success);
			// Setting Havuz KilitIslem to "Evet" locks documents with an IslemID. Saving and
			// deleting the stored document, and even saving a new invoice with the same IslemID,
			// are refused.
			TestDb.Insert(scn, "Parametre", "Havuz", "KilitIslem", "Kilit", "Metin", "Evet", DBNull.Value, DBNull.Value);
			Assert.Equal("Havuz Kilidi İşlem", ce.Save(scn, null).Message);
			Assert.Equal("Havuz Kilidi İşlem", ce.Delete(scn, null).Message);
			IrsaliyeFatura f = Evrak(fenvaNixEvrakTests.Kart(scn, "C1"), 1, Gun);
			f.IslemID = 5;
			Assert.Equal("Havuz Kilidi İşlem", f.Save(scn, null).Message);
			// KilitAtla on an object lets that object's save or delete through despite the lock.
			f.KilitAtla = ce.KilitAtla = true;
			Assert.True(f.Save(scn, null).Success);
			Assert.Equal("1", ce.Delete(scn, null).Message);
		}
	}

	[Fact]
	public void DocumentLinesAndTheirDiscountsAreSavedListedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			string sno = "ABC2024000000001";
			// The line is keyed by type, date, serial and the two numbers given; the first save
			// inserts and the second updates.
			EvrakKalem k = new EvrakKalem("Fatura", Gun, sno, 3, 1) { Miktar1 = 2, TeslimZamani = Gun, VadeTarihi = Gun };
			Assert.Equal("DB.SqlInsert", k.Save(scn, null).Message);
			k.Miktar1 = 3;
			Assert.Equal("DB.SqlUpdate", k.Save(scn, null).Message);
			EvrakKalemList kl = new EvrakKalemList();
			Assert.True(kl.Load(scn, null, "EvrakTip='Fatura'", "SatirNo").Success);
			Assert.Equal(3.0, Assert.Single(kl).Miktar1);

			// Detail rows are keyed like lines. One is made with a fifth key value, 3, and one
			// without it, and the index uses the same keys.
			Assert.Equal("DB.SqlInsert", new EvrakKalemDetay("Fatura", Gun, sno, 1, 3) { IskontoYuzde1 = 10 }.Save(scn, null).Message);
			Assert.True(new EvrakKalemDetay("Fatura", Gun, sno, 2) { IskontoYuzde1 = 5 }.Save(scn, null).Success);
			EvrakKalemDetay d = new EvrakKalemDetay(scn, null, "Fatura", Gun, sno, 1, 3) { IskontoYuzde2 = 1 };
			Assert.Equal(10.0, d.IskontoYuzde1);
			Assert.Equal("DB.SqlUpdate", d.Save(scn, null).Message);
			EvrakKalemDetayList dl = new EvrakKalemDetayList();
			Assert.True(dl.Load(scn, null, "EvrakTip='Fatura'", "SatirNo").Success);
			Assert.Equal(1.0, dl["Fatura", Gun, sno, 1, 3].IskontoYuzde2);
			Assert.Equal("1", d.Delete(scn, null).Message);
			Assert.True(dl.Load(scn, null, "", "").Success);
			Assert.Equal(2, Assert.Single(dl).SatirNo);
		}
	}
}

public class fenvaNixCekSenetTests
{
	/// <summary>
	/// The two dates used for intake and for the next movement.
	/// </summary>
	private static readonly DateTime s_d1 = new DateTime(2024, 3, 1), s_d2 = new DateTime(2024, 3, 5);

	private static long Cari(SqlConnection scn, string Kod, CariTipi Tip)
	{
		CariKart ck = new CariKart(scn, null, Kod) { Tip = Tip, KisaUnvan = Kod };
		Assert.True(ck.Save(scn, null).Success);
		return ck.ID;
	}

	private static long Kart(SqlConnection scn, string PortfoySNo, CekSenetKarti.CS_Tip Tip)
	{
		// The card stores bank "Ziraat" and CekSenetNo "N" plus the serial, so P1 gives "NP1"; the
		// asserts later look for both in OdemeBilgi. The ID is read back by loading the serial
		// again.
		CekSenetKarti cs = new CekSenetKarti(scn, null, PortfoySNo) { CekSenetTip = Tip, CekSenetNo = "N" + PortfoySNo, Banka = "Ziraat", Tutar = 1000, ParaBirimi = "TL" };
		Assert.True(cs.Save(scn, null).Success);
		return new CekSenetKarti(scn, null, PortfoySNo).ID;
	}

	private static CekSenetHareket Hareket(SqlConnection scn, long CekSenetID, DateTime Tarih, CekSenetHareket.CS_IslemTipi Tip, long CariID, long KarsiCariID, bool Kaydet = true)
	{
		// The movement is keyed by card, date and 1, with an amount of 1000. Passing Kaydet false
		// returns it unsaved, so a test can change it or expect a refusal.
		CekSenetHareket csh = new CekSenetHareket(scn, null, CekSenetID, Tarih, 1) { IslemTipi = Tip, CariID = CariID, KarsiCariID = KarsiCariID, DTutar = 1000 };
		if (Kaydet) Assert.True(csh.Save(scn, null).Success);
		return csh;
	}

	/// <summary>Customer C1's cheque P1 taken into the portfolio PF, then endorsed to supplier T1.</summary>
	private static long GirisCiro(SqlConnection scn, out long Musteri, out long Tedarikci, out long Portfoy)
	{
		Musteri = Cari(scn, "C1", CariTipi.Cari); Tedarikci = Cari(scn, "T1", CariTipi.Tedarikci); Portfoy = Cari(scn, "PF", CariTipi.Kasa);
		long id = Kart(scn, "P1", CekSenetKarti.CS_Tip.CekAlacak);
		Hareket(scn, id, s_d1, CekSenetHareket.CS_IslemTipi.Giris, Musteri, Portfoy);
		Hareket(scn, id, s_d2, CekSenetHareket.CS_IslemTipi.CiroCari, Portfoy, Tedarikci);
		return id;
	}

	[Fact]
	public void ChequeIsTakenInEndorsedAndListedWithItsAccountEntries()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = GirisCiro(scn, out long musteri, out long tedarikci, out long portfoy);
			CekSenetKartiList kl = new CekSenetKartiList();
			Assert.True(kl.Load(scn, null, "", "").Success);
			CekSenetKarti cs = kl["P1"];
			// After intake and endorsement, the card's last status, position, holder and date all
			// reflect the endorsement, while IlkCari still points at the customer.
			Assert.Equal((CekSenetKarti.CS_Durum.Ciro, 210, tedarikci, s_d2), (cs.SonDurum, cs.SonPozisyon, cs.SonCariID, cs.SonIslemTarihi));
			Assert.Equal("C1", cs.IlkCari.Kod);
			Assert.Equal(1L, cs.InUse(scn, null));
			Assert.Equal(0L, new CekSenetKarti(scn, null, "P9").InUse(scn, null));

			CekSenetHareketList hl = new CekSenetHareketList();
			Assert.True(hl.Load(scn, null, "CekSenetID=" + id, "Tarih").Success);
			// Only the movement on s_d2 is flagged as the last one, and a cheque card's movements
			// use the Cek payment type.
			Assert.False(hl[id, s_d1, 1].SonHareket);
			Assert.True(hl[id, s_d2, 1].SonHareket);
			Assert.Equal(CariHareket.CariOdemeTipi.Cek, hl[id, s_d2, 1].CariOdemeTipi);
			Assert.Equal("P1", hl[id, s_d2, 1].CekSenet.PortfoySNo);

			// Each of the two movements posts two account entries whose OdemeBilgi is the bank, a
			// space and the cheque number. The customer gets a 1000 credit and the supplier a 1000
			// debit, each also in the risk totals.
			Assert.Equal(4L, TestDb.Scalar(scn, "select count(*) from CariHareket where OdemeBilgi='Ziraat NP1' and CekSenetID=" + id));
			Assert.Equal(1000.0, CariEkstra.DurumToplamAlacak(scn, null, musteri, s_d2));
			Assert.Equal(1000.0, CariEkstra.DurumToplamRiskAlacak(scn, null, musteri, s_d2));
			Assert.Equal(1000.0, CariEkstra.DurumToplamBorc(scn, null, tedarikci, s_d2));
			Assert.Equal(1000.0, CariEkstra.DurumToplamRiskBorc(scn, null, tedarikci, s_d2));
		}
	}

	[Fact]
	public void OnlyTheLastMovementIsDeletedOrFullyChangedAndTheCardStepsBack()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = GirisCiro(scn, out long musteri, out long tedarikci, out long portfoy);
			// The key matches the stored intake, so the object loads that row; its type and
			// account are then set but not saved. Because it is not the last movement, it cannot
			// be deleted.
			CekSenetHareket ilk = Hareket(scn, id, s_d1, CekSenetHareket.CS_IslemTipi.Iade, tedarikci, 0, false);
			Assert.False(ilk.Delete(scn, null).Success);
			// Saving it with a rate of 2 keeps its stored type and customer account but applies
			// the rate: 1000 × 2 = 2000, on the row and on its account entry with empty KaynakTip.
			ilk.Kur = 2;
			Assert.True(ilk.Save(scn, null).Success);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from CekSenetHareket where IslemTipi=110 and Kur=2 and Tutar=2000 and CariID=" + musteri));
			Assert.Equal(2000.0, TestDb.Scalar(scn, "select Tutar from CariHareket where KaynakTip='' and CSHareketID=" + ilk.ID));

			// Deleting the last movement steps the card back to Portfoy with the portfolio as
			// holder and clears the supplier's totals. Deleting the intake then leaves IslemYok
			// and no account entries at all.
			Assert.True(new CekSenetHareket(scn, null, id, s_d2, 1).Delete(scn, null).Success);
			CekSenetKarti cs = new CekSenetKarti(scn, null, "P1");
			Assert.Equal((CekSenetKarti.CS_Durum.Portfoy, portfoy), (cs.SonDurum, cs.SonCariID));
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, tedarikci, s_d2));
			Assert.Equal(0.0, CariEkstra.DurumToplamRiskBorc(scn, null, tedarikci, s_d2));

			Assert.True(new CekSenetHareket(scn, null, id, s_d1, 1).Delete(scn, null).Success);
			Assert.Equal(CekSenetKarti.CS_Durum.IslemYok, new CekSenetKarti(scn, null, "P1").SonDurum);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			Assert.Equal(0.0, CariEkstra.DurumToplamRiskAlacak(scn, null, musteri, s_d2));
		}
	}

	[Fact]
	public void ChangingTheLastMovementTakesBackItsEntriesAndPostsTheNewOnes()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long id = GirisCiro(scn, out long musteri, out long tedarikci, out long portfoy), diger = Cari(scn, "T2", CariTipi.Tedarikci);
			// Changing the last movement's counter account moves the risk from T1 to T2. The old
			// entries are replaced rather than added to, so there are still four.
			CekSenetHareket csh = new CekSenetHareket(scn, null, id, s_d2, 1) { KarsiCariID = diger };
			Assert.Equal("DB.SqlUpdate", csh.Save(scn, null).Message);
			Assert.Equal(0.0, CariEkstra.DurumToplamRiskBorc(scn, null, tedarikci, s_d2));
			Assert.Equal(1000.0, CariEkstra.DurumToplamRiskBorc(scn, null, diger, s_d2));
			Assert.Equal(4L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			Assert.Equal(diger, new CekSenetKarti(scn, null, "P1").SonCariID);
		}
	}

	[Fact]
	public void AMovementDatedWithAFractionOfASecondIsChangedAndDeletedAsOneRow()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long musteri = Cari(scn, "C1", CariTipi.Cari), portfoy = Cari(scn, "PF", CariTipi.Kasa), id = Kart(scn, "P1", CekSenetKarti.CS_Tip.CekAlacak);
			CekSenetHareket csh = Hareket(scn, id, s_d1.AddMilliseconds(250), CekSenetHareket.CS_IslemTipi.Giris, musteri, portfoy);
			csh.Aciklama = "Degisti";
			Assert.Equal("DB.SqlUpdate", csh.Save(scn, null).Message);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from CekSenetHareket"));

			// A row stored with the fraction is not hit by Delete, which says so, and its entries come back on rollback.
			TestDb.Scalar(scn, "update CekSenetHareket set Tarih='2024-03-01 00:00:00.250'");
			// The delete runs inside a transaction so it can be undone, and the rollback leaves
			// both account entries in place.
			using (SqlTransaction trn = scn.BeginTransaction())
			{
				Assert.Equal("DB.SqlDelete", csh.Delete(scn, trn).Message);
				trn.Rollback();
			}
			Assert.Equal(2L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			// Puts back the whole-second value, after which Delete removes the row and the
			// customer's risk returns to 0.
			TestDb.Scalar(scn, "update CekSenetHareket set Tarih='2024-03-01 00:00:00'");

			Assert.True(csh.Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CekSenetHareket"));
			Assert.Equal(0.0, CariEkstra.DurumToplamRiskAlacak(scn, null, musteri, s_d1));
		}
	}

	[Fact]
	public void LockDateRefusesChequeMovementsOnOrBeforeIt()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long musteri = Cari(scn, "C1", CariTipi.Cari), portfoy = Cari(scn, "PF", CariTipi.Kasa), id = Kart(scn, "P1", CekSenetKarti.CS_Tip.CekAlacak);
			CekSenetHareket giris = Hareket(scn, id, s_d1, CekSenetHareket.CS_IslemTipi.Giris, musteri, portfoy);
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, s_d2);
			// With the lock on s_d2, a new movement on that day is refused, and so is deleting the
			// intake on s_d1; the row and the customer's 1000 risk stay.
			Assert.Equal("SistemKilit", Hareket(scn, id, s_d2, CekSenetHareket.CS_IslemTipi.Iade, portfoy, musteri, false).Save(scn, null).Message);
			Assert.Equal("SistemKilit", giris.Delete(scn, null).Message);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from CekSenetHareket"));
			Assert.Equal(1000.0, CariEkstra.DurumToplamRiskAlacak(scn, null, musteri, s_d2));
		}
	}

	[Fact]
	public void EachMovementTypeSetsItsCardStatusAndOnlyHandingOnesMoveTheHolder()
	{
		// For each movement type, the status it should leave and whether the card passes to the
		// counter account or stays with the portfolio.
		var durumlar = new (CekSenetHareket.CS_IslemTipi Tip, CekSenetKarti.CS_Durum Durum, bool ElDegistirir)[]
		{
			(CekSenetHareket.CS_IslemTipi.Transfer, CekSenetKarti.CS_Durum.Portfoy, true),
			(CekSenetHareket.CS_IslemTipi.CiroTeminat, CekSenetKarti.CS_Durum.Ciro, true),
			(CekSenetHareket.CS_IslemTipi.GeriAlindiTahsilat, CekSenetKarti.CS_Durum.GeriAlindi, true),
			(CekSenetHareket.CS_IslemTipi.KarsiliksizTeminat, CekSenetKarti.CS_Durum.Karsiliksiz, false),
			(CekSenetHareket.CS_IslemTipi.Iade, CekSenetKarti.CS_Durum.Iade, true),
			(CekSenetHareket.CS_IslemTipi.TahsilEdildiKasa, CekSenetKarti.CS_Durum.TahsilEdildi, false),
			(CekSenetHareket.CS_IslemTipi.OdendiCiro, CekSenetKarti.CS_Durum.Odendi, false),
			(CekSenetHareket.CS_IslemTipi.Iptal, CekSenetKarti.CS_Durum.Iptal, false),
			(CekSenetHareket.CS_IslemTipi.ParcaTahsilBanka, CekSenetKarti.CS_Durum.ParcaTahsil, false),
			(CekSenetHareket.CS_IslemTipi.ParcaOdemeKasa, CekSenetKarti.CS_Durum.ParcaOdeme, false),
		};
		using (SqlConnection scn = TestDb.Company())
		{
			long musteri = Cari(scn, "C1", CariTipi.Cari), diger = Cari(scn, "C2", CariTipi.Cari), banka = Cari(scn, "B1", CariTipi.Banka), portfoy = Cari(scn, "PF", CariTipi.Kasa);
			foreach (var d in durumlar)
			{
				// Each type gets its own card, named "P" plus the type's number, so the loop's
				// cards never share movements.
				long id = Kart(scn, "P" + (int)d.Tip, CekSenetKarti.CS_Tip.SenetAlacak);
				Hareket(scn, id, s_d1, CekSenetHareket.CS_IslemTipi.Giris, musteri, portfoy);
				Hareket(scn, id, s_d2, d.Tip, banka, diger);
				CekSenetKarti cs = new CekSenetKarti(scn, null, "P" + (int)d.Tip);
				Assert.Equal((d.Durum, d.ElDegistirir ? diger : portfoy), (cs.SonDurum, cs.SonCariID));
			}
		}
	}

	[Fact]
	public void CashAndBankMovementsPostWithoutCounterAccountAndTakeTheCallersPaymentType()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long musteri = Cari(scn, "C1", CariTipi.Cari), banka = Cari(scn, "B1", CariTipi.Banka), portfoy = Cari(scn, "PF", CariTipi.Kasa);
			long id = Kart(scn, "P1", CekSenetKarti.CS_Tip.SenetAlacak);
			Hareket(scn, id, s_d1, CekSenetHareket.CS_IslemTipi.Giris, musteri, portfoy);
			// For a bill card, intake posts two entries whose OdemeBilgi is just the portfolio
			// serial, under the numeric payment type the query names.
			Assert.Equal(2L, TestDb.Scalar(scn, "select count(*) from CariHareket where OdemeTipi=310 and OdemeBilgi='P1'"));
			CekSenetHareket csh = Hareket(scn, id, s_d2, CekSenetHareket.CS_IslemTipi.TahsilEdildiBanka, banka, musteri, false);
			// The entries on the two sides, loaded without a counter account and ordered by BA:
			// the portfolio side keeps Senet, the bank side takes the caller's Havale, and the
			// portfolio is credited 1000.
			csh.CariOdemeTipi = CariHareket.CariOdemeTipi.Havale;
			Assert.True(csh.Save(scn, null).Success);
			CariHareketList hl = new CariHareketList();
			Assert.True(hl.Load(scn, null, "KarsiCariID=0 and CSHareketID=" + csh.ID, "BA").Success);
			Assert.Equal((portfoy, CariHareket.CariOdemeTipi.Senet), (hl.ToArray()[0].CariID, hl.ToArray()[0].OdemeTipi));
			Assert.Equal((banka, CariHareket.CariOdemeTipi.Havale), (hl.ToArray()[1].CariID, hl.ToArray()[1].OdemeTipi));
			Assert.Equal(1000.0, CariEkstra.DurumToplamAlacak(scn, null, portfoy, s_d2));

			CekSenetHareket parca = Hareket(scn, Kart(scn, "P2", CekSenetKarti.CS_Tip.SenetBorc), s_d2, CekSenetHareket.CS_IslemTipi.ParcaOdemeBanka, banka, musteri, false);
			// A part payment of 400 on a payable bill card posts a 400 credit entry rather than
			// the card's 1000.
			parca.DTutar = 400;
			Assert.True(parca.Save(scn, null).Success);
			Assert.Equal(400.0, TestDb.Scalar(scn, "select Tutar from CariHareket where BA='Alacak' and CSHareketID=" + parca.ID));
		}
	}
}
