/*
 * Loads staff cards from the PersonelKarti table into a list of PersonelKarti objects and finds
 * them by CariID. Load clears the list and reads the AySabitGun parameter once. It then fills a
 * DataTable, within the caller's transaction, from a select built from the optional where and
 * order texts, and builds one object per row. IndexOf and the CariID indexer search the list in
 * order and return the first match.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaPersonel
{
	//Personelin genel bilgilerinin tutulduğu tablo...
	public class PersonelKartiList : System.Collections.Generic.List<PersonelKarti>
	{
        //Custom functions...

        //Nesne listesinin ini edilip bosaltilmasi...
        public void Init()
        {
            this.Clear();
        }

        //Nesne listesinin Personel karti tablosundan yuklenip listeye eklenmesi...
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            //Listeyi ini ediyoruz...
            this.Init();

            // Read once before the query and given to every card below, since it is not a table
            // column.
            int nAySabitGun = PersonelKarti.AySabitGunGetir(scn, trn);
            //Listeyi okuma sql string ini olusturuyoruz...
            string ssql = "select * from PersonelKarti";
            // An empty string omits the clause; otherwise the text is appended verbatim, e.g.
            // SqlOrder "CariID" adds order by CariID.
            if (SqlWhere != "")
            {
                ssql += " where " + SqlWhere;
            }
            if (SqlOrder != "")
            {
                ssql += " order by " + SqlOrder;
            }
            ssql += ";";
            //Okuma objesini olustur...
            DataTable dt = new DataTable();
            SqlDataAdapter sda = new SqlDataAdapter(ssql, scn);
            // The select must carry the caller's transaction, because running a command on a
            // connection with a pending local transaction without it throws
            // InvalidOperationException.
            sda.SelectCommand.Transaction = trn;


            //Query çalıştırılır...
            try
            {
                //Query işlemi sonuclanirkan hata cikabiliyor...
                sda.Fill(dt);
            }
            catch (SqlException err)
            {

                //Kaynak blogini iptal ediyoruz...
                dt.Dispose();
                sda.Dispose();
                //İşleme devam ...
                return new ResultInfo(false, "DB.SqlSelect", err);
            }
            //
            // Data source free from memory... 
            sda.Dispose();

            // The success message is the number of rows read, as text, e.g. "0" when nothing
            // matched.
            string sResult = dt.Rows.Count.ToString();
            //foundrows... add to the list...
            //objectweri listeye yuklemek icin...
            foreach (DataRow dr in dt.Rows)
            {
                // The one-argument constructor only runs Init, so no query is made per card;
                // CariID must be a non-null bigint for the unboxing cast.
                PersonelKarti personelkarti = new PersonelKarti((long)dr["CariID"]);
                // Unlike PersonelKarti.Load, string columns are cast with (string) rather than
                // ToString; null columns keep the Init defaults.
                if (dr["UcretTipi"] != System.DBNull.Value) personelkarti.UcretTipi=(string)dr["UcretTipi"] ;
                if (dr["UcretMiktar"] != System.DBNull.Value) personelkarti.UcretMiktar=(int)dr["UcretMiktar"] ;
                if (dr["Maas"] != System.DBNull.Value) personelkarti.Maas=(double)dr["Maas"] ;
                if (dr["MaasOdeme"] != System.DBNull.Value) personelkarti.MaasOdeme=(int)dr["MaasOdeme"] ;
                if (dr["Gorevi"] != System.DBNull.Value) personelkarti.Gorevi=(string)dr["Gorevi"] ;
                if (dr["BankadanOdenen"] != System.DBNull.Value) personelkarti.BankadanOdenen=(double)dr["BankadanOdenen"] ;
                if (dr["SGKKurum"] != System.DBNull.Value) personelkarti.SGKKurum=(string)dr["SGKKurum"] ;
                if (dr["SGKSicilNo"] != System.DBNull.Value) personelkarti.SGKSicilNo=(string)dr["SGKSicilNo"] ;
                if (dr["FiiliIseGirisTarihi"] != System.DBNull.Value) personelkarti.FiiliIseGirisTarihi = (DateTime)dr["FiiliIseGirisTarihi"];
                personelkarti.AySabitGun = nAySabitGun;
                //
                this.Add(personelkarti);
            }
            //Yeni liste eklendikten sonra DataTable boşaltılıyor...
            dt.Dispose();
            return new ResultInfo(true, sResult);
        }

        public int IndexOf(long CariID)
        {
            bool bFound;
            foreach (PersonelKarti personelkarti in this)
            {
                bFound = true;
                // Only CariID is compared, so if the list holds duplicate CariIDs, the first one
                // wins.
                if (personelkarti.CariID != CariID) bFound = false;
                
                // base.IndexOf finds this same object again to return its position.
                if (bFound) return base.IndexOf(personelkarti);
            }
            return -1;
        }

        //Nesneyi dizi gibi adreslemek ıcın gelistirilen metod...
        public virtual PersonelKarti this[long CariID]
        {
            get
            {
                int index = this.IndexOf(CariID);
                // Returns null when no card has the CariID; base[index] reads the List element
                // directly.
                if (index < 0) return null; else return base[index];
            }
        }
	}
}
