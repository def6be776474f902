using System;
using System.Data.SqlClient;
using System.Globalization;

namespace priraTia
{
	public class Araclar
	{
		/// <summary>
		/// Rounds to the given number of decimals, a half away from zero, as the decimal value is
		/// written: 2.675 becomes 2.68.
		/// </summary>
		public static double SayiYuvarla(double Sayi,int Hane)
		{
			return (double)Math.Round((decimal)Sayi,Hane,MidpointRounding.AwayFromZero);
		}//end of SayiYuvarla()

		/// <summary>
		/// The number of decimals of a quantity in the unit, from the parameter Stok/MiktarOndalik.[unit];
		/// Varsayilan where the unit has none.
		/// </summary>
		public static int PrmStk_MiktarOndalikGetir(SqlConnection scn,SqlTransaction trn,string Birim,int Varsayilan)
		{
			Parametre prm=new Parametre(scn,trn,"Stok","MiktarOndalik."+Birim);
			if (prm.VeriTipi=="") return Varsayilan;
			return Convert.ToInt32(prm.SayisalDeger);
		}//end of PrmStk_MiktarOndalikGetir()

		/// <summary>
		/// The date cut to whole seconds. Keys are looked up by their date written to the second, so
		/// Save stores a date key this way.
		/// </summary>
		public static DateTime TamSaniye(DateTime Tarih)
		{
			return Tarih.AddTicks(-(Tarih.Ticks % TimeSpan.TicksPerSecond));
		}//end of TamSaniye()

		/// <summary>
		/// True when the date falls on or before the system lock date, the parameter Sistem/KilitTarihi;
		/// nothing is locked while it is not set.
		/// </summary>
		public static bool SistemKilitKontrol(SqlConnection scn,SqlTransaction trn,DateTime Tarih)
		{
			Parametre prm=new Parametre(scn,trn,"Sistem","KilitTarihi");
			return Tarih.Date<=prm.TarihSaatDeger.Date;
		}//end of SistemKilitKontrol()

		/// <summary>
		/// The sum of a column of a table over the rows of the where; 0 where there are none.
		/// </summary>
		public static double ToplamGetir(SqlConnection scn,SqlTransaction trn,string Saha,string Tablo,string SqlWhere)
		{
			String strSql="select sum("+Saha+") from "+Tablo;
			if (SqlWhere!="") strSql=strSql+" where "+SqlWhere;
			SqlCommand cmd=new SqlCommand(strSql,scn,trn);
			object objToplam;
			try
			{
				objToplam=cmd.ExecuteScalar();
			}
			catch (SqlException)
			{
				objToplam=null;
			}
			cmd.Dispose();
			return (objToplam==null || objToplam==DBNull.Value) ? 0 : Convert.ToDouble(objToplam);
		}//end of ToplamGetir()

		/// <summary>
		/// Upper case by English rules, whatever the culture: "i" becomes "I", not "İ".
		/// </summary>
		public static string MetinBuyutEN(string Metin)
		{
			return (Metin ?? "").ToUpper(CultureInfo.GetCultureInfo("en-US"));
		}//end of MetinBuyutEN()
	}//end of class Araclar
}//end of namespace priraTia
