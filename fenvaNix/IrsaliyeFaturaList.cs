/*
 * Loads rows of the IrsaliyeFatura table into a list of IrsaliyeFatura objects and finds them by
 * document type, serial number and optionally CariID. Load runs one select, built from where and
 * order fragments the caller supplies, inside the given transaction. It creates each object from
 * four required columns through the constructor and copies every other column through its property
 * only when the value is not NULL, so a NULL column keeps the object's default. A failed select
 * comes back as a ResultInfo instead of an exception.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace fenvaNix
{
	public class IrsaliyeFaturaList : List<IrsaliyeFatura>
	{
		public void Init() {
			Clear();
		}
		/// <summary>
		/// Clears first, so after a failed select the list is empty rather than holding the
		/// previous load. Rows are added in the order returned, so SqlOrder decides list order; an
		/// empty fragment omits its clause.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder) {
			Init();
			string qry = "select * from IrsaliyeFatura";
			if (SqlWhere != "") qry += " where "+SqlWhere;
			if (SqlOrder != "") qry += " order by "+SqlOrder;
			qry += ";";
			DataTable tbl = new DataTable();
			SqlDataAdapter adpt = new SqlDataAdapter(qry, scn);
			adpt.SelectCommand.Transaction = trn;
			string strResult;
			try {
				adpt.Fill(tbl);
			} catch (SqlException e) {
				tbl.Dispose();
				adpt.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", e);
			}
			// The adapter can be disposed here because the DataTable keeps its filled rows without
			// the adapter.
			adpt.Dispose();
			// The success message is the row count as text, "0" when no row matched.
			strResult = tbl.Rows.Count.ToString();
			IrsaliyeFatura obj;
			foreach (DataRow rw in tbl.Rows) {
				// ID, Tip, SeriNo and CariID are cast with no NULL check, so a NULL in any of them
				// throws InvalidCastException that Load does not catch. Casting to the enum
				// unboxes the stored value and needs the column's type to equal the enum's
				// underlying type.
				obj = new IrsaliyeFatura((long)rw["ID"], (IrsaliyeFatura.EvrakTipi)rw["Tip"], (string)rw["SeriNo"], (long)rw["CariID"]);
				if (rw["BitisSeriNo"] != DBNull.Value) obj.BitisSeriNo = (string)rw["BitisSeriNo"];
				if (rw["SayfaSayi"] != DBNull.Value) obj.SayfaSayi = (int)rw["SayfaSayi"];
				if (rw["Iptal"] != DBNull.Value) obj.Iptal = (bool)rw["Iptal"];
				if (rw["Unvan"] != DBNull.Value) obj.Unvan = (string)rw["Unvan"];
				if (rw["VergiDairesi"] != DBNull.Value) obj.VergiDairesi = (string)rw["VergiDairesi"];
				if (rw["VergiNo"] != DBNull.Value) obj.VergiNo = (string)rw["VergiNo"];
				if (rw["TCKimlikNo"] != DBNull.Value) obj.TCKimlikNo = (string)rw["TCKimlikNo"];
				if (rw["Isim"] != DBNull.Value) obj.Isim = (string)rw["Isim"];
				if (rw["Soyad"] != DBNull.Value) obj.Soyad = (string)rw["Soyad"];
				if (rw["Adres"] != DBNull.Value) obj.Adres = (string)rw["Adres"];
				if (rw["Ilce"] != DBNull.Value) obj.Ilce = (string)rw["Ilce"];
				if (rw["Il"] != DBNull.Value) obj.Il = (string)rw["Il"];
				if (rw["PostaKodu"] != DBNull.Value) obj.PostaKodu = (string)rw["PostaKodu"];
				if (rw["UlkeKodu"] != DBNull.Value) obj.UlkeKodu = (string)rw["UlkeKodu"];
				if (rw["TeslimYeri"] != DBNull.Value) obj.TeslimYeri = (string)rw["TeslimYeri"];
				if (rw["TeslimatAdresi"] != DBNull.Value) obj.TeslimatAdresi = (string)rw["TeslimatAdresi"];
				if (rw["Tarih"] != DBNull.Value) obj.Tarih = (DateTime)rw["Tarih"];
				if (rw["SevkTarihi"] != DBNull.Value) obj.SevkTarihi = (DateTime)rw["SevkTarihi"];
				// Unboxing to double needs a SQL float column; a decimal or money column would
				// throw here.
				if (rw["NetToplam"] != DBNull.Value) obj.NetToplam = (double)rw["NetToplam"];
				if (rw["IskontoToplami"] != DBNull.Value) obj.IskontoToplami = (double)rw["IskontoToplami"];
				if (rw["MatrahToplami"] != DBNull.Value) obj.MatrahToplami = (double)rw["MatrahToplami"];
				if (rw["KDVToplami"] != DBNull.Value) obj.KDVToplami = (double)rw["KDVToplami"];
				if (rw["TevkifatToplami"] != DBNull.Value) obj.TevkifatToplami = (double)rw["TevkifatToplami"];
				if (rw["Tutar"] != DBNull.Value) obj.Tutar = (double)rw["Tutar"];
				if (rw["NakitTutar"] != DBNull.Value) obj.NakitTutar = (double)rw["NakitTutar"];
				if (rw["VadeliTutar"] != DBNull.Value) obj.VadeliTutar = (double)rw["VadeliTutar"];
				if (rw["OrtalamaVadeGun"] != DBNull.Value) obj.OrtalamaVadeGun = (int)rw["OrtalamaVadeGun"];
				if (rw["OrtalamaVadeTarihi"] != DBNull.Value) obj.OrtalamaVadeTarihi = (DateTime)rw["OrtalamaVadeTarihi"];
				// Like Tip, OdemeTipi unboxes straight into an enum, so the column type must match
				// that enum's underlying type.
				if (rw["OdemeTipi"] != DBNull.Value) obj.OdemeTipi = (CariHareket.CariOdemeTipi)rw["OdemeTipi"];
				if (rw["KaynakTip"] != DBNull.Value) obj.KaynakTip = (string)rw["KaynakTip"];
				if (rw["KaynakID"] != DBNull.Value) obj.KaynakID = (long)rw["KaynakID"];
				if (rw["IslemTarihi"] != DBNull.Value) obj.IslemTarihi = (DateTime)rw["IslemTarihi"];
				if (rw["KarsiSeriNo"] != DBNull.Value) obj.KarsiSeriNo = (string)rw["KarsiSeriNo"];
				if (rw["Aciklama"] != DBNull.Value) obj.Aciklama = (string)rw["Aciklama"];
				if (rw["EFatura"] != DBNull.Value) obj.EFatura = (int)rw["EFatura"];
				if (rw["EFaturaOdeyenVKN"] != DBNull.Value) obj.EFaturaOdeyenVKN = (string)rw["EFaturaOdeyenVKN"];
				if (rw["EIrsaliye"] != DBNull.Value) obj.EIrsaliye = (int)rw["EIrsaliye"];
				if (rw["ETTN"] != DBNull.Value) obj.ETTN = (string)rw["ETTN"];
				if (rw["IslemID"] != DBNull.Value) obj.IslemID = (long)rw["IslemID"];
				if (rw["POSID"] != DBNull.Value) obj.POSID = (long)rw["POSID"];
				if (rw["Entegrator"] != DBNull.Value) obj.Entegrator = (int)rw["Entegrator"];
				if (rw["EntegratorDurum"] != DBNull.Value) obj.EntegratorDurum = (int)rw["EntegratorDurum"];
				if (rw["GIBDurum"] != DBNull.Value) obj.GIBDurum = (int)rw["GIBDurum"];
				this.Add(obj);
			}
			tbl.Dispose();
			return new ResultInfo(true, strResult);
		}
		/// <summary>
		/// Matches on Tip and SeriNo, and on CariID only when it is positive, so the default 0
		/// accepts any account. Example: with items (same Tip, "001", CariID 5) then (same Tip,
		/// "001", CariID 7), omitting CariID returns 0 and passing 7 returns 1. SeriNo uses ordinal
		/// string equality, so case and spaces count.
		/// </summary>
		public int IndexOf(IrsaliyeFatura.EvrakTipi Tip, string SeriNo, long CariID=0) {
			bool blnEq;
			foreach (IrsaliyeFatura obj in this) {
				blnEq = true;
				if (obj.Tip != Tip) blnEq = false;
				if (obj.SeriNo != SeriNo) blnEq = false;
				if (CariID > 0 && obj.CariID != CariID) blnEq = false;
				if (blnEq) return base.IndexOf(obj);
			}
			return -1;
		}
		/// <summary>
		/// Returns null instead of throwing when no item matches.
		/// </summary>
		public virtual IrsaliyeFatura this[IrsaliyeFatura.EvrakTipi Tip, string SeriNo, long CariID=0] {
			get {
				int i = this.IndexOf(Tip, SeriNo, CariID);
				if (i < 0) return null;
				return base[i];
			}
		}
	}
}
