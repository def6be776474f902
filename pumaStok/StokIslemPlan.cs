/*
 * Holds one row of the StokIslemPlan table, identified by the five values Islem, DepoID, IslemGun,
 * IslemNo and StokID, and reads, writes or deletes that row by its key. Only Gurup and SiraNo can
 * be changed after construction. Save and Delete each finish by writing a NesneKayit change record
 * in the same transaction, and that record's result becomes the method's result.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{
	/// <summary>
	/// Stok Logistiğe giren Planı tanımlar
	/// </summary>
	public class StokIslemPlan
	{
		#region "Fields"
		/// <summary>
		/// Init keeps m_strIslem and m_strGurup non-null, which matters because the Islem and Gurup
		/// getters call Trim on them.
		/// </summary>
		private string m_strIslem;
		private long m_lngDepoID;
		private int m_intIslemGun;
		private int m_intIslemNo;
		private long m_lngStokID;
		private string m_strGurup;
		private long m_lngSiraNo;
		#endregion

		#region "Properties"
		public string Islem 
		{
			get { return m_strIslem.Trim(); }
		}
		public long DepoID 
		{
			get { return m_lngDepoID; }
		}
		public int IslemGun 
		{
			get { return m_intIslemGun; }
		}
		public int IslemNo 
		{
			get { return m_intIslemNo; }
		}
		public long StokID 
		{
			get { return m_lngStokID; }
		}
		public string Gurup
		{
			get { return m_strGurup.Trim(); }
			// A null value throws NullReferenceException from Trim.
			set { m_strGurup = value.Trim(); }
		}
		public long SiraNo
		{
			get { return m_lngSiraNo; }
			set { m_lngSiraNo = value; }
		}
		#endregion

		#region "Methods"
		private void Init()
		{
			m_strIslem = "";
			m_lngDepoID = 0;
			m_intIslemGun = 0;
			m_intIslemNo = 0;
			m_lngStokID = 0;
			m_strGurup = "";
			m_lngSiraNo = 0;
		}
		public StokIslemPlan()
		{
			Init();
		}
		public StokIslemPlan(string Islem, long DepoID, int IslemGun, int IslemNo, long StokID)
		{
			Init();
			m_strIslem = Islem.Trim();
			m_lngDepoID = DepoID;
			m_intIslemGun = IslemGun;
			m_intIslemNo = IslemNo;
			m_lngStokID = StokID;
		}
		/// <summary>
		/// Builds the key and then loads the matching row. A SqlException becomes an
		/// InvalidOperationException. When no row matches, the constructor still succeeds, leaving
		/// Gurup as "" and SiraNo as 0.
		/// </summary>
		public StokIslemPlan(SqlConnection scn, SqlTransaction trn, string Islem, long DepoID, int IslemGun, int IslemNo, long StokID)
		{
			Init();
			m_strIslem = Islem.Trim();
			m_lngDepoID = DepoID;
			m_intIslemGun = IslemGun;
			m_intIslemNo = IslemNo;
			m_lngStokID = StokID;
			// Single quotes in Islem are doubled so the value is read as one SQL string literal,
			// and the numeric key parts are written as their digits.
			ResultInfo res = Load(scn, trn, "Islem='" + m_strIslem.Replace("'", "''") + "' and DepoID=" + m_lngDepoID.ToString() + " and IslemGun=" + m_intIslemGun.ToString() + " and IslemNo=" + m_intIslemNo.ToString() + " and StokID=" + m_lngStokID.ToString());
			if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
		}
		/// <summary>
		/// Reads only the first returned row and overwrites every field whose column is not null,
		/// key fields included. It does not call Init, so when nothing matches ("Data.NotFound")
		/// the object keeps its earlier values; both outcomes return success.
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
		{			
			string strRetMsg = "";
			
			// Select Command
			string strSelect = "select * from StokIslemPlan";
			if (SqlWhere != "") {
				strSelect = strSelect + " where " + SqlWhere;
			}
			strSelect = strSelect + ";";

			// Execute Command
			SqlCommand cmd = new SqlCommand(strSelect, scn, trn);
			SqlDataReader dr;
			try {
				dr = cmd.ExecuteReader();
			} catch (SqlException ex) {
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}

			if (dr.Read()) {
				strRetMsg = "Data.Found";
                if (dr["Islem"] != System.DBNull.Value) 
				{
                    m_strIslem = dr["Islem"].ToString();
                }
                if (dr["DepoID"] != System.DBNull.Value) 
				{
                    m_lngDepoID = (long) dr["DepoID"];
                }
                if (dr["IslemGun"] != System.DBNull.Value) 
				{
                    m_intIslemGun = (int) dr["IslemGun"];
                }
                if (dr["IslemNo"] != System.DBNull.Value) 
				{
                    m_intIslemNo = (int) dr["IslemNo"];
                }
                if (dr["StokID"] != System.DBNull.Value) 
				{
                    m_lngStokID = (long) dr["StokID"];
                }
                if (dr["Gurup"] != System.DBNull.Value) 
				{
                    m_strGurup = dr["Gurup"].ToString();
                }
                if (dr["SiraNo"] != System.DBNull.Value) 
				{
                    m_lngSiraNo = (long) dr["SiraNo"];
                }
			} else {
				strRetMsg = "Data.NotFound";
			}
			dr.Close();
			dr.Dispose();
			cmd.Dispose();

			return new ResultInfo(true, strRetMsg, null);
		}
		/// <summary>
		/// Selects the row by its key, inserts a new row when none is found, and otherwise updates
		/// the first row returned. SqlCommandBuilder generates the insert or update from that
		/// select, and generating the update needs the select to return a primary key or unique
		/// column.
		/// </summary>
		public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
		{
			NesneKayit.KayitIslemTipi KayitIslem = NesneKayit.KayitIslemTipi.Insert;

			string strActionCode = "";
			bool blnIsRowUpdate = false;

			SqlDataAdapter da = new SqlDataAdapter("select * from StokIslemPlan where Islem=@Islem and DepoID=" + m_lngDepoID.ToString() + " and IslemGun=" + m_intIslemGun.ToString() + " and IslemNo=" + m_intIslemNo.ToString() + " and StokID=" + m_lngStokID.ToString(), scn);
			da.SelectCommand.Parameters.AddWithValue("@Islem", m_strIslem);
			SqlCommandBuilder cb = new SqlCommandBuilder(da);
			da.SelectCommand.Transaction = trn;
			DataTable dt = new DataTable();

			DataRow dr;
			try {
				da.Fill(dt);
			} catch (SqlException ex) {
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", ex);
			}
			if (dt.Rows.Count <= 0) {
				strActionCode = "DB.SqlInsert";
				da.InsertCommand = cb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			} else {
				KayitIslem = NesneKayit.KayitIslemTipi.Update;
				strActionCode = "DB.SqlUpdate";
				blnIsRowUpdate = true;
				da.UpdateCommand = cb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}

			dr["Islem"] = m_strIslem;
			dr["DepoID"] = m_lngDepoID;
			dr["IslemGun"] = m_intIslemGun;
			dr["IslemNo"] = m_intIslemNo;
			dr["StokID"] = m_lngStokID;
			dr["Gurup"] = m_strGurup;
			dr["SiraNo"] = m_lngSiraNo;
			// Only a new row is added here; an existing row is already in the table and is marked
			// modified by the assignments above.
			if (blnIsRowUpdate == false) {
				dt.Rows.Add(dr);
			}
			try {
				da.Update(dt);
				dt.AcceptChanges();
			} catch (SqlException ex) {
				dt.Dispose();
				cb.Dispose();
				da.Dispose();
				return new ResultInfo(false, strActionCode, ex);
			}
			dt.Dispose();
			cb.Dispose();
			da.Dispose();

			// Save Operation (Change Record Save)
			NesneKayit nk = new NesneKayit("StokIslemPlan", m_strIslem, m_lngDepoID);
			// The change record is keyed only by the table name, Islem and DepoID, so plans that
			// differ only in IslemGun, IslemNo or StokID share one record key. KayitIslem tells
			// whether an insert or an update took place.
			nk.KayitIslem = KayitIslem;
			nk.KayitZamani = System.DateTime.Now;
			return nk.Save(scn, trn);
		}
		public long InUse(SqlConnection scn, SqlTransaction trn)
		{
			return 0;
		}
		/// <summary>
		/// Deletes the row matching the full five-part key. The affected-row count is not checked,
		/// so the Delete change record is written even when no row matched.
		/// </summary>
		public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
		{
			// Delete Command
			string strDelete = "delete from StokIslemPlan where Islem=@Islem and DepoID=" + m_lngDepoID.ToString() + " and IslemGun=" + m_intIslemGun.ToString() + " and IslemNo=" + m_intIslemNo.ToString() + " and StokID=" + m_lngStokID.ToString();

			// Execute Command
			SqlCommand cmd = new SqlCommand(strDelete, scn, trn);
			cmd.Parameters.AddWithValue("@Islem", m_strIslem);
			try {
				cmd.ExecuteNonQuery();
			} catch (SqlException ex) {
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlDelete", ex);
			}
			cmd.Dispose();

			// Save Operation (Change Record Save)
			NesneKayit nk = new NesneKayit("StokIslemPlan", m_strIslem, m_lngDepoID);
			nk.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
			nk.KayitZamani = System.DateTime.Now;
			return nk.Save(scn, trn);
		}
		#endregion
	}
}
