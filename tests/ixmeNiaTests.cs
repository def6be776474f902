/*
 * Checks the generated code lists against a fresh company database. Rows go straight into the
 * tables and are loaded through each list's Load with a where filter and a sort. They are then
 * found by position, by key indexer or by IndexOf. A second test checks that a failing query
 * reports the SQL error and leaves the list empty.
 */
using System;
using System.Data.SqlClient;
using priraTia;
using ixmeNia;
using Xunit;

public class ixmeNiaTests
{
	[Fact]
	public void CodeListsLoadWithWhereAndOrderAndFindByKey()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "ED_StokBirim", "C62", "Adet", "AD");
			TestDb.Insert(scn, "ED_StokBirim", "KGM", "Kilogram", "KG");
			TestDb.Insert(scn, "ED_StokBirim", "LTR", "Litre", "LT");
			TestDb.Insert(scn, "ED_VergiIstisna", 301, "Mal ihracati");
			TestDb.Insert(scn, "ED_VergiIstisna", 350, "Diger");
			TestDb.Insert(scn, "NesneVergiIstisna", "IrsaliyeFatura", 7L, 1, 301, "Birinci kalem");
			TestDb.Insert(scn, "NesneVergiIstisna", "IrsaliyeFatura", 7L, 2, 350, "Ikinci kalem");
			TestDb.Insert(scn, "NesneVergiIstisna", "CariKart", 7L, 0, 350, "Cari");

			ED_StokBirimList birimler = new ED_StokBirimList();
			// Excluding LTR leaves two rows, and Isim desc puts Kilogram before Adet. The Message
			// carries the loaded row count.
			ResultInfo ri = birimler.Load(scn, null, "Kod<>'LTR'", "Isim desc");
			Assert.True(ri.Success);
			Assert.Equal("2", ri.Message);
			Assert.Equal("KGM", birimler[0].Kod);
			Assert.Equal("Adet", birimler["C62"].Isim);
			Assert.Equal("KG", birimler["KGM"].Kisaltma);
			Assert.Null(birimler["LTR"]);

			ED_VergiIstisnaList istisnalar = new ED_VergiIstisnaList();
			Assert.True(istisnalar.Load(scn, null, "", "Kod desc").Success);
			// Kod desc puts 350 first, so 301 sits at index 1.
			Assert.Equal(1, istisnalar.IndexOf(301));
			Assert.Equal("Diger", istisnalar[0].Isim);
			Assert.Equal(-1, istisnalar.IndexOf(999));

			NesneVergiIstisnaList nesneler = new NesneVergiIstisnaList();
			Assert.True(nesneler.Load(scn, null, "NesneTip='IrsaliyeFatura' and NesneID=7", "KalemNo desc").Success);
			Assert.Equal(2, nesneler.Count);
			Assert.Equal(2, nesneler[0].KalemNo);
			NesneVergiIstisna n = nesneler["IrsaliyeFatura", 7L, 1];
			Assert.Equal(301, n.IstisnaKod);
			Assert.Equal("Birinci kalem", n.IstisnaBilgi);
			// This row exists in the table, but the where clause left it out, so the three-part
			// indexer gives null.
			Assert.Null(nesneler["CariKart", 7L, 0]);
		}
	}

	[Fact]
	public void LoadWithBadWhereFailsAndLeavesListEmpty()
	{
		using (SqlConnection scn = TestDb.Company())
		{
			TestDb.Insert(scn, "ED_StokBirim", "C62", "Adet", "AD");
			ED_StokBirimList birimler = new ED_StokBirimList();
			Assert.True(birimler.Load(scn, null, "", "").Success);
			// The first Load filled the list; after this failing one it is empty again.
			ResultInfo ri = birimler.Load(scn, null, "Kodu='C62'", "");
			Assert.False(ri.Success);
			Assert.Equal("DB.SqlSelect", ri.Message);
			Assert.IsType<SqlException>(ri.Exception);
			Assert.Empty(birimler);
		}
	}
}
