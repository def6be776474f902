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
			Clear();
		}
		//Database Nesnesinin DataSet Methodu
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			Init();
			string strSql="select * from CariKart";
			//Bir Where ifadesi varsa ekliyoruz
			if(SqlWhere!="") strSql=strSql+" where "+SqlWhere;
			//Bir Order ifadesi varsa ekliyoruz
			if(SqlOrder!="") strSql=strSql+" order by "+SqlOrder;
			strSql			=strSql+";";
			//Tabloyu okuyoruz
			DataTable dt		=new DataTable();
			SqlDataAdapter da	=new SqlDataAdapter(strSql,scn);
			da.SelectCommand.Transaction=trn;
			try
			{
				da.Fill(dt);
			}
			catch (SqlException e)
			{
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",e);
			}
			da.Dispose();
			string MsgStr=dt.Rows.Count.ToString();
			//Tabloyu böleceğimiz değişkeleri tanımlıyoruz
			CariKart dpar;
			//Tablyu tek tek okuyoruz
			foreach (DataRow dr in dt.Rows)
			{
				//Valid olan kolonların hepsini tanımlıyoruz
				dpar	=new CariKart((long)dr["ID"],dr["Kod"].ToString().Trim());
				if(dr["Tip"]!=DBNull.Value)dpar.Tip=(fenvaNix.CariTipi)dr["Tip"];
				if(dr["KisaUnvan"]!=DBNull.Value)dpar.KisaUnvan=dr["KisaUnvan"].ToString().Trim();
				if(dr["ResmiUnvan"]!=DBNull.Value)dpar.ResmiUnvan=dr["ResmiUnvan"].ToString().Trim();
				if(dr["Isim"]!=DBNull.Value)dpar.Isim=dr["Isim"].ToString().Trim();
				if(dr["Soyad"]!=DBNull.Value)dpar.Soyad=dr["Soyad"].ToString().Trim();
				if(dr["VergiDairesi"]!=DBNull.Value)dpar.VergiDairesi=dr["VergiDairesi"].ToString().Trim();
				if(dr["VergiNo"]!=DBNull.Value)dpar.VergiNo=dr["VergiNo"].ToString().Trim();
				if(dr["TCKimlikNo"]!=DBNull.Value)dpar.TCKimlikNo=dr["TCKimlikNo"].ToString().Trim();
				if(dr["Yetkili"]!=DBNull.Value)dpar.Yetkili=dr["Yetkili"].ToString().Trim();
				if(dr["Adres"]!=DBNull.Value)dpar.Adres=dr["Adres"].ToString().Trim();
				if(dr["Ilce"]!=DBNull.Value)dpar.Ilce=dr["Ilce"].ToString().Trim();
				if(dr["Il"]!=DBNull.Value)dpar.Il=dr["Il"].ToString().Trim();
				if(dr["PostaKodu"]!=DBNull.Value)dpar.PostaKodu=dr["PostaKodu"].ToString().Trim();
				if(dr["UlkeKodu"]!=DBNull.Value)dpar.UlkeKodu=dr["UlkeKodu"].ToString().Trim();
				if(dr["Telefon"]!=DBNull.Value)dpar.Telefon=dr["Telefon"].ToString().Trim();
				if(dr["Faks"]!=DBNull.Value)dpar.Faks=dr["Faks"].ToString().Trim();
				if(dr["GSM"]!=DBNull.Value)dpar.GSM=dr["GSM"].ToString().Trim();
				if(dr["EPosta"]!=DBNull.Value)dpar.EPosta=dr["EPosta"].ToString().Trim();
				if(dr["Bolge"]!=DBNull.Value)dpar.Bolge=dr["Bolge"].ToString().Trim();
				if(dr["KrediLimiti"]!=DBNull.Value)dpar.KrediLimiti=(double)dr["KrediLimiti"];
				if(dr["RiskLimiti"]!=DBNull.Value)dpar.RiskLimiti=(double)dr["RiskLimiti"];
				if(dr["VadeGun"]!=DBNull.Value)dpar.VadeGun=(int)dr["VadeGun"];
				if(dr["OdemeGun"]!=DBNull.Value)dpar.OdemeGun=(fenvaNix.CariKart.CariOdemeGun)dr["OdemeGun"];
				if(dr["OzelKod1"]!=DBNull.Value)dpar.OzelKod1=dr["OzelKod1"].ToString().Trim();
				if(dr["OzelKod2"]!=DBNull.Value)dpar.OzelKod2=dr["OzelKod2"].ToString().Trim();
				if(dr["OzelKod3"]!=DBNull.Value)dpar.OzelKod3=dr["OzelKod3"].ToString().Trim();
				if(dr["OzelKod4"]!=DBNull.Value)dpar.OzelKod4=dr["OzelKod4"].ToString().Trim();
				if(dr["OzelKod5"]!=DBNull.Value)dpar.OzelKod5=dr["OzelKod5"].ToString().Trim();
				if(dr["KDVSekli"]!=DBNull.Value)dpar.KDVSekli=(fenvaNix.CariKart.CariKDVSekli)dr["KDVSekli"];
				if(dr["MHKAlici"]!=DBNull.Value)dpar.MHKAlici=dr["MHKAlici"].ToString().Trim();
				if(dr["MHKSatici"]!=DBNull.Value)dpar.MHKSatici=dr["MHKSatici"].ToString().Trim();
				if(dr["CariAktif"]!=DBNull.Value)dpar.CariAktif=(bool)dr["CariAktif"];
				if(dr["CariRapor"]!=DBNull.Value)dpar.CariRapor=(bool)dr["CariRapor"];
				if(dr["EFatura"]!=DBNull.Value)dpar.EFatura=(int)dr["EFatura"];
				if(dr["EFaturaAlias"]!=DBNull.Value)dpar.EFaturaAlias=dr["EFaturaAlias"].ToString().Trim();
				if(dr["EFaturaOdeyenVKN"]!=DBNull.Value)dpar.EFaturaOdeyenVKN=dr["EFaturaOdeyenVKN"].ToString().Trim();
				if(dr["EIrsaliye"]!=DBNull.Value)dpar.EIrsaliye=(int)dr["EIrsaliye"];
				if(dr["EIrsaliyeAlias"]!=DBNull.Value)dpar.EIrsaliyeAlias=dr["EIrsaliyeAlias"].ToString().Trim();
				if(dr["CevreselParametre"]!=DBNull.Value)dpar.CevreselParametre=dr["CevreselParametre"].ToString().Trim();
				if(dr["Siparis"]!=DBNull.Value)dpar.Siparis=(bool)dr["Siparis"];
				if(dr["HizmetNo"]!=DBNull.Value)dpar.HizmetNo=dr["HizmetNo"].ToString().Trim();
				if(dr["DisAktarimKod"]!=DBNull.Value)dpar.DisAktarimKod=dr["DisAktarimKod"].ToString().Trim();
				this.Add(dpar);
			}
			dt.Dispose();
			return new ResultInfo(true,MsgStr,null);
		}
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
			get {	int index=IndexOf(Kod);
				if(index<0)return null;
				return base[index];}
		}
	}
	// *****************************************
	// CariKart List End Class
}
