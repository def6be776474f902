/*
 * Runs AracKarti, AracGuzergah, AracGuzergahDetay, SevkiyatPlan, SevkiyatKayit and AracKilometre
 * through a round trip on a test company database. Two of each are saved, then one is reloaded by
 * key, changed and saved again, and the lists load and index them. Finally one of each is deleted.
 * Other tests check which rows make an AracGuzergah count as in use, that SevkiyatKayit's Aktif
 * flag is part of its key, and how Load reports a missing key or a failing where clause.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using pumaArac;
using Xunit;

public class pumaAracTests
{
	/// <summary>
	/// One timestamp shared by every SevkiyatKayit and AracKilometre key, so later lookups rebuild
	/// the same key.
	/// </summary>
	private static readonly DateTime s_dtmTarih = new DateTime(2024, 5, 6, 8, 30, 0);

	/// <summary>
	/// Reads the last logged operation for one object from NesneKayit. The arguments are spliced
	/// into the SQL text, so they must not contain quotes.
	/// </summary>
	private static object Islem(SqlConnection scn, string KayitTip, string NesneTip, long NesneID)
	{
		return TestDb.Scalar(scn, "select KayitIslem from NesneKayit where KayitTip='" + KayitTip + "' and NesneTip='" + NesneTip + "' and NesneID=" + NesneID);
	}

	[Fact]
	public void VehiclesRoutesAndShipmentsAreSavedLoadedChangedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			for (int i = 1; i <= 2; i++)
			{
				Assert.True(new AracKarti("34 AB " + i) { DepoID = i, Marka = "Ford", Model = "Transit" }.Save(scn, null).Success);
				// ID 0 lets Save assign one; G2 later reads back as ID 2, so IDs follow save order
				// here.
				Assert.True(new AracGuzergah(0, "G" + i) { Isim = "Rota " + i }.Save(scn, null).Success);
				// Both details belong to AracGuzergah 1, with order numbers 1 and 2 and CariID 11
				// and 12.
				Assert.True(new AracGuzergahDetay(1, i) { Bolge = "B" + i, CariID = 10 + i, Mesafe = 2.5 * i }.Save(scn, null).Success);
				Assert.True(new SevkiyatPlan("P1", 10 + i, 20) { Miktar1 = i, Birim1 = "AD" }.Save(scn, null).Success);
				// Only the fifth key part varies, so the two records differ by that alone.
				Assert.True(new SevkiyatKayit(s_dtmTarih, 1, 1, 5, i, true, 0) { GuzergahID = 1, CariID = 10 + i, StokID = 20 }.Save(scn, null).Success);
				Assert.True(new AracKilometre(1, s_dtmTarih, i) { SurucuID = 5, Gidis = 1000 * i, Donus = 1000 * i + 40 }.Save(scn, null).Success);
			}

			// Each record is reloaded by key, changed and saved; the expected DB.SqlUpdate shows
			// the existing row was found.
			AracKarti arac = new AracKarti(scn, null, "34 AB 1");
			arac.Model = "Custom";
			Assert.True(arac.Save(scn, null).Success);
			AracGuzergah guzergah = new AracGuzergah(scn, null, "G2");
			Assert.Equal(2L, guzergah.ID);
			guzergah.DinamikSevkiyat = true;
			Assert.True(guzergah.Save(scn, null).Success);
			AracGuzergahDetay detay = new AracGuzergahDetay(scn, null, 1, 2);
			Assert.Equal(12L, detay.CariID);
			detay.Mesafe = 7;
			Assert.True(detay.Save(scn, null).Success);
			SevkiyatPlan plan = new SevkiyatPlan(scn, null, "P1", 12, 20);
			Assert.Equal(2.0, plan.Miktar1);
			plan.Miktar1 = 3;
			Assert.Equal("DB.SqlUpdate", plan.Save(scn, null).Message);
			SevkiyatKayit kayit = new SevkiyatKayit(scn, null, s_dtmTarih, 1, 1, 5, 2, true, 0);
			Assert.Equal(12L, kayit.CariID);
			kayit.Iade = true;
			Assert.Equal("DB.SqlUpdate", kayit.Save(scn, null).Message);
			AracKilometre km = new AracKilometre(scn, null, 1, s_dtmTarih, 2);
			Assert.Equal(2000.0, km.Gidis);
			km.Donus = 2055;
			Assert.Equal("DB.SqlUpdate", km.Save(scn, null).Message);

			AracKartiList araclar = new AracKartiList();
			// Message carries the row count; Plaka desc puts 34 AB 2 first.
			Assert.Equal("2", araclar.Load(scn, null, "", "Plaka desc").Message);
			Assert.Equal("34 AB 2", araclar[0].Plaka);
			Assert.Equal("Custom", araclar["34 AB 1"].Model);
			AracGuzergahList guzergahlar = new AracGuzergahList();
			Assert.Equal("2", guzergahlar.Load(scn, null, "", "Kod").Message);
			Assert.True(guzergahlar["G2"].DinamikSevkiyat);
			Assert.Equal(1L, guzergahlar["G1"].ID);
			AracGuzergahDetayList detaylar = new AracGuzergahDetayList();
			Assert.Equal("2", detaylar.Load(scn, null, "GuzergahID=1", "SiraNo").Message);
			Assert.Equal(7.0, detaylar[1L, 2].Mesafe);
			SevkiyatPlanList planlar = new SevkiyatPlanList();
			Assert.Equal("2", planlar.Load(scn, null, "Kod='P1'", "CariID").Message);
			Assert.Equal(3.0, planlar["P1", 12L, 20L].Miktar1);
			SevkiyatKayitList kayitlar = new SevkiyatKayitList();
			Assert.Equal("2", kayitlar.Load(scn, null, "GuzergahID=1", "SatirNo").Message);
			Assert.True(kayitlar[s_dtmTarih, 1, 1L, 5L, 2, true, 0].Iade);
			AracKilometreList kmler = new AracKilometreList();
			Assert.Equal("2", kmler.Load(scn, null, "AracID=1", "SevkNo").Message);
			Assert.Equal(2055.0, kmler[1L, s_dtmTarih, 2].Donus);

			// One of each record is deleted, leaving one row per table. AracGuzergah is not
			// deleted, so it is left out of the counts.
			Assert.True(arac.Delete(scn, null).Success);
			Assert.True(detay.Delete(scn, null).Success);
			Assert.Equal("1", plan.Delete(scn, null).Message);
			Assert.Equal("1", kayit.Delete(scn, null).Message);
			Assert.Equal("1", km.Delete(scn, null).Message);
			foreach (string strTablo in new[] { "AracKarti", "AracGuzergahDetay", "SevkiyatPlan", "SevkiyatKayit", "AracKilometre" })
				Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from " + strTablo));

			// The log keeps the latest operation per object: NesneID 1 ends at Delete, while the
			// untouched NesneID 2 stays at Insert.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, Islem(scn, "Depo", "Arac", 1));
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Insert, Islem(scn, "Depo", "Arac", 2));
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Insert, Islem(scn, "Guzergah", "Guzergah", 1));
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Islem(scn, "Guzergah", "Guzergah", 2));
			// Changing and then deleting a detail of AracGuzergah 1 is logged as an Update of
			// NesneID 1 under GuzergahDetay.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Islem(scn, "Guzergah", "GuzergahDetay", 1));
		}
	}

	[Fact]
	public void GuzergahInUseCountsLinksShipmentsAndPoolRecordsOfThatRouteOnly()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			AracGuzergah[] guzergahlar = new AracGuzergah[4];
			for (int i = 0; i < 4; i++)
			{
				guzergahlar[i] = new AracGuzergah(0, "G" + i);
				Assert.True(guzergahlar[i].Save(scn, null).Success);
			}
			// The link of type Guzergah points at the second AracGuzergah. The Depo link carries
			// the first one's ID but, as the expected 0 shows, is not counted.
			TestDb.Insert(scn, "NesneBaglanti", "Cari", "Cari", 7L, "Guzergah", guzergahlar[1].ID, "Metin", "", 0.0, DBNull.Value);
			TestDb.Insert(scn, "NesneBaglanti", "Cari", "Cari", 7L, "Depo", guzergahlar[0].ID, "Metin", "", 0.0, DBNull.Value);
			Assert.True(new SevkiyatKayit(s_dtmTarih, 1, 1, 5, 1, true, 0) { GuzergahID = guzergahlar[2].ID }.Save(scn, null).Success);
			// A HavuzIslem row holding the fourth AracGuzergah's ID among its columns.
			TestDb.Insert(scn, "HavuzIslem", 1L, "POS", s_dtmTarih, "", "", "", s_dtmTarih, 0L, 0L, guzergahlar[3].ID, 0L, 0L, 0L, 0L, 0L, 0, 0, 0L, "", s_dtmTarih, "", s_dtmTarih, s_dtmTarih, "", "TL", 1.0, "G", "B", false, "");

			Assert.Equal(0L, guzergahlar[0].InUse(scn, null));
			for (int i = 1; i < 4; i++)
				Assert.Equal(1L, guzergahlar[i].InUse(scn, null));
		}
	}

	[Fact]
	public void SevkiyatKayitKeysOnAktifInLoadSaveAndDelete()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Assert.True(new SevkiyatKayit(s_dtmTarih, 1, 1, 5, 1, true, 0) { CariID = 11 }.Save(scn, null).Success);
			// Differing only by Aktif, this is a second row, not an update of the first.
			Assert.Equal("DB.SqlInsert", new SevkiyatKayit(s_dtmTarih, 1, 1, 5, 1, false, 0) { CariID = 12 }.Save(scn, null).Message);

			SevkiyatKayit pasif = new SevkiyatKayit(scn, null, s_dtmTarih, 1, 1, 5, 1, false, 0);
			Assert.Equal(12L, pasif.CariID);
			Assert.Equal("1", pasif.Delete(scn, null).Message);
			// Deleting the Aktif false record leaves the Aktif true one intact.
			Assert.Equal(11L, new SevkiyatKayit(scn, null, s_dtmTarih, 1, 1, 5, 1, true, 0).CariID);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from SevkiyatKayit"));
		}
	}

	[Fact]
	public void LoadTellsAMissingKeyAndFailsOnABadWhere()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Assert.True(new AracKarti("34 AB 1").Save(scn, null).Success);
			// A missing key is not a failure: Success stays true and Message is Data.NotFound.
			ResultInfo ri = new AracKarti().Load(scn, null, "Plaka='34 AB 9'");
			Assert.True(ri.Success);
			Assert.Equal("Data.NotFound", ri.Message);

			AracKartiList araclar = new AracKartiList();
			// A column the table lacks makes the select fail, and the list is left empty.
			ri = araclar.Load(scn, null, "Plakka='34 AB 1'", "");
			Assert.False(ri.Success);
			Assert.Equal("DB.SqlSelect", ri.Message);
			Assert.Empty(araclar);
		}
	}
}
