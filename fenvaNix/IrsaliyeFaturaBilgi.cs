/*
 * Maps rows of the IrsaliyeFaturaBilgi table to objects keyed by four columns (IrsaliyeFaturaID,
 * BilgiTip, BilgiKod, BilgiNo). Objects load, upsert and delete themselves through a connection
 * and transaction the caller supplies. Each database call returns a ResultInfo holding a success
 * flag and a message, and any SqlException is wrapped into that result rather than thrown. The
 * list class fills itself from one select. It builds each item with the key constructor, then sets
 * the nullable columns, and finds items by the same four-part key.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using priraTia;

namespace fenvaNix
{
	public class IrsaliyeFaturaBilgi
	{
		/// <summary>
		/// The four key fields have getters only, so after construction they change only through
		/// Load; Save and Delete build their where clause from these values.
		/// </summary>
		private long m_lngIrsaliyeFaturaID;
		private int m_intBilgiTip;
		private int m_intBilgiKod;
		private int m_intBilgiNo;
		private string m_strNesneTip;
		private long m_lngNesneID;
		private string m_strIcerik;
		
		public long IrsaliyeFaturaID { get { return m_lngIrsaliyeFaturaID; } }
		public int BilgiTip { get { return m_intBilgiTip; } }
		public int BilgiKod { get { return m_intBilgiKod; } }
		public int BilgiNo { get { return m_intBilgiNo; } }
		public string NesneTip { get { return m_strNesneTip; } set { m_strNesneTip=value; } }
		public long NesneID { get { return m_lngNesneID; } set { m_lngNesneID=value; } }
		public string Icerik { get { return m_strIcerik; } set { m_strIcerik=value; } }
		
		/// <summary>
		/// Gives every field a zero or empty default. Load skips NULL columns, so those fields keep
		/// their prior value, which is this default on a fresh object.
		/// </summary>
		private void Init() {
			m_lngIrsaliyeFaturaID = 0;
			m_intBilgiTip = 0;
			m_intBilgiKod = 0;
			m_intBilgiNo = 0;
			m_strNesneTip = "";
			m_lngNesneID = 0;
			m_strIcerik = "";
		}
		public IrsaliyeFaturaBilgi() {
			Init();
		}
		public IrsaliyeFaturaBilgi(long IrsaliyeFaturaID, int BilgiTip, int BilgiKod, int BilgiNo) {
			Init();
			m_lngIrsaliyeFaturaID = IrsaliyeFaturaID;
			m_intBilgiTip = BilgiTip;
			m_intBilgiKod = BilgiKod;
			m_intBilgiNo = BilgiNo;
		}
		/// <summary>
		/// The ResultInfo from Load is discarded, so a missing row or failed select leaves the key
		/// set and every other field at its Init default.
		/// </summary>
		public IrsaliyeFaturaBilgi(SqlConnection scn, SqlTransaction trn, long IrsaliyeFaturaID, int BilgiTip, int BilgiKod, int BilgiNo) {
			Init();
			m_lngIrsaliyeFaturaID = IrsaliyeFaturaID;
			m_intBilgiTip = BilgiTip;
			m_intBilgiKod = BilgiKod;
			m_intBilgiNo = BilgiNo;
			Load(scn, trn, "IrsaliyeFaturaID="+m_lngIrsaliyeFaturaID.ToString()+" and "+"BilgiTip="+m_intBilgiTip.ToString()+" and "+"BilgiKod="+m_intBilgiKod.ToString()+" and "+"BilgiNo="+m_intBilgiNo.ToString());
		}
		
		/// <summary>
		/// Reads only the first row returned; SqlWhere is appended verbatim after "where", and when
		/// it equals "" the unfiltered table's first row is taken. Success gives true with
		/// "Data.Found" or "Data.NotFound"; only a failing ExecuteReader gives false with
		/// "DB.SqlSelect".
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere) {
			string strResult = "";
			string qry = "select * from IrsaliyeFaturaBilgi";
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
				// These unboxing casts need exact types (bigint for long, int for int); a
				// mismatched column throws InvalidCastException outside the try.
				if (drw["IrsaliyeFaturaID"] != DBNull.Value) m_lngIrsaliyeFaturaID = (long)drw["IrsaliyeFaturaID"];
				if (drw["BilgiTip"] != DBNull.Value) m_intBilgiTip = (int)drw["BilgiTip"];
				if (drw["BilgiKod"] != DBNull.Value) m_intBilgiKod = (int)drw["BilgiKod"];
				if (drw["BilgiNo"] != DBNull.Value) m_intBilgiNo = (int)drw["BilgiNo"];
				if (drw["NesneTip"] != DBNull.Value) m_strNesneTip = drw["NesneTip"].ToString();
				if (drw["NesneID"] != DBNull.Value) m_lngNesneID = (long)drw["NesneID"];
				if (drw["Icerik"] != DBNull.Value) m_strIcerik = drw["Icerik"].ToString();
			} else {
				strResult = "Data.NotFound";
			}
			// The reader is closed before returning because a connection without multiple active
			// result sets cannot run another command while it is open.
			drw.Close();
			drw.Dispose();
			cmd.Dispose();
			return new ResultInfo(true, strResult);
		}
		
		/// <summary>
		/// Upsert by the four-part key. The message is "DB.SqlInsert" or "DB.SqlUpdate" on success
		/// and failure alike, so the caller learns which path ran.
		/// </summary>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn) {
			string strResult = "";
			bool blnUpdate = false;
			SqlDataAdapter adpt = new SqlDataAdapter("select * from IrsaliyeFaturaBilgi where IrsaliyeFaturaID="+m_lngIrsaliyeFaturaID.ToString()+" and "+"BilgiTip="+m_intBilgiTip.ToString()+" and "+"BilgiKod="+m_intBilgiKod.ToString()+" and "+"BilgiNo="+m_intBilgiNo.ToString(), scn);
			SqlCommandBuilder cb = new SqlCommandBuilder(adpt);
			// Commands from the adapter and builder do not take the transaction on their own, and
			// a command on a connection with a pending transaction must carry it, so trn is
			// assigned to each.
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
				strResult = "DB.SqlUpdate";
				blnUpdate = true;
				// SqlCommandBuilder can only generate an update when the selected table exposes a
				// primary key or unique column.
				adpt.UpdateCommand = cb.GetUpdateCommand();
				adpt.UpdateCommand.Transaction = trn;
				rw = tbl.Rows[0];
			}
			rw["IrsaliyeFaturaID"] = m_lngIrsaliyeFaturaID;
			rw["BilgiTip"] = m_intBilgiTip;
			rw["BilgiKod"] = m_intBilgiKod;
			rw["BilgiNo"] = m_intBilgiNo;
			rw["NesneTip"] = m_strNesneTip;
			rw["NesneID"] = m_lngNesneID;
			rw["Icerik"] = m_strIcerik;
			// A NewRow row stays detached until added; an existing row is already in the table and
			// became Modified through the assignments above.
			if (!blnUpdate) tbl.Rows.Add(rw);
			try {
				// Update runs the insert or update matching the row state; AcceptChanges then
				// marks the row unchanged.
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
			return new ResultInfo(true, strResult);
		}
		
		public long InUse(SqlConnection scn, SqlTransaction trn) {
			return 0;
		}
		
		/// <summary>
		/// Returns the affected row count as the message, so a true result with "0" means no row
		/// had this key.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn) {
			int intCount=0;
			SqlCommand cmd = new SqlCommand("delete from IrsaliyeFaturaBilgi where IrsaliyeFaturaID="+m_lngIrsaliyeFaturaID.ToString()+" and "+"BilgiTip="+m_intBilgiTip.ToString()+" and "+"BilgiKod="+m_intBilgiKod.ToString()+" and "+"BilgiNo="+m_intBilgiNo.ToString(), scn, trn);
			try {
				intCount = cmd.ExecuteNonQuery();
			} catch (SqlException e) {
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", e);
			}
			cmd.Dispose();
			return new ResultInfo(true, intCount.ToString());
		}
	}
	
	/// <summary>
	/// Holds the rows of one query; Load replaces the contents rather than appending.
	/// </summary>
	public class IrsaliyeFaturaBilgiList : List<IrsaliyeFaturaBilgi>
	{
		public void Init() {
			Clear();
		}
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder) {
			Init();
			string qry = "select * from IrsaliyeFaturaBilgi";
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
			adpt.Dispose();
			// A successful load reports the row count as text, e.g. "3" for three rows or "0" when
			// nothing matched.
			strResult = tbl.Rows.Count.ToString();
			IrsaliyeFaturaBilgi obj;
			foreach (DataRow rw in tbl.Rows) {
				// Key columns are cast without a NULL check, so a NULL key throws
				// InvalidCastException, which Load does not catch.
				obj = new IrsaliyeFaturaBilgi((long)rw["IrsaliyeFaturaID"], (int)rw["BilgiTip"], (int)rw["BilgiKod"], (int)rw["BilgiNo"]);
				if (rw["NesneTip"] != DBNull.Value) obj.NesneTip = (string)rw["NesneTip"];
				if (rw["NesneID"] != DBNull.Value) obj.NesneID = (long)rw["NesneID"];
				if (rw["Icerik"] != DBNull.Value) obj.Icerik = (string)rw["Icerik"];
				this.Add(obj);
			}
			tbl.Dispose();
			return new ResultInfo(true, strResult);
		}
		/// <summary>
		/// Returns the position of the first item whose four key values all match, or -1.
		/// base.IndexOf then finds that same object, since the class keeps reference equality.
		/// </summary>
		public int IndexOf(long IrsaliyeFaturaID, int BilgiTip, int BilgiKod, int BilgiNo) {
			bool blnEq;
			foreach (IrsaliyeFaturaBilgi obj in this) {
				blnEq = true;
				if (obj.IrsaliyeFaturaID != IrsaliyeFaturaID) blnEq = false;
				if (obj.BilgiTip != BilgiTip) blnEq = false;
				if (obj.BilgiKod != BilgiKod) blnEq = false;
				if (obj.BilgiNo != BilgiNo) blnEq = false;
				if (blnEq) return base.IndexOf(obj);
			}
			return -1;
		}
		/// <summary>
		/// Returns null instead of throwing when no item has the key.
		/// </summary>
		public virtual IrsaliyeFaturaBilgi this[long IrsaliyeFaturaID, int BilgiTip, int BilgiKod, int BilgiNo] {
			get {
				int i = this.IndexOf(IrsaliyeFaturaID, BilgiTip, BilgiKod, BilgiNo);
				if (i < 0) return null;
				return base[i];
			}
		}
	}
}
