/*
 * These xUnit tests save, load, list, change and delete recipes (Recete), recipe lines
 * (ReceteDetay) and production plans (UretimPlan) in a company database opened by
 * TestDb.Company(). Each test opens its own connection and creates rows through two helpers that
 * assert every save succeeds. Results are then checked through object loads, list indexers, the
 * Message of each returned ResultInfo and raw scalar queries. A list's Load reports its row count
 * as that Message string.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using pumaUretim;
using Xunit;

public class pumaUretimTests
{
	/// <summary>
	/// Saves a recipe created with ID 0 and quantity 1; Save fills in the new ID, which callers use
	/// as a foreign key.
	/// </summary>
	private static Recete Recete(SqlConnection scn, string Kod, long StokID)
	{
		Recete recete = new Recete(0, Kod) { Isim = Kod + " recetesi", StokID = StokID, Miktar = 1 };
		Assert.True(recete.Save(scn, null).Success);
		return recete;
	}

	/// <summary>
	/// A line is keyed by recipe, stock and the BayatStok flag, so one stock can appear twice in a
	/// recipe.
	/// </summary>
	private static void Detay(SqlConnection scn, long ReceteID, long StokID, bool BayatStok, double Miktar)
	{
		Assert.True(new ReceteDetay(ReceteID, StokID, BayatStok) { Birim = "KG", Miktar = Miktar }.Save(scn, null).Success);
	}

	[Fact]
	public void RecipesLinesAndPlansAreSavedLoadedListedChangedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Recete ekmek = Recete(scn, "EKMEK", 100);
			Recete simit = Recete(scn, "SIMIT", 101);
			// The second recipe in a fresh database gets ID 2, and the NesneKayit queries below
			// rely on IDs 1 and 2.
			Assert.Equal(2, simit.ID);
			Recete yuklenen = new Recete(scn, null, "EKMEK");
			Assert.Equal(ekmek.ID, yuklenen.ID);
			yuklenen.Isim = "Somun";
			Assert.True(yuklenen.Save(scn, null).Success);
			ReceteList receteler = new ReceteList();
			// Sorted by Kod descending, SIMIT comes before EKMEK, which index 0 checks next.
			Assert.Equal("2", receteler.Load(scn, null, "", "Kod desc").Message);
			Assert.Equal("SIMIT", receteler[0].Kod);
			Assert.Equal("Somun", receteler["EKMEK"].Isim);
			// Saving the loaded recipe a second time logs an Update entry in NesneKayit for recipe
			// 1.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='Recete' and NesneID=1"));

			Detay(scn, ekmek.ID, 1, false, 0.6);
			Detay(scn, ekmek.ID, 2, false, 0.01);
			Detay(scn, simit.ID, 1, false, 0.1);
			// Loading the existing line makes the following Save update it instead of adding a
			// fourth line.
			ReceteDetay detay = new ReceteDetay(scn, null, ekmek.ID, 1, false);
			detay.Miktar = 0.5;
			Assert.True(detay.Save(scn, null).Success);
			ReceteDetayList detaylar = new ReceteDetayList();
			Assert.Equal("2", detaylar.Load(scn, null, "ReceteID=" + ekmek.ID, "StokID").Message);
			Assert.Equal(0.5, detaylar[ekmek.ID, 1L, false].Miktar);
			// Ordered by StokID, index 1 is the stock 2 line, so one EKMEK line remains.
			Assert.True(detaylar[1].Delete(scn, null).Success);
			Assert.Equal("1", detaylar.Load(scn, null, "ReceteID=" + ekmek.ID, "").Message);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='ReceteDetay' and NesneID=1"));

			DateTime dtmTarih = new DateTime(2024, 6, 3, 6, 30, 0);
			Assert.True(new UretimPlan(dtmTarih, 1, 1, 5, 6, ekmek.ID, 100) { UretimMiktar = 200 }.Save(scn, null).Success);
			Assert.True(new UretimPlan(dtmTarih, 1, 2, 5, 6, simit.ID, 101) { UretimMiktar = 50 }.Save(scn, null).Success);
			UretimPlan plan = new UretimPlan(scn, null, dtmTarih, 1, 1, 5, 6, ekmek.ID, 100);
			Assert.Equal(200, plan.UretimMiktar);
			plan.UretimMiktar = 250;
			// A successful update of an existing plan returns DB.SqlUpdate as its message.
			Assert.Equal("DB.SqlUpdate", plan.Save(scn, null).Message);
			UretimPlanList planlar = new UretimPlanList();
			Assert.Equal("2", planlar.Load(scn, null, "VardiyaNo=1", "UretimNo").Message);
			Assert.Equal(250, planlar[dtmTarih, 1, 1, 5L, 6L, ekmek.ID, 100L].UretimMiktar);
			// Delete returns the affected row count as its message.
			Assert.Equal("1", planlar[1].Delete(scn, null).Message);

			// No StokKriter row names SIMIT, so its use count is 0 before it is deleted.
			Assert.Equal(0, simit.InUse(scn, null));
			Assert.True(simit.Delete(scn, null).Success);
			Assert.Equal("1", receteler.Load(scn, null, "", "").Message);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where NesneTip='Recete' and NesneID=2"));
		}
	}

	[Fact]
	public void ReceteSeviyeBelirleRanksARecipeAboveTheRecipesOfItsIngredients()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Recete hamur = Recete(scn, "HAMUR", 10);
			Recete ekmek = Recete(scn, "EKMEK", 20);
			Recete tost = Recete(scn, "TOST", 30);
			// HAMUR makes stock 10, which EKMEK uses. EKMEK makes stock 20, which TOST uses along
			// with stale stock 10. Each level is therefore one above the highest level among its
			// ingredients: 1, 2, 3.
			Detay(scn, hamur.ID, 1, false, 1);
			Detay(scn, ekmek.ID, 10, false, 1);
			Detay(scn, tost.ID, 20, false, 1);
			Detay(scn, tost.ID, 10, true, 1);

			Assert.True(UretimEkstra.ReceteSeviyeBelirle(scn, null, hamur.ID).Success);
			ReceteList receteler = new ReceteList();
			receteler.Load(scn, null, "", "");
			Assert.Equal(1, receteler["HAMUR"].Seviye);
			Assert.Equal(2, receteler["EKMEK"].Seviye);
			Assert.Equal(3, receteler["TOST"].Seviye);
		}
	}

	[Fact]
	public void InUseCountsStockCriteriaThatNameTheRecipe()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Recete recete = Recete(scn, "SOS", 40);
			// The last value is the recipe ID, and InUse counts this row.
			TestDb.Insert(scn, "StokKriter", 7L, "Ekstra", 1, "Sos", 1, "Aci", 0.0, 0.0, recete.ID);
			Assert.Equal(1, recete.InUse(scn, null));
		}
	}

	[Fact]
	public void FreshAndStaleLinesOfOneStockStayApart()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Detay(scn, 1, 5, false, 2);
			// The fresh and stale lines differ only in BayatStok, so the delete below removes just
			// the stale one.
			Detay(scn, 1, 5, true, 3);
			Assert.Equal(3, new ReceteDetay(scn, null, 1, 5, true).Miktar);
			Assert.True(new ReceteDetay(1, 5, true).Delete(scn, null).Success);
			Assert.Equal(2, new ReceteDetay(scn, null, 1, 5, false).Miktar);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from ReceteDetay"));
		}
	}

	[Fact]
	public void AMissingRecipeIsNotFoundAndABadOrderFailsAsSqlSelect()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// A filter that matches nothing returns Data.NotFound.
			Assert.Equal("Data.NotFound", new Recete().Load(scn, null, "Kod='YOK'").Message);
			ReceteList receteler = new ReceteList();
			// Ordering by Sira makes the select fail, and the failure comes back as a message with
			// Success false.
			ResultInfo ri = receteler.Load(scn, null, "", "Sira");
			Assert.False(ri.Success);
			Assert.Equal("DB.SqlSelect", ri.Message);
		}
	}
}
