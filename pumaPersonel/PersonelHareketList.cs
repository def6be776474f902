/*
 * Loads payment movement rows from the PersonelHareket table into a list of PersonelHareket
 * objects and finds entries by their three-part key. Load first clears the list, builds a select
 * from the optional where and order texts, and fills a DataTable inside the caller's connection
 * and transaction. It then turns each row into an object. The three-key indexer reuses IndexOf, so
 * both return the first match in list order.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaPersonel
{
    //Personelin Odeme hareketlerinin tutulduğu tablo
	public class PersonelHareketList : System.Collections.Generic.List<PersonelHareket>
	{
        //Custom functions...

        //Liste ini edilip bosaltilmasi...
        public void Init()
        {
            this.Clear();
        }

        //Personelin odeme hareketlerinin PersonelHareket tablosundan yuklenip listeye eklenmesi...
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            //Listeyi ini ediyoruz...
            this.Init();
            //Listeyi okuma sql string ini olusturuyoruz...            
            string ssql="select * from PersonelHareket";
            // An empty string skips the clause and any other text is appended verbatim; e.g.
            // SqlWhere "PersonelID=5" and SqlOrder "Tarih, SiraNo" give select * from
            // PersonelHareket where PersonelID=5 order by Tarih, SiraNo;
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
            // The select must carry the transaction, because running a command on a connection
            // with a pending local transaction without it throws InvalidOperationException.
            sda.SelectCommand.Transaction = trn;
            //
            try
            {
                sda.Fill(dt);
            }
            catch (SqlException err)
            {
                //Kaynak blogini iptal ediyoruz...
                dt.Dispose();
                sda.Dispose();
                //Isleme devam ...
                return new ResultInfo(false, "DB.SqlSelect", err);
            }
            //Ds yi okuma kaynagini iptal...
            sda.Dispose();

            // The success message is the row count as text, e.g. "3" when three rows were read or
            // "0" for none.
            string sResult = dt.Rows.Count.ToString();
            //Bulunan kayitlari nesne listesine eklemek...
            foreach (DataRow dr in dt.Rows)
            {
                // These unboxing casts need the columns to come back non-null as exactly bigint,
                // datetime and int; any other type throws InvalidCastException, which is not
                // caught here.
                PersonelHareket personelhareket = new PersonelHareket((long)dr["ID"],
                                                                            (long)dr["PersonelID"],
                                                                            (DateTime)dr["Tarih"],
                                                                            (int)dr["SiraNo"]);

                // Optional columns are copied only when not DBNull, so a null leaves the Init
                // default of zero or an empty string.
                if (dr["IslemTipi"] != System.DBNull.Value) personelhareket.IslemTipi=(PersonelHareket.PersonelIslemTipi)dr["IslemTipi"];
                if (dr["GunSayisi"] != System.DBNull.Value) personelhareket.GunSayisi=(double)dr["GunSayisi"];
                if (dr["Tutar"] != System.DBNull.Value) personelhareket.Tutar=(double)dr["Tutar"];
                if (dr["Aciklama"] != System.DBNull.Value) personelhareket.Aciklama=(string)dr["Aciklama"];

                this.Add(personelhareket);
            }
            //Yeni liste eklendikten sonra DataTable boşaltılıyor...
            dt.Dispose();
            return new ResultInfo(true, sResult);
        }

        //Verilen parametrelere göre kayıtın indeksini döner...
		public int IndexOf(long PersonelID, DateTime Tarih, int SiraNo)
		{
            bool bFound;

			foreach (PersonelHareket personelhareket in this)
			{
                bFound = true;
                // All three key parts must match; Tarih is compared including its time of day, so
                // a value that differs only in time does not match.
                if (personelhareket.PersonelID != PersonelID) bFound = false;
				if (personelhareket.Tarih != Tarih) bFound = false;
				if (personelhareket.SiraNo != SiraNo) bFound = false;

				// base.IndexOf rescans the list for this same object to get its position, e.g. a
				// match in the third element returns 2.
				if (bFound) return base.IndexOf(personelhareket);
			}
			return -1;
		}

        //properties...
        //verilen parametrelere göre kaydı döner...
        public virtual PersonelHareket this[long PersonelID, DateTime Tarih, int SiraNo]
        {
            get
            {
                int index = this.IndexOf(PersonelID, Tarih, SiraNo);
                // Returns null rather than throwing when no element has the key; the int argument
                // selects the List indexer.
                if (index < 0) return null; else return this[index];
            }
        }
	}
}
