/*
 * Represents a cash or bank account in the KasaBanka table, keyed by CariID, with load, upsert and
 * delete on a connection and transaction the caller supplies. Save and Delete finish by writing a
 * NesneKayit entry for the "Cari" object in the same transaction and return that entry's result,
 * so a failure in either step reaches the caller before the shared transaction is committed. InUse
 * checks several related tables in a fixed order and stops at the first reference, so the caller
 * can test it before Delete.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{
	public class KasaBanka
	{
		/// <summary>
		/// Values are stored as 10 and 20; Init sets 0, which matches neither member, so an
		/// unassigned record saves 0 and logs "0" as its type name.
		/// </summary>
		public enum KasaBankaTip { Kasa = 10, Banka = 20 }
		
		private long m_lngCariID;
		private KasaBankaTip m_objTip;
		private string m_strBanka;
		private string m_strSube;
		private string m_strHesapNo;
		private string m_strParaBirimi;
		private long m_lngRefCariID;
		private string m_strMHK;
		private string m_strIBAN;
		
		public long CariID { get { return m_lngCariID; } }
		public KasaBankaTip Tip { get { return m_objTip; } set { m_objTip=value; } }
		public string Banka { get { return m_strBanka; } set { m_strBanka=value; } }
		public string Sube { get { return m_strSube; } set { m_strSube=value; } }
		public string HesapNo { get { return m_strHesapNo; } set { m_strHesapNo=value; } }
		public string ParaBirimi { get { return m_strParaBirimi; } set { m_strParaBirimi=value; } }
		public long RefCariID { get { return m_lngRefCariID; } set { m_lngRefCariID=value; } }
		public string MHK { get { return m_strMHK; } set { m_strMHK=value; } }
		public string IBAN { get { return m_strIBAN; } set { m_strIBAN=value; } }
		
		private void Init() {
			m_lngCariID = 0;
			m_objTip = 0;
			m_strBanka = "";
			m_strSube = "";
			m_strHesapNo = "";
			// A NULL ParaBirimi column on load keeps this "TL" default instead of an empty string.
			m_strParaBirimi = "TL";
			m_lngRefCariID = 0;
			m_strMHK = "";
			m_strIBAN = "";
		}
		public KasaBanka() {
			Init();
		}
		public KasaBanka(long CariID) {
			Init();
			m_lngCariID = CariID;
		}
		/// <summary>
		/// The load result is discarded, so a missing CariID leaves an object with defaults and the
		/// given key.
		/// </summary>
		public KasaBanka(SqlConnection scn, SqlTransaction trn, long CariID) {
			Init();
			m_lngCariID = CariID;
			Load(scn, trn, "CariID="+m_lngCariID.ToString());
		}
		
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere) {
			string strResult = "";
			string qry = "select * from KasaBanka";
			if (SqlWhere != "") qry += " where "+SqlWhere;
			qry += ";";
			SqlCommand cmd = new SqlCommand(qry, scn, trn);
			SqlDataReader drw;
			try {
				drw = cmd.ExecuteReader();
			} catch (SqlException e) {
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", e);
			}
			if (drw.Read()) {
				strResult = "Data.Found";
				if (drw["CariID"] != DBNull.Value) m_lngCariID = (long)drw["CariID"];
				// Unboxing into the enum needs the Tip column to come back as int, the enum's
				// default underlying type.
				if (drw["Tip"] != DBNull.Value) m_objTip = (KasaBankaTip)drw["Tip"];
				if (drw["Banka"] != DBNull.Value) m_strBanka = drw["Banka"].ToString();
				if (drw["Sube"] != DBNull.Value) m_strSube = drw["Sube"].ToString();
				if (drw["HesapNo"] != DBNull.Value) m_strHesapNo = drw["HesapNo"].ToString();
				if (drw["ParaBirimi"] != DBNull.Value) m_strParaBirimi = drw["ParaBirimi"].ToString();
				if (drw["RefCariID"] != DBNull.Value) m_lngRefCariID = (long)drw["RefCariID"];
				if (drw["MHK"] != DBNull.Value) m_strMHK = drw["MHK"].ToString();
				if (drw["IBAN"] != DBNull.Value) m_strIBAN = drw["IBAN"].ToString();
			} else {
				strResult = "Data.NotFound";
			}
			drw.Close();
			drw.Dispose();
			cmd.Dispose();
			return new ResultInfo(true, strResult);
		}
		
		/// <summary>
		/// Inserts or updates by CariID, then writes a NesneKayit record on the same connection and
		/// transaction. That record's result is what this method returns. The operation is Update
		/// only when a row already existed; for an insert it stays Insert. The "DB.SqlInsert" or
		/// "DB.SqlUpdate" message appears only in a failure result.
		/// </summary>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn) {
			NesneKayit.KayitIslemTipi objIslemTipi = NesneKayit.KayitIslemTipi.Insert;
			string strResult = "";
			bool blnUpdate = false;
			SqlDataAdapter adpt = new SqlDataAdapter("select * from KasaBanka where CariID="+m_lngCariID.ToString(), scn);
			// As in the other savers, the builder-generated command has no transaction of its own,
			// so trn is set on each command below.
			SqlCommandBuilder cb = new SqlCommandBuilder(adpt);
			adpt.SelectCommand.Transaction = trn;
			DataTable tbl = new DataTable();
			DataRow rw;
			try {
				adpt.Fill(tbl);
			} catch (SqlException e) {
				tbl.Dispose();
				cb.Dispose();
				adpt.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", e);
			}
			if (tbl.Rows.Count <= 0) {
				strResult = "DB.SqlInsert";
				adpt.InsertCommand = cb.GetInsertCommand();
				adpt.InsertCommand.Transaction = trn;
				rw = tbl.NewRow();
			} else {
				objIslemTipi = NesneKayit.KayitIslemTipi.Update;
				strResult = "DB.SqlUpdate";
				blnUpdate = true;
				adpt.UpdateCommand = cb.GetUpdateCommand();
				adpt.UpdateCommand.Transaction = trn;
				rw = tbl.Rows[0];
			}
			rw["CariID"] = m_lngCariID;
			rw["Tip"] = m_objTip;
			rw["Banka"] = m_strBanka;
			rw["Sube"] = m_strSube;
			rw["HesapNo"] = m_strHesapNo;
			rw["ParaBirimi"] = m_strParaBirimi;
			rw["RefCariID"] = m_lngRefCariID;
			rw["MHK"] = m_strMHK;
			rw["IBAN"] = m_strIBAN;
			if (!blnUpdate) tbl.Rows.Add(rw);
			try {
				adpt.Update(tbl);
				tbl.AcceptChanges();
			} catch (SqlException e) {
				tbl.Dispose();
				cb.Dispose();
				adpt.Dispose();
				return new ResultInfo(false, strResult, e);
			}
			tbl.Dispose();
			cb.Dispose();
			adpt.Dispose();
			// Tip.ToString() gives "Kasa" or "Banka", or the digits for any other value;
			// KayitZamani is local time from DateTime.Now.
			return new NesneKayit("Cari", m_objTip.ToString(), m_lngCariID) {
				KayitIslem = objIslemTipi,
				KayitZamani = System.DateTime.Now
			}.Save(scn, trn);
		}
		
		/// <summary>
		/// Returns 1 at the first table that references this CariID, 0 when none do, and -1 if any
		/// query throws (the bare catch takes every exception). Each step returns as soon as the
		/// total is positive, so it never exceeds 1.
		/// </summary>
		public long InUse(SqlConnection scn, SqlTransaction trn) {
			long lngTotal = 0;
			SqlCommand cmd = new SqlCommand();
			cmd.CommandType = CommandType.Text;
			cmd.Connection = scn;
			cmd.Transaction = trn;
			try {
				// A CariDurum row counts only when one of its four totals is non-zero; a row with
				// all totals at 0 is no use.
				cmd.CommandText = "if exists (select top 1 * from CariDurum where (ToplamBorc!=0 or ToplamAlacak!=0 or ToplamRiskBorc!=0 or ToplamRiskAlacak!=0) and CariID="+m_lngCariID.ToString()+") select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal > 0) {
					cmd.Dispose();
					return lngTotal;
				}
				// Matches the account as either party of a movement, CariID or KarsiCariID.
				cmd.CommandText = "if exists (select top 1 * from CariHareket where (CariID="+m_lngCariID.ToString()+" or KarsiCariID="+m_lngCariID.ToString()+")) select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal > 0) {
					cmd.Dispose();
					return lngTotal;
				}
				cmd.CommandText = "if exists (select top 1 * from HavuzIslem where CariID="+m_lngCariID.ToString()+") select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal > 0) {
					cmd.Dispose();
					return lngTotal;
				}
				cmd.CommandText = "if exists (select top 1 * from HavuzCari where KarsiCariID="+m_lngCariID.ToString()+") select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal > 0) {
					cmd.Dispose();
					return lngTotal;
				}
				cmd.CommandText = "if exists (select top 1 * from POSTanim where BankaID="+m_lngCariID.ToString()+") select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
				if (lngTotal > 0) {
					cmd.Dispose();
					return lngTotal;
				}
				// The last check falls through to the shared return, so its 0 or 1 is the result.
				cmd.CommandText = "if exists (select top 1 * from POSBanka where BankaID="+m_lngCariID.ToString()+") select 1 else select 0;";
				lngTotal += Convert.ToInt64(cmd.ExecuteScalar());
			} catch {
				cmd.Dispose();
				return -1;
			}
			cmd.Dispose();
			return lngTotal;
		}
		
		/// <summary>
		/// The affected row count is not checked, so a CariID with no row still returns the log
		/// entry's result and still writes a Delete entry. The entry's type comes from the
		/// in-memory Tip, which is 0 unless loaded or set.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
			SqlCommand cmd = new SqlCommand("delete from KasaBanka where CariID="+m_lngCariID.ToString(), scn, trn);
			try {
				cmd.ExecuteNonQuery();
			} catch (SqlException e) {
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", e);
			}
			cmd.Dispose();
			return new NesneKayit("Cari", m_objTip.ToString(), m_lngCariID) {
				KayitIslem = NesneKayit.KayitIslemTipi.Delete,
				KayitZamani = System.DateTime.Now
			}.Save(scn, trn);
		}
	}
}
