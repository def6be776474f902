/*
 * Static helpers for account (CariKart) records. Each one runs on the SqlConnection and
 * SqlTransaction that the caller passes in. One group follows dated NesneBaglanti links to do two
 * things: find an account's top parent on a date, or gather every account below a parent and turn
 * that set into a SQL condition. Another group keeps CariDurum running totals per account, date
 * and currency. Each change goes to the top parent and is added to that day's row and to every
 * later row. The rest build, normalize and allocate serial numbers, and work out page counts and
 * ending serials from a print layout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;

using priraTia;

namespace fenvaNix
{
	/// <summary>
	/// Every member is static and no state is kept between calls, so the connection and transaction
	/// travel as arguments every time.
	/// </summary>
	public class CariEkstra
	{
		/// <summary>
		/// Kod_Getir puts each member's name straight into its SQL as a CariHareket column name, so
		/// renaming a member changes the query.
		/// </summary>
		public enum KodSahalari 
		{
			Kod1=1,
			Kod2=2,
			Kod3=3,
			Kod4=4
		}
		/// <summary>
		/// KartKod_Getir uses these names as CariKart column names. The numeric values play no part
		/// in that SQL.
		/// </summary>
		public enum KartKodSahalari 
		{
			OzelKod1=1,
			OzelKod2=2,
			OzelKod3=3,
			OzelKod4=4,
			OzelKod5=5,
			Bolge = 6
		}

		#region *** Guzergah ***
		/// <summary>
		/// Loads the accounts that have an AracGuzergahDetay row for GuzergahID, sorted by each
		/// account's SiraNo within that GuzergahID.
		/// </summary>
		public static CariKartList GuzzergahCariListe(SqlConnection scn,SqlTransaction trn,long GuzergahID,string Kosul)
		{
			CariKartList L=new CariKartList();
			string kosul="ID in (select CariID from AracGuzergahDetay where GuzergahID="+GuzergahID.ToString()+")";
			// Kosul is raw SQL that is wrapped in brackets and joined with and. An empty string
			// adds no extra filter.
			if(Kosul!="") kosul+=" and ("+Kosul+")";
			// The sort key is a correlated subquery on CariKart.ID, so it is evaluated for each
			// loaded account.
			string siralama="(select SiraNo from AracGuzergahDetay where CariID=CariKart.ID and GuzergahID="+GuzergahID.ToString()+")";
			L.Load(scn,trn,kosul,siralama);
			return L;
		}
		#endregion

		#region *** Kapsam ***
		/// <summary>
		/// Walks up the UstCari_ link chain as of Tarih, taking at each step the newest link dated
		/// on or before that day. The walk stops at a link whose HedefID is 0, or at an account
		/// with no such link, and that account is loaded. Example: with links 10→20 and 20→0 before
		/// Tarih, starting at 10 returns account 20.
		/// </summary>
		public static CariKart UstCari_Getir(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih)
		{
			CariKart UstCari=new CariKart();
			NesneBaglantiList NB=new NesneBaglantiList();
			// The brackets in 'UstCari[_]%' make the underscore literal rather than a LIKE
			// wildcard. The date is compared by day through the yyyy-MM-dd text.
			NB.Load(scn,trn,
				"Modul='Cari' and KaynakTip='CariKart'"+
				" and HedefTip like 'UstCari[_]%'"+
				" and KaynakID="+CariID.ToString()+
				" and TarihSaatDeger<='"+Tarih.ToString("yyyy-MM-dd")+"'",
				"TarihSaatDeger desc");

			// With no link at all, the account is its own top parent and the loop does not run.
			if(NB.Count<=0) UstCari.Load(scn,trn,"ID="+CariID.ToString());

			long CariIDTemp=CariID;
			while(NB.Count>0)
			{
				// A link that points to 0 ends the chain at the current account. Clearing NB is
				// what stops the loop.
				if(NB[0].HedefID==0)
				{
					NB.Clear();
					UstCari.Load(scn,trn,"ID="+CariIDTemp.ToString());
				}
				else
				{
					// Only NB[0] is read, so the TarihSaatDeger desc order is what makes the
					// latest link win.
					CariIDTemp=NB[0].HedefID;
					NB.Load(scn,trn,
						"Modul='Cari' and KaynakTip='CariKart'"+
						" and HedefTip like 'UstCari[_]%'"+
						" and KaynakID="+CariIDTemp.ToString()+
						" and TarihSaatDeger<='"+Tarih.ToString("yyyy-MM-dd")+"'",
						"TarihSaatDeger desc");
					if(NB.Count<=0) 
					{
						UstCari.Load(scn,trn,"ID="+CariIDTemp.ToString());
					}
				}
			}
			return UstCari;
		}
		/// <summary>
		/// Same walk as UstCari_Getir, but over links whose HedefTip starts with UstCariFatura_.
		/// The 'UstCari[_]%' pattern does not match these, because F follows UstCari.
		/// </summary>
		public static CariKart UstCariFatura_Getir(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih)
		{
			CariKart UstCari=new CariKart();
			NesneBaglantiList NB=new NesneBaglantiList();
			NB.Load(scn,trn,
				"Modul='Cari' and KaynakTip='CariKart'"+
				" and HedefTip like 'UstCariFatura[_]%'"+
				" and KaynakID="+CariID.ToString()+
				" and TarihSaatDeger<='"+Tarih.ToString("yyyy-MM-dd")+"'",
				"TarihSaatDeger desc");

			if(NB.Count<=0) UstCari.Load(scn,trn,"ID="+CariID.ToString());

			long CariIDTemp=CariID;
			while(NB.Count>0)
			{
				if(NB[0].HedefID==0)
				{
					NB.Clear();
					UstCari.Load(scn,trn,"ID="+CariIDTemp.ToString());
				}
				else
				{
					CariIDTemp=NB[0].HedefID;
					NB.Load(scn,trn,
						"Modul='Cari' and KaynakTip='CariKart'"+
						" and HedefTip like 'UstCariFatura[_]%'"+
						" and KaynakID="+CariIDTemp.ToString()+
						" and TarihSaatDeger<='"+Tarih.ToString("yyyy-MM-dd")+"'",
						"TarihSaatDeger desc");
					if(NB.Count<=0) 
					{
						UstCari.Load(scn,trn,"ID="+CariIDTemp.ToString());
					}
				}
			}
			return UstCari;
		}

		/// <summary>
		/// Adds to AltCariler every account whose latest UstCari_ link up to the end of Tarih
		/// points at UstCari, then recurses into each one. Children are therefore followed
		/// depth-first by their own children. UstCari itself is never added, and the list is not
		/// cleared first, so results accumulate across calls.
		/// </summary>
		public static void UstCari_Kapsam(SqlConnection scn,SqlTransaction trn,CariKart UstCari,DateTime Tarih,CariKartList AltCariler)
		{
			NesneBaglantiList NB=new NesneBaglantiList();
			// All links up to Tarih are loaded in one query, grouped by KaynakID with the newest
			// first. "Before the next day" includes links at any time on Tarih itself.
			NB.Load(scn,trn,
				"Modul='Cari' and KaynakTip='CariKart'"+
				" and HedefTip like 'UstCari[_]%'"+
				" and TarihSaatDeger<'"+Tarih.AddDays(1).ToString("yyyy-MM-dd")+"'",
				"KaynakID,TarihSaatDeger desc");
			long prevID=-1;
			foreach(NesneBaglanti Item in NB)
			{
				// Only the first row of each KaynakID group is tested, which is that account's
				// current link. An account whose older link pointed at UstCari but whose newer
				// link points elsewhere is not counted.
				if(Item.KaynakID!=prevID)
				{
					prevID=Item.KaynakID;
					if(Item.HedefID==UstCari.ID)
					{
						CariKart Cari=new CariKart();
						Cari.Load(scn,trn,"ID="+Item.KaynakID.ToString());
						// An ID of 0 after Load means the linked account did not load, and it is
						// skipped together with its subtree.
						if(Cari.ID>0)
						{
							AltCariler.Add(Cari);
							// Each recursive call runs the full link query again.
							UstCari_Kapsam(scn,trn,Cari,Tarih,AltCariler);
						}
					}
				}
			}
		}
		/// <summary>
		/// Builds a bracketed OR condition covering the account and every descendant found by
		/// UstCari_Kapsam as of Tarih. Example: parent 5 with child 7 and StokHareket true gives
		/// (CariID=5 or CariID=7).
		/// </summary>
		public static string UstCari_KapsamKosul(SqlConnection scn,SqlTransaction trn,CariKart Cari,DateTime Tarih,bool StokHareket)
		{
			string ReturnStr="";
			if(StokHareket)
			{
				CariKartList AltCariler=new CariKartList();
				UstCari_Kapsam(scn,trn,Cari,Tarih,AltCariler);

				ReturnStr="(CariID="+Cari.ID.ToString();
				foreach(CariKart Item in AltCariler) ReturnStr+=" or CariID="+Item.ID.ToString();
				ReturnStr+=")";
			}
			else
			{
				CariKartList AltCariler=new CariKartList();
				UstCari_Kapsam(scn,trn,Cari,Tarih,AltCariler);

				// Outside stock movements, the parent is matched on four columns and each
				// descendant on CariID and KarsiCariID only.
				ReturnStr="(CariID="+Cari.ID.ToString()+" or KarsiCariID="+Cari.ID.ToString()+
						" or UstCariID="+Cari.ID.ToString()+" or KarsiUstCariID="+Cari.ID.ToString();
				foreach(CariKart Item in AltCariler)
					ReturnStr+=" or CariID="+Item.ID.ToString()+" or KarsiCariID="+Item.ID.ToString();
				ReturnStr+=")";
			}
			return ReturnStr;
		}

		/// <summary>
		/// Collects accounts whose latest UstCariFatura_ link up to the end of Tarih points at
		/// UstCari. It uses the same newest-first grouping by KaynakID as UstCari_Kapsam.
		/// </summary>
		public static void UstCariFatura_Kapsam(SqlConnection scn,SqlTransaction trn,CariKart UstCari,DateTime Tarih,CariKartList AltCariler)
		{
			NesneBaglantiList NB=new NesneBaglantiList();
			NB.Load(scn,trn,
				"Modul='Cari' and KaynakTip='CariKart'"+
				" and HedefTip like 'UstCariFatura[_]%'"+
				" and TarihSaatDeger<'"+Tarih.AddDays(1).ToString("yyyy-MM-dd")+"'",
				"KaynakID,TarihSaatDeger desc");
			long prevID=-1;
			foreach(NesneBaglanti Item in NB)
			{
				if(Item.KaynakID!=prevID)
				{
					prevID=Item.KaynakID;
					if(Item.HedefID==UstCari.ID)
					{
						CariKart Cari=new CariKart();
						Cari.Load(scn,trn,"ID="+Item.KaynakID.ToString());
						if(Cari.ID>0)
						{
							AltCariler.Add(Cari);
							UstCari_Kapsam(scn,trn,Cari,Tarih,AltCariler);
						}
					}
				}
			}
		}
		/// <summary>
		/// Same two condition shapes as UstCari_KapsamKosul, with the account set gathered by
		/// UstCariFatura_Kapsam.
		/// </summary>
		public static string UstCariFatura_KapsamKosul(SqlConnection scn,SqlTransaction trn,CariKart Cari,DateTime Tarih,bool StokHareket)
		{
			string ReturnStr="";
			if(StokHareket)
			{
				CariKartList AltCariler=new CariKartList();
				UstCariFatura_Kapsam(scn,trn,Cari,Tarih,AltCariler);

				ReturnStr="(CariID="+Cari.ID.ToString();
				foreach(CariKart Item in AltCariler) ReturnStr+=" or CariID="+Item.ID.ToString();
				ReturnStr+=")";
			}
			else
			{
				CariKartList AltCariler=new CariKartList();
				UstCariFatura_Kapsam(scn,trn,Cari,Tarih,AltCariler);

				ReturnStr="(CariID="+Cari.ID.ToString()+" or KarsiCariID="+Cari.ID.ToString()+
					" or UstCariID="+Cari.ID.ToString()+" or KarsiUstCariID="+Cari.ID.ToString();
				foreach(CariKart Item in AltCariler)
					ReturnStr+=" or CariID="+Item.ID.ToString()+" or KarsiCariID="+Item.ID.ToString();
				ReturnStr+=")";
			}
			return ReturnStr;
		}
		#endregion

		#region *** CariDurum ***
		/// <summary>
		/// Returns the latest CariDurum date for the account and currency. It returns
		/// DateTime.MinValue both when no row exists and when the query throws.
		/// </summary>
		public static DateTime DurumSonKayit(SqlConnection scn,SqlTransaction trn,long CariID,string ParaBirimi)
		{
			DateTime Tarih=DateTime.MinValue;
			object obj=null;
			SqlCommand cmd=new SqlCommand(
				"select max(Tarih) from CariDurum"+
				" where CariID="+CariID.ToString()+
				" and ParaBirimi=@ParaBirimi;",
				scn,trn);
			// A null currency is bound as an empty string, so the parameter always carries a
			// value.
			cmd.Parameters.AddWithValue("@ParaBirimi",ParaBirimi ?? "");
			try {obj=cmd.ExecuteScalar();} catch {cmd.Dispose(); return Tarih;}
			cmd.Dispose();
			if(obj!=null && obj!=DBNull.Value) Tarih=(DateTime)obj;
			return Tarih;
		}
		/// <summary>
		/// Overload that uses the "TL" currency value.
		/// </summary>
		public static DateTime DurumSonKayit(SqlConnection scn,SqlTransaction trn,long CariID)
		{
			return DurumSonKayit(scn,trn,CariID,"TL");
		}

		/// <summary>
		/// ExecuteScalar takes the first row of the date-descending result, which is the ToplamBorc
		/// of the latest row on or before Tarih. The result is 0 when there is no such row and -1
		/// on a query error. The unboxing cast needs the column to come back as a double.
		/// </summary>
		public static double DurumToplamBorc(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih,string ParaBirimi)
		{
			double Deger=0;
			object obj=null;
			SqlCommand cmd=new SqlCommand(
				"select ToplamBorc from CariDurum where CariID="+CariID.ToString()+
				" and Tarih<='"+Tarih.ToString("yyyy-MM-dd")+"'"+
				" and ParaBirimi=@ParaBirimi"+
				" order by Tarih desc;",
				scn,trn);
			cmd.Parameters.AddWithValue("@ParaBirimi",ParaBirimi ?? "");
			try {obj=cmd.ExecuteScalar();} catch {cmd.Dispose(); return -1;}
			cmd.Dispose();
			if(obj!=null && obj!=DBNull.Value) Deger=(double)obj;
			return Deger;
		}
		/// <summary>
		/// Overload that uses the "TL" currency value.
		/// </summary>
		public static double DurumToplamBorc(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih)
		{
			return DurumToplamBorc(scn,trn,CariID,Tarih,"TL");
		}

		/// <summary>
		/// Same lookup as DurumToplamBorc, reading ToplamAlacak, with the same 0 and -1 results.
		/// </summary>
		public static double DurumToplamAlacak(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih,string ParaBirimi)
		{
			double Deger=0;
			object obj=null;
			SqlCommand cmd=new SqlCommand(
				"select ToplamAlacak from CariDurum where CariID="+CariID.ToString()+
				" and Tarih<='"+Tarih.ToString("yyyy-MM-dd")+"'"+
				" and ParaBirimi=@ParaBirimi"+
				" order by Tarih desc;",
				scn,trn);
			cmd.Parameters.AddWithValue("@ParaBirimi",ParaBirimi ?? "");
			try {obj=cmd.ExecuteScalar();} catch {cmd.Dispose(); return -1;}
			cmd.Dispose();
			if(obj!=null && obj!=DBNull.Value) Deger=(double)obj;
			return Deger;
		}
		public static double DurumToplamAlacak(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih)
		{
			return DurumToplamAlacak(scn,trn,CariID,Tarih,"TL");
		}

        /// <summary>
        /// Same lookup as DurumToplamBorc, reading ToplamRiskBorc, with the same 0 and -1 results.
        /// </summary>
        public static double DurumToplamRiskBorc(SqlConnection scn, SqlTransaction trn, long CariID, DateTime Tarih, string ParaBirimi)
        {
            double Deger = 0;
            object obj = null;
            SqlCommand cmd = new SqlCommand(
                "select ToplamRiskBorc from CariDurum where CariID=" + CariID.ToString() +
                " and Tarih<='" + Tarih.ToString("yyyy-MM-dd") + "'" +
                " and ParaBirimi=@ParaBirimi" +
                " order by Tarih desc;",
                scn, trn);
            cmd.Parameters.AddWithValue("@ParaBirimi", ParaBirimi ?? "");
            try { obj = cmd.ExecuteScalar(); } catch { cmd.Dispose(); return -1; }
            cmd.Dispose();
            if (obj != null && obj != DBNull.Value) Deger = (double)obj;
            return Deger;
        }
        public static double DurumToplamRiskBorc(SqlConnection scn, SqlTransaction trn, long CariID, DateTime Tarih)
        {
            return DurumToplamRiskBorc(scn, trn, CariID, Tarih, "TL");
        }

        /// <summary>
        /// Same lookup as DurumToplamBorc, reading ToplamRiskAlacak, with the same 0 and -1
        /// results.
        /// </summary>
        public static double DurumToplamRiskAlacak(SqlConnection scn, SqlTransaction trn, long CariID, DateTime Tarih, string ParaBirimi)
        {
            double Deger = 0;
            object obj = null;
            SqlCommand cmd = new SqlCommand(
                "select ToplamRiskAlacak from CariDurum where CariID=" + CariID.ToString() +
                " and Tarih<='" + Tarih.ToString("yyyy-MM-dd") + "'" +
                " and ParaBirimi=@ParaBirimi" +
                " order by Tarih desc;",
                scn, trn);
            cmd.Parameters.AddWithValue("@ParaBirimi", ParaBirimi ?? "");
            try { obj = cmd.ExecuteScalar(); } catch { cmd.Dispose(); return -1; }
            cmd.Dispose();
            if (obj != null && obj != DBNull.Value) Deger = (double)obj;
            return Deger;
        }
        public static double DurumToplamRiskAlacak(SqlConnection scn, SqlTransaction trn, long CariID, DateTime Tarih)
        {
            return DurumToplamRiskAlacak(scn, trn, CariID, Tarih, "TL");
        }

		/// <summary>
		/// Adds four amounts to the running totals for one currency. If no row exists for the exact
		/// day, one is first seeded with the totals of the latest earlier row. Then every row on or
		/// after Tarih gets the amounts added. Example: day 1 holds Borc 100 and day 5 holds 150.
		/// Posting 20 on day 3 seeds day 3 with 100, then day 3 becomes 120 and day 5 becomes 170.
		/// </summary>
		public static ResultInfo DurumKaydet(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih,
			double Borc,double Alacak,double RiskBorc,double RiskAlacak,string ParaBirimi)
		{
			// A zero account, an empty currency or all-zero amounts count as success, with nothing
			// written.
			if(CariID==0) return new ResultInfo(true,"",null);
			if(ParaBirimi=="") return new ResultInfo(true,"",null);
			if(Borc==0 && Alacak==0 && RiskBorc==0 && RiskAlacak==0) return new ResultInfo(true,"",null);
			CariKart Cari=new CariKart();
			// The account must load, because its Tip and ID go into the change record at the end.
			ResultInfo Result=Cari.Load(scn,trn,"ID="+CariID.ToString());
			if(!Result.Success) return Result;

			// Amounts posted to a child are redirected by recursion to the top parent found as of
			// Tarih. Totals therefore accumulate on that parent, and the parent's call writes the
			// change record.
			CariKart UstCari=UstCari_Getir(scn,trn,CariID,Tarih);
			if(UstCari.ID>0 && UstCari.ID!=CariID)
				return DurumKaydet(scn,trn,UstCari.ID,Tarih,Borc,Alacak,RiskBorc,RiskAlacak,ParaBirimi);

			object obj=null;
			string s_borc="0";
			string s_alacak="0";
			string s_riskborc="0";
			string s_riskalacak="0";
			string sqlstr=
				"select * from CariDurum where CariID="+CariID.ToString()+
				" and Tarih='"+Tarih.ToString("yyyy-MM-dd")+"'"+
				" and ParaBirimi=@ParaBirimi;";
			SqlCommand cmd=new SqlCommand(sqlstr,scn,trn);
			cmd.Parameters.AddWithValue("@ParaBirimi",ParaBirimi ?? "");
			// ExecuteScalar returns the first column of an existing row for that day, or null when
			// there is none.
			try {obj=cmd.ExecuteScalar();}
			catch(SqlException sqlErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.Update",sqlErr);
			}
			if(obj==null || obj==DBNull.Value)
			{
				// These helpers return -1 on a query error, and then no row is seeded.
				double toplamborc=DurumToplamBorc(scn,trn,CariID,Tarih,ParaBirimi);
				double toplamalacak=DurumToplamAlacak(scn,trn,CariID,Tarih,ParaBirimi);
				double toplamriskborc=DurumToplamRiskBorc(scn,trn,CariID,Tarih,ParaBirimi);
				double toplamriskalacak=DurumToplamRiskAlacak(scn,trn,CariID,Tarih,ParaBirimi);
				if(toplamborc==-1 || toplamalacak==-1 || toplamriskborc==-1 || toplamriskalacak==-1)
				{
					cmd.Dispose();
					return new ResultInfo(false,"DB.Update",null);
				}
				// Invariant culture keeps '.' as the decimal separator, so the numbers are valid
				// SQL literals whatever the current culture is.
				s_borc=toplamborc.ToString(CultureInfo.InvariantCulture.NumberFormat);
				s_alacak=toplamalacak.ToString(CultureInfo.InvariantCulture.NumberFormat);
				s_riskborc=toplamriskborc.ToString(CultureInfo.InvariantCulture.NumberFormat);
				s_riskalacak=toplamriskalacak.ToString(CultureInfo.InvariantCulture.NumberFormat);

				// The insert names no columns, so it relies on CariDurum's column order: CariID,
				// Tarih, ParaBirimi, then the four totals. The seeded totals come from the latest
				// earlier row, or 0 for the account's first row.
				sqlstr="insert into CariDurum values("+CariID.ToString()+",'"+Tarih.ToString("yyyy-MM-dd")+
					"',@ParaBirimi,"+s_borc+","+s_alacak+","+s_riskborc+","+s_riskalacak+");";
				cmd.CommandText=sqlstr;
				try {obj=cmd.ExecuteScalar();}
				catch(SqlException sqlErr)
				{
					cmd.Dispose();
					return new ResultInfo(false,"DB.Insert",sqlErr);
				}
			}

			s_borc=Borc.ToString(CultureInfo.InvariantCulture.NumberFormat);
			s_alacak=Alacak.ToString(CultureInfo.InvariantCulture.NumberFormat);
			s_riskborc=RiskBorc.ToString(CultureInfo.InvariantCulture.NumberFormat);
			s_riskalacak=RiskAlacak.ToString(CultureInfo.InvariantCulture.NumberFormat);

			// Tarih>= applies the change to the row for that day and to every later-dated row,
			// which keeps each later balance cumulative.
			sqlstr  ="update CariDurum set ToplamBorc=ToplamBorc+"+s_borc+",ToplamAlacak=ToplamAlacak+"+s_alacak;
			sqlstr +=",ToplamRiskBorc=ToplamRiskBorc+"+s_riskborc+",ToplamRiskAlacak=ToplamRiskAlacak+"+s_riskalacak;
			sqlstr +=" where CariID="+CariID.ToString()+
				" and Tarih>='"+Tarih.ToString("yyyy-MM-dd")+"' and ParaBirimi=@ParaBirimi;";
			cmd.CommandText=sqlstr;
			try {cmd.ExecuteNonQuery();}
			catch(SqlException sqlErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.Update",sqlErr);
			}
			cmd.Dispose();

			// The change is recorded against the account whose rows were updated.
			NesneKayit NK=new NesneKayit("CariDurum",Cari.Tip.ToString(),Cari.ID);
			NK.KayitIslem=NesneKayit.KayitIslemTipi.Update;
			NK.KayitZamani=DateTime.Now;
			Result=NK.Save(scn,trn);

			return Result;
		}
		/// <summary>
		/// Overload that uses the "TL" currency value.
		/// </summary>
		public static ResultInfo DurumKaydet(SqlConnection scn,SqlTransaction trn,long CariID,DateTime Tarih,
			double Borc,double Alacak,double RiskBorc,double RiskAlacak)
		{
			return DurumKaydet(scn,trn,CariID,Tarih,Borc,Alacak,RiskBorc,RiskAlacak,"TL");
		}
		#endregion

		#region *** Ekstra ***
		/// <summary>
		/// Builds a three-character prefix plus nine digits. The first three characters must be one
		/// uppercase letter followed by two uppercase letters or digits, or the result is empty;
		/// nothing is uppercased first. The remainder is parsed, and an unparsable, negative or
		/// over-nine-digit value becomes 0. Example: 'ABC123' gives 'ABC000000123'.
		/// </summary>
		public static string EIrsFatSeriNo(string sno)
		{
			if (sno.Length < 3) return "";
			string s1 = sno.Substring(0, 3);
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex("[A-Z]{1}[A-Z0-9]{2}");
			if (! r.IsMatch(s1))
				return "";

			long l = 0;
			if (sno.Length > 3)
				long.TryParse(sno.Substring(3), out l);
			if (l < 0 || l > 999999999)
				l = 0;

			return s1 + l.ToString("000000000");
		}
		/// <summary>
		/// With eif set, the stricter EIrsFatSeriNo rules apply. Otherwise, after
		/// Araclar.MetinBuyutEN, digits anywhere are collected as the number. Letters, space,
		/// underscore and hyphen form the prefix only until the first digit, and any other
		/// characters are dropped. Example: 'AB-12X3' gives 'AB-000000123'.
		/// </summary>
		public static string IrsFatSeriNo(string sno,bool eif=false)
		{
			if (eif)
				return EIrsFatSeriNo(sno);

			string s1="";
			string s2="";

			string snoUpper=Araclar.MetinBuyutEN(sno);

			string strNumeric="0123456789";
			string strAlpha=" _-ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			bool lastCharWasNumeric=false;
			foreach(char c in snoUpper.ToCharArray())
			{
				if(strNumeric.IndexOf(c)>=0)
				{
					s2+=c.ToString();
					lastCharWasNumeric=true;
				}
				else if(!lastCharWasNumeric && strAlpha.IndexOf(c)>=0)
				{
					s1+=c.ToString();
				}
			}
			// More than nine digits turns s2 into zeros, which parse to 0.
			if(s2.Length>9) s2="000000000";
			while(s1.Length<3) s1+=" ";
			if(s1.Length>3) s1=s1.Substring(0,3);

			long L=0;
			Int64.TryParse(s2,out L);

			return s1+L.ToString("000000000");
		}
		/// <summary>
		/// Same split as IrsFatSeriNo, but with a two-character prefix and six digits. More than
		/// six digits becomes 0. Example: 'AB12' gives 'AB000012'.
		/// </summary>
		public static string EvrakSeriNo(string sno)
		{
			string s1="";
			string s2="";

			string snoUpper=Araclar.MetinBuyutEN(sno);

			string strNumeric="0123456789";
			string strAlpha=" _-ABCDEFGHIJKLMNOPQRSTUVWXYZ";
			bool lastCharWasNumeric=false;
			foreach(char c in snoUpper.ToCharArray())
			{
				if(strNumeric.IndexOf(c)>=0)
				{
					s2+=c.ToString();
					lastCharWasNumeric=true;
				}
				else if(!lastCharWasNumeric && strAlpha.IndexOf(c)>=0)
				{
					s1+=c.ToString();
				}
			}
			if(s2.Length>6) s2="000000000";
			while(s1.Length<2) s1+=" ";
			if(s1.Length>2) s1=s1.Substring(0,2);

			long L=0;
			Int64.TryParse(s2,out L);

			return s1+L.ToString("000000");
		}

		/// <summary>
		/// Finds the next free MakbuzSNo in a two-character series for one IslemTipi, across
		/// CariHareket rows from Makbuz or Sevkiyat sources. Without a start it takes the highest
		/// number plus one. With a start it counts up from Baslangic until a number is unused. The
		/// result is empty on a query error or past six digits.
		/// </summary>
		public static string MakbuzSeriNoBul(SqlConnection scn,SqlTransaction trn,
			CariHareket.CariIslemTipi IslemTipi,string Seri,long Baslangic)
		{
			string s1=Seri.ToUpperInvariant();
			while(s1.Length<2) s1+=" ";
			if(s1.Length>2) s1=s1.Substring(0,2);

			long l2=0;
			object obj=null;
			if(Baslangic<=0)
			{
				SqlCommand cmd=new SqlCommand(
					"select max(MakbuzSNo) "+
					" from CariHareket"+
					" where (KaynakTip='Makbuz' or KaynakTip like 'Sevkiyat%')"+
					" and IslemTipi="+((int)IslemTipi).ToString()+
					" and (MakbuzSNo like @Seri);",
					scn,trn);
				cmd.Parameters.AddWithValue("@Seri",s1+"%");
				try {obj=cmd.ExecuteScalar();}
				catch  {obj=null;}
				cmd.Dispose();

				// A null result means the query threw, because an empty match gives DBNull
				// instead.
				if(obj==null) return "";

				// With no existing number the value stays 0, so the first number is 1. Otherwise
				// the digits after the two-character prefix are read, so 'AB000041' leads to 42.
				if(obj!=DBNull.Value) l2=Convert.ToInt64(obj.ToString().Substring(2));
				l2++;
			}
			else
			{
				l2=Baslangic;
				CariHareketList L=new CariHareketList();
				L.Load(scn,trn,
					"(KaynakTip='Makbuz' or KaynakTip like 'Sevkiyat%')"+
					" and IslemTipi="+((int)IslemTipi).ToString()+
					" and (MakbuzSNo like '"+s1.Replace("'","''")+l2.ToString("000000")+"%')",""
					);
				// Each pass reloads to test the next number. The loop ends at the first number
				// that no row uses.
				while(L.Count>0)
				{
					l2++;
					L.Load(scn,trn,
						"(KaynakTip='Makbuz' or KaynakTip like 'Sevkiyat%')"+
						" and IslemTipi="+((int)IslemTipi).ToString()+
						" and (MakbuzSNo like '"+s1.Replace("'","''")+l2.ToString("000000")+"%')",""
						);
				}
				if(l2>999999) return "";
			}
			if(l2>999999) return "";

			return s1+l2.ToString("000000");
		}
		/// <summary>
		/// Finds the next IrsaliyeFatura serial for a series, year and Tip. SeriNo is matched
		/// against the padded three-character series followed by Yil as four digits.
		/// </summary>
		public static string IrsFatSeriNoBul(SqlConnection scn,SqlTransaction trn,
			IrsaliyeFatura.EvrakTipi EvrakTip,string Seri,int Yil,long Baslangic)
		{
			string s1=Seri.ToUpperInvariant();
			while(s1.Length<3) s1+=" ";
			if(s1.Length>3) s1=s1.Substring(0,3);
			s1+=Yil.ToString("0000");

			long l1=Baslangic;
			object obj=null;
			if(Baslangic<=0)
			{
				SqlCommand cmd=new SqlCommand(
					"select max(BitisSeriNo)"+
					" from IrsaliyeFatura"+
					" where SeriNo like @Seri"+
					" and Tip="+((int)EvrakTip).ToString(),
					scn,trn);
				cmd.Parameters.AddWithValue("@Seri",s1+"%");
				try {obj=cmd.ExecuteScalar();}
				catch  {cmd.Dispose(); return "";}
				cmd.Dispose();

				// max(BitisSeriNo) is used so that multi-page documents, which take a range of
				// numbers, are skipped over. The number is read after the first seven characters.
				if(obj!=null && obj!=DBNull.Value) l1=Convert.ToInt64(obj.ToString().Substring(7));
				l1++;
			}
			else
			{
				l1=Baslangic;
				IrsaliyeFaturaList L=new IrsaliyeFaturaList();
				string sno=s1+ l1.ToString("000000000");
				// A starting serial is taken as busy when it lies inside any row's
				// SeriNo–BitisSeriNo range. In that case the search falls back to the
				// highest-plus-one result.
				L.Load(scn,trn,
					"SeriNo<='"+sno.Replace("'","''")+"' and BitisSeriNo>='"+sno.Replace("'","''")+"'"+
					" and Tip="+((int)EvrakTip).ToString(),"SeriNo");
				if(L.Count>0)
				{
					sno=IrsFatSeriNoBul(scn,trn,EvrakTip,Seri,Yil,0);
					if(sno=="") return "";
					// The fallback's numeric part begins after its three-character prefix.
					l1=Convert.ToInt64(sno.Substring(3));
				}
				if(l1>999999999) return "";
			}
			if(l1>999999999) return "";

			return s1.Substring(0,3)+l1.ToString("000000000");
		}
		/// <summary>
		/// Sets the ending number by page count. For example, 25 lines with a 10-line layout gives
		/// 3 pages, so the number after the 7th character ends at the start plus 2. E-invoices
		/// stay at one page, and so does a layout that cannot be read or that has no line for an
		/// item beside its subtotal line.
		/// </summary>
		public static void IrsFatBitisBul(IrsaliyeFatura Evrak,EvrakDizayn Dizayn,EvrakKalemList Kalemler)
		{
			// The defaults of one page, with the ending serial equal to the start, stand whenever
			// the tests below do not change them.
			Evrak.BitisSeriNo=Evrak.SeriNo;
			Evrak.SayfaSayi=1;

            if (Evrak.EFatura > 0) return;

			int sonSatirVar=0;
			int kalemSayi=0;
			int dizaynSayi=0;

			kalemSayi=Kalemler.Count;

			DataSet xmltaslaktemp=null;
			try
			{
				using(StringReader stringReader=new StringReader(Dizayn.EvrakTaslak))
				{
					xmltaslaktemp=new DataSet();
					xmltaslaktemp.ReadXml(stringReader);
				}
			}
			catch 
			{
				xmltaslaktemp=null;
			}
			if(xmltaslaktemp!=null && xmltaslaktemp.Tables.Count>=2)
			{
				// The first table's first row gives KalemUst and KalemAlt, and both ends count, so
				// 5 to 14 gives 10 item lines per page.
				DataRow Dr=xmltaslaktemp.Tables[0].Rows[0];
				dizaynSayi=Convert.ToInt32(Dr["KalemAlt"])-Convert.ToInt32(Dr["KalemUst"])+1;

				DataRow[] rowsSonSatir=xmltaslaktemp.Tables[1].Select("Veri='Ara Toplam'");
				sonSatirVar=(rowsSonSatir.Length>0) ? 1 : 0;
			}

			// An unread layout leaves dizaynSayi at 0, so this test fails. After the optional
			// decrement the divisor is at least 1.
			if(kalemSayi>dizaynSayi && dizaynSayi>sonSatirVar)
			{
				if(sonSatirVar==1)
					dizaynSayi--;

				if((kalemSayi % dizaynSayi)==0)
					Evrak.SayfaSayi=kalemSayi / dizaynSayi;
				else
					Evrak.SayfaSayi=kalemSayi / dizaynSayi+1;
			}

			if(Evrak.SayfaSayi>1)
			{
				// Example: a SeriNo whose last nine digits are 000000050, printed on 3 pages,
				// gives a BitisSeriNo ending in 000000052 with the same first seven characters.
				Int64 l2=Convert.ToInt64(Evrak.SeriNo.Substring(7))+Evrak.SayfaSayi-1;
				Evrak.BitisSeriNo=Evrak.SeriNo.Substring(0,7)+l2.ToString("000000000");
			}
			
			if(xmltaslaktemp!=null) xmltaslaktemp.Dispose();
		}

		/// <summary>
		/// Same scheme as IrsFatSeriNoBul for CariEvrak, with a two-character prefix, six digits
		/// and no year. A start that falls between any row's SeriNo and BitisSeriNo falls back to
		/// the highest number plus one.
		/// </summary>
		public static string EvrakSeriNoBul(SqlConnection scn,SqlTransaction trn,
			CariEvrak.EvrakTipi EvrakTip,string Seri,long Baslangic)
		{
			string s1=Seri.ToUpperInvariant();
			while(s1.Length<2) s1+=" ";
			if(s1.Length>2) s1=s1.Substring(0,2);

			long l1=0;
			object obj=null;
			if(Baslangic<=0)
			{
				SqlCommand cmd=new SqlCommand(
					"select max(BitisSeriNo)"+
					" from CariEvrak"+
					" where SeriNo like @Seri"+
					" and Tip="+((int)EvrakTip).ToString(),
					scn,trn);
				cmd.Parameters.AddWithValue("@Seri",s1+"%");
				try {obj=cmd.ExecuteScalar();}
				catch  {cmd.Dispose(); return "";}
				cmd.Dispose();

				// An empty table leaves 0 here, so the first number handed out is 1.
				if(obj!=null && obj!=DBNull.Value) l1=Convert.ToInt64(obj.ToString().Substring(2));
				l1++;
			}
			else
			{
				l1=Baslangic;
				CariEvrakList L=new CariEvrakList();
				L.Load(scn,trn,
					"('"+s1.Replace("'","''")+l1.ToString("000000")+"' between SeriNo and BitisSeriNo)"+
					" and Tip="+((int)EvrakTip).ToString(),"");
				if(L.Count>0)
				{
					string sno=EvrakSeriNoBul(scn,trn,EvrakTip,Seri,0);
					if(sno=="") return "";
					l1=Convert.ToInt64(sno.Substring(2));
				}
				if(l1>999999) return "";
			}
			if(l1>999999) return "";

			return s1+l1.ToString("000000");
		}
		/// <summary>
		/// Overload that always takes the highest-plus-one path.
		/// </summary>
		public static string EvrakSeriNoBul(SqlConnection scn,SqlTransaction trn,
			CariEvrak.EvrakTipi EvrakTip,string Seri)
		{
			return EvrakSeriNoBul(scn,trn,EvrakTip,Seri,0);
		}
		/// <summary>
		/// Counts only lines whose SatirTip is 0 or 1 and divides by the item-area height from the
		/// Yazdirma table, rounding up. SayfaSayi stays 0 when everything fits. An unread layout
		/// leaves the height at 1, so each counted line becomes a page. Example: 25 lines at height
		/// 10 give 3 pages.
		/// </summary>
		public static void EvrakBitisBul(CariEvrak Evrak,EvrakDizayn Dizayn,EvrakKalemList Kalemler)
		{
			Evrak.BitisSeriNo=Evrak.SeriNo;
			Evrak.SayfaSayi=0;
			int dizaynSayi=1;
			int kalemSayi=0;

			foreach(EvrakKalem Item in Kalemler)
				if(Item.SatirTip==0 || Item.SatirTip==1) kalemSayi++;

			DataSet xmltaslaktemp=null;
			try
			{
				using(StringReader stringReader=new StringReader(Dizayn.EvrakTaslak))
				{
					xmltaslaktemp=new DataSet();
					xmltaslaktemp.ReadXml(stringReader);
				}
			}
			catch 
			{
				xmltaslaktemp=null;
			}
			if(xmltaslaktemp!=null)
			{
				DataRow Dr=xmltaslaktemp.Tables["Yazdirma"].Rows[0];
				dizaynSayi=Convert.ToInt32(Dr["KalemAlt"])-Convert.ToInt32(Dr["KalemUst"])+1;
			}

			if(kalemSayi>dizaynSayi)
			{
				if((kalemSayi % dizaynSayi)==0)
					Evrak.SayfaSayi=kalemSayi / dizaynSayi;
				else
					Evrak.SayfaSayi=kalemSayi / dizaynSayi+1;
			}

			if(Evrak.SayfaSayi>1)
			{
				Int64 l2=Convert.ToInt64(Evrak.SeriNo.Substring(2))+Evrak.SayfaSayi-1;
				// The numeric part follows the two-character prefix and is written back as six
				// digits.
				Evrak.BitisSeriNo=Evrak.SeriNo.Substring(0,2)+l2.ToString("000000");
			}
			
			if(xmltaslaktemp!=null) xmltaslaktemp.Dispose();
		}

		/// <summary>
		/// Renumbers the document lines from 0 upward in their current SatirNo order. A collision
		/// with an existing lower number during the renumbering would affect two rows.
		/// Each line's detail row moves with its line.
		/// </summary>
		public static ResultInfo EvrakSatirNoSirala(SqlConnection scn,SqlTransaction trn,string KaynakTip,long KaynakID)
		{
			SqlCommand cmd1=new SqlCommand("",scn,trn);
			cmd1.Parameters.AddWithValue("@KaynakTip",KaynakTip ?? "");
			string sqlstr="";

			EvrakKalemList EKL = new EvrakKalemList();
			// The list is loaded in SatirNo order and keeps the old numbers, which both update
			// passes use to find their rows.
			EKL.Load(scn,trn,"KaynakTip='"+(KaynakTip ?? "").Replace("'","''")+"' and KaynakID="+KaynakID.ToString(),"SatirNo");
			for(int i=0;i<EKL.Count;i++)
			{
				sqlstr="update EvrakKalem set SatirNo="+i.ToString()+
					" where KaynakTip=@KaynakTip and KaynakID="+KaynakID.ToString()+
					" and SatirNo="+EKL[i].SatirNo.ToString();
				cmd1.CommandText=sqlstr;
				// A failure returns at once. Updates already made stay inside trn, for the caller
				// to commit or roll back.
				try {cmd1.ExecuteNonQuery();}
				catch {cmd1.Dispose(); return new ResultInfo(false,"",null);}
			}

			// EKL still holds each line's old number. A line's detail row has the line's key
			// (EvrakTip, EvrakTarih, EvrakSeriNo, CariID or 0, SatirNo) and moves with the line.
			for(int i=0;i<EKL.Count;i++)
			{
				sqlstr="update EvrakKalemDetay set SatirNo="+i.ToString()+
					" where EvrakTip=@EvrakTip and EvrakTarih=@EvrakTarih and EvrakSeriNo=@EvrakSeriNo"+
					" and (CariID=0 or CariID=@CariID) and SatirNo="+EKL[i].SatirNo.ToString();
				// Parameters are cleared on every pass, so @KaynakTip is no longer bound. This
				// query does not use it.
				cmd1.Parameters.Clear();
				cmd1.Parameters.AddWithValue("@EvrakTip",EKL[i].EvrakTip);
				cmd1.Parameters.AddWithValue("@EvrakTarih",EKL[i].EvrakTarih);
				cmd1.Parameters.AddWithValue("@EvrakSeriNo",EKL[i].EvrakSeriNo);
				cmd1.Parameters.AddWithValue("@CariID",EKL[i].CariID);
				cmd1.CommandText=sqlstr;
				try {cmd1.ExecuteNonQuery();}
				catch {cmd1.Dispose(); return new ResultInfo(false,"",null);}
			}

			cmd1.Dispose();
			return new ResultInfo(true,"",null);
		}

		/// <summary>
		/// Lists the distinct values of the chosen Kod column in CariHareket, sorted, for one
		/// account, or for all accounts when CariID is 0 or less. NULL and empty values are dropped
		/// while reading.
		/// </summary>
		public static List<string> Kod_Getir(SqlConnection scn, SqlTransaction trn, KodSahalari Saha, long CariID)
		{
			List<string> Bilgiler = new List<string>();

			string sqlstr = "select distinct " + Saha.ToString() + " from CariHareket";
			if (CariID > 0)
				sqlstr += " where CariID=" + CariID.ToString();
			sqlstr += " order by " + Saha.ToString() + ";";

			SqlCommand cmd = new SqlCommand(sqlstr,scn,trn);
			
			try
			{
				SqlDataReader rd = cmd.ExecuteReader();
				while(rd.Read()) 
				{
					if (rd[0] != DBNull.Value && rd[0].ToString() != "")
						Bilgiler.Add(rd[0].ToString());
				}
				rd.Close();
				rd.Dispose();
			}
			finally
			{
				// finally always disposes the command. The reader is closed only on the normal
				// path.
				cmd.Dispose();
			}
			return Bilgiler;
		}
		/// <summary>
		/// Overload covering all accounts.
		/// </summary>
		public static List<string> Kod_Getir(SqlConnection scn, SqlTransaction trn, KodSahalari Saha)
		{
			return Kod_Getir(scn, trn, Saha, 0);
		}

		/// <summary>
		/// Same as Kod_Getir, over the CariKart column named by KartKodSahalari. A positive CariID
		/// filters on the card's ID.
		/// </summary>
		public static List<string> KartKod_Getir(SqlConnection scn, SqlTransaction trn, KartKodSahalari Saha, long CariID)
		{
			List<string> Bilgiler = new List<string>();

			string sqlstr = "select distinct " + Saha.ToString() + " from CariKart";
			if (CariID > 0)
				sqlstr += " where ID=" + CariID.ToString();
			sqlstr += " order by " + Saha.ToString() + ";";

			SqlCommand cmd = new SqlCommand(sqlstr, scn, trn);

			try
			{
				SqlDataReader rd = cmd.ExecuteReader();
				while (rd.Read())
				{
					if (rd[0] != DBNull.Value && rd[0].ToString() != "")
						Bilgiler.Add(rd[0].ToString());
				}
				rd.Close();
				rd.Dispose();
			}
			finally
			{
				cmd.Dispose();
			}
			return Bilgiler;
		}
		/// <summary>
		/// Overload covering all cards.
		/// </summary>
		public static List<string> KartKod_Getir(SqlConnection scn, SqlTransaction trn, KartKodSahalari Saha)
		{
			return KartKod_Getir(scn, trn, Saha, 0);
		}

		/// <summary>
		/// The next cheque portfolio number is the highest in the series plus one. A query error
		/// returns "".
		/// </summary>
		public static string PortfoySeriNoBul(SqlConnection scn,SqlTransaction trn,string Seri)
		{
			string s1=Seri.ToUpperInvariant();
			while(s1.Length<2) s1+=" ";
			if(s1.Length>2) s1=s1.Substring(0,2);

			long l2=0;
			object obj=null;
			SqlCommand cmd=new SqlCommand(
				"select max(PortfoySNo) from CekSenetKarti"+
				" where PortfoySNo like @Seri" ,
				scn,trn);
			cmd.Parameters.AddWithValue("@Seri",s1+"%");
			try {obj=cmd.ExecuteScalar();}
			catch  {cmd.Dispose(); return "";}
			cmd.Dispose();

			// The digits after the two-character prefix are read. An empty series starts at 1, and
			// nothing caps the count at six digits, so 999999 is followed by 1000000.
			if(obj!=null && obj!=DBNull.Value) l2=Convert.ToInt64(obj.ToString().Substring(2));
			l2++;
	
			return s1+l2.ToString("000000");
		}

		/// <summary>
		/// Same as PortfoySeriNoBul, over BordroSNo in CekSenetHareket, with empty numbers
		/// excluded. A query error returns "", and a count past 999999 yields a seven-digit number.
		/// </summary>
		public static string BordroSeriNoBul(SqlConnection scn,SqlTransaction trn,string Seri)
		{
			string s1=Seri.ToUpperInvariant();
			while(s1.Length<2) s1+=" ";
			if(s1.Length>2) s1=s1.Substring(0,2);

			long l2=0;
			object obj=null;
			SqlCommand cmd=new SqlCommand(
				"select max(BordroSNo) from CekSenetHareket"+
				" where BordroSNo<>'' and BordroSNo like @Seri" ,
				scn,trn);
			cmd.Parameters.AddWithValue("@Seri",s1+"%");
			try {obj=cmd.ExecuteScalar();}
			catch  {cmd.Dispose(); return "";}
			cmd.Dispose();

			if(obj!=null && obj!=DBNull.Value) l2=Convert.ToInt64(obj.ToString().Substring(2));
			l2++;
	
			return s1+l2.ToString("000000");
		}
		#endregion
	}
}
