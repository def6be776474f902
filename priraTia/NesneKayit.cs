/*
 * Writes one NesneKayit row, keyed by KayitTip, NesneTip and NesneID, together with the time
 * KayitZamani and the change kind KayitIslem. Save is the only database method. It looks up the
 * row by the key within the caller's transaction and inserts or updates it through a
 * SqlCommandBuilder, returning a ResultInfo whose message names the step taken.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneKayit
	{
		/// <summary>
		/// The change that was recorded, stored as an int in KayitIslem
		/// </summary>
		public enum KayitIslemTipi
		{
			/// <summary>
			/// These numbers are what Save stores; for example, Delete is written as 2.
			/// </summary>
			Insert=0,
			Update=1,
			Delete=2
		}

		#region Properties

		private string m_strKayitTip;
		private string m_strNesneTip;
		private long m_lngNesneID;
		private DateTime m_dtmKayitZamani;
		private KayitIslemTipi m_objKayitIslem;

		public string KayitTip { get { return m_strKayitTip; } }
		public string NesneTip { get { return m_strNesneTip; } }
		public long NesneID { get { return m_lngNesneID; } }
		public DateTime KayitZamani { get { return m_dtmKayitZamani; } set { this.m_dtmKayitZamani = value; } }
		public KayitIslemTipi KayitIslem { get { return m_objKayitIslem; } set { this.m_objKayitIslem = value; } }

		private void Init()
		{
			this.m_strKayitTip="";
			this.m_strNesneTip="";
			this.m_lngNesneID=0;
			this.m_dtmKayitZamani=DateTime.Now;
			// A new object defaults to Insert at the current time, so both must be set before Save
			// to record anything else.
			this.m_objKayitIslem=KayitIslemTipi.Insert;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneKayit()
		{
			Init();
		}//end of NesneKayit()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneKayit(string KayitTip,string NesneTip,long NesneID)
		{
			Init();

			//Copy inputs
			this.m_strKayitTip=KayitTip;
			this.m_strNesneTip=NesneTip;
			this.m_lngNesneID=NesneID;
		}//end of NesneKayit()

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Save all info to database
		/// </summary>
		public ResultInfo Save(SqlConnection scn,SqlTransaction trn)
		{
			String strResult="";
			bool blnUpdate=false;

			SqlDataAdapter da=new SqlDataAdapter("select * from NesneKayit where " + "KayitTip=@KayitTip and NesneTip=@NesneTip and NesneID=@NesneID",scn);
			da.SelectCommand.Parameters.AddRange(new SqlParameter[] {new SqlParameter("@KayitTip",m_strKayitTip),new SqlParameter("@NesneTip",m_strNesneTip),new SqlParameter("@NesneID",m_lngNesneID)});
			SqlCommandBuilder cmdb=new SqlCommandBuilder(da);
			// This is set before Fill so the select and the builder's schema query both run in the
			// caller's transaction.
			da.SelectCommand.Transaction = trn;
			DataTable dt=new DataTable();

			try
			{
				da.Fill(dt);
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}

			DataRow dr;
			// No stored row for the key gives an insert with message DB.SqlInsert. Otherwise the
			// first row found is updated, and since the key fields are written back unchanged,
			// only the time and change kind differ.
			if( dt.Rows.Count<=0 )
			{
				strResult="DB.SqlInsert";

				da.InsertCommand=cmdb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				dr=dt.NewRow();
			}
			else
			{
				strResult="DB.SqlUpdate";
				blnUpdate=true;

				da.UpdateCommand=cmdb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				dr=dt.Rows[0];
			}

			dr["KayitTip"]=m_strKayitTip;
			dr["NesneTip"]=m_strNesneTip;
			dr["NesneID"]=m_lngNesneID;
			dr["KayitZamani"]=m_dtmKayitZamani;
			dr["KayitIslem"]=(int)m_objKayitIslem;

			if(!blnUpdate) dt.Rows.Add(dr);

			try
			{
				// A SqlException here gives a failed ResultInfo with the step's message. A
				// DBConcurrencyException from an update that matches no row isn't caught.
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				return new ResultInfo(false,strResult,oErr);
			}

			dt.Dispose();
			cmdb.Dispose();
			da.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Save()

		#endregion //Public Methods
	}//end of class NesneKayit
}//end of namespace priraTia
