/*
 * Holds one agenda entry as fields mapped to table KND00000 and moves it to and from SQL Server
 * through a connection and transaction supplied by the caller. Load copies the first matching row
 * into the fields. Save inserts or updates the row keyed by KND00209, then reads the new identity
 * when the ID was zero. InUse looks for other rows that point at this entry through KND05956, and
 * Delete removes the row by ID. AjandaList fills itself from the same table with any where and
 * order clause and finds entries by ID with a linear scan.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaMerkez
{
	public class Ajanda
	{
		public enum AjandaTipi : int
		{
			Genel = 0,
			Tahsilat = 110,
			Odeme = 120
		}

		public enum AjandaOnemDerecesi : int
		{
			CokOnemsiz = 1,
			Onemsiz = 2,
			Normal = 3,
			Onemli = 4,
			CokOnemli = 5
		}

		public enum AjandaSonuc : int
		{
			Yok = 0,
			Tamam = 110,
			Ertelendi = 120,
			Iptal = 210
		}

		/// <summary>
		/// Row key, read from and matched on column KND00209; only the constructors, Load and Save
		/// set it, because the ID property has no setter.
		/// </summary>
		private long m_lngID;
		/// <summary>
		/// Holds another entry's ID; InUse counts rows whose KND05956 equals an entry's ID, so a
		/// nonzero value here makes the referenced entry report as in use.
		/// </summary>
		private long m_lngUstAjandaID;
		private AjandaTipi m_objTip;
		private AjandaOnemDerecesi m_objOnemDerecesi;
		private DateTime m_dtmBaslangic;
		private DateTime m_dtmBitis;
		private string m_strPeriyodTip;
		private int m_intPeriyodMiktar;
		private string m_strKonu;
		private double m_dblTutar;
		private string m_strMesaj;
		private DateTime m_dtmUyariZamani;
		private long m_lngUyariDosyaID;
		private AjandaSonuc m_objSonuc;
		private string m_strSonucAciklama;
		private string m_strFirma;
		private long m_lngKullaniciID;
		private string m_strKaynakTip;
		private long m_lngKaynakID;

		public long ID { get { return m_lngID; } }
		public long UstAjandaID { get { return m_lngUstAjandaID; } set { m_lngUstAjandaID = value; } }
		public AjandaTipi Tip { get { return m_objTip; } set { m_objTip = value; } }
		public AjandaOnemDerecesi OnemDerecesi { get { return m_objOnemDerecesi; } set { m_objOnemDerecesi = value; } }
		public DateTime Baslangic { get { return m_dtmBaslangic; } set { m_dtmBaslangic = value; } }
		public DateTime Bitis { get { return m_dtmBitis; } set { m_dtmBitis = value; } }
		public string PeriyodTip { get { return m_strPeriyodTip; } set { m_strPeriyodTip = value; } }
		public int PeriyodMiktar { get { return m_intPeriyodMiktar; } set { m_intPeriyodMiktar = value; } }
		public string Konu { get { return m_strKonu; } set { m_strKonu = value; } }
		public double Tutar { get { return m_dblTutar; } set { m_dblTutar = value; } }
		public string Mesaj { get { return m_strMesaj; } set { m_strMesaj = value; } }
		public DateTime UyariZamani { get { return m_dtmUyariZamani; } set { m_dtmUyariZamani = value; } }
		public long UyariDosyaID { get { return m_lngUyariDosyaID; } set { m_lngUyariDosyaID = value; } }
		public AjandaSonuc Sonuc { get { return m_objSonuc; } set { m_objSonuc = value; } }
		public string SonucAciklama { get { return m_strSonucAciklama; } set { m_strSonucAciklama = value; } }
		public string Firma { get { return m_strFirma; } set { m_strFirma = value; } }
		public long KullaniciID { get { return m_lngKullaniciID; } set { m_lngKullaniciID = value; } }
		public string KaynakTip { get { return m_strKaynakTip; } set { m_strKaynakTip = value; } }
		public long KaynakID { get { return m_lngKaynakID; } set { m_lngKaynakID = value; } }

		/// <summary>
		/// Returns true when the entry covers the whole calendar day of tarih, in one of three
		/// cases: it starts before that day and ends after it; it starts exactly at that day's
		/// midnight and ends on a later day; or it starts at or before that midnight and ends
		/// exactly at 23:59:59 of that day. With tarih at 14:00 on day D, a start of D 00:00 and an
		/// end of D 23:59:59 matches the third case, while a start of D 09:00 and an end on D+1
		/// matches none and returns false.
		/// </summary>
		public bool TumGun( DateTime tarih )
		{
			if (m_dtmBaslangic.Date < tarih.Date && m_dtmBitis.Date > tarih.Date) return true;
			// Compares the full start time with midnight, so a start with any time part other than
			// 00:00:00 never passes this case.
			if (m_dtmBaslangic == tarih.Date && m_dtmBitis.Date > tarih.Date) return true;
			if (m_dtmBaslangic <= tarih.Date && m_dtmBitis == tarih.Date.AddDays(1).AddSeconds(-1)) return true;
			return false;
		}

		/// <summary>
		/// Sets every field to an empty default; the three date fields take the current time, so an
		/// entry that is never loaded starts and ends at the moment it was built.
		/// </summary>
		private void Init()
		{
			m_lngID = 0;
			m_lngUstAjandaID = 0;
			m_objTip = Ajanda.AjandaTipi.Genel;
			m_objOnemDerecesi = AjandaOnemDerecesi.Normal;
			m_dtmBaslangic = DateTime.Now;
			m_dtmBitis = DateTime.Now;
			m_strPeriyodTip = "";
			m_intPeriyodMiktar = 0;
			m_strKonu = "";
			m_dblTutar = 0;
			m_strMesaj = "";
			m_dtmUyariZamani = DateTime.Now;
			m_lngUyariDosyaID = 0;
			m_objSonuc = AjandaSonuc.Yok;
			m_strSonucAciklama = "";
			m_strFirma = "";
			m_lngKullaniciID = 0;
			m_strKaynakTip = "";
			m_lngKaynakID = 0;
		}

		public Ajanda()
		{
			Init();
		}

		// constructor
		public Ajanda( long ID )
		{
			// Only sets the ID and does not touch the database; AjandaList.Load builds entries
			// this way and then fills the other fields from its own row.
			Init();
			m_lngID = ID;
		}

		// constructor
		public Ajanda( SqlConnection scn, SqlTransaction trn, long ID )
		{
			Init();
			m_lngID = ID;
			// Load's ResultInfo is discarded, so a missing row or a failed query leaves the Init
			// defaults with the given ID.
			Load(scn,trn,"KND00209="+m_lngID.ToString());
		}

		// load
		public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere )
		{
			string strResultInfo = "";
			// An empty SqlWhere reads the whole table, and only the first returned row is used;
			// SqlWhere is appended to the SQL text exactly as given.
			string strSQL = "select * from KND00000";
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
			// When no row matches, the call still succeeds with code Data.NotFound and the fields
			// keep whatever values they had.
			if( dbr.Read() )
			{
				strResultInfo = "Data.Found";
				// A column is copied only when it is not null, so a null column leaves the current
				// field value; the casts unbox, so each column must hold exactly the .NET type
				// cast to, and the enum columns must hold an int.
				if (dbr["KND00209"] != DBNull.Value) m_lngID = (long)dbr["KND00209"];
				if (dbr["KND05956"] != DBNull.Value) m_lngUstAjandaID = (long)dbr["KND05956"];
				if (dbr["KND00630"] != DBNull.Value) m_objTip = (AjandaTipi)dbr["KND00630"];
				if (dbr["KND08016"] != DBNull.Value) m_objOnemDerecesi = (AjandaOnemDerecesi)dbr["KND08016"];
				if (dbr["KND04634"] != DBNull.Value) m_dtmBaslangic = (DateTime)dbr["KND04634"];
				if (dbr["KND01619"] != DBNull.Value) m_dtmBitis = (DateTime)dbr["KND01619"];
				if (dbr["KND05752"] != DBNull.Value) m_strPeriyodTip = dbr["KND05752"].ToString();
				if (dbr["KND09568"] != DBNull.Value) m_intPeriyodMiktar = (int)dbr["KND09568"];
				if (dbr["KND01095"] != DBNull.Value) m_strKonu = dbr["KND01095"].ToString();
				if (dbr["KND01624"] != DBNull.Value) m_dblTutar = (double)dbr["KND01624"];
				if (dbr["KND01542"] != DBNull.Value) m_strMesaj = dbr["KND01542"].ToString();
				if (dbr["KND06818"] != DBNull.Value) m_dtmUyariZamani = (DateTime)dbr["KND06818"];
				if (dbr["KND07382"] != DBNull.Value) m_lngUyariDosyaID = (long)dbr["KND07382"];
				if (dbr["KND01598"] != DBNull.Value) m_objSonuc = (AjandaSonuc)dbr["KND01598"];
				if (dbr["KND9200"] != DBNull.Value) m_strSonucAciklama = dbr["KND9200"].ToString();
				if (dbr["KND01543"] != DBNull.Value) m_strFirma = dbr["KND01543"].ToString();
				if (dbr["KND06160"] != DBNull.Value) m_lngKullaniciID = (long)dbr["KND06160"];
				if (dbr["KND04635"] != DBNull.Value) m_strKaynakTip = dbr["KND04635"].ToString();
				if (dbr["KND03254"] != DBNull.Value) m_lngKaynakID = (long)dbr["KND03254"];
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
			// Selects the row with this ID to choose between insert and update; the
			// SqlCommandBuilder derives the insert and update commands from this select.
			SqlDataAdapter dai = new SqlDataAdapter("select * from KND00000 where KND00209="+m_lngID.ToString(),scn);
			SqlCommandBuilder dbu = new SqlCommandBuilder(dai);
			// The transaction is set on each command the adapter runs, because SqlClient will not
			// run a command on a connection with a pending local transaction unless the command
			// carries that transaction.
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
			// No row for this ID, which includes ID zero, leads to an insert of a new row;
			// otherwise the fetched row is edited in place and written back by the update command.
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
			// KND00209 is not assigned here, so the stored ID is either the existing row's or the
			// one the database gives the new row; enums are written as their int values.
			dr["KND05956"] = m_lngUstAjandaID;
			dr["KND00630"] = (int)m_objTip;
			dr["KND08016"] = (int)m_objOnemDerecesi;
			dr["KND04634"] = m_dtmBaslangic;
			dr["KND01619"] = m_dtmBitis;
			dr["KND05752"] = m_strPeriyodTip;
			dr["KND09568"] = m_intPeriyodMiktar;
			dr["KND01095"] = m_strKonu;
			dr["KND01624"] = m_dblTutar;
			dr["KND01542"] = m_strMesaj;
			dr["KND06818"] = m_dtmUyariZamani;
			dr["KND07382"] = m_lngUyariDosyaID;
			dr["KND01598"] = (int)m_objSonuc;
			dr["KND9200"] = m_strSonucAciklama;
			dr["KND01543"] = m_strFirma;
			dr["KND06160"] = m_lngKullaniciID;
			dr["KND04635"] = m_strKaynakTip;
			dr["KND03254"] = m_lngKaynakID;
			// Only a new row is added to the table; the fetched row is already in it and the
			// assignments above mark it modified.
			if( ! blnUpdate ) dt.Rows.Add(dr);
			try
			{
				// Update runs the insert or update command for the changed row, and AcceptChanges
				// then marks the table unchanged.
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
			object idval = null;
			SqlCommand idcmd = new SqlCommand();
			idcmd.Connection = scn;
			idcmd.Transaction = trn;
			idcmd.CommandType = CommandType.Text;
			// For a new entry, the generated key is read with select @@IDENTITY right after the
			// insert, on the same connection and transaction.
			if( m_lngID == 0 )
			{
				idcmd.CommandText = "select @@IDENTITY";
				try
				{
					idval = idcmd.ExecuteScalar();
				}
				catch(SqlException Excptn)
				{
					idcmd.Dispose();
					return new ResultInfo(false,"0 ID",Excptn);
				}
			}
			if( idval != null && idval != DBNull.Value )
				m_lngID = Convert.ToInt64(idval);
			// An ID that is still zero, because the identity query returned null or gave no value,
			// is reported as a failure with code 0 ID and no exception.
			if( m_lngID == 0 )
			{
				idcmd.Dispose();
				return new ResultInfo(false,"0 ID",null);
			}
			idcmd.Dispose();
			return new ResultInfo(true,strResultInfo,null);
		}

		// is used?
		public long InUse( SqlConnection scn, SqlTransaction trn )
		{
			// Returns 1 when at least one row names this entry in KND05956, 0 when none does, and
			// -1 when the query throws any exception.
			long result = 0;
			SqlCommand dbc = new SqlCommand();
			dbc.CommandType = CommandType.Text;
			dbc.Connection = scn;
			dbc.Transaction = trn;
			try
			{
				dbc.CommandText = "if exists (select top 1 * from KND00000 where KND05956=" + m_lngID.ToString() + ") select 1 else select 0;";
				result += Convert.ToInt64(dbc.ExecuteScalar());
				if( result > 0 )
				{
					dbc.Dispose();
					return result;
				}
			}
			catch
			{
				dbc.Dispose();
				return -1;
			}
			dbc.Dispose();
			return result;
		}

		// delete
		public ResultInfo Delete( SqlConnection scn, SqlTransaction trn )
		{
			int intRowsAffected = 0;
			// Deletes by ID without calling InUse, so rows that point at this entry through
			// KND05956 are not checked here; on success the code is the affected-row count, for
			// example 0 when no row had this ID.
			SqlCommand cmd = new SqlCommand("delete from KND00000 where KND00209=" + m_lngID.ToString(),scn,trn);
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

	public class AjandaList : System.Collections.Generic.List<Ajanda>
	{
		public void Init()
		{
			this.Clear();
		}

		// load
		public ResultInfo Load( SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder )
		{
			// Clears the list first, so a failed query leaves it empty rather than holding the
			// earlier contents.
			Init();
			string strSQL = "select * from KND00000";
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
			// The success code is the row count as text, for example 3 when three rows were read.
			strResultInfo = dt.Rows.Count.ToString();
			Ajanda netObj;
			foreach (DataRow dr in dt.Rows)
			{
				// KND00209 is cast without a null check, so every row must have an ID; string
				// columns are cast directly here, while Ajanda.Load converts them with ToString.
				netObj = new Ajanda( (long)dr["KND00209"] );
				if (dr["KND05956"] != DBNull.Value) netObj.UstAjandaID = (long)dr["KND05956"];
				if (dr["KND00630"] != DBNull.Value) netObj.Tip = (Ajanda.AjandaTipi)dr["KND00630"];
				if (dr["KND08016"] != DBNull.Value) netObj.OnemDerecesi = (Ajanda.AjandaOnemDerecesi)dr["KND08016"];
				if (dr["KND04634"] != DBNull.Value) netObj.Baslangic = (DateTime)dr["KND04634"];
				if (dr["KND01619"] != DBNull.Value) netObj.Bitis = (DateTime)dr["KND01619"];
				if (dr["KND05752"] != DBNull.Value) netObj.PeriyodTip = (string)dr["KND05752"];
				if (dr["KND09568"] != DBNull.Value) netObj.PeriyodMiktar = (int)dr["KND09568"];
				if (dr["KND01095"] != DBNull.Value) netObj.Konu = (string)dr["KND01095"];
				if (dr["KND01624"] != DBNull.Value) netObj.Tutar = (double)dr["KND01624"];
				if (dr["KND01542"] != DBNull.Value) netObj.Mesaj = (string)dr["KND01542"];
				if (dr["KND06818"] != DBNull.Value) netObj.UyariZamani = (DateTime)dr["KND06818"];
				if (dr["KND07382"] != DBNull.Value) netObj.UyariDosyaID = (long)dr["KND07382"];
				if (dr["KND01598"] != DBNull.Value) netObj.Sonuc = (Ajanda.AjandaSonuc)dr["KND01598"];
				if (dr["KND9200"] != DBNull.Value) netObj.SonucAciklama = (string)dr["KND9200"];
				if (dr["KND01543"] != DBNull.Value) netObj.Firma = (string)dr["KND01543"];
				if (dr["KND06160"] != DBNull.Value) netObj.KullaniciID = (long)dr["KND06160"];
				if (dr["KND04635"] != DBNull.Value) netObj.KaynakTip = (string)dr["KND04635"];
				if (dr["KND03254"] != DBNull.Value) netObj.KaynakID = (long)dr["KND03254"];
				this.Add(netObj);
			}
			dt.Dispose();
			return new ResultInfo(true,strResultInfo,null);
		}

		/// <summary>
		/// Returns the position of the first entry with this ID, scanning from the start, or -1
		/// when none matches; a later duplicate is never returned.
		/// </summary>
		public int IndexOf( long ID )
		{
			bool fnd;
			foreach (Ajanda item in this)
			{
				fnd = true;
				if( item.ID != ID ) fnd = false;
				if( fnd ) return base.IndexOf(item);
			}
			return -1;
		}

		/// <summary>
		/// Looks up by ID and returns null when it is absent; an int argument binds to the
		/// inherited positional indexer instead, so a search by ID needs a long, as in
		/// list[(long)5].
		/// </summary>
		public virtual Ajanda this[ long ID ]
		{
			get
			{
				int idx = this.IndexOf( ID );
				if( idx < 0 ) return null;
				return base[idx];
			}
		}

	}
}
