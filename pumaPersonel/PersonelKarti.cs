/*
 * Holds one staff member's card from the PersonelKarti table, keyed by CariID, and reads, writes
 * and deletes it within the caller's connection and transaction. Load and the loading constructor
 * fill the fields from the first matching row, while AySabitGun comes from a parameter rather than
 * the table. Save inserts or updates the row depending on whether the CariID already exists. Save
 * and Delete both then write a NesneKayit log entry and return its result. InUse queries related
 * tables so a caller can tell whether the card is referenced before calling Delete, which does no
 * such check itself.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaPersonel
{
	//Personelin genel bilgilerinin tutulduğu tablo
	
	public class PersonelKarti
	{
        //Class private members
        long m_lngCariID;
        string m_strUcretTipi;
        int m_intUcretMiktar;
        double m_dblMaas;
        int m_intMaasOdeme;
        string m_strGorevi;
        double m_dblBankadanOdenen;
        string m_strSGKKurum;
        string m_strSGKSicilNo;
        DateTime m_dtmFiiliIseGirisTarihi;
        /// <summary>
        /// Not a PersonelKarti column: it is set from the Personel parameter by Load or by
        /// PersonelKartiList.Load, and Save does not write it.
        /// </summary>
        int m_intAySabitGun;

        //Properties...
        public long CariID
        {
            // CariID has no setter; it comes from a constructor or, in Load, from the row that was
            // read.
            get { return m_lngCariID ; }
        }

        /// <summary>
        /// Ucret tipi aylıkmı yoksa günlük mü alınacak bilgisi...
        /// </summary>
        public string UcretTipi
        {
            get { return m_strUcretTipi ;}
            set { m_strUcretTipi = value ;}
        }

        /// <summary>
        /// Ücret miktarı...
        /// </summary>
        public int UcretMiktar
        {
            get { return m_intUcretMiktar ; }
            set { m_intUcretMiktar = value ; }
        }

        /// <summary>
        /// Gunlu calisma ucreti. Aylik calisilan gun sayisina bolunerek alinacak...
        /// </summary>
        public double Maas
        {
            get { return m_dblMaas ; }
            set { m_dblMaas = value ; }
        }

        /// <summary>
        /// Odeme gunu...
        /// </summary>
        public int MaasOdeme
        {
            get { return m_intMaasOdeme ; }
            set { m_intMaasOdeme = value ; }
        }

        /// <summary>
        /// Gorevi...
        /// </summary>
        public string Gorevi
        {
            get { return m_strGorevi ; }
            set { m_strGorevi = value ; }
        }

        /// <summary>
        /// Bankadan odenen para miktari...
        /// </summary>
        public double BankadanOdenen
        {
            get { return m_dblBankadanOdenen ; }
            set { m_dblBankadanOdenen = value ; }
        }

        /// <summary>
        /// SGK kurumu...
        /// </summary>
        public string SGKKurum
        {
            get { return m_strSGKKurum ; }
            set { m_strSGKKurum = value ; }
        }

        /// <summary>
        /// SGK Sicil No...
        /// </summary>
        public string SGKSicilNo
        {
            get { return m_strSGKSicilNo ; }
            set { m_strSGKSicilNo = value ; }
        }

        /// <summary>
        /// Fiili ise giris tarihi...
        /// </summary>
        public DateTime FiiliIseGirisTarihi
        {
            get { return m_dtmFiiliIseGirisTarihi ; }
            set { m_dtmFiiliIseGirisTarihi = value ; }
        }

        /// <summary>
        /// Ay Sabit Gün...
        /// </summary>
        public int AySabitGun
        {
            get { return m_intAySabitGun; }            
            set { m_intAySabitGun = value; }
        }

        //Class private functions...
        
        //Her class icin gerekli olan temel initialize metodu...
        private void Init()
        {
            m_lngCariID = 0;
            m_strUcretTipi = "";
            m_intUcretMiktar = 0;
            m_dblMaas = 0;
            m_intMaasOdeme = 0;
            m_strGorevi = "";
            m_dblBankadanOdenen = 0;
            m_strSGKKurum = "";
            m_strSGKSicilNo = "";
            m_dtmFiiliIseGirisTarihi =new System.DateTime(1900,1,1,0,0,0,0).Date;
            m_intAySabitGun = 0;   
        }

        /// <summary>
        /// Reads the numeric value of the Hesap.AySabitGun setting in the Personel group, converts
        /// it to int and clamps negatives to zero, e.g. -5 gives 0 and 30 gives 30.
        /// </summary>
        public static int AySabitGunGetir(SqlConnection scn, SqlTransaction trn)
        {
            Parametre parametre=new Parametre(scn,trn,"Personel","Hesap.AySabitGun");
            int ayGun = System.Convert.ToInt32(parametre.SayisalDeger);
            return ayGun < 0 ? 0 : ayGun; 
        }
        //Constructors...
        public PersonelKarti()
        {
            // Leaves CariID at zero, and nothing is loaded.
            this.Init();
        }

        public PersonelKarti(long CariID)
        {
            this.Init();
            m_lngCariID = CariID;
        }

		public PersonelKarti(SqlConnection scn, SqlTransaction trn, long CariID)
		{
            this.Init();
            m_lngCariID = CariID;
            // The ResultInfo from Load is discarded, so when no row matches, the object keeps the
            // Init defaults with the given CariID and the parameter's AySabitGun.
            this.Load(scn, trn, "CariID=" + m_lngCariID.ToString());
		}

        //if there s no employee with this in, return notfound...
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn,string SqlWhere)
        {
            // AySabitGun is read before the select, so it is set even when no card row is found or
            // the select fails.
            m_intAySabitGun = AySabitGunGetir(scn, trn);
            string sResult = "";

            string ssql = "select * from PersonelKarti";
            // SqlWhere is appended verbatim; an empty string selects the whole table, and only the
            // first row returned is used.
            if (SqlWhere != "")
            {
                ssql += " where " + SqlWhere;
            }
            ssql += ";";
            SqlCommand cmd = new SqlCommand(ssql, scn, trn);
            //
            SqlDataReader dr;
            try
            {
                // On a SqlException the command is disposed and a failed ResultInfo tagged
                // DB.SqlSelect is returned, leaving the other fields unchanged.
                dr = cmd.ExecuteReader();
            }
            catch (SqlException err)
            { 
                cmd.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", err);
            }
            // Both outcomes report success; callers tell them apart by the message Data.Found or
            // Data.NotFound.
            if (dr.Read())
            {
                sResult = "Data.Found";
                // A null column leaves the current field value in place, so a reused object can
                // keep earlier values; string columns go through ToString, while the numeric and
                // date casts need exact bigint, int, float and datetime column types.
                if (dr["CariID"] != System.DBNull.Value) m_lngCariID = (long)dr["CariID"];
                if (dr["UcretTipi"] != System.DBNull.Value) m_strUcretTipi = dr["UcretTipi"].ToString() ;
                if (dr["UcretMiktar"] != System.DBNull.Value) m_intUcretMiktar = (int)dr["UcretMiktar"] ;
                if (dr["Maas"] != System.DBNull.Value) m_dblMaas = (double)dr["Maas"] ;
                if (dr["MaasOdeme"] != System.DBNull.Value) m_intMaasOdeme = (int)dr["MaasOdeme"] ;
                if (dr["Gorevi"] != System.DBNull.Value) m_strGorevi = dr["Gorevi"].ToString() ;
                if (dr["BankadanOdenen"] != System.DBNull.Value) m_dblBankadanOdenen = (double)dr["BankadanOdenen"] ;
                if (dr["SGKKurum"] != System.DBNull.Value) m_strSGKKurum = dr["SGKKurum"].ToString() ;
                if (dr["SGKSicilNo"] != System.DBNull.Value) m_strSGKSicilNo = dr["SGKSicilNo"].ToString() ;
                if (dr["FiiliIseGirisTarihi"] != System.DBNull.Value) m_dtmFiiliIseGirisTarihi = (DateTime)dr["FiiliIseGirisTarihi"];   
            }
            else
            { 
                sResult = "Data.NotFound";
            }
            // The reader is closed before returning because a connection without multiple active
            // result sets cannot run another command while a reader is open.
            dr.Close();
            dr.Dispose();
            return new ResultInfo(true, sResult);
        }

        //update of insert the data...
        public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
        {
            //Kayit tipini belirleme işlemi yapıftır... 
            NesneKayit.KayitIslemTipi kayittipi = NesneKayit.KayitIslemTipi.Insert;
            //
            string sResult = "";
            // IsUpdate records which branch was taken, so the row is added to the table only for
            // an insert.
            bool IsUpdate = false;
            //structure must be gotten from database for sql striings...
            SqlDataAdapter da = new SqlDataAdapter("select * from PersonelKarti where CariID=" + m_lngCariID.ToString(), scn);
            // The command builder derives the insert and update statements from this one-CariID
            // select; generating the update command requires the table to have a primary key or
            // unique column.
            SqlCommandBuilder cb = new SqlCommandBuilder(da);
            // Set so that the lookup runs inside the caller's transaction.
            da.SelectCommand.Transaction = trn;

            //Read query...
            DataTable dt = new DataTable();
            DataRow dr ;
            //
            try { da.Fill(dt); }
            catch(SqlException err)
            {
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", err);
            }
            //
            //dt contains the table...
            if (dt.Rows.Count <= 0)
            {
                // When no row exists the card is inserted, and the label DB.SqlInsert also tags
                // the error if the write fails.
                sResult = "DB.SqlInsert";
                // Commands from the builder do not carry the transaction, so it is set on each one
                // before Update runs.
                da.InsertCommand = cb.GetInsertCommand();
                //
                //Transaction getirildi.
                da.InsertCommand.Transaction = trn;
                //
                dr = dt.NewRow();
            }
            else
            {
                //Kayit tipi belirlendi...
                kayittipi= NesneKayit.KayitIslemTipi.Update;
                // Only dt.Rows[0] is edited, so if several rows shared a CariID the others would
                // be left as they are.
                sResult = "DB.SqlUpdate";
                IsUpdate = true;
                da.UpdateCommand = cb.GetUpdateCommand();
                //
                //Transaction getirildi.
                da.UpdateCommand.Transaction = trn;
                //
                dr = dt.Rows[0];
            }
            // Each of these ten columns is written from its field, so the empty strings and zeros
            // from Init are stored rather than nulls; AySabitGun is not written.
            dr["CariID"]=m_lngCariID;
            dr["UcretTipi"]=m_strUcretTipi;
            dr["UcretMiktar"]=m_intUcretMiktar;
            dr["Maas"]=m_dblMaas;
            dr["MaasOdeme"]=m_intMaasOdeme;
            dr["Gorevi"]=m_strGorevi;
            dr["BankadanOdenen"]=m_dblBankadanOdenen;
            dr["SGKKurum"]=m_strSGKKurum;
            dr["SGKSicilNo"]=m_strSGKSicilNo;
            dr["FiiliIseGirisTarihi"]=m_dtmFiiliIseGirisTarihi;

            // An updated row is already in dt and is marked modified by the assignments above, so
            // only a new row is added.
            if (IsUpdate == false) dt.Rows.Add(dr);
            //
            try { da.Update(dt); dt.AcceptChanges();}
            catch(SqlException err)
            {
                // On failure the message is DB.SqlInsert or DB.SqlUpdate, naming the write that
                // was attempted.
                dt.Dispose();
                cb.Dispose();
                da.Dispose();
                return new ResultInfo(false, sResult, err);
            }
            //
            dt.Dispose();
            cb.Dispose();
            da.Dispose();

            //Nesne kayit insert ini edilip geriye donuluyor...
            NesneKayit objkayit = new NesneKayit("Cari", "Personel", m_lngCariID);
            // The log entry records Insert or Update from the branch above, stamped with the
            // current local time, and its Save result becomes this method's result.
            objkayit.KayitIslem = kayittipi;
            objkayit.KayitZamani = DateTime.Now;
            //Nesne kayıt metodu...
            return objkayit.Save(scn,trn);
        }

        #region " InUse ve Delete Metodları"
        //İsminde de belli olduğu üzere nesnenin kullanımda olup olmadıgını
        //kontrol eden public metod...
        //Kontrol noktaları
        // 1. Personel Hareket Dosyasını Kontrol Ediliyor
        // 2. Cari Durumu Kotrol Ediliyor
        // 3. Cari Hareket Kotrol Ediliyor
        // 4. Irsaliye Bilgi İçerisindeki Surucu Bilgileri Kontrol Ediliyor
        //


        public long InUse(SqlConnection scn, SqlTransaction trn)
        {
            // Each query returns 1 or 0, and the method stops at the first 1, so the result is 0
            // for unused, 1 for used, or -1 on any exception; e.g. a card with no PersonelHareket
            // rows but a nonzero CariDurum total returns 1 after the second query.
            long lngUseCount = 0;

            SqlCommand cmd = new SqlCommand();
            cmd.CommandType = System.Data.CommandType.Text ;
            cmd.Connection = scn;
            cmd.Transaction = trn;

            try
            {
                //1. Personel Hareket Dosyasını Kontrol Ediliyor...                
                cmd.CommandText = "if exists (select top 1 * from PersonelHareket where PersonelID=" + m_lngCariID.ToString() + ") select 1 else select 0;";
                // Movement rows are matched by a PersonelID equal to this CariID.
                lngUseCount = lngUseCount + System.Convert.ToInt64(cmd.ExecuteScalar());
                if (lngUseCount > 0) { cmd.Dispose(); return lngUseCount; };

                //2. Cari Durumu Kotrol Ediliyor...
                cmd.CommandText = "if exists (select top 1 * from CariDurum where (ToplamBorc!=0 or ToplamAlacak!=0 or ToplamRiskBorc!=0 or ToplamRiskAlacak!=0)"
                                            + " and CariID=" + m_lngCariID.ToString() + ") select 1 else select 0;";
                // A CariDurum row counts only if at least one of its four totals is nonzero.
                lngUseCount = lngUseCount + System.Convert.ToInt64(cmd.ExecuteScalar());
                if (lngUseCount > 0) { cmd.Dispose(); return lngUseCount; };

                //3. Cari Hareket Kotrol Ediliyor...
                cmd.CommandText = "if exists (select top 1 * from CariHareket where (CariID=" + m_lngCariID.ToString() + " or KarsiCariID=" + m_lngCariID.ToString() + ")) select 1 else select 0;";
                // CariHareket rows match on either CariID or KarsiCariID.
                lngUseCount = lngUseCount + System.Convert.ToInt64(cmd.ExecuteScalar());
                if (lngUseCount > 0) { cmd.Dispose(); return lngUseCount; };

                //4. Irsaliye Bilgi İçerisindeki Surucu Bilgileri Kontrol Ediliyor...                
                cmd.CommandText = "if exists (select top 1 * from IrsaliyeFaturaBilgi where NesneTip='Surucu' and NesneID=" + m_lngCariID.ToString() + ") select 1 else select 0;";
                // IrsaliyeFaturaBilgi rows count only where NesneTip is 'Surucu' and NesneID is
                // this CariID.
                lngUseCount = lngUseCount + System.Convert.ToInt64(cmd.ExecuteScalar());
                //
            }
            catch
            {
                // The bare catch turns any exception, not only SqlException, into -1, so callers
                // must test for -1 separately from a positive count.
                cmd.Dispose();
                return -1;
            }
            cmd.Dispose();
            return lngUseCount;
        }

        public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
        {
            // Deletes by CariID without calling InUse, so any reference check is up to the caller.
            SqlCommand cmdDel = new SqlCommand("delete from PersonelKarti where CariID=" + m_lngCariID.ToString(), scn, trn);
            //
            try { cmdDel.ExecuteNonQuery(); }
            catch (SqlException err)
            {
                cmdDel.Dispose();
                return new ResultInfo(false, "DB.SqlDelete", err);
            }
            // The affected-row count is not examined, so a CariID with no card still gets a Delete
            // log entry.
            cmdDel.Dispose();
            //Nesne kayit delete ini edilip geriye donuluyor...
            NesneKayit objkayit = new NesneKayit("Cari", "Personel", m_lngCariID);
            objkayit.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
            objkayit.KayitZamani = DateTime.Now;
            // After a successful delete, the log save result is the only outcome returned.
            return objkayit.Save(scn,trn);
        }
        #endregion
    }
}
