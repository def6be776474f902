/*
 * Represents one StokDepo row, which is looked up, saved and deleted by its Kod. The database
 * constructor and Load fill the fields from the first matching row. Save inserts or updates the
 * row for the current Kod and then records the change through NesneKayit, and Delete removes the
 * row and records that as well. InUse reports whether other tables reference the depot's ID. Every
 * method runs on the caller's connection and transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaStok
{	public class StokDepo
	{
		/// <summary>
		/// These numbers are what Load casts back from the Tip column, so renumbering a member
		/// changes how existing rows are read.
		/// </summary>
		public enum DepoTipi
		{
			Genel		= 0,
			UretimYeri	= 10,
			DagitimYeri	= 15,
			Tezgah		= 20,
			Arac		= 30,
			Cari		= 40
		}
		#region Variables
		private long		m_lngID;
		private string		m_strKod;
		private DepoTipi	m_objTip;
		private string		m_strIsim;
		private long		m_lngCariID;
		private bool		m_blnAktif;
		private bool		m_blnRapor;
		#endregion Variables

		#region Properties
			// read-only
			public long ID {get{return m_lngID;} }
			/// <summary>
			/// Kod has no setter; it is the value that Save and Delete match rows on.
			/// </summary>
			public string Kod {get{return m_strKod.Trim();} }

			public DepoTipi Tip 
			{
				get {return m_objTip;}
				set {m_objTip = value;}
			}
			/// <summary>
			/// Both the getter and the setter trim, so passing null to the setter throws.
			/// </summary>
			public string Isim
			{
				get {return m_strIsim.Trim();}
				set {m_strIsim = value.Trim();}
			}
			public long CariID
			{
				get {return m_lngCariID;}
				set {m_lngCariID = value;}
			}
			public bool Aktif
			{
				get {return m_blnAktif;}
				set {m_blnAktif = value;}
			}
			public bool Rapor
			{
				get {return m_blnRapor;}
				set {m_blnRapor = value;}
			}
		#endregion Properties

		#region Methods
			/// <summary>
			/// A new depot starts with ID 0, and Save relies on that value to decide whether to
			/// fetch a generated identity.
			/// </summary>
			private void Init()
			{
				m_lngID = 0;
				m_strKod = "";
				m_objTip = DepoTipi.Genel;
				m_strIsim = "";
				m_lngCariID = 0;
				m_blnAktif = true;
				m_blnRapor = true;
			}
			public StokDepo()
			{
				Init();
			}
			public StokDepo(long ID, string Kod)
			{
				Init();
				m_lngID = ID;
				m_strKod = Kod.Trim();
			}
			/// <summary>
			/// Loads by Kod, doubling single quotes so that a code like O'x becomes 'O''x'. The
			/// ResultInfo is discarded, so on a miss or an error the object keeps its Init defaults
			/// with ID 0.
			/// </summary>
			public StokDepo(SqlConnection scn, SqlTransaction trn, string Kod)
			{
				Init();
				m_strKod = Kod;	

				Load(scn, trn, "Kod='" + m_strKod.Replace("'", "''")+ "'");
			}
			/// <summary>
			/// Reads only the first matching row. A missing row still counts as success, with the
			/// message "Data.NotFound", and null columns leave the current field values unchanged.
			/// </summary>
			public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere)
			{
				string strResult = "";
				string strSql = "select * from StokDepo";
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

					if (dtr["ID"] != System.DBNull.Value) {m_lngID = (long)dtr["ID"];}
					if (dtr["Kod"] != System.DBNull.Value) {m_strKod = dtr["Kod"].ToString();}
					// The unboxing cast works only if the column comes back as an int, which is
					// the enum's underlying type.
					if (dtr["Tip"] != System.DBNull.Value) {m_objTip = (DepoTipi)dtr["Tip"];}
					if (dtr["Isim"] != System.DBNull.Value) {m_strIsim = dtr["Isim"].ToString();}
					if (dtr["CariID"] != System.DBNull.Value) {m_lngCariID = (long)dtr["CariID"];}
					if (dtr["Aktif"] != System.DBNull.Value) {m_blnAktif = (bool)dtr["Aktif"];}
					if (dtr["Rapor"] != System.DBNull.Value) {m_blnRapor = (bool)dtr["Rapor"];}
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
			/// Upsert by Kod: if no row has this Kod a new one is inserted; otherwise the first row
			/// found is overwritten with all fields, and its ID is adopted when this object still
			/// has ID 0.
			/// </summary>
			public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
			{
				NesneKayit.KayitIslemTipi KayitIslem = NesneKayit.KayitIslemTipi.Insert;
				string errInfo = "";
				bool isUpdate = false;
				SqlDataAdapter sda = new SqlDataAdapter("select * from StokDepo where Kod=@Kod", scn);
				sda.SelectCommand.Parameters.AddWithValue("@Kod", m_strKod);
				// The builder derives the insert and update statements from this select. Each
				// generated command gets trn assigned separately, so it runs inside the open
				// transaction.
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
					// errInfo names the operation, so a failure in the later Update call reports
					// which one failed.
					errInfo = "DB.SqlInsert";

					sda.InsertCommand = cb.GetInsertCommand();
					sda.InsertCommand.Transaction = trn;

					drw = dtb.NewRow();
				}
				else
				{
					KayitIslem = NesneKayit.KayitIslemTipi.Update;
					errInfo = "DB.SqlUpdate";
					isUpdate = true;

					sda.UpdateCommand = cb.GetUpdateCommand();
					sda.UpdateCommand.Transaction = trn;
					drw = dtb.Rows[0];
					if (m_lngID == 0) {m_lngID = (long)drw["ID"];}
				}

				drw["ID"] = m_lngID;
				drw["Kod"] = m_strKod;
				drw["Tip"] = m_objTip;
				drw["Isim"] = m_strIsim;
				drw["CariID"] = m_lngCariID;
				drw["Aktif"] = m_blnAktif;
				drw["Rapor"] = m_blnRapor;

				// Only a new row is added to the table. An existing row is already in it and is
				// marked modified by the assignments above.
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
					return new ResultInfo(false, errInfo, ex); 
				}

				dtb.Dispose();
				cb.Dispose();
				sda.Dispose();

				// If this is a new entry, retrieve the ID...
				object objID = null;
				// A newly inserted depot still has ID 0 here, so @@IDENTITY is read on the same
				// connection and transaction to get the last identity value generated.
				if (m_lngID == 0)
				{
					SqlCommand cmd = new SqlCommand("select @@IDENTITY", scn, trn);
					
					try
					{
						objID = cmd.ExecuteScalar();
					}
					catch (SqlException ex)
					{
						cmd.Dispose();
						return new ResultInfo(false, "0 ID", ex);
					}
				}
				if ((objID != null) && (objID != System.DBNull.Value))
				{
					m_lngID = System.Convert.ToInt64(objID);
				}
				// If no ID was obtained, Save reports failure with "0 ID" and skips the NesneKayit
				// entry, even though the row was already written.
				if (m_lngID == 0)
				{
					return new ResultInfo(false, "0 ID", null);
				}

				// Maintain NesneKayitTable
				NesneKayit objNKT = new NesneKayit("Depo", this.m_objTip.ToString(), m_lngID);	
				objNKT.KayitIslem = KayitIslem;
				objNKT.KayitZamani = System.DateTime.Now;

				// The overall result is that of the NesneKayit save, so a failure there is
				// reported even after the depot row itself was stored.
				return objNKT.Save(scn, trn);
			}
			/// <summary>
			/// Checks the referencing tables one at a time and returns 1 at the first table that
			/// refers to this ID, 0 if none do, or -1 if any query throws. For example, a depot
			/// referenced only in StokHareket runs four queries and returns 1.
			/// </summary>
			public long InUse(SqlConnection scn, SqlTransaction trn)
			{
				long lngUsed = 0;
				SqlCommand cmd = new SqlCommand();
				cmd.CommandType = CommandType.Text;
				cmd.Connection = scn;
				cmd.Transaction = trn;

				try
				{
					// Usage in StokDurum (must also have some non-zero physical content)
					cmd.CommandText = "if exists (select top 1 * from StokDurum where (ToplamGiris!=0 or ToplamCikis!=0) and DepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in StokDepoDetay
					cmd.CommandText = "if exists (select top 1 * from StokDepoDetay where DepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in SevkiyatKayit
					cmd.CommandText = "if exists (select top 1 * from SevkiyatKayit where AracID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in StokHareket
					cmd.CommandText = "if exists (select top 1 * from StokHareket where DepoID=" + m_lngID.ToString()+ " or KarsiDepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in EvrakKalem
					cmd.CommandText = "if exists (select top 1 * from EvrakKalem where DepoID=" + m_lngID.ToString()+ " or KarsiDepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in HavuzIslem
					cmd.CommandText = "if exists (select top 1 * from HavuzIslem where DepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in HavuzStok
					cmd.CommandText = "if exists (select top 1 * from HavuzStok where KarsiDepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in StokIslem
					cmd.CommandText = "if exists (select top 1 * from StokIslem where DepoID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
					if (lngUsed>0)
					{
						cmd.Dispose();
						return lngUsed;
					}
					// Usage in IrsaliyeFaturaBilgi
					cmd.CommandText = "if exists (select top 1 * from IrsaliyeFaturaBilgi where NesneTip='AracKarti' and NesneID=" + m_lngID.ToString()+ ") select 1 else select 0;";
					lngUsed += System.Convert.ToInt64(cmd.ExecuteScalar());
				}
				catch
				{
					cmd.Dispose();
					return -1;
				}

				cmd.Dispose();
				return lngUsed;
			}
			/// <summary>
			/// Deletes by Kod, not by ID, and succeeds even when no row matched. The NesneKayit
			/// entry uses whatever Tip and ID this object holds at the time of the call.
			/// </summary>
			public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
			{
				SqlCommand cmd = new SqlCommand("delete from StokDepo where Kod=@Kod", scn, trn);
				cmd.Parameters.AddWithValue("@Kod", m_strKod);
				try
				{
					cmd.ExecuteNonQuery();
				}
				catch (SqlException ex)
				{
					cmd.Dispose();
					return new ResultInfo(false, "DB.SqlDelete", ex);
				}

				cmd.Dispose();
				// Maintain NesneKayitTable
				NesneKayit objNKT = new NesneKayit("Depo", this.m_objTip.ToString(), m_lngID);	
				objNKT.KayitIslem = NesneKayit.KayitIslemTipi.Delete;
				objNKT.KayitZamani = System.DateTime.Now;

				return objNKT.Save(scn, trn);
			}
		#endregion Methods
	}
}
