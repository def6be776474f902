/*
 * Checks personnel cards and their movements on connections from TestDb.Company: save, reload,
 * list, delete, the InUse rules and the AySabitGun value read from the Parametre table. Some rows
 * are written straight into tables with TestDb.Insert, whose positional values must follow each
 * table's column order.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using pumaPersonel;
using Xunit;

public class pumaPersonelTests
{
	/// <summary>
	/// Builds an unsaved card for an account ID; SGKSicilNo is made from the ID so each card's
	/// value differs.
	/// </summary>
	private static PersonelKarti Kart(long CariID, string Gorevi, double Maas)
	{
		return new PersonelKarti(CariID) { UcretTipi = "Aylik", UcretMiktar = 1, Maas = Maas, MaasOdeme = 5, Gorevi = Gorevi, SGKKurum = "Merkez", SGKSicilNo = "S" + CariID, FiiliIseGirisTarihi = new DateTime(2023, 4, 1) };
	}

	[Fact]
	public void CardsAreSavedLoadedListedAndDeletedWithTheirMovements()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			// AySabitGun comes from this Parametre row; each loaded card carries the value, and
			// AySabitGunGetir reads it on its own.
			TestDb.Insert(scn, "Parametre", "Personel", "Hesap.AySabitGun", "Ay sabit gun", "Sayisal", "", 30.0, DBNull.Value);
			Assert.True(Kart(1, "Sofor", 20000).Save(scn, null).Success);
			Assert.True(Kart(2, "Depocu", 18000).Save(scn, null).Success);
			PersonelKarti kart = new PersonelKarti(scn, null, 1);
			kart.Gorevi = "Usta";
			Assert.Equal("DB.SqlUpdate", kart.Save(scn, null).Message);

			kart = new PersonelKarti(scn, null, 1);
			Assert.Equal("Usta", kart.Gorevi);
			Assert.Equal(20000, kart.Maas);
			Assert.Equal(new DateTime(2023, 4, 1), kart.FiiliIseGirisTarihi);
			Assert.Equal(30, kart.AySabitGun);
			Assert.Equal(30, PersonelKarti.AySabitGunGetir(scn, null));

			PersonelKartiList kartlar = new PersonelKartiList();
			Assert.Equal("2", kartlar.Load(scn, null, "", "Maas").Message);
			// Ordered by Maas, card 2 with 18000 comes before card 1 with 20000, so its index is
			// 0; IndexOf and the indexer take the account ID as a long.
			Assert.Equal(0, kartlar.IndexOf(2L));
			Assert.Equal("S1", kartlar[1L].SGKSicilNo);
			Assert.Equal(30, kartlar[2L].AySabitGun);

			DateTime dtmGun = new DateTime(2024, 5, 31);
			TestDb.Insert(scn, "PersonelHareket", 1L, 1L, dtmGun, 2, 1, 0.0, 5000.0, "Avans");
			TestDb.Insert(scn, "PersonelHareket", 2L, 1L, dtmGun, 1, 0, 30.0, 20000.0, DBNull.Value);
			PersonelHareketList hareketler = new PersonelHareketList();
			// Ordered by SiraNo the row with ID 2 comes first; its null Aciklama loads as an empty
			// string.
			Assert.Equal("2", hareketler.Load(scn, null, "PersonelID=1", "SiraNo").Message);
			Assert.Equal(2, hareketler[0].ID);
			Assert.Equal(30, hareketler[0].GunSayisi);
			Assert.Equal("", hareketler[0].Aciklama);
			// Movements are indexed by (PersonelID, Tarih, SiraNo); a key with no row gives null.
			PersonelHareket avans = hareketler[1L, dtmGun, 2];
			Assert.Equal(5000, avans.Tutar);
			Assert.Equal(1, (int)avans.IslemTipi);
			Assert.Null(hareketler[1L, dtmGun, 3]);

			// Card 1 has movements so InUse gives 1; card 2 has none and can be deleted.
			Assert.Equal(1, kart.InUse(scn, null));
			PersonelKarti bos = new PersonelKarti(scn, null, 2);
			Assert.Equal(0, bos.InUse(scn, null));
			Assert.True(bos.Delete(scn, null).Success);
			Assert.Equal("1", kartlar.Load(scn, null, "", "").Message);
			// Card changes are logged in NesneKayit under KayitTip 'Cari' with the account ID, so
			// the delete marks card 2 and the earlier update marks card 1.
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Delete, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where KayitTip='Cari' and NesneID=2"));
			Assert.Equal((int)NesneKayit.KayitIslemTipi.Update, TestDb.Scalar(scn, "select KayitIslem from NesneKayit where KayitTip='Cari' and NesneID=1"));
		}
	}

	[Fact]
	public void AySabitGunIsZeroWithoutTheParameterAndForANegativeOne()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			Assert.Equal(0, PersonelKarti.AySabitGunGetir(scn, null));
			TestDb.Insert(scn, "Parametre", "Personel", "Hesap.AySabitGun", "Ay sabit gun", "Sayisal", "", -1.0, DBNull.Value);
			Assert.Equal(0, PersonelKarti.AySabitGunGetir(scn, null));
		}
	}

	[Fact]
	public void InUseCountsOpenBalancesAndDriverEntries()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			PersonelKarti kart = Kart(3, "Sofor", 1);
			// InUse works from the account ID alone, the card is never saved; a CariDurum row
			// whose amounts are all zero does not count, one with a nonzero last amount does.
			TestDb.Insert(scn, "CariDurum", 3L, new DateTime(2024, 1, 1), "TL", 0.0, 0.0, 0.0, 0.0);
			TestDb.Insert(scn, "CariDurum", 4L, new DateTime(2024, 1, 1), "TL", 0.0, 0.0, 0.0, 10.0);
			TestDb.Insert(scn, "IrsaliyeFaturaBilgi", 9L, 1, 1, 1, "Arac", 3L, "Arac");
			Assert.Equal(0, kart.InUse(scn, null));
			Assert.Equal(1, Kart(4, "Sofor", 1).InUse(scn, null));
			// An IrsaliyeFaturaBilgi row naming account 3 counts only as a "Surucu" row; the
			// "Arac" row above did not.
			TestDb.Insert(scn, "IrsaliyeFaturaBilgi", 9L, 1, 1, 2, "Surucu", 3L, "Surucu");
			Assert.Equal(1, kart.InUse(scn, null));
		}
	}

	[Fact]
	public void ABadWhereFailsAsSqlSelectAndAMissingCardIsNotFound()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			PersonelHareketList hareketler = new PersonelHareketList();
			// A where clause on an unknown column comes back as a failed result with
			// "DB.SqlSelect" and leaves the list empty instead of throwing.
			ResultInfo ri = hareketler.Load(scn, null, "PersonelNo=1", "");
			Assert.False(ri.Success);
			Assert.Equal("DB.SqlSelect", ri.Message);
			Assert.Empty(hareketler);
			Assert.Equal("Data.NotFound", new PersonelKarti().Load(scn, null, "CariID=7").Message);
		}
	}
}
