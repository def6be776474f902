/*
 * Holds one NesneBaglanti row in memory. The five key values Modul, KaynakTip, KaynakID, HedefTip
 * and HedefID are set by a constructor and exposed read-only, while VeriTipi and the text, numeric
 * and date values stay settable. The class has no database code of its own: NesneBaglantiList.Load
 * creates instances with the five-argument constructor, then assigns each value column that isn't
 * NULL.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace priraTia
{
	public class NesneBaglanti
	{
		#region Properties

		private string m_strModul;
		private string m_strKaynakTip;
		private long m_lngKaynakID;
		private string m_strHedefTip;
		private long m_lngHedefID;
		private string m_strVeriTipi;
		private string m_strMetinDeger;
		private double m_dblSayisalDeger;
		private DateTime m_dtmTarihSaatDeger;

		public string Modul { get { return m_strModul; } }
		public string KaynakTip { get { return m_strKaynakTip; } }
		public long KaynakID { get { return m_lngKaynakID; } }
		public string HedefTip { get { return m_strHedefTip; } }
		public long HedefID { get { return m_lngHedefID; } }
		public string VeriTipi { get { return m_strVeriTipi; } set { this.m_strVeriTipi = value; } }
		public string MetinDeger { get { return m_strMetinDeger; } set { this.m_strMetinDeger = value; } }
		public double SayisalDeger { get { return m_dblSayisalDeger; } set { this.m_dblSayisalDeger = value; } }
		public DateTime TarihSaatDeger { get { return m_dtmTarihSaatDeger; } set { this.m_dtmTarihSaatDeger = value; } }

		private void Init()
		{
			this.m_strModul="";
			this.m_strKaynakTip="";
			this.m_lngKaynakID=0;
			this.m_strHedefTip="";
			this.m_lngHedefID=0;
			this.m_strVeriTipi="";
			this.m_strMetinDeger="";
			this.m_dblSayisalDeger=0;
			// The date defaults to the current time, so a loaded row whose TarihSaatDeger is NULL
			// reports when the object was built.
			this.m_dtmTarihSaatDeger=DateTime.Now;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneBaglanti()
		{
			Init();
		}//end of NesneBaglanti()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public NesneBaglanti(string Modul,string KaynakTip,long KaynakID,string HedefTip,long HedefID)
		{
			// Init runs first so every value field has its default before the key fields are
			// overwritten.
			Init();

			//Copy inputs
			this.m_strModul=Modul;
			this.m_strKaynakTip=KaynakTip;
			this.m_lngKaynakID=KaynakID;
			this.m_strHedefTip=HedefTip;
			this.m_lngHedefID=HedefID;
		}//end of NesneBaglanti()

		#endregion //Constructors

		#region Public Methods
		#endregion //Public Methods
	}//end of class NesneBaglanti
}//end of namespace priraTia
