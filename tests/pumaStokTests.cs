/*
 * Tests the stock layer on connections from TestDb.Company: cards with groups, units, barcodes,
 * criteria and account definitions; warehouses; barcode parsing; movements and the per-day status
 * they keep; price lists; document totals and shipment price corrections; and average and cost
 * prices. Most tests save through the classes, then read back through the list classes or straight
 * from tables with TestDb.Scalar. Many expectations rely on IDs being handed out from 1 in save
 * order, so adding a save earlier in a test shifts the IDs the asserts name.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using pumaStok;
using Xunit;
using IslemTipi = pumaStok.StokHareket.StokIslemTipi;

public class pumaStokTests
{
	/// <summary>
	/// Saves a card with unit "KG" and 10% VAT and asserts success, so callers get a card with its
	/// ID set.
	/// </summary>
	private static StokKarti Kart(SqlConnection scn, string Kod, StokTipi Tip)
	{
		StokKarti kart = new StokKarti(0, Kod) { Tip = Tip, Isim = Kod + " adi", Birim = "KG", KDVYuzde = 10 };
		Assert.True(kart.Save(scn, null).Success);
		return kart;
	}

	/// <summary>
	/// Saves a 1 KG movement tagged KaynakTip "Parti" with KaynakID as the batch number and Marka
	/// as the brand, the fields PartiNo_Bul and KodMarka_Getir read.
	/// </summary>
	private static void Hareket(SqlConnection scn, DateTime Tarih, long StokID, long DepoID, string GC, long KaynakID, string Marka)
	{
		StokHareket hareket = new StokHareket { Tarih = Tarih, StokID = StokID, DepoID = DepoID, GC = GC, Miktar1 = 1, Birim1 = "KG", Miktar2 = 1, Birim2 = "KG", KaynakTip = "Parti", KaynakID = KaynakID, Marka = Marka };
		Assert.True(hareket.Save(scn, null, false, false).Success);
	}

	/// <summary>
	/// Reads one field of the NesneKayit log row for an object type and ID.
	/// </summary>
	private static object Kayit(SqlConnection scn, string KayitTip, long NesneID, string Alan)
	{
		return TestDb.Scalar(scn, "select " + Alan + " from NesneKayit where KayitTip='" + KayitTip + "' and NesneID=" + NesneID);
	}

	[Fact]
	public void StockCardsWithGroupsUnitsBarcodesCriteriaAndAccountDefinitions()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokGurupTanim gida = new StokGurupTanim(0, 0, "GIDA") { Isim = "Gida" };
			StokGurupTanim icecek = new StokGurupTanim(0, 0, "ICECEK") { Isim = "Icecek" };
			Assert.True(gida.Save(scn, null).Success);
			Assert.True(icecek.Save(scn, null).Success);
			// A second group with ID 0 and the same parent and code is not inserted: Save updates
			// the first and takes its ID, which also turns gida's log entry into an Update.
			StokGurupTanim gidaTekrar = new StokGurupTanim(0, 0, "GIDA") { Isim = "Gida" };
			Assert.True(gidaTekrar.Save(scn, null).Success);
			Assert.Equal(gida.ID, gidaTekrar.ID);
			StokGurupTanim unlu = new StokGurupTanim(0, gida.ID, "UNLU") { Isim = "Unlu", SiraNo = 2 };
			Assert.True(unlu.Save(scn, null).Success);
			StokGurupTanimList gruplar = new StokGurupTanimList();
			// GurupID holds the parent group, so this lists the subgroups of gida.
			Assert.Equal("1", gruplar.Load(scn, null, "GurupID=" + gida.ID, "Kod").Message);
			Assert.Equal(2, gruplar[gida.ID, "UNLU"].SiraNo);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Kayit(scn, "StokGurup", gida.ID, "KayitIslem"));

			// One card per StokTipi value, saved in enum order; the "8" below, the Demirbas card
			// being ID 7 and Genel being ID 8 all follow from that order and count.
			foreach (StokTipi tip in Enum.GetValues(typeof(StokTipi))) Kart(scn, tip.ToString(), tip);
			StokKartiList kartlar = new StokKartiList();
			Assert.Equal("8", kartlar.Load(scn, null, "", "ID desc").Message);
			foreach (StokTipi tip in Enum.GetValues(typeof(StokTipi))) Assert.Equal(tip, kartlar[tip.ToString()].Tip);
			Assert.Equal("Demirbas", Kayit(scn, "Stok", 7, "NesneTip"));

			StokKarti urun = kartlar["Urun"];
			// SetGroups refuses a subgroup whose parent is not the given group: unlu hangs under
			// gida, not icecek.
			Assert.False(urun.SetGroups(icecek, unlu));
			Assert.True(urun.SetGroups(gida, unlu));
			urun.Isim = "Ekmek";
			Assert.True(urun.Save(scn, null).Success);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Kayit(scn, "Stok", urun.ID, "KayitIslem"));
			Assert.True(new StokBirim(urun.ID, "KOLI") { Carpan = 20, Bolen = 1 }.Save(scn, null).Success);
			Assert.True(new StokBirim(urun.ID, "PKT") { Carpan = 5, Bolen = 1, Siparis = true }.Save(scn, null).Success);
			// One barcode per BarkodTipi value; the count of 5 below is that number of values.
			foreach (StokBarkod.BarkodTipi tip in Enum.GetValues(typeof(StokBarkod.BarkodTipi)))
				Assert.True(new StokBarkod(urun.ID, "KG", "869" + (int)tip) { BarkodTip = tip }.Save(scn, null).Success);
			Assert.True(new StokKriter(urun.ID, "Boy", 1, 2) { Gurup = "Boy", Kriter = "Buyuk", FiyatYuzde = 10 }.Save(scn, null).Success);
			Assert.True(new StokKriter(urun.ID, "Boy", 1, 1) { Gurup = "Boy", Kriter = "Kucuk" }.Save(scn, null).Success);

			StokKarti ekmek = new StokKarti(scn, null, "Urun");
			Assert.Equal("Ekmek", ekmek.Isim);
			Assert.Equal("GIDA", ekmek.GurupKodu);
			Assert.Equal("UNLU", ekmek.AltGurupKodu);
			// The card's own Birim comes first in Birimler, then the saved units.
			Assert.Equal(new[] { "KG", "KOLI", "PKT" }, ekmek.Birimler.ConvertAll(b => b.Birim));
			Assert.True(ekmek.Birimler[urun.ID, "PKT"].Siparis);
			Assert.Equal(5, ekmek.Barkodlar.Count);
			foreach (StokBarkod.BarkodTipi tip in Enum.GetValues(typeof(StokBarkod.BarkodTipi)))
				Assert.Equal(tip, ekmek.Barkodlar[urun.ID, "KG", "869" + (int)tip].BarkodTip);
			// Criteria come back in the order of their last key part (1 before 2), not in save
			// order.
			Assert.Equal(new[] { "Kucuk", "Buyuk" }, ekmek.Kriterler.ConvertAll(k => k.Kriter));

			// The Set methods replace the card's lists in memory and keep only entries whose
			// StokID is the card's, so the entries for stock 1 are dropped and the card's own unit
			// is not added back.
			ekmek.SetUnits(new StokBirimList { new StokBirim(urun.ID, "KOLI"), new StokBirim(1, "KOLI") });
			ekmek.SetBarcodes(new StokBarkodList { new StokBarkod(1, "KG", "1"), new StokBarkod(urun.ID, "KG", "2") });
			ekmek.SetCriterias(new StokKriterList { new StokKriter(1, "Boy", 1, 1) });
			Assert.Equal(urun.ID, Assert.Single(ekmek.Birimler).StokID);
			Assert.Equal("2", Assert.Single(ekmek.Barkodlar).Barkod);
			Assert.Empty(ekmek.Kriterler);

			// Account definitions are keyed by (stock, account); the XML values add a line and a
			// label to that key.
			Assert.True(new StokCariTanim(urun.ID, 7) { StokKod = "E-1", StokIsim = "Ekmek" }.Save(scn, null).Success);
			Assert.True(new StokCariTanim(urun.ID, 8) { StokKod = "EK" }.Save(scn, null).Success);
			StokCariTanimList tanimlar = new StokCariTanimList();
			Assert.Equal("2", tanimlar.Load(scn, null, "StokID=" + urun.ID, "CariID").Message);
			Assert.Equal("E-1", tanimlar[urun.ID, 7].StokKod);
			Assert.True(new StokCariXML(urun.ID, 7, "1", "Renk") { Deger = "Beyaz" }.Save(scn, null).Success);
			Assert.True(new StokCariXML(urun.ID, 7, "1", "Boy") { Deger = "30" }.Save(scn, null).Success);
			StokCariXMLList xmller = new StokCariXMLList();
			Assert.Equal("2", xmller.Load(scn, null, "CariID=7", "Etiket").Message);
			Assert.Equal("Beyaz", xmller[urun.ID, 7, "1", "Renk"].Deger);
			StokKarti paket = kartlar["Paket"];
			// The bool is part of the package key, so these two saves make two rows; deleting the
			// true one leaves only the false one.
			Assert.True(new StokPaketIcerik(paket.ID, urun.ID, false) { Miktar = 4 }.Save(scn, null).Success);
			Assert.True(new StokPaketIcerik(paket.ID, urun.ID, true) { Miktar = 1 }.Save(scn, null).Success);
			StokPaketIcerik bayat = new StokPaketIcerik(scn, null, paket.ID, urun.ID, true);
			Assert.Equal(1, bayat.Miktar);
			Assert.True(bayat.Delete(scn, null).Success);
			StokPaketIcerikList icerik = new StokPaketIcerikList();
			Assert.Equal("1", icerik.Load(scn, null, "StokPaketID=" + paket.ID, "").Message);
			Assert.Equal(4, icerik[paket.ID, urun.ID, false].Miktar);

			// Deleting Genel, the eighth card saved, leaves 7 and logs a Delete for ID 8.
			Assert.True(kartlar["Genel"].Delete(scn, null).Success);
			Assert.Equal("7", kartlar.Load(scn, null, "", "").Message);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, Kayit(scn, "Stok", 8, "KayitIslem"));
		}
	}

	[Fact]
	public void AUnitWithoutBothFactorsIsSavedAndLoadedAsVariable()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokKarti kart = Kart(scn, "PEYNIR", StokTipi.Stok);
			// A unit given Carpan without Bolen is saved as variable: Save sets Degisken on the
			// object and writes it to the row, while a unit with both factors loads as not
			// variable.
			StokBirim tartili = new StokBirim(kart.ID, "KALIP") { Carpan = 2 };
			Assert.True(tartili.Save(scn, null).Success);
			Assert.True(tartili.Degisken);
			Assert.True(new StokBirim(kart.ID, "KOLI") { Carpan = 12, Bolen = 1 }.Save(scn, null).Success);
			Assert.False(new StokBirim(scn, null, kart.ID, "KOLI").Degisken);
			Assert.Equal(true, TestDb.Scalar(scn, "select Degisken from StokBirim where Birim='KALIP'"));
		}
	}

	[Fact]
	public void TaxExemptionsOfACardGoWithANonzeroRateAndWithTheCard()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// muaf never sets KDVYuzde while defter gets 10 through Kart; exemption rows are
			// inserted directly for both.
			StokKarti muaf = new StokKarti(0, "KITAP") { Isim = "Kitap", Birim = "AD" };
			Assert.True(muaf.Save(scn, null).Success);
			StokKarti defter = Kart(scn, "DEFTER", StokTipi.Stok);
			TestDb.Insert(scn, "NesneVergiIstisna", "StokKarti", muaf.ID, 0, 350, "Kitap");
			// Saving with ID 0 and an existing code updates that card and takes its ID.
			StokKarti defterTekrar = new StokKarti(0, "DEFTER") { Isim = "DEFTER adi", Birim = "KG", KDVYuzde = 10 };
			Assert.True(defterTekrar.Save(scn, null).Success);
			Assert.Equal(defter.ID, defterTekrar.ID);
			TestDb.Insert(scn, "NesneVergiIstisna", "StokKarti", defter.ID, 0, 350, "Defter");
			// Saving again drops the exemption of the card with a nonzero VAT rate and keeps
			// muaf's; deleting muaf then removes its exemption too.
			Assert.True(muaf.Save(scn, null).Success);
			Assert.True(defter.Save(scn, null).Success);
			Assert.Equal(muaf.ID, TestDb.Scalar(scn, "select NesneID from NesneVergiIstisna"));
			Assert.True(muaf.Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from NesneVergiIstisna"));
		}
	}

	[Fact]
	public void InUseAndInMovementFindWhereACardGroupOrWarehouseIsUsed()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokGurupTanim gida = new StokGurupTanim(0, 0, "GIDA");
			StokGurupTanim bos = new StokGurupTanim(0, 0, "BOS");
			Assert.True(gida.Save(scn, null).Success);
			Assert.True(bos.Save(scn, null).Success);
			StokGurupTanim unlu = new StokGurupTanim(0, gida.ID, "UNLU");
			Assert.True(unlu.Save(scn, null).Success);
			StokKarti un = Kart(scn, "UN", StokTipi.Hammadde);
			StokKarti ekmek = Kart(scn, "EKMEK", StokTipi.Urun);
			Assert.True(ekmek.SetGroups(gida, unlu));
			Assert.True(ekmek.Save(scn, null).Success);
			// A group is in use when a card sits in it as group or subgroup; bos has none.
			Assert.Equal(1, gida.InUse(scn, null));
			Assert.Equal(1, unlu.InUse(scn, null));
			Assert.Equal(0, bos.InUse(scn, null));

			StokDepo depo = new StokDepo(0, "MERKEZ");
			Assert.True(depo.Save(scn, null).Success);
			Assert.Equal(0, un.InUse(scn, null));
			Assert.Equal(0, depo.InUse(scn, null));
			// A recipe row naming ekmek puts it in use, but InMovement looks only at stock
			// movements and stays 0.
			TestDb.Insert(scn, "Recete", 1L, "R1", "Ekmek", ekmek.ID, 1.0, 1, true);
			Assert.Equal(1, ekmek.InUse(scn, null));
			Assert.Equal(0, ekmek.InMovement(scn, null));
			// One movement puts both the card and its warehouse in use.
			Hareket(scn, new DateTime(2024, 5, 6), un.ID, depo.ID, "Giris", 1, "");
			Assert.Equal(1, un.InMovement(scn, null));
			Assert.Equal(1, un.InUse(scn, null));
			Assert.Equal(1, depo.InUse(scn, null));
		}
	}

	[Fact]
	public void WarehousesAndTheirDetails()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// One warehouse per DepoTipi value with the enum's numeric value as CariID; the "6"
			// count and the 30 expected for Arac follow from the enum.
			foreach (StokDepo.DepoTipi tip in Enum.GetValues(typeof(StokDepo.DepoTipi)))
				Assert.True(new StokDepo(0, tip.ToString()) { Tip = tip, Isim = tip + " depo", CariID = (long)tip }.Save(scn, null).Success);
			StokDepo arac = new StokDepo(scn, null, "Arac");
			StokDepo aracTekrar = new StokDepo(0, "Arac") { Tip = StokDepo.DepoTipi.Arac, Isim = "Arac depo", CariID = (long)StokDepo.DepoTipi.Arac };
			// Same code and ID 0: Save updates the existing warehouse and takes its ID.
			Assert.True(aracTekrar.Save(scn, null).Success);
			Assert.Equal(arac.ID, aracTekrar.ID);
			Assert.Equal(StokDepo.DepoTipi.Arac, arac.Tip);
			Assert.Equal("Data.NotFound", new StokDepo().Load(scn, null, "Kod='YOK'").Message);
			arac.Isim = "34 ABC 12";
			arac.Rapor = false;
			Assert.True(arac.Save(scn, null).Success);
			StokDepoList depolar = new StokDepoList();
			Assert.Equal("6", depolar.Load(scn, null, "", "Tip").Message);
			foreach (StokDepo.DepoTipi tip in Enum.GetValues(typeof(StokDepo.DepoTipi))) Assert.Equal(tip, depolar[tip.ToString()].Tip);
			Assert.Equal("34 ABC 12", depolar["Arac"].Isim);
			Assert.False(depolar["Arac"].Rapor);
			Assert.Equal(30L, depolar["Arac"].CariID);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Kayit(scn, "Depo", arac.ID, "KayitIslem"));

			StokDepo merkez = depolar["Genel"];
			DateTime tarih = new DateTime(2024, 3, 1, 8, 0, 0);
			// Details are keyed by (warehouse, date, two numbers, unit), so the two dates make two
			// rows.
			Assert.True(new StokDepoDetay(merkez.ID, tarih, 0, 1, "KG") { Kapasite = 500, StokYeri = "A1" }.Save(scn, null).Success);
			Assert.True(new StokDepoDetay(merkez.ID, tarih.AddDays(10), 0, 1, "KG") { Kapasite = 800 }.Save(scn, null).Success);
			StokDepoDetay detay = new StokDepoDetay(scn, null, merkez.ID, tarih, 0, 1, "KG");
			Assert.Equal("A1", detay.StokYeri);
			detay.AsgariMiktar = 50;
			Assert.Equal("DB.SqlUpdate", detay.Save(scn, null).Message);
			StokDepoDetayList detaylar = new StokDepoDetayList();
			Assert.Equal("2", detaylar.Load(scn, null, "DepoID=" + merkez.ID, "Tarih desc").Message);
			Assert.Equal(50, detaylar[merkez.ID, tarih, 0, 1, "KG"].AsgariMiktar);
			// Ordered by Tarih descending, index 0 is the later detail with Kapasite 800.
			Assert.Equal(800, detaylar[0].Kapasite);
			// A date with 250 milliseconds must still be found by the update, the load and the
			// delete by key.
			DateTime anlik = new DateTime(2024, 4, 1, 9, 30, 15).AddMilliseconds(250);
			StokDepoDetay anlikDetay = new StokDepoDetay(merkez.ID, anlik, 0, 2, "KG") { Kapasite = 100 };
			Assert.True(anlikDetay.Save(scn, null).Success);
			anlikDetay.Kapasite = 120;
			Assert.Equal("DB.SqlUpdate", anlikDetay.Save(scn, null).Message);
			Assert.Equal(120, new StokDepoDetay(scn, null, merkez.ID, anlik, 0, 2, "KG").Kapasite);
			Assert.Equal("1", new StokDepoDetay(merkez.ID, anlik, 0, 2, "KG").Delete(scn, null).Message);

			// merkez gives 1 although two detail rows are left, so InUse is not a row count; arac
			// has no details and can be deleted.
			Assert.Equal(1, merkez.InUse(scn, null));
			Assert.Equal(0, arac.InUse(scn, null));
			Assert.Equal("1", detaylar[0].Delete(scn, null).Message);
			Assert.True(arac.Delete(scn, null).Success);
			Assert.Equal("5", depolar.Load(scn, null, "", "").Message);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, Kayit(scn, "Depo", arac.ID, "KayitIslem"));
		}
	}

	[Fact]
	public void BarcodeLookupFindsCardUnitQuantityAndPrice()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokKarti ekmek = Kart(scn, "EKMEK", StokTipi.Urun);
			StokKarti peynir = Kart(scn, "PEYNIR", StokTipi.Stok);
			Assert.True(new StokBarkod(ekmek.ID, "AD", "8690000000011").Save(scn, null).Success);
			// In each format the seven K positions are matched against the stored code, and the M
			// or F positions carry a number scaled by MiktarCarpan or FiyatCarpan.
			Assert.True(new StokBarkod(peynir.ID, "KG", "2712345") { BarkodFormat = "KKKKKKKMMMMMC", MiktarCarpan = 0.001 }.Save(scn, null).Success);
			Assert.True(new StokBarkod(peynir.ID, "PKT", "2812345") { BarkodFormat = "KKKKKKKFFFFFC", FiyatCarpan = 0.01 }.Save(scn, null).Success);
			StokKartiList kartlar = new StokKartiList();
			kartlar.Load(scn, null, "", "Kod");

			// A plain barcode gives its card and unit with Miktar 0; this lookup uses the loaded
			// card list, the ones below query the database.
			BarkodSonuc duz = new BarkodSonuc(kartlar, "8690000000011");
			Assert.Equal("EKMEK", duz.Stok.Kod);
			Assert.Equal("AD", duz.StokBarkod.StokBirim);
			Assert.Equal(0, duz.Miktar);
			// 2712345012508: the first seven digits match peynir's KG barcode, and the M digits
			// 01250 times 0.001 give 1.25.
			BarkodSonuc tartili = new BarkodSonuc(scn, null, "2712345012508");
			Assert.Equal("PEYNIR", tartili.Stok.Kod);
			Assert.Equal("KG", tartili.StokBarkod.StokBirim);
			Assert.Equal(1.25, tartili.Miktar, 6);
			// 2812345004507: the F digits 00450 times 0.01 give a price of 4.5 for the PKT unit.
			BarkodSonuc fiyatli = new BarkodSonuc(scn, null, "2812345004507");
			Assert.Equal("PKT", fiyatli.StokBarkod.StokBirim);
			Assert.Equal(4.5, fiyatli.Fiyat, 6);
			// One changed digit in the code part finds no card; an empty barcode finds no barcode.
			Assert.Null(new BarkodSonuc(scn, null, "2712346012508").Stok);
			Assert.Null(new BarkodSonuc(kartlar, "").StokBarkod);
		}
	}

	[Fact]
	public void StockCodeListsAndBatchNumbers()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokKarti ekmek = new StokKarti(0, "EKMEK") { Isim = "Ekmek", Birim = "AD", OzelKod1 = "FIRIN" };
			Assert.True(ekmek.Save(scn, null).Success);
			Assert.True(new StokKarti(0, "SIMIT") { Isim = "Simit", Birim = "AD", OzelKod1 = "BUFE" }.Save(scn, null).Success);
			Assert.True(new StokKarti(0, "UN") { Isim = "Un", Birim = "KG", OzelKod1 = "FIRIN" }.Save(scn, null).Success);
			// Distinct OzelKod1 values come back sorted; with a card ID only that card's value
			// comes back, and a field nobody filled gives an empty list.
			Assert.Equal(new[] { "BUFE", "FIRIN" }, StokEkstra.KartKod_Getir(scn, null, StokEkstra.KartKodSahalari.OzelKod1));
			Assert.Equal(new[] { "FIRIN" }, StokEkstra.KartKod_Getir(scn, null, StokEkstra.KartKodSahalari.OzelKod1, ekmek.ID));
			Assert.Empty(StokEkstra.KartKod_Getir(scn, null, StokEkstra.KartKodSahalari.OzelKod2));

			DateTime gun = new DateTime(2024, 5, 6, 9, 0, 0);
			// ekmek is the first card saved, so stock IDs 2 and 3 below are SIMIT and UN.
			Hareket(scn, gun, ekmek.ID, 1, "Cikis", 4, "Uno");
			Hareket(scn, gun.AddHours(5), ekmek.ID, 1, "Cikis", 7, "Efe");
			Hareket(scn, gun.AddDays(1), 2, 1, "Cikis", 9, "Ak");
			Hareket(scn, gun, 3, 1, "Giris", 1, "");
			// Brands come back distinct and sorted; the empty brand of the UN movement is left
			// out.
			Assert.Equal(new[] { "Efe", "Uno" }, StokEkstra.KodMarka_Getir(scn, null, StokEkstra.MarkaKodSahalari.Marka, ekmek.ID));
			Assert.Equal(new[] { "Ak", "Efe", "Uno" }, StokEkstra.KodMarka_Getir(scn, null, StokEkstra.MarkaKodSahalari.Marka));
			// The next batch number is one above the highest KaynakID for that KaynakTip, day and
			// direction: exits on the day carry 4 and 7, giving 8; the single entry carries 1,
			// giving 2; the exit with 9 is on the next day. A null KaynakTip gives 1.
			Assert.Equal(8L, StokEkstra.PartiNo_Bul(scn, null, "Parti", gun.Date, "Cikis"));
			Assert.Equal(2L, StokEkstra.PartiNo_Bul(scn, null, "Parti", gun.Date, "Giris"));
			Assert.Equal(1L, StokEkstra.PartiNo_Bul(scn, null, null, gun.Date, "Cikis"));
		}
	}

	[Fact]
	public void StockOperationPlansWithTheirCards()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokKarti ekmek = Kart(scn, "EKMEK", StokTipi.Urun);
			StokKarti simit = Kart(scn, "SIMIT", StokTipi.Urun);
			// A plan's key is the operation, three numbers and the card; Gurup and SiraNo are
			// data, so the change below updates SiraNo without a new row.
			Assert.True(new StokIslemPlan("Sevk", 1, 0, 1, ekmek.ID) { Gurup = "B", SiraNo = 1 }.Save(scn, null).Success);
			Assert.True(new StokIslemPlan("Sevk", 1, 1, 1, simit.ID) { Gurup = "A", SiraNo = 2 }.Save(scn, null).Success);
			Assert.True(new StokIslemPlan("Sevk", 1, 2, 1, ekmek.ID) { Gurup = "A", SiraNo = 3 }.Save(scn, null).Success);
			StokIslemPlan plan = new StokIslemPlan(scn, null, "Sevk", 1, 1, 1, simit.ID);
			plan.SiraNo = 5;
			Assert.True(plan.Save(scn, null).Success);
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, Kayit(scn, "StokIslemPlan", 1, "KayitIslem"));
			// No plan for "Uretim" loads as "Data.NotFound".
			Assert.Equal("Data.NotFound", new StokIslemPlan().Load(scn, null, "Islem='Uretim'").Message);
			StokIslemPlanList planlar = new StokIslemPlanList();
			Assert.Equal("3", planlar.Load(scn, null, "DepoID=1", "SiraNo").Message);
			Assert.Equal(5L, planlar["Sevk", 1, 1, 1, simit.ID].SiraNo);

			// DepoStokListesi turns the plans that apply to a date into cards, carrying the plan's
			// Gurup as IslemGurubu and the card's units; which plans apply on each of the two
			// dates, and the order, follow from the keys and groups set above.
			StokKartiList pazartesi = StokEkstra.DepoStokListesi(scn, null, 1, "Sevk", new DateTime(2024, 5, 6), 1, "", "");
			Assert.Equal(new[] { "SIMIT", "EKMEK" }, pazartesi.ConvertAll(k => k.Kod));
			Assert.Equal("A", pazartesi[0].IslemGurubu);
			Assert.Equal("KG", pazartesi[1].Birimler[0].Birim);
			Assert.Single(StokEkstra.DepoStokListesi(scn, null, 1, "Sevk", new DateTime(2024, 5, 8), 1, "", ""));
			// An extra where clause that matches nothing gives an empty list.
			Assert.Empty(StokEkstra.DepoStokListesi(scn, null, 1, "Sevk", new DateTime(2024, 5, 6), 1, "Yok=1", ""));
			Assert.True(planlar[0].Delete(scn, null).Success);
			Assert.Equal("2", planlar.Load(scn, null, "", "").Message);
		}
	}
}

public class pumaStokHareketTests
{
	/// <summary>
	/// s_Gun1 comes two days before s_Gun2.
	/// </summary>
	private static readonly DateTime s_Gun1 = new DateTime(2024, 5, 6), s_Gun2 = new DateTime(2024, 5, 8);

	/// <summary>
	/// Creates card UN and warehouses A and B on a TestDb.Company connection and returns it open
	/// for the caller's using block; the out IDs feed the asserts.
	/// </summary>
	private static SqlConnection Firma(out long Un, out long A, out long B)
	{
		SqlConnection scn = TestDb.Company();
		StokKarti un = new StokKarti(0, "UN") { Isim = "Un", Birim = "KG" };
		StokDepo a = new StokDepo(0, "A"), b = new StokDepo(0, "B");
		Assert.True(un.Save(scn, null).Success && a.Save(scn, null).Success && b.Save(scn, null).Success);
		Un = un.ID; A = a.ID; B = b.ID;
		return scn;
	}

	/// <summary>
	/// Builds an unsaved movement with the same quantity in both units and KaynakTip "Elle".
	/// </summary>
	private static StokHareket Hareket(DateTime Tarih, IslemTipi Tip, long StokID, long DepoID, string GC, double Miktar)
	{
		return new StokHareket { Tarih = Tarih, IslemTipi = Tip, StokID = StokID, DepoID = DepoID, GC = GC, Miktar1 = Miktar, Birim1 = "KG", Miktar2 = Miktar, Birim2 = "KG", KaynakTip = "Elle" };
	}

	/// <summary>
	/// Status of one card in one warehouse as of a date; the last argument is false throughout.
	/// </summary>
	private static double Durum(SqlConnection scn, long StokID, long DepoID, DateTime Tarih)
	{
		return StokEkstra.DurumGetir(scn, null, StokID, DepoID, Tarih, false);
	}

	[Fact]
	public void EntriesExitsAndATransferOnTwoDatesGiveTheStatusPerWarehouse()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			StokKarti seker = new StokKarti(0, "SEKER") { Isim = "Seker", Birim = "KG" };
			Assert.True(seker.Save(scn, null).Success);
			StokHareket transfer = Hareket(s_Gun2, IslemTipi.Transfer, un, a, "Cikis", 2);
			transfer.KarsiDepoID = b;
			// The four saves and the failing one share a transaction that is still committed after
			// the failure.
			SqlTransaction trn = scn.BeginTransaction();
			foreach (StokHareket h in new[] { Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 10), Hareket(s_Gun1, IslemTipi.Alis, seker.ID, b, "Giris", 5), Hareket(s_Gun2, IslemTipi.Satis, un, a, "Cikis", 3), transfer })
				Assert.True(h.Save(scn, trn).Success);
			// A GC value other than "Giris" or "Cikis" fails the check with "Miktar,Birim,GC
			// Kontrol".
			Assert.Equal("Miktar,Birim,GC Kontrol", Hareket(s_Gun2, IslemTipi.Satis, un, a, "Cks", 1).Save(scn, trn).Message);
			trn.Commit();

			// UN in A: 10 in on s_Gun1; on s_Gun2, 3 sold and 2 transferred out (exits 5) while B
			// gets the 2, so across warehouses 10 − 5 + 2 = 7.
			Assert.Equal(10, Durum(scn, un, a, s_Gun1));
			Assert.Equal(10, StokEkstra.DurumToplamGiris(scn, null, un, a, s_Gun2, false));
			Assert.Equal(5, StokEkstra.DurumToplamCikis(scn, null, un, a, s_Gun2, false));
			Assert.Equal(0, Durum(scn, un, b, s_Gun1));
			Assert.Equal(2, Durum(scn, un, b, s_Gun2));
			Assert.Equal(5, Durum(scn, seker.ID, b, s_Gun2));
			Assert.Equal(7, StokEkstra.DurumGetir(scn, null, un, s_Gun2, false));
			Assert.Equal(s_Gun2, StokEkstra.DurumSonKayit(scn, null, un, a, false));
			StokDurumList durumlar = new StokDurumList();
			// Four status rows: UN in A on both days, SEKER in B on s_Gun1 and UN in B on s_Gun2.
			Assert.Equal("4", durumlar.Load(scn, null, "", "").Message);
			Assert.Equal(5, durumlar[un, false, a, s_Gun2].ToplamCikis);
			Assert.Equal(10, new StokDurum(scn, null, un, false, a, s_Gun1).ToplamGiris);
			Assert.Equal(s_Gun2, TestDb.Scalar(scn, "select Tarih from NesneIslem where IslemKod='SH.620' and DepoID=" + a));

			StokHareketList hareketler = new StokHareketList();
			Assert.Equal("4", hareketler.Load(scn, null, "StokID=" + un, "ID").Message);
			// The transfer writes its counter entry into B, so four rows come back for UN.
			Assert.Equal(new[] { "Giris", "Cikis", "Cikis", "Giris" }, hareketler.ConvertAll(h => h.GC));
			Assert.Equal(b, hareketler[transfer.ID].KarsiDepoID);
			Assert.Equal(new[] { a, a, a, b }, hareketler.ConvertAll(h => h.DepoID));

			StokDepoDetayList detaylar = new StokDepoDetayList { new StokDepoDetay(a, s_Gun2, 0, un, "KG") { Kapasite = 200 }, new StokDepoDetay(a, s_Gun1, 0, un, "KG"), new StokDepoDetay(a, s_Gun2, 0, un, "AD") };
			// Picks the KG detail with capacity 200; the AD detail does not match the unit.
			Assert.Equal(200, StokEkstra.DepoDetayGetir(detaylar, 0, un, "KG").Kapasite);
		}
	}

	[Fact]
	public void AStatusWhoseDateHasFractionsOfASecondIsSavedAgainLoadedAndDeleted()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			// The milliseconds in the status date must not stop the second Save, the load or the
			// delete from finding the row.
			DateTime an = s_Gun1.AddHours(9).AddMilliseconds(250);
			StokDurum durum = new StokDurum(un, false, a, an) { ToplamGiris = 4 };
			Assert.True(durum.Save(scn, null).Success);
			durum.ToplamGiris = 6;
			Assert.True(durum.Save(scn, null).Success);
			Assert.Equal(6, new StokDurum(scn, null, un, false, a, an).ToplamGiris);
			Assert.True(new StokDurum(un, false, a, an).Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokDurum"));
		}
	}

	[Fact]
	public void ATransferWritesItsCounterMovementWhichFollowsAChangeAndGoesWithTheCounterWarehouse()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			// A transfer into A with KarsiDepoID B makes a counter exit from B, linked by
			// KaynakTip 'KarsiHareket' and the transfer's ID as KaynakID; the transfer's own
			// KaynakID stays 0.
			StokHareket transfer = Hareket(s_Gun1, IslemTipi.Transfer, un, a, "Giris", 4);
			transfer.KarsiDepoID = b;
			Assert.True(transfer.Save(scn, null).Success);
			Assert.Equal(0, transfer.KaynakID);
			StokHareket karsi = new StokHareket();
			Assert.Equal("Data.Found", karsi.Load(scn, null, "KaynakTip='KarsiHareket' and KaynakID=" + transfer.ID).Message);
			Assert.Equal(new object[] { "Cikis", b, a, IslemTipi.Transfer }, new object[] { karsi.GC, karsi.DepoID, karsi.KarsiDepoID, karsi.IslemTipi });
			Assert.Equal(2L, TestDb.Scalar(scn, "select count(*) from NesneIslem where IslemKod='SH.690'"));

			// Changing the quantity through a loaded copy updates the counter movement too: A +6,
			// B −6.
			Assert.True(new StokHareket(scn, null, transfer.ID) { Miktar1 = 6, Miktar2 = 6 }.Save(scn, null).Success);
			Assert.Equal(6, Durum(scn, un, a, s_Gun1));
			Assert.Equal(-6, Durum(scn, un, b, s_Gun1));
			Assert.Equal(6.0, TestDb.Scalar(scn, "select Miktar2 from StokHareket where KaynakTip='KarsiHareket'"));

			// Clearing KarsiDepoID removes the counter movement and its effect on B, leaving one
			// movement.
			Assert.True(new StokHareket(scn, null, transfer.ID) { KarsiDepoID = 0 }.Save(scn, null).Success);
			Assert.Equal(0, Durum(scn, un, b, s_Gun1));
			Assert.Equal(6, Durum(scn, un, a, s_Gun1));
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from StokHareket"));
		}
	}

	[Fact]
	public void DeletingMovementsTakesTheirStatusCounterMovementAndAccountEntryBackOut()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			fenvaNix.CariKart cari = new fenvaNix.CariKart(scn, null, "C1") { KisaUnvan = "C1" };
			Assert.True(cari.Save(scn, null).Success);
			StokHareket alis = Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 10);
			// 10 at 2.5 with an account puts 10 × 2.5 = 25 into the account's ToplamAlacak.
			alis.CariID = cari.ID;
			alis.DFiyat = 2.5;
			StokHareket transfer = Hareket(s_Gun2, IslemTipi.Transfer, un, a, "Cikis", 4);
			transfer.KarsiDepoID = b;
			StokHareket fire = Hareket(s_Gun2, IslemTipi.Fire, un, a, "Cikis", 1);
			Assert.True(alis.Save(scn, null).Success && transfer.Save(scn, null).Success && fire.Save(scn, null).Success);
			Assert.Equal(25.0, TestDb.Scalar(scn, "select ToplamAlacak from CariDurum"));

			// Saving with Miktar1 0 removes the movement, so only the purchase and the transfer
			// remain with KaynakTip 'Elle'.
			Assert.True(new StokHareket(scn, null, fire.ID) { Miktar1 = 0 }.Save(scn, null).Success);
			StokHareketList hareketler = new StokHareketList();
			Assert.Equal("2", hareketler.Load(scn, null, "KaynakTip='Elle'", "ID").Message);
			// Deleting them also takes out the transfer's counter movement, the status and the
			// account entry, so every total returns to zero.
			foreach (StokHareket h in hareketler) Assert.True(h.Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokHareket"));
			Assert.Equal(0.0, TestDb.Scalar(scn, "select sum(ToplamGiris+ToplamCikis) from StokDurum"));
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from CariHareket"));
			Assert.Equal(0.0, TestDb.Scalar(scn, "select ToplamAlacak from CariDurum"));
		}
	}

	[Fact]
	public void TheSystemLockAndThePoolLockRefuseSavingAndDeleting()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			StokHareket eski = Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 1);
			StokHareket kiosk = Hareket(s_Gun2, IslemTipi.Satis, un, a, "Cikis", 1);
			kiosk.KIOSKID = 3;
			Assert.True(eski.Save(scn, null).Success && kiosk.Save(scn, null).Success);
			// KilitTarihi set to s_Gun1 refuses movements dated then; KilitKIOSK "Evet" refuses
			// changes to movements with a KIOSKID.
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, s_Gun1);
			TestDb.Insert(scn, "Parametre", "Havuz", "KilitKIOSK", "Kiosk", "Metin", "Evet", DBNull.Value, DBNull.Value);
			Assert.Equal("SistemKilit", Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 1).Save(scn, null).Message);
			Assert.Equal("SistemKilit", new StokHareket(scn, null, eski.ID).Delete(scn, null).Message);
			// Moving the locked movement to an open date is refused as well, because its stored
			// date is locked.
			Assert.Equal("SistemKilit", new StokHareket(scn, null, eski.ID) { Tarih = s_Gun2 }.Save(scn, null).Message);

			kiosk = new StokHareket(scn, null, kiosk.ID) { Miktar1 = 2, Miktar2 = 2 };
			Assert.Equal("Havuz Kilidi KIOSK", kiosk.Save(scn, null).Message);
			Assert.Equal("Havuz Kilidi KIOSK", kiosk.Delete(scn, null).Message);
			// The refused save left the status as it was: +1 from eski, −1 from the kiosk sale.
			Assert.Equal(0, Durum(scn, un, a, s_Gun2));
			// KilitAtla skips the locks; the sale of 2 brings the status to 1 − 2 = −1.
			kiosk.KilitAtla = true;
			Assert.True(kiosk.Save(scn, null).Success);
			Assert.Equal(-1, Durum(scn, un, a, s_Gun2));
		}
	}

	[Fact]
	public void TheUnitsQuantityDecimalsRoundTheStatusAndTheLoadedMovements()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			// A "MiktarOndalik.KG" parameter of 0 rounds KG quantities to whole numbers: the
			// status and the loaded movement show 2, while DurumToplamGiris keeps 2.4.
			TestDb.Insert(scn, "Parametre", "Stok", "MiktarOndalik.KG", "KG", "Sayisal", "", 0.0, DBNull.Value);
			Assert.True(Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 2.4).Save(scn, null).Success);
			Assert.Equal(2.4, StokEkstra.DurumToplamGiris(scn, null, un, a, s_Gun1, false));
			Assert.Equal(2, Durum(scn, un, a, s_Gun1));
			StokHareketList hareketler = new StokHareketList();
			hareketler.Load(scn, null, "", "");
			Assert.Equal(2, Assert.Single(hareketler).Miktar1);
		}
	}

	[Fact]
	public void AMovementOnTheDayOfAnAutomaticSaleChangesItAndItsDeleteChangesItBack()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			// A sale with KaynakTip "GHK_HTC_Satis" absorbs other movements on its day in its
			// warehouse: the entry of 3 raises it from 5 to 8, keeping the day's status at 2 + 3 −
			// 8 = −3; the s_Gun1 entry leaves it alone.
			StokHareket otomatik = Hareket(s_Gun2, IslemTipi.Satis, un, a, "Cikis", 5);
			otomatik.KaynakTip = "GHK_HTC_Satis";
			StokHareket giris = Hareket(s_Gun2, IslemTipi.Alis, un, a, "Giris", 3);
			Assert.True(otomatik.Save(scn, null).Success && giris.Save(scn, null).Success);
			Assert.True(Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 2).Save(scn, null).Success);
			Assert.Equal(8.0, TestDb.Scalar(scn, "select Miktar2 from StokHareket where ID=" + otomatik.ID));
			Assert.Equal(-3, Durum(scn, un, a, s_Gun2));
			// Deleting the entry takes its 3 back off the sale.
			Assert.True(new StokHareket(scn, null, giris.ID).Delete(scn, null).Success);
			Assert.Equal(5.0, TestDb.Scalar(scn, "select Miktar2 from StokHareket where ID=" + otomatik.ID));

			// a box of 2 KG goes out: the automatic sale gives up 2 KG, not 1
			StokHareket koli = Hareket(s_Gun2, IslemTipi.Satis, un, a, "Cikis", 2);
			koli.Miktar1 = 1;
			koli.Birim1 = "KOLI";
			Assert.True(koli.Save(scn, null).Success);
			// The sale drops to 5 − 2 = 3 and the status stays 2 − 3 − 2 = −3.
			Assert.Equal(3.0, TestDb.Scalar(scn, "select Miktar2 from StokHareket where ID=" + otomatik.ID));
			Assert.Equal(-3, Durum(scn, un, a, s_Gun2));
		}
	}

	[Fact]
	public void AMovementSavedAgainOrDeletedTakesItsLastSavedQuantityBackOnItsStoredDate()
	{
		using (SqlConnection scn = Firma(out long un, out long a, out long b))
		{
			StokHareket alis = Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 10);
			Assert.True(alis.Save(scn, null).Success);
			alis.Miktar1 = 4;
			alis.Miktar2 = 4;
			// The second Save takes back the 10 saved before and adds 4.
			Assert.True(alis.Save(scn, null).Success);
			Assert.Equal(4, Durum(scn, un, a, s_Gun1));
			Assert.True(alis.Delete(scn, null).Success);
			Assert.Equal(0, Durum(scn, un, a, s_Gun2));

			StokHareket transfer = Hareket(s_Gun1, IslemTipi.Transfer, un, a, "Cikis", 3);
			transfer.KarsiDepoID = b;
			// Saving the same transfer twice does not double it: A −3, B +3.
			Assert.True(transfer.Save(scn, null).Success && transfer.Save(scn, null).Success);
			Assert.Equal(new[] { -3.0, 3.0 }, new[] { Durum(scn, un, a, s_Gun1), Durum(scn, un, b, s_Gun1) });
			Assert.True(transfer.Delete(scn, null).Success);
			Assert.Equal(new[] { 0.0, 0.0 }, new[] { Durum(scn, un, a, s_Gun2), Durum(scn, un, b, s_Gun2) });

			// a loaded movement whose date was changed is taken back out on the date it was stored on
			StokHareket ikinci = Hareket(s_Gun1, IslemTipi.Alis, un, a, "Giris", 5);
			Assert.True(ikinci.Save(scn, null).Success);
			// Tarih is changed only in memory before Delete.
			Assert.True(new StokHareket(scn, null, ikinci.ID) { Tarih = s_Gun2 }.Delete(scn, null).Success);
			Assert.Equal(new[] { 0.0, 0.0 }, new[] { Durum(scn, un, a, s_Gun1), Durum(scn, un, a, s_Gun2) });
		}
	}
}

public class pumaStokHesapTests
{
	private static readonly DateTime Gun = new DateTime(2024, 5, 6);

	/// <summary>
	/// A one-unit line at DFiyat with a due date VadeGun days after Gun.
	/// </summary>
	private static StokHareket Satir(double DFiyat, int VadeGun)
	{
		return new StokHareket { Miktar1 = 1, DFiyat = DFiyat, VadeTarihi = Gun.AddDays(VadeGun) };
	}

	/// <summary>
	/// A waybill line of the given quantity at Kur 1, due on Gun.
	/// </summary>
	private static EvrakKalem Kalem(int SatirNo, double Miktar1, double KDVYuzde, double DFiyat)
	{
		return new EvrakKalem("Irsaliye", Gun, "ABC2024000000001", 1, SatirNo) { Miktar1 = Miktar1, Birim1 = "KG", Kur = 1, KDVYuzde = KDVYuzde, DFiyat = DFiyat, VadeTarihi = Gun };
	}

	[Fact]
	public void ShipmentPricesAreCorrectedOnMovementsWaybillLinesAndWaybillTotals()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			fenvaNix.CariKart cari = new fenvaNix.CariKart(scn, null, "C1") { KisaUnvan = "C1" };
			Assert.True(cari.Save(scn, null).Success);
			StokKarti kart = new StokKarti(0, "EKMEK") { Tip = StokTipi.Urun, Isim = "Ekmek", Birim = "KG", KDVYuzde = 10 };
			Assert.True(kart.Save(scn, null).Success);
			fenvaNix.IrsaliyeFatura irs = new fenvaNix.IrsaliyeFatura(0, fenvaNix.IrsaliyeFatura.EvrakTipi.IrsaliyeSevk, "ABC2024000000001", cari.ID) { Tarih = Gun };
			Assert.True(irs.Save(scn, null).Success);
			for (int i = 1; i <= 2; i++)
			{
				StokHareket sh = new StokHareket { Tarih = Gun, IslemTipi = i == 1 ? StokHareket.StokIslemTipi.Sevkiyat : StokHareket.StokIslemTipi.SevkiyatIade, StokID = kart.ID, DepoID = 1, GC = i == 1 ? "Cikis" : "Giris", Miktar1 = 10 * i, Birim1 = "KG", Miktar2 = 10 * i, Birim2 = "KG", KDVYuzde = 10, DFiyat = 6, CariID = cari.ID, IrsaliyeID = irs.ID, KaynakTip = "Sevkiyat", VadeTarihi = Gun };
				Assert.True(sh.Save(scn, null).Success);
				EvrakKalem ek = Kalem(i, 10 * i, 10, 6);
				ek.StokID = kart.ID; ek.IrsaliyeID = irs.ID; ek.StokHareketID = sh.ID;
				Assert.True(ek.Save(scn, null).Success);
			}
			StokHareketList hareketler = new StokHareketList();
			EvrakKalemList kalemler = new EvrakKalemList();

			// an account price above the sale price is refused, and nothing is touched
			Assert.False(StokEkstra.SevkiyatFiyatDuzelt(scn, null, cari.ID, kart.ID, "KG", 5, 6, Gun, Gun, false).Success);
			// The refused call passed sale price 5 and account price 6; the movements still show
			// 10 × 6 × 1.1 = 66 and 20 × 6 × 1.1 = 132.
			hareketler.Load(scn, null, "", "ID");
			Assert.Equal(new[] { 66.0, 132.0 }, hareketler.ConvertAll(h => h.Tutar));

			// the movements get the account price as a discount; the waybill lines keep the sale price
			Assert.True(StokEkstra.SevkiyatFiyatDuzelt(scn, null, cari.ID, kart.ID, "KG", 5, 4, Gun, Gun, false).Success);
			hareketler.Load(scn, null, "", "ID");
			kalemler.Load(scn, null, "", "SatirNo");
			// 10 × 4 × 1.1 = 44 and 20 × 4 × 1.1 = 88, while the lines stay at 10 × 5 × 1.1 = 55
			// and 110, which make the waybill total 165.
			Assert.Equal(new[] { 44.0, 88.0 }, hareketler.ConvertAll(h => h.Tutar));
			Assert.Equal(new[] { 55.0, 110.0 }, kalemler.ConvertAll(k => k.Tutar));
			Assert.Equal(165.0, new fenvaNix.IrsaliyeFatura(scn, null, irs.Tip, irs.SeriNo, cari.ID).Tutar);

			// With "Sevkiyat.Iskonto" set to "Evet" the lines get the discount too.
			TestDb.Insert(scn, "Parametre", "Sevkiyat", "Sevkiyat.Iskonto", "", "Metin", "Evet", DBNull.Value, DBNull.Value);
			Assert.True(StokEkstra.SevkiyatFiyatDuzelt(scn, null, cari.ID, kart.ID, "KG", 5, 4, Gun, Gun, false).Success);
			kalemler.Load(scn, null, "", "SatirNo");
			Assert.Equal(new[] { 44.0, 88.0 }, kalemler.ConvertAll(k => k.Tutar));
			fenvaNix.IrsaliyeFatura sonuc = new fenvaNix.IrsaliyeFatura(scn, null, irs.Tip, irs.SeriNo, cari.ID);
			// Net 30 × 5 = 150, discount 30 × 1 = 30, base 120, VAT 12, total 132; all of it is
			// cash since every due date is the document day.
			Assert.Equal(new[] { 150.0, 30.0, 120.0, 12.0, 132.0, 132.0 }, new[] { sonuc.NetToplam, sonuc.IskontoToplami, sonuc.MatrahToplami, sonuc.KDVToplami, sonuc.Tutar, sonuc.NakitTutar });
		}
	}

	[Fact]
	public void TotalsSplitCashFromTermAndWeighTheDueDaysInEachFormAndWhenMerged()
	{
		StokHareketList hareketler = new StokHareketList { Satir(100, 0), Satir(100, 30), Satir(200, 61) };
		EvrakKalemList kalemler = new EvrakKalemList();
		foreach (StokHareket sh in hareketler) kalemler.Add(new EvrakKalem { Miktar1 = 1, Kur = 1, DFiyat = sh.DFiyat, VadeTarihi = sh.VadeTarihi });
		fenvaNix.IrsaliyeFatura irs1 = new fenvaNix.IrsaliyeFatura { Tarih = Gun }, irs2 = new fenvaNix.IrsaliyeFatura { Tarih = Gun };
		fenvaNix.CariEvrak ce1 = new fenvaNix.CariEvrak { Tarih = Gun }, ce2 = new fenvaNix.CariEvrak { Tarih = Gun };
		StokEkstra.IrsFat_Hesapla(irs1, hareketler);
		StokEkstra.IrsFat_Hesapla(irs2, kalemler);
		StokEkstra.CariEvrak_Hesapla(ce1, hareketler);
		StokEkstra.CariEvrak_Hesapla(ce2, kalemler);
		foreach (dynamic e in new object[] { irs1, irs2, ce1, ce2 })
		{
			// Only the line due on the document day is cash (100); the other two are term (300).
			Assert.Equal(new[] { 400.0, 100.0, 300.0 }, new double[] { e.Tutar, e.NakitTutar, e.VadeliTutar });
			Assert.Equal(50, e.OrtalamaVadeGun);	// (30*100 + 61*200) / 300 = 50.67, cut to whole days
			Assert.Equal(Gun.AddDays(50), e.OrtalamaVadeTarihi);
		}

		fenvaNix.IrsaliyeFatura birlesik = new fenvaNix.IrsaliyeFatura { Tarih = Gun.AddDays(1) };
		// The totals leave out the third document, the one with no NetToplam: 400 + 100 = 500,
		// term 300 + 100 = 400, average days (300 × 50 + 100 × 10) / 400 = 40.
		StokEkstra.IrsFat_HesapBirlestir(birlesik, new fenvaNix.IrsaliyeFaturaList { irs1,
			new fenvaNix.IrsaliyeFatura { NetToplam = 100, Tutar = 100, VadeliTutar = 100, OrtalamaVadeGun = 10 },
			new fenvaNix.IrsaliyeFatura { Tutar = 500, VadeliTutar = 500, OrtalamaVadeGun = 90 } });
		Assert.Equal(new[] { 500.0, 100.0, 400.0 }, new[] { birlesik.Tutar, birlesik.NakitTutar, birlesik.VadeliTutar });
		Assert.Equal(40, birlesik.OrtalamaVadeGun);
		// The average date counts from the merged document's own Tarih, a day after Gun, hence 41
		// days from Gun.
		Assert.Equal(Gun.AddDays(41), birlesik.OrtalamaVadeTarihi);
	}

	[Fact]
	public void WithholdingIsRoundedOnEachLineBeforeItIsAdded()
	{
		fenvaNix.IrsaliyeFatura irs = new fenvaNix.IrsaliyeFatura { Tarih = Gun };
		StokEkstra.IrsFat_Hesapla(irs, new EvrakKalemList { new EvrakKalem { TevkifatTutar = 1.005 }, new EvrakKalem { TevkifatTutar = 1.005 } });
		// Each 1.005 is rounded to 1.01 before summing, giving 2.02; rounding the 2.01 sum instead
		// would give 2.01.
		Assert.Equal(2.02, irs.TevkifatToplami);
	}

	[Fact]
	public void TheAccountsVatFormDecidesOverTheStockCards()
	{
		StokKarti dahil = new StokKarti(0, "S") { KDVDahil = true, KDVYuzde = 20 };
		Func<fenvaNix.CariKart.CariKDVSekli, fenvaNix.CariKart> cari = (Sekil) => new fenvaNix.CariKart { KDVSekli = Sekil };
		// Haric gives false even for a VAT-included card, Dahil gives true for an empty card, and
		// so does Muaf with true as the third argument; with Yok or no account the card's KDVDahil
		// decides.
		Assert.True(StokEkstra.KDVDahil(cari(fenvaNix.CariKart.CariKDVSekli.Yok), dahil, false));
		Assert.False(StokEkstra.KDVDahil(cari(fenvaNix.CariKart.CariKDVSekli.Haric), dahil, true));
		Assert.True(StokEkstra.KDVDahil(cari(fenvaNix.CariKart.CariKDVSekli.Dahil), new StokKarti(), false));
		Assert.True(StokEkstra.KDVDahil(cari(fenvaNix.CariKart.CariKDVSekli.Muaf), new StokKarti(), true));
		Assert.True(StokEkstra.KDVDahil(null, dahil, false));
		// A Muaf account or a missing card gives 0; with Dahil the card's 20 is used.
		Assert.Equal(0, StokEkstra.KDVYuzde(cari(fenvaNix.CariKart.CariKDVSekli.Muaf), dahil));
		Assert.Equal(20, StokEkstra.KDVYuzde(cari(fenvaNix.CariKart.CariKDVSekli.Dahil), dahil));
		Assert.Equal(0, StokEkstra.KDVYuzde(cari(fenvaNix.CariKart.CariKDVSekli.Haric), null));
	}

	[Fact]
	public void ShipmentDiscountBringsTheLineToTheAccountPrice()
	{
		// priced per second unit, VAT on top: 2 boxes at 50 less 10 a box
		StokHareket sh = new StokHareket { Miktar1 = 10, Miktar2 = 2, HesapBirim2 = true, KDVYuzde = 10 };
		StokEkstra.SevkiyatFiyatUygula(sh, 50, 40);
		// 50 a box, discount 2 × (50 − 40) = 20, base 100 − 20 = 80, total 80 × 1.1 = 88; the
		// EvrakKalem below gives the same figures.
		Assert.Equal(new[] { 50.0, 20.0, 80.0, 88.0 }, new[] { sh.DFiyat, sh.DIskontoTutar, sh.MatrahTutar, sh.Tutar });
		EvrakKalem kutu = Kalem(1, 10, 10, 0);
		kutu.Miktar2 = 2;
		kutu.HesapBirim2 = true;
		StokEkstra.SevkiyatFiyatUygula(kutu, 50, 40);
		Assert.Equal(new[] { 50.0, 20.0, 80.0, 88.0 }, new[] { kutu.DFiyat, kutu.DIskontoTutar, kutu.MatrahTutar, kutu.Tutar });

		// VAT in the price: the difference comes off the base without its VAT
		EvrakKalem ek = Kalem(1, 3, 20, 0);
		ek.KDVDahil = true;
		StokEkstra.SevkiyatFiyatUygula(ek, 12, 6);
		// 12 with 20% VAT is 10 net and 6 is 5 net; discount 3 × 5 = 15 off a base of 30 leaves
		// 15, VAT 3, total 18 = 3 × 6.
		Assert.Equal(new[] { 12.0, 15.0, 15.0, 3.0, 18.0 }, new[] { ek.DFiyat, ek.DIskontoTutar, ek.MatrahTutar, ek.KDVTutar, ek.Tutar });

		// an account price at or above the sale price is the price, without discount
		StokEkstra.SevkiyatFiyatUygula(ek, 5, 6);
		// The price becomes 6 with no discount, and 3 × 6 = 18 with VAT included.
		Assert.Equal(new[] { 6.0, 0.0, 18.0 }, new[] { ek.DFiyat, ek.DIskontoTutar, ek.Tutar });
	}
}

public class StokFiyatTests
{
	private const StokHareket.StokIslemTipi Satis = StokHareket.StokIslemTipi.Satis;
	private static readonly DateTime Ocak = new DateTime(2024, 1, 1), Yilsonu = new DateTime(2024, 12, 31);

	/// <summary>
	/// A sale price of stock 5 in KG and TL; the constructor takes list, term days and account
	/// before the stock ID.
	/// </summary>
	private static StokFiyat Fiyat(int ListeNo, int VadeGun, long CariID, DateTime Baslangic, DateTime Bitis, double Tutar)
	{
		return new StokFiyat(Satis, ListeNo, VadeGun, CariID, 5, false, "KG", Baslangic, Bitis, "TL") { Fiyat = Tutar };
	}

	/// <summary>
	/// Lists a price list's periods by start as "start-end:price" so a whole split is checked in
	/// one string.
	/// </summary>
	private static string Donemler(SqlConnection scn, int ListeNo)
	{
		StokFiyatList liste = new StokFiyatList();
		liste.Load(scn, null, "ListeNo=" + ListeNo, "Baslangic");
		return string.Join(" ", liste.ConvertAll(f => f.Baslangic.ToString("MMdd") + "-" + f.Bitis.ToString("MMdd") + ":" + f.Fiyat));
	}

	[Fact]
	public void PricesSetForAPeriodAreFoundByDateKeptAsLastPriceAndCleared()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// FiyatDuzenle and FiyatGetir take the stock ID (5) before the account (0), the
			// reverse of the StokFiyat constructor.
			Assert.True(StokEkstra.FiyatDuzenle(scn, null, Satis, 1, 0, 5, 0, false, "TL", "KG", Ocak, Yilsonu, new StokFiyat { Fiyat = 100 }).Success);
			Assert.True(StokEkstra.FiyatDuzenle(scn, null, Satis, 1, 0, 5, 0, false, "TL", "KG", new DateTime(2024, 4, 1), new DateTime(2024, 4, 30), new StokFiyat { Fiyat = 120, IskontoYuzde = 10 }).Success);
			// A shorter period set inside a longer one splits it: the old price keeps the parts
			// before and after.
			Assert.Equal("0101-0331:100 0401-0430:120 0501-1231:100", Donemler(scn, 1));
			StokFiyatList fiyatlar = new StokFiyatList();
			Assert.Equal("3", fiyatlar.Load(scn, null, "StokID=5", "").Message);
			Assert.Equal(100, StokEkstra.FiyatGetir(fiyatlar, Satis, 1, 0, 5, 0, new DateTime(2024, 3, 31), false, "TL", "KG"));
			// Inside the edited period 120 less 10% gives 108.
			Assert.Equal(108, StokEkstra.FiyatGetir(fiyatlar, Satis, 1, 0, 5, 0, new DateTime(2024, 4, 15), false, "TL", "KG"));
			// The split tail is a row of its own with its own start, loadable by key.
			Assert.Equal(100, new StokFiyat(scn, null, Satis, 1, 0, 0, 5, false, "KG", new DateTime(2024, 5, 1), Yilsonu, "TL").Fiyat);

			StokSonFiyatList sonFiyatlar = new StokSonFiyatList();
			Assert.Equal("1", sonFiyatlar.Load(scn, null, "StokID=5", "").Message);
			// A single last-price row exists, dated at the start of the latest period;
			// SonFiyatGetir returns it for later dates and 0 for dates before it.
			Assert.Equal(new DateTime(2024, 5, 1), sonFiyatlar[0].Tarih);
			Assert.Equal(100, StokEkstra.SonFiyatGetir(sonFiyatlar, Satis, 1, 0, 5, 0, new DateTime(2024, 6, 1), false, "TL", "KG"));
			Assert.Equal(0, StokEkstra.SonFiyatGetir(sonFiyatlar, Satis, 1, 0, 5, 0, new DateTime(2024, 4, 30), false, "TL", "KG"));

			// FiyatSifirla removes every price of stock 5 when nothing uses it.
			Assert.True(StokEkstra.FiyatSifirla(scn, null, 5).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokFiyat"));
		}
	}

	[Fact]
	public void PriceWinsByAccountTermListAndLatestStart()
	{
		// Stock 5 prices: list 1 at terms 0, 30 and 60, a later-starting 105, list 2 at 50, an
		// account-7 price with both discounts, and a Sevkiyat price saved with true.
		StokFiyatList liste = new StokFiyatList
		{
			Fiyat(1, 0, 0, Ocak, Yilsonu, 100), Fiyat(1, 30, 0, Ocak, Yilsonu, 110), Fiyat(1, 60, 0, Ocak, Yilsonu, 120),
			Fiyat(1, 0, 0, new DateTime(2024, 3, 1), Yilsonu, 105), Fiyat(2, 0, 0, Ocak, Yilsonu, 50),
			new StokFiyat(Satis, 1, 0, 7, 5, false, "KG", new DateTime(2024, 6, 1), Yilsonu, "TL") { Fiyat = 90, IskontoTutar = 10, IskontoYuzde = 10 },
			new StokFiyat(StokHareket.StokIslemTipi.Sevkiyat, 0, 0, 0, 5, true, "KG", Ocak, Yilsonu, "TL") { Fiyat = 40 }
		};
		DateTime subat = new DateTime(2024, 2, 1), temmuz = new DateTime(2024, 7, 1);
		// Before the later-starting 105 begins, 100 applies; once it has begun the latest start
		// wins; list 2 has its own 50.
		Assert.Equal(100, StokEkstra.FiyatGetir(liste, Satis, 1, 0, 5, 0, subat, false, "TL", "KG"));
		Assert.Equal(105, StokEkstra.FiyatGetir(liste, Satis, 1, 0, 5, 0, temmuz, false, "TL", "KG"));
		Assert.Equal(50, StokEkstra.FiyatGetir(liste, Satis, 2, 0, 5, 0, temmuz, false, "TL", "KG"));
		// Account 7's own price wins once it starts: (90 − 10) × 0.9 = 72; a day before, the
		// general 105 applies.
		Assert.Equal(72, StokEkstra.FiyatGetir(liste, Satis, 1, 0, 5, 7, temmuz, false, "TL", "KG"));
		Assert.Equal(105, StokEkstra.FiyatGetir(liste, Satis, 1, 0, 5, 7, new DateTime(2024, 5, 31), false, "TL", "KG"));
		// Asked for 45 days, VadeBul gives 30, the largest priced term not above it, and
		// FiyatGetir for 45 days returns the 30-day 110.
		Assert.Equal(30, StokEkstra.VadeBul(liste, Satis, 1, 45, 5, 0, subat, false, "TL", "KG"));
		Assert.Equal(0, StokEkstra.VadeBul(liste, Satis, 1, 0, 5, 0, subat, false, "TL", "KG"));
		Assert.Equal(110, StokEkstra.FiyatGetir(liste, Satis, 1, 45, 5, 0, subat, false, "TL", "KG"));
		// These overloads take stock, account, date and unit; only the one given true finds the
		// Sevkiyat price of 40, which was saved with true.
		Assert.Equal(40, StokEkstra.FiyatGetir(liste, 5, 7, subat, true, "KG"));
		Assert.Equal(0, StokEkstra.FiyatGetir(liste, 5, 7, subat, "KG"));
		// No period covers that date: a new StokFiyat with Fiyat 0 comes back, not an entry of the
		// list.
		StokFiyat yok = StokEkstra.FiyatNesneGetir(liste, Satis, 1, 0, 5, 0, new DateTime(2025, 1, 1), false, "TL", "KG");
		Assert.Equal(0, yok.Fiyat);
		Assert.DoesNotContain(yok, liste);
	}

	[Fact]
	public void APriceWhoseDatesHaveFractionsOfASecondIsSavedAgainLoadedAndDeleted()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// Both dates carry milliseconds; the update, the load by key and the delete by a new
			// object must all still find the row.
			DateTime baslangic = Ocak.AddMilliseconds(250), bitis = Yilsonu.AddMilliseconds(500);
			StokFiyat fiyat = Fiyat(3, 0, 0, baslangic, bitis, 100);
			Assert.True(fiyat.Save(scn, null).Success);
			fiyat.Fiyat = 110;
			Assert.True(fiyat.Save(scn, null).Success);
			Assert.Equal(110, new StokFiyat(scn, null, Satis, 3, 0, 0, 5, false, "KG", baslangic, bitis, "TL").Fiyat);
			Assert.True(Fiyat(3, 0, 0, baslangic, bitis, 0).Delete(scn, null).Success);
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokFiyat"));
		}
	}

	[Fact]
	public void FiyatDuzenleMovesOnlyThePeriodsItOverlaps()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// Four periods with a gap; the edit overlaps only the second and third.
			Assert.True(Fiyat(2, 0, 0, Ocak, new DateTime(2024, 1, 31), 70).Save(scn, null).Success);
			Assert.True(Fiyat(2, 0, 0, new DateTime(2024, 3, 20), new DateTime(2024, 4, 10), 90).Save(scn, null).Success);
			Assert.True(Fiyat(2, 0, 0, new DateTime(2024, 4, 20), new DateTime(2024, 6, 30), 100).Save(scn, null).Success);
			Assert.True(Fiyat(2, 0, 0, new DateTime(2024, 7, 1), Yilsonu, 80).Save(scn, null).Success);
			Assert.True(StokEkstra.FiyatDuzenle(scn, null, Satis, 2, 0, 5, 0, false, "TL", "KG", new DateTime(2024, 4, 1), new DateTime(2024, 4, 30), new StokFiyat { Fiyat = 120 }).Success);
			// The 90 period now ends the day before the edit and the 100 period starts the day
			// after it; the others and the gap stay.
			Assert.Equal("0101-0131:70 0320-0331:90 0401-0430:120 0501-0630:100 0701-1231:80", Donemler(scn, 2));
		}
	}

	[Fact]
	public void LockedPeriodsAndPricesInUseAreRefused()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, new DateTime(2024, 1, 31));
			// An edit whose period starts before KilitTarihi is refused with "SistemKilit".
			Assert.Equal("SistemKilit", StokEkstra.FiyatDuzenle(scn, null, Satis, 1, 0, 5, 0, false, "TL", "KG", new DateTime(2024, 1, 15), Yilsonu, new StokFiyat { Fiyat = 1 }).Message);
			Assert.True(Fiyat(1, 0, 7, Ocak, Yilsonu, 100).Save(scn, null).Success);
			// A movement for stock 5 and account 7 puts their prices in use, so clearing by stock
			// or by account 7 is refused; account 8 has nothing and succeeds, leaving the one
			// price.
			StokHareket hareket = new StokHareket { Tarih = new DateTime(2024, 2, 1), StokID = 5, CariID = 7, DepoID = 1, GC = "Cikis", Miktar1 = 1, Birim1 = "KG", Miktar2 = 1, Birim2 = "KG", KaynakTip = "" };
			Assert.True(hareket.Save(scn, null, false, false).Success);
			Assert.Equal("InUse", StokEkstra.FiyatSifirla(scn, null, 5).Message);
			Assert.Equal("InUse", StokEkstra.FiyatSifirlaCari(scn, null, 7).Message);
			Assert.True(StokEkstra.FiyatSifirlaCari(scn, null, 8).Success);
			Assert.Equal(1L, TestDb.Scalar(scn, "select count(*) from StokFiyat"));
		}
	}
}

public class StokOrtalamaMaliyetTests
{
	/// <summary>
	/// A stock 5 movement in warehouse 1 with 10% VAT; Birim2 is fixed to KG.
	/// </summary>
	private static StokHareket Kalem(DateTime Tarih, StokHareket.StokIslemTipi IslemTipi, string GC, double Miktar1, string Birim1, double Miktar2, double Fiyat, bool KDVDahil)
	{
		return new StokHareket { Tarih = Tarih, IslemTipi = IslemTipi, StokID = 5, DepoID = 1, GC = GC, Miktar1 = Miktar1, Birim1 = Birim1, Miktar2 = Miktar2, Birim2 = "KG", KDVYuzde = 10, KDVDahil = KDVDahil, DFiyat = Fiyat, KaynakTip = "" };
	}

	[Fact]
	public void AverageAndCostPricesFromStoredMovements()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			StokHareket.StokIslemTipi alis = StokHareket.StokIslemTipi.Alis;
			// Devir 100 at 1, purchases 10 at 5, 30 at 7 and 20 at 10, and a sale of 5 at 12, all
			// VAT included.
			foreach (StokHareket hareket in new[] { Kalem(new DateTime(2024, 1, 5), StokHareket.StokIslemTipi.Devir, "Giris", 100, "KG", 100, 1, true),
				Kalem(new DateTime(2024, 1, 10), alis, "Giris", 10, "KG", 10, 5, true), Kalem(new DateTime(2024, 2, 10), alis, "Giris", 30, "KG", 30, 7, true),
				Kalem(new DateTime(2024, 3, 10), alis, "Giris", 20, "KG", 20, 10, true), Kalem(new DateTime(2024, 3, 12), StokHareket.StokIslemTipi.Satis, "Cikis", 5, "KG", 5, 12, true) })
				Assert.True(hareket.Save(scn, null, false, false).Success);
			DateTime subatSonu = new DateTime(2024, 2, 29);
			// Purchases in the range only, without the Devir: (10 × 5 + 30 × 7) / 40 = 6.5.
			Assert.Equal(6.5, StokEkstra.OrtalamaFiyatHesapla(scn, null, 5, "Giris", new DateTime(2024, 1, 1), subatSonu));
			// 8.2 is (20 × 10 + 30 × 7) / 50, the two latest purchases; limited to subatSonu the
			// result 7 is the 30 at 7 alone.
			Assert.Equal(8.2, StokEkstra.OrtalamaFiyatHesapla(scn, null, 5, "Giris", 25), 9);
			Assert.Equal(7, StokEkstra.OrtalamaFiyatHesapla(scn, null, 5, "Giris", 25, subatSonu));
			// The Kalem variant over the last 2 lines gives the same 8.2, or (10 × 5 + 30 × 7) /
			// 40 = 6.5 up to subatSonu; the only exit gives 12.
			Assert.Equal(8.2, StokEkstra.OrtalamaFiyatHesaplaKalem(scn, null, 5, "Giris", 2), 9);
			Assert.Equal(6.5, StokEkstra.OrtalamaFiyatHesaplaKalem(scn, null, 5, "Giris", 2, subatSonu));
			Assert.Equal(12, StokEkstra.OrtalamaFiyatHesaplaKalem(scn, null, 5, "Cikis", 2));

			Assert.True(new pumaMaliyet.MaliyetSonuc(2024, 1, 1, 5) { Uretilen = 10, BirimMaliyet = 4 }.Save(scn, null).Success);
			Assert.True(new pumaMaliyet.MaliyetSonuc(2024, 4, 1, 5) { Uretilen = 10, BirimMaliyet = 100 }.Save(scn, null).Success);
			// (10 × 4 from the first MaliyetSonuc + 50 + 210 + 200 from purchases) / 70 = 7.14286,
			// rounded to five places; the later MaliyetSonuc and the Devir are left out.
			Assert.Equal(7.14286, StokEkstra.MaliyetFiyatHesapla(scn, null, 5, new DateTime(2024, 3, 31)));
			Assert.True(StokEkstra.MaliyetFiyatKaydet(scn, null, 5, 2024, 2, 6.5).Success);
			Assert.True(StokEkstra.MaliyetFiyatKaydet(scn, null, 5, new DateTime(2024, 5, 3), 8.5).Success);
			// The latest saved month at or before the one asked is returned: month 4 gets month
			// 2's 6.5, a date in month 6 gets month 5's 8.5, and month 1 has none, so 0.
			Assert.Equal(6.5, StokEkstra.MaliyetFiyatGetir(scn, null, 5, 2024, 4));
			Assert.Equal(8.5, StokEkstra.MaliyetFiyatGetir(scn, null, 5, new DateTime(2024, 6, 1)));
			Assert.Equal(0, StokEkstra.MaliyetFiyatGetir(scn, null, 5, 2024, 1));
		}
	}

	[Fact]
	public void CostPriceOfAMonthLeavesOutLaterPurchases()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Assert.True(new pumaMaliyet.MaliyetSonuc(2024, 1, 1, 5) { Uretilen = 10, BirimMaliyet = 4 }.Save(scn, null).Success);
			Assert.True(Kalem(new DateTime(2024, 3, 10), StokHareket.StokIslemTipi.Alis, "Giris", 20, "KG", 20, 10, true).Save(scn, null, false, false).Success);
			Assert.True(Kalem(new DateTime(2024, 4, 10), StokHareket.StokIslemTipi.Alis, "Giris", 20, "KG", 20, 40, true).Save(scn, null, false, false).Success);
			// (10 × 4 + 20 × 10) / 30 = 8; the purchase at 40 in the next month is left out.
			Assert.Equal(8, StokEkstra.MaliyetFiyatHesapla(scn, null, 5, new DateTime(2024, 3, 31)));
		}
	}

	[Fact]
	public void AverageOfADocumentWeighsSecondUnitQuantitiesWithTaxLessReturns()
	{
		DateTime gun = new DateTime(2024, 3, 1);
		StokHareket indirimli = Kalem(gun, StokHareket.StokIslemTipi.Sevkiyat, "Cikis", 10, "KG", 10, 10, false);
		indirimli.IskontoYuzde = 10;
		StokHareket baskaDepo = Kalem(gun, StokHareket.StokIslemTipi.Sevkiyat, "Cikis", 25, "KG", 25, 20, true);
		baskaDepo.DepoID = 2;
		StokHareketList kalemler = new StokHareketList { indirimli, Kalem(gun, StokHareket.StokIslemTipi.Sevkiyat, "Cikis", 2, "KOLI", 20, 100, true),
			Kalem(gun, StokHareket.StokIslemTipi.SevkiyatIade, "Giris", 5, "KG", 5, 11, true), baskaDepo };
		// Warehouse 1: 10 × 10 less 10% is 90, plus 10% VAT 99; 2 boxes at 100 VAT included 200;
		// the return of 5 at 11 takes 55 off; KG quantity 10 + 20 − 5 = 25.
		Assert.Equal((99 + 200 - 55) / 25.0, StokEkstra.OrtalamaFiyatHesapla(kalemler, 1, 5), 9);
		// Warehouse 0 adds the other warehouse's 25 at 20 = 500 over 50 KG; a stock with no lines
		// gives 0.
		Assert.Equal((99 + 200 - 55 + 500) / 50.0, StokEkstra.OrtalamaFiyatHesapla(kalemler, 0, 5), 9);
		Assert.Equal(0, StokEkstra.OrtalamaFiyatHesapla(kalemler, 1, 6));
	}

	[Fact]
	public void CostOfAMonthIsRemovedWithZeroAndRefusedWhenLocked()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Assert.True(StokEkstra.MaliyetFiyatKaydet(scn, null, 5, 2024, 2, 6.5).Success);
			Assert.True(StokEkstra.MaliyetFiyatKaydet(scn, null, 5, 2024, 5, 8.5).Success);
			// Saving 0 for a month removes it, so month 6 falls back to month 2's 6.5.
			Assert.True(StokEkstra.MaliyetFiyatKaydet(scn, null, 5, 2024, 5, 0).Success);
			Assert.Equal(6.5, StokEkstra.MaliyetFiyatGetir(scn, null, 5, 2024, 6));
			TestDb.Insert(scn, "Parametre", "Sistem", "KilitTarihi", "Kilit", "TarihSaat", "", DBNull.Value, new DateTime(2024, 2, 29));
			// With KilitTarihi at the end of month 2, changing month 2 is refused and its value
			// stays.
			Assert.Equal("SistemKilit", StokEkstra.MaliyetFiyatKaydet(scn, null, 5, 2024, 2, 0).Message);
			Assert.Equal(6.5, StokEkstra.MaliyetFiyatGetir(scn, null, 5, 2024, 2));
		}
	}
}
