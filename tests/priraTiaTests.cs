/*
 * Exercises Araclar helpers and the NesneKayit and EvrakKalemDetay records against a test company
 * database, each test seeding the tables it reads through TestDb. Covered are rounding, the system
 * lock date, a per-unit decimals parameter, and change logging that keeps one row per object. Also
 * covered are column sums and detail rows whose key has an optional last part that falls back to a
 * general row.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using Xunit;

public class priraTiaTests
{
	[Fact]
	public void SayiYuvarlaRoundsHalfAwayFromZeroAsWritten()
	{
		// The double nearest 2.675 lies just below it, so getting 2.68 means rounding follows the
		// digits as written. 2.5 giving 3 rules out round-half-to-even.
		Assert.Equal(2.68, Araclar.SayiYuvarla(2.675, 2));
		Assert.Equal(-2.68, Araclar.SayiYuvarla(-2.675, 2));
		Assert.Equal(3, Araclar.SayiYuvarla(2.5, 0));
	}

	[Fact]
	public void SistemKilitKontrolLocksUpToTheLockDate()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// With no lock parameter row, no date is locked.
			Assert.False(Araclar.SistemKilitKontrol(scn, null, new DateTime(2024, 1, 31)));
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, new DateTime(2024, 1, 31));
			// A time late on the lock day still counts as locked, while the next day does not.
			Assert.True(Araclar.SistemKilitKontrol(scn, null, new DateTime(2024, 1, 31, 18, 0, 0)));
			Assert.False(Araclar.SistemKilitKontrol(scn, null, new DateTime(2024, 2, 1)));
		}
	}

	[Fact]
	public void PrmStk_MiktarOndalikGetirReadsTheUnitsParameter()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "Parametre", "Stok", "MiktarOndalik.KG", "KG", "Sayisal", "", 3.0, DBNull.Value);
			Assert.Equal(3, Araclar.PrmStk_MiktarOndalikGetir(scn, null, "KG", 2));
			// No parameter row exists for AD, so the given default 2 comes back.
			Assert.Equal(2, Araclar.PrmStk_MiktarOndalikGetir(scn, null, "AD", 2));
		}
	}

	[Fact]
	public void NesneKayitKeepsOneRowPerObjectThatTheNextChangeUpdates()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			DateTime dtmIlk = new DateTime(2024, 3, 1, 10, 0, 0);
			Assert.True(new NesneKayit("Stok", "Mamul", 5) { KayitIslem = NesneKayit.KayitIslemTipi.Insert, KayitZamani = dtmIlk }.Save(scn, null).Success);
			Assert.True(new NesneKayit("Stok", "Mamul", 6) { KayitIslem = NesneKayit.KayitIslemTipi.Insert }.Save(scn, null).Success);
			// Object 5 again: its row is updated to Delete with the later time instead of a third
			// row being added.
			Assert.True(new NesneKayit("Stok", "Mamul", 5) { KayitIslem = NesneKayit.KayitIslemTipi.Delete, KayitZamani = dtmIlk.AddHours(1) }.Save(scn, null).Success);
			Assert.Equal(2L, TestDb.Scalar(scn, "select count(*) from NesneKayit"));
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneID=5"));
			Assert.Equal(dtmIlk.AddHours(1), TestDb.Scalar(scn, "select KayitZamani from NesneKayit where NesneID=5"));
		}
	}

	[Fact]
	public void ToplamGetirSumsTheWhereAndGivesZeroForNone()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "MaliyetDagilim", "Personel", "Cari", 1L, 2024, 1, 1L, 40.0);
			TestDb.Insert(scn, "MaliyetDagilim", "Personel", "Cari", 1L, 2024, 1, 2L, 60.0);
			Assert.Equal(100.0, Araclar.ToplamGetir(scn, null, "Yuzde", "MaliyetDagilim", "NesneID=1"));
			// No matching rows give 0.0 rather than a null.
			Assert.Equal(0.0, Araclar.ToplamGetir(scn, null, "Yuzde", "MaliyetDagilim", "NesneID=2"));
		}
	}

	[Fact]
	public void EvrakKalemDetayOfACustomerStaysBesideTheGeneralRow()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			DateTime dtmGun = new DateTime(2024, 3, 1);
			Assert.True(new EvrakKalemDetay("Fatura", dtmGun, "A1", 1) { IskontoYuzde1 = 5 }.Save(scn, null).Success);
			// Adding customer part 3 inserts a second row beside the general one instead of
			// updating it.
			Assert.Equal("DB.SqlInsert", new EvrakKalemDetay("Fatura", dtmGun, "A1", 1, 3) { IskontoYuzde1 = 10 }.Save(scn, null).Message);
			Assert.Equal(10.0, new EvrakKalemDetay(scn, null, "Fatura", dtmGun, "A1", 1, 3).IskontoYuzde1);
			// Part 4 has no row of its own, so the general row's value is read.
			Assert.Equal(5.0, new EvrakKalemDetay(scn, null, "Fatura", dtmGun, "A1", 1, 4).IskontoYuzde1);
			// Message carries the deleted row count; only the part-3 row goes, and reading part 3
			// falls back to the general row again.
			Assert.Equal("1", new EvrakKalemDetay("Fatura", dtmGun, "A1", 1, 3).Delete(scn, null).Message);
			Assert.Equal(5.0, new EvrakKalemDetay(scn, null, "Fatura", dtmGun, "A1", 1, 3).IskontoYuzde1);
		}
	}

	[Fact]
	public void EvrakKalemDetayWithATimeOfDayIsFoundAgain()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			DateTime dtmAn = new DateTime(2024, 3, 1, 10, 15, 30, 250);
			Assert.Equal("DB.SqlInsert", new EvrakKalemDetay("Fatura", dtmAn, "A1", 1) { IskontoYuzde1 = 5 }.Save(scn, null).Message);
			// The second Save finds the stored row, so the date, including its time of day down to
			// milliseconds, matches on lookup.
			Assert.Equal("DB.SqlUpdate", new EvrakKalemDetay("Fatura", dtmAn, "A1", 1) { IskontoYuzde1 = 6 }.Save(scn, null).Message);
			Assert.Equal(6.0, new EvrakKalemDetay(scn, null, "Fatura", dtmAn, "A1", 1).IskontoYuzde1);
			Assert.Equal("1", new EvrakKalemDetay("Fatura", dtmAn, "A1", 1).Delete(scn, null).Message);
		}
	}
}
