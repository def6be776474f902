/*
 * Loads many SevkiyatKayit rows with one select and finds a loaded object by its seven-column key.
 * Load clears the list and fills a DataTable from the filtered, ordered query. It then builds one
 * object per row through the seven-key constructor and sets the optional fields. The keyed indexer
 * returns the first match or null.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using priraTia;

namespace pumaArac
{
	public class SevkiyatKayitList : System.Collections.Generic.List<SevkiyatKayit>
	{
		public void Init()
		{
			Clear();
		}

		public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
		{
			// Clearing first means a failed select leaves the list empty.
			Init();
			string strSQL = "select * from SevkiyatKayit";

			if(SqlWhere!="")
			{
				strSQL += " where " + SqlWhere;
			}
			if(SqlOrder!="")
			{
				strSQL += " order by " + SqlOrder;
			}
			strSQL += ";";

			DataTable dt = new DataTable();

			SqlDataAdapter da = new SqlDataAdapter(strSQL, scn);
			da.SelectCommand.Transaction = trn;

			try
			{
				da.Fill(dt);
			}
			catch(SqlException dbError)
			{
				dt.Dispose();
				da.Dispose();

				return new ResultInfo(false, "DB.SqlSelect", dbError);
			}
			da.Dispose();

			// The success message is the number of rows read, as text.
			string strResult = dt.Rows.Count.ToString();
			SevkiyatKayit obj;

			foreach (DataRow dr in dt.Rows)
			{
				// All seven key columns are cast directly, so a null among them raises an
				// InvalidCastException. The other four columns are copied only when present.
				obj = new SevkiyatKayit((System.DateTime)dr["Tarih"], (int)dr["SevkNo"], (long)dr["AracID"], (long)dr["SurucuID"], (int)dr["SatirNo"], (bool)dr["Aktif"], (int)dr["SutunNo"]);

				if(dr["GuzergahID"] != System.DBNull.Value)
				{
					obj.GuzergahID = (long)dr["GuzergahID"];
				}

				if(dr["CariID"] != System.DBNull.Value)
				{
					obj.CariID = (long)dr["CariID"];
				}

				if(dr["StokID"] != System.DBNull.Value)
				{
					obj.StokID = (long)dr["StokID"];
				}

				if(dr["Iade"] != System.DBNull.Value)
				{
					obj.Iade = (bool)dr["Iade"];
				}

				Add(obj);
			}
			dt.Dispose();

			return new ResultInfo(true, strResult, null);
		}

		public int IndexOf(System.DateTime Tarih, int SevkNo, long AracID, long SurucuID, int SatirNo, bool Aktif, int SutunNo)
		{
			bool blnRecordFound;
			// Compares all seven keys, with Tarih compared to the exact tick, and returns the
			// position of the first object that matches every one, or -1.
			foreach (SevkiyatKayit obj in this)
			{
				blnRecordFound = true; 
				if(obj.Tarih != Tarih)
				{
					blnRecordFound = false;
				}
				if(obj.SevkNo != SevkNo)
				{
					blnRecordFound = false;
				}
				if(obj.AracID != AracID)
				{
					blnRecordFound = false;
				}
				if(obj.SurucuID != SurucuID)
				{
					blnRecordFound = false;
				}
				if(obj.SatirNo != SatirNo)
				{
					blnRecordFound = false;
				}
				if(obj.Aktif != Aktif)
				{
					blnRecordFound = false;
				}
				if(obj.SutunNo != SutunNo)
				{
					blnRecordFound = false;
				}

				if(blnRecordFound)
				{
					return IndexOf(obj);
				}
			}

			return -1;
		}

		public virtual SevkiyatKayit this[System.DateTime Tarih, int SevkNo, long AracID, long SurucuID, int SatirNo, bool Aktif, int SutunNo]
		{
			get
			{
				int i = IndexOf(Tarih, SevkNo, AracID, SurucuID, SatirNo, Aktif, SutunNo);

				// A missing key gives null instead of an exception.
				if (i < 0) return null;

				return this[i];
			}
		}
	}
}
