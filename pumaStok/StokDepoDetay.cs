/*
 * Represents one StokDepoDetay row, identified by depot, date, stock group, stock and unit. Those
 * key fields are read-only and are set only through a constructor or Load. The capacity, minimum
 * and maximum quantity, shelf-life and location fields can be edited. Save inserts or updates the
 * row matching the five-part key, and Delete removes it, both on the caller's connection and
 * transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{	public class StokDepoDetay
	{
		#region Variables
		private long	m_lngDepoID;
		/// <summary>
		/// Tarih is part of the key. The SQL text formats it as yyyy-MM-dd HH:mm:ss, so it is
		/// matched only to the second.
		/// </summary>
		private DateTime m_dtmTarih;
		private long	m_lngStokGurupID;
		private long	m_lngStokID;
		private string	m_strStokBirim;
		private double	m_dblKapasite;
		private double	m_dblAsgariMiktar;
		private double	m_dblAzamiMiktar;
		private string	m_strStokOmruBirim;
		private double	m_dblStokOmruMiktar;
		private string	m_strStokYeri;
		#endregion Variables

		#region Properties
			// read-only
			public long DepoID {get{return m_lngDepoID;} }
			public DateTime Tarih {get{return m_dtmTarih;} }
			public long StokGurupID {get{return m_lngStokGurupID;} }
			public long StokID {get{return m_lngStokID;} }
			public string StokBirim {get{return m_strStokBirim;} }

			public double Kapasite
			{
				get {return m_dblKapasite;}
				set {m_dblKapasite = value;}
			}
			public double AsgariMiktar
			{
				get {return m_dblAsgariMiktar;}
				set {m_dblAsgariMiktar = value;}
			}
			public double AzamiMiktar
			{
				get {return m_dblAzamiMiktar;}
				set {m_dblAzamiMiktar = value;}
			}
			public string StokOmruBirim
			{
				get {return m_strStokOmruBirim;}
				set {m_strStokOmruBirim = value;}
			}
			public double StokOmruMiktar
			{
				get {return m_dblStokOmruMiktar;}
				set {m_dblStokOmruMiktar = value;}
			}
			public string StokYeri
			{
				get {return m_strStokYeri;}
				set {m_strStokYeri = value;}
			}
		#endregion Properties

		#region Methods
			private void Init()
			{
				m_lngDepoID = 0;
				// A detail built without a date gets the current time; Save passes it through
				// Araclar.TamSaniye before using it.
				m_dtmTarih = System.DateTime.Now;
				m_lngStokGurupID = 0;
				m_lngStokID = 0;
				m_strStokBirim = "";

				m_dblKapasite = 0;
				m_dblAsgariMiktar = 0;
				m_dblAzamiMiktar = 0;
				m_strStokOmruBirim = "";
				m_dblStokOmruMiktar = 0;
				m_strStokYeri = "";
			}
			public StokDepoDetay()
			{
				Init();
			}
			public StokDepoDetay(long DepoID, DateTime Tarih, long StokGurupID, long StokID, string StokBirim)
			{
				Init();
				m_lngDepoID = DepoID;
				m_dtmTarih = Tarih;
				m_lngStokGurupID = StokGurupID;
				m_lngStokID = StokID;
				m_strStokBirim = StokBirim;
			}
			/// <summary>
			/// Builds the same key filter that Save and Delete use, with StokBirim's quotes doubled
			/// inside the literal. The Load result is not checked, so on a miss the object keeps
			/// the passed key and zeroed values.
			/// </summary>
			public StokDepoDetay(SqlConnection scn, SqlTransaction trn, long DepoID, DateTime Tarih, long StokGurupID, long StokID, string StokBirim)
			{
				Init();
				m_lngDepoID = DepoID;
				m_dtmTarih = Tarih;
				m_lngStokGurupID = StokGurupID;
				m_lngStokID = StokID;
				m_strStokBirim = StokBirim;

				// For example, a Tarih of 10:15:30.750 is written as '...10:15:30', because the
				// format drops the fraction.
				Load(scn, trn, "DepoID=" + m_lngDepoID.ToString()+ " and Tarih='" +  m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss")+ "' and StokGurupID=" + m_lngStokGurupID.ToString()+ " and StokID=" + m_lngStokID.ToString()+ " and StokBirim='" + m_strStokBirim.Replace("'", "''")+ "'");
			}
			/// <summary>
			/// Takes the first matching row only. A missing row is reported as success with
			/// "Data.NotFound", and null columns keep the values already in the fields.
			/// </summary>
			public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
			{
				string strResult = "";
				string strSql = "select * from StokDepoDetay";
				if (SqlWhere != "") {strSql += " where " + SqlWhere;}
				strSql += ";";

				SqlCommand cmd = new SqlCommand(strSql, scn, trn);
				SqlDataReader dtr;
				try
				{
					dtr = cmd.ExecuteReader();
				}
				catch (SqlException ex)
				{
					cmd.Dispose();
					return new ResultInfo(false, "DB.SqlSelect", ex);
				}

				if (dtr.Read())
				{
					strResult = "Data.Found";

					if (dtr["DepoID"] != System.DBNull.Value) {m_lngDepoID = (long)dtr["DepoID"];}
					if (dtr["Tarih"] != System.DBNull.Value) {m_dtmTarih = (DateTime)dtr["Tarih"];}
					if (dtr["StokGurupID"] != System.DBNull.Value) {m_lngStokGurupID = (long)dtr["StokGurupID"];}
					if (dtr["StokID"] != System.DBNull.Value) {m_lngStokID = (long)dtr["StokID"];}
					if (dtr["StokBirim"] != System.DBNull.Value) {m_strStokBirim = dtr["StokBirim"].ToString();}

					// These double casts need the columns to come back as float; any other numeric
					// type throws when it is unboxed.
					if (dtr["Kapasite"] != System.DBNull.Value) {m_dblKapasite = (double)dtr["Kapasite"];}
					if (dtr["AsgariMiktar"] != System.DBNull.Value) {m_dblAsgariMiktar = (double)dtr["AsgariMiktar"];}
					if (dtr["AzamiMiktar"] != System.DBNull.Value) {m_dblAzamiMiktar = (double)dtr["AzamiMiktar"];}
					if (dtr["StokOmruBirim"] != System.DBNull.Value) {m_strStokOmruBirim = dtr["StokOmruBirim"].ToString();}
					if (dtr["StokOmruMiktar"] != System.DBNull.Value) {m_dblStokOmruMiktar = (double)dtr["StokOmruMiktar"];}
					if (dtr["StokYeri"] != System.DBNull.Value) {m_strStokYeri = dtr["StokYeri"].ToString();}
				}
				else
				{
					strResult = "Data.NotFound";
				}
				dtr.Close();
				dtr.Dispose();
				return new ResultInfo(true, strResult, null);
			}
			/// <summary>
			/// Upsert on the five-part key: with no matching row a new one is inserted, otherwise
			/// the first match is overwritten with every field. The message is "DB.SqlInsert" or
			/// "DB.SqlUpdate" on success and on failure alike, so callers must check the success
			/// flag.
			/// </summary>
			public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
			{
				string strResult = "";
				bool isUpdate = false;
				// Tarih is passed through Araclar.TamSaniye and stored back in the field. The
				// lookup, the written row and any later Delete therefore all use the same value.
				m_dtmTarih = Araclar.TamSaniye(m_dtmTarih);
				SqlDataAdapter sda = new SqlDataAdapter("select * from StokDepoDetay where DepoID=" + m_lngDepoID.ToString()+ " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss")+ "' and StokGurupID=" + m_lngStokGurupID.ToString()+ " and StokID=" + m_lngStokID.ToString()+ " and StokBirim=@StokBirim", scn);
				sda.SelectCommand.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
				// Insert and update statements are generated from this select, and trn is set on
				// each generated command so it runs inside the open transaction.
				SqlCommandBuilder cb = new SqlCommandBuilder(sda);
				sda.SelectCommand.Transaction = trn;
				DataTable dtb = new DataTable();
				DataRow drw;

				try
				{
					sda.Fill(dtb);
				}
				catch (SqlException ex)
				{
					dtb.Dispose();
					cb.Dispose();
					sda.Dispose();
					return new ResultInfo(false, "DB.SqlSelect", ex);
				}
				if (dtb.Rows.Count <= 0)
				{
					strResult = "DB.SqlInsert";

					sda.InsertCommand = cb.GetInsertCommand();
					sda.InsertCommand.Transaction = trn;

					drw = dtb.NewRow();
				}
				else
				{
					strResult = "DB.SqlUpdate";
					isUpdate = true;

					sda.UpdateCommand = cb.GetUpdateCommand();
					sda.UpdateCommand.Transaction = trn;
					drw = dtb.Rows[0];
				}

				drw["DepoID"] = m_lngDepoID;
				drw["Tarih"] = m_dtmTarih;
				drw["StokGurupID"] = m_lngStokGurupID;
				drw["StokID"] = m_lngStokID;
				drw["StokBirim"] = m_strStokBirim;

				drw["Kapasite"] = m_dblKapasite;
				drw["AsgariMiktar"] = m_dblAsgariMiktar;
				drw["AzamiMiktar"] = m_dblAzamiMiktar;
				drw["StokOmruBirim"] = m_strStokOmruBirim;
				drw["StokOmruMiktar"] = m_dblStokOmruMiktar;
				drw["StokYeri"] = m_strStokYeri;

				// A new row must be added to the table for Update to insert it. An existing row is
				// already present and has been marked modified by the assignments above.
				if (!isUpdate) { dtb.Rows.Add(drw); }
				try
				{
					sda.Update(dtb);
					dtb.AcceptChanges();
				}
				catch (SqlException ex)
				{
					dtb.Dispose();
					cb.Dispose();
					sda.Dispose();
					return new ResultInfo(false, strResult, ex); 
				}

				dtb.Dispose();
				cb.Dispose();
				sda.Dispose();

				return new ResultInfo(true, strResult, null);
			}
			public long InUse(SqlConnection scn, SqlTransaction trn)
			{
				return 0;
			}
			/// <summary>
			/// Deletes by the same key as Save but without calling Araclar.TamSaniye. The message
			/// is the deleted-row count, so a success with "0" means nothing matched.
			/// </summary>
			public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
			{
				int rowsAffected = 0;

				SqlCommand cmd = new SqlCommand("delete from StokDepoDetay where DepoID=" + m_lngDepoID.ToString()+ " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss")+ "' and StokGurupID=" + m_lngStokGurupID.ToString()+ " and StokID=" + m_lngStokID.ToString()+ " and StokBirim=@StokBirim", scn, trn);
				cmd.Parameters.AddWithValue("@StokBirim", m_strStokBirim);
				try
				{
					rowsAffected = cmd.ExecuteNonQuery();
				}
				catch (SqlException ex)
				{
					cmd.Dispose();
					return new ResultInfo(false, "DB.SqlDelete", ex);
				}
				cmd.Dispose();
				return new ResultInfo(true, rowsAffected.ToString(), null);
			}
		#endregion Methods
	}
}
