using System;
using System.Data.SqlClient;
using priraTia;
using fenvaNix;
using ixmeNia;
using Xunit;

public class fenvaNixTests
{
	private static CariKart Kart(SqlConnection scn, string Kod, CariTipi Tip)
	{
		CariKart ck = new CariKart(scn, null, Kod) { Tip = Tip, KisaUnvan = Kod + " Ltd" };
		Assert.True(ck.Save(scn, null).Success);
		return ck;
	}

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
			ResultInfo ri = kartlar.Load(scn, null, "Tip>=70", "Kod desc");
			Assert.True(ri.Success);
			Assert.Equal("4", ri.Message);
			Assert.Equal(CariKart.CariKDVSekli.Dahil, kartlar["C70"].KDVSekli);
			Assert.Equal(CariKart.CariOdemeGun.Aylik, kartlar["C70"].OdemeGun);
			Assert.Equal(45, kartlar["C70"].VadeGun);
			Assert.Equal(kasa.ID, kartlar["C70"].ID);

			KasaBanka kb1 = new KasaBanka(kasa.ID) { Tip = KasaBanka.KasaBankaTip.Kasa };
			Assert.True(kb1.Save(scn, null).Success);
			KasaBanka kb2 = new KasaBanka(kartlar["C80"].ID) { Tip = KasaBanka.KasaBankaTip.Banka, Banka = "Ziraat", IBAN = "TR01", ParaBirimi = "USD", RefCariID = kasa.ID };
			Assert.True(kb2.Save(scn, null).Success);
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

			Assert.Equal(1, kasa.InUse(scn, null));
			Assert.Equal(0, kb2.InUse(scn, null));
			Assert.True(kb2.Delete(scn, null).Success);
			Assert.True(kbl.Load(scn, null, "", "").Success);
			Assert.Single(kbl);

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
			CariHareket borc = Hareket(id, d1, "Borc", 100);
			borc.IslemTipi = CariHareket.CariIslemTipi.Satis;
			Assert.True(borc.Save(scn, null).Success);
			CariHareket alacak = Hareket(id, d2, "Alacak", 30);
			alacak.IslemTipi = CariHareket.CariIslemTipi.Tahsilat;
			alacak.OdemeTipi = CariHareket.CariOdemeTipi.Nakit;
			Assert.True(alacak.Save(scn, null).Success);

			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d1));
			Assert.Equal(0.0, CariEkstra.DurumToplamAlacak(scn, null, id, d1));
			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			Assert.Equal(30.0, CariEkstra.DurumToplamAlacak(scn, null, id, d2.AddDays(3)));
			Assert.Equal(d2, CariEkstra.DurumSonKayit(scn, null, id));
			Assert.Equal(d2, TestDb.Scalar(scn, "select Tarih from NesneIslem where IslemKod='CH.210' and CariID=" + id));

			CariHareketList hl = new CariHareketList();
			Assert.True(hl.Load(scn, null, "CariID=" + id, "Tarih").Success);
			Assert.Equal(2, hl.Count);
			Assert.Equal(CariHareket.CariOdemeTipi.Nakit, hl[alacak.ID].OdemeTipi);
			Assert.Equal(CariHareket.CariIslemTipi.Satis, hl.ToArray()[0].IslemTipi);

			CariDurumList dl = new CariDurumList();
			Assert.True(dl.Load(scn, null, "CariID=" + id, "Tarih").Success);
			Assert.Equal(2, dl.Count);
			Assert.Equal(30.0, dl[id, d2, "TL"].ToplamAlacak);

			NesneBilgi nb = new NesneBilgi("ParaSayim", "CariHareket", borc.ID, 1) { Baslik = "100", SayisalDeger = 1 };
			Assert.True(nb.Save(scn, null).Success);
			CariHareket sil = new CariHareket(scn, null, borc.ID);
			Assert.True(sil.Delete(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
			Assert.Equal(30.0, CariEkstra.DurumToplamAlacak(scn, null, id, d2));
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from NesneBilgi"));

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
			TestDb.Insert(scn, "NesneVergiIstisna", "CariKart", ck.ID, 0, 301, "Ihracat");
			TestDb.Insert(scn, "NesneVergiIstisna", "CariKart", ck.ID, 1, 350, "Diger");
			TestDb.Insert(scn, "NesneVergiIstisna", "StokKarti", ck.ID, 0, 350, "Stok");
			Assert.True(ck.Save(scn, null).Success);
			NesneVergiIstisnaList nvl = new NesneVergiIstisnaList();
			Assert.True(nvl.Load(scn, null, "NesneTip='CariKart'", "").Success);
			Assert.Equal(2, nvl.Count);
			ck.KDVSekli = CariKart.CariKDVSekli.Haric;
			Assert.True(ck.Save(scn, null).Success);
			Assert.True(nvl.Load(scn, null, "", "").Success);
			Assert.Equal("StokKarti", Assert.Single(nvl).NesneTip);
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
			ResultInfo ri = Hareket(id, new DateTime(2024, 3, 1, 15, 0, 0), "Borc", 10).Save(scn, null);
			Assert.False(ri.Success);
			Assert.Equal("SistemKilit", ri.Message);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			CariHareket ch = Hareket(id, new DateTime(2024, 3, 2), "Borc", 10);
			Assert.True(ch.Save(scn, null).Success);
			TestDb.Scalar(scn, "update Parametre set TarihSaatDeger='2024-03-02'");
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
			Assert.True(CariEkstra.DurumKaydet(scn, null, ck.ID, d, 0, 0, 50, 20).Success);
			Assert.Equal(1, ck.InUse(scn, null));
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
			CariHareket ch = new CariHareket { CariID = id, Tarih = d, BA = "Borc", ParaBirimi = "USD", DTutar = 100, Kur = 32.5 };
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(3250.0, TestDb.Scalar(scn, "select Tutar from CariHareket"));
			Assert.Equal(100.0, CariEkstra.DurumToplamBorc(scn, null, id, d, "USD"));
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d));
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
			ch.IslemTipi = CariHareket.CariIslemTipi.Virman;
			ch.KarsiCariID = b;
			Assert.True(ch.Save(scn, null).Success);
			CariHareketList hl = new CariHareketList();
			Assert.True(hl.Load(scn, null, "KaynakTip='KarsiHareket' and KaynakID=" + ch.ID, "").Success);
			Assert.Equal("Alacak", Assert.Single(hl).BA);
			Assert.Equal(200.0, CariEkstra.DurumToplamBorc(scn, null, a, d));
			Assert.Equal(200.0, CariEkstra.DurumToplamAlacak(scn, null, b, d));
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
			ch = new CariHareket(scn, null, ch.ID) { Tarih = d2, DTutar = 70 };
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(0.0, CariEkstra.DurumToplamBorc(scn, null, id, d1));
			Assert.Equal(70.0, CariEkstra.DurumToplamBorc(scn, null, id, d2));
		}
	}

	[Fact]
	public void BalancesLandOnTheParentAccountInForceOnTheDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			long ust = Kart(scn, "U1", CariTipi.Bayi).ID, alt = Kart(scn, "C1", CariTipi.Cari).ID;
			TestDb.Insert(scn, "NesneBaglanti", "Cari", "CariKart", alt, "UstCari_1", ust, "TarihSaat", DBNull.Value, DBNull.Value, new DateTime(2024, 3, 2));
			Assert.True(Hareket(alt, new DateTime(2024, 3, 1), "Borc", 40).Save(scn, null).Success);
			CariHareket ch = Hareket(alt, new DateTime(2024, 3, 2), "Borc", 60);
			Assert.True(ch.Save(scn, null).Success);
			Assert.Equal(ust, ch.UstCariID);
			Assert.Equal(40.0, CariEkstra.DurumToplamBorc(scn, null, alt, new DateTime(2024, 3, 2)));
			Assert.Equal(60.0, CariEkstra.DurumToplamBorc(scn, null, ust, new DateTime(2024, 3, 2)));
		}
	}
}
