using System;

namespace ixmeNia
{
    /// <summary>
    /// One row of the ED_VergiIstisna table: an e-document tax exemption code Kod with its name.
    /// </summary>
    public class ED_VergiIstisna
    {
        private Int32 m_intKod;
        private String m_strIsim = "";

        public Int32 Kod
        {
            get { return m_intKod; }
        }
        public String Isim
        {
            get { return m_strIsim; }
            set { m_strIsim = value; }
        }

        public ED_VergiIstisna(Int32 Kod)
        {
            m_intKod = Kod;
        }
    }
}
