/*
 * Creates and maintains the SQL Server databases the program uses: it checks whether a database
 * exists, creates a new database with one of three table sets, adds views and a user record named
 * admin to a main database, and backs a database up to a file on the server or restores it from
 * one. Each public method opens its own SqlConnection from the given connection string and
 * releases it before it returns a result, so no state is shared between calls. The three create
 * methods run their statements one at a time with no transaction and stop at the first failure.
 * CreateViews and CreateAdmin instead do all their work inside one transaction, which is committed
 * only on full success. Results come back as ResultInfo values, except IsDBExists, which returns
 * -1, 0 or 1. CreateViews can only succeed after CreateDB has built the tables its views read, so
 * a new main database needs CreateDB first.
 */
namespace pumaMerkez
{
	using System;
	using System.Data;
	using System.Data.SqlClient;
	using priraTia;

	//*****************************************************************************
	public class Database
	{
		//*****************************************************************************
		/*
		   -1 -> Hata
		   0 -> Yok(Create Yapilmali)
		   1 -> Var
		*/
		public static Int32 IsDBExists(String ConStr, String DBName)
		{
			Int32 Ret;
			SqlConnection Con;
			SqlCommand Cmd;
			// dr is assigned only inside the try below. If ExecuteReader throws, the catch path
			// never uses it, so no reader needs closing there.
			SqlDataReader dr;

			// A malformed ConStr makes this constructor throw outside any try, so that case
			// reaches the caller as an exception rather than as -1. The database named in ConStr
			// only sets the starting context, because the query below names master explicitly.
			Con = new SqlConnection(ConStr);
			try
			{
				// The bare catch after this turns any exception from Open into -1, not only
				// SqlException. An unreachable server and a rejected login therefore give the same
				// answer.
				Con.Open();
			}
			catch
			{
				// Open failed, so there is nothing to close; dispose alone releases the object.
				Con.Dispose();
				// The connection never opened here, so -1 from this point means the query never
				// ran.
				return -1;
			}
			// Both branches of the if below set Ret again, so the 1 or 0 that is returned depends
			// only on whether a row comes back.
			Ret = 0;
			// The name is passed as a parameter, so it is compared as a value and never spliced
			// into the SQL.
			Cmd = new SqlCommand("select name from master.dbo.sysdatabases where name = @Name", Con);
			// A null name is sent as DBNull, so "name = NULL" matches nothing and the result is 0,
			// not -1.
			Cmd.Parameters.AddWithValue("@Name", (object)DBName ?? DBNull.Value);
			// A failure while running the query is reported as -1 too. The caller gets one code
			// for a failed open and a failed query, and must read -1 as unknown, not as absent.
			try
			{
				// No timeout is set on the command, so the query is bound by the default command
				// timeout. A server that answers too slowly surfaces as an SqlException and so as
				// -1.
				dr = Cmd.ExecuteReader();
				// One row is enough; only presence matters, not the count.
				if (dr.Read())
					Ret = 1;//Var
				else
					Ret = 0;//Yok
				// The reader is closed before the command and the connection are released, because
				// a connection cannot run another command while a reader is open on it.
				dr.Close();
				dr.Dispose();
			}
			catch
			{
				// If Read threw, the reader is still open at this point. Closing the connection
				// below also ends it.
				Cmd.Dispose();
				Con.Close();
				Con.Dispose();
				// -1 from here means the connection opened but the query, or reading its result,
				// failed.
				return -1;//Hata
			}
			// The success path releases in the same order as the error path: the command first,
			// then the connection is closed and disposed.
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Only 1 or 0 can be returned here; -1 comes only from the two catch blocks above.
			return Ret;
		}

		//*****************************************************************************
		private static String QuoteName(String Name)
		{
			// Wraps the name in brackets and doubles any "]". This keeps the name from closing the
			// bracket early, so "a]b" becomes "[a]]b]". A null name becomes "[]".
			return "[" + (Name ?? "").Replace("]", "]]") + "]";
		}

		//*****************************************************************************
		//Server DB Tables
		public static ResultInfo CreateDBServer(String ConStr, String DBName)
		{
			// Statements run in list order on one connection. "use" must stay second so that every
			// create table lands in the new database rather than the one named in ConStr.
			String[] CreateList = new String[]{
				"create database " + QuoteName(DBName) + ";",
				"use " + QuoteName(DBName) + ";",

//Trigger 
"create table TMK00000 (TMK00209 bigint not null identity(1,1) ,TMK07692 nvarchar(20) not null ,TMK01560 nvarchar(50) not null ,TMK00460 nvarchar(50) not null ,TMK01054 nvarchar(20) not null ,TMK01556 nvarchar(20) not null ,TMK02184 nvarchar(50) not null ,TMK01537 text not null ,primary key(TMK07692));",
"create table TMP00000 (TMP01607 nvarchar(20) not null ,TMP00597 nvarchar(50) not null ,TMP02204 nvarchar(50) not null ,TMP03724 nvarchar(20) not null ,TMP05585 nvarchar(1000) ,TMP07935 float ,TMP10493 datetime ,primary key(TMP01607,TMP00597));",
"create table KGK00000 (KGK01674 nvarchar(5) not null ,KGK01560 datetime not null ,KGK02199 nvarchar(20) not null ,KGK00651 float not null ,primary key(KGK01674,KGK01560,KGK02199));",

//SMS
"create table KSL00000 (KSL00209 bigint not null identity(1,1) ,KSL03344 nvarchar(20) not null ,KSL11913 nvarchar(20) not null ,KSL06795 datetime not null ,KSL04656 int not null ,KSL09178 nvarchar(100) not null ,KSL02197 text not null ,KSL16590 nvarchar(20) not null ,KSL01543 nvarchar(50) not null ,KSL06160 bigint not null ,KSL03767 nvarchar(20) not null ,KSL02546 bigint not null ,KSL04635 nvarchar(20) not null ,KSL03254 nvarchar(50) not null ,primary key(KSL00209));",
//Email
"create table KMR00000 (KMR00209 bigint not null identity(1,1) ,KMR01560 datetime not null ,KMR01632 nvarchar(20) not null ,KMR01614 nvarchar(500) not null ,KMR03534 nvarchar(50) not null ,KMR04684 nvarchar(20) not null ,KMR03667 nvarchar(50) not null ,KMR02952 nvarchar(20) not null ,KMR02197 image not null ,KMR01543 nvarchar(50) not null ,KMR06160 bigint not null ,KMR03767 nvarchar(20) not null ,KMR02546 bigint not null ,primary key(KMR00209));",
//API
"create table KND00000 (KND00209 bigint not null identity(1,1) ,KND05956 bigint not null ,KND00630 int not null ,KND08016 int not null ,KND04634 datetime not null ,KND01619 datetime not null ,KND05752 nvarchar(10) not null ,KND09568 int not null ,KND01095 nvarchar(50) not null ,KND01624 float not null ,KND01542 nvarchar(500) not null ,KND06818 datetime not null ,KND07382 bigint not null ,KND01598 int not null ,KND9200 nvarchar(50) not null ,KND01543 nvarchar(50) not null ,KND06160 bigint not null ,KND04635 nvarchar(20) not null ,KND03254 bigint not null ,primary key(KND00209));",
//Update
"create table KMS00000 (KMS00209 bigint not null identity(1,1) ,KMS04622 int not null ,KMS08016 int not null ,KMS07111 int not null ,KMS10826 datetime not null ,KMS09302 nvarchar(50) not null ,KMS05136 bigint not null ,KMS03799 nvarchar(20) not null ,KMS08038 datetime not null ,KMS05535 nvarchar(50) not null ,KMS02431 bigint not null ,KMS01517 nvarchar(20) not null ,KMS13904 nvarchar(50) not null ,KMS08676 bigint not null ,KMS06916 nvarchar(20) not null ,KMS23588 nvarchar(50) not null ,KMS16590 bigint not null ,KMS14125 nvarchar(20) not null ,KMS01095 nvarchar(50) not null ,KMS01542 nvarchar(1000) not null ,KMS11388 bigint not null ,KMS06758 bit not null ,KMS06748 bit not null ,KMS08039 bit not null ,KMS05626 bit not null ,primary key(KMS00209));",
//POS
"create table TMC00000 (TMC00209 bigint not null identity(1,1) ,TMC00597 nvarchar(20) not null ,TMC01054 nvarchar(50) not null ,TMC06160 bigint not null ,TMC05554 nvarchar(50) not null ,TMC00630 nvarchar(20) not null ,TMC01823 bigint not null ,TMC01796 bigint not null ,TMC01775 bigint not null ,TMC00998 text not null, primary key(TMC00597,TMC00630));",
//POS-Kampanya
"create table KSE00000 (KSE01543 nvarchar(50) not null ,KSE09522 nvarchar(50) not null ,KSE02877 bigint not null ,KSE01632 text not null ,KSE05938 int not null ,KSE06851 datetime not null ,KSE16115 datetime not null ,KSE04528 nvarchar(50) not null ,primary key(KSE01543,KSE09522,KSE02877));",
//POS-Fiyat
"create table KCP00000 (KCP00597 nvarchar(20) not null ,KCP01560 datetime not null ,KCP02090 nvarchar(20) not null ,KCP04633 nvarchar(20) not null ,KCP03649 int not null ,KCP03633 nvarchar(50) not null ,primary key(KCP00597,KCP01560,KCP02090));",
//EDefter Yevmiye Kalem
"create table KST00000 (KST01788 bigint not null identity(1,1) ,KST01543 nvarchar(50) not null ,KST02756 nvarchar(20) not null ,KST04692 nvarchar(50) not null ,KST04500 nvarchar(20) not null ,KST06914 nvarchar(50) not null ,KST06416 nvarchar(20) not null ,KST10204 nvarchar(50) not null ,primary key(KST02756));",
//EDefter Yevmiye Hareket
"create table KSP00000 (KSP01788 bigint not null ,KSP08128 int not null ,KSP03711 bigint not null ,KSP03705 nvarchar(20) not null ,KSP02484 bigint not null ,KSP00977 nvarchar(20) not null ,KSP01553 nvarchar(50) not null ,primary key(KSP01788,KSP08128,KSP03711,KSP03705,KSP02484,KSP00977));",
//Sefirden Bildirim
"create table SFB00000 (SFB00209 bigint not null identity(1,1) ,SFB04750 int not null ,SFB00597 nvarchar(20) not null ,SFB01054 nvarchar(50) not null ,SFB01543 nvarchar(50) not null ,SFB03676 int not null ,SFB00428 nvarchar(50) not null ,SFB05505 nvarchar(50) not null ,primary key(SFB04750,SFB00597));",
//Sefirden Veri
"create table SFV00000 (SFV03369 bigint not null ,SFV02884 nvarchar(20) not null ,SFV02106 int not null ,SFV03705 nvarchar(20) not null ,SFV02834 bigint not null ,primary key(SFV03369,SFV02884,SFV02106));",
			};
			// The three create methods share this shape: a fixed statement list, one connection,
			// one command reused for every statement, and a Ret that turns false at the first
			// SqlException and stays false.
			SqlConnection Con;
			ResultInfo Ret;
			SqlCommand Cmd;

			// ConStr is used unchanged, so its login must be allowed to create databases. The new
			// database gets the server's default file settings because the statement gives no file
			// options.
			Con = new SqlConnection(ConStr);
			try
			{
				Con.Open();
			}
			catch
			{
				Con.Dispose();
				// A failed open is reported with an empty message and no exception, unlike
				// CreateDB, which passes the SqlException on.
				return new ResultInfo(false, "", null);
			}
			// Ret starts as success so the guard in the loop lets the first statement run. It
			// changes only when a statement throws an SqlException.
			Ret = new ResultInfo(true, "", null);
			// One command is reused for every statement and only CommandText changes. All
			// statements run on this one open connection, so the database chosen by "use" carries
			// over to each later create table.
			Cmd = Con.CreateCommand();
			// No transaction is used. Statements that ran before a failure stay in effect, so a
			// failed run can leave the database created with only some tables, and a rerun then
			// fails at "create database".
			foreach (String CreateSQL in CreateList)
			{
				// After the first failure every remaining statement is skipped, and Ret keeps that
				// first error.
				if (Ret.Success)
				{
					try
					{
						// A null or empty DBName becomes [] through QuoteName. The server rejects
						// "create database []" as an empty name, so the very first statement fails
						// and no table is made.
						Cmd.CommandText = CreateSQL;
						// create database is not allowed inside an explicit transaction, so these
						// statements cannot be wrapped in one the way CreateViews wraps its views.
						// Each statement runs and commits on its own.
						Cmd.ExecuteNonQuery();
					}
					catch (SqlException ex)
					{
						// Only SqlException is caught, and Ret keeps the server's message and the
						// exception for the caller. Any other exception type leaves the method
						// from here.
						Ret = new ResultInfo(false, ex.Message, ex);
					}
				}
			}
			// Release happens whether or not a statement failed, since the loop itself lets no
			// SqlException escape.
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Success is true only when every statement in CreateList ran. On failure the message
			// is that of the first failing statement. For example, running this again with a name
			// that already exists fails at the first entry and creates nothing.
			return Ret;
		}

		//*****************************************************************************
		//Arsiv DB Tables
		public static ResultInfo CreateDBArsiv(String ConStr, String DBName)
		{
			//Arsiv Table
			String[] CreateList = new String[]{
				"create database " + QuoteName(DBName) + ";",
				"use " + QuoteName(DBName) + ";",
				//Edefter Islem & Icerik
				"create table IrsaliyeFatura (Firma nvarchar(50) not null ,ID bigint not null ,ETTN nvarchar(50) not null ,DosyaTipi int not null ,DosyaAdi nvarchar(20) not null ,IlkKayit datetime not null ,SonKayit datetime not null ,Icerik text not null ,primary key(ETTN,DosyaTipi));",
				//Tezgah Hesap Fisi
				"create table TezgahHesapFisi (Firma nvarchar(50) not null ,TezgahID bigint not null ,Yil int not null ,FisNo bigint not null ,FisZaman datetime not null ,Icerik text not null ,primary key(Firma,TezgahID,Yil,FisNo));",
			};
			// The archive list holds four statements: create, use and two create table. A failure
			// at the third leaves the new database with no tables, and a failure at the fourth
			// leaves it with only IrsaliyeFatura.
			SqlConnection Con;
			ResultInfo Ret;
			SqlCommand Cmd;

			// Unlike CreateViews and CreateAdmin, no Initial Catalog is appended here. The new
			// database is reached only through the "use" statement in the list.
			Con = new SqlConnection(ConStr);
			try
			{
				Con.Open();
			}
			catch
			{
				Con.Dispose();
				// Any exception from Open ends up here, with no message and no exception attached.
				return new ResultInfo(false, "", null);
			}
			// Ret and the reused command follow the same rules as in CreateDBServer: Ret stays
			// success until the first SqlException.
			Ret = new ResultInfo(true, "", null);
			Cmd = Con.CreateCommand();
			// Same sequence as CreateDBServer: "use" must precede the table creates, and the first
			// failure stops the rest without undoing earlier statements.
			foreach (String CreateSQL in CreateList)
			{
				// Once Ret is false the loop still walks the rest of the list but runs nothing, so
				// a later error can never replace the first one.
				if (Ret.Success)
				{
					try
					{
						Cmd.CommandText = CreateSQL;
						// Until the "use" entry has run, statements execute in the context named
						// by ConStr, which is where "create database" succeeds or fails.
						Cmd.ExecuteNonQuery();
					}
					catch (SqlException ex)
					{
						// The message and exception belong to the statement that stopped the run.
						// Any tables made before it stay in the new database.
						Ret = new ResultInfo(false, ex.Message, ex);
					}
				}
			}
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Success means the new database exists with both IrsaliyeFatura and TezgahHesapFisi
			// in it.
			return Ret;
		}

		//*****************************************************************************
		//DB Tables
		public static ResultInfo CreateDB(String ConStr, String DBName)
		{
			// Con, Ret and Cmd are assigned only after the statement list below is built, so
			// building the list never touches the server. A null DBName simply yields [] in the
			// first two entries.
			SqlConnection Con;
			ResultInfo Ret;
			SqlCommand Cmd;
			// The first two entries create the database and switch the connection to it. Every
			// later table depends on that context, so they must stay first.
			String[] CreateList = new String[] {"create database " + QuoteName(DBName) + ";",
				"use " + QuoteName(DBName) + ";",
				//Stok
				"create table StokGurupTanim (ID bigint not null identity(1,1) ,GurupID bigint not null ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,SiraNo int not null ,POSIsim nvarchar(20) not null ,primary key(GurupID,Kod));",
				"create table StokKarti (ID bigint not null identity(1,1) ,StokGurupID bigint not null ,StokAltGurupID bigint not null ,Kod nvarchar(20) not null ,Tip int not null ,Isim nvarchar(50) not null ,Birim nvarchar(5) not null ,KDVYuzde float not null ,KDVDahil bit not null ,StokAlis bit not null ,StokSatis bit not null ,StokRapor bit not null ,StokSevk bit not null ,StokSevkAktif bit not null ,StokSevkIade bit not null ,Istatistik bit not null ,OzelKod1 nvarchar(20) ,OzelKod2 nvarchar(20) ,OzelKod3 nvarchar(20) ,OzelKod4 nvarchar(20) ,OzelKod5 nvarchar(20) ,POSIsim nvarchar(20) ,POSDepartman int ,POSDepartmanIsim nvarchar(20) ,POSPLU bigint ,MHKAlis nvarchar(20) ,MHKSatis nvarchar(20) ,MHKSatisIade nvarchar(20) ,MHKAlisIade nvarchar(20) ,MaliyetGurupID bigint ,primary key(Kod));",
				"create table StokBirim (StokID bigint not null ,Birim nvarchar(5) not null ,Carpan float not null ,Bolen float not null ,Degisken bit not null ,Siparis bit not null ,Masa bit not null ,primary key(StokID,Birim));",
				"create table StokBarkod (StokID bigint not null ,StokBirim nvarchar(5) not null ,Barkod nvarchar(20) not null ,BarkodTip int not null ,BarkodFormat nvarchar(150) not null ,MiktarCarpan float not null ,FiyatCarpan float not null ,primary key(StokID,StokBirim,Barkod));",
				"create table StokKriter (StokID bigint not null ,KriterTip nvarchar(20) not null ,GurupNo int not null ,Gurup nvarchar(50) not null ,KriterNo int not null ,Kriter nvarchar(50) not null ,FiyatYuzde float not null ,FiyatTutar float not null ,ReceteID bigint not null ,primary key(StokID,KriterTip,GurupNo,KriterNo));",
				"create table StokCariTanim (StokID bigint not null ,CariID bigint not null ,StokGurupKod nvarchar(20) not null ,StokGurupIsim nvarchar(50) not null ,StokKod nvarchar(20) not null ,StokIsim nvarchar(50) not null ,StokBarkod nvarchar(50) not null ,primary key(StokID,CariID));",
				"create table StokCariXML (StokID bigint not null ,CariID bigint not null ,KimlikNo nvarchar(20) not null ,Etiket nvarchar(20) not null ,Deger nvarchar(150) not null ,primary key(StokID,CariID,KimlikNo,Etiket));",
				"create table StokPaketIcerik (StokPaketID bigint not null ,StokID bigint not null ,BayatStok bit not null ,Miktar float not null ,primary key(StokPaketID,StokID,BayatStok));",

				"create table StokDepo (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Tip int not null ,Isim nvarchar(50) not null ,CariID bigint not null ,Aktif bit not null ,Rapor bit not null ,primary key(Kod));",
				"create table StokDepoDetay (DepoID bigint not null ,Tarih datetime not null ,StokGurupID bigint not null ,StokID bigint not null ,StokBirim nvarchar(5) not null ,Kapasite float not null ,AsgariMiktar float not null ,AzamiMiktar float not null ,StokOmruBirim nvarchar(10) not null ,StokOmruMiktar float not null ,StokYeri nvarchar(20) not null ,primary key(DepoID,Tarih,StokGurupID,StokID,StokBirim));",
				"create table StokDurum (StokID bigint not null ,BayatStok bit not null ,DepoID bigint not null ,Tarih datetime not null ,ToplamGiris float not null ,ToplamCikis float not null ,primary key(StokID,BayatStok,DepoID,Tarih));",
				"create table StokHareket (ID bigint not null identity(1,1) ,Tarih datetime not null ,IslemTipi int not null ,StokID bigint not null ,BayatStok bit not null ,DepoID bigint not null ,GC nvarchar(5) not null ,Miktar1 float not null ,Birim1 nvarchar(5) not null ,Miktar2 float not null ,Birim2 nvarchar(5) not null ,HesapBirim2 bit not null ,ParaBirimi nvarchar(5) not null ,Kur float not null ,Fiyat float not null ,DFiyat float not null ,NetTutar float not null ,DNetTutar float not null ,IskontoYuzde float not null ,IskontoTutar float not null ,DIskontoTutar float not null ,MatrahTutar float not null ,DMatrahTutar float not null ,KDVYuzde float not null ,KDVDahil bit not null ,KDVTutar float not null ,DKDVTutar float not null ,TevkifatKod int not null ,TevkifatPay int not null ,TevkifatPayda int not null ,TevkifatAciklama nvarchar(250) not null ,TevkifatTutar float not null ,DTevkifatTutar float not null ,Tutar float not null ,DTutar float not null ,CariID bigint not null ,IrsaliyeID bigint not null ,FaturaID bigint not null ,TSEGID bigint not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,Aciklama nvarchar(50) ,KarsiDepoID bigint not null ,VadeTarihi datetime not null ,EvrakTarih datetime not null ,EvrakSNo nvarchar(20) not null ,Marka nvarchar(20) not null ,Barkod nvarchar(50) ,Kod1 nvarchar(20) ,Kod2 nvarchar(20) ,Kod3 nvarchar(20) ,Kod4 nvarchar(20) ,MasrafMerkeziID bigint not null ,MasrafID bigint not null ,MasrafGun int not null ,KIOSKID bigint not null ,POSID bigint not null ,GuzergahID bigint not null ,IslemID bigint not null ,IslemKNo int not null ,StokKriter1 nvarchar(50) ,StokKriter2 nvarchar(50) ,StokKriter3 nvarchar(50) ,StokKriter4 nvarchar(50) ,StokKriter5 nvarchar(50) ,StokKriter6 nvarchar(50) ,StokKriter7 nvarchar(50) ,StokKriter8 nvarchar(50) ,StokKriter9 nvarchar(50) ,StokKriter10 nvarchar(50) ,primary key(ID));",
				"create table StokFiyat (IslemTipi int not null ,ListeNo int not null ,VadeGun int not null ,CariID bigint not null ,StokID bigint not null ,BayatStok bit not null ,StokBirim nvarchar(5) not null ,Baslangic datetime not null ,Bitis datetime not null ,ParaBirimi nvarchar(5) not null ,Fiyat float not null ,AltLimit float not null ,UstLimit float not null ,IskontoYuzde float not null ,IskontoTutar float not null ,primary key(IslemTipi,ListeNo,VadeGun,CariID,StokID,BayatStok,StokBirim,Baslangic,Bitis,ParaBirimi));",
				"create table StokSonFiyat (IslemTipi int not null ,ListeNo int not null ,VadeGun int not null ,CariID bigint not null ,StokID bigint not null ,BayatStok bit not null ,StokBirim nvarchar(5) not null ,ParaBirimi nvarchar(5) not null ,Tarih datetime not null ,Fiyat float not null ,AltLimit float not null ,UstLimit float not null ,IskontoYuzde float not null ,IskontoTutar float not null ,primary key(IslemTipi,ListeNo,VadeGun,CariID,StokID,BayatStok,StokBirim,ParaBirimi));",

				"create table StokIslemPlan (Islem nvarchar(20) not null ,DepoID bigint not null ,IslemGun int not null ,IslemNo int not null ,StokID bigint not null ,Gurup nvarchar(20) not null ,SiraNo bigint not null ,primary key(Islem,DepoID,IslemGun,IslemNo,StokID));",

				//Cari
				"create table CariKart (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Tip int not null ,KisaUnvan nvarchar(50) not null ,ResmiUnvan nvarchar(150) not null ,Isim nvarchar(20) not null ,Soyad nvarchar(20) not null ,VergiDairesi nvarchar(20) not null ,VergiNo nvarchar(20) not null ,TCKimlikNo nvarchar(20) not null ,Yetkili nvarchar(20) not null ,Adres nvarchar(150) not null ,Ilce nvarchar(20) not null ,Il nvarchar(20) not null ,PostaKodu nvarchar(5) not null ,UlkeKodu nvarchar(5) not null ,Telefon nvarchar(50) not null ,Faks nvarchar(50) not null ,GSM nvarchar(50) not null ,EPosta nvarchar(50) not null ,Bolge nvarchar(20) not null ,KrediLimiti float not null ,RiskLimiti float not null ,VadeGun int not null ,OdemeGun int not null ,OzelKod1 nvarchar(20) ,OzelKod2 nvarchar(20) ,OzelKod3 nvarchar(20) ,OzelKod4 nvarchar(20) ,OzelKod5 nvarchar(20) ,KDVSekli int not null ,MHKAlici nvarchar(20) ,MHKSatici nvarchar(20) ,CariAktif bit not null ,CariRapor bit not null ,CevreselParametre nvarchar(20) not null ,EFatura int not null ,EFaturaAlias nvarchar(150) not null ,EFaturaOdeyenVKN nvarchar(20) not null ,EIrsaliye int not null ,EIrsaliyeAlias nvarchar(150) not null ,Siparis bit not null ,HizmetNo nvarchar(20) not null ,DisAktarimKod nvarchar(50) not null, primary key(Kod));",
				"create table CariDurum (CariID bigint not null ,Tarih datetime not null ,ParaBirimi nvarchar(5) not null ,ToplamBorc float not null ,ToplamAlacak float not null ,ToplamRiskBorc float not null ,ToplamRiskAlacak float not null ,primary key(CariID,Tarih,ParaBirimi));",
				"create table CariHareket (ID bigint not null identity(1,1) ,Tarih datetime not null ,IslemTipi int not null ,CariID bigint not null ,BA nvarchar(10) not null ,ParaBirimi nvarchar(5) not null ,Kur float not null ,Tutar float not null ,DTutar float not null ,OdemeTipi int not null ,OdemeBilgi nvarchar(50) ,CekSenetID bigint not null ,CSHareketID bigint not null ,CSIslemTipi int not null ,VadeTarihi datetime not null ,MakbuzTarih datetime not null ,MakbuzSNo nvarchar(20) not null ,IrsaliyeID bigint not null ,FaturaID bigint not null ,TSEGID bigint not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,Aciklama nvarchar(50) ,KarsiCariID bigint not null ,Kod1 nvarchar(20) ,Kod2 nvarchar(20) ,Kod3 nvarchar(20) ,Kod4 nvarchar(20) ,MasrafMerkeziID bigint not null ,MasrafID bigint not null ,MasrafGun int not null ,KIOSKID bigint not null ,POSID bigint not null ,UstCariID bigint not null ,KarsiUstCariID bigint not null ,GuzergahID bigint not null ,IslemID bigint not null ,IslemKNo int not null ,primary key(ID));",
				"create table KasaBanka (CariID bigint not null ,Tip int not null ,Banka nvarchar(20) not null ,Sube nvarchar(20) not null ,HesapNo nvarchar(20) not null ,ParaBirimi nvarchar(5) not null ,RefCariID bigint not null ,MHK nvarchar(20) not null ,IBAN nvarchar(35) not null ,primary key(CariID));",

				"create table CekSenetKarti (ID bigint not null identity(1,1) ,PortfoySNo nvarchar(10) not null ,CekSenetTip int not null ,CekSenetNo nvarchar(20) not null ,Banka nvarchar(20) not null ,Sube nvarchar(20) not null ,VadeTarihi datetime not null ,ParaBirimi nvarchar(5) not null ,Tutar float not null ,Sahibi nvarchar(50) not null ,SonDurum int not null ,SonPozisyon int not null ,SonCariID bigint not null ,SonIslemTarihi datetime not null ,primary key(PortfoySNo));",
				"create table CekSenetHareket (ID bigint not null identity(1,1) ,CekSenetID bigint not null ,Tarih datetime not null ,SiraNo int not null ,IslemTipi int not null ,DTutar float not null ,Kur float not null ,Tutar float not null ,Aciklama nvarchar(50) ,CariID bigint not null ,KarsiCariID bigint not null ,BordroTarih datetime not null ,BordroSNo nvarchar(10) not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,primary key(CekSenetID,Tarih,SiraNo));",

				//Satis Irs-Fat
				"create table IrsaliyeFatura (ID bigint not null identity(1,1) ,Tip int not null ,SeriNo nvarchar(20) not null ,BitisSeriNo nvarchar(20) not null ,SayfaSayi int not null ,Iptal bit not null ,Unvan nvarchar(150) not null ,VergiDairesi nvarchar(20) not null ,VergiNo nvarchar(20) not null ,TCKimlikNo nvarchar(20) not null ,Isim nvarchar(20) not null ,Soyad nvarchar(20) not null ,Adres nvarchar(250) not null ,Ilce nvarchar(20) not null ,Il nvarchar(20) not null ,PostaKodu nvarchar(5) not null ,UlkeKodu nvarchar(5) not null ,TeslimYeri nvarchar(150) not null ,TeslimatAdresi nvarchar(250) not null ,Tarih datetime not null ,SevkTarihi datetime not null ,NetToplam float not null ,IskontoToplami float not null ,MatrahToplami float not null ,KDVToplami float not null ,TevkifatToplami float not null ,Tutar float not null ,NakitTutar float not null ,VadeliTutar float not null ,OrtalamaVadeGun int not null ,OrtalamaVadeTarihi datetime not null ,OdemeTipi int not null ,CariID bigint not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,IslemTarihi datetime not null ,KarsiSeriNo nvarchar(20) not null ,Aciklama nvarchar(50) not null ,EFatura int not null ,EFaturaOdeyenVKN nvarchar(20) not null ,EIrsaliye int not null ,ETTN nvarchar(50) not null ,IslemID bigint not null ,POSID bigint not null ,Entegrator int not null ,EntegratorDurum int not null ,GIBDurum int not null ,primary key(Tip,SeriNo,CariID));",
				"create table IrsaliyeFaturaBilgi (IrsaliyeFaturaID bigint not null ,BilgiTip int not null ,BilgiKod int not null ,BilgiNo int not null ,NesneTip nvarchar(20) not null ,NesneID bigint not null ,Icerik nvarchar(500) not null ,primary key(IrsaliyeFaturaID,BilgiTip,BilgiKod,BilgiNo));",
				"create table Tevkifat (Kod int not null ,Secenek int not null ,Isim nvarchar(250) not null ,Pay int not null ,Payda int not null ,primary key(Kod,Secenek));",

				"create table CariEvrak (ID bigint not null identity(1,1) ,Tip int not null ,SeriNo nvarchar(10) not null ,BitisSeriNo nvarchar(10) not null ,SayfaSayi int not null ,Iptal bit not null ,Unvan nvarchar(150) not null ,VergiDairesi nvarchar(20) not null ,VergiNo nvarchar(20) not null ,TCKimlikNo nvarchar(20) not null ,Adres nvarchar(250) not null ,TeslimYeri nvarchar(150) not null ,TeslimatAdresi nvarchar(250) not null ,Tarih datetime not null ,SevkTarihi datetime not null ,NetToplam float not null ,IskontoToplami float not null ,MatrahToplami float not null ,KDVToplami float not null ,Tutar float not null ,NakitTutar float not null ,VadeliTutar float not null ,OrtalamaVadeGun int not null ,OrtalamaVadeTarihi datetime not null ,OdemeTipi int not null ,CariID bigint not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,IslemTarihi datetime not null ,KarsiSeriNo nvarchar(20) not null ,Aciklama nvarchar(50) not null ,IslemID bigint not null ,primary key(Tip,SeriNo));",

				//Arac
				"create table AracKarti (DepoID bigint not null ,Marka nvarchar(20) not null ,Model nvarchar(20) not null ,Plaka nvarchar(20) not null ,MotorNo nvarchar(20) not null ,SaseNo nvarchar(20) not null ,TezgahID bigint not null ,primary key(Plaka));",
				"create table SevkiyatPlan (Kod nvarchar(20) not null ,CariID bigint not null ,StokID bigint not null ,Miktar1 float not null ,Birim1 nvarchar(5) not null ,Miktar2 float not null ,Birim2 nvarchar(5) not null ,primary key(Kod,CariID,StokID));",
				"create table SevkiyatKayit (Tarih datetime not null ,SevkNo int not null ,AracID bigint not null ,SurucuID bigint not null ,GuzergahID bigint not null ,SatirNo int not null ,CariID bigint not null ,Aktif bit not null ,SutunNo int not null ,StokID bigint not null ,Iade bit not null ,primary key(Tarih,SevkNo,AracID,SurucuID,SatirNo,Aktif,SutunNo));",

				"create table AracGuzergah (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,DinamikSevkiyat bit not null ,primary key(Kod));",
				"create table AracGuzergahDetay (GuzergahID bigint not null ,SiraNo int not null ,Bolge nvarchar(20) not null ,CariID bigint not null ,Mesafe float not null ,primary key(GuzergahID,SiraNo));",
				"create table AracKilometre (AracID bigint not null ,Tarih datetime not null ,SevkNo int not null ,SurucuID bigint not null ,Guzergah float not null ,Gidis float not null ,Donus float not null ,Aciklama nvarchar(50) not null ,primary key(AracID,Tarih,SevkNo));",

				//Uretim
				"create table Recete (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,StokID bigint not null ,Miktar float not null ,Seviye int not null ,ReceteAktif bit not null ,primary key(Kod));",
				"create table ReceteDetay (ReceteID bigint not null ,StokID bigint not null ,Birim nvarchar(5) not null ,Miktar float not null ,FireMiktar float not null ,FireYuzde float not null ,BayatStok bit not null ,AlternatifStok bit not null ,primary key(ReceteID,StokID,BayatStok));",

				"create table UretimPlan (Tarih datetime not null ,VardiyaNo int not null ,UretimNo int not null ,UretimDepoID bigint not null ,DagitimDepoID bigint not null ,ReceteID bigint not null ,StokID bigint not null ,UretimMiktar float not null ,primary key(Tarih,VardiyaNo,UretimNo,UretimDepoID,DagitimDepoID,ReceteID,StokID));",

				//Personel
				"create table PersonelKarti (CariID bigint not null ,UcretTipi nvarchar(10) not null ,UcretMiktar int not null ,Maas float not null ,MaasOdeme int not null ,Gorevi nvarchar(20) not null ,BankadanOdenen float not null ,SGKKurum nvarchar(20) not null ,SGKSicilNo nvarchar(20) not null ,FiiliIseGirisTarihi datetime not null ,primary key(CariID));",

				"create table PersonelHakedis (PersonelID bigint not null ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,Tutar float not null ,primary key(PersonelID,Kod));",
				"create table PersonelHareket (ID bigint not null identity(1,1) ,PersonelID bigint not null ,Tarih datetime not null ,SiraNo int not null ,IslemTipi int not null ,GunSayisi float not null ,Tutar float not null ,Aciklama nvarchar(50) ,primary key(PersonelID,Tarih,SiraNo));",

				//Kullanici
				"create table KullaniciYetki (KullaniciID bigint not null ,MenuKodu nvarchar(20) not null ,Okuma bit not null ,YeniKayit bit not null ,Degistirme bit not null ,Silme bit not null ,OkumaGecmis bit not null ,YeniKayitGecmis bit not null ,DegistirmeGecmis bit not null ,SilmeGecmis bit not null ,primary key(KullaniciID,MenuKodu));",

				//Sur
				"create table Parametre (Modul nvarchar(20) not null ,Kod nvarchar(50) not null ,Baslik nvarchar(50) not null ,VeriTipi nvarchar(20) not null ,MetinDeger nvarchar(150) not null ,SayisalDeger float ,TarihSaatDeger datetime ,primary key(Modul,Kod));",
				"create table EvrakDizayn (DizaynKodu nvarchar(20) not null ,EvrakTip nvarchar(20) not null ,EvrakTaslak text not null ,primary key(DizaynKodu));",
				"create table RaporTanim (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Baslik nvarchar(50) not null ,KaynakTablo nvarchar(20) not null ,SabitKosul text not null ,CariKriter int not null ,StokKriter int not null ,DepoKriter int not null ,TarihKriterTip int not null ,TarihKriterMiktar int not null ,VadeTarihiKriterTip int not null ,VadeTarihiKriterMiktar int not null ,Sahalar text not null ,SahaBaslik text not null ,SahaFormat text not null ,SahaToplam text not null ,SahaOzet text not null ,CariDurum int not null ,StokDurum int not null ,Siralama nvarchar(50) not null ,Guruplama nvarchar(50) not null ,primary key(Kod));",

				//Maliyet
				"create table MaliyetGurup (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,Aktif bit not null ,Rapor bit not null ,primary key(Kod));",
				"create table MaliyetDagilim (MaliyetTip nvarchar(20) not null ,NesneTip nvarchar(20) not null ,NesneID bigint not null ,DonemYil int not null ,DonemAy int not null ,GurupID bigint not null ,Yuzde float not null ,primary key(MaliyetTip,NesneTip,NesneID,DonemYil,DonemAy,GurupID));",
				"create table MaliyetSonuc (MaliyetYil int not null ,MaliyetAy int not null ,UretimYeriID bigint not null ,UrunID bigint not null ,Hammadde float not null ,Personel float not null ,Masraf float not null ,SatinAlma float not null ,Uretilen float not null ,BirimMaliyet float not null ,Satilan float not null ,Fire float not null ,Hibe float not null ,SayimFarki float not null ,OrtalamaSatisFiyati float not null ,KarZarar float not null ,KarZararYuzde float not null ,MaliyetGurupID bigint not null ,primary key(MaliyetYil,MaliyetAy,UretimYeriID,UrunID));",

				//Nesne
				"create table NesneBaglanti (Modul nvarchar(20) not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,HedefTip nvarchar(20) not null ,HedefID bigint not null ,VeriTipi nvarchar(20) not null ,MetinDeger nvarchar(20) ,SayisalDeger float ,TarihSaatDeger datetime ,primary key(Modul,KaynakTip,KaynakID,HedefTip,HedefID));",

				//Masraf
				"create table Masraf (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,Merkez bit not null ,MHK nvarchar(20) not null ,Fonksiyon int not null ,primary key(Kod));",
				//Iskonto
				"create table Iskonto (ID bigint not null identity(1,1) ,IslemTipi int not null ,IskontoNo int not null ,Isim nvarchar(50) not null ,Baslangic datetime not null ,Bitis datetime not null ,IsontoTip int not null ,IskontoDegeri float not null ,AltLimit float not null ,UstLimit float not null ,primary key(IslemTipi,IskontoNo,Baslangic,Bitis));",

				//Irsaliye-Fatura
				"create table EvrakKalem (EvrakTip nvarchar(20) not null ,EvrakTarih datetime not null ,EvrakSeriNo nvarchar(20) not null ,SatirNo int not null ,SatirTip int not null ,DepoID bigint not null ,KarsiDepoID bigint not null ,StokID bigint not null ,BayatStok bit not null ,StokKod nvarchar(20) not null ,StokIsim nvarchar(50) not null ,GC nvarchar(5) not null ,Aciklama nvarchar(50) not null ,Miktar1 float not null ,Birim1 nvarchar(5) not null ,Miktar2 float not null ,Birim2 nvarchar(5) not null ,HesapBirim2 bit not null ,ParaBirimi nvarchar(5) not null ,Kur float not null ,Fiyat float not null ,DFiyat float not null ,NetTutar float not null ,DNetTutar float not null ,IskontoYuzde float not null ,IskontoTutar float not null ,DIskontoTutar float not null ,MatrahTutar float not null ,DMatrahTutar float not null ,KDVYuzde float not null ,KDVDahil bit not null ,KDVTutar float not null ,DKDVTutar float not null ,TevkifatKod int not null ,TevkifatPay int not null ,TevkifatPayda int not null ,TevkifatAciklama nvarchar(250) not null ,TevkifatTutar float not null ,DTevkifatTutar float not null ,Tutar float not null ,DTutar float not null ,IrsaliyeID bigint not null ,FaturaID bigint not null ,TSEGID bigint not null ,KaynakTip nvarchar(20) not null ,KaynakID bigint not null ,StokHareketID bigint not null ,CariID bigint not null ,Marka nvarchar(20) not null ,Kod1 nvarchar(20) not null ,Kod2 nvarchar(20) not null ,Kod3 nvarchar(20) not null ,Kod4 nvarchar(20) not null ,VadeTarihi datetime not null ,TeslimZamani datetime not null ,TeslimSevkNo int not null ,IslemID bigint not null ,IslemKNo int not null ,StokKriter1 nvarchar(50) ,StokKriter2 nvarchar(50) ,StokKriter3 nvarchar(50) ,StokKriter4 nvarchar(50) ,StokKriter5 nvarchar(50) ,StokKriter6 nvarchar(50) ,StokKriter7 nvarchar(50) ,StokKriter8 nvarchar(50) ,StokKriter9 nvarchar(50) ,StokKriter10 nvarchar(50) ,primary key(EvrakTip,EvrakTarih,EvrakSeriNo,CariID,SatirNo));",
				"create table EvrakKalemDetay (EvrakTip nvarchar(20) not null ,EvrakTarih datetime not null ,EvrakSeriNo nvarchar(20) not null ,CariID bigint not null ,SatirNo int not null ,IskontoID1 bigint not null ,IskontoYuzde1 float not null ,IskontoDTutar1 float not null ,IskontoTutar1 float not null ,IskontoID2 bigint not null ,IskontoYuzde2 float not null ,IskontoDTutar2 float not null ,IskontoTutar2 float not null ,IskontoID3 bigint not null ,IskontoYuzde3 float not null ,IskontoDTutar3 float not null ,IskontoTutar3 float not null ,IskontoID4 bigint not null ,IskontoYuzde4 float not null ,IskontoDTutar4 float not null ,IskontoTutar4 float not null ,IskontoID5 bigint not null ,IskontoYuzde5 float not null ,IskontoDTutar5 float not null ,IskontoTutar5 float not null ,KampanyaID1 bigint not null ,KampanyaID2 bigint not null ,KampanyaID3 bigint not null ,KampanyaID4 bigint not null ,KampanyaID5 bigint not null ,primary key(EvrakTip,EvrakTarih,EvrakSeriNo,CariID,SatirNo));",

				//NesneBilgi
				"create table NesneBilgi (Modul nvarchar(20) not null ,NesneTip nvarchar(20) not null ,NesneID bigint not null ,BilgiNo int not null ,Baslik nvarchar(20) not null ,VeriTipi int not null ,VeriFormat nvarchar(20) not null ,MetinDeger nvarchar(100) not null ,SayisalDeger float not null ,TarihSaatDeger datetime not null ,primary key(Modul,NesneTip,NesneID,BilgiNo));",
				//NesneIslem
				"create table NesneIslem (IslemKod nvarchar(20) not null ,StokID bigint not null ,DepoID bigint not null ,CariID bigint not null ,KaynakTip nvarchar(20) not null ,Marka nvarchar(20) not null ,Kod1 nvarchar(20) not null ,Kod2 nvarchar(20) not null ,Kod3 nvarchar(20) not null ,Kod4 nvarchar(20) not null ,Tarih datetime not null ,primary key(IslemKod,StokID,DepoID,CariID,KaynakTip,Marka,Kod1,Kod2,Kod3,Kod4));",
				//NesneKayit
				"create table NesneKayit (KayitTip nvarchar(20) not null ,NesneTip nvarchar(20) not null ,NesneID bigint not null ,KayitZamani datetime not null ,KayitIslem int not null ,primary key(KayitTip,NesneTip,NesneID));",

				//Arşiv
				"create table Arsiv (ID bigint not null identity(1,1) ,Modul nvarchar(20) not null ,NesneTipi nvarchar(20) not null ,NesneID bigint not null ,VeriTipi nvarchar(20) not null ,SiraNo int not null ,Veri image not null ,DosyaIsmi nvarchar(150) not null ,Aciklama nvarchar(50) not null ,TaslakKodu nvarchar(20) not null ,TaslakIsmi nvarchar(50) not null ,KayitZamani datetime not null ,KullaniciID bigint not null ,primary key(Modul,NesneTipi,NesneID,VeriTipi,SiraNo));",

				//KIOSK

				"create table KIOSKTanim (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,Data text not null ,primary key(Kod));",
				"create table KIOSKEkran (EkranKod nvarchar(20) not null ,DepoID bigint not null ,IslemGun int not null ,IslemNo int not null ,Gurup nvarchar(20) not null ,Data text not null ,primary key(EkranKod,DepoID,IslemGun,IslemNo,Gurup));",

				//Havuz
				"create table HavuzIslem (ID bigint not null identity(1,1) ,Kaynak nvarchar(20) not null ,Tarih datetime not null ,Gurup nvarchar(20) not null ,Kod nvarchar(20) not null ,Barkod nvarchar(20) not null ,KayitZamani datetime not null ,KullaniciID bigint not null ,TahsilatIslemID bigint not null ,GuzergahID bigint not null ,CariID bigint not null ,DepoID bigint not null ,KIOSKID bigint not null ,POSID bigint not null ,KayitNo bigint not null ,VardiyaNo int not null ,MasaNo int not null ,EvrakID bigint not null ,EvrakTip nvarchar(20) not null ,EvrakTarih datetime not null ,EvrakSNo nvarchar(20) not null ,EvrakFiiliSevk datetime not null ,MakbuzTarih datetime not null ,MakbuzSNo nvarchar(20) not null ,ParaBirimi nvarchar(5) not null ,Kur float not null ,GC nvarchar(5) not null ,BA nvarchar(10) not null ,Istatistik bit not null ,ETTN nvarchar(50) not null ,primary key(ID));",
				"create table HavuzStok (IslemID bigint not null ,KalemNo int not null ,StokHareketID bigint not null ,StokHareketIadeID bigint not null ,KarsiDepoID bigint not null ,MasrafMerkeziID bigint not null ,MasrafID bigint not null ,MasrafGun int not null ,Barkod nvarchar(20) not null ,ReceteID bigint not null ,StokID bigint not null ,StokKod nvarchar(20) not null ,StokIsim nvarchar(50) not null ,Bayat bit not null ,Miktar1 float not null ,Iade1 float not null ,Birim1 nvarchar(5) not null ,Miktar2 float not null ,Iade2 float not null ,Birim2 nvarchar(5) not null ,HesapBirim2 bit not null ,Fiyat float not null ,KDVDahil bit not null ,KDVYuzde float not null ,IskontoTutar float not null ,IskontoYuzde float not null ,Tutar float not null ,VadeTarihi datetime not null ,Aciklama nvarchar(50) not null ,Marka nvarchar(20) not null ,Kod1 nvarchar(20) not null ,Kod2 nvarchar(20) not null ,Kod3 nvarchar(20) not null ,Kod4 nvarchar(20) not null ,StokKriter1 nvarchar(20) not null ,StokKriter2 nvarchar(20) not null ,StokKriter3 nvarchar(20) not null ,StokKriter4 nvarchar(20) not null ,StokKriter5 nvarchar(20) not null ,StokKriter6 nvarchar(20) not null ,StokKriter7 nvarchar(20) not null ,StokKriter8 nvarchar(20) not null ,StokKriter9 nvarchar(20) not null ,StokKriter10 nvarchar(20) not null ,TeslimZamani datetime not null ,TeslimSevkNo int not null ,StokIstatistik bit not null ,KayitZamani datetime not null ,KullaniciID bigint not null ,primary key(IslemID,KalemNo));",
				"create table HavuzCari (IslemID bigint not null ,KalemNo int not null ,CariHareketID bigint not null ,KarsiCariID bigint not null ,MasrafMerkeziID bigint not null ,MasrafID bigint not null ,MasrafGun int not null ,Tutar float not null ,OdemeTipi int not null ,OdemeBilgi nvarchar(20) not null ,Aciklama nvarchar(50) not null ,Kod1 nvarchar(20) not null ,Kod2 nvarchar(20) not null ,Kod3 nvarchar(20) not null ,Kod4 nvarchar(20) not null ,KayitZamani datetime not null ,KullaniciID bigint not null ,primary key(IslemID,KalemNo));",

				"create table HavuzSatisUretimPlan (SatisDepoID bigint not null ,UretimDepoID bigint not null ,ReceteID bigint not null ,UretimNo int not null ,VardiyaNo int not null ,primary key(SatisDepoID,UretimDepoID,ReceteID));",

				//Raporlama
				"create table StokKombinasyon (Referans nvarchar(10) not null ,StokID bigint not null ,primary key(Referans,StokID));",
				"create table StokIslem (IslemGurup nvarchar(20) not null ,IslemKod nvarchar(20) not null ,Yil int not null ,Ay int not null ,Gun int not null ,SaatDilimi int not null ,HaftaNo int not null ,HaftaGun int not null ,DepoID bigint not null ,MasaNo int not null ,KombinasyonRef nvarchar(10) not null ,StokID bigint not null ,Bayat bit not null ,Kriterler nvarchar(250) not null ,StokBirim nvarchar(5) not null ,ToplamMiktar1 float not null ,ToplamMiktar2 float not null ,ToplamTutar float not null ,IslemSayi bigint not null ,primary key(IslemGurup,IslemKod,Yil,Ay,Gun,SaatDilimi,DepoID,MasaNo,KombinasyonRef,StokID,Bayat,Kriterler,StokBirim));",

				//POS
				"create table POSTanim (ID bigint not null identity(1,1) ,Kod nvarchar(20) not null ,Isim nvarchar(50) not null ,KisaIsim nvarchar(20) not null ,DepoID bigint not null ,BankaID bigint not null ,Modul nvarchar(20) not null ,VeriYolu nvarchar(150) not null ,BaglantiTip int not null ,BaglantiProtokol nvarchar(50) not null ,Marka nvarchar(20) not null ,Model nvarchar(20) not null ,SeriNo nvarchar(20) not null ,CihazMarka nvarchar(20) not null ,CihazModel nvarchar(20) not null ,CihazSeriNo nvarchar(20) not null ,CihazIP nvarchar(20) not null ,TerminalNo nvarchar(20) not null ,Versiyon nvarchar(20) not null ,KullaniciAdi nvarchar(20) not null ,KullaniciSifre nvarchar(20) not null ,MaliBellek bit not null ,YazarKasa bit not null ,YazarKasaID bigint not null ,primary key(Kod));",
				"create table POSBanka (POSID bigint not null ,BankaID bigint not null ,BankaNo int not null ,BankaYazi nvarchar(20) not null ,primary key(POSID,BankaID));",

				//Efatura
				"create table ED_StokBirim (Kod nvarchar(5) not null ,Isim nvarchar(20) not null ,Kisaltma nvarchar(5) not null ,primary key(Kod));",

				//Eirsaliye
				"create table ED_VergiIstisna (Kod int not null ,Isim nvarchar(500) not null ,primary key(Kod));",
				"create table NesneVergiIstisna (NesneTip nvarchar(20) not null ,NesneID bigint not null ,KalemNo int not null ,IstisnaKod int not null ,IstisnaBilgi nvarchar(500) not null ,primary key(NesneTip,NesneID,KalemNo));",

				//Rapor Havuz
				"create table RaporHavuzTezgahSatis (HavuzID bigint not null ,KalemNo int not null ,Kaynak nvarchar(20) not null ,MusteriID bigint not null ,DepoKod nvarchar(20) not null ,DepoIsim nvarchar(50) not null ,KIOSKKod nvarchar(20) not null ,KIOSKIsim nvarchar(50) not null ,KullaniciAdi nvarchar(20) not null ,Tarih datetime not null ,MasaNo int not null ,Iade bit not null ,KayitZamani datetime not null ,Bayat bit not null ,StokIslemGurup nvarchar(20) not null ,StokGurupKod nvarchar(20) not null ,StokGurupIsim nvarchar(50) not null ,StokAltGurupKod nvarchar(20) not null ,StokAltGurupIsim nvarchar(50) not null ,StokKod nvarchar(20) not null ,StokIsim nvarchar(50) not null ,Miktar1 float not null ,Birim1 nvarchar(5) not null ,Miktar2 float not null ,Birim2 nvarchar(5) not null ,Fiyat float not null ,Tutar float not null ,Aciklama nvarchar(50) not null ,Kriterler nvarchar(250) not null ,primary key(HavuzID,KalemNo));",

				//Masraf Merkezi
				"create table MagazaMerkez (ID bigint not null identity(1,1) ,CariID bigint not null ,Kod nvarchar(20) not null ,KisaUnvan nvarchar(50) not null ,ResmiUnvan nvarchar(150) not null ,VergiDairesi nvarchar(20) not null ,VegiNo nvarchar(20) not null ,Yetkili nvarchar(20) not null ,Adres nvarchar(150) not null ,Ilce nvarchar(20) not null ,Il nvarchar(20) not null ,PostaKodu nvarchar(5) not null ,UlkeKodu nvarchar(5) not null ,Telefon nvarchar(50) not null ,Faks nvarchar(50) not null ,GSM nvarchar(50) not null ,EPosta nvarchar(50) not null ,primary key(Kod));",
				"create table MagazaSube (CariID bigint not null ,MerkezID bigint not null ,Kod nvarchar(20) not null ,BolgeKod nvarchar(20) not null ,BolgeIsim nvarchar(50) not null ,primary key(CariID));",
				"create table MagazaStok (MerkezID bigint not null ,CariID bigint not null ,StokID bigint not null ,StokGurupKod nvarchar(20) not null ,StokGurupIsim nvarchar(50) not null ,StokKod nvarchar(20) not null ,StokIsim nvarchar(50) not null ,StokBarkod nvarchar(50) not null ,primary key(MerkezID,CariID,StokID));",
			};
			// The connection starts in the context named by ConStr. Only after the second entry
			// has run does it work inside the new database.
			Con = new SqlConnection(ConStr);
			try
			{
				// Unlike CreateDBServer and CreateDBArsiv, only SqlException is caught here, and
				// its message is returned. Any other exception from Open reaches the caller.
				Con.Open();
			}
			catch (SqlException ex)
			{
				Con.Dispose();
				return new ResultInfo(false, ex.Message, ex);
			}
			// Ret stays success until a statement fails, so a successful return means every table
			// in the list was created, down to MagazaStok.
			Ret = new ResultInfo(true, "", null);
			// Con.CreateCommand binds the command to this connection. No transaction is attached,
			// so each statement commits as soon as it runs.
			Cmd = Con.CreateCommand();
			// The first failing statement stops the rest. Earlier tables remain, because no
			// transaction wraps them.
			foreach (String CreateSQL in CreateList)
			{
				// For example, if the statement at position ten fails, the nine before it,
				// including the database itself, have already taken effect, and everything after
				// it is skipped.
				if (Ret.Success)
				{
					try
					{
						Cmd.CommandText = CreateSQL;
						// None of the create table statements declares a foreign key. Past the
						// first two entries, their order only decides which tables exist when a
						// run stops early.
						Cmd.ExecuteNonQuery();
					}
					catch (SqlException ex)
					{
						// This gives the same result shape as the other create methods: false, the
						// server's message, and the SqlException of the first failing statement.
						Ret = new ResultInfo(false, ex.Message, ex);
					}
				}
			}
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Success here leaves a database holding tables only. CreateViews can then run against
			// it, because every table its views read is in this list.
			return Ret;
		}

		//*****************************************************************************
		//DB Views
		public static ResultInfo CreateViews(String ConStr, String DBName)
		{
			ResultInfo Ret;
			SqlConnection Con;
			SqlTransaction Tran;
			SqlCommand Cmd;

			// Ret starts as success and only the catch below changes it, so the later choice
			// between commit and rollback rests on it alone.
			Ret = new ResultInfo(true, "", null);
			// Appends the catalog name straight onto ConStr, so ConStr must already end with a
			// semicolon, or this key merges into the previous one. DBName is not bracket-quoted
			// here, so it must be a name the connection string accepts as is.
			Con = new SqlConnection(ConStr + "Initial Catalog=" + DBName + ";");
			try
			{
				// If no database named DBName exists, or the login cannot use it, Open fails here
				// with an SqlException and no view is attempted.
				Con.Open();
			}
			catch (SqlException ex)
			{
				Con.Dispose();
				return new ResultInfo(false, ex.Message, ex);
			}
			// The transaction begins only after the open succeeds. All fifteen views below are
			// created under it, so after a rollback none of them remains.
			Tran = Con.BeginTransaction();
			Cmd = new SqlCommand();
			Cmd.Connection = Con;
			// A command on a connection with an open local transaction must carry that
			// transaction, or SqlClient refuses to run it. Setting it once here covers every
			// ExecuteNonQuery below.
			Cmd.Transaction = Tran;
			// Text is the default type. Setting it makes each CommandText go to the server as a
			// plain SQL batch.
			Cmd.CommandType = CommandType.Text;
			// Each create view runs as its own ExecuteNonQuery, because SQL Server requires create
			// view to be the only statement in its batch. Running this method a second time fails
			// at the first view, whose name already exists, and the rollback leaves everything as
			// it was.
			try
			{
				//Cari Hareket
				Cmd.CommandText = "create view CariHareketView as (SELECT dbo.CariHareket.ID, dbo.CariHareket.Tarih, dbo.CariHareket.IslemTipi, dbo.CariHareket.CariID, dbo.CariHareket.BA, dbo.CariHareket.ParaBirimi, dbo.CariHareket.Kur, dbo.CariHareket.Tutar, dbo.CariHareket.DTutar, dbo.CariHareket.OdemeTipi, dbo.CariHareket.OdemeBilgi, dbo.CariHareket.CekSenetID, dbo.CariHareket.CSIslemTipi, dbo.CariHareket.VadeTarihi, dbo.CariHareket.MakbuzTarih, dbo.CariHareket.MakbuzSNo, dbo.CariHareket.IrsaliyeID, dbo.CariHareket.FaturaID, dbo.CariHareket.KaynakTip, dbo.CariHareket.KaynakID, dbo.CariHareket.Aciklama, dbo.CariHareket.KarsiCariID, dbo.CariHareket.Kod1 AS CariHareketKod1, dbo.CariHareket.Kod2 AS CariHareketKod2, dbo.CariHareket.Kod3 AS CariHareketKod3, dbo.CariHareket.Kod4 AS CariHareketKod4, dbo.CariHareket.MasrafMerkeziID, dbo.CariHareket.MasrafID, dbo.CariHareket.GuzergahID, Cari.Tip AS CariTip, Cari.Kod AS CariKod, Cari.KisaUnvan AS CariKisaUnvan, Cari.OzelKod1 AS CariKod1, Cari.OzelKod2 AS CariKod2, Cari.OzelKod3 AS CariKod3, Cari.OzelKod4 AS CariKod4, Cari.OzelKod5 AS CariKod5, KarsiCari.Tip AS KarsiCariTip, KarsiCari.Kod AS KarsiCariKod, KarsiCari.KisaUnvan AS KarsiCariKisaUnvan, KarsiCari.OzelKod1 AS KarsiCariKod1, KarsiCari.OzelKod2 AS KarsiCariKod2, KarsiCari.OzelKod3 AS KarsiCariKod3, KarsiCari.OzelKod4 AS KarsiCariKod4, KarsiCari.OzelKod5 AS KarsiCariKod5, Irsaliye.Tip AS IrsaliyeTip, Irsaliye.SeriNo AS IrsaliyeSeriNo, Irsaliye.Iptal AS IrsaliyeIptal, Irsaliye.Tarih AS IrsaliyeTarih, Fatura.Tip AS FaturaTip, Fatura.SeriNo AS FaturaSeriNo, Fatura.Iptal AS FaturaIptal, Fatura.Tarih AS FaturaTarih, MasrafMerkezi.Kod AS MasrafMerkeziKod, MasrafMerkezi.Isim AS MasrafMerkeziIsim, dbo.Masraf.Kod AS MasrafKod, dbo.Masraf.Isim AS MasrafIsim, dbo.CekSenetKarti.PortfoySNo, dbo.CekSenetKarti.CekSenetTip AS CSTip, dbo.CekSenetKarti.CekSenetNo, dbo.CekSenetKarti.Banka AS CSBanka, dbo.CekSenetKarti.Sube AS CSSube, dbo.CekSenetKarti.Sahibi AS CSSahibi, Fatura.NetToplam AS FaturaNetToplam, Fatura.IskontoToplami AS FaturaIskontoToplami, Fatura.MatrahToplami AS FaturaMatrahToplami, Fatura.KDVToplami AS FaturaDVToplami, Fatura.Tutar AS FaturaTutar, Fatura.NakitTutar AS FaturaNakitTutar, Fatura.VadeliTutar AS FaturaVadeliTutar, Fatura.OrtalamaVadeGun AS FaturaVadeGun, Fatura.OrtalamaVadeTarihi AS FaturaVadeTarihi, Irsaliye.NetToplam AS IrsaliyeNetToplam, Irsaliye.IskontoToplami AS IrsaliyeIskontoToplami, Irsaliye.MatrahToplami AS IrsaliyeMatrahToplami, Irsaliye.KDVToplami AS IrsaliyeKDVToplami, Irsaliye.Tutar AS IrsliyeTutar, Irsaliye.NakitTutar AS IrsaliyeNakitTutar, Irsaliye.VadeliTutar AS IrsaliyeVadeliTutar, Irsaliye.OrtalamaVadeGun AS IrsaliyeVadeGun, Irsaliye.OrtalamaVadeTarihi AS IrsaliyeVadeTarihi, dbo.AracGuzergah.Kod AS GuzergahKod, dbo.AracGuzergah.Isim AS GuzergahIsim FROM dbo.AracGuzergah RIGHT OUTER JOIN dbo.CariHareket ON dbo.AracGuzergah.ID = dbo.CariHareket.GuzergahID LEFT OUTER JOIN dbo.CekSenetKarti ON dbo.CariHareket.CekSenetID = dbo.CekSenetKarti.ID LEFT OUTER JOIN dbo.Masraf ON dbo.CariHareket.MasrafID = dbo.Masraf.ID LEFT OUTER JOIN dbo.Masraf AS MasrafMerkezi ON dbo.CariHareket.MasrafMerkeziID = MasrafMerkezi.ID LEFT OUTER JOIN dbo.IrsaliyeFatura AS Fatura ON dbo.CariHareket.FaturaID = Fatura.ID LEFT OUTER JOIN dbo.IrsaliyeFatura AS Irsaliye ON dbo.CariHareket.IrsaliyeID = Irsaliye.ID LEFT OUTER JOIN dbo.CariKart AS KarsiCari ON dbo.CariHareket.KarsiCariID = KarsiCari.ID LEFT OUTER JOIN dbo.CariKart AS Cari ON dbo.CariHareket.CariID = Cari.ID)";
				// Starts from CariHareket and joins CariKart twice (as Cari and KarsiCari),
				// IrsaliyeFatura twice (as Fatura through FaturaID and Irsaliye through
				// IrsaliyeID), Masraf twice (as Masraf and MasrafMerkezi), plus CekSenetKarti and
				// AracGuzergah. The outer joins keep every movement. Where an ID matches no row,
				// for example a FaturaID with no IrsaliyeFatura row of that ID, the Fatura columns
				// are null.
				Cmd.ExecuteNonQuery();

				//Cari Irs-Fat
				Cmd.CommandText = "create view CariIrsFatView as (SELECT dbo.IrsaliyeFatura.ID, dbo.IrsaliyeFatura.Tip, dbo.IrsaliyeFatura.SeriNo, dbo.IrsaliyeFatura.Iptal, dbo.IrsaliyeFatura.Unvan, dbo.IrsaliyeFatura.VergiDairesi, dbo.IrsaliyeFatura.VergiNo, dbo.IrsaliyeFatura.TCKimlikNo, dbo.IrsaliyeFatura.Adres, dbo.IrsaliyeFatura.TeslimYeri, dbo.IrsaliyeFatura.TeslimatAdresi, dbo.IrsaliyeFatura.Tarih, dbo.IrsaliyeFatura.SevkTarihi, dbo.IrsaliyeFatura.NetToplam, dbo.IrsaliyeFatura.IskontoToplami, dbo.IrsaliyeFatura.MatrahToplami, dbo.IrsaliyeFatura.KDVToplami, dbo.IrsaliyeFatura.Tutar, dbo.IrsaliyeFatura.NakitTutar, dbo.IrsaliyeFatura.VadeliTutar, dbo.IrsaliyeFatura.OrtalamaVadeGun, dbo.IrsaliyeFatura.OrtalamaVadeTarihi, dbo.IrsaliyeFatura.OdemeTipi, dbo.IrsaliyeFatura.CariID, dbo.IrsaliyeFatura.KaynakTip, dbo.IrsaliyeFatura.KaynakID, dbo.IrsaliyeFatura.IslemTarihi, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan AS CariKisaUnvan, dbo.CariKart.Tip AS CariTip, dbo.IrsaliyeFatura.KarsiSeriNo FROM dbo.IrsaliyeFatura LEFT OUTER JOIN dbo.CariKart ON dbo.IrsaliyeFatura.CariID = dbo.CariKart.ID)";
				// Gives one row per IrsaliyeFatura row. The left join keeps documents whose CariID
				// matches no CariKart row, with CariKod, CariKisaUnvan and CariTip left null.
				Cmd.ExecuteNonQuery();

				//Cari Fat Kalem
				Cmd.CommandText = "create view CariFatKalemView as (SELECT dbo.IrsaliyeFatura.Tip, dbo.IrsaliyeFatura.SeriNo, dbo.IrsaliyeFatura.Iptal, dbo.IrsaliyeFatura.Unvan, dbo.IrsaliyeFatura.Tarih, dbo.IrsaliyeFatura.NetToplam, dbo.IrsaliyeFatura.IskontoToplami, dbo.IrsaliyeFatura.MatrahToplami, dbo.IrsaliyeFatura.KDVToplami, dbo.IrsaliyeFatura.Tutar, dbo.IrsaliyeFatura.NakitTutar, dbo.IrsaliyeFatura.VadeliTutar, dbo.IrsaliyeFatura.OrtalamaVadeGun, dbo.IrsaliyeFatura.OrtalamaVadeTarihi, dbo.CariKart.Tip AS CariTip, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan AS CariIsim, dbo.StokKarti.Tip AS StokTip, dbo.StokKarti.Kod AS StokKod, dbo.StokKarti.Isim AS StokIsim, dbo.EvrakKalem.BayatStok, dbo.EvrakKalem.StokKod AS KalemStokKod, dbo.EvrakKalem.Aciklama, dbo.EvrakKalem.Miktar1, dbo.EvrakKalem.Birim1, dbo.EvrakKalem.Miktar2, dbo.EvrakKalem.Birim2, dbo.EvrakKalem.Fiyat, dbo.IrsaliyeFatura.KaynakTip, dbo.EvrakKalem.KDVYuzde, dbo.EvrakKalem.KDVDahil, dbo.EvrakKalem.KDVTutar AS KalemKDVTutar, dbo.EvrakKalem.Tutar AS KalemTutar, dbo.EvrakKalem.IskontoTutar AS KalemIskontoTutar, dbo.EvrakKalem.NetTutar AS KalemNetTutar, dbo.EvrakKalem.IskontoYuzde AS KalemIskontoYuzde, dbo.IrsaliyeFatura.CariID, dbo.EvrakKalem.MatrahTutar AS KalemMatrahTutar, dbo.IrsaliyeFatura.VergiDairesi, dbo.IrsaliyeFatura.VergiNo, dbo.IrsaliyeFatura.TCKimlikNo, dbo.CariKart.OzelKod1 AS CariOzelKod1, dbo.CariKart.OzelKod2 AS CariOzelKod2, dbo.CariKart.OzelKod3 AS CariOzelKod3, dbo.CariKart.OzelKod4 AS CariOzelKod4, dbo.CariKart.OzelKod5 AS CariOzelKod5, dbo.CariKart.MHKAlici AS CariMHKAlici, dbo.CariKart.MHKSatici AS CariMHKSatici FROM dbo.CariKart RIGHT OUTER JOIN dbo.EvrakKalem ON dbo.CariKart.ID = dbo.EvrakKalem.CariID LEFT OUTER JOIN dbo.StokKarti ON dbo.EvrakKalem.StokID = dbo.StokKarti.ID LEFT OUTER JOIN dbo.IrsaliyeFatura ON dbo.EvrakKalem.FaturaID = dbo.IrsaliyeFatura.ID)";
				// Starts from EvrakKalem, so every line appears, and matches each line to
				// IrsaliyeFatura through FaturaID. CariIrsKalemView below has the same column list
				// but matches through IrsaliyeID, so one line can show different document columns
				// in the two views.
				Cmd.ExecuteNonQuery();

				//Cari Irs Kalem
				Cmd.CommandText = "create view CariIrsKalemView as (SELECT dbo.IrsaliyeFatura.Tip, dbo.IrsaliyeFatura.SeriNo, dbo.IrsaliyeFatura.Iptal, dbo.IrsaliyeFatura.Unvan, dbo.IrsaliyeFatura.Tarih, dbo.IrsaliyeFatura.NetToplam, dbo.IrsaliyeFatura.IskontoToplami, dbo.IrsaliyeFatura.MatrahToplami, dbo.IrsaliyeFatura.KDVToplami, dbo.IrsaliyeFatura.Tutar, dbo.IrsaliyeFatura.NakitTutar, dbo.IrsaliyeFatura.VadeliTutar, dbo.IrsaliyeFatura.OrtalamaVadeGun, dbo.IrsaliyeFatura.OrtalamaVadeTarihi, dbo.CariKart.Tip AS CariTip, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan AS CariIsim, dbo.StokKarti.Tip AS StokTip, dbo.StokKarti.Kod AS StokKod, dbo.StokKarti.Isim AS StokIsim, dbo.EvrakKalem.BayatStok, dbo.EvrakKalem.StokKod AS KalemStokKod, dbo.EvrakKalem.Aciklama, dbo.EvrakKalem.Miktar1, dbo.EvrakKalem.Birim1, dbo.EvrakKalem.Miktar2, dbo.EvrakKalem.Birim2, dbo.EvrakKalem.Fiyat, dbo.IrsaliyeFatura.KaynakTip, dbo.EvrakKalem.KDVYuzde, dbo.EvrakKalem.KDVDahil, dbo.EvrakKalem.KDVTutar AS KalemKDVTutar, dbo.EvrakKalem.Tutar AS KalemTutar, dbo.EvrakKalem.IskontoTutar AS KalemIskontoTutar, dbo.EvrakKalem.NetTutar AS KalemNetTutar, dbo.EvrakKalem.IskontoYuzde AS KalemIskontoYuzde, dbo.IrsaliyeFatura.CariID, dbo.EvrakKalem.MatrahTutar AS KalemMatrahTutar, dbo.IrsaliyeFatura.VergiDairesi, dbo.IrsaliyeFatura.VergiNo, dbo.IrsaliyeFatura.TCKimlikNo, dbo.CariKart.OzelKod1 AS CariOzelKod1, dbo.CariKart.OzelKod2 AS CariOzelKod2, dbo.CariKart.OzelKod3 AS CariOzelKod3, dbo.CariKart.OzelKod4 AS CariOzelKod4, dbo.CariKart.OzelKod5 AS CariOzelKod5, dbo.CariKart.MHKAlici AS CariMHKAlici, dbo.CariKart.MHKSatici AS CariMHKSatici FROM dbo.IrsaliyeFatura RIGHT OUTER JOIN dbo.EvrakKalem ON dbo.IrsaliyeFatura.ID = dbo.EvrakKalem.IrsaliyeID LEFT OUTER JOIN dbo.CariKart ON dbo.EvrakKalem.CariID = dbo.CariKart.ID LEFT OUTER JOIN dbo.StokKarti ON dbo.EvrakKalem.StokID = dbo.StokKarti.ID)";
				// The right join to EvrakKalem keeps every line. A line whose IrsaliyeID matches
				// no document shows with null document columns but still carries its own amounts.
				Cmd.ExecuteNonQuery();

				//Stok Hareket
				Cmd.CommandText = "create view StokHareketView as (SELECT dbo.StokHareket.ID, dbo.StokHareket.Tarih, dbo.StokHareket.IslemTipi, dbo.StokHareket.StokID, dbo.StokHareket.BayatStok, dbo.StokHareket.DepoID, dbo.StokHareket.GC, dbo.StokHareket.Miktar1, dbo.StokHareket.Birim1, dbo.StokHareket.Miktar2, dbo.StokHareket.Birim2, dbo.StokHareket.HesapBirim2, dbo.StokHareket.ParaBirimi, dbo.StokHareket.Kur, dbo.StokHareket.Fiyat, dbo.StokHareket.DFiyat, dbo.StokHareket.NetTutar, dbo.StokHareket.DNetTutar, dbo.StokHareket.IskontoYuzde, dbo.StokHareket.IskontoTutar, dbo.StokHareket.DIskontoTutar, dbo.StokHareket.MatrahTutar, dbo.StokHareket.DMatrahTutar, dbo.StokHareket.KDVYuzde, dbo.StokHareket.KDVDahil, dbo.StokHareket.KDVTutar, dbo.StokHareket.DKDVTutar, dbo.StokHareket.Tutar, dbo.StokHareket.DTutar, dbo.StokHareket.CariID, dbo.StokHareket.IrsaliyeID, dbo.StokHareket.FaturaID, dbo.StokHareket.KaynakTip, dbo.StokHareket.KaynakID, dbo.StokHareket.Aciklama, dbo.StokHareket.KarsiDepoID, dbo.StokHareket.VadeTarihi, dbo.StokHareket.EvrakTarih, dbo.StokHareket.EvrakSNo, dbo.StokHareket.Marka AS StokMarka, dbo.StokHareket.Kod1 AS StokHareketKod1, dbo.StokHareket.Kod2 AS StokHareketKod2, dbo.StokHareket.Kod3 AS StokHareketKod3, dbo.StokHareket.Kod4 AS StokHareketKod4, dbo.StokHareket.MasrafMerkeziID, dbo.StokHareket.MasrafID, dbo.StokHareket.GuzergahID, Stok.Tip AS StokTip, Stok.Kod AS StokKod, Stok.Isim AS StokIsim, Stok.OzelKod1 AS StokKod1, Stok.OzelKod2 AS StokKod2, Stok.OzelKod3 AS StokKod3, Stok.OzelKod4 AS StokKod4, Cari.Tip AS CariTip, Cari.Kod AS CariKod, Cari.KisaUnvan AS CariKisaUnvan, Cari.OzelKod1 AS CariKod1, Cari.OzelKod2 AS CariKod2, Cari.OzelKod3 AS CariKod3, Cari.OzelKod4 AS CariKod4, Cari.OzelKod5 AS CariKod5, Depo.Tip AS DepoTip, Depo.Kod AS DepoKod, Depo.Isim AS DepoIsim, KarsiDepo.Tip AS KarsiDepoTip, KarsiDepo.Kod AS KarsiDepoKod, KarsiDepo.Isim AS KarsiDepoIsim, Irsaliye.Tip AS IrsaliyeTip, Irsaliye.SeriNo AS IrsaliyeSeriNo, SUBSTRING(Irsaliye.SeriNo, 1, 3) + SUBSTRING(Irsaliye.SeriNo, 8, 9) AS IrsaliyeSeriNoKisa, Irsaliye.Iptal AS IrsaliyeIptal, Irsaliye.Tarih AS IrsaliyeTarih, Fatura.Tip AS FaturaTip, Fatura.SeriNo AS FaturaSeriNo, SUBSTRING(Fatura.SeriNo, 1, 3) + SUBSTRING(Fatura.SeriNo, 8, 9) AS FaturaSeriNoKisa, Fatura.Iptal AS FaturaIptal, Fatura.Tarih AS FaturaTarih, MasrafMerkezi.Kod AS MasrafMerkeziKod, MasrafMerkezi.Isim AS MasrafMerkeziIsim, Masraf.Kod AS MasrafKod, Masraf.Isim AS MasrafIsim, Fatura.NetToplam AS FaturaNetToplam, Fatura.IskontoToplami AS FaturaIskontoToplami, Fatura.MatrahToplami AS FaturaMatrahToplami, Fatura.KDVToplami AS FaturaKDVToplami, Fatura.Tutar AS FaturaTutar, Fatura.NakitTutar AS FaturaNakitTutar, Fatura.VadeliTutar AS FaturaVadeliTutar, Fatura.OrtalamaVadeGun AS FaturaVadeGun, Fatura.OrtalamaVadeTarihi AS FaturaVadeTarihi, Irsaliye.NetToplam AS IrsaliyeNetToplam, Irsaliye.IskontoToplami AS IrsaliyeIskontoToplami, Irsaliye.MatrahToplami AS IrsaliyeMatrahToplami, Irsaliye.KDVToplami AS IrsaliyeKDVToplami, Irsaliye.Tutar AS IrsaliyeTutar, Irsaliye.NakitTutar AS IrsaliyeNakitTutar, Irsaliye.VadeliTutar AS IrsaliyeVadeliTutar, Irsaliye.OrtalamaVadeGun AS IrsaliyeVadeGun, Irsaliye.OrtalamaVadeTarihi AS IrsaliyeVadeTarihi, dbo.AracGuzergah.Kod AS GuzergahKod, dbo.AracGuzergah.Isim AS GuzergahIsim FROM dbo.Masraf AS MasrafMerkezi RIGHT OUTER JOIN dbo.StokHareket LEFT OUTER JOIN dbo.AracGuzergah ON dbo.StokHareket.GuzergahID = dbo.AracGuzergah.ID LEFT OUTER JOIN dbo.Masraf AS Masraf ON dbo.StokHareket.MasrafID = Masraf.ID ON MasrafMerkezi.ID = dbo.StokHareket.MasrafMerkeziID LEFT OUTER JOIN dbo.IrsaliyeFatura AS Fatura ON dbo.StokHareket.FaturaID = Fatura.ID LEFT OUTER JOIN dbo.StokDepo AS Depo ON dbo.StokHareket.DepoID = Depo.ID LEFT OUTER JOIN dbo.IrsaliyeFatura AS Irsaliye ON dbo.StokHareket.IrsaliyeID = Irsaliye.ID LEFT OUTER JOIN dbo.StokDepo AS KarsiDepo ON dbo.StokHareket.KarsiDepoID = KarsiDepo.ID LEFT OUTER JOIN dbo.CariKart AS Cari ON dbo.StokHareket.CariID = Cari.ID LEFT OUTER JOIN dbo.StokKarti AS Stok ON dbo.StokHareket.StokID = Stok.ID)";
				// Starts from StokHareket and adds StokKarti, CariKart, StokDepo twice (Depo and
				// KarsiDepo), IrsaliyeFatura twice, Masraf twice and AracGuzergah. The nested
				// right join keeps every movement. The short serial joins characters 1 to 3 with
				// up to nine characters from position 8. A 16-character SeriNo "ABC0000000000123"
				// gives "ABC" + "000000123" = "ABC000000123". A SeriNo shorter than 8 characters
				// gives only its first three.
				Cmd.ExecuteNonQuery();

				//CekSenet Karti
				Cmd.CommandText = "create view CekSenetKartiView as (SELECT dbo.CekSenetKarti.ID, dbo.CekSenetKarti.PortfoySNo, dbo.CekSenetKarti.CekSenetTip AS CSTip, dbo.CekSenetKarti.CekSenetNo, dbo.CekSenetKarti.Banka, dbo.CekSenetKarti.Sube, dbo.CekSenetKarti.VadeTarihi, dbo.CekSenetKarti.ParaBirimi, dbo.CekSenetKarti.Tutar, dbo.CekSenetKarti.Sahibi, dbo.CekSenetKarti.SonDurum AS CSSonDurum, dbo.CekSenetKarti.SonPozisyon AS CSIslemTipi, dbo.CekSenetKarti.SonCariID, dbo.CekSenetKarti.SonIslemTarihi, dbo.CariKart.Kod AS SonCariKod, dbo.CariKart.Tip AS SonCariTip, dbo.CariKart.KisaUnvan AS SonCariKisaUnvan FROM dbo.CekSenetKarti LEFT OUTER JOIN dbo.CariKart ON dbo.CekSenetKarti.SonCariID = dbo.CariKart.ID)";
				// Renames SonDurum to CSSonDurum and SonPozisyon to CSIslemTipi, and adds the
				// CariKart row of SonCariID. A card whose SonCariID matches no account keeps null
				// SonCari columns.
				Cmd.ExecuteNonQuery();

				//CekSenet Hareket
				Cmd.CommandText = "create view CekSenetHareketView as (SELECT dbo.CekSenetHareket.ID, dbo.CekSenetHareket.CekSenetID, dbo.CekSenetHareket.Tarih, dbo.CekSenetHareket.SiraNo, dbo.CekSenetHareket.IslemTipi AS CSIslemTipi, dbo.CekSenetHareket.DTutar, dbo.CekSenetHareket.Kur, dbo.CekSenetHareket.Tutar, dbo.CekSenetHareket.Aciklama, dbo.CekSenetHareket.CariID,  dbo.CekSenetHareket.KarsiCariID, dbo.CekSenetHareket.BordroTarih, dbo.CekSenetHareket.BordroSNo, dbo.CekSenetHareket.KaynakTip,  dbo.CekSenetHareket.KaynakID, dbo.CekSenetKarti.PortfoySNo, dbo.CekSenetKarti.CekSenetTip AS CSTip, dbo.CekSenetKarti.CekSenetNo, dbo.CekSenetKarti.Banka,  dbo.CekSenetKarti.Sube, dbo.CekSenetKarti.VadeTarihi, dbo.CekSenetKarti.ParaBirimi, dbo.CekSenetKarti.Sahibi, dbo.CariKart.Kod AS CariKod,  dbo.CariKart.Tip AS CariTip, dbo.CariKart.KisaUnvan AS CariKisaUnvan, KarsiCari.Kod AS KarsiCariKod, KarsiCari.Tip AS KarsiCariTip,  KarsiCari.KisaUnvan AS KarsiCariKisaUnvan FROM dbo.CekSenetHareket INNER JOIN dbo.CekSenetKarti ON dbo.CekSenetHareket.CekSenetID = dbo.CekSenetKarti.ID LEFT OUTER JOIN dbo.CariKart AS KarsiCari ON dbo.CekSenetHareket.KarsiCariID = KarsiCari.ID LEFT OUTER JOIN dbo.CariKart ON dbo.CekSenetHareket.CariID = dbo.CariKart.ID)";
				// The inner join to CekSenetKarti drops any movement whose CekSenetID has no card,
				// unlike the outer joins used elsewhere. CariKart is joined twice: once through
				// CariID and once, as KarsiCari, through KarsiCariID.
				Cmd.ExecuteNonQuery();

				//Personel Hareket
				Cmd.CommandText = "create view PersonelHareketView as (SELECT dbo.PersonelHareket.Tarih, dbo.PersonelHareket.SiraNo, dbo.PersonelHareket.IslemTipi, dbo.PersonelHareket.GunSayisi, dbo.PersonelHareket.Tutar, dbo.PersonelHareket.Aciklama, dbo.PersonelKarti.UcretTipi, dbo.PersonelKarti.UcretMiktar, dbo.PersonelKarti.Maas, dbo.PersonelKarti.MaasOdeme, dbo.PersonelKarti.Gorevi, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan AS CariKisaUnvan, dbo.CariKart.Tip AS CariTip FROM dbo.PersonelHareket LEFT OUTER JOIN dbo.CariKart ON dbo.PersonelHareket.PersonelID = dbo.CariKart.ID LEFT OUTER JOIN dbo.PersonelKarti ON dbo.PersonelHareket.PersonelID = dbo.PersonelKarti.CariID)";
				// PersonelID is matched against both CariKart.ID and PersonelKarti.CariID, so a
				// staff member is identified by the ID of their CariKart row. Movements with no
				// matching row keep null columns from that side.
				Cmd.ExecuteNonQuery();

				//Arac Kilometre
				Cmd.CommandText = "create view AracKilometreView as (SELECT dbo.AracKilometre.AracID, dbo.AracKilometre.Tarih, dbo.AracKilometre.SevkNo, dbo.AracKilometre.SurucuID, dbo.AracKilometre.Guzergah, dbo.AracKilometre.Gidis, dbo.AracKilometre.Donus, dbo.AracKilometre.Aciklama, dbo.StokDepo.Kod AS DepoKod, dbo.AracKarti.Marka, dbo.AracKarti.Model, dbo.AracKarti.MotorNo, dbo.AracKarti.SaseNo, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan, dbo.StokDepo.Tip AS DepoTip, dbo.AracKilometre.Donus - dbo.AracKilometre.Gidis AS Fark FROM dbo.StokDepo RIGHT OUTER JOIN dbo.AracKarti RIGHT OUTER JOIN dbo.CariKart RIGHT OUTER JOIN dbo.AracKilometre ON dbo.CariKart.ID = dbo.AracKilometre.SurucuID ON dbo.AracKarti.DepoID = dbo.AracKilometre.AracID ON  dbo.StokDepo.ID = dbo.AracKilometre.AracID)";
				// AracID is matched to both AracKarti.DepoID and StokDepo.ID, so a vehicle is
				// identified by its depot ID, and SurucuID is matched to CariKart.ID. The nested
				// right joins keep every AracKilometre row. Fark is Donus minus Gidis: a Gidis of
				// 1200 and a Donus of 1350 give 150.
				Cmd.ExecuteNonQuery();

				//Uretim Recetesi
				Cmd.CommandText = "create view UretimReceteView as (SELECT dbo.Recete.Kod AS ReceteKod, dbo.Recete.Isim AS ReceteIsim, dbo.Recete.Miktar AS UretimMiktar, dbo.StokKarti.Kod AS StokKod, dbo.StokKarti.Isim AS StokIsim, dbo.StokKarti.Birim AS StokBirim, Malzeme.Kod AS MalzemeKod, Malzeme.Isim AS MalzemeIsim, Malzeme.Birim AS MalzemeBirim, dbo.ReceteDetay.Miktar, dbo.ReceteDetay.FireMiktar, dbo.ReceteDetay.FireYuzde, dbo.ReceteDetay.BayatStok, dbo.ReceteDetay.AlternatifStok FROM dbo.ReceteDetay LEFT OUTER JOIN dbo.StokKarti AS Malzeme ON dbo.ReceteDetay.StokID = Malzeme.ID LEFT OUTER JOIN dbo.Recete ON dbo.ReceteDetay.ReceteID = dbo.Recete.ID LEFT OUTER JOIN dbo.StokKarti ON dbo.Recete.StokID = dbo.StokKarti.ID)";
				// Gives one row per ReceteDetay line. StokKarti is joined twice: as Malzeme
				// through the line's StokID, and unaliased through the Recete row's StokID, so
				// each row carries both stock cards.
				Cmd.ExecuteNonQuery();

				//Stok Son Durum
				Cmd.CommandText = "create view StokSonDurumView as (SELECT sd1.StokID, dbo.StokKarti.Kod AS StokKod, dbo.StokKarti.Tip AS StokTip, dbo.StokKarti.Isim AS StokIsim, dbo.StokKarti.Birim AS StokBirim, sd1.BayatStok, sd1.DepoID, dbo.StokDepo.Kod AS DepoKod, dbo.StokDepo.Tip AS DepoTip, dbo.StokDepo.Isim AS DepoIsim, sd1.Tarih, sd1.ToplamGiris, sd1.ToplamCikis FROM dbo.StokDepo RIGHT OUTER JOIN dbo.StokDurum AS sd1 ON dbo.StokDepo.ID = sd1.DepoID LEFT OUTER JOIN dbo.StokKarti ON sd1.StokID = dbo.StokKarti.ID WHERE (sd1.Tarih = (SELECT MAX(Tarih) AS TarihMax FROM dbo.StokDurum AS sd2 WHERE (DepoID = sd1.DepoID) AND (StokID = sd1.StokID) AND (BayatStok = sd1.BayatStok))))";
				// Keeps only the StokDurum row with the latest Tarih for each DepoID, StokID and
				// BayatStok. The primary key of StokDurum covers those three plus Tarih, so
				// exactly one row per combination passes. With two rows for one combination, only
				// the later one appears.
				Cmd.ExecuteNonQuery();

				//Cari Son Durum
				Cmd.CommandText = "create view CariSonDurumView as (SELECT cd1.CariID, dbo.CariKart.Kod AS CariKod, dbo.CariKart.Tip AS CariTip, dbo.CariKart.KisaUnvan AS CariKisaUnvan, cd1.Tarih, cd1.ParaBirimi, cd1.ToplamBorc, cd1.ToplamAlacak, cd1.ToplamRiskBorc, cd1.ToplamRiskAlacak FROM dbo.CariDurum AS cd1 LEFT OUTER JOIN dbo.CariKart ON cd1.CariID = dbo.CariKart.ID WHERE (cd1.Tarih = (SELECT MAX(Tarih) AS TarihMax FROM dbo.CariDurum AS cd2 WHERE (CariID = cd1.CariID and ParaBirimi = cd1.ParaBirimi))))";
				// Applies the same rule to CariDurum, keyed by CariID and ParaBirimi. An account
				// with balances in two currencies shows two rows, one per currency, each at its
				// own latest Tarih.
				Cmd.ExecuteNonQuery();

				//Havuz Islem
				Cmd.CommandText = "create view HavuzIslemView as (SELECT dbo.HavuzIslem.ID, dbo.HavuzIslem.Kaynak, dbo.HavuzIslem.Tarih, dbo.HavuzIslem.Gurup, dbo.HavuzIslem.Kod, dbo.HavuzIslem.Barkod, dbo.HavuzIslem.KayitZamani, dbo.HavuzIslem.TahsilatIslemID,(SELECT SUM(Tutar) AS ToplamTutar FROM dbo.HavuzCari WHERE        (IslemID = dbo.HavuzIslem.TahsilatIslemID)) AS Tahsilat, dbo.HavuzIslem.GuzergahID, dbo.HavuzIslem.CariID, dbo.HavuzIslem.DepoID, dbo.HavuzIslem.KIOSKID, dbo.HavuzIslem.KayitNo, dbo.HavuzIslem.VardiyaNo, dbo.HavuzIslem.MasaNo, dbo.HavuzIslem.EvrakID, dbo.HavuzIslem.EvrakTip, dbo.HavuzIslem.EvrakTarih, dbo.HavuzIslem.EvrakSNo, dbo.HavuzIslem.MakbuzTarih, dbo.HavuzIslem.MakbuzSNo, dbo.HavuzIslem.ParaBirimi, dbo.HavuzIslem.Kur, dbo.HavuzIslem.GC, dbo.HavuzIslem.BA, dbo.HavuzIslem.Istatistik, dbo.AracGuzergah.Kod AS GuzergahKod, dbo.AracGuzergah.Isim AS GuzergahIsim, dbo.CariKart.Tip AS CariTip, dbo.CariKart.Kod AS CariKod, dbo.CariKart.KisaUnvan AS CariKisaUnvan, dbo.StokDepo.Tip AS DepoTip, dbo.StokDepo.Kod AS DepoKod, dbo.StokDepo.Isim AS DepoIsim, dbo.KIOSKTanim.Kod AS KIOSKKod, dbo.KIOSKTanim.Isim AS KIOSKIsim FROM dbo.KIOSKTanim RIGHT OUTER JOIN dbo.HavuzIslem ON dbo.KIOSKTanim.ID = dbo.HavuzIslem.KIOSKID LEFT OUTER JOIN dbo.StokDepo ON dbo.HavuzIslem.DepoID = dbo.StokDepo.ID LEFT OUTER JOIN dbo.CariKart ON dbo.HavuzIslem.CariID = dbo.CariKart.ID LEFT OUTER JOIN dbo.AracGuzergah ON dbo.HavuzIslem.GuzergahID = dbo.AracGuzergah.ID)";
				// Tahsilat sums HavuzCari.Tutar over the rows whose IslemID equals this row's
				// TahsilatIslemID. Rows of 100 and 50 give 150, and no rows give null rather than
				// 0.
				Cmd.ExecuteNonQuery();

				//Havuz Stok
				Cmd.CommandText = "create view HavuzStokView as (SELECT dbo.HavuzIslemView.Kaynak, dbo.HavuzIslemView.Tarih, dbo.HavuzIslemView.Gurup, dbo.HavuzIslemView.Kod, dbo.HavuzIslemView.Barkod AS IslemBarkod, dbo.HavuzIslemView.TahsilatIslemID, dbo.HavuzIslemView.Tahsilat, dbo.HavuzIslemView.GuzergahID, dbo.HavuzIslemView.CariID, dbo.HavuzIslemView.DepoID, dbo.HavuzIslemView.KIOSKID, dbo.HavuzIslemView.KayitNo, dbo.HavuzIslemView.VardiyaNo, dbo.HavuzIslemView.MasaNo, dbo.HavuzIslemView.ParaBirimi, dbo.HavuzIslemView.Kur, dbo.HavuzIslemView.GC, dbo.HavuzIslemView.GuzergahKod, dbo.HavuzIslemView.GuzergahIsim, dbo.HavuzIslemView.CariTip, dbo.HavuzIslemView.CariKod, dbo.HavuzIslemView.CariKisaUnvan, dbo.HavuzIslemView.DepoTip, dbo.HavuzIslemView.DepoKod, dbo.HavuzIslemView.DepoIsim, dbo.HavuzIslemView.KIOSKKod, dbo.HavuzIslemView.KIOSKIsim, dbo.HavuzStok.IslemID, dbo.HavuzStok.KalemNo, dbo.HavuzStok.StokHareketID, dbo.HavuzStok.StokHareketIadeID, dbo.HavuzStok.KarsiDepoID, dbo.HavuzStok.MasrafMerkeziID, dbo.HavuzStok.MasrafID, dbo.HavuzStok.MasrafGun, dbo.HavuzStok.Barkod, dbo.HavuzStok.ReceteID, dbo.HavuzStok.StokID, dbo.HavuzStok.StokKod, dbo.HavuzStok.StokIsim, dbo.HavuzStok.Bayat, dbo.HavuzStok.Miktar1, dbo.HavuzStok.Iade1, dbo.HavuzStok.Birim1, dbo.HavuzStok.Miktar2, dbo.HavuzStok.Iade2, dbo.HavuzStok.Birim2, dbo.HavuzStok.HesapBirim2, dbo.HavuzStok.Fiyat, dbo.HavuzStok.KDVDahil, dbo.HavuzStok.KDVYuzde, dbo.HavuzStok.IskontoTutar, dbo.HavuzStok.IskontoYuzde, dbo.HavuzStok.Tutar, dbo.HavuzStok.VadeTarihi, dbo.HavuzStok.Aciklama, dbo.HavuzStok.Marka, dbo.HavuzStok.Kod1, dbo.HavuzStok.Kod2, dbo.HavuzStok.Kod3, dbo.HavuzStok.Kod4, dbo.HavuzStok.StokKriter1, dbo.HavuzStok.StokKriter2, dbo.HavuzStok.StokKriter3, dbo.HavuzStok.StokKriter4, dbo.HavuzStok.StokKriter5, dbo.HavuzStok.StokKriter6, dbo.HavuzStok.StokKriter7, dbo.HavuzStok.StokKriter8, dbo.HavuzStok.StokKriter9, dbo.HavuzStok.StokKriter10, dbo.HavuzStok.TeslimZamani, dbo.HavuzStok.TeslimSevkNo, dbo.HavuzStok.StokIstatistik, dbo.HavuzStok.KayitZamani, dbo.HavuzStok.KullaniciID, dbo.StokDepo.Tip AS KarsiDepoTip, dbo.StokDepo.Kod AS KarsiDepoKod, dbo.StokDepo.Isim AS KarsiDepoIsim, MasrafMerkezi.Kod AS MasrafMerkeziKod, MasrafMerkezi.Isim AS MasrafMerkeziIsim, Masraf.Kod AS MasrafKod, Masraf.Isim AS MasrafIsim, dbo.Recete.Kod AS ReceteKod, dbo.Recete.Isim AS ReceteIsim FROM dbo.HavuzStok LEFT OUTER JOIN dbo.HavuzIslemView ON dbo.HavuzStok.IslemID = dbo.HavuzIslemView.ID LEFT OUTER JOIN dbo.Recete ON dbo.HavuzStok.ReceteID = dbo.Recete.ID LEFT OUTER JOIN dbo.Masraf AS Masraf ON dbo.HavuzStok.MasrafID = Masraf.ID LEFT OUTER JOIN dbo.Masraf AS MasrafMerkezi ON dbo.HavuzStok.MasrafMerkeziID = MasrafMerkezi.ID LEFT OUTER JOIN dbo.StokDepo ON dbo.HavuzStok.KarsiDepoID = dbo.StokDepo.ID)";
				// Reads HavuzIslemView, so it must be created after that view. Because both run in
				// the same transaction, the uncommitted view is already visible here. Every
				// HavuzStok row is kept, with null header columns when its IslemID matches no
				// HavuzIslem row.
				Cmd.ExecuteNonQuery();

				//Havuz Cari
				Cmd.CommandText = "create view HavuzCariView as (SELECT dbo.HavuzIslemView.Kaynak, dbo.HavuzIslemView.Tarih, dbo.HavuzIslemView.Gurup, dbo.HavuzIslemView.Kod, dbo.HavuzIslemView.Barkod AS IslemBarkod, dbo.HavuzIslemView.GuzergahID, dbo.HavuzIslemView.CariID, dbo.HavuzIslemView.DepoID, dbo.HavuzIslemView.KIOSKID, dbo.HavuzIslemView.KayitNo, dbo.HavuzIslemView.VardiyaNo, dbo.HavuzIslemView.MasaNo, dbo.HavuzIslemView.ParaBirimi, dbo.HavuzIslemView.Kur, dbo.HavuzIslemView.BA, dbo.HavuzIslemView.GuzergahKod, dbo.HavuzIslemView.GuzergahIsim, dbo.HavuzIslemView.CariTip, dbo.HavuzIslemView.CariKod, dbo.HavuzIslemView.CariKisaUnvan, dbo.HavuzIslemView.DepoTip, dbo.HavuzIslemView.DepoKod, dbo.HavuzIslemView.DepoIsim, dbo.HavuzIslemView.KIOSKKod, dbo.HavuzIslemView.KIOSKIsim, dbo.HavuzCari.*, dbo.CariKart.Tip AS KarsiCariTip, dbo.CariKart.Kod AS KarsiCariKod, dbo.CariKart.KisaUnvan AS KarsiCariKisaUnvan, MasrafMerkezi.Kod AS MasrafMerkeziKod, MasrafMerkezi.Isim AS MasrafMerkeziIsim, Masraf.Kod AS MasrafKod, Masraf.Isim AS MasrafIsim FROM dbo.HavuzIslemView RIGHT OUTER JOIN dbo.CariKart RIGHT OUTER JOIN dbo.HavuzCari LEFT OUTER JOIN dbo.Masraf AS Masraf ON dbo.HavuzCari.MasrafID = Masraf.ID LEFT OUTER JOIN dbo.Masraf AS MasrafMerkezi ON dbo.HavuzCari.MasrafMerkeziID = MasrafMerkezi.ID ON dbo.CariKart.ID = dbo.HavuzCari.KarsiCariID ON dbo.HavuzIslemView.ID = dbo.HavuzCari.IslemID)";
				// Also reads HavuzIslemView. HavuzCari.* is expanded to HavuzCari's columns when
				// the view is created, so columns added to that table later do not appear until
				// the view is rebuilt. The nested right joins keep every HavuzCari row.
				Cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// The first failing create view lands here. The views after it are not attempted,
				// and the rollback below also removes the ones made before it.
				Ret = new ResultInfo(false, ex.Message, ex);
			}
			// The command is disposed before commit or rollback. Only the transaction decides
			// whether the views stay.
			Cmd.Dispose();
			// Ret is still true here only when every create view above ran without an
			// SqlException.
			if (Ret.Success)
				Tran.Commit();
			else
				Tran.Rollback();
			// Commit or Rollback above has already finished the transaction before it and the
			// connection are released.
			Tran.Dispose();
			Con.Close();
			Con.Dispose();
			// Success means all fifteen views now exist in DBName.
			return Ret;
		}

		//*****************************************************************************
		//DB Cari Admin
		public static ResultInfo CreateAdmin(String ConStr, String DBName)
		{
			SqlConnection Con;
			SqlTransaction Tran;
			ResultInfo Ret;
			// Kullanici is read and saved on the connection and transaction passed to it, never on
			// one of its own opened here.
			MerkezKullanici Kullanici;

			// Same rule as CreateViews: ConStr must end with a semicolon before the catalog key is
			// appended.
			Con = new SqlConnection(ConStr + "Initial Catalog=" + DBName + ";");
			// As in CreateViews, Open fails with an SqlException when DBName does not exist or
			// cannot be opened, and that error is returned as the result.
			try
			{
				Con.Open();
			}
			catch (SqlException ex)
			{
				Con.Dispose();
				return new ResultInfo(false, ex.Message, ex);
			}
			// Both the lookup and the save below receive this transaction, so they run as one unit
			// on this connection.
			Tran = Con.BeginTransaction();
			// The user object is loaded by name inside the transaction. An ID of zero or less
			// means no existing "admin" row was found.
			Kullanici = new MerkezKullanici(Con, Tran, "admin");
			// The default password, the setting AdminSifre, is set only for a new record. Rerunning
			// this against an existing database keeps the admin's current password.
			if (Kullanici.ID <= 0)
				Kullanici.Sifre = Properties.Settings.Default.AdminSifre;
			// Save runs inside the same transaction, so a failed save leaves no partial user
			// behind.
			Ret = Kullanici.Save(Con, Tran);
			// Ret is exactly what Save returned. On failure the caller sees Save's own message,
			// and the commit depends on nothing else.
			if (Ret.Success)
				Tran.Commit();
			else
				Tran.Rollback();
			Tran.Dispose();
			Con.Close();
			Con.Dispose();
			// Returns Save's result unchanged, after the transaction has ended.
			return Ret;
		}

		//*****************************************************************************
		public static ResultInfo Backup(String ConStr, String DBName, String FileName)
		{
			SqlConnection Con;
			ResultInfo Ret;
			SqlCommand Cmd;

			// No Initial Catalog is appended. The statement names its database, so the starting
			// database in ConStr does not matter.
			Con = new SqlConnection(ConStr);
			try
			{
				// Only SqlException from Open is caught and returned; other exceptions reach the
				// caller.
				Con.Open();
			}
			catch (SqlException ex)
			{
				Con.Dispose();
				return new ResultInfo(false, ex.Message, ex);
			}
			// Ret starts as success and changes only if the backup statement throws.
			Ret = new ResultInfo(true, "", null);
			// T-SQL accepts a variable for the database name and the disk path, so both are passed
			// as parameters rather than concatenated. The path is resolved on the SQL Server
			// machine, not on this client.
			Cmd = new SqlCommand("backup database @DBName to disk=@FileName;", Con);
			// A null name or path is sent as DBNull, and the server then rejects the statement.
			// That rejection arrives as an SqlException in Ret.
			Cmd.Parameters.AddWithValue("@DBName", (object)DBName ?? DBNull.Value);
			// No WITH options are given, so the server's default NOINIT applies. Backing up to a
			// file that already holds backups appends a new backup set instead of replacing the
			// file.
			Cmd.Parameters.AddWithValue("@FileName", (object)FileName ?? DBNull.Value);
			// The file is written by the SQL Server service, so that service needs write access to
			// the folder. A missing folder or denied access comes back as an SqlException in Ret.
			try
			{
				// Backup can take long on large databases and is bound by the command's default
				// timeout.
				Cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				Ret = new ResultInfo(false, ex.Message, ex);
			}
			// The command and connection are released on both outcomes, since the expected failure
			// is caught above.
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Success means the server finished writing the backup of DBName to FileName.
			return Ret;
		}

		//*****************************************************************************
		public static ResultInfo Restore(String ConStr, String DBName, String FileName)
		{
			SqlConnection Con;
			ResultInfo Ret;
			SqlCommand Cmd;

			Con = new SqlConnection(ConStr);
			try
			{
				Con.Open();
			}
			catch (SqlException ex)
			{
				// As in Backup, only SqlException from Open is turned into a result.
				Con.Dispose();
				return new ResultInfo(false, ex.Message, ex);
			}
			// Ret starts as success and changes only if the restore statement throws.
			Ret = new ResultInfo(true, "", null);
			// Restore needs exclusive use of the target database. It fails, and the failure is
			// reported through Ret, while other connections hold it, including one whose ConStr
			// points at that database.
			Cmd = new SqlCommand("restore database @DBName from disk=@FileName;", Con);
			Cmd.Parameters.AddWithValue("@DBName", (object)DBName ?? DBNull.Value);
			// Without a FILE option, the first backup set in the file is restored. After several
			// Backup calls to the same file, this restores the oldest of them.
			Cmd.Parameters.AddWithValue("@FileName", (object)FileName ?? DBNull.Value);
			try
			{
				// The path is read on the server side. The restored file names come from the
				// backup itself, since no MOVE options are given.
				Cmd.ExecuteNonQuery();
			}
			catch (SqlException ex)
			{
				// A missing file, a database still in use and an unreadable backup all arrive here
				// as an SqlException whose message Ret carries.
				Ret = new ResultInfo(false, ex.Message, ex);
			}
			Cmd.Dispose();
			Con.Close();
			Con.Dispose();
			// Success means the server finished restoring DBName from FileName.
			return Ret;
		}
	}
}
