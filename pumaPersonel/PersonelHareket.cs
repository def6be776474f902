/*
 * Holds one payment movement row for a staff member, as built by PersonelHareketList.Load. The
 * constructor calls Init to zero every field and then sets the four key values, which stay
 * read-only afterwards. The type, day count, amount and description start at zero or empty, and
 * are set through their properties only when their database column is not null.
 */
using System;

namespace pumaPersonel
{
	//Personelin odeme hareketlerinden biri, PersonelHareket tablosunun bir satiri...
	public class PersonelHareket
	{
        //Islem tipi tabloda int olarak tutulur...
        public enum PersonelIslemTipi
        {
        }

        //Class private members
        long m_lngID;
        /// <summary>
        /// Holds the CariID of the owning PersonelKarti; PersonelKarti.InUse finds PersonelHareket
        /// rows by matching this column to its CariID.
        /// </summary>
        long m_lngPersonelID;
        DateTime m_dtmTarih;
        int m_intSiraNo;
        PersonelIslemTipi m_objIslemTipi;
        double m_dblGunSayisi;
        double m_dblTutar;
        string m_strAciklama;

        //Properties...
        public long ID
        {
            // ID, PersonelID, Tarih and SiraNo have getters only, so they are fixed at
            // construction; PersonelID, Tarih and SiraNo together form the key that
            // PersonelHareketList.IndexOf matches on.
            get { return m_lngID; }
        }

        public long PersonelID
        {
            get { return m_lngPersonelID; }
        }

        public DateTime Tarih
        {
            get { return m_dtmTarih; }
        }

        public int SiraNo
        {
            get { return m_intSiraNo; }
        }

        public PersonelIslemTipi IslemTipi
        {
            get { return m_objIslemTipi; }
            set { m_objIslemTipi = value; }
        }

        public double GunSayisi
        {
            get { return m_dblGunSayisi; }
            set { m_dblGunSayisi = value; }
        }

        public double Tutar
        {
            get { return m_dblTutar; }
            set { m_dblTutar = value; }
        }

        public string Aciklama
        {
            get { return m_strAciklama; }
            set { m_strAciklama = value; }
        }

        //Her class icin gerekli olan temel initialize metodu...
        private void Init()
        {
            m_lngID = 0;
            m_lngPersonelID = 0;
            m_dtmTarih = new System.DateTime(1900, 1, 1, 0, 0, 0, 0).Date;
            m_intSiraNo = 0;
            // Zero converts to any enum without a cast, so IslemTipi starts as the enum's zero
            // value.
            m_objIslemTipi = 0;
            m_dblGunSayisi = 0;
            m_dblTutar = 0;
            m_strAciklama = "";
        }

        //Constructors...
        public PersonelHareket(long ID, long PersonelID, DateTime Tarih, int SiraNo)
        {
            this.Init();
            m_lngID = ID;
            m_lngPersonelID = PersonelID;
            m_dtmTarih = Tarih;
            m_intSiraNo = SiraNo;
        }
	}
}
