using System;

namespace ixmeNia
{
    /// <summary>
    /// One row of the NesneVergiIstisna table: the tax exemption of line KalemNo of the record NesneID
    /// of kind NesneTip (such as 'StokKarti', 'CariKart', 'IrsaliyeFatura').
    /// </summary>
    public class NesneVergiIstisna
    {
        private String m_strNesneTip;
        private Int64 m_lngNesneID;
        private Int32 m_intKalemNo;
        private Int32 m_intIstisnaKod = 0;
        private String m_strIstisnaBilgi = "";

        public String NesneTip
        {
            get { return m_strNesneTip; }
        }
        public Int64 NesneID
        {
            get { return m_lngNesneID; }
        }
        public Int32 KalemNo
        {
            get { return m_intKalemNo; }
        }
        public Int32 IstisnaKod
        {
            get { return m_intIstisnaKod; }
            set { m_intIstisnaKod = value; }
        }
        public String IstisnaBilgi
        {
            get { return m_strIstisnaBilgi; }
            set { m_strIstisnaBilgi = value; }
        }

        public NesneVergiIstisna(String NesneTip, Int64 NesneID, Int32 KalemNo)
        {
            m_strNesneTip = NesneTip;
            m_lngNesneID = NesneID;
            m_intKalemNo = KalemNo;
        }
    }
}
