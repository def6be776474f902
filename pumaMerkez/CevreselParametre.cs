/*
 * Holds one parameter value keyed by the triple Kod, Tarih and PrmKod and stores it in table
 * KCP00000 through a connection and transaction supplied by the caller. Only the constructors and
 * Load can set the key fields. Save and Delete match the row on all three key columns with SQL
 * parameters and use the date part of Tarih. Load reads the first row of any where clause, InUse
 * always reports 0, and CevreselParametreList fills itself from the same table and finds items by
 * exact key comparison.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaMerkez
{
	public class CevreselParametre
	{

		private string m_strKod;
		private DateTime m_dtmTarih;
		private string m_strPrmKod;
		private string m_strPrmBaslik;
		private int m_intPrmDeger;
		private string m_strPrmBilgi;

		public string Kod { get { return m_strKod; } }
		public DateTime Tarih { get { return m_dtmTarih; } }
		public string PrmKod { get { return m_strPrmKod; } }
		public string PrmBaslik { get { return m_strPrmBaslik; } set { m_strPrmBaslik = value; } }
		public int PrmDeger { get { return m_intPrmDeger; } set { m_intPrmDeger = value; } }
		public string PrmBilgi { get { return m_strPrmBilgi; } set { m_strPrmBilgi = value; } }

		private void Init()
		{
			m_strKod = "";
			m_dtmTarih = DateTime.Now;
			m_strPrmKod = "";
			m_strPrmBaslik = "";
			m_intPrmDeger = 0;
			m_strPrmBilgi = "";
		}

		public CevreselParametre()
		{
			Init();
		}

		// constructor
		public CevreselParametre( string Kod, DateTime Tarih, string PrmKod )
		{
			Init();
			m_strKod = Kod;
			m_dtmTarih = Tarih;
			m_strPrmKod = PrmKod;
		}

		// constructor
		public CevreselParametre( SqlConnection scn, SqlTransaction trn, string Kod, DateTime Tarih, string PrmKod )
		{
			Init();
			m_strKod = Kod;
			m_dtmTarih = Tarih;
			m_strPrmKod = PrmKod;
			// Builds the key filter as text: single quotes in Kod and PrmKod are doubled, and
			// Tarih is written as yyyy-MM-dd, which drops the time. Load's result is discarded, so
			// a missing row leaves the Init defaults with the given key.
			Load(scn,trn,"KCP00597='"+m_strKod.Replace("'","''") + "' and KCP01560='"+m_dtmTarih.ToString("yyyy-MM-dd") + "' and KCP02090='"+m_strPrmKod.Replace("'","''") + "'");
		}

		// load
		public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere )
		{
			string strResultInfo = "";
			string strSQL = "select * from KCP00000";
			if( SqlWhere != "" )
				strSQL += " where " + SqlWhere;
			strSQL += ";";
			SqlCommand cmd = new SqlCommand(strSQL,scn,trn);
			SqlDataReader dbr;
			try
			{
				dbr = cmd.ExecuteReader();
			}
			catch(SqlException Excptn)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",Excptn);
			}
			// Only the first row is read; when none matches, the call still succeeds with
			// Data.NotFound and the fields keep their values.
			if( dbr.Read() )
			{
				strResultInfo = "Data.Found";
				// A null column leaves the current value; KCP03649 is unboxed and must hold an
				// int.
				if (dbr["KCP00597"] != DBNull.Value) m_strKod = dbr["KCP00597"].ToString();
				if (dbr["KCP01560"] != DBNull.Value) m_dtmTarih = (DateTime)dbr["KCP01560"];
				if (dbr["KCP02090"] != DBNull.Value) m_strPrmKod = dbr["KCP02090"].ToString();
				if (dbr["KCP04633"] != DBNull.Value) m_strPrmBaslik = dbr["KCP04633"].ToString();
				if (dbr["KCP03649"] != DBNull.Value) m_intPrmDeger = (int)dbr["KCP03649"];
				if (dbr["KCP03633"] != DBNull.Value) m_strPrmBilgi = dbr["KCP03633"].ToString();
			}
			else
			{
				strResultInfo = "Data.NotFound";
			}
			dbr.Close();
			dbr.Dispose();
			return new ResultInfo(true,strResultInfo,null);
		}

		// save
		public ResultInfo Save( SqlConnection scn, SqlTransaction trn )
		{
			string strResultInfo = "";
			bool blnUpdate = false;
			// The select is parameterised on all three key columns, and the command builder
			// derives the insert and update commands from it; each command the adapter runs is
			// given the transaction.
			SqlDataAdapter dai = new SqlDataAdapter("select * from KCP00000 where KCP00597=@Kod and KCP01560=@Tarih and KCP02090=@PrmKod",scn);
			dai.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod);
			dai.SelectCommand.Parameters.AddWithValue("@Tarih", m_dtmTarih.Date);
			dai.SelectCommand.Parameters.AddWithValue("@PrmKod", m_strPrmKod);
			SqlCommandBuilder dbu = new SqlCommandBuilder(dai);
			dai.SelectCommand.Transaction = trn;
			DataTable dt = new DataTable();
			try
			{
				dai.Fill(dt);
			}
			catch(SqlException Excptn)
			{
				dt.Dispose();
				dbu.Dispose();
				dai.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",Excptn);
			}
			DataRow dr;
			// No matching row leads to an insert of a new row; otherwise the fetched row is edited
			// and written back.
			if( dt.Rows.Count <= 0 )
			{
				strResultInfo = "DB.SqlInsert";
				dai.InsertCommand = dbu.GetInsertCommand();
				dai.InsertCommand.Transaction = trn;
				dr = dt.NewRow();
			}
			else
			{
				strResultInfo = "DB.SqlUpdate";
				blnUpdate = true;
				dai.UpdateCommand = dbu.GetUpdateCommand();
				dai.UpdateCommand.Transaction = trn;
				dr = dt.Rows[0];
			}
			dr["KCP00597"] = m_strKod;
			// Only the date part of Tarih is stored, so a value of 14:30 on some day is saved as
			// that day's midnight while this object still holds 14:30.
			dr["KCP01560"] = m_dtmTarih.Date;
			dr["KCP02090"] = m_strPrmKod;
			dr["KCP04633"] = m_strPrmBaslik;
			dr["KCP03649"] = m_intPrmDeger;
			dr["KCP03633"] = m_strPrmBilgi;
			// Only the new row is added; the fetched row is already in the table and marked
			// modified.
			if( ! blnUpdate ) dt.Rows.Add(dr);
			try
			{
				dai.Update(dt);
				dt.AcceptChanges();
			}
			catch(SqlException Excptn)
			{
				dt.Dispose();
				dbu.Dispose();
				dai.Dispose();
				return new ResultInfo(false,strResultInfo,Excptn);
			}
			dt.Dispose();
			dbu.Dispose();
			dai.Dispose();
			return new ResultInfo(true,strResultInfo,null);
		}

		// is used?
		public long InUse( SqlConnection scn, SqlTransaction trn )
		{
			// Always returns 0, whatever the table holds.
			return 0;
		}

		// delete
		public ResultInfo Delete( SqlConnection scn, SqlTransaction trn )
		{
			int intRowsAffected = 0;
			// Deletes by the full key using the date part of Tarih; on success the code is the
			// affected-row count.
			SqlCommand cmd = new SqlCommand("delete from KCP00000 where KCP00597=@Kod and KCP01560=@Tarih and KCP02090=@PrmKod",scn,trn);
			cmd.Parameters.AddWithValue("@Kod", m_strKod);
			cmd.Parameters.AddWithValue("@Tarih", m_dtmTarih.Date);
			cmd.Parameters.AddWithValue("@PrmKod", m_strPrmKod);
			try
			{
				intRowsAffected = cmd.ExecuteNonQuery();
			}
			catch(SqlException Excptn)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlDelete",Excptn);
			}
			cmd.Dispose();
			return new ResultInfo(true,intRowsAffected.ToString(),null);
		}

	}

	public class CevreselParametreList : System.Collections.Generic.List<CevreselParametre>
	{
		public void Init()
		{
			this.Clear();
		}

		// load
		public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder )
		{
			// Clears first, so a failed query leaves the list empty.
			Init();
			string strSQL = "select * from KCP00000";
			if( SqlWhere != "" )
				strSQL += " where " + SqlWhere;
			if( SqlOrder != "" )
				strSQL += " order by " + SqlOrder;
			strSQL += ";";
			DataTable dt = new DataTable();
			SqlDataAdapter dai = new SqlDataAdapter(strSQL,scn);
			dai.SelectCommand.Transaction = trn;
			string strResultInfo;
			try
			{
				dai.Fill(dt);
			}
			catch(SqlException Excptn)
			{
				dt.Dispose();
				dai.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",Excptn);
			}
			dai.Dispose();
			strResultInfo = dt.Rows.Count.ToString();
			CevreselParametre netObj;
			foreach (DataRow dr in dt.Rows)
			{
				// The three key columns are cast without null checks, so each row must have them;
				// the success code is the number of rows read.
				netObj = new CevreselParametre( (string)dr["KCP00597"], (DateTime)dr["KCP01560"], (string)dr["KCP02090"] );
				if (dr["KCP04633"] != DBNull.Value) netObj.PrmBaslik = (string)dr["KCP04633"];
				if (dr["KCP03649"] != DBNull.Value) netObj.PrmDeger = (int)dr["KCP03649"];
				if (dr["KCP03633"] != DBNull.Value) netObj.PrmBilgi = (string)dr["KCP03633"];
				this.Add(netObj);
			}
			dt.Dispose();
			return new ResultInfo(true,strResultInfo,null);
		}

		// index of
		public int IndexOf( string Kod, DateTime Tarih, string PrmKod )
		{
			// Returns the position of the first item whose Kod, Tarih and PrmKod all equal the
			// arguments, or -1. Tarih is compared including its time, so a search at 14:30 does
			// not match an item that holds midnight of the same day.
			bool fnd;
			foreach (CevreselParametre item in this)
			{
				fnd = true;
				if( item.Kod != Kod ) fnd = false;
				if( item.Tarih != Tarih ) fnd = false;
				if( item.PrmKod != PrmKod ) fnd = false;
				if( fnd ) return base.IndexOf(item);
			}
			return -1;
		}

		public virtual CevreselParametre this[ string Kod, DateTime Tarih, string PrmKod ]
		{
			get
			{
				// Returns the item with this key, or null when IndexOf finds none.
				int idx = this.IndexOf( Kod, Tarih, PrmKod );
				if( idx < 0 ) return null;
				return base[idx];
			}
		}

	}
}
