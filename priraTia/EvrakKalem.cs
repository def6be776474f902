/*
 * Holds one line of a document, keyed by EvrakTip, EvrakTarih, EvrakSeriNo, CariID and SatirNo,
 * which only the second constructor sets. Setting DFiyat, IskontoYuzde or DIskontoTutar runs
 * TutarHesapla, which derives discount, base, VAT, withholding and totals from the quantity, Kur,
 * VAT and withholding fields already held. Every other setter only stores its value, so those
 * inputs must be set first. The D-prefixed amounts are worked out first, and each plain amount is
 * its D-prefixed value times Kur. Save writes every field to the EvrakKalem row with the same five
 * key values, inserting it when none exists and updating it otherwise.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class EvrakKalem
	{
		#region Properties

		/// <summary>
		/// With m_dtmEvrakTarih, m_strEvrakSeriNo, m_lngCariID and m_intSatirNo, this forms the key
		/// Save looks the row up by; none of the five has a setter.
		/// </summary>
		private string m_strEvrakTip;
		private DateTime m_dtmEvrakTarih;
		private string m_strEvrakSeriNo;
		private int m_intSatirNo;
		private int m_intSatirTip;
		private long m_lngDepoID;
		private long m_lngKarsiDepoID;
		private long m_lngStokID;
		private bool m_blnBayatStok;
		private string m_strStokKod;
		private string m_strStokIsim;
		private string m_strGC;
		private string m_strAciklama;
		private double m_dblMiktar1;
		private string m_strBirim1;
		private double m_dblMiktar2;
		private string m_strBirim2;
		/// <summary>
		/// When true, TutarHesapla multiplies the price by Miktar2 instead of Miktar1.
		/// </summary>
		private bool m_blnHesapBirim2;
		private string m_strParaBirimi;
		/// <summary>
		/// The rate from the D-prefixed amounts to the plain ones; left at 0, every plain amount
		/// TutarHesapla works out is 0.
		/// </summary>
		private double m_dblKur;
		private double m_dblFiyat;
		private double m_dblDFiyat;
		private double m_dblNetTutar;
		private double m_dblDNetTutar;
		private double m_dblIskontoYuzde;
		private double m_dblIskontoTutar;
		private double m_dblDIskontoTutar;
		private double m_dblMatrahTutar;
		private double m_dblDMatrahTutar;
		private double m_dblKDVYuzde;
		/// <summary>
		/// When true, DFiyat includes KDVYuzde percent VAT, which TutarHesapla takes back out
		/// before working out the discount and the base.
		/// </summary>
		private bool m_blnKDVDahil;
		private double m_dblKDVTutar;
		private double m_dblDKDVTutar;
		private int m_intTevkifatKod;
		private int m_intTevkifatPay;
		/// <summary>
		/// Withholding is the TevkifatPay/TevkifatPayda share of the VAT, and it is worked out only
		/// when both are above 0.
		/// </summary>
		private int m_intTevkifatPayda;
		private string m_strTevkifatAciklama;
		private double m_dblTevkifatTutar;
		private double m_dblDTevkifatTutar;
		private double m_dblTutar;
		private double m_dblDTutar;
		private long m_lngIrsaliyeID;
		private long m_lngFaturaID;
		private long m_lngTSEGID;
		private string m_strKaynakTip;
		private long m_lngKaynakID;
		private long m_lngStokHareketID;
		private long m_lngCariID;
		private string m_strMarka;
		private string m_strKod1;
		private string m_strKod2;
		private string m_strKod3;
		private string m_strKod4;
		private DateTime m_dtmVadeTarihi;
		private DateTime m_dtmTeslimZamani;
		private int m_intTeslimSevkNo;
		private long m_lngIslemID;
		private int m_intIslemKNo;
		private string m_strStokKriter1;
		private string m_strStokKriter2;
		private string m_strStokKriter3;
		private string m_strStokKriter4;
		private string m_strStokKriter5;
		private string m_strStokKriter6;
		private string m_strStokKriter7;
		private string m_strStokKriter8;
		private string m_strStokKriter9;
		private string m_strStokKriter10;

		public string EvrakTip { get { return m_strEvrakTip; } }
		public DateTime EvrakTarih { get { return m_dtmEvrakTarih; } }
		public string EvrakSeriNo { get { return m_strEvrakSeriNo; } }
		public int SatirNo { get { return m_intSatirNo; } }
		public int SatirTip { get { return m_intSatirTip; } set { this.m_intSatirTip = value; } }
		public long DepoID { get { return m_lngDepoID; } set { this.m_lngDepoID = value; } }
		public long KarsiDepoID { get { return m_lngKarsiDepoID; } set { this.m_lngKarsiDepoID = value; } }
		public long StokID { get { return m_lngStokID; } set { this.m_lngStokID = value; } }
		public bool BayatStok { get { return m_blnBayatStok; } set { this.m_blnBayatStok = value; } }
		public string StokKod { get { return m_strStokKod; } set { this.m_strStokKod = value; } }
		public string StokIsim { get { return m_strStokIsim; } set { this.m_strStokIsim = value; } }
		public string GC { get { return m_strGC; } set { this.m_strGC = value; } }
		public string Aciklama { get { return m_strAciklama; } set { this.m_strAciklama = value; } }
		/// <summary>
		/// Like every plain setter, this one does not recompute the amounts; set quantities, Kur,
		/// VAT and withholding before DFiyat or the discount.
		/// </summary>
		public double Miktar1 { get { return m_dblMiktar1; } set { this.m_dblMiktar1 = value; } }
		public string Birim1 { get { return m_strBirim1; } set { this.m_strBirim1 = value; } }
		public double Miktar2 { get { return m_dblMiktar2; } set { this.m_dblMiktar2 = value; } }
		public string Birim2 { get { return m_strBirim2; } set { this.m_strBirim2 = value; } }
		public bool HesapBirim2 { get { return m_blnHesapBirim2; } set { this.m_blnHesapBirim2 = value; } }
		public string ParaBirimi { get { return m_strParaBirimi; } set { this.m_strParaBirimi = value; } }
		public double Kur { get { return m_dblKur; } set { this.m_dblKur = value; } }
		public double Fiyat { get { return m_dblFiyat; } set { this.m_dblFiyat = value; } }
		/// <summary>
		/// Rounds to 5 decimals and clears the percentage, so TutarHesapla keeps the current
		/// DIskontoTutar and derives the percentage from it.
		/// </summary>
		public double DFiyat { get { return m_dblDFiyat; } set { this.m_dblDFiyat = Araclar.SayiYuvarla(value, 5); this.m_dblIskontoYuzde = 0; TutarHesapla(); } }
		public double NetTutar { get { return m_dblNetTutar; } set { this.m_dblNetTutar = value; } }
		public double DNetTutar { get { return m_dblDNetTutar; } set { this.m_dblDNetTutar = value; } }
		/// <summary>
		/// Clears the discount amount so TutarHesapla derives it from the percentage; setting 0
		/// leaves the line with no discount.
		/// </summary>
		public double IskontoYuzde { get { return m_dblIskontoYuzde; } set { this.m_dblIskontoYuzde = value; this.m_dblDIskontoTutar = 0; TutarHesapla(); } }
		public double IskontoTutar { get { return m_dblIskontoTutar; } set { this.m_dblIskontoTutar = value; } }
		/// <summary>
		/// Rounds to 2 decimals and clears the percentage, so the amount stands and the percentage
		/// follows: with a gross of 200 and 20 here, IskontoYuzde becomes 10.
		/// </summary>
		public double DIskontoTutar { get { return m_dblDIskontoTutar; } set { this.m_dblDIskontoTutar = Araclar.SayiYuvarla(value, 2); this.m_dblIskontoYuzde = 0; TutarHesapla(); } }
		public double MatrahTutar { get { return m_dblMatrahTutar; } set { this.m_dblMatrahTutar = value; } }
		public double DMatrahTutar { get { return m_dblDMatrahTutar; } set { this.m_dblDMatrahTutar = value; } }
		public double KDVYuzde { get { return m_dblKDVYuzde; } set { this.m_dblKDVYuzde = value; } }
		public bool KDVDahil { get { return m_blnKDVDahil; } set { this.m_blnKDVDahil = value; } }
		public double KDVTutar { get { return m_dblKDVTutar; } set { this.m_dblKDVTutar = value; } }
		public double DKDVTutar { get { return m_dblDKDVTutar; } set { this.m_dblDKDVTutar = value; } }
		public int TevkifatKod { get { return m_intTevkifatKod; } set { this.m_intTevkifatKod = value; } }
		public int TevkifatPay { get { return m_intTevkifatPay; } set { this.m_intTevkifatPay = value; } }
		public int TevkifatPayda { get { return m_intTevkifatPayda; } set { this.m_intTevkifatPayda = value; } }
		public string TevkifatAciklama { get { return m_strTevkifatAciklama; } set { this.m_strTevkifatAciklama = value; } }
		public double TevkifatTutar { get { return m_dblTevkifatTutar; } set { this.m_dblTevkifatTutar = value; } }
		public double DTevkifatTutar { get { return m_dblDTevkifatTutar; } set { this.m_dblDTevkifatTutar = value; } }
		public double Tutar { get { return m_dblTutar; } set { this.m_dblTutar = value; } }
		public double DTutar { get { return m_dblDTutar; } set { this.m_dblDTutar = value; } }
		public long IrsaliyeID { get { return m_lngIrsaliyeID; } set { this.m_lngIrsaliyeID = value; } }
		public long FaturaID { get { return m_lngFaturaID; } set { this.m_lngFaturaID = value; } }
		public long TSEGID { get { return m_lngTSEGID; } set { this.m_lngTSEGID = value; } }
		public string KaynakTip { get { return m_strKaynakTip; } set { this.m_strKaynakTip = value; } }
		public long KaynakID { get { return m_lngKaynakID; } set { this.m_lngKaynakID = value; } }
		public long StokHareketID { get { return m_lngStokHareketID; } set { this.m_lngStokHareketID = value; } }
		public long CariID { get { return m_lngCariID; } }
		public string Marka { get { return m_strMarka; } set { this.m_strMarka = value; } }
		public string Kod1 { get { return m_strKod1; } set { this.m_strKod1 = value; } }
		public string Kod2 { get { return m_strKod2; } set { this.m_strKod2 = value; } }
		public string Kod3 { get { return m_strKod3; } set { this.m_strKod3 = value; } }
		public string Kod4 { get { return m_strKod4; } set { this.m_strKod4 = value; } }
		public DateTime VadeTarihi { get { return m_dtmVadeTarihi; } set { this.m_dtmVadeTarihi = value; } }
		public DateTime TeslimZamani { get { return m_dtmTeslimZamani; } set { this.m_dtmTeslimZamani = value; } }
		public int TeslimSevkNo { get { return m_intTeslimSevkNo; } set { this.m_intTeslimSevkNo = value; } }
		public long IslemID { get { return m_lngIslemID; } set { this.m_lngIslemID = value; } }
		public int IslemKNo { get { return m_intIslemKNo; } set { this.m_intIslemKNo = value; } }
		public string StokKriter1 { get { return m_strStokKriter1; } set { this.m_strStokKriter1 = value; } }
		public string StokKriter2 { get { return m_strStokKriter2; } set { this.m_strStokKriter2 = value; } }
		public string StokKriter3 { get { return m_strStokKriter3; } set { this.m_strStokKriter3 = value; } }
		public string StokKriter4 { get { return m_strStokKriter4; } set { this.m_strStokKriter4 = value; } }
		public string StokKriter5 { get { return m_strStokKriter5; } set { this.m_strStokKriter5 = value; } }
		public string StokKriter6 { get { return m_strStokKriter6; } set { this.m_strStokKriter6 = value; } }
		public string StokKriter7 { get { return m_strStokKriter7; } set { this.m_strStokKriter7 = value; } }
		public string StokKriter8 { get { return m_strStokKriter8; } set { this.m_strStokKriter8 = value; } }
		public string StokKriter9 { get { return m_strStokKriter9; } set { this.m_strStokKriter9 = value; } }
		public string StokKriter10 { get { return m_strStokKriter10; } set { this.m_strStokKriter10 = value; } }

		private void Init()
		{
			this.m_strEvrakTip="";
			// Until set, EvrakTarih (first constructor only), VadeTarihi and TeslimZamani hold the
			// time the object was made, fractional seconds included.
			this.m_dtmEvrakTarih=DateTime.Now;
			this.m_strEvrakSeriNo="";
			this.m_intSatirNo=0;
			this.m_intSatirTip=0;
			this.m_lngDepoID=0;
			this.m_lngKarsiDepoID=0;
			this.m_lngStokID=0;
			this.m_blnBayatStok=false;
			this.m_strStokKod="";
			this.m_strStokIsim="";
			this.m_strGC="";
			this.m_strAciklama="";
			this.m_dblMiktar1=0;
			this.m_strBirim1="";
			this.m_dblMiktar2=0;
			this.m_strBirim2="";
			this.m_blnHesapBirim2=false;
			this.m_strParaBirimi="";
			this.m_dblKur=0;
			this.m_dblFiyat=0;
			this.m_dblDFiyat=0;
			this.m_dblNetTutar=0;
			this.m_dblDNetTutar=0;
			this.m_dblIskontoYuzde=0;
			this.m_dblIskontoTutar=0;
			this.m_dblDIskontoTutar=0;
			this.m_dblMatrahTutar=0;
			this.m_dblDMatrahTutar=0;
			this.m_dblKDVYuzde=0;
			this.m_blnKDVDahil=false;
			this.m_dblKDVTutar=0;
			this.m_dblDKDVTutar=0;
			this.m_intTevkifatKod=0;
			this.m_intTevkifatPay=0;
			this.m_intTevkifatPayda=0;
			this.m_strTevkifatAciklama="";
			this.m_dblTevkifatTutar=0;
			this.m_dblDTevkifatTutar=0;
			this.m_dblTutar=0;
			this.m_dblDTutar=0;
			this.m_lngIrsaliyeID=0;
			this.m_lngFaturaID=0;
			this.m_lngTSEGID=0;
			this.m_strKaynakTip="";
			this.m_lngKaynakID=0;
			this.m_lngStokHareketID=0;
			this.m_lngCariID=0;
			this.m_strMarka="";
			this.m_strKod1="";
			this.m_strKod2="";
			this.m_strKod3="";
			this.m_strKod4="";
			this.m_dtmVadeTarihi=DateTime.Now;
			this.m_dtmTeslimZamani=DateTime.Now;
			this.m_intTeslimSevkNo=0;
			this.m_lngIslemID=0;
			this.m_intIslemKNo=0;
			this.m_strStokKriter1="";
			this.m_strStokKriter2="";
			this.m_strStokKriter3="";
			this.m_strStokKriter4="";
			this.m_strStokKriter5="";
			this.m_strStokKriter6="";
			this.m_strStokKriter7="";
			this.m_strStokKriter8="";
			this.m_strStokKriter9="";
			this.m_strStokKriter10="";
		}//end of Init()

		/// <summary>
		/// The discount and the amounts of the line from its quantity, price, discount and VAT, worked out and
		/// rounded as StokHareket does (prices to 5 decimals, amounts to 2); a new price or discount sets them.
		/// </summary>
		private void TutarHesapla()
		{
			// The example traced below uses Miktar1 10, DFiyat 11.8, KDVYuzde 18, KDVDahil true,
			// Kur 1, IskontoYuzde 10 and no withholding.
			double dblMiktar = m_blnHesapBirim2 ? m_dblMiktar2 : m_dblMiktar1;
			double dblBrutTutar = m_dblDFiyat * dblMiktar;
			// A VAT-inclusive gross is brought back to its base first, so 118 / 1.18 gives about
			// 100 and the discount is taken before VAT.
			if (m_blnKDVDahil) dblBrutTutar = dblBrutTutar / (1 + (m_dblKDVYuzde / 100));
			// A percentage sets the amount (100 × 10 / 100 = 10); without one, the amount sets the
			// percentage, and a zero gross leaves the percentage as it is rather than dividing by
			// zero.
			if (m_dblIskontoYuzde > 0) m_dblDIskontoTutar = dblBrutTutar * m_dblIskontoYuzde / 100;
			else if (dblBrutTutar != 0) m_dblIskontoYuzde = m_dblDIskontoTutar / dblBrutTutar * 100;
			// Converted from the unrounded discount, before the next line rounds it.
			m_dblIskontoTutar = Araclar.SayiYuvarla(m_dblDIskontoTutar * m_dblKur, 2);
			m_dblDIskontoTutar = Araclar.SayiYuvarla(m_dblDIskontoTutar, 2);

			// The unit price without VAT, rounded to 5 decimals before it is multiplied: 11.8 /
			// 1.18 gives 10, so the base is 10 × 10 − 10 = 90.
			double dblFiyat = m_blnKDVDahil ? m_dblDFiyat / (1 + (m_dblKDVYuzde / 100)) : m_dblDFiyat;
			m_dblDMatrahTutar = Araclar.SayiYuvarla(dblMiktar * Araclar.SayiYuvarla(dblFiyat, 5) - m_dblDIskontoTutar, 5);
			// VAT on the base, kept at 5 decimals: 90 × 18 / 100 = 16.2.
			m_dblDKDVTutar = Araclar.SayiYuvarla(m_dblDMatrahTutar * m_dblKDVYuzde / 100, 5);
			m_dblDTevkifatTutar = 0;
			if (m_intTevkifatPay > 0 && m_intTevkifatPayda > 0)
			{
				// The cast keeps the share out of integer division, where 5/10 would be 0; with
				// 5/10 the withholding is 8.1 and the VAT left on the line is 8.1.
				m_dblDTevkifatTutar = Araclar.SayiYuvarla(m_dblDKDVTutar * ((double)m_intTevkifatPay / m_intTevkifatPayda), 5);
				m_dblDKDVTutar -= m_dblDTevkifatTutar;
			}
			// The total comes from the 5-decimal base and VAT: 90 + 16.2 = 106.2, or 98.1 with the
			// 5/10 withholding.
			m_dblDTutar = Araclar.SayiYuvarla(m_dblDMatrahTutar + m_dblDKDVTutar, 2);
			// VAT and withholding are rounded to 2 decimals only after the total has been formed
			// from their 5-decimal values.
			m_dblDKDVTutar = Araclar.SayiYuvarla(m_dblDKDVTutar, 2);
			m_dblDTevkifatTutar = Araclar.SayiYuvarla(m_dblDTevkifatTutar, 2);
			// The base is taken back from the rounded total and VAT so that the two add up to the
			// total exactly: base 33.33333 and VAT 6.66667 give total 40, VAT 6.67 and base 33.33.
			m_dblDMatrahTutar = m_dblDTutar - m_dblDKDVTutar;
			// Built from DFiyat as entered, VAT-inclusive or not, rather than from the base price
			// above.
			m_dblFiyat = Araclar.SayiYuvarla(m_dblDFiyat * m_dblKur, 5);
			// Each plain amount is its rounded D-prefixed amount times Kur, rounded to 2 decimals
			// on its own.
			m_dblMatrahTutar = Araclar.SayiYuvarla(m_dblDMatrahTutar * m_dblKur, 2);
			m_dblKDVTutar = Araclar.SayiYuvarla(m_dblDKDVTutar * m_dblKur, 2);
			m_dblTevkifatTutar = Araclar.SayiYuvarla(m_dblDTevkifatTutar * m_dblKur, 2);
			// Base plus discount gives the amount before discount without VAT: 90 + 10 = 100 in
			// the example.
			m_dblNetTutar = Araclar.SayiYuvarla(m_dblMatrahTutar + m_dblIskontoTutar, 2);
			m_dblDNetTutar = Araclar.SayiYuvarla(m_dblDMatrahTutar + m_dblDIskontoTutar, 2);
			// The plain total is the rounded total times Kur: 106.2 with Kur 1.
			m_dblTutar = Araclar.SayiYuvarla(m_dblDTutar * m_dblKur, 2);
		}//end of TutarHesapla()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakKalem()
		{
			Init();
		}//end of EvrakKalem()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakKalem(string EvrakTip,DateTime EvrakTarih,string EvrakSeriNo,long CariID,int SatirNo)
		{
			Init();

			//Copy inputs
			this.m_strEvrakTip=EvrakTip;
			// The key values are stored as given; since none of them has a setter, a different key
			// needs a new object.
			this.m_dtmEvrakTarih=EvrakTarih;
			this.m_strEvrakSeriNo=EvrakSeriNo;
			this.m_lngCariID=CariID;
			this.m_intSatirNo=SatirNo;
		}//end of EvrakKalem()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Save all info to database
		/// </summary>
		public ResultInfo Save(SqlConnection scn,SqlTransaction trn)
		{
			String strResult="";
			bool blnUpdate=false;

			// The five key columns pick the row, and the date matches only when the stored value
			// equals m_dtmEvrakTarih exactly.
			SqlDataAdapter da=new SqlDataAdapter("select * from EvrakKalem where " + "EvrakTip=@EvrakTip and EvrakTarih=@EvrakTarih and EvrakSeriNo=@EvrakSeriNo and CariID=@CariID and SatirNo=@SatirNo",scn);
			da.SelectCommand.Parameters.AddRange(new SqlParameter[] {new SqlParameter("@EvrakTip",m_strEvrakTip),new SqlParameter("@EvrakTarih",m_dtmEvrakTarih),new SqlParameter("@EvrakSeriNo",m_strEvrakSeriNo),new SqlParameter("@CariID",m_lngCariID),new SqlParameter("@SatirNo",m_intSatirNo)});
			// The builder makes the insert and update commands from this select; for the update,
			// the table must expose a primary key or unique column.
			SqlCommandBuilder cmdb=new SqlCommandBuilder(da);
			// A command run on a connection with a pending transaction must be enlisted in it, so
			// each command here is given trn.
			da.SelectCommand.Transaction = trn;
			DataTable dt=new DataTable();

			try
			{
				// Fill brings in the column names and types along with the rows, so the
				// assignments below can address columns by name.
				da.Fill(dt);
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				// On a select failure nothing is written, and the exception is returned with the
				// result.
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}

			DataRow dr;
			// No matching row means a new line, which is inserted; otherwise the first matching
			// row is overwritten.
			if( dt.Rows.Count<=0 )
			{
				strResult="DB.SqlInsert";

				da.InsertCommand=cmdb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr=dt.NewRow();
			}
			else
			{
				strResult="DB.SqlUpdate";
				blnUpdate=true;

				da.UpdateCommand=cmdb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr=dt.Rows[0];
			}

			// Every column, key columns included, is written from the fields, so an update
			// replaces the whole row with what this object holds.
			dr["EvrakTip"]=m_strEvrakTip;
			dr["EvrakTarih"]=m_dtmEvrakTarih;
			dr["EvrakSeriNo"]=m_strEvrakSeriNo;
			dr["SatirNo"]=m_intSatirNo;
			dr["SatirTip"]=m_intSatirTip;
			dr["DepoID"]=m_lngDepoID;
			dr["KarsiDepoID"]=m_lngKarsiDepoID;
			dr["StokID"]=m_lngStokID;
			dr["BayatStok"]=m_blnBayatStok;
			dr["StokKod"]=m_strStokKod;
			dr["StokIsim"]=m_strStokIsim;
			dr["GC"]=m_strGC;
			dr["Aciklama"]=m_strAciklama;
			dr["Miktar1"]=m_dblMiktar1;
			dr["Birim1"]=m_strBirim1;
			dr["Miktar2"]=m_dblMiktar2;
			dr["Birim2"]=m_strBirim2;
			dr["HesapBirim2"]=m_blnHesapBirim2;
			dr["ParaBirimi"]=m_strParaBirimi;
			dr["Kur"]=m_dblKur;
			dr["Fiyat"]=m_dblFiyat;
			dr["DFiyat"]=m_dblDFiyat;
			dr["NetTutar"]=m_dblNetTutar;
			dr["DNetTutar"]=m_dblDNetTutar;
			dr["IskontoYuzde"]=m_dblIskontoYuzde;
			dr["IskontoTutar"]=m_dblIskontoTutar;
			dr["DIskontoTutar"]=m_dblDIskontoTutar;
			dr["MatrahTutar"]=m_dblMatrahTutar;
			dr["DMatrahTutar"]=m_dblDMatrahTutar;
			dr["KDVYuzde"]=m_dblKDVYuzde;
			dr["KDVDahil"]=m_blnKDVDahil;
			dr["KDVTutar"]=m_dblKDVTutar;
			dr["DKDVTutar"]=m_dblDKDVTutar;
			dr["TevkifatKod"]=m_intTevkifatKod;
			dr["TevkifatPay"]=m_intTevkifatPay;
			dr["TevkifatPayda"]=m_intTevkifatPayda;
			dr["TevkifatAciklama"]=m_strTevkifatAciklama;
			dr["TevkifatTutar"]=m_dblTevkifatTutar;
			dr["DTevkifatTutar"]=m_dblDTevkifatTutar;
			dr["Tutar"]=m_dblTutar;
			dr["DTutar"]=m_dblDTutar;
			dr["IrsaliyeID"]=m_lngIrsaliyeID;
			dr["FaturaID"]=m_lngFaturaID;
			dr["TSEGID"]=m_lngTSEGID;
			dr["KaynakTip"]=m_strKaynakTip;
			dr["KaynakID"]=m_lngKaynakID;
			dr["StokHareketID"]=m_lngStokHareketID;
			dr["CariID"]=m_lngCariID;
			dr["Marka"]=m_strMarka;
			dr["Kod1"]=m_strKod1;
			dr["Kod2"]=m_strKod2;
			dr["Kod3"]=m_strKod3;
			dr["Kod4"]=m_strKod4;
			dr["VadeTarihi"]=m_dtmVadeTarihi;
			dr["TeslimZamani"]=m_dtmTeslimZamani;
			dr["TeslimSevkNo"]=m_intTeslimSevkNo;
			dr["IslemID"]=m_lngIslemID;
			dr["IslemKNo"]=m_intIslemKNo;
			dr["StokKriter1"]=m_strStokKriter1;
			dr["StokKriter2"]=m_strStokKriter2;
			dr["StokKriter3"]=m_strStokKriter3;
			dr["StokKriter4"]=m_strStokKriter4;
			dr["StokKriter5"]=m_strStokKriter5;
			dr["StokKriter6"]=m_strStokKriter6;
			dr["StokKriter7"]=m_strStokKriter7;
			dr["StokKriter8"]=m_strStokKriter8;
			dr["StokKriter9"]=m_strStokKriter9;
			dr["StokKriter10"]=m_strStokKriter10;

			// Only a new row is added to the table; an edited existing row is already there and
			// goes out as an update.
			if(!blnUpdate) dt.Rows.Add(dr);

			try
			{
				// Sends the single insert or update inside trn, and AcceptChanges then marks the
				// table as saved.
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				// The message names the step that failed, DB.SqlInsert or DB.SqlUpdate.
				return new ResultInfo(false,strResult,oErr);
			}

			dt.Dispose();
			cmdb.Dispose();
			da.Dispose();

			// Success carries the same name, which tells the caller whether a row was added or
			// changed.
			return new ResultInfo(true,strResult);
		}//end of Save()

		#endregion //Public Methods
	}//end of class EvrakKalem
}//end of namespace priraTia
