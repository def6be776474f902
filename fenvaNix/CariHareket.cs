/*
 * Loads, saves and deletes one row of the CariHareket table and keeps account balance records in
 * step by posting amounts through CariEkstra.DurumKaydet. Load fills the public fields and a
 * private snapshot of the posted state. Save and Delete first post the snapshot's negatives, and
 * Save then posts the new amounts, so each edit moves balances by the difference. An entry with a
 * counter account gets a mirror row tagged KaynakTip "KarsiHareket", whose KaynakID is the main
 * row's ID; Save rebuilds it on each call through a recursive call on the same instance. All
 * database work runs on the caller's connection and transaction, and most failures come back as
 * ResultInfo values.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{
	public class CariHareket
	{
		/// <summary>
		/// The numeric values are what Save writes to the IslemTipi column and what Load casts
		/// back. Save also builds the NesneIslem code from them, so Tahsilat gives "CH.210".
		/// Renumbering a member would misread rows already stored.
		/// </summary>
		public enum CariIslemTipi
		{
			Devir=110,
			BakiyeDuzeltme=120,
			Tahsilat=210,
            Odeme=220,
            Virman=230,
			Sevkiyat=410,
			SevkiyatIade=420,
            SevkiyatBayat = 430,
            GHK = 500,
			Alis=610,
			Satis=620,
			AlisIade=630,
			SatisIade=640,
			CekSenet=700,
			Vadelendirme=810,
			VadeFarki=820,
            Diger=900
		}

		/// <summary>
		/// Stored as its number in the OdemeTipi column; AcikHesap, value 0, is the default that
		/// Init sets.
		/// </summary>
		public enum CariOdemeTipi
		{
			AcikHesap=0,
			Nakit=110,
			KrediKarti=120,
			Havale=130,
			EFT=140,
			Cek=210,
			Senet=310,
			YemekKuponu=410,
			YemekCeki=420,
            YemekKarti=430
		}

		/// <summary>
		/// These eight fields are a snapshot of the entry as last loaded: account, counter account,
		/// their parent accounts, debit or credit amount, currency and date. Save and Delete post
		/// their negatives to undo the entry's earlier effect on balances before the new state is
		/// posted, so they must keep the loaded values while the public properties are edited. A
		/// successful Save refills them from the saved row, and a successful Delete clears the amounts.
		/// </summary>
		private double m_dblBorc;
		private double m_dblAlacak;
		private long m_lngCID;
		private long m_lngKCID;
		private long m_lngUCID;
		private long m_lngKUCID;
		private string m_strPBirim;
		private DateTime m_dtmTrh;
		/// <summary>
		/// When true, the KilitKIOSK and KilitIslem parameter checks in Save's update path and in
		/// Delete are skipped, but the date lock check still runs. Init sets it false.
		/// </summary>
		private bool m_blnKilitAtla;
		
		/// <summary>
		/// The current, editable values that Save writes. The snapshot above holds what was last
		/// posted.
		/// </summary>
		private long m_lngID;
		private DateTime m_dtmTarih;
		private CariIslemTipi m_objIslemTipi;
		private long m_lngCariID;
		private string m_strBA;
		private string m_strParaBirimi;
		private double m_dblKur;
		private double m_dblTutar;
		private double m_dblDTutar;
		private CariOdemeTipi m_objOdemeTipi;
		private string m_strOdemeBilgi;
		private long m_lngCekSenetID;
		private long m_lngCSHareketID;
		private int m_intCSIslemTipi;
		private DateTime m_dtmVadeTarihi;
		private DateTime m_dtmMakbuzTarih;
		private string m_strMakbuzSNo;
		private long m_lngIrsaliyeID;
		private long m_lngFaturaID;
		private long m_lngTSEGID;
		private string m_strKaynakTip;
		private long m_lngKaynakID;
		private string m_strAciklama;
		private long m_lngKarsiCariID;
		private string m_strKod1;
		private string m_strKod2;
		private string m_strKod3;
		private string m_strKod4;
		private long m_lngMasrafMerkeziID;
		private long m_lngMasrafID;
		private int m_intMasrafGun;
		private long m_lngKIOSKID;
        private long m_lngPOSID;
        private long m_lngUstCariID;
        private long m_lngKarsiUstCariID;
        private long m_lngGuzergahID;
        private long m_lngIslemID;
        private int m_intIslemKNo;


		public long ID
		{
			get{return m_lngID;}
		}
		public DateTime Tarih
		{
			get{return m_dtmTarih;}
			set{m_dtmTarih=value;}
		}
		public CariIslemTipi IslemTipi
		{
			get{return m_objIslemTipi;}
			set{m_objIslemTipi=value;}
		}
		public long CariID
		{
			get{return m_lngCariID;}
			set{m_lngCariID=value;}
		}
		/// <summary>
		/// Save accepts only "Borc" or "Alacak". Any other value makes it reject the entry, or
		/// delete it if it already has an ID.
		/// </summary>
		public string BA
		{
			get{return m_strBA;}
			set{m_strBA=value;}
		}
		/// <summary>
		/// Setting "TL" forces Kur to 1 and Tutar to DTutar, while any other currency leaves both
		/// unchanged. Set ParaBirimi before Kur, since setting "TL" afterwards resets a Kur already
		/// given.
		/// </summary>
		public string ParaBirimi
		{
			get{return m_strParaBirimi;}
			set
			{
				m_strParaBirimi=value;
				if(m_strParaBirimi=="TL")
				{
					m_dblKur=1;
					m_dblTutar=m_dblDTutar;
				}
			}
		}
		/// <summary>
		/// Recomputes Tutar as DTutar times Kur: with DTutar 100 and Kur 30.5, Tutar becomes 3050.
		/// Save rejects a Kur of zero or below.
		/// </summary>
		public double Kur
		{
			get{return m_dblKur;}
			set
			{
				m_dblKur=value;
				m_dblTutar=m_dblDTutar*m_dblKur;
			}
		}
		/// <summary>
		/// No setter: the DTutar and Kur setters keep it current, and Load reads it straight from
		/// the row without recomputing.
		/// </summary>
		public double Tutar
		{
			get{return m_dblTutar;}
		}
		/// <summary>
		/// The amount in ParaBirimi. This, not Tutar, is what Save and Delete post to balances, in
		/// that currency. The setter recomputes Tutar with the current Kur.
		/// </summary>
		public double DTutar
		{
			get{return m_dblDTutar;}
			set
			{
				m_dblDTutar=value;
				m_dblTutar=m_dblDTutar*m_dblKur;
			}
		}
		public CariOdemeTipi OdemeTipi
		{
			get{return m_objOdemeTipi;}
			set{m_objOdemeTipi=value;}
		}
		public string OdemeBilgi
		{
			get{return m_strOdemeBilgi;}
			set{m_strOdemeBilgi=value;}
		}
		public long CekSenetID
		{
			get{return m_lngCekSenetID;}
			set{m_lngCekSenetID=value;}
		}
		public long CSHareketID
		{
			get{return m_lngCSHareketID;}
			set{m_lngCSHareketID=value;}
		}
		public int CSIslemTipi
		{
			get{return m_intCSIslemTipi;}
			set{m_intCSIslemTipi=value;}
		}
		public DateTime VadeTarihi
		{
			get{return m_dtmVadeTarihi;}
			set{m_dtmVadeTarihi=value;}
		}
		public DateTime MakbuzTarih
		{
			get{return m_dtmMakbuzTarih;}
			set{m_dtmMakbuzTarih=value;}
		}
		public string MakbuzSNo
		{
			get{return m_strMakbuzSNo;}
			set{m_strMakbuzSNo=value;}
		}
		public long IrsaliyeID
		{
			get{return m_lngIrsaliyeID;}
			set{m_lngIrsaliyeID=value;}
		}
		public long FaturaID
		{
			get{return m_lngFaturaID;}
			set{m_lngFaturaID=value;}
		}
		public long TSEGID
		{
			get{return m_lngTSEGID;}
			set{m_lngTSEGID=value;}
		}
		public string KaynakTip
		{
			get{return m_strKaynakTip;}
			set{m_strKaynakTip=value;}
		}
		public long KaynakID
		{
			get{return m_lngKaynakID;}
			set{m_lngKaynakID=value;}
		}
		public string Aciklama
		{
			get{return m_strAciklama;}
			set{m_strAciklama=value;}
		}
		public long KarsiCariID
		{
			get{return m_lngKarsiCariID;}
			set{m_lngKarsiCariID=value;}
		}
		public string Kod1
		{
			get{return m_strKod1;}
			set{m_strKod1=value;}
		}
		public string Kod2
		{
			get{return m_strKod2;}
			set{m_strKod2=value;}
		}
		public string Kod3
		{
			get{return m_strKod3;}
			set{m_strKod3=value;}
		}
		public string Kod4
		{
			get{return m_strKod4;}
			set{m_strKod4=value;}
		}
		public long MasrafMerkeziID
		{
			get{return m_lngMasrafMerkeziID;}
			set{m_lngMasrafMerkeziID=value;}
		}
		public long MasrafID
		{
			get{return m_lngMasrafID;}
			set{m_lngMasrafID=value;}
		}
		public int MasrafGun
		{
			get{return m_intMasrafGun;}
			set{m_intMasrafGun=value;}
		}
		public long KIOSKID
		{
			get{return m_lngKIOSKID;}
			set{m_lngKIOSKID=value;}
		}
		public long POSID
		{
			get{return m_lngPOSID;}
			set{m_lngPOSID=value;}
		}

        /// <summary>
        /// No setter. Save overwrites it with the parent account that CariEkstra.UstCari_Getir
        /// returns for CariID at Tarih, or 0 when CariID is 0.
        /// </summary>
        public long UstCariID
        {
            get { return m_lngUstCariID; }
        }
        /// <summary>
        /// Same as UstCariID, but looked up for KarsiCariID.
        /// </summary>
        public long KarsiUstCariID
        {
            get { return m_lngKarsiUstCariID; }
        }

        public long GuzergahID
		{
			get{return m_lngGuzergahID;}
			set{m_lngGuzergahID=value;}
		}
		public long IslemID
		{
			get{return m_lngIslemID;}
			set{m_lngIslemID=value;}
		}
		public int IslemKNo
		{
			get{return m_intIslemKNo;}
			set{m_intIslemKNo=value;}
		}

		public bool KilitAtla
		{
			get{return m_blnKilitAtla;}
			set{m_blnKilitAtla=value;}
		}

		/// <summary>
		/// Sets every field to its default: zero IDs and amounts, empty strings, the current time
		/// for dates, Kur 1, currency "TL", type Diger, MasrafGun 1 and a zero snapshot. A new
		/// entry's first Save therefore has nothing to undo.
		/// </summary>
		private void Init()
		{
			m_dblBorc=0;
			m_dblAlacak=0;
			m_lngCID=0;
			m_lngKCID=0;
			m_lngUCID=0;
			m_lngKUCID=0;
			m_strPBirim="";
			m_dtmTrh=DateTime.Now;
			m_blnKilitAtla=false;
			m_lngID=0;
			m_dtmTarih=DateTime.Now;
			m_objIslemTipi=CariIslemTipi.Diger;
			m_lngCariID=0;
			m_strBA="";
			m_strParaBirimi="TL";
			m_dblKur=1.0;
			m_dblTutar=0;
			m_dblDTutar=0;
			m_objOdemeTipi=CariOdemeTipi.AcikHesap;
			m_strOdemeBilgi="";
			m_lngCekSenetID=0;
			m_lngCSHareketID=0;
            m_intCSIslemTipi = 0;
			m_dtmVadeTarihi=DateTime.Now;
			m_dtmMakbuzTarih=DateTime.Now;
			m_strMakbuzSNo="";
			m_lngIrsaliyeID=0;
			m_lngFaturaID=0;
			m_lngTSEGID=0;
			m_strKaynakTip="";
			m_lngKaynakID=0;
			m_strAciklama="";
			m_lngKarsiCariID=0;
			m_strKod1="";
			m_strKod2="";
			m_strKod3="";
			m_strKod4="";
			m_lngMasrafMerkeziID=0;
			m_lngMasrafID=0;
			m_intMasrafGun=1;
			m_lngKIOSKID=0;
			m_lngPOSID=0;
			m_lngGuzergahID=0;
			m_lngIslemID=0;
			m_intIslemKNo=0;
            m_lngUstCariID = 0;
            m_lngKarsiUstCariID = 0;
		}

		/// <summary>
		/// Fills the snapshot from the given values, and also sets UstCariID, KarsiUstCariID and
		/// Tarih. Only the amount on the side named by BA is set, and the other keeps its current
		/// value, zero after Init. For example, BA "Alacak" with DTutar 250 sets the snapshot's
		/// Alacak amount to 250. When Load passes MakbuzTarih, Tarih takes that date as well.
		/// </summary>
		public void FillDummy
			(long CariID,long UstCariID,
			long KarsiCariID,long KarsiUstCariID,
			string BA,double DTutar,string ParaBirimi,DateTime Tarih)
		{
			m_lngKUCID=KarsiUstCariID;

			m_lngKarsiUstCariID=KarsiUstCariID;
			m_lngUstCariID=UstCariID;
			m_lngUCID=UstCariID;

			m_lngCID=CariID;
			m_lngKCID=KarsiCariID;

			if(BA=="Borc"){m_dblBorc=DTutar;}
			if(BA=="Alacak"){m_dblAlacak=DTutar;}

			m_strPBirim=ParaBirimi;
			
			m_dtmTarih=Tarih;
			m_dtmTrh=Tarih;
		}

		public CariHareket()
		{
			Init();
		}

		/// <summary>
		/// Sets only the ID without reading the row. The snapshot stays zero, so a later Save or
		/// Delete posts no reversal of the stored row's earlier amounts.
		/// </summary>
		public CariHareket(long ID)
		{
			Init();
			m_lngID=ID;
		}

		/// <summary>
		/// Loads the row with that ID. Load's result is discarded, so a missing row leaves the Init
		/// defaults with this ID.
		/// </summary>
		public CariHareket(SqlConnection scn,SqlTransaction trn,long ID)
		{
			Init();
			m_lngID=ID;
			Load(scn,trn,"ID="+m_lngID.ToString());
		}

		/// <summary>
		/// SqlWhere is appended as raw SQL after "where", or left out when empty, and only the
		/// first row returned is read. NULL columns leave the field's current value. Returns
		/// success with "Data.Found" or "Data.NotFound", and failure only when running the query
		/// throws a SqlException.
		/// </summary>
		public ResultInfo Load(SqlConnection scn,SqlTransaction trn,string SqlWhere)
		{
			string ResultStatus="";

			string SqlText="select * from CariHareket";
			if(SqlWhere!="") SqlText+=" where "+SqlWhere;
			SqlText+=";";

			SqlDataReader rdr;
			SqlCommand Komut=new SqlCommand(SqlText,scn,trn);
			try
			{
				rdr=Komut.ExecuteReader();
			}
			catch(SqlException ex)
			{
				Komut.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			if(rdr.Read())
			{
				ResultStatus="Data.Found";

				// The casts unbox directly, so column types must match exactly: bigint for long,
				// float for double, and int for int and for the two enums. A mismatch throws
				// InvalidCastException here, outside any try block.
				if(rdr["ID"] != System.DBNull.Value) m_lngID=(long)rdr["ID"];
				if(rdr["Tarih"] != System.DBNull.Value) m_dtmTarih=(DateTime)rdr["Tarih"];
				if(rdr["IslemTipi"] != System.DBNull.Value) m_objIslemTipi=(CariIslemTipi)rdr["IslemTipi"];
				if(rdr["CariID"] != System.DBNull.Value) m_lngCariID=(long)rdr["CariID"];
				if(rdr["BA"] != System.DBNull.Value) m_strBA=rdr["BA"].ToString();
				if(rdr["ParaBirimi"] != System.DBNull.Value) m_strParaBirimi=rdr["ParaBirimi"].ToString();
				if(rdr["DTutar"] != System.DBNull.Value) m_dblDTutar=(double)rdr["DTutar"];
				if(rdr["Kur"] != System.DBNull.Value) m_dblKur=(double)rdr["Kur"];
				if(rdr["Tutar"] != System.DBNull.Value) m_dblTutar=(double)rdr["Tutar"];
				if(rdr["OdemeTipi"] != System.DBNull.Value) m_objOdemeTipi=(CariOdemeTipi)rdr["OdemeTipi"];
				if(rdr["OdemeBilgi"] != System.DBNull.Value) m_strOdemeBilgi=rdr["OdemeBilgi"].ToString();
				if(rdr["CekSenetID"] != System.DBNull.Value) m_lngCekSenetID=(long)rdr["CekSenetID"];
				if(rdr["CSHareketID"] != System.DBNull.Value) m_lngCSHareketID=(long)rdr["CSHareketID"];
                if (rdr["CSIslemTipi"] != System.DBNull.Value) m_intCSIslemTipi = (int)rdr["CSIslemTipi"];
				if(rdr["VadeTarihi"] != System.DBNull.Value) m_dtmVadeTarihi=(DateTime)rdr["VadeTarihi"];
				if(rdr["MakbuzTarih"] != System.DBNull.Value) m_dtmMakbuzTarih=(DateTime)rdr["MakbuzTarih"];
				if(rdr["MakbuzSNo"] != System.DBNull.Value) m_strMakbuzSNo=rdr["MakbuzSNo"].ToString();
				if(rdr["IrsaliyeID"] != System.DBNull.Value) m_lngIrsaliyeID=(long)rdr["IrsaliyeID"];
				if(rdr["FaturaID"] != System.DBNull.Value) m_lngFaturaID=(long)rdr["FaturaID"];
				if(rdr["TSEGID"] != System.DBNull.Value) m_lngTSEGID=(long)rdr["TSEGID"];
				if(rdr["KaynakTip"] != System.DBNull.Value) m_strKaynakTip=rdr["KaynakTip"].ToString();
				if(rdr["KaynakID"] != System.DBNull.Value) m_lngKaynakID=(long)rdr["KaynakID"];
				if(rdr["Aciklama"] != System.DBNull.Value) m_strAciklama=rdr["Aciklama"].ToString();
				if(rdr["KarsiCariID"] != System.DBNull.Value) m_lngKarsiCariID=(long)rdr["KarsiCariID"];
				if(rdr["Kod1"] != System.DBNull.Value) m_strKod1=rdr["Kod1"].ToString();
				if(rdr["Kod2"] != System.DBNull.Value) m_strKod2=rdr["Kod2"].ToString();
				if(rdr["Kod3"] != System.DBNull.Value) m_strKod3=rdr["Kod3"].ToString();
				if(rdr["Kod4"] != System.DBNull.Value) m_strKod4=rdr["Kod4"].ToString();
				if(rdr["MasrafMerkeziID"] != System.DBNull.Value) m_lngMasrafMerkeziID=(long)rdr["MasrafMerkeziID"];
				if(rdr["MasrafID"] != System.DBNull.Value) m_lngMasrafID=(long)rdr["MasrafID"];
				if(rdr["MasrafGun"] != System.DBNull.Value) m_intMasrafGun=(int)rdr["MasrafGun"];
				if(rdr["KIOSKID"] != System.DBNull.Value) m_lngKIOSKID=(long)rdr["KIOSKID"];
				if(rdr["POSID"] != System.DBNull.Value) m_lngPOSID=(long)rdr["POSID"];
				if(rdr["GuzergahID"] != System.DBNull.Value) m_lngGuzergahID=(long)rdr["GuzergahID"];
				if(rdr["IslemID"] != System.DBNull.Value) m_lngIslemID=(long)rdr["IslemID"];
				if(rdr["IslemKNo"] != System.DBNull.Value) m_intIslemKNo=(int)rdr["IslemKNo"];
				if(rdr["UstCariID"] != System.DBNull.Value) m_lngUstCariID=(long)rdr["UstCariID"];
				if(rdr["KarsiUstCariID"] != System.DBNull.Value) m_lngKarsiUstCariID=(long)rdr["KarsiUstCariID"];
			}
			else
			{
				ResultStatus="Data.NotFound";
			}
			rdr.Close();
			rdr.Dispose();
			Komut.Dispose();
			
			// Runs whether or not a row was found. Entries tied to a TSEG, Irsaliye or Fatura
			// record are posted on MakbuzTarih and others on Tarih, so the snapshot date matches
			// the one Save used.
			if(m_lngTSEGID!=0||
				m_lngIrsaliyeID!=0||
				m_lngFaturaID!=0)
			{
				FillDummy(m_lngCariID,m_lngUstCariID,m_lngKarsiCariID,m_lngKarsiUstCariID,m_strBA,m_dblDTutar,m_strParaBirimi,m_dtmMakbuzTarih);
			}
			else
			{
				FillDummy(m_lngCariID,m_lngUstCariID,m_lngKarsiCariID,m_lngKarsiUstCariID,m_strBA,m_dblDTutar,m_strParaBirimi,m_dtmTarih);
			}
			
			return new ResultInfo(true, ResultStatus,null);
		}

		/// <summary>
		/// Saves the entry together with its mirror for KarsiCariID. The private overload is called
		/// with false only for the mirror itself.
		/// </summary>
		public ResultInfo Save(SqlConnection scn,SqlTransaction trn)
		{
			return Save(scn,trn,true);
		}

		/// <summary>
		/// Steps run in order: validate, check the date lock, refresh parent accounts, write the
		/// row, get the new ID, undo the snapshot and post the new amounts, rebuild the mirror,
		/// update NesneIslem dates, refresh the snapshot. A failure returns at once and leaves the
		/// earlier writes in the transaction.
		/// </summary>
		private ResultInfo Save(SqlConnection scn,SqlTransaction trn,bool KarsiHareket)
		{
			// A zero amount, bad Kur, blank currency or invalid BA on an existing entry deletes it
			// instead. Saving an amount of 0 therefore removes the entry and its balance effect.
			if(m_dblTutar==0||
				m_dblDTutar==0||
				m_dblKur<=0||
				m_strParaBirimi.Trim()==""||
				(m_strBA!="Borc"&&m_strBA!="Alacak"))
			{
				if(m_lngID>0)
				{
					return Delete(scn,trn);
				}
				return new ResultInfo(false, "Tutar,ParaBirim,BA Kontrol",null);
			}

			// Checks the new Tarih, whereas Delete checks the snapshot date.
			if(Araclar.SistemKilitKontrol(scn,trn,m_dtmTarih))
			{
				return new ResultInfo(false, "SistemKilit", null);
			}

			m_lngUstCariID=0;
			m_lngKarsiUstCariID=0;

			// Parent accounts are looked up as of Tarih, so changing the date can change them.
			if(m_lngCariID!=0)
			{
				m_lngUstCariID=CariEkstra.UstCari_Getir(scn,trn,m_lngCariID,m_dtmTarih).ID;
			}
			if(m_lngKarsiCariID!=0)
			{
				m_lngKarsiUstCariID=CariEkstra.UstCari_Getir(scn,trn,m_lngKarsiCariID,m_dtmTarih).ID;
			}

			string ResultStatus="";
			bool blnExists=false;
			
			SqlDataAdapter adp=new SqlDataAdapter("select * from CariHareket where ID="+m_lngID.ToString(),scn);
			SqlCommandBuilder cmb=new SqlCommandBuilder(adp);
			adp.SelectCommand.Transaction=trn;
			
			DataTable dt=new DataTable();
			DataRow dr;

			try
			{
				adp.Fill(dt);
			}
			catch(SqlException ex)
			{
				dt.Dispose();
				cmb.Dispose();
				adp.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			// An ID with no row, such as a new entry's ID 0, takes the insert path. The lock
			// checks below apply only to updates.
			if(dt.Rows.Count<=0)
			{
				ResultStatus="DB.SqlInsert";
				adp.InsertCommand=cmb.GetInsertCommand();
				adp.InsertCommand.Transaction=trn;
				dr=dt.NewRow();
			}
			else
			{
                // Each parameter is compared to "evet" without regard to case. Either lock blocks
                // changing an entry that has a KIOSKID or an IslemID set.
                if (!m_blnKilitAtla)
                {
                    if (m_lngKIOSKID > 0 && new Parametre(scn, trn, "Havuz", "KilitKIOSK").MetinDeger.ToLower() == "evet")
                    {
                        dt.Dispose();
                        cmb.Dispose();
                        adp.Dispose();
                        return new ResultInfo(false, "Havuz Kilidi KIOSK", null);
                    }
                    if (m_lngIslemID > 0 && new Parametre(scn, trn, "Havuz", "KilitIslem").MetinDeger.ToLower() == "evet")
                    {
                        dt.Dispose();
                        cmb.Dispose();
                        adp.Dispose();
                        return new ResultInfo(false, "Havuz Kilidi İşlem", null);
                    }
                }
				ResultStatus="DB.SqlUpdate";
				blnExists=true;
				adp.UpdateCommand=cmb.GetUpdateCommand();
				adp.UpdateCommand.Transaction=trn;
				dr=dt.Rows[0];
			}

			dr["Tarih"]=m_dtmTarih;
			dr["IslemTipi"]=m_objIslemTipi;
			dr["CariID"]=m_lngCariID;
			dr["BA"]=m_strBA;
			dr["ParaBirimi"]=m_strParaBirimi;
			dr["Kur"]=m_dblKur;
			dr["Tutar"]=m_dblTutar;
			dr["DTutar"]=m_dblDTutar;
			dr["OdemeTipi"]=m_objOdemeTipi;
			dr["OdemeBilgi"]=m_strOdemeBilgi;
			dr["CekSenetID"]=m_lngCekSenetID;
			dr["CSHareketID"]=m_lngCSHareketID;
			dr["CSIslemTipi"]=m_intCSIslemTipi;
			dr["VadeTarihi"]=m_dtmVadeTarihi;
			dr["MakbuzTarih"]=m_dtmMakbuzTarih;
			dr["MakbuzSNo"]=m_strMakbuzSNo;
			dr["IrsaliyeID"]=m_lngIrsaliyeID;
			dr["FaturaID"]=m_lngFaturaID;
			dr["TSEGID"]=m_lngTSEGID;
			dr["KaynakTip"]=m_strKaynakTip;
			dr["KaynakID"]=m_lngKaynakID;
			dr["Aciklama"]=m_strAciklama;
			dr["KarsiCariID"]=m_lngKarsiCariID;
			dr["Kod1"]=m_strKod1;
			dr["Kod2"]=m_strKod2;
			dr["Kod3"]=m_strKod3;
			dr["Kod4"]=m_strKod4;
			dr["MasrafMerkeziID"]=m_lngMasrafMerkeziID;
			dr["MasrafID"]=m_lngMasrafID;
			dr["MasrafGun"]=m_intMasrafGun;
			dr["KIOSKID"]=m_lngKIOSKID;
            dr["POSID"] = m_lngPOSID;
			dr["GuzergahID"]=m_lngGuzergahID;
			dr["IslemID"]=m_lngIslemID;
			dr["IslemKNo"]=m_intIslemKNo;
			dr["UstCariID"]=m_lngUstCariID;
			dr["KarsiUstCariID"]=m_lngKarsiUstCariID;
			
			// Only a new row needs adding; an existing row was edited in place and is already
			// marked as modified.
			if(!blnExists) dt.Rows.Add(dr);

			try
			{
				adp.Update(dt);
				dt.AcceptChanges();
            }
			catch(SqlException ex)
			{
				dt.Dispose();
				cmb.Dispose();
				adp.Dispose();
				return new ResultInfo(false, ResultStatus,ex);
			}

			dt.Dispose();
			cmb.Dispose();
			adp.Dispose();

			object idNum;
			SqlCommand cmd=new SqlCommand();
			cmd.Connection=scn;
			cmd.Transaction=trn;
			cmd.CommandType=CommandType.Text;

			// Reads the identity right after the insert on the same connection. If the ID is still
			// 0 afterwards, the save is reported as failed.
			if(m_lngID==0)
			{
				cmd.CommandText="select @@IDENTITY";

				try
				{
					idNum=cmd.ExecuteScalar();
				}
				catch(SqlException ex)
				{
					cmd.Dispose();
					return new ResultInfo(false, "0 ID",ex);
				}
				if(idNum!=null&&idNum!=System.DBNull.Value) m_lngID=Convert.ToInt64(idNum);
			}
			if(m_lngID==0)
			{
				cmd.Dispose();
				return new ResultInfo(false, "0 ID",null);
			}

			// This undoes the previous posting. For a new entry the snapshot amounts are zero.
			//Hareket durum kaydı
			ResultInfo rs=CariEkstra.DurumKaydet(scn,trn,
				m_lngCID,
				m_dtmTrh,
				m_dblBorc * -1,
				m_dblAlacak * -1,
				0,
				0,
				m_strPBirim);

			// Borc amounts go in the first amount argument and Alacak in the second, always as
			// DTutar in ParaBirimi. The date is MakbuzTarih for entries tied to TSEG, Irsaliye or
			// Fatura and Tarih otherwise, the same rule as Load. For example, a snapshot Borc of
			// 100 changed to 120 on the same account, currency and date posts -100 and then +120,
			// a net 20.
			if(rs.Success)
			{
				if(m_lngTSEGID!=0||
					m_lngIrsaliyeID!=0||
					m_lngFaturaID!=0)
				{
					if(m_strBA=="Borc")
					{
						rs=CariEkstra.DurumKaydet(scn,trn,
							m_lngCariID,
							m_dtmMakbuzTarih,
							m_dblDTutar,0,
							0,
							0,
							m_strParaBirimi);
					}
					if(m_strBA=="Alacak")
					{
						rs=CariEkstra.DurumKaydet(scn,trn,
							m_lngCariID,
							m_dtmMakbuzTarih,
							0,m_dblDTutar,
							0,
							0,
							m_strParaBirimi);
					}
				}
				else
				{
					if(m_strBA=="Borc")
					{
						rs=CariEkstra.DurumKaydet(scn,trn,
							m_lngCariID,
							m_dtmTarih,
							m_dblDTutar,0,
							0,
							0,
							m_strParaBirimi);
					}
					if(m_strBA=="Alacak")
					{
						rs=CariEkstra.DurumKaydet(scn,trn,
							m_lngCariID,
							m_dtmTarih,
							0,m_dblDTutar,
							0,
							0,
							m_strParaBirimi);
					}
				}
			}

			// Undoes the old counter account's posting only when no mirror will be saved, that is,
			// when KarsiCariID is now 0. When a mirror is saved, its own first DurumKaydet undoes
			// that posting from its swapped snapshot. In the mirror's call KaynakTip is
			// "KarsiHareket", so this branch posts nothing there.
			if(m_lngKCID>0)
			{
				if(m_lngKarsiCariID==0||!KarsiHareket)
				{
					if(rs.Success&&m_strKaynakTip!="KarsiHareket")
					{
						rs=CariEkstra.DurumKaydet(scn,trn,
							m_lngKCID,
							m_dtmTrh,
							m_dblAlacak * -1,
							m_dblBorc * -1,
							0,
							0,
							m_strPBirim);
					}
				}
			}

			if(!rs.Success)
			{
				cmd.Dispose();
				return rs;
			}

			// Removes earlier mirror rows before a new one is inserted. Their balance effect is
			// undone by the mirror's save or by the branch above, not by this delete.
			cmd.CommandText="delete from CariHareket "+
				"where KaynakTip='KarsiHareket' and KaynakID="+m_lngID.ToString()+";";
			
			try
			{
				cmd.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				cmd.Dispose();
                return new ResultInfo(false, "KarsiHareket", ex);
			}

			//'Karşılıklı cari hareket var
			if(rs.Success&&
				m_lngKarsiCariID!=0&&
				(m_strBA=="Borc"||m_strBA=="Alacak")&&
				KarsiHareket)
			{
				long irHareketID=m_lngID;
				
				string irBA=m_strBA;
				long irCID=m_lngCariID;
				long irUCID=m_lngUstCariID;
				long irKCID=m_lngKarsiCariID;
				long irKUCID=m_lngKarsiUstCariID;
				long irCCID=m_lngCID;
				long irKCCID=m_lngKCID;
				long irCUCID=m_lngUCID;
				long irKUCCID=m_lngKUCID;
				long irKID=m_lngKaynakID;
				string irKT=m_strKaynakTip;
				double irB=m_dblBorc;
				double irA=m_dblAlacak;

				m_lngID=0;
				m_lngCariID=irKCID;
				m_lngUstCariID=irKUCID;
				m_lngKarsiCariID=irCID;
				m_lngKarsiUstCariID=irUCID;
				m_lngCID=irKCCID;
				m_lngKCID=irCCID;
				m_lngUCID=irKUCCID;
				m_lngKUCID=irCUCID;
				m_dblBorc=irA;
				m_dblAlacak=irB;
				
				// The equality test keeps the second line from undoing the first. With "Borc", the
				// first line sets "Alacak", and the second no longer sees the saved value, so it
				// leaves it.
				if(m_strBA==irBA&&m_strBA=="Borc")m_strBA="Alacak";
				if(m_strBA==irBA&&m_strBA=="Alacak")m_strBA="Borc";
				m_strKaynakTip="KarsiHareket";
				m_lngKaynakID=irHareketID;

				// The mirror's save overwrites parent accounts, the snapshot, ID and source fields
				// for the mirror. Every field is restored from the saved copies, whatever the
				// result.
				ResultInfo krs = Save(scn,trn,false);
				
				m_lngID=irHareketID;
				m_lngCariID=irCID;
				m_lngUstCariID=irUCID;
				m_lngKarsiCariID=irKCID;
				m_lngKarsiUstCariID=irKUCID;
				m_lngCID=irCCID;
				m_lngKCID=irKCCID;
				m_lngUCID=irCUCID;
				m_lngKUCID=irKUCCID;
				m_dblBorc=irB;
				m_dblAlacak=irA;
				
				// Reverses the flip the same way: "Alacak" differs from the saved "Borc", so the
				// second line sets it back to "Borc".
				if(m_strBA!=irBA&&m_strBA=="Borc")m_strBA="Alacak";
				if(m_strBA!=irBA&&m_strBA=="Alacak")m_strBA="Borc";
				m_strKaynakTip=irKT;
				m_lngKaynakID=irKID;

				if(!krs.Success)
				{
					cmd.Dispose();
					return krs;
				}
			}

			cmd.Dispose();

			NesneIslem ni=null;
			string strIslemKod="CH."+((int)m_objIslemTipi).ToString();
			
			// Skipped for mirrors and for entries whose KaynakTip is "StokHareket". For each
			// nonzero account among CariID, KarsiCariID and their parents, the NesneIslem record
			// for code "CH.<type>" is saved with this entry's date only when that date is later.
			// For example, a stored 3rd with an entry on the 5th becomes the 5th, while a stored
			// 7th stays.
			if(rs.Success&&
				m_strKaynakTip!="KarsiHareket"&&
				m_strKaynakTip!="StokHareket")
			{
				if(rs.Success&&m_lngCariID>0)
				{
					ni=new NesneIslem(scn,trn,
						strIslemKod,0,0,
						m_lngCariID,
						m_strKaynakTip,"",
						m_strKod1,
						m_strKod2,
						m_strKod3,
						m_strKod4);
					if(m_dtmTarih.Date>ni.Tarih.Date)
					{
						ni.Tarih=m_dtmTarih;
						rs=ni.Save(scn,trn);
					}
				}
				if(rs.Success&&m_lngKarsiCariID>0)
				{
					ni=new NesneIslem(scn,trn,
						strIslemKod,0,0,
						m_lngKarsiCariID,
						m_strKaynakTip,"",
						m_strKod1,
						m_strKod2,
						m_strKod3,
						m_strKod4);
					if(m_dtmTarih.Date>ni.Tarih.Date)
					{
						ni.Tarih=m_dtmTarih;
						rs=ni.Save(scn,trn);
					}
				}
				if(rs.Success&&m_lngUstCariID>0)
				{
					ni=new NesneIslem(scn,trn,
						strIslemKod,0,0,
						m_lngUstCariID, 
						m_strKaynakTip,"",
						m_strKod1,
						m_strKod2,
						m_strKod3,
						m_strKod4);
					if(m_dtmTarih.Date>ni.Tarih.Date)
					{
						ni.Tarih=m_dtmTarih;
						rs=ni.Save(scn,trn);
					}
				}
				if(rs.Success&&m_lngKarsiUstCariID>0)
				{
					ni=new NesneIslem(scn,trn,
						strIslemKod,0,0,
						m_lngKarsiUstCariID, 
						m_strKaynakTip,"",
						m_strKod1,
						m_strKod2,
						m_strKod3,
						m_strKod4);
					if(m_dtmTarih.Date>ni.Tarih.Date)
					{
						ni.Tarih=m_dtmTarih;
						rs=ni.Save(scn,trn);
					}
				}
			}

			// The snapshot now describes the row as saved, so that a later save or delete without
			// a reload undoes this posting.
			if(rs.Success)
			{
				m_lngCID=m_lngCariID;
				m_lngKCID=m_lngKarsiCariID;
				m_lngUCID=m_lngUstCariID;
				m_lngKUCID=m_lngKarsiUstCariID;
				m_dblBorc=(m_strBA=="Borc") ? m_dblDTutar : 0;
				m_dblAlacak=(m_strBA=="Alacak") ? m_dblDTutar : 0;
				m_strPBirim=m_strParaBirimi;
				m_dtmTrh=(m_lngTSEGID!=0||m_lngIrsaliyeID!=0||m_lngFaturaID!=0) ? m_dtmMakbuzTarih : m_dtmTarih;
			}
			return rs;
		}

		public long InUse(SqlConnection scn,SqlTransaction trn)
		{
			return 0;
		}

		/// <summary>
		/// Steps run in order: lock checks, row delete, ParaSayim records, mirror rows, then
		/// reversal of the snapshot on the account and the counter account. Unlike Save, the date
		/// lock uses the snapshot date, and the mirror's balance effect is reversed here directly.
		/// Nothing is reversed unless the snapshot came from Load or a prior Save.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn,SqlTransaction trn)
		{
			if(!m_blnKilitAtla)
			{
				if(m_lngKIOSKID>0&&new Parametre(scn,trn,"Havuz","KilitKIOSK").MetinDeger.ToLower()=="evet")
				{
					return new ResultInfo(false, "Havuz Kilidi KIOSK",null);
				}
				if(m_lngIslemID>0&&new Parametre(scn,trn,"Havuz","KilitIslem").MetinDeger.ToLower()=="evet")
				{
					return new ResultInfo(false, "Havuz Kilidi İşlem",null);
				}
			}
			if(Araclar.SistemKilitKontrol(scn,trn,m_dtmTrh))
			{
				return new ResultInfo(false, "SistemKilit",null);
			}

			SqlCommand Komut=new SqlCommand("delete from CariHareket "+
				"where ID="+m_lngID.ToString(),scn,trn);
			
			try
			{
				Komut.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				Komut.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", ex);
			}
			ResultInfo rs=ParaSayimSil(scn,trn);
			if(!rs.Success)
			{
				Komut.Dispose();
				return rs;
			}

			Komut.CommandText="delete from CariHareket "+
				"where KaynakTip='KarsiHareket' and KaynakID="+m_lngID.ToString()+";";
			
			try
			{
				Komut.ExecuteNonQuery();
			}
			catch(SqlException ex)
			{
				Komut.Dispose();
                return new ResultInfo(false, "KarsiHareket", ex);
			}
			Komut.Dispose();

			//Hareket durum kaydı
			rs=CariEkstra.DurumKaydet(scn,trn,
				m_lngCID,
				m_dtmTrh,
				m_dblBorc * -1,
				m_dblAlacak * -1,
				0,
				0,
				m_strPBirim);

			// The counter account gets the snapshot's amounts on the opposite sides. A snapshot
			// Borc of 100 posts -100 in the Alacak argument for the counter account, undoing the
			// mirror's Alacak of 100.
			if(rs.Success)
			{
				rs=CariEkstra.DurumKaydet(scn,trn,
					m_lngKCID,
					m_dtmTrh,
					m_dblAlacak * -1,
					m_dblBorc * -1,
					0,
					0,
					m_strPBirim);
			}

			// A deleted entry leaves nothing to undo.
			if(rs.Success)
			{
				m_dblBorc=0;
				m_dblAlacak=0;
			}
			return rs;
		}

        /// <summary>
        /// Deletes the NesneBilgi records of module ParaSayim attached to this entry's ID and stops
        /// at the first failed delete. When none are found it returns Load's result.
        /// </summary>
        public ResultInfo ParaSayimSil(SqlConnection scn, SqlTransaction trn)
        {
            NesneBilgiList nbl = new NesneBilgiList();
            ResultInfo rs = nbl.Load(scn, trn,
                    "Modul='ParaSayim' and NesneTip='CariHareket' and NesneID=" + m_lngID.ToString(), "");
            if (!rs.Success)
            {
                return rs;
            }
            foreach (NesneBilgi nb in nbl)
            {
                rs = nb.Delete(scn, trn);
                if (!rs.Success)
                {
                    return rs;
                }
            }
            return rs;
        }            
    }
}
