using System;

namespace ixmeNia
{
    /// <summary>
    /// One row of the ED_StokBirim table: an e-document unit code Kod with its name and abbreviation.
    /// </summary>
    public class ED_StokBirim
    {
        private String m_strKod;
        private String m_strIsim = "";
        private String m_strKisaltma = "";

        public String Kod
        {
            get { return m_strKod; }
        }
        public String Isim
        {
            get { return m_strIsim; }
            set { m_strIsim = value; }
        }
        public String Kisaltma
        {
            get { return m_strKisaltma; }
            set { m_strKisaltma = value; }
        }

        public ED_StokBirim(String Kod)
        {
            m_strKod = Kod;
        }
    }
}
