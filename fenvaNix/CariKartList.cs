/*
 * Loads rows of the CariKart table into this list of CariKart objects and looks them up by Kod.
 * Load builds a select from the caller's where and order fragments and runs it on the given
 * connection and transaction. It maps each row to a CariKart, skipping any column that holds
 * DBNull. On success it returns a ResultInfo whose message is the row count, and on a SqlException
 * it returns a failed ResultInfo. The string indexer and IndexOf(string) then search the loaded
 * items by Kod.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{
	// CariKart List Begin Class
	// *****************************************
	public class CariKartList : System.Collections.Generic.List<CariKart>
	{
		public void Init()
		{
			// Load calls this first, so a reload replaces the items instead of appending to them.
			Clear();
		}
		//Database Nesnesinin DataSet Methodu
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			Init();
			// Each fragment is appended exactly as given, and an empty one skips its clause. For
			// example, SqlWhere "Kod='A'" and an empty SqlOrder give "select * from CariKart where
			// Kod='A';".
			string strSql="select * from CariKart";
			//Bir Where ifadesi varsa ekliyoruz
			if(SqlWhere!="") strSql=strSql+" where "+SqlWhere;
			//Bir Order ifadesi varsa ekliyoruz
			if(SqlOrder!="") strSql=strSql+" order by "+SqlOrder;
			strSql			=strSql+";";
			//Tabloyu okuyoruz
			DataTable dt		=new DataTable();
			SqlDataAdapter da	=new SqlDataAdapter(strSql,scn);
			// Binding the command to the caller's transaction lets the select run inside it,
			// because SqlClient rejects a command on a connection with a pending transaction
			// unless the command carries that transaction.
			da.SelectCommand.Transaction=trn;
			try
			{
				da.Fill(dt);
			}
			catch (SqlException e)
			{
				// The list is already empty here because Init ran, so a failed load leaves no
				// items. Exceptions other than SqlException are not caught and propagate.
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",e);
			}
			da.Dispose();
			// The success message is the row count as text, for example "12".
			string MsgStr=dt.Rows.Count.ToString();
			//Tabloyu böleceğimiz değişkeleri tanımlıyoruz
			CariKart obj;
			//Tablyu tek tek okuyoruz
			foreach (DataRow dr in dt.Rows)
			{
				//Valid olan kolonların hepsini tanımlıyoruz
				obj	=new CariKart((long)dr["ID"],dr["Kod"].ToString().Trim());
				// ID and Kod are read without DBNull checks, so those columns must not be null.
				// Every other field keeps its default when its column is DBNull.
				if(dr["Tip"]!=DBNull.Value)obj.Tip=(fenvaNix.CariTipi)dr["Tip"];
				if(dr["KisaUnvan"]!=DBNull.Value)obj.KisaUnvan=dr["KisaUnvan"].ToString().Trim();
				if(dr["ResmiUnvan"]!=DBNull.Value)obj.ResmiUnvan=dr["ResmiUnvan"].ToString().Trim();
				if(dr["Isim"]!=DBNull.Value)obj.Isim=dr["Isim"].ToString().Trim();
				if(dr["Soyad"]!=DBNull.Value)obj.Soyad=dr["Soyad"].ToString().Trim();
				if(dr["VergiDairesi"]!=DBNull.Value)obj.VergiDairesi=dr["VergiDairesi"].ToString().Trim();
				if(dr["VergiNo"]!=DBNull.Value)obj.VergiNo=dr["VergiNo"].ToString().Trim();
				if(dr["TCKimlikNo"]!=DBNull.Value)obj.TCKimlikNo=dr["TCKimlikNo"].ToString().Trim();
				if(dr["Yetkili"]!=DBNull.Value)obj.Yetkili=dr["Yetkili"].ToString().Trim();
				if(dr["Adres"]!=DBNull.Value)obj.Adres=dr["Adres"].ToString().Trim();
				if(dr["Ilce"]!=DBNull.Value)obj.Ilce=dr["Ilce"].ToString().Trim();
				if(dr["Il"]!=DBNull.Value)obj.Il=dr["Il"].ToString().Trim();
				if(dr["PostaKodu"]!=DBNull.Value)obj.PostaKodu=dr["PostaKodu"].ToString().Trim();
				if(dr["UlkeKodu"]!=DBNull.Value)obj.UlkeKodu=dr["UlkeKodu"].ToString().Trim();
				if(dr["Telefon"]!=DBNull.Value)obj.Telefon=dr["Telefon"].ToString().Trim();
				if(dr["Faks"]!=DBNull.Value)obj.Faks=dr["Faks"].ToString().Trim();
				if(dr["GSM"]!=DBNull.Value)obj.GSM=dr["GSM"].ToString().Trim();
				if(dr["EPosta"]!=DBNull.Value)obj.EPosta=dr["EPosta"].ToString().Trim();
				if(dr["Bolge"]!=DBNull.Value)obj.Bolge=dr["Bolge"].ToString().Trim();
				// Unboxing casts need matching column types: double needs float, int needs int,
				// bool needs bit, and ID's long needs bigint. Any other type throws
				// InvalidCastException.
				if(dr["KrediLimiti"]!=DBNull.Value)obj.KrediLimiti=(double)dr["KrediLimiti"];
				if(dr["RiskLimiti"]!=DBNull.Value)obj.RiskLimiti=(double)dr["RiskLimiti"];
				if(dr["VadeGun"]!=DBNull.Value)obj.VadeGun=(int)dr["VadeGun"];
				if(dr["OdemeGun"]!=DBNull.Value)obj.OdemeGun=(fenvaNix.CariKart.CariOdemeGun)dr["OdemeGun"];
				if(dr["OzelKod1"]!=DBNull.Value)obj.OzelKod1=dr["OzelKod1"].ToString().Trim();
				if(dr["OzelKod2"]!=DBNull.Value)obj.OzelKod2=dr["OzelKod2"].ToString().Trim();
				if(dr["OzelKod3"]!=DBNull.Value)obj.OzelKod3=dr["OzelKod3"].ToString().Trim();
				if(dr["OzelKod4"]!=DBNull.Value)obj.OzelKod4=dr["OzelKod4"].ToString().Trim();
				if(dr["OzelKod5"]!=DBNull.Value)obj.OzelKod5=dr["OzelKod5"].ToString().Trim();
				if(dr["KDVSekli"]!=DBNull.Value)obj.KDVSekli=(fenvaNix.CariKart.CariKDVSekli)dr["KDVSekli"];
				if(dr["MHKAlici"]!=DBNull.Value)obj.MHKAlici=dr["MHKAlici"].ToString().Trim();
				if(dr["MHKSatici"]!=DBNull.Value)obj.MHKSatici=dr["MHKSatici"].ToString().Trim();
				if(dr["CariAktif"]!=DBNull.Value)obj.CariAktif=(bool)dr["CariAktif"];
				if(dr["CariRapor"]!=DBNull.Value)obj.CariRapor=(bool)dr["CariRapor"];
				if(dr["EFatura"]!=DBNull.Value)obj.EFatura=(int)dr["EFatura"];
				if(dr["EFaturaAlias"]!=DBNull.Value)obj.EFaturaAlias=dr["EFaturaAlias"].ToString().Trim();
				if(dr["EFaturaOdeyenVKN"]!=DBNull.Value)obj.EFaturaOdeyenVKN=dr["EFaturaOdeyenVKN"].ToString().Trim();
				if(dr["EIrsaliye"]!=DBNull.Value)obj.EIrsaliye=(int)dr["EIrsaliye"];
				if(dr["EIrsaliyeAlias"]!=DBNull.Value)obj.EIrsaliyeAlias=dr["EIrsaliyeAlias"].ToString().Trim();
				if(dr["CevreselParametre"]!=DBNull.Value)obj.CevreselParametre=dr["CevreselParametre"].ToString().Trim();
				if(dr["Siparis"]!=DBNull.Value)obj.Siparis=(bool)dr["Siparis"];
				if(dr["HizmetNo"]!=DBNull.Value)obj.HizmetNo=dr["HizmetNo"].ToString().Trim();
				if(dr["DisAktarimKod"]!=DBNull.Value)obj.DisAktarimKod=dr["DisAktarimKod"].ToString().Trim();
				// Items are added in row order, so the list follows SqlOrder.
				this.Add(obj);
			}
			dt.Dispose();
			return new ResultInfo(true,MsgStr,null);
		}
		/// <summary>
		/// Scans in list order and returns the index of the first item whose Kod equals the
		/// argument, or -1 if none matches. The comparison is exact and case-sensitive, and Kod
		/// values were trimmed at load.
		/// </summary>
		public int IndexOf(string Kod)
		{
			bool Eq;
			foreach (CariKart itm in this)
			{	Eq=true;
				if(itm.Kod!=Kod)Eq=false;
				if(Eq)return base.IndexOf(itm);
			}
			return -1;
		}
		public virtual CariKart this[string Kod]
		{
			// An unknown Kod yields null instead of an exception. When several items share a Kod,
			// the first one is returned.
			get {	int index=IndexOf(Kod);
				if(index<0)return null;
				return base[index];}
		}
	}
	// *****************************************
	// CariKart List End Class
}
