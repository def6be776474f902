using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using priraTia;
using pumaMerkez;
using Xunit;

public class DatabaseTests
{
	private static readonly string[] s_Views = { "CariHareketView", "CariIrsFatView", "CariFatKalemView", "CariIrsKalemView", "StokHareketView", "CekSenetKartiView", "CekSenetHareketView", "PersonelHareketView", "AracKilometreView", "UretimReceteView", "StokSonDurumView", "CariSonDurumView", "HavuzIslemView", "HavuzStokView", "HavuzCariView" };

	[Fact]
	public void SetupCreatesServerCompanyViewsAndAdmin()
	{
		string strConStr = TestDb.NewServer();
		Assert.True(Database.CreateDBServer(strConStr, "Merkez").Success);
		Assert.True(Database.CreateAdmin(strConStr, "Merkez").Success);
		Assert.True(Database.CreateDB(strConStr, "Firma").Success);
		Assert.True(Database.CreateViews(strConStr, "Firma").Success);
		Assert.True(Database.CreateDBArsiv(strConStr, "Arsiv").Success);

		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			MerkezKullanici admin = new MerkezKullanici(scn, null, "admin");
			Assert.True(admin.ID > 0);
			Assert.Equal("puma", admin.Sifre);
			Assert.NotEqual("puma", TestDb.Scalar(scn, "select TMK01560 from TMK00000 where TMK07692='admin'"));
		}
		using (SqlConnection scn = TestDb.Open(strConStr, "Firma"))
		{
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from StokKarti"));
			Assert.Equal(0L, TestDb.Scalar(scn, "select count(*) from MagazaStok"));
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
		Assert.Equal(0, Database.IsDBExists(strConStr, "Firma"));
		Database.CreateDB(strConStr, "Firma");
		Assert.Equal(1, Database.IsDBExists(strConStr, "Firma"));
		Assert.Equal(1, Database.IsDBExists(strConStr + "Initial Catalog=Firma;", "Firma"));
		Assert.Equal(-1, Database.IsDBExists("Data Source=" + Path.Combine(Path.GetTempPath(), "pumatest", "no-such-server") + ";", "Firma"));
	}

	[Fact]
	public void CreateDBRerunFailsAtCreateDatabase()
	{
		string strConStr = TestDb.NewServer();
		Assert.True(Database.CreateDB(strConStr, "Firma").Success);
		ResultInfo ri = Database.CreateDB(strConStr, "Firma");
		Assert.False(ri.Success);
		Assert.Contains("already exists", ri.Message);
	}

	[Fact]
	public void CreateAdminKeepsAnExistingPassword()
	{
		string strConStr = TestDb.NewServer();
		Database.CreateDBServer(strConStr, "Merkez");
		Database.CreateAdmin(strConStr, "Merkez");
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			MerkezKullanici admin = new MerkezKullanici(scn, null, "admin");
			admin.Sifre = "yeni";
			Assert.True(admin.Save(scn, null).Success);
		}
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
		string strFile = Path.Combine(Path.GetTempPath(), "pumatest", Guid.NewGuid().ToString("N") + ".bak");
		Assert.True(Database.Backup(strConStr, "Merkez", strFile).Success);
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
			Assert.True(new MerkezKullanici(0, "ikinci").Save(scn, null).Success);
		Assert.True(Database.Restore(strConStr, "Merkez", strFile).Success);
		using (SqlConnection scn = TestDb.Open(strConStr, "Merkez"))
		{
			Assert.True(new MerkezKullanici(scn, null, "admin").ID > 0);
			Assert.Equal(0L, new MerkezKullanici(scn, null, "ikinci").ID);
		}
		Assert.False(Database.Restore(strConStr, "Merkez", strFile + ".yok").Success);
	}
}
