/*
 * Round-trips MaliyetGurup, MaliyetDagilim, MaliyetSonuc and Masraf records on a test company
 * database. It then checks that MaliyetSonuc refuses changes in a locked period and which table
 * columns make a MaliyetGurup or a Masraf count as in use. It also checks under which NesneKayit
 * type a Masraf change is logged. Rows for the InUse checks come from Satir, which zeroes every
 * column but one, so a single column carries the ID being looked for.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using pumaMaliyet;
using Xunit;

public class pumaMaliyetTests
{
	[Fact]
	public void CostingRecordsSaveLoadChangeListAndDelete()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// ID 0 has Save assign one; G2 later reads back as ID 2.
			Assert.Equal("DB.SqlInsert", new MaliyetGurup(0, "G1") { Isim = "Genel", Aktif = true }.Save(scn, null).Message);
			Assert.True(new MaliyetGurup(0, "G2") { Isim = "Uretim", Rapor = true }.Save(scn, null).Success);
			MaliyetGurup g = new MaliyetGurup(scn, null, "G2");
			Assert.Equal(2L, g.ID);
			Assert.True(g.Rapor);
			g.Isim = "Imalat";
			Assert.Equal("DB.SqlUpdate", g.Save(scn, null).Message);
			MaliyetGurupList gruplar = new MaliyetGurupList();
			Assert.Equal("2", gruplar.Load(scn, null, "", "Kod desc").Message);
			Assert.Equal("G2", gruplar[0].Kod);
			Assert.Equal("Imalat", gruplar["G2"].Isim);
			Assert.True(gruplar["G1"].Aktif);

			// The two rows share every key part but the last, 1 and 2.
			Assert.True(new MaliyetDagilim("Personel", "Cari", 7, 2024, 3, 1) { Yuzde = 40 }.Save(scn, null).Success);
			Assert.True(new MaliyetDagilim("Personel", "Cari", 7, 2024, 3, 2) { Yuzde = 50 }.Save(scn, null).Success);
			MaliyetDagilim d = new MaliyetDagilim(scn, null, "Personel", "Cari", 7, 2024, 3, 2);
			Assert.Equal(50.0, d.Yuzde);
			d.Yuzde = 60;
			Assert.Equal("DB.SqlUpdate", d.Save(scn, null).Message);
			MaliyetDagilimList dagilimlar = new MaliyetDagilimList();
			Assert.Equal("2", dagilimlar.Load(scn, null, "NesneID=7", "GurupID").Message);
			Assert.Equal(60.0, dagilimlar["Personel", "Cari", 7, 2024, 3, 2].Yuzde);
			// Ordered by GurupID, index 0 is the row for group 1; the Message is the deleted row
			// count.
			Assert.Equal("1", dagilimlar[0].Delete(scn, null).Message);

			Assert.True(new MaliyetSonuc(2024, 3, 1, 10) { Hammadde = 5, MaliyetGurupID = 2 }.Save(scn, null).Success);
			// A second period for UrunID 10, so ordering by MaliyetAy desc puts this row first.
			Assert.True(new MaliyetSonuc(2024, 4, 1, 10) { Hammadde = 6 }.Save(scn, null).Success);
			MaliyetSonuc s = new MaliyetSonuc(scn, null, 2024, 3, 1, 10);
			Assert.Equal(2L, s.MaliyetGurupID);
			s.BirimMaliyet = 2.5;
			Assert.Equal("DB.SqlUpdate", s.Save(scn, null).Message);
			MaliyetSonucList sonuclar = new MaliyetSonucList();
			Assert.Equal("2", sonuclar.Load(scn, null, "UrunID=10", "MaliyetAy desc").Message);
			Assert.Equal(6.0, sonuclar[0].Hammadde);
			Assert.Equal(2.5, sonuclar[2024, 3, 1, 10].BirimMaliyet);
			Assert.Equal("1", sonuclar[0].Delete(scn, null).Message);

			Masraf m1 = new Masraf(0, "KIRA") { Isim = "Kira", MHK = "770", Fonksiyon = Masraf.IsletmeFonksiyonu.Yonetim };
			Masraf m2 = new Masraf(0, "ISIK") { Isim = "Elektrik" };
			Assert.True(m1.Save(scn, null).Success);
			Assert.True(m2.Save(scn, null).Success);
			Assert.Equal(2L, m2.ID);
			Masraf m = new Masraf(scn, null, "KIRA");
			Assert.Equal(Masraf.IsletmeFonksiyonu.Yonetim, m.Fonksiyon);
			m.Isim = "Depo kirasi";
			Assert.True(m.Save(scn, null).Success);
			MasrafList masraflar = new MasrafList();
			Assert.Equal("2", masraflar.Load(scn, null, "", "Kod").Message);
			Assert.Equal("Depo kirasi", masraflar["KIRA"].Isim);
			Assert.Equal(1L, masraflar["KIRA"].ID);
			// ISIK and group G2 are removed, leaving KIRA and G1 as the counts below show.
			Assert.True(masraflar["ISIK"].Delete(scn, null).Success);
			Assert.True(g.Delete(scn, null).Success);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from Masraf"));
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from MaliyetGurup"));
		}
	}

	[Fact]
	public void MaliyetSonucSaveAndDeleteRefuseALockedPeriod()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			MaliyetSonuc ocak = new MaliyetSonuc(2024, 1, 1, 10) { Hammadde = 5 };
			Assert.True(ocak.Save(scn, null).Success);
			// Locks everything up to 31 January, after the January result was saved.
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, new DateTime(2024, 1, 31));
			ocak.Hammadde = 9;
			ResultInfo ri = ocak.Save(scn, null);
			Assert.False(ri.Success);
			// Save refuses the locked period with SistemKilit, Delete does the same, and the
			// stored value stays 5.
			Assert.Equal("SistemKilit", ri.Message);
			Assert.Equal("SistemKilit", ocak.Delete(scn, null).Message);
			Assert.Equal(5.0, new MaliyetSonuc(scn, null, 2024, 1, 1, 10).Hammadde);
			// February lies after the lock date, so it can still be saved.
			Assert.True(new MaliyetSonuc(2024, 2, 1, 10).Save(scn, null).Success);
		}
	}

	/// <summary>A row of Count zeros with one value set, as input for the InUse checks.</summary>
	private static object[] Satir(int Count, int Index, object Value)
	{
		object[] values = new object[Count];
		Array.Fill(values, (object)0);
		// Index is zero-based: Satir(30, 29, 1L) sets the last of 30 columns.
		values[Index] = Value;
		return values;
	}

	[Fact]
	public void MaliyetGurupInUseLooksAtStockCardsDistributionsAndResults()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// Group 1 appears in StokKarti's last column, group 2 as the last key part of a
			// MaliyetDagilim row, and group 3 in MaliyetSonuc's last column. Group 4 appears
			// nowhere.
			TestDb.Insert(scn, "StokKarti", Satir(30, 29, 1L));
			TestDb.Insert(scn, "MaliyetDagilim", "Personel", "Cari", 7L, 2024, 3, 2L, 100.0);
			TestDb.Insert(scn, "MaliyetSonuc", Satir(18, 17, 3L));
			Assert.Equal(1, new MaliyetGurup(1, "G1").InUse(scn, null));
			Assert.Equal(1, new MaliyetGurup(2, "G2").InUse(scn, null));
			Assert.Equal(1, new MaliyetGurup(3, "G3").InUse(scn, null));
			Assert.Equal(0, new MaliyetGurup(4, "G4").InUse(scn, null));
		}
	}

	[Fact]
	public void MasrafInUseLooksAtItsColumnsInMovementsAndPools()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "CariHareket", Satir(38, 29, 1L));
			TestDb.Insert(scn, "StokHareket", Satir(70, 52, 2L));
			TestDb.Insert(scn, "HavuzCari", Satir(17, 4, 3L));
			object[] havuzStok = Satir(49, 6, 4L);
			// Column 4 of HavuzStok also holds 5, yet Masraf 5 is expected unused, so InUse does
			// not read that column.
			havuzStok[4] = 5L;
			TestDb.Insert(scn, "HavuzStok", havuzStok);
			// Masraf 1 to 4 each sit in one column of CariHareket, StokHareket, HavuzCari and
			// HavuzStok.
			for (long id = 1; id <= 4; id++)
				Assert.Equal(1, new Masraf(id, "M" + id).InUse(scn, null));
			Assert.Equal(0, new Masraf(5, "M5").InUse(scn, null));
		}
	}

	[Fact]
	public void MasrafSaveAndDeleteRecordTheChangeUnderItsType()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Masraf merkez = new Masraf(0, "URETIM") { Merkez = true };
			Assert.True(merkez.Save(scn, null).Success);
			Assert.True(new Masraf(0, "KIRA").Save(scn, null).Success);
			// A Masraf without Merkez is logged under NesneTip Masraf.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Insert, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='Masraf' and NesneID=2"));
			Assert.True(merkez.Save(scn, null).Success);
			Masraf kopya = new Masraf(0, "URETIM") { Merkez = true };
			Assert.True(kopya.Save(scn, null).Success);
			// Saving a new object with an existing Kod takes over the stored ID, so no second row
			// is added.
			Assert.Equal(merkez.ID, kopya.ID);
			// With Merkez set, changes are logged under MasrafMerkezi.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='MasrafMerkezi' and NesneID=1"));
			Assert.True(merkez.Delete(scn, null).Success);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='MasrafMerkezi' and NesneID=1"));
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from Masraf"));
		}
	}
}
