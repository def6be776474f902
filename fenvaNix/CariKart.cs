/*
 * Holds one CariKart table row in memory and moves it to and from SQL Server through a
 * caller-supplied connection and transaction. Every constructor runs Init first, so each text
 * field starts non-null, and then either sets ID and Kod directly or fills the fields through
 * Load. Text properties trim on both read and write, but Load copies raw column values, so
 * surrounding spaces in a column stay in the field and are stripped only when read through a
 * property. Save upserts by Kod, fetches a generated ID when needed, clears NesneVergiIstisna rows
 * through VergiIstisnaSil unless KDVSekli is Muaf, and writes a NesneKayit entry. Delete ends the
 * same way, and InUse scans related tables for references to the current ID.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{
	public class CariKart
	{
		/// <summary>
		/// Save writes these as their int value and Load casts the column straight back. The
		/// numbering is not contiguous (Aylik is 30). A stored int that matches no member still
		/// casts without error, into an unnamed value.
		/// </summary>
		public enum CariOdemeGun : int
		{
			Gunluk=0,
			Pazartesi=1,
			Sali=2,
			Carsamba=3,
			Persembe=4,
			Cuma=5,
			Cumartesi=6,
			Pazar=7,
			Aylik=30
		}
		
		/// <summary>
		/// Stored as its int value (0, 10, 20 or 30). Save compares against Muaf only: any other
		/// value makes it delete this record's NesneVergiIstisna rows.
		/// </summary>
		public enum CariKDVSekli : int
		{
			Yok=0,
			Haric=10,
			Dahil=20,
			Muaf=30,
		}
		
   		//Internal
        private long m_lngID;
        /// <summary>
        /// Key that Save and Delete use to find the row. There is no Kod setter, so this changes
        /// only through the constructors or Load.
        /// </summary>
        private string m_strKod;
        private CariTipi m_objTip;
        private string m_strKisaUnvan;
        private string m_strIsim;
        private string m_strSoyad;
        private string m_strResmiUnvan;
        private string m_strVergiDairesi;
        private string m_strVergiNo;
        private string m_strTCKimlikNo;
        private string m_strYetkili;
        private string m_strAdres;
        private string m_strIlce;
        private string m_strIl;
        private string m_strPostaKodu;
        private string m_strUlkeKodu;
        private string m_strTelefon;
        private string m_strFaks;
        private string m_strGSM;
        private string m_strEPosta;
        private string m_strBolge;
        private double m_dblKrediLimiti;
        private double m_dblRiskLimiti;
        private int m_intVadeGun;
        private CariOdemeGun m_objOdemeGun;
        private string m_strOzelKod1;
        private string m_strOzelKod2;
        private string m_strOzelKod3;
        private string m_strOzelKod4;
        private string m_strOzelKod5;
        private CariKDVSekli m_objKDVSekli;
        private string m_strMHKAlici;
        private string m_strMHKSatici;
        private bool m_blnCariAktif;
        private bool m_blnCariRapor;
        private int m_intEFatura;
        private string m_strEFaturaAlias;
        private string m_strEFaturaOdeyenVKN;
        private int m_intEIrsaliye;
        private string m_strEIrsaliyeAlias;
        private string m_strCevreselParametre="";
        private bool m_blnSiparis;
        private string m_strHizmetNo="";
        /// <summary>
        /// Empty means no separate value is kept, and the DisAktarimKod getter then falls back to
        /// m_strKod.
        /// </summary>
        private string m_strDisAktarimKod="";
        public long ID{get{return m_lngID;}}
        /// <summary>
        /// Trimmed on read only, since m_strKod holds whatever the constructor or Load put there.
        /// </summary>
        public string Kod{get{return m_strKod.Trim();}}
        public CariTipi Tip
        {
        	get {return m_objTip;}
        	set	{m_objTip=value;}
        }
        /// <summary>
        /// This and the other trimming text properties call Trim in both directions, so assigning
        /// null through a setter throws on value.Trim() instead of storing null.
        /// </summary>
        public string KisaUnvan
        {
        	get {return m_strKisaUnvan.Trim();}
        	set	{m_strKisaUnvan=value.Trim();}
        }
        public string ResmiUnvan
        {
        	get {return m_strResmiUnvan.Trim();}
        	set	{m_strResmiUnvan=value.Trim();}
        }
        public string Isim
        {
        	get {return m_strIsim.Trim();}
        	set	{m_strIsim=value.Trim();}
        }
        public string Soyad
        {
        	get {return m_strSoyad.Trim();}
        	set	{m_strSoyad=value.Trim();}
        }
        public string VergiDairesi
        {
        	get {return m_strVergiDairesi.Trim();}
        	set	{m_strVergiDairesi=value.Trim();}
        }
        public string VergiNo
        {
        	get {return m_strVergiNo.Trim();}
        	set	{m_strVergiNo=value.Trim();}
        }
        public string TCKimlikNo
        {
        	get {return m_strTCKimlikNo.Trim();}
        	set {m_strTCKimlikNo=value.Trim();}
        }
        public string Yetkili
        {
        	get {return m_strYetkili.Trim();}
        	set	{m_strYetkili=value.Trim();}
        }
        public string Adres
        {
        	get {return m_strAdres.Trim();}
        	set	{m_strAdres=value.Trim();}
        }
        public string Ilce
        {
        	get {return m_strIlce.Trim();}
        	set	{m_strIlce=value.Trim();}
        }
        public string Il
        {
        	get {return m_strIl.Trim();}
        	set	{m_strIl=value.Trim();}
        }
        public string PostaKodu
        {
        	get {return m_strPostaKodu.Trim();}
        	set	{m_strPostaKodu=value.Trim();}
        }
        public string UlkeKodu
        {
        	get {return m_strUlkeKodu.Trim();}
        	set	{m_strUlkeKodu=value.Trim();}
        }
        public string Telefon
        {
        	get {return m_strTelefon.Trim();}
        	set	{m_strTelefon=value.Trim();}
        }
        public string Faks
        {
        	get {return m_strFaks.Trim();}
        	set	{m_strFaks=value.Trim();}
        }
        public string GSM
        {
        	get {return m_strGSM.Trim();}
        	set	{m_strGSM=value.Trim();}
        }
        public string EPosta
        {
        	get {return m_strEPosta.Trim();}
        	set	{m_strEPosta=value.Trim();}
        }
        public string Bolge
        {
        	get {return m_strBolge.Trim();}
        	set	{m_strBolge=value.Trim();}
        }
        public double KrediLimiti
        {
        	get {return m_dblKrediLimiti;}
        	set	{m_dblKrediLimiti=value;}
        }
        public double RiskLimiti
        {
        	get {return m_dblRiskLimiti;}
        	set	{m_dblRiskLimiti=value;}
        }
        public int VadeGun
        {
        	get {return m_intVadeGun;}
        	set	{m_intVadeGun=value;}
        }
        public CariOdemeGun OdemeGun
        {
        	get {return m_objOdemeGun;}
        	set	{m_objOdemeGun=value;}
        }
        public string OzelKod1
        {
        	get {return m_strOzelKod1.Trim();}
        	set	{m_strOzelKod1=value.Trim();}
        }
        public string OzelKod2
        {
        	get {return m_strOzelKod2.Trim();}
        	set	{m_strOzelKod2=value.Trim();}
        }
        public string OzelKod3
        {
        	get {return m_strOzelKod3.Trim();}
        	set	{m_strOzelKod3=value.Trim();}
        }
        public string OzelKod4
        {
        	get {return m_strOzelKod4.Trim();}
        	set	{m_strOzelKod4=value.Trim();}
        }
        public string OzelKod5
        {
        	get {return m_strOzelKod5.Trim();}
        	set	{m_strOzelKod5=value.Trim();}
        }
        public CariKDVSekli KDVSekli
        {
        	get {return m_objKDVSekli;}
        	set	{m_objKDVSekli=value;}
        }
        public string MHKAlici
        {
        	get {return m_strMHKAlici.Trim();}
        	set	{m_strMHKAlici=value.Trim();}
        }
        public string MHKSatici
        {
        	get {return m_strMHKSatici.Trim();}
        	set	{m_strMHKSatici=value.Trim();}
        }
        public bool CariAktif
        {
        	get {return m_blnCariAktif;}
        	set	{m_blnCariAktif=value;}
        }
        public bool CariRapor
        {
        	get {return m_blnCariRapor;}
        	set	{m_blnCariRapor=value;}
        }
        public int EFatura
        {
        	get {return m_intEFatura;}
        	set	{m_intEFatura=value;}
        }
        public string EFaturaAlias
        {
        	get {return m_strEFaturaAlias.Trim();}
        	set	{m_strEFaturaAlias=value.Trim();}
        }
        public string EFaturaOdeyenVKN
        {
        	get {return m_strEFaturaOdeyenVKN.Trim();}
        	set	{m_strEFaturaOdeyenVKN=value.Trim();}
        }
        public int EIrsaliye
        {
        	get {return m_intEIrsaliye;}
        	set	{m_intEIrsaliye=value;}
        }
        public string EIrsaliyeAlias
        {
        	get {return m_strEIrsaliyeAlias.Trim();}
        	set	{m_strEIrsaliyeAlias=value.Trim();}
        }
        /// <summary>
        /// Unlike most text properties, this one and HizmetNo store and return the value untrimmed.
        /// </summary>
        public string CevreselParametre
        {
        	get {return m_strCevreselParametre;}
        	set	{m_strCevreselParametre=value;}
        }
        public bool Siparis
        {
        	get {return m_blnSiparis;}
        	set	{m_blnSiparis=value;}
        }
        public string HizmetNo
        {
        	get {return m_strHizmetNo;}
        	set	{m_strHizmetNo=value;}
        }
        /// <summary>
        /// The setter stores an empty string when the value equals m_strKod, and the getter turns
        /// empty back into m_strKod, so the column holds a value only when it differs from Kod.
        /// With Kod 'C1': setting 'C1' stores '' and reads back 'C1'. Setting 'X9' stores and reads
        /// 'X9'. Setting '' also reads back 'C1'. The comparison is against the raw m_strKod
        /// without trimming.
        /// </summary>
        public string DisAktarimKod
        {
        	get
        	{
                if (m_strDisAktarimKod=="")
                    return m_strKod;
                else
                    return m_strDisAktarimKod;
        	}
        	set	{m_strDisAktarimKod=value==m_strKod?"":value;}
        }
        /// <summary>
        /// True when the fields needed for an invoice are filled. With TCKimlikNo blank,
        /// ResmiUnvan, VergiNo and VergiDairesi are all required. With TCKimlikNo set, Isim and
        /// Soyad are required instead. Ilce, Il and UlkeKodu are required in both cases. Example:
        /// TCKimlikNo '', ResmiUnvan 'A', VergiNo '1', VergiDairesi '' gives false. TCKimlikNo set
        /// with Isim and Soyad filled and Ilce blank also gives false.
        /// </summary>
        public bool FaturaBilgi
        {
        	get
        	{
        		if (m_strTCKimlikNo.Trim()=="")
        		{
        			if (m_strResmiUnvan.Trim()=="" || m_strVergiNo.Trim()=="" || m_strVergiDairesi.Trim()=="")
        				return false;
        		}
        		if (m_strTCKimlikNo.Trim()!="")
        		{
        			if (m_strIsim.Trim()=="" || m_strSoyad.Trim()=="")
        				return false;
        		}
        		if (m_strIlce.Trim()=="" || m_strIl.Trim()=="" || m_strUlkeKodu.Trim()=="")
        			return false;
        		return true;
        	}
        }
		/// <summary>
		/// Gives every field a known value, so the properties can call Trim without a null check
		/// and Load can leave DBNull columns at these defaults. Notable defaults: ID 0, Tip
		/// CariTipi.Cari, UlkeKodu 'TR', and CariAktif and CariRapor true. A new field needs a line
		/// here as well as in Load and Save.
		/// </summary>
		private void Init()
		{
			m_lngID=0;
			m_strKod="";
			m_objTip=CariTipi.Cari;
			m_strKisaUnvan="";
			m_strResmiUnvan="";
			m_strIsim="";
			m_strSoyad="";
			m_strVergiDairesi="";
			m_strVergiNo="";
			m_strTCKimlikNo="";
			m_strYetkili="";
			m_strAdres="";
			m_strIlce="";
			m_strIl="";
			m_strPostaKodu="";
			m_strUlkeKodu="TR";
			m_strTelefon="";
			m_strFaks="";
			m_strGSM="";
			m_strEPosta="";
			m_strBolge="";
			m_dblKrediLimiti=0;
			m_dblRiskLimiti=0;
			m_intVadeGun=0;
			m_objOdemeGun=CariOdemeGun.Gunluk;
			m_strOzelKod1="";
			m_strOzelKod2="";
			m_strOzelKod3="";
			m_strOzelKod4="";
			m_strOzelKod5="";
			m_objKDVSekli=CariKDVSekli.Yok;
			m_strMHKAlici="";
			m_strMHKSatici="";
			m_blnCariAktif=true;
			m_blnCariRapor=true;
			m_intEFatura=0;
			m_strEFaturaAlias="";
			m_strEFaturaOdeyenVKN="";
			m_intEIrsaliye=0;
			m_strEIrsaliyeAlias="";
			m_strCevreselParametre="";
			m_blnSiparis=false;
			m_strHizmetNo="";
			m_strDisAktarimKod="";
		}
		public CariKart()
		{
			Init();
		}
        /// <summary>
        /// Builds an object in memory without touching the database. The given ID is used as is by
        /// Save, InUse, Delete and VergiIstisnaSil.
        /// </summary>
        public CariKart(long ID, string Kod)
        {
			Init();
        	m_lngID=ID;
        	m_strKod=Kod.Trim();
        }
		/// <summary>
		/// Looks up the row by Kod, doubling single quotes so the code fits inside the SQL string
		/// literal. The ResultInfo from Load is discarded. A missing row or a failed query
		/// therefore leaves the Init defaults with ID 0 and only Kod set, and callers can test ID
		/// to tell.
		/// </summary>
		public CariKart(SqlConnection scn, SqlTransaction trn, string Kod)
		{
			Init();
			m_strKod=Kod.Trim();
			this.Load(scn,trn,"Kod='"+m_strKod.Replace("'","''")+"'");
		}
        /// <summary>
        /// Copies the first CariKart row matching SqlWhere into the fields. Success is true for
        /// both 'Data.Found' and 'Data.NotFound', so callers must check the message. Only a
        /// SqlException from ExecuteReader gives success false, with message 'DB.SqlSelect'.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
        {
        	string strResult="";

        	string strSql="select * from CariKart";
			// SqlWhere is appended verbatim after 'where', so it must be a complete condition. An
			// empty string selects the whole table, and whichever row comes first is loaded.
			if (SqlWhere!="") strSql+=" where "+SqlWhere;
			strSql+=";";
			SqlCommand cmd = new SqlCommand(strSql, scn,trn);
			SqlDataReader dr;
        	try
        	{
        		dr=cmd.ExecuteReader();
        	}
        	catch (SqlException ex)
        	{
        		cmd.Dispose();
          		return new ResultInfo(false,"DB.SqlSelect",ex);
        	}
			// Only the first row is read, and any further matches are ignored.
			if (dr.Read())
			{
				strResult="Data.Found";
				// Each column is copied only when it is not DBNull, so a null column leaves the
				// field at its previous value. The casts unbox directly, so the column types must
				// match exactly: ID bigint, the limits float, VadeGun, EFatura and EIrsaliye int,
				// the flags bit, and the enum columns int.
				if (dr["ID"]!=System.DBNull.Value) m_lngID=(Int64)dr["ID"];
				if (dr["Kod"]!=System.DBNull.Value) m_strKod=dr["Kod"].ToString();
				if (dr["Tip"]!=System.DBNull.Value) m_objTip=(CariTipi)dr["Tip"];
				if (dr["KisaUnvan"]!=System.DBNull.Value) m_strKisaUnvan=dr["KisaUnvan"].ToString();
				if (dr["ResmiUnvan"]!=System.DBNull.Value) m_strResmiUnvan=dr["ResmiUnvan"].ToString();
				if (dr["Isim"]!=System.DBNull.Value) m_strIsim=dr["Isim"].ToString();
				if (dr["Soyad"]!=System.DBNull.Value) m_strSoyad=dr["Soyad"].ToString();
				if (dr["VergiDairesi"]!=System.DBNull.Value) m_strVergiDairesi=dr["VergiDairesi"].ToString();
				if (dr["VergiNo"]!=System.DBNull.Value) m_strVergiNo=dr["VergiNo"].ToString();
				if (dr["TCKimlikNo"]!=System.DBNull.Value) m_strTCKimlikNo=dr["TCKimlikNo"].ToString();
				if (dr["Yetkili"]!=System.DBNull.Value) m_strYetkili=dr["Yetkili"].ToString();
				if (dr["Adres"]!=System.DBNull.Value) m_strAdres=dr["Adres"].ToString();
				if (dr["Ilce"]!=System.DBNull.Value) m_strIlce=dr["Ilce"].ToString();
				if (dr["Il"]!=System.DBNull.Value) m_strIl=dr["Il"].ToString();
				if (dr["PostaKodu"]!=System.DBNull.Value) m_strPostaKodu=dr["PostaKodu"].ToString();
				if (dr["UlkeKodu"]!=System.DBNull.Value) m_strUlkeKodu=dr["UlkeKodu"].ToString();
				if (dr["Telefon"]!=System.DBNull.Value) m_strTelefon=dr["Telefon"].ToString();
				if (dr["Faks"]!=System.DBNull.Value) m_strFaks=dr["Faks"].ToString();
				if (dr["GSM"]!=System.DBNull.Value) m_strGSM=dr["GSM"].ToString();
				if (dr["EPosta"]!=System.DBNull.Value) m_strEPosta=dr["EPosta"].ToString();
				if (dr["Bolge"]!=System.DBNull.Value) m_strBolge=dr["Bolge"].ToString();
				if (dr["KrediLimiti"]!=System.DBNull.Value) m_dblKrediLimiti=(double)dr["KrediLimiti"];
				if (dr["RiskLimiti"]!=System.DBNull.Value) m_dblRiskLimiti=(double)dr["RiskLimiti"];
				if (dr["VadeGun"]!=System.DBNull.Value) m_intVadeGun=(int)dr["VadeGun"];
				if (dr["OdemeGun"]!=System.DBNull.Value) m_objOdemeGun=(CariOdemeGun)dr["OdemeGun"];
				if (dr["OzelKod1"]!=System.DBNull.Value) m_strOzelKod1=dr["OzelKod1"].ToString();
				if (dr["OzelKod2"]!=System.DBNull.Value) m_strOzelKod2=dr["OzelKod2"].ToString();
				if (dr["OzelKod3"]!=System.DBNull.Value) m_strOzelKod3=dr["OzelKod3"].ToString();
				if (dr["OzelKod4"]!=System.DBNull.Value) m_strOzelKod4=dr["OzelKod4"].ToString();
				if (dr["OzelKod5"]!=System.DBNull.Value) m_strOzelKod5=dr["OzelKod5"].ToString();
				if (dr["KDVSekli"]!=System.DBNull.Value) m_objKDVSekli=(CariKDVSekli)dr["KDVSekli"];
				if (dr["MHKAlici"]!=System.DBNull.Value) m_strMHKAlici=dr["MHKAlici"].ToString();
				if (dr["MHKSatici"]!=System.DBNull.Value) m_strMHKSatici=dr["MHKSatici"].ToString();
				if (dr["CariAktif"]!=System.DBNull.Value) m_blnCariAktif=(bool)dr["CariAktif"];
				if (dr["CariRapor"]!=System.DBNull.Value) m_blnCariRapor=(bool)dr["CariRapor"];
				if (dr["EFatura"]!=System.DBNull.Value) m_intEFatura=(int)dr["EFatura"];
				if (dr["EFaturaAlias"]!=System.DBNull.Value) m_strEFaturaAlias=dr["EFaturaAlias"].ToString();
				if (dr["EFaturaOdeyenVKN"]!=System.DBNull.Value) m_strEFaturaOdeyenVKN=dr["EFaturaOdeyenVKN"].ToString();
				if (dr["EIrsaliye"]!=System.DBNull.Value) m_intEIrsaliye=(int)dr["EIrsaliye"];
				if (dr["EIrsaliyeAlias"]!=System.DBNull.Value) m_strEIrsaliyeAlias=dr["EIrsaliyeAlias"].ToString();
				if (dr["CevreselParametre"]!=System.DBNull.Value) m_strCevreselParametre=dr["CevreselParametre"].ToString();
				if (dr["Siparis"]!=System.DBNull.Value) m_blnSiparis=(bool)dr["Siparis"];
				if (dr["HizmetNo"]!=System.DBNull.Value) m_strHizmetNo=dr["HizmetNo"].ToString();
				if (dr["DisAktarimKod"]!=System.DBNull.Value) m_strDisAktarimKod=dr["DisAktarimKod"].ToString();
			}
			else
				strResult="Data.NotFound";
			// Closing the reader frees the connection for the next command, because a connection
			// without MARS allows only one open reader at a time.
			dr.Close();
			dr.Dispose();
			cmd.Dispose();
			return new ResultInfo(true,strResult,null);
        }
        /// <summary>
        /// Looks up the row by Kod. It inserts when none exists and otherwise updates the first
        /// match. Every column is overwritten from the fields, ID included; an ID of 0 takes the
        /// matched row's ID.
        /// </summary>
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
        	// Starts as Insert and becomes Update when a row with this Kod exists. The value is
        	// passed to the NesneKayit entry at the end.
        	NesneKayit.KayitIslemTipi objIslemTipi=NesneKayit.KayitIslemTipi.Insert;
        	// Names the failing step in the ResultInfo only when da.Update throws. On success, the
        	// NesneKayit result is returned instead.
        	string strResult="";
        	bool blnUpdate=false;
			SqlDataAdapter da=new SqlDataAdapter("select * from CariKart where Kod=@Kod",scn);
			da.SelectCommand.Parameters.AddWithValue("@Kod",m_strKod);
			// SqlCommandBuilder derives the INSERT and UPDATE statements from this select's
			// schema. Every command on a connection with an open transaction must carry that
			// transaction, which is why each command is given trn here and below.
			SqlCommandBuilder cb=new SqlCommandBuilder(da);
			da.SelectCommand.Transaction=trn;
			DataTable dt=new DataTable();
			DataRow dr;
			try
			{
				da.Fill(dt);
			}
			catch (SqlException ex)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
          		return new ResultInfo(false,"DB.SqlSelect",ex);
			}
			// With no match, a new row is built from the filled table's schema. It is added to the
			// table only after its columns are set.
			if (dt.Rows.Count<=0)
			{
				strResult="DB.SqlInsert";
				da.InsertCommand=cb.GetInsertCommand();
				da.InsertCommand.Transaction=trn;
				dr=dt.NewRow();
			}
			else
			{
				objIslemTipi=NesneKayit.KayitIslemTipi.Update;
				strResult="DB.SqlUpdate";
				blnUpdate=true;
				da.UpdateCommand=cb.GetUpdateCommand();
				da.UpdateCommand.Transaction=trn;
				// Only the first row with this Kod is changed, even when more than one matches.
				dr=dt.Rows[0];
				if (m_lngID==0) m_lngID=(long)dr["ID"];
			}
			// Every column is written, with enums as their int values. Fields never loaded or set
			// therefore reach the stored row with their Init defaults.
			dr["ID"]=m_lngID;
			dr["Kod"]=m_strKod;
			dr["Tip"]=(int)m_objTip;
			dr["KisaUnvan"]=m_strKisaUnvan;
			dr["ResmiUnvan"]=m_strResmiUnvan;
			dr["Isim"]=m_strIsim;
			dr["Soyad"]=m_strSoyad;
			dr["VergiDairesi"]=m_strVergiDairesi;
			dr["VergiNo"]=m_strVergiNo;
			dr["TCKimlikNo"]=m_strTCKimlikNo;
			dr["Yetkili"]=m_strYetkili;
			dr["Adres"]=m_strAdres;
			dr["Ilce"]=m_strIlce;
			dr["Il"]=m_strIl;
			dr["PostaKodu"]=m_strPostaKodu;
			dr["UlkeKodu"]=m_strUlkeKodu;
			dr["Telefon"]=m_strTelefon;
			dr["Faks"]=m_strFaks;
			dr["GSM"]=m_strGSM;
			dr["EPosta"]=m_strEPosta;
			dr["Bolge"]=m_strBolge;
			dr["KrediLimiti"]=m_dblKrediLimiti;
			dr["RiskLimiti"]=m_dblRiskLimiti;
			dr["VadeGun"]=m_intVadeGun;
			dr["OdemeGun"]=(int)m_objOdemeGun;
			dr["OzelKod1"]=m_strOzelKod1;
			dr["OzelKod2"]=m_strOzelKod2;
			dr["OzelKod3"]=m_strOzelKod3;
			dr["OzelKod4"]=m_strOzelKod4;
			dr["OzelKod5"]=m_strOzelKod5;
			dr["KDVSekli"]=(int)m_objKDVSekli;
			dr["MHKAlici"]=m_strMHKAlici;
			dr["MHKSatici"]=m_strMHKSatici;
			dr["CariAktif"]=m_blnCariAktif;
			dr["CariRapor"]=m_blnCariRapor;
			dr["EFatura"]=m_intEFatura;
			dr["EFaturaAlias"]=m_strEFaturaAlias;
			dr["EFaturaOdeyenVKN"]=m_strEFaturaOdeyenVKN;
			dr["EIrsaliye"]=m_intEIrsaliye;
			dr["EIrsaliyeAlias"]=m_strEIrsaliyeAlias;
			dr["CevreselParametre"]=m_strCevreselParametre;
			dr["Siparis"]=m_blnSiparis;
			dr["HizmetNo"]=m_strHizmetNo;
			dr["DisAktarimKod"]=m_strDisAktarimKod;
			// Adding the row marks it Added, so da.Update issues the INSERT. An existing row is
			// already in the table, and the assignments above mark it Modified, so da.Update
			// issues the UPDATE.
			if (!blnUpdate) dt.Rows.Add(dr);
			try
			{
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException ex)
			{
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
          		return new ResultInfo(false,strResult,ex);
			}
			dt.Dispose();
			cb.Dispose();
			da.Dispose();
			object result=null;
			// An ID still 0 means an insert with no known ID. @@IDENTITY, run on the same
			// connection and transaction, returns the last identity value created in this session.
			if (m_lngID==0)
			{
				SqlCommand cmd=new SqlCommand("select @@IDENTITY", scn,trn);
				try
				{
					result=cmd.ExecuteScalar();
				}
				catch (SqlException ex)
				{
					cmd.Dispose();
					return new ResultInfo(false,"0 ID",ex);
				}
			}
			if (result!=null && result!=System.DBNull.Value) m_lngID=Convert.ToInt64(result);
			// An ID still 0 at this point, for example when @@IDENTITY returned NULL, is reported
			// as failure with message '0 ID'.
			if (m_lngID==0)
				return new ResultInfo(false,"0 ID",null);
			// Any KDVSekli other than Muaf clears this record's NesneVergiIstisna rows. A failure
			// there returns before the NesneKayit entry is written, although the row write has
			// already run in the transaction.
			if (m_objKDVSekli!=CariKDVSekli.Muaf)
			{
				ResultInfo res=this.VergiIstisnaSil(scn,trn);
				if (res.Success==false)
					return res;
			}
			// Writes an entry with module 'Cari', the Tip name, the ID and the local time. Its
			// ResultInfo becomes the result of Save.
			return new NesneKayit("Cari",m_objTip.ToString(),m_lngID){KayitIslem=objIslemTipi,KayitZamani=DateTime.Now}.Save(scn,trn);
        }
        /// <summary>
        /// Runs a fixed sequence of EXISTS queries against tables that refer to this ID and returns
        /// at the first hit. The result is 1 when any reference exists, 0 when none does, and -1
        /// when any exception occurs. The object must carry its stored ID first, through Load, the
        /// ID constructor or Save.
        /// </summary>
        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
        	long lngTotal=0;
        	SqlCommand cmd=new SqlCommand();
        	cmd.CommandType=CommandType.Text;
        	cmd.Connection=scn;
        	cmd.Transaction=trn;
        	try
        	{
        		// Each query yields 1 or 0. lngTotal starts at 0 and the method returns as soon as
        		// it is positive, so its value never exceeds 1.
        		cmd.CommandText="if exists (select top 1 * from KasaBanka where RefCariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from StokDepo where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from AracKarti where TezgahID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from AracGuzergahDetay where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		// Only a CariDurum row with at least one nonzero total counts. A row whose four
        		// totals are all zero does not mark the record as used.
        		cmd.CommandText="if exists (select top 1 * from CariDurum where (ToplamBorc!=0 or ToplamAlacak!=0 or ToplamRiskBorc!=0 or ToplamRiskAlacak!=0) and CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		// Matches NesneBaglanti links from CariKart whose HedefTip starts with 'UstCari'
        		// and whose HedefID is this ID.
        		cmd.CommandText="if exists (select top 1 * from NesneBaglanti where Modul='Cari' and KaynakTip='CariKart' and HedefTip like 'UstCari%' and HedefID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from StokFiyat where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from PersonelHareket where PersonelID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from CekSenetHareket where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		// A second CekSenetHareket query covers KarsiCariID. CariHareket below tests both
        		// CariID and KarsiCariID in one query, and SevkiyatKayit is checked on CariID and
        		// SurucuID.
        		cmd.CommandText="if exists (select top 1 * from CekSenetHareket where KarsiCariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from IrsaliyeFatura where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from MagazaMerkez where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from MagazaSube where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from MagazaStok where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from CariEvrak where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from CariHareket where (CariID="+this.m_lngID.ToString()+" or KarsiCariID="+this.m_lngID.ToString()+")) select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from EvrakKalem where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from SevkiyatKayit where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from SevkiyatKayit where SurucuID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from HavuzIslem where CariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from HavuzCari where KarsiCariID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        		if (lngTotal>0) { cmd.Dispose(); return lngTotal;}

        		cmd.CommandText="if exists (select top 1 * from StokIslem where DepoID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal>0) { cmd.Dispose(); return lngTotal;}
        		// The last check has no early return. Its 0 or 1 falls through to the shared
        		// return after the try block.
        		cmd.CommandText="if exists (select top 1 * from IrsaliyeFaturaBilgi where NesneTip='Surucu' and NesneID="+this.m_lngID.ToString()+") select 1 else select 0;";
        		lngTotal+=Convert.ToInt64(cmd.ExecuteScalar());
        	}
        	catch (Exception)
        	{
				// Any exception, not only SqlException, ends the scan with -1, which callers must
				// tell apart from 0.
				cmd.Dispose();
        		return -1;
        	}
			cmd.Dispose();
			return lngTotal;
        }
        /// <summary>
        /// Deletes every CariKart row with this Kod, then this ID's NesneVergiIstisna rows, then
        /// writes a Delete entry in NesneKayit. The affected row count is not checked, so a Kod
        /// with no row still goes on to both later steps. InUse is not called here. The second step
        /// matches on m_lngID rather than Kod, so with ID 0 it targets rows with NesneID 0.
        /// </summary>
        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
			SqlCommand cmd = new SqlCommand("delete from CariKart where Kod=@Kod", scn,trn);
			cmd.Parameters.AddWithValue("@Kod",m_strKod);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlDelete",ex);
			}
			cmd.Dispose();
			ResultInfo res=this.VergiIstisnaSil(scn,trn);
			if (res.Success==false)
				return res;
			return new NesneKayit("Cari",m_objTip.ToString(),m_lngID){KayitIslem=NesneKayit.KayitIslemTipi.Delete,KayitZamani=DateTime.Now}.Save(scn,trn);
		}
        /// <summary>
        /// Removes all NesneVergiIstisna rows with NesneTip 'CariKart' for the current ID, inside
        /// the caller's transaction. Deleting zero rows counts as success with an empty message. A
        /// SqlException becomes success false with message 'NesneVergiIstisna', which Save and
        /// Delete return as is.
        /// </summary>
        public ResultInfo VergiIstisnaSil(SqlConnection scn, SqlTransaction trn)
        {
        	ResultInfo res=new ResultInfo(true,"",null);
			SqlCommand cmd = new SqlCommand("delete from NesneVergiIstisna where NesneTip='CariKart' and NesneID="+m_lngID.ToString(), scn,trn);
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				res=new ResultInfo(false,"NesneVergiIstisna",ex);
			}
			cmd.Dispose();
			return res;
        }
	}
}
