/*
 * Stores one movement of a cheque or note card (CekSenetKarti) in the CekSenetHareket table and
 * posts its side effects to current-account movements (CariHareket), the CariEkstra balances and
 * the card's last-status fields. The caller's connection and transaction are passed to every call.
 * Rows are found by the composite key CekSenetID, Tarih to the second, and SiraNo. Load fills the
 * fields, then LoadDetails loads the card, the payment type of a linked CariHareket, and whether a
 * later movement exists. Only the last movement of a card may change its type, accounts, source or
 * slip fields, or be deleted. Save first reverses the stored version through IntegrateBack, writes
 * the row, then posts the new effects through Integrate; Delete reverses and removes the row, and
 * the card status is rebuilt by replaying its movements in UpdateCardStatus.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace fenvaNix
{
    public class CekSenetHareket
    {
      	/// <summary>
      	/// Card this movement belongs to. Init gives an empty one and LoadDetails loads it by
      	/// CekSenetID. Its Tutar and ParaBirimi feed the CariEkstra amounts in Integrate, and
      	/// Delete and Integrate hand it to UpdateCardStatus, which saves its status fields.
      	/// </summary>
      	private CekSenetKarti m_objCekSenet;
		
      	/// <summary>
      	/// Starts true in Init and turns false only when LoadDetails finds a later movement of the
      	/// same card; nothing sets it back. While false, the guarded setters ignore writes, Save
      	/// writes only Kur, Tutar and Aciklama, and Delete refuses.
      	/// </summary>
      	private bool m_blnSonHareket;

      	/// <summary>
      	/// Row columns. ID is the identity value filled in after an insert; CekSenetID, Tarih and
      	/// SiraNo together form the key that the loading constructor, Save and Delete search by.
      	/// </summary>
      	private System.Int64 m_lngID;
      	private System.Int64 m_lngCekSenetID;
      	private System.DateTime m_dtmTarih;
      	private System.Int32 m_intSiraNo;
      	private CS_IslemTipi m_objIslemTipi;
      	private System.Double m_dblDTutar;
      	private System.Double m_dblKur;
      	private System.Double m_dblTutar;
      	private System.String m_strAciklama;
      	private System.Int64 m_lngCariID;
      	private System.Int64 m_lngKarsiCariID;
      	private System.DateTime m_dtmBordroTarih;
      	private System.String m_strBordroSNo;
      	private System.String m_strKaynakTip;
      	private System.Int64 m_lngKaynakID;
		
		/// <summary>
		/// Payment type copied into the CariHareket that Integrate posts for the kasa and banka
		/// types. LoadDetails takes it from an already linked CariHareket; no SQL in this class
		/// reads or writes it as a column.
		/// </summary>
		private CariHareket.CariOdemeTipi m_objCariOdemeTipi;
		
      	// Tablo Alanlari
      	
      	public System.Int64 ID 
      	{
        	get { return m_lngID; }
      	}
      	
      	public System.Int64 CekSenetID 
      	{
        	get { return m_lngCekSenetID; }
      	}
      	
      	public System.DateTime Tarih 
      	{
        	get { return m_dtmTarih; }
      	}
      	
      	public System.Int32 SiraNo 
      	{
        	get { return m_intSiraNo; }
      	}
      	
      	public CS_IslemTipi IslemTipi 
      	{
        	get { return m_objIslemTipi; }
          	set 
          	{
              	// The write is dropped without any error once SonHareket is false, as in every
              	// guarded setter below, so a caller can't tell that its value was ignored.
              	if (m_blnSonHareket)  m_objIslemTipi = value;
          	}
      	}
      	
      	public System.Double DTutar 
      	{
        	get { return m_dblDTutar; }
        	// Tutar is kept equal to DTutar times Kur, and both setters recompute it; DTutar 100
        	// with Kur 32.5 gives Tutar 3250.
        	set 
        	{
            	m_dblDTutar = value;
				m_dblTutar = m_dblDTutar * m_dblKur;
        	}
      	}
      	
      	public System.Double Kur 
      	{
        	get { return m_dblKur; }
        	set 
        	{
            	m_dblKur = value;
				m_dblTutar = m_dblDTutar * m_dblKur;
        	}
      	}
      	
      	/// <summary>
      	/// Read-only. It changes through the DTutar and Kur setters, while Load copies it straight
      	/// from the column without recomputing, so after a load it is the stored value.
      	/// </summary>
      	public System.Double Tutar 
      	{
        	get { return m_dblTutar; }
      	}
      	
      	public System.String Aciklama 
      	{
        	get { return m_strAciklama; }
        	// Not guarded by SonHareket. This matches Save, which writes Aciklama for any
        	// movement.
        	set { m_strAciklama = value; }
      	}
      	
      	public System.Int64 CariID 
      	{
        	get { return m_lngCariID; }
          	set 
          	{
              	if (m_blnSonHareket)  m_lngCariID = value;
          	}
      	}
      	
      	public System.Int64 KarsiCariID 
      	{
        	get { return m_lngKarsiCariID; }
          	set 
          	{
              	if (m_blnSonHareket)  m_lngKarsiCariID = value;
          	}
      	}
      	
      	public System.DateTime BordroTarih 
      	{
        	get { return m_dtmBordroTarih; }
          	set 
          	{
              	if (m_blnSonHareket)  m_dtmBordroTarih = value;
          	}
      	}
      	
      	public System.String BordroSNo 
      	{
        	get { return m_strBordroSNo; }
          	set 
          	{
              	if (m_blnSonHareket)  m_strBordroSNo = value;
          	}
      	}
      	
      	public System.String KaynakTip 
      	{
        	get { return m_strKaynakTip; }
          	set 
          	{
              	if (m_blnSonHareket)  m_strKaynakTip = value;
          	}
      	}
      	
      	public System.Int64 KaynakID 
      	{
        	get { return m_lngKaynakID; }
          	set 
          	{
              	if (m_blnSonHareket)  m_lngKaynakID = value;
          	}
      	}
		
      	// Detay Alanlari
      	
      	public CekSenetKarti CekSenet 
      	{
        	get { return m_objCekSenet; }
      	}
		
		public bool SonHareket 
		{
			get { return m_blnSonHareket; }
		}
      	
      	// Cari Hareket'ten gelenler
      	public CariHareket.CariOdemeTipi CariOdemeTipi 
      	{
        	get { return m_objCariOdemeTipi; }
          	// Can be set on any movement; Integrate uses it only for the kasa and banka types.
          	set { m_objCariOdemeTipi = value; }
      	}
		
		/// <summary>
		/// Defaults every constructor starts from. Kur is 1, so Tutar follows DTutar. The type is
		/// Kapandi, for which Integrate creates no account movement. Both dates are now, and
		/// SonHareket stays true until LoadDetails says otherwise.
		/// </summary>
		private void Init()
		{
			m_objCekSenet = new CekSenetKarti();
			
			m_blnSonHareket = true;

			m_lngID = 0;
			m_lngCekSenetID = 0;
			m_dtmTarih = DateTime.Now;
			m_intSiraNo = 0;
			m_objIslemTipi = CS_IslemTipi.Kapandi;
			m_dblDTutar = 0;
			m_dblKur = 1;
			m_dblTutar = 0;
			m_strAciklama = "";
			m_lngCariID = 0;
			m_lngKarsiCariID = 0;
			m_dtmBordroTarih = DateTime.Now;
			m_strBordroSNo = "";
			m_strKaynakTip = "";
			m_lngKaynakID = 0;
			
			m_objCariOdemeTipi = CariHareket.CariOdemeTipi.AcikHesap;
		}

		public CekSenetHareket()
		{
			Init();
		}
		
      	/// <summary>
      	/// Builds a movement from its key without reading the database. LoadDetails is not called,
      	/// so CekSenet stays empty and SonHareket stays true.
      	/// </summary>
      	public CekSenetHareket(System.Int64 ID, System.Int64 CekSenetID, System.DateTime Tarih, System.Int32 SiraNo)
      	{
			Init();
          	m_lngID = ID;
          	m_lngCekSenetID = CekSenetID;
          	m_dtmTarih = Tarih;
          	m_intSiraNo = SiraNo;
      	}

      	/// <summary>
      	/// Loads the row with this key; Tarih is formatted to the second and must equal the stored
      	/// value to the second. The ResultInfo from Load is discarded, so a missing row or a
      	/// failing select leaves the given key with the Init defaults.
      	/// </summary>
      	public CekSenetHareket(SqlConnection scn, SqlTransaction trn, System.Int64 CekSenetID, System.DateTime Tarih, System.Int32 SiraNo)
      	{
			Init();
          	m_lngCekSenetID = CekSenetID;
          	m_dtmTarih = Tarih;
          	m_intSiraNo = SiraNo;

          	Load(scn, trn, "CekSenetID=" + m_lngCekSenetID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SiraNo=" + m_intSiraNo.ToString());
      	}
		
		/// <summary>
		/// Verilen SQL kriterine uygun kaydı yükler
		/// </summary>
		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere) 
		{
      		// SqlWhere is pasted into the statement as it is; an empty string loads with no
      		// filter, and only the first row read is used. The result is Success even when no row
      		// matches, with Data.NotFound as message; only a failing select returns false, and
      		// then LoadDetails is skipped.
      		string strMessage="";
      		string strSql = "select * from CekSenetHareket";
      		if (SqlWhere != "") 
       			strSql = strSql + " where " + SqlWhere;
      		strSql += ";";

      		SqlCommand cmd = new SqlCommand(strSql, scn, trn);
      		SqlDataReader dr;

      		try 
			{
      			dr = cmd.ExecuteReader();
      		} 
      		catch (SqlException x) 
			{
      			cmd.Dispose();
      			return new ResultInfo(false, "DB.SqlSelect", x);
      		}
			
      		if (dr.Read())
      		{
      			strMessage = "Data.Found";
				
        		// Each non-null column overwrites its field and a null one keeps the current
        		// value. The casts unbox, so each column must come back as exactly that type
        		// (bigint for Int64, int for SiraNo, float for Double), or an InvalidCastException
        		// is thrown.
        		if (dr["ID"] != DBNull.Value) 
        			m_lngID = (System.Int64) dr["ID"];
        		if (dr["CekSenetID"] != DBNull.Value) 
        			m_lngCekSenetID = (System.Int64) dr["CekSenetID"];
        		if (dr["Tarih"] != DBNull.Value) 
        			m_dtmTarih = (System.DateTime) dr["Tarih"];
        		if (dr["SiraNo"] != DBNull.Value) 
        			m_intSiraNo = (System.Int32) dr["SiraNo"];
        		if (dr["IslemTipi"] != DBNull.Value) 
        			m_objIslemTipi = (CS_IslemTipi) dr["IslemTipi"];
        		if (dr["DTutar"] != DBNull.Value) 
        			m_dblDTutar = (System.Double) dr["DTutar"];
        		if (dr["Kur"] != DBNull.Value) 
        			m_dblKur = (System.Double) dr["Kur"];
        		if (dr["Tutar"] != DBNull.Value) 
        			m_dblTutar = (System.Double) dr["Tutar"];
        		if (dr["Aciklama"] != DBNull.Value) 
        			m_strAciklama = dr["Aciklama"].ToString();
        		if (dr["CariID"] != DBNull.Value) 
        			m_lngCariID = (System.Int64) dr["CariID"];
        		if (dr["KarsiCariID"] != DBNull.Value) 
        			m_lngKarsiCariID = (System.Int64) dr["KarsiCariID"];
        		if (dr["BordroTarih"] != DBNull.Value) 
        			m_dtmBordroTarih = (System.DateTime) dr["BordroTarih"];
        		if (dr["BordroSNo"] != DBNull.Value) 
        			m_strBordroSNo = dr["BordroSNo"].ToString();
        		if (dr["KaynakTip"] != DBNull.Value) 
        			m_strKaynakTip = dr["KaynakTip"].ToString();
        		if (dr["KaynakID"] != DBNull.Value) 
        			m_lngKaynakID = (System.Int64) dr["KaynakID"];
      		} 
			else
      		{
      			strMessage = "Data.NotFound";
      		}
      		dr.Close();
      		dr.Dispose();
			
			// Runs for a found and a missing row alike, so SonHareket is worked out for whatever
			// key the fields hold.
			LoadDetails(scn, trn);
			
			return new ResultInfo(true, strMessage);
		}
		
      	/// <summary>
      	/// On success the message is DB.SqlInsert or DB.SqlUpdate; failures carry the failing
      	/// step's message. Order: undo the stored version's effects, check the period lock, write
      	/// the row, get the new ID, then either post the effects again (last movement) or pass Kur
      	/// and Aciklama to the linked account rows (earlier movement).
      	/// </summary>
      	public ResultInfo Save(SqlConnection scn, SqlTransaction trn)
      	{
          	// Tarih is cut to the whole second, which every lookup of this row matches.
          	m_dtmTarih = Araclar.TamSaniye(m_dtmTarih);
          	// For a last movement already saved, the effects of the version still in the table are
          	// undone first; otherwise its account rows and balances would stay next to the ones
          	// Integrate posts. A new movement (ID 0) has nothing to undo.
          	if (m_blnSonHareket && m_lngID > 0)
          	{
				// Eski haraketi bütünleştir
              	ResultInfo ri = IntegrateBack(scn, trn);
				if (!ri.Success) return ri;
          	}
		
			// A true result from SistemKilitKontrol for this date stops the save with SistemKilit;
			// any undo already done above stays in the caller's transaction for it to commit or
			// roll back.
			if (Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih)) return new ResultInfo(false, "SistemKilit");

      		string strMessage="";
      		bool blnExists=false;
      		// The same composite key decides between insert and update. SqlCommandBuilder
      		// generates the insert or update from this select, and each generated command is given
      		// the transaction, because commands on a connection with an open transaction must
      		// carry it.
      		SqlDataAdapter da = new SqlDataAdapter("select * from CekSenetHareket where CekSenetID=" + m_lngCekSenetID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SiraNo=" + m_intSiraNo.ToString(), scn);
      		SqlCommandBuilder cbr = new SqlCommandBuilder(da);
      		da.SelectCommand.Transaction = trn;
      		DataTable dt = new DataTable();

      		try 
			{
      			da.Fill(dt);
      		} 
      		catch (SqlException x) 
			{
      			dt.Dispose();
      			cbr.Dispose();
      			da.Dispose();
      			return new ResultInfo(false, "DB.SqlSelect", x);
      		}
      		
      		DataRow dr;
      		// No matching row means a new row is inserted; otherwise the first matching row is
      		// updated in place.
      		if (dt.Rows.Count <= 0)
      		{
      			strMessage = "DB.SqlInsert";
      			da.InsertCommand = cbr.GetInsertCommand();
      			da.InsertCommand.Transaction = trn;
      			dr=dt.NewRow();
      		}
			else
			{
      			strMessage = "DB.SqlUpdate";
      			blnExists = true;
      			da.UpdateCommand = cbr.GetUpdateCommand();
      			da.UpdateCommand.Transaction = trn;
      			dr=dt.Rows[0];
			}
			
			// For a movement that is no longer last, only the rate, with the amount it gives, and
			// description may change; the other columns stay as stored.
			if (!m_blnSonHareket)
			{
				dr["Kur"] = m_dblKur;
				dr["Tutar"] = m_dblTutar;
				dr["Aciklama"] = m_strAciklama;
			}
			else
			{
      			dr["CekSenetID"]=m_lngCekSenetID;
      			dr["Tarih"]=m_dtmTarih;
      			dr["SiraNo"]=m_intSiraNo;
      			dr["IslemTipi"]=m_objIslemTipi;
      			dr["DTutar"]=m_dblDTutar;
      			dr["Kur"]=m_dblKur;
      			dr["Tutar"]=m_dblTutar;
      			dr["Aciklama"]=m_strAciklama;
      			dr["CariID"]=m_lngCariID;
      			dr["KarsiCariID"]=m_lngKarsiCariID;
      			dr["BordroTarih"]=m_dtmBordroTarih;
      			dr["BordroSNo"]=m_strBordroSNo;
      			dr["KaynakTip"]=m_strKaynakTip;
      			dr["KaynakID"]=m_lngKaynakID;
			}
      		
      		// Only a new row is added to the table; an existing one is already in it and marked
      		// modified by the assignments above.
      		if (!blnExists) dt.Rows.Add(dr);
      		
      		try 
			{
      			// A SqlException here returns the message chosen above, DB.SqlInsert or
      			// DB.SqlUpdate, with the exception.
      			da.Update(dt);
      			dt.AcceptChanges();
      		} 
      		catch (SqlException x) 
			{
      			dt.Dispose();
      			cbr.Dispose();
      			da.Dispose();
      			return new ResultInfo(false, strMessage, x);
      		}
      		
      		dt.Dispose();
      		cbr.Dispose();
      		da.Dispose();

      		// Eger kayit yeni ise ID bilgisini getir...
			
      		object objID = null;
      		SqlCommand cmd = new SqlCommand();
      		cmd.Connection = scn;
      		cmd.Transaction = trn;
      		cmd.CommandType = CommandType.Text;
      		// Only a new movement needs its ID; @@IDENTITY returns the last identity value
      		// generated in this session.
      		if (m_lngID == 0)
      		{
	      		cmd.CommandText = "select @@IDENTITY";
      			try 
				{
      				objID = cmd.ExecuteScalar();
      			} 
      			catch (SqlException x) 
				{
      				cmd.Dispose();
      				return new ResultInfo(false, "0 ID", x);
      			}
			}
			
      		if (objID !=null && objID != DBNull.Value)
        		m_lngID = Convert.ToInt64(objID);
      		// An ID still 0 here fails the save with 0 ID, because the account rows posted next
      		// are linked through CSHareketID set to this ID.
      		if (m_lngID == 0)
      		{
      			cmd.Dispose();
          		return new ResultInfo(false, "0 ID");
      		}
			
			ResultInfo riSaveHareket = new ResultInfo(true, "");
			
			// A last movement has its full effects posted again. An earlier one only passes its
			// new Kur and Aciklama to the account rows already linked to it.
			if (m_blnSonHareket)
			{
				// Yeni Hareketin Etkilerini Bütünleştir
				riSaveHareket = Integrate(scn, trn);
			}
			else
			{
				// Caridekilerin Kur ve Aciklamalarını Güncelle
				CariHareketList lstCariHareket = new CariHareketList();
				// Rows with KaynakTip KarsiHareket are left out, as in IntegrateBack and Delete.
				// Once one save fails, the rest of the loop is skipped and that failure is
				// returned.
				lstCariHareket.Load(scn, trn, "KaynakTip<>'KarsiHareket' and CSHareketID=" + m_lngID, "");
				
				foreach (CariHareket objCariHareket in lstCariHareket)
				{
					if (riSaveHareket.Success)
					{
						objCariHareket.Kur = m_dblKur;
						objCariHareket.Aciklama = m_strAciklama;
						riSaveHareket = objCariHareket.Save(scn, trn);
					}
				}
			}
			
			if (!riSaveHareket.Success)
			{
				return riSaveHareket;
			}
			
			// riSaveHareket.Success true olduğu için....
			return new ResultInfo(true, strMessage);
      	}

      	/// <summary>
      	/// Always reports 0, whatever the connection or row.
      	/// </summary>
      	public long InUse(SqlConnection scn, SqlTransaction trn)
      	{
			return 0;
      	}
		
      	/// <summary>
      	/// Steps run in order and the first failure is returned: refuse unless last, lock check,
      	/// undo effects through IntegrateBack, delete any linked account rows still left, delete
      	/// the row, then rebuild the card status without it.
      	/// </summary>
      	public ResultInfo Delete(SqlConnection scn, SqlTransaction trn)
      	{
			if (!m_blnSonHareket)
			{
				// Sadece son hareket silinebilir!
				return new ResultInfo(false, "");
			}
			
			if (Araclar.SistemKilitKontrol(scn, trn, m_dtmTarih)) return new ResultInfo(false, "SistemKilit");

          	// When ID is above 0, IntegrateBack already deletes the linked account rows, so the
          	// list loaded below holds only what is left. Its own UpdateCardStatus runs while this
          	// row still exists, which is why the status is rebuilt again after the delete.
          	ResultInfo ri = IntegrateBack(scn, trn);
			
			// Diğer tabloda kayıt varsa (Şuan tüm ayrıntıları aktardığxysa bu olmayacaktır)
			if (ri.Success)
			{
				// ECARI tablosunu sil
				CariHareketList lstCariHareket = new CariHareketList();
				lstCariHareket.Load(scn, trn, "KaynakTip<>'KarsiHareket' and CSHareketID=" + m_lngID, "");
				
				foreach (CariHareket objCariHareket in lstCariHareket)
				{
					if (ri.Success)
						ri = objCariHareket.Delete(scn, trn);
				}
				
			}
			
			if (!ri.Success) return ri;

      		// Deleted by the same composite key that Save uses, not by ID; no row deleted is a failure.
      		SqlCommand cmd = new SqlCommand("delete from CekSenetHareket where CekSenetID=" + m_lngCekSenetID.ToString() + " and Tarih='" + m_dtmTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and SiraNo=" + m_intSiraNo.ToString(), scn, trn);
      		try 
			{
      			// ri turning false here also skips the card status rebuild below.
      			if (cmd.ExecuteNonQuery() == 0) ri = new ResultInfo(false, "DB.SqlDelete");
      		} 
      		catch (SqlException x) 
			{
      			cmd.Dispose();
      			return new ResultInfo(false, "DB.SqlDelete", x);
      		}
      		
      		cmd.Dispose();
			
			// Kart -> Son Durum Bilgilerini Düzenle
			if (ri.Success)
			{
				ri = UpdateCardStatus(scn, trn, m_objCekSenet);
			}
			
			return ri;
		}
		
      	/// <summary>
      	/// Fills the detail state from the key fields: the card, the payment type of the
      	/// CariHareket that Load finds for this ID (if its ID is above 0), and SonHareket. Returns
      	/// nothing; a failing query leaves SonHareket as it was.
      	/// </summary>
      	public void LoadDetails(SqlConnection scn, SqlTransaction trn)
      	{
      		m_objCekSenet.Load(scn, trn, "ID=" + m_lngCekSenetID.ToString());
			
      		CariHareket objCariHareket = new CariHareket();
      		objCariHareket.Load(scn, trn, "CSHareketID=" + m_lngID.ToString());
      		if (objCariHareket.ID > 0)
      		{
      			m_objCariOdemeTipi = objCariHareket.OdemeTipi;
      		}
			
			// SonHareket mi?
				
      		// Bu hareketten sonra bir hareket daha var mı?
      		SqlCommand cmd = new SqlCommand("select * from CekSenetHareket where CekSenetID=" + m_lngCekSenetID.ToString() + " and Tarih>='" + Tarih.ToString("yyyy-MM-dd") + "' order by Tarih,SiraNo", scn, trn);
      		SqlDataReader dr;
      		try 
			{
      			dr = cmd.ExecuteReader();
      		} 
      		catch 
      		{
        		cmd.Dispose();
        		return;
      		}
      		while (dr.Read())
      		{
          		// Once a later movement is found the flag stays false, so calling LoadDetails
          		// again can't restore it. The casts need non-null Tarih and SiraNo columns.
          		if (m_blnSonHareket)
          		{
              		if ((DateTime) dr["Tarih"] > m_dtmTarih || ((DateTime) dr["Tarih"] == m_dtmTarih && (int) dr["SiraNo"] > m_intSiraNo))
              		{
              			m_blnSonHareket = false;
              		}
          		}
      		}
      		dr.Close();
      		dr.Dispose();
      		cmd.Dispose();
		}
		
      	/// <summary>
      	/// Posts the effects of this movement as it now stands: at most one main CariHareket (plus
      	/// a second for the TahsilEdildi types), a CariEkstra amount when the type has one, then
      	/// the card status rebuild. Called from Save after the row has its ID.
      	/// </summary>
      	private ResultInfo Integrate(SqlConnection scn, SqlTransaction trn)
      	{
			ResultInfo ri = new ResultInfo(true, "");
			
			CariHareket objCariHareket = null;
			
			// A and B are the two amounts handed to CariEkstra.DurumKaydet for lngIslemCariID.
			// Each case sets at most one of them; a case that sets neither leaves the account at
			// 0, which skips that call.
			double dblCariTutarA=0;
			double dblCariTutarB=0;
			
			long lngIslemCariID = 0;
			
			// Each case picks the account movement kind and its debit or credit side (BA). Types
			// with no case, Kapandi among them, as well as OdendiCiro and Iptal, create no
			// CariHareket. The Parca types take their amount from this movement's DTutar instead
			// of the card's Tutar.
			switch (m_objIslemTipi) 
			{
                // For example, Giris on a card with Tutar 1000 credits the CariID account with a
                // Tahsilat movement and sets B to 1000 for CariEkstra.
                case CS_IslemTipi.Giris:
					
					// Cari - Şek-Senet
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.Tahsilat;
					objCariHareket.BA = "Alacak";
					dblCariTutarB = m_objCekSenet.Tutar;
					lngIslemCariID = m_lngCariID;
					
                    break;
                case CS_IslemTipi.Kesim:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.Odeme;
					objCariHareket.BA = "Borc";
                    break;
                case CS_IslemTipi.Transfer:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.Virman;
					objCariHareket.BA = "Alacak";
                    break;
                case CS_IslemTipi.CiroCari:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.Odeme;

					dblCariTutarA = m_objCekSenet.Tutar;
					lngIslemCariID = m_lngKarsiCariID;
					
					objCariHareket.BA = "Alacak";
					
                    break;
                case CS_IslemTipi.CiroTahsilat:
                case CS_IslemTipi.CiroTeminat:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";
                    break;
                case CS_IslemTipi.GeriAlindiCari:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";
					dblCariTutarB = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngCariID;
                    break;
                case CS_IslemTipi.GeriAlindiTahsilat:
                case CS_IslemTipi.GeriAlindiTeminat:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";
                    break;
                case CS_IslemTipi.KarsiliksizCari:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";

					dblCariTutarB = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngCariID;
					
                    break;
                case CS_IslemTipi.KarsiliksizTahsilat:
                case CS_IslemTipi.KarsiliksizTeminat:
                case CS_IslemTipi.KarsiliksizPortfoy:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Borc";
					
					dblCariTutarA = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngCariID;
					
                    break;
                case CS_IslemTipi.Iade:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					
					dblCariTutarA = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngKarsiCariID;
					
					objCariHareket.BA = "Alacak";
					
                    break;
                case CS_IslemTipi.TahsilEdildiKasa:
                case CS_IslemTipi.TahsilEdildiBanka:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Borc";

					dblCariTutarB = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngKarsiCariID;
                    break;
                case CS_IslemTipi.OdendiKasa:
                case CS_IslemTipi.OdendiBanka:
					objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";
					
					dblCariTutarA = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngKarsiCariID;
					
                    break;
                case CS_IslemTipi.OdendiCiro:
                    dblCariTutarA = m_objCekSenet.Tutar * -1;
					lngIslemCariID = m_lngCariID;
                    break;
                case CS_IslemTipi.ParcaTahsilKasa:
                case CS_IslemTipi.ParcaTahsilBanka:
	            	objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Borc";

					dblCariTutarB = m_dblDTutar * -1;
					lngIslemCariID = m_lngKarsiCariID;
                    break;
                case CS_IslemTipi.ParcaOdemeKasa:
                case CS_IslemTipi.ParcaOdemeBanka:
	            	objCariHareket = new CariHareket();
					objCariHareket.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
					objCariHareket.BA = "Alacak";
					
					dblCariTutarA = m_dblDTutar * -1;
					lngIslemCariID = m_lngKarsiCariID;
					
                    break;
                case CS_IslemTipi.Iptal:
                    break;
			}
			
          	// The card is read again from the table instead of using m_objCekSenet. If it no
          	// longer exists, the method fails with an empty message before anything is saved.
          	if (objCariHareket != null && m_lngID > 0)
          	{
				// ECARI kaydını da yap...
				CekSenetKarti objCekSenet = new CekSenetKarti();
				
      			objCekSenet.Load(scn, trn, "ID=" + m_lngCekSenetID.ToString());
				if (objCekSenet.ID <= 0)
				{
					// Evvelce muhasebedeki kaydı silinmiş....
					return new ResultInfo(false, "");
				}
				
				// For the kasa and banka types, the payment type comes from CariOdemeTipi
				// (AcikHesap unless set or loaded). For the others it follows the card type:
				// OdemeBilgi is the bank plus the cheque number for a cheque, or PortfoySNo for a
				// note. A card type outside these four leaves both unset here.
				if (m_objIslemTipi == CS_IslemTipi.OdendiBanka || m_objIslemTipi == CS_IslemTipi.OdendiKasa ||
					m_objIslemTipi == CS_IslemTipi.ParcaOdemeBanka || m_objIslemTipi == CS_IslemTipi.ParcaOdemeKasa ||
					m_objIslemTipi == CS_IslemTipi.TahsilEdildiBanka || m_objIslemTipi == CS_IslemTipi.TahsilEdildiKasa ||
					m_objIslemTipi == CS_IslemTipi.ParcaTahsilBanka || m_objIslemTipi == CS_IslemTipi.ParcaTahsilKasa)
				{
					// Cari hareket... En bastan (Bu bilgiler genel kasa-banka hareketlerinin ekstresi için gerekli)
					objCariHareket.OdemeTipi = m_objCariOdemeTipi;
				}
				else
				{
					switch (objCekSenet.CekSenetTip) 
					{
                            case CekSenetKarti.CS_Tip.CekAlacak:
                            case CekSenetKarti.CS_Tip.CekBorc:
								// Cari hareket... En bastan (Bu bilgiler genel kasa-banka hareketlerinin ekstresi için gerekli)
            					objCariHareket.OdemeBilgi = objCekSenet.Banka + " " + objCekSenet.CekSenetNo;
    							objCariHareket.OdemeTipi = CariHareket.CariOdemeTipi.Cek;
                                break;
                            case CekSenetKarti.CS_Tip.SenetAlacak:
                            case CekSenetKarti.CS_Tip.SenetBorc:
								// Cari hareket... En bastan (Bu bilgiler genel kasa-banka hareketlerinin ekstresi için gerekli)
            					objCariHareket.OdemeBilgi = objCekSenet.PortfoySNo;
    							objCariHareket.OdemeTipi = CariHareket.CariOdemeTipi.Senet;
                                break;
                        }
				}
				
            	objCariHareket.Tarih = m_dtmTarih;
            	objCariHareket.CSHareketID = m_lngID;
            	objCariHareket.CSIslemTipi = (int) m_objIslemTipi;
				objCariHareket.CariID = m_lngCariID;
				objCariHareket.KarsiCariID = m_lngKarsiCariID;
				// The same eight kasa and banka types clear KarsiCariID on the account movement,
				// so it carries only CariID.
				if (m_objIslemTipi == CS_IslemTipi.TahsilEdildiKasa)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.TahsilEdildiBanka)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.ParcaTahsilKasa)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.ParcaTahsilBanka)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.OdendiKasa)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.OdendiBanka)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.ParcaOdemeKasa)  objCariHareket.KarsiCariID = 0;
				if (m_objIslemTipi == CS_IslemTipi.ParcaOdemeBanka)  objCariHareket.KarsiCariID = 0;
            	objCariHareket.CekSenetID = objCekSenet.ID;
            	objCariHareket.ParaBirimi = objCekSenet.ParaBirimi;
            	objCariHareket.DTutar = m_dblDTutar;
            	objCariHareket.Kur = m_dblKur;
            	objCariHareket.VadeTarihi = objCekSenet.VadeTarihi;
            	objCariHareket.KaynakTip = m_strKaynakTip;
            	objCariHareket.KaynakID = m_lngKaynakID;

				ri = objCariHareket.Save(scn, trn);
            	
				// For the TahsilEdildi types, a second CekSenet credit movement is saved for the
				// card's SonCariID, as read above and before this method rebuilds the status. It
				// has CSIslemTipi 0 and the same DTutar and Kur, and its result replaces ri.
				if (ri.Success)
            	{
					// Karşılıksız Tahsil Edildi ise Bankada Tahsil Edildi konumundaki
					// kartın vadeleri geleneğimizde ters kayda atıldığı için onu da iptal
					// etmemiz gerekmekte..
					if (m_objIslemTipi == CS_IslemTipi.TahsilEdildiKasa || m_objIslemTipi == CS_IslemTipi.TahsilEdildiBanka)
            		{
						CariHareket objCariTemp = new CariHareket();
            			objCariTemp.Tarih = m_dtmTarih;
            			objCariTemp.CSHareketID = m_lngID;
            			objCariTemp.CekSenetID = objCekSenet.ID;
            			objCariTemp.IslemTipi = CariHareket.CariIslemTipi.CekSenet;
            			objCariTemp.CariID = objCekSenet.SonCariID;
            			objCariTemp.BA = "Alacak";
            			objCariTemp.CSIslemTipi = 0;
            			objCariTemp.ParaBirimi = objCekSenet.ParaBirimi;
            			objCariTemp.DTutar = m_dblDTutar;
            			objCariTemp.Kur = m_dblKur;
            			objCariTemp.VadeTarihi = objCekSenet.VadeTarihi;
						if (objCekSenet.CekSenetTip == CekSenetKarti.CS_Tip.CekAlacak || objCekSenet.CekSenetTip == CekSenetKarti.CS_Tip.CekBorc)
						{
    						objCariTemp.OdemeTipi = CariHareket.CariOdemeTipi.Cek;
						}
						if (objCekSenet.CekSenetTip == CekSenetKarti.CS_Tip.SenetAlacak || objCekSenet.CekSenetTip == CekSenetKarti.CS_Tip.SenetBorc)
						{
    						objCariTemp.OdemeTipi = CariHareket.CariOdemeTipi.Senet;
						}
            			objCariTemp.KaynakTip = m_strKaynakTip;
            			objCariTemp.KaynakID = m_lngKaynakID;
            			ri = objCariTemp.Save(scn, trn);
            		}
				}
          	}
			
			if (!ri.Success) return ri;
			
			// DurumKaydet runs only with an account above 0 and at least one positive amount; a
			// negated amount passes only when the value it came from is negative.
			if (lngIslemCariID > 0)
			{
				if (dblCariTutarA > 0 || dblCariTutarB > 0)
				{
					// Artık eskiden vadesi olan çek senet satırları açıktakiyatır olarak tüm ekranlara tabi olacak...
					ri = CariEkstra.DurumKaydet(scn, trn, lngIslemCariID, m_dtmTarih, 0, 0, dblCariTutarA, dblCariTutarB, m_objCekSenet.ParaBirimi);
				}
			}
			
			// The rebuild runs only when every step above succeeded, and it uses m_objCekSenet
			// rather than the card read above.
			if (ri.Success)
			{
				// Kart -> Son Durum Bilgilerini Düzenle
				ri = UpdateCardStatus(scn, trn, m_objCekSenet);
			}
			
			return ri;
		}
		
      	/// <summary>
      	/// Undoes what Integrate posted for the version of this movement stored in the table. It
      	/// deletes the linked account rows (except KarsiHareket ones), sends the opposite
      	/// CariEkstra amount and rebuilds the card status. The stored row is loaded into a new
      	/// object by ID, so edits pending in this object's fields don't change what is reversed.
      	/// </summary>
      	private ResultInfo IntegrateBack(SqlConnection scn, SqlTransaction trn)
      	{
			ResultInfo ri = new ResultInfo(true, "");

			// ECARI varsa sil...
          	if (m_lngID > 0)
          	{
				CariHareketList lstCariHareket = new CariHareketList();
				lstCariHareket.Load(scn, trn, "KaynakTip<>'KarsiHareket' and CSHareketID=" + m_lngID, "");
				
				foreach (CariHareket objCariHareket in lstCariHareket)
				{
					if (ri.Success)
						ri = objCariHareket.Delete(scn, trn);
				}
          	}
			
			if (!ri.Success) return ri;
			
			// Daha önceki değerleri Ekstraya Aktar
			CekSenetHareket objCekSenetHareket=new CekSenetHareket();
			
			// Load also runs LoadDetails for that object, so its CekSenet is the card as stored.
			// With no row at this ID, the object keeps its defaults and type Kapandi, and no
			// amount is reversed.
			objCekSenetHareket.Load(scn, trn, "ID=" + m_lngID);
			
			double dblCariTutarA=0;
			double dblCariTutarB=0;
			
			long lngIslemCariID = 0;
			
			// The cases mirror the amount-setting cases in Integrate, so each amount is rebuilt as
			// it was posted, from the stored movement and stored card. Types that set no amount
			// there have no case here.
			switch (objCekSenetHareket.IslemTipi) 
			{
                case CS_IslemTipi.Giris:
					dblCariTutarB = objCekSenetHareket.CekSenet.Tutar;
					lngIslemCariID = objCekSenetHareket.CariID;
					
                    break;
                case CS_IslemTipi.CiroCari:
                    dblCariTutarA = objCekSenetHareket.CekSenet.Tutar;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
        		case CS_IslemTipi.GeriAlindiCari:
                    dblCariTutarB = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.CariID;
					
                    break;
                case CS_IslemTipi.KarsiliksizCari:
                    dblCariTutarB = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.CariID;
					
                    break;
                case CS_IslemTipi.KarsiliksizTahsilat:
                case CS_IslemTipi.KarsiliksizTeminat:
                case CS_IslemTipi.KarsiliksizPortfoy:
                    dblCariTutarA = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.CariID;
					
                    break;
                case CS_IslemTipi.Iade:
                    dblCariTutarA = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
                case CS_IslemTipi.TahsilEdildiKasa:
                case CS_IslemTipi.TahsilEdildiBanka:
                    dblCariTutarB = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
                case CS_IslemTipi.OdendiKasa:
                case CS_IslemTipi.OdendiBanka:
                    dblCariTutarA = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
                case CS_IslemTipi.OdendiCiro:
                    dblCariTutarA = objCekSenetHareket.CekSenet.Tutar * -1;
					lngIslemCariID = objCekSenetHareket.CariID;
					
                    break;
                case CS_IslemTipi.ParcaTahsilKasa:
                case CS_IslemTipi.ParcaTahsilBanka:
                    dblCariTutarB = objCekSenetHareket.DTutar * -1;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
                case CS_IslemTipi.ParcaOdemeKasa:
                case CS_IslemTipi.ParcaOdemeBanka:
                    dblCariTutarA = objCekSenetHareket.DTutar * -1;
					lngIslemCariID = objCekSenetHareket.KarsiCariID;
					
                    break;
			}
			
			if (lngIslemCariID > 0)
			{
				if (dblCariTutarA > 0 || dblCariTutarB > 0)
				{
					// Artık eskiden vadesi olan çek senet satırları açıktakiyatır olarak tüm ekranlara tabi olacak...
					dblCariTutarB *= -1;
					dblCariTutarA *= -1;
					ri = CariEkstra.DurumKaydet(scn, trn, lngIslemCariID, m_dtmTarih, 0, 0, dblCariTutarA, dblCariTutarB, objCekSenetHareket.CekSenet.ParaBirimi);
				}
			}
			
			// Rebuilds the status of the stored movement's card while this row is still in the
			// table.
			if (ri.Success)
			{
				// Kart -> Son Durum Bilgilerini Düzenle
				ri = UpdateCardStatus(scn, trn, objCekSenetHareket.CekSenet);
			}
			
			return ri;
      	}

		
      	/// <summary>
      	/// Recomputes the card's last-status fields from all of its movements, saves the card and
      	/// returns the card's Save result. A failing select returns DB.SqlSelect without saving. It
      	/// works on whichever card is passed in.
      	/// </summary>
      	public ResultInfo UpdateCardStatus(SqlConnection scn, SqlTransaction trn, CekSenetKarti objCekSenet)
      	{
			objCekSenet.SonCariID = 0;
			objCekSenet.SonDurum = CekSenetKarti.CS_Durum.IslemYok;
			objCekSenet.SonIslemTarihi = DateTime.Now.Date;
			objCekSenet.SonPozisyon = 0;
			
			SqlCommand cmd = new SqlCommand("select * from CekSenetHareket where CekSenetID=" + objCekSenet.ID.ToString() + " order by Tarih,SiraNo", scn, trn);
			SqlDataReader dr;
			try 
			{
				dr = cmd.ExecuteReader();
			} 
			catch (SqlException x) 
			{
				cmd.Dispose();
				return new ResultInfo(false, "DB.SqlSelect", x);
			}
			
			// Movements are replayed oldest first and each one overwrites the card fields, so the
			// last one decides. With no rows the card keeps the reset values: IslemYok, today's
			// date, position 0 and no holder. Kapandi has no case below, so SonDurum keeps the
			// value from the movement before it while SonPozisyon takes its code.
			while (dr.Read())
			{
				objCekSenet.SonIslemTarihi = (DateTime) dr["Tarih"];
				
				objCekSenet.SonPozisyon = (int) dr["IslemTipi"];
				
				// SonCariID follows only the types below 400 (Kapandi and the entry, Ciro and
				// GeriAlindi groups) and Iade, taking KarsiCariID when it is above 0, otherwise
				// CariID. A CiroCari with KarsiCariID 7 followed by TahsilEdildiBanka leaves
				// SonCariID at 7. The direct casts throw on a null column.
				if ((int) dr["IslemTipi"] < 400 || (CS_IslemTipi) dr["IslemTipi"] == CS_IslemTipi.Iade)
				{
					if ((long) dr["KarsiCariID"] > 0)
						objCekSenet.SonCariID = (long) dr["KarsiCariID"];
					else
						objCekSenet.SonCariID = (long) dr["CariID"];
				}
				
				switch ((CS_IslemTipi) dr["IslemTipi"]) 
				{
					case CS_IslemTipi.Giris:
					case CS_IslemTipi.Kesim:
					case CS_IslemTipi.Transfer:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Portfoy;
						break;
					case CS_IslemTipi.CiroCari:
					case CS_IslemTipi.CiroTahsilat:
					case CS_IslemTipi.CiroTeminat:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Ciro;
						break;
					case CS_IslemTipi.GeriAlindiCari:
					case CS_IslemTipi.GeriAlindiTahsilat:
					case CS_IslemTipi.GeriAlindiTeminat:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.GeriAlindi;
						break;
					case CS_IslemTipi.KarsiliksizCari:
					case CS_IslemTipi.KarsiliksizTahsilat:
					case CS_IslemTipi.KarsiliksizTeminat:
					case CS_IslemTipi.KarsiliksizPortfoy:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Karsiliksiz;
						break;
					case CS_IslemTipi.Iade:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Iade;
						break;
					case CS_IslemTipi.TahsilEdildiKasa:
					case CS_IslemTipi.TahsilEdildiBanka:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.TahsilEdildi;
						break;
					case CS_IslemTipi.OdendiKasa:
					case CS_IslemTipi.OdendiBanka:
					case CS_IslemTipi.OdendiCiro:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Odendi;
						break;
					case CS_IslemTipi.Iptal:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.Iptal;
						break;
					case CS_IslemTipi.ParcaTahsilKasa:
					case CS_IslemTipi.ParcaTahsilBanka:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.ParcaTahsil;
						break;
					case CS_IslemTipi.ParcaOdemeKasa:
					case CS_IslemTipi.ParcaOdemeBanka:
						objCekSenet.SonDurum = CekSenetKarti.CS_Durum.ParcaOdeme;
						break;
				}
			}
			dr.Close();
			dr.Dispose();
			
			cmd.Dispose();
			
			return objCekSenet.Save(scn, trn);
		}
		
      	/// <summary>
      	/// Movement kinds grouped by hundreds, where the leading digits name the family;
      	/// UpdateCardStatus relies on every code below 400 being Kapandi or an entry, Ciro or
      	/// GeriAlindi type. These numbers are what the IslemTipi column and CariHareket.CSIslemTipi
      	/// hold, and Load casts stored values straight back to this enum.
      	/// </summary>
      	public enum CS_IslemTipi 
      	{
            Kapandi=0,

            Giris=110,
            Kesim=120,
            Transfer=130,

            CiroCari=210,
            CiroTahsilat=220,
            CiroTeminat=230,

            GeriAlindiCari=310,
            GeriAlindiTahsilat=320,
            GeriAlindiTeminat=330,

            KarsiliksizCari=410,
            KarsiliksizTahsilat=420,
            KarsiliksizTeminat=430,
			KarsiliksizPortfoy=440,

            Iade=510,
            
            TahsilEdildiKasa=610,
            TahsilEdildiBanka=620,

            OdendiKasa=710,
            OdendiBanka=720,
            OdendiCiro=730,
			
			Iptal=810,
			
			ParcaTahsilKasa=910,
			ParcaTahsilBanka=920,
			ParcaOdemeKasa=1010,
			ParcaOdemeBanka=1020
      	}
	}
}
