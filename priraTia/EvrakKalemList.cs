/*
 * Loads EvrakKalem rows into a list of EvrakKalem objects, in the order the query returns them.
 * Load first empties the list, then builds a select from the given where and order-by text, fills
 * a DataTable inside the transaction and turns each row into an object. Each object is made from
 * its five key columns and then filled through its setters. Because the DFiyat and discount
 * setters recompute amounts, the stored amounts are assigned after them and replace what was
 * computed. The result's message is the number of rows read.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	/// <summary>
	/// Load replaces any items held before, and a failed Load leaves the list empty.
	/// </summary>
	public class EvrakKalemList:List<EvrakKalem>
	{
		/// <summary>
		/// Initialize the class
		/// </summary>
		public void Init()
		{
			//Empty the list
			this.Clear();
		}//end of Init()

		/// <summary>
		/// Load the list using specified parameters
		/// </summary>
		public ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere,String SqlOrder)
		{
			//Reinit
			Init();

			String strSql;
			strSql = "select * from EvrakKalem";
			// The where and order-by text go into the SQL as given; pass "" to leave a clause out,
			// because null is not "" and adds an empty clause that the server rejects.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			if (SqlOrder!="") strSql = strSql + " order by " + SqlOrder;
			strSql = strSql + ";";

			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSql,scn);
			// The select must carry trn when the connection has a pending transaction.
			da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				da.Dispose();
				// On failure the list, already emptied, stays empty.
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}
			da.Dispose();

			String strResult;
			// The message is the row count as text, such as "3".
			strResult=dt.Rows.Count.ToString();

			EvrakKalem oEvrakKalem;
			foreach(DataRow dr in dt.Rows)
			{
				// Key columns are cast without a DBNull check, so they must hold values; each cast
				// unboxes and needs the column's exact type, such as long for CariID.
				oEvrakKalem=new EvrakKalem((string)dr["EvrakTip"],(DateTime)dr["EvrakTarih"],(string)dr["EvrakSeriNo"],(long)dr["CariID"],(int)dr["SatirNo"]);

				if(dr["SatirTip"] != System.DBNull.Value) oEvrakKalem.SatirTip=(int)dr["SatirTip"];
				if(dr["DepoID"] != System.DBNull.Value) oEvrakKalem.DepoID=(long)dr["DepoID"];
				if(dr["KarsiDepoID"] != System.DBNull.Value) oEvrakKalem.KarsiDepoID=(long)dr["KarsiDepoID"];
				if(dr["StokID"] != System.DBNull.Value) oEvrakKalem.StokID=(long)dr["StokID"];
				if(dr["BayatStok"] != System.DBNull.Value) oEvrakKalem.BayatStok=(bool)dr["BayatStok"];
				if(dr["StokKod"] != System.DBNull.Value) oEvrakKalem.StokKod=dr["StokKod"].ToString();
				if(dr["StokIsim"] != System.DBNull.Value) oEvrakKalem.StokIsim=dr["StokIsim"].ToString();
				if(dr["GC"] != System.DBNull.Value) oEvrakKalem.GC=dr["GC"].ToString();
				if(dr["Aciklama"] != System.DBNull.Value) oEvrakKalem.Aciklama=dr["Aciklama"].ToString();
				// Quantities, units, currency and Kur go in through plain setters before DFiyat,
				// so its recompute works from them.
				if(dr["Miktar1"] != System.DBNull.Value) oEvrakKalem.Miktar1=(double)dr["Miktar1"];
				if(dr["Birim1"] != System.DBNull.Value) oEvrakKalem.Birim1=dr["Birim1"].ToString();
				if(dr["Miktar2"] != System.DBNull.Value) oEvrakKalem.Miktar2=(double)dr["Miktar2"];
				if(dr["Birim2"] != System.DBNull.Value) oEvrakKalem.Birim2=dr["Birim2"].ToString();
				if(dr["HesapBirim2"] != System.DBNull.Value) oEvrakKalem.HesapBirim2=(bool)dr["HesapBirim2"];
				if(dr["ParaBirimi"] != System.DBNull.Value) oEvrakKalem.ParaBirimi=dr["ParaBirimi"].ToString();
				if(dr["Kur"] != System.DBNull.Value) oEvrakKalem.Kur=(double)dr["Kur"];
				// The VAT rate and the inclusive flag come before DFiyat, whose setter takes VAT
				// out of the price and works out the amounts from them.
				if(dr["KDVYuzde"] != System.DBNull.Value) oEvrakKalem.KDVYuzde=(double)dr["KDVYuzde"];
				if(dr["KDVDahil"] != System.DBNull.Value) oEvrakKalem.KDVDahil=(bool)dr["KDVDahil"];
				if(dr["DFiyat"] != System.DBNull.Value) oEvrakKalem.DFiyat=(double)dr["DFiyat"];
				// The percentage is set first and then the amount, whose setter clears the
				// percentage and derives it again: gross 200 and stored amount 20 give 10,
				// whatever IskontoYuzde held; with a zero gross it ends at 0.
				if(dr["IskontoYuzde"] != System.DBNull.Value) oEvrakKalem.IskontoYuzde=(double)dr["IskontoYuzde"];
				if(dr["DIskontoTutar"] != System.DBNull.Value) oEvrakKalem.DIskontoTutar=(double)dr["DIskontoTutar"];
				// From here the stored price and amounts overwrite the computed ones through plain
				// setters, so the object holds the values as saved.
				if(dr["Fiyat"] != System.DBNull.Value) oEvrakKalem.Fiyat=(double)dr["Fiyat"];
				if(dr["NetTutar"] != System.DBNull.Value) oEvrakKalem.NetTutar=(double)dr["NetTutar"];
				if(dr["DNetTutar"] != System.DBNull.Value) oEvrakKalem.DNetTutar=(double)dr["DNetTutar"];
				if(dr["IskontoTutar"] != System.DBNull.Value) oEvrakKalem.IskontoTutar=(double)dr["IskontoTutar"];
				if(dr["MatrahTutar"] != System.DBNull.Value) oEvrakKalem.MatrahTutar=(double)dr["MatrahTutar"];
				if(dr["DMatrahTutar"] != System.DBNull.Value) oEvrakKalem.DMatrahTutar=(double)dr["DMatrahTutar"];
				if(dr["KDVTutar"] != System.DBNull.Value) oEvrakKalem.KDVTutar=(double)dr["KDVTutar"];
				if(dr["DKDVTutar"] != System.DBNull.Value) oEvrakKalem.DKDVTutar=(double)dr["DKDVTutar"];
				if(dr["TevkifatKod"] != System.DBNull.Value) oEvrakKalem.TevkifatKod=(int)dr["TevkifatKod"];
				// Withholding is set after the recomputing setters, so it took no part in their
				// results; the stored withholding and VAT amounts are what remain.
				if(dr["TevkifatPay"] != System.DBNull.Value) oEvrakKalem.TevkifatPay=(int)dr["TevkifatPay"];
				if(dr["TevkifatPayda"] != System.DBNull.Value) oEvrakKalem.TevkifatPayda=(int)dr["TevkifatPayda"];
				if(dr["TevkifatAciklama"] != System.DBNull.Value) oEvrakKalem.TevkifatAciklama=dr["TevkifatAciklama"].ToString();
				if(dr["TevkifatTutar"] != System.DBNull.Value) oEvrakKalem.TevkifatTutar=(double)dr["TevkifatTutar"];
				if(dr["DTevkifatTutar"] != System.DBNull.Value) oEvrakKalem.DTevkifatTutar=(double)dr["DTevkifatTutar"];
				if(dr["Tutar"] != System.DBNull.Value) oEvrakKalem.Tutar=(double)dr["Tutar"];
				if(dr["DTutar"] != System.DBNull.Value) oEvrakKalem.DTutar=(double)dr["DTutar"];
				if(dr["IrsaliyeID"] != System.DBNull.Value) oEvrakKalem.IrsaliyeID=(long)dr["IrsaliyeID"];
				if(dr["FaturaID"] != System.DBNull.Value) oEvrakKalem.FaturaID=(long)dr["FaturaID"];
				if(dr["TSEGID"] != System.DBNull.Value) oEvrakKalem.TSEGID=(long)dr["TSEGID"];
				if(dr["KaynakTip"] != System.DBNull.Value) oEvrakKalem.KaynakTip=dr["KaynakTip"].ToString();
				if(dr["KaynakID"] != System.DBNull.Value) oEvrakKalem.KaynakID=(long)dr["KaynakID"];
				if(dr["StokHareketID"] != System.DBNull.Value) oEvrakKalem.StokHareketID=(long)dr["StokHareketID"];
				if(dr["Marka"] != System.DBNull.Value) oEvrakKalem.Marka=dr["Marka"].ToString();
				if(dr["Kod1"] != System.DBNull.Value) oEvrakKalem.Kod1=dr["Kod1"].ToString();
				if(dr["Kod2"] != System.DBNull.Value) oEvrakKalem.Kod2=dr["Kod2"].ToString();
				if(dr["Kod3"] != System.DBNull.Value) oEvrakKalem.Kod3=dr["Kod3"].ToString();
				if(dr["Kod4"] != System.DBNull.Value) oEvrakKalem.Kod4=dr["Kod4"].ToString();
				if(dr["VadeTarihi"] != System.DBNull.Value) oEvrakKalem.VadeTarihi=(DateTime)dr["VadeTarihi"];
				if(dr["TeslimZamani"] != System.DBNull.Value) oEvrakKalem.TeslimZamani=(DateTime)dr["TeslimZamani"];
				if(dr["TeslimSevkNo"] != System.DBNull.Value) oEvrakKalem.TeslimSevkNo=(int)dr["TeslimSevkNo"];
				if(dr["IslemID"] != System.DBNull.Value) oEvrakKalem.IslemID=(long)dr["IslemID"];
				if(dr["IslemKNo"] != System.DBNull.Value) oEvrakKalem.IslemKNo=(int)dr["IslemKNo"];
				if(dr["StokKriter1"] != System.DBNull.Value) oEvrakKalem.StokKriter1=dr["StokKriter1"].ToString();
				if(dr["StokKriter2"] != System.DBNull.Value) oEvrakKalem.StokKriter2=dr["StokKriter2"].ToString();
				if(dr["StokKriter3"] != System.DBNull.Value) oEvrakKalem.StokKriter3=dr["StokKriter3"].ToString();
				if(dr["StokKriter4"] != System.DBNull.Value) oEvrakKalem.StokKriter4=dr["StokKriter4"].ToString();
				if(dr["StokKriter5"] != System.DBNull.Value) oEvrakKalem.StokKriter5=dr["StokKriter5"].ToString();
				if(dr["StokKriter6"] != System.DBNull.Value) oEvrakKalem.StokKriter6=dr["StokKriter6"].ToString();
				if(dr["StokKriter7"] != System.DBNull.Value) oEvrakKalem.StokKriter7=dr["StokKriter7"].ToString();
				if(dr["StokKriter8"] != System.DBNull.Value) oEvrakKalem.StokKriter8=dr["StokKriter8"].ToString();
				if(dr["StokKriter9"] != System.DBNull.Value) oEvrakKalem.StokKriter9=dr["StokKriter9"].ToString();
				if(dr["StokKriter10"] != System.DBNull.Value) oEvrakKalem.StokKriter10=dr["StokKriter10"].ToString();
				// Items are added in the row order of the query, so SqlOrder decides the list
				// order.
				this.Add(oEvrakKalem);
			}

			// The objects hold values read from the rows, so the table can be freed.
			dt.Dispose();

			// Returns success even when no rows matched, in which case the message is "0".
			return new ResultInfo(true,strResult);
		}//end of Load()
	}//end of class EvrakKalemList
}//end of namespace priraTia
