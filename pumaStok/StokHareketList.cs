/*
 * Loads rows of the StokHareket table into a list of StokHareket objects and finds items by their
 * ID. Load clears the list and runs one select built from the caller's where and order text. Each
 * returned row becomes an object: the code looks up two unit precisions through Araclar, copies
 * every non-null column, and then calls FillDummy with values it has already copied. IndexOf and
 * the long indexer only scan the items already loaded and do not query the database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace pumaStok
{
	public class StokHareketList : List<StokHareket>
	{
		/// <summary>
		/// Empties the list. Load calls this first, so a failed Load leaves no items from an
		/// earlier load.
		/// </summary>
		public void Init()
		{
			Clear();
		}
		/// <summary>
		/// SqlWhere and SqlOrder are appended as raw SQL after "where" and "order by", and an empty
		/// string leaves that clause out. On success the message is the row count as text, so 3
		/// rows give "3". A SqlException during the fill returns a failed result with
		/// "DB.SqlSelect" and an empty list; other exceptions propagate.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			Init();
			// Select Command
			string strSelect = "select * from StokHareket";
			if (SqlWhere != "") {
				strSelect = strSelect + " where " + SqlWhere;
			}
			if (SqlOrder != "") {
				strSelect = strSelect + " order by " + SqlOrder;
			}
			strSelect = strSelect + ";";

			// Execute Command
			DataTable dt = new DataTable();
			SqlDataAdapter da = new SqlDataAdapter(strSelect, scn);
			// The select must join the caller's transaction, because SqlClient refuses a command
			// on a connection with a pending local transaction when the command's Transaction is
			// not set.
			da.SelectCommand.Transaction = trn;
			try {
				da.Fill(dt);
			} catch (SqlException ex) {
				dt.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}
			da.Dispose();

			string strCount = dt.Rows.Count.ToString();
			foreach (System.Data.DataRow dr in dt.Rows) {
				// ID is unboxed with no null check, so every row needs a non-null bigint ID. The
				// casts below are also exact unboxing casts (bigint to long, int to int, float to
				// double, bit to bool), and a column of another type throws InvalidCastException.
				StokHareket shr = new StokHareket((long)dr["ID"]);
                // Two precision lookups run for each row, one per unit, on the same connection and
                // transaction. They read the raw row before Birim1 and Birim2 are copied, and a
                // null unit reaches them as an empty string through DBNull's ToString. The
                // object's current value is passed as the second argument.
                shr.OndalikMiktar1 = Araclar.PrmStk_MiktarOndalikGetir(scn, trn, dr["Birim1"].ToString(), shr.OndalikMiktar1);
                shr.OndalikMiktar2 = Araclar.PrmStk_MiktarOndalikGetir(scn, trn, dr["Birim2"].ToString(), shr.OndalikMiktar2);
				// A column is copied only when it is not null, so a null column keeps the value
				// the StokHareket constructor gave that property.
				if (dr["Tarih"] != System.DBNull.Value) {
					shr.Tarih = (DateTime)dr["Tarih"];
				}
				if (dr["IslemTipi"] != System.DBNull.Value) {
					// The stored value is unboxed straight to the enum, which works only when the
					// column's boxed type matches the enum's underlying type.
					shr.IslemTipi = (StokHareket.StokIslemTipi)dr["IslemTipi"];
				}
				if (dr["StokID"] != System.DBNull.Value) {
					shr.StokID = (long)dr["StokID"];
				}
				if (dr["BayatStok"] != System.DBNull.Value) {
					shr.BayatStok = (bool)dr["BayatStok"];
				}
				if (dr["DepoID"] != System.DBNull.Value) {
					shr.DepoID = (long)dr["DepoID"];
				}
				if (dr["GC"] != System.DBNull.Value) {
					shr.GC = (string)dr["GC"];
				}
				if (dr["Miktar1"] != System.DBNull.Value) {
					shr.Miktar1 = (double)dr["Miktar1"];
				}
				if (dr["Birim1"] != System.DBNull.Value) {
					shr.Birim1 = (string)dr["Birim1"];
				}
				if (dr["Miktar2"] != System.DBNull.Value) {
					shr.Miktar2 = (double)dr["Miktar2"];
				}
				if (dr["Birim2"] != System.DBNull.Value) {
					shr.Birim2 = (string)dr["Birim2"];
				}
				if (dr["HesapBirim2"] != System.DBNull.Value) {
					shr.HesapBirim2 = (bool)dr["HesapBirim2"];
				}
				if (dr["ParaBirimi"] != System.DBNull.Value) {
					shr.ParaBirimi = (string)dr["ParaBirimi"];
				}
				if (dr["Kur"] != System.DBNull.Value) {
					shr.Kur = (double)dr["Kur"];
				}
				if (dr["DFiyat"] != System.DBNull.Value) {
					shr.DFiyat = (double)dr["DFiyat"];
				}
				if (dr["IskontoYuzde"] != System.DBNull.Value) {
					shr.IskontoYuzde = (double)dr["IskontoYuzde"];
				}
				if (dr["DIskontoTutar"] != System.DBNull.Value) {
					shr.DIskontoTutar = (double)dr["DIskontoTutar"];
				}
				if (dr["KDVYuzde"] != System.DBNull.Value) {
					shr.KDVYuzde = (double)dr["KDVYuzde"];
				}
				if (dr["KDVDahil"] != System.DBNull.Value) {
					shr.KDVDahil = (bool)dr["KDVDahil"];
				}
				if (dr["TevkifatKod"] != System.DBNull.Value)
				{
					shr.TevkifatKod = (int)dr["TevkifatKod"];
				}
				if (dr["TevkifatPay"] != System.DBNull.Value)
				{
					shr.TevkifatPay = (int)dr["TevkifatPay"];
				}
				if (dr["TevkifatPayda"] != System.DBNull.Value)
				{
					shr.TevkifatPayda = (int)dr["TevkifatPayda"];
				}
				if (dr["TevkifatAciklama"] != System.DBNull.Value)
				{
					shr.TevkifatAciklama = (string)dr["TevkifatAciklama"];
				}
				if (dr["CariID"] != System.DBNull.Value) {
					shr.CariID = (long)dr["CariID"];
				}
				if (dr["IrsaliyeID"] != System.DBNull.Value)
				{
					shr.IrsaliyeID = (long)dr["IrsaliyeID"];
				}
				if (dr["FaturaID"] != System.DBNull.Value) {
					shr.FaturaID = (long)dr["FaturaID"];
				}
				if (dr["TSEGID"] != System.DBNull.Value) {
					shr.TSEGID = (long)dr["TSEGID"];
				}
				if (dr["KaynakTip"] != System.DBNull.Value) {
					shr.KaynakTip = (string)dr["KaynakTip"];
				}
				if (dr["KaynakID"] != System.DBNull.Value) {
					shr.KaynakID = (long)dr["KaynakID"];
				}
				if (dr["Aciklama"] != System.DBNull.Value) {
					shr.Aciklama = (string)dr["Aciklama"];
				}
				if (dr["KarsiDepoID"] != System.DBNull.Value) {
					shr.KarsiDepoID = (long)dr["KarsiDepoID"];
				}
				if (dr["VadeTarihi"] != System.DBNull.Value) {
					shr.VadeTarihi = (DateTime)dr["VadeTarihi"];
				}
				if(dr["EvrakTarih"] != System.DBNull.Value) {
					shr.EvrakTarih = (DateTime)dr["EvrakTarih"];
				}
				if (dr["EvrakSNo"] != System.DBNull.Value) {
					shr.EvrakSNo = (string)dr["EvrakSNo"];
				}
				if (dr["Marka"] != System.DBNull.Value) {
					shr.Marka = (string)dr["Marka"];
				}
				if (dr["Barkod"] != System.DBNull.Value) {
					shr.Barkod = (string)dr["Barkod"];
				}
				if (dr["Kod1"] != System.DBNull.Value) {
					shr.Kod1 = (string)dr["Kod1"];
				}
				if (dr["Kod2"] != System.DBNull.Value) {
					shr.Kod2 = (string)dr["Kod2"];
				}
				if (dr["Kod3"] != System.DBNull.Value) {
					shr.Kod3 = (string)dr["Kod3"];
				}
				if (dr["Kod4"] != System.DBNull.Value) {
					shr.Kod4 = (string)dr["Kod4"];
				}
				if (dr["MasrafMerkeziID"] != System.DBNull.Value) {
					shr.MasrafMerkeziID = (long)dr["MasrafMerkeziID"];
				}
				if (dr["MasrafID"] != System.DBNull.Value) {
					shr.MasrafID = (long)dr["MasrafID"];
				}
				if (dr["MasrafGun"] != System.DBNull.Value) {
					shr.MasrafGun = (int)dr["MasrafGun"];
				}
                if (dr["KIOSKID"] != System.DBNull.Value)
                {
                    shr.KIOSKID = (long)dr["KIOSKID"];
                }
                if (dr["POSID"] != System.DBNull.Value)
                {
                    shr.POSID = (long)dr["POSID"];
                }
                if (dr["GuzergahID"] != System.DBNull.Value) {
                    shr.GuzergahID = (long)dr["GuzergahID"];
                }
                if (dr["IslemID"] != System.DBNull.Value) {
                    shr.IslemID = (long)dr["IslemID"];
                }
				if (dr["IslemKNo"] != System.DBNull.Value) {
					shr.IslemKNo = (int)dr["IslemKNo"];
				}
                if (dr["StokKriter1"] != System.DBNull.Value) {
                    shr.StokKriter1 = (string)dr["StokKriter1"];
                }
                if (dr["StokKriter2"] != System.DBNull.Value) {
                    shr.StokKriter2 = (string)dr["StokKriter2"];
                }
                if (dr["StokKriter3"] != System.DBNull.Value) {
                    shr.StokKriter3 = (string)dr["StokKriter3"];
                }
                if (dr["StokKriter4"] != System.DBNull.Value) {
                    shr.StokKriter4 = (string)dr["StokKriter4"];
                }
                if (dr["StokKriter5"] != System.DBNull.Value) {
                    shr.StokKriter5 = (string)dr["StokKriter5"];
                }
                if (dr["StokKriter6"] != System.DBNull.Value) {
                    shr.StokKriter6 = (string)dr["StokKriter6"];
                }
                if (dr["StokKriter7"] != System.DBNull.Value) {
                    shr.StokKriter7 = (string)dr["StokKriter7"];
                }
                if (dr["StokKriter8"] != System.DBNull.Value) {
                    shr.StokKriter8 = (string)dr["StokKriter8"];
                }
                if (dr["StokKriter9"] != System.DBNull.Value) {
                    shr.StokKriter9 = (string)dr["StokKriter9"];
                }
                if (dr["StokKriter10"] != System.DBNull.Value) {
                    shr.StokKriter10 = (string)dr["StokKriter10"];
                }
				// FillDummy receives values copied above, so it must stay after all the column
				// assignments; called earlier, it would get the constructor's values instead.
				shr.FillDummy(shr.BayatStok, shr.StokID, shr.DepoID, shr.KarsiDepoID, shr.GC, shr.Miktar2, shr.Tarih);
				Add(shr);
			}
			dt.Dispose();
			return new ResultInfo(true, strCount, null);
		}
		/// <summary>
		/// Scans the list in order and returns the position of the first item whose ID matches, or
		/// -1. IndexOf(shr) binds to List's IndexOf(StokHareket), because this overload cannot take
		/// a StokHareket, and that call scans again to get the position.
		/// </summary>
		public int IndexOf(long ID)
		{
			bool blnIDOK;
			foreach (StokHareket shr in this) {
				blnIDOK = true;
				if (shr.ID != ID) {
					blnIDOK = false;
				}
				if (blnIDOK) {
					return (IndexOf(shr));
				}
			}
			return -1;
		}
        /// <summary>
        /// Returns the item with this ID, or null if there is none. An int converts to long, and C#
        /// drops base-class indexers once a derived one applies, so an int index on a variable
        /// typed StokHareketList also reaches this ID lookup rather than positional access.
        /// </summary>
        public virtual StokHareket this[long ID]
        {
            get
            {
                int intIndex = IndexOf(ID);
                if (intIndex < 0) {
                    return null;
                } else {
                    // base is required here, because this[intIndex] would bind to this same ID
                    // indexer and recurse.
                    return base[intIndex];
                }
            }
        }
	}
}
