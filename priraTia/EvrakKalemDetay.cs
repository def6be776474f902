/*
 * Maps one row of the EvrakKalemDetay table. A row is identified by EvrakTip, EvrakTarih,
 * EvrakSeriNo, SatirNo and CariID, and holds five discount groups (an ID, a percentage and two
 * amounts each) plus five campaign IDs. An object is built with defaults, with a key only, or with
 * a key and its row read through Load. Save inserts or updates the row that matches the key, and
 * Delete removes the matching rows. Every database call runs on the caller's connection and
 * transaction, and a SqlException comes back as a failed ResultInfo, except in the loading
 * constructor, which throws.
 */
using System;
using System.Data;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Xml.Schema;
using System.Data.SqlClient;

namespace priraTia
{
	public class EvrakKalemDetay
	{
		#region Properties

		/// <summary>
		/// The first five fields form the row key that the where clauses in the constructor, Save
		/// and Delete are built from.
		/// </summary>
		private string m_strEvrakTip;
		private DateTime m_dtmEvrakTarih;
		private string m_strEvrakSeriNo;
		private long m_lngCariID;
		private int m_intSatirNo;
		/// <summary>
		/// Each of the five discount slots has four fields: an ID, a percentage and two amounts,
		/// all defaulting to 0.
		/// </summary>
		private long m_lngIskontoID1;
		private double m_dblIskontoYuzde1;
		private double m_dblIskontoDTutar1;
		private double m_dblIskontoTutar1;
		private long m_lngIskontoID2;
		private double m_dblIskontoYuzde2;
		private double m_dblIskontoDTutar2;
		private double m_dblIskontoTutar2;
		private long m_lngIskontoID3;
		private double m_dblIskontoYuzde3;
		private double m_dblIskontoDTutar3;
		private double m_dblIskontoTutar3;
		private long m_lngIskontoID4;
		private double m_dblIskontoYuzde4;
		private double m_dblIskontoDTutar4;
		private double m_dblIskontoTutar4;
		private long m_lngIskontoID5;
		private double m_dblIskontoYuzde5;
		private double m_dblIskontoDTutar5;
		private double m_dblIskontoTutar5;
		private long m_lngKampanyaID1;
		private long m_lngKampanyaID2;
		private long m_lngKampanyaID3;
		private long m_lngKampanyaID4;
		private long m_lngKampanyaID5;

		/// <summary>
		/// The key properties are read-only except CariID, so a row's type, date, serial and line
		/// number can only come from a constructor or from Load.
		/// </summary>
		public string EvrakTip { get { return m_strEvrakTip; } }
		public DateTime EvrakTarih { get { return m_dtmEvrakTarih; } }
		public string EvrakSeriNo { get { return m_strEvrakSeriNo; } }
		public long CariID { get { return m_lngCariID; } set { this.m_lngCariID = value; } }
		public int SatirNo { get { return m_intSatirNo; } }
		public long IskontoID1 { get { return m_lngIskontoID1; } set { this.m_lngIskontoID1 = value; } }
		public double IskontoYuzde1 { get { return m_dblIskontoYuzde1; } set { this.m_dblIskontoYuzde1 = value; } }
		public double IskontoDTutar1 { get { return m_dblIskontoDTutar1; } set { this.m_dblIskontoDTutar1 = value; } }
		public double IskontoTutar1 { get { return m_dblIskontoTutar1; } set { this.m_dblIskontoTutar1 = value; } }
		public long IskontoID2 { get { return m_lngIskontoID2; } set { this.m_lngIskontoID2 = value; } }
		public double IskontoYuzde2 { get { return m_dblIskontoYuzde2; } set { this.m_dblIskontoYuzde2 = value; } }
		public double IskontoDTutar2 { get { return m_dblIskontoDTutar2; } set { this.m_dblIskontoDTutar2 = value; } }
		public double IskontoTutar2 { get { return m_dblIskontoTutar2; } set { this.m_dblIskontoTutar2 = value; } }
		public long IskontoID3 { get { return m_lngIskontoID3; } set { this.m_lngIskontoID3 = value; } }
		public double IskontoYuzde3 { get { return m_dblIskontoYuzde3; } set { this.m_dblIskontoYuzde3 = value; } }
		public double IskontoDTutar3 { get { return m_dblIskontoDTutar3; } set { this.m_dblIskontoDTutar3 = value; } }
		public double IskontoTutar3 { get { return m_dblIskontoTutar3; } set { this.m_dblIskontoTutar3 = value; } }
		public long IskontoID4 { get { return m_lngIskontoID4; } set { this.m_lngIskontoID4 = value; } }
		public double IskontoYuzde4 { get { return m_dblIskontoYuzde4; } set { this.m_dblIskontoYuzde4 = value; } }
		public double IskontoDTutar4 { get { return m_dblIskontoDTutar4; } set { this.m_dblIskontoDTutar4 = value; } }
		public double IskontoTutar4 { get { return m_dblIskontoTutar4; } set { this.m_dblIskontoTutar4 = value; } }
		public long IskontoID5 { get { return m_lngIskontoID5; } set { this.m_lngIskontoID5 = value; } }
		public double IskontoYuzde5 { get { return m_dblIskontoYuzde5; } set { this.m_dblIskontoYuzde5 = value; } }
		public double IskontoDTutar5 { get { return m_dblIskontoDTutar5; } set { this.m_dblIskontoDTutar5 = value; } }
		public double IskontoTutar5 { get { return m_dblIskontoTutar5; } set { this.m_dblIskontoTutar5 = value; } }
		public long KampanyaID1 { get { return m_lngKampanyaID1; } set { this.m_lngKampanyaID1 = value; } }
		public long KampanyaID2 { get { return m_lngKampanyaID2; } set { this.m_lngKampanyaID2 = value; } }
		public long KampanyaID3 { get { return m_lngKampanyaID3; } set { this.m_lngKampanyaID3 = value; } }
		public long KampanyaID4 { get { return m_lngKampanyaID4; } set { this.m_lngKampanyaID4 = value; } }
		public long KampanyaID5 { get { return m_lngKampanyaID5; } set { this.m_lngKampanyaID5 = value; } }

		/// <summary>
		/// Sets every field to its default, with empty strings and zeros, and the date set to the
		/// current time; each constructor calls it first, so a column left null by the database
		/// keeps these values.
		/// </summary>
		private void Init()
		{
			this.m_strEvrakTip="";
			this.m_dtmEvrakTarih=DateTime.Now;
			this.m_strEvrakSeriNo="";
			this.m_lngCariID=0;
			this.m_intSatirNo=0;
			this.m_lngIskontoID1=0;
			this.m_dblIskontoYuzde1=0;
			this.m_dblIskontoDTutar1=0;
			this.m_dblIskontoTutar1=0;
			this.m_lngIskontoID2=0;
			this.m_dblIskontoYuzde2=0;
			this.m_dblIskontoDTutar2=0;
			this.m_dblIskontoTutar2=0;
			this.m_lngIskontoID3=0;
			this.m_dblIskontoYuzde3=0;
			this.m_dblIskontoDTutar3=0;
			this.m_dblIskontoTutar3=0;
			this.m_lngIskontoID4=0;
			this.m_dblIskontoYuzde4=0;
			this.m_dblIskontoDTutar4=0;
			this.m_dblIskontoTutar4=0;
			this.m_lngIskontoID5=0;
			this.m_dblIskontoYuzde5=0;
			this.m_dblIskontoDTutar5=0;
			this.m_dblIskontoTutar5=0;
			this.m_lngKampanyaID1=0;
			this.m_lngKampanyaID2=0;
			this.m_lngKampanyaID3=0;
			this.m_lngKampanyaID4=0;
			this.m_lngKampanyaID5=0;
		}//end of Init()
		#endregion //Properties

		#region Constructors

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakKalemDetay()
		{
			// An object built this way has the current time as its date and empty key strings
			// until Load fills them.
			Init();
		}//end of EvrakKalemDetay()

		/// <summary>
		/// Instantiate a new object
		/// </summary>
		public EvrakKalemDetay(string EvrakTip,DateTime EvrakTarih,string EvrakSeriNo,int SatirNo,long CariID=0)
		{
			// Init runs first so the key inputs below override its defaults.
			Init();

			//Copy inputs
			this.m_strEvrakTip=EvrakTip;
			// The date is stored as given here; Save later replaces it with the value returned by
			// Araclar.TamSaniye.
			this.m_dtmEvrakTarih=EvrakTarih;
			this.m_strEvrakSeriNo=EvrakSeriNo;
			this.m_lngCariID=CariID;
			this.m_intSatirNo=SatirNo;
		}//end of EvrakKalemDetay()

		/// <summary>
		/// Instantiate a new object and load column data from db
		/// </summary>
		public EvrakKalemDetay(SqlConnection scn,SqlTransaction trn,string EvrakTip,DateTime EvrakTarih,string EvrakSeriNo,int SatirNo,long CariID=0)
		{
			// Same key setup as the constructor above, followed by a database read.
			Init();

			//Copy inputs
			this.m_strEvrakTip=EvrakTip;
			this.m_dtmEvrakTarih=EvrakTarih;
			this.m_strEvrakSeriNo=EvrakSeriNo;
			this.m_lngCariID=CariID;
			this.m_intSatirNo=SatirNo;

			//Query
			String strWhere;
			// The date is written with a seconds format, so any fraction of a second is left out
			// of the match, and single quotes in the strings are doubled to stay inside the SQL
			// literals.
			strWhere = "EvrakTip='" + this.m_strEvrakTip.Replace("'","''") + "' and EvrakTarih='" + this.m_dtmEvrakTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and EvrakSeriNo='" + this.m_strEvrakSeriNo.Replace("'","''") + "' and SatirNo=" + this.m_intSatirNo.ToString();
			// With a positive CariID, rows for that CariID and rows with CariID 0 both match, and
			// the descending order puts the specific row first. For example, with CariID 42 and
			// rows for both 0 and 42, Load reads the 42 row; if only the 0 row exists, it is read
			// and CariID becomes 0.
			if (this.m_lngCariID>0)
			{
				strWhere = strWhere + " and (CariID=0 or CariID=" + this.m_lngCariID + ") order by CariID desc";
			}
			else
			{
				// A zero or negative CariID matches only rows stored with CariID 0.
				strWhere = strWhere + " and CariID=0";
			}
			ResultInfo res = Load(scn,trn,strWhere);
			// Load reports success even when no row matched, so this throws only on a
			// SqlException; a missing row leaves the defaults in place with the given key.
			if (res.Success == false) throw new InvalidOperationException(res.Message, res.Exception);
		}//end of EvrakKalemDetay

		#endregion //Constructors

		#region Public Methods
		/// <summary>
		/// Load all info from database
		/// </summary>
		public ResultInfo Load(SqlConnection scn,SqlTransaction trn,String SqlWhere)
		{
			// Becomes Data.Found or Data.NotFound; both come back with Success true.
			String strResult="";

			String strSql;
			strSql = "select * from EvrakKalemDetay";
			// An empty filter selects the whole table, and only its first row is read.
			if (SqlWhere!="") strSql = strSql + " where " + SqlWhere;
			strSql = strSql + ";";

			SqlCommand cmd = new SqlCommand(strSql,scn,trn);

			SqlDataReader sqlr;
			try
			{
				// Only SqlException is caught here; any other exception from ExecuteReader reaches
				// the caller.
				sqlr = cmd.ExecuteReader();
			}
			catch (SqlException oErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlSelect",oErr);
			}

			// Read the first record and fill current class
			if (sqlr.Read()) 
			{
				// Only the first record is used, so where several rows match, the ORDER BY in the
				// filter decides which one fills the object.
				strResult="Data.Found";

				// A null column leaves the field as it was, with the Init default or the
				// constructor input. The casts unbox directly, so each column's type must match
				// exactly: int for SatirNo, long for IDs and double for amounts; a different type
				// throws InvalidCastException.
				if(sqlr["EvrakTip"] != System.DBNull.Value) m_strEvrakTip=sqlr["EvrakTip"].ToString();
				if(sqlr["EvrakTarih"] != System.DBNull.Value) m_dtmEvrakTarih=(DateTime)sqlr["EvrakTarih"];
				if(sqlr["EvrakSeriNo"] != System.DBNull.Value) m_strEvrakSeriNo=sqlr["EvrakSeriNo"].ToString();
				if(sqlr["SatirNo"] != System.DBNull.Value) m_intSatirNo=(int)sqlr["SatirNo"];
				if(sqlr["CariID"] != System.DBNull.Value) m_lngCariID=(long)sqlr["CariID"];
				if(sqlr["IskontoID1"] != System.DBNull.Value) m_lngIskontoID1=(long)sqlr["IskontoID1"];
				if(sqlr["IskontoYuzde1"] != System.DBNull.Value) m_dblIskontoYuzde1=(double)sqlr["IskontoYuzde1"];
				if(sqlr["IskontoDTutar1"] != System.DBNull.Value) m_dblIskontoDTutar1=(double)sqlr["IskontoDTutar1"];
				if(sqlr["IskontoTutar1"] != System.DBNull.Value) m_dblIskontoTutar1=(double)sqlr["IskontoTutar1"];
				if(sqlr["IskontoID2"] != System.DBNull.Value) m_lngIskontoID2=(long)sqlr["IskontoID2"];
				if(sqlr["IskontoYuzde2"] != System.DBNull.Value) m_dblIskontoYuzde2=(double)sqlr["IskontoYuzde2"];
				if(sqlr["IskontoDTutar2"] != System.DBNull.Value) m_dblIskontoDTutar2=(double)sqlr["IskontoDTutar2"];
				if(sqlr["IskontoTutar2"] != System.DBNull.Value) m_dblIskontoTutar2=(double)sqlr["IskontoTutar2"];
				if(sqlr["IskontoID3"] != System.DBNull.Value) m_lngIskontoID3=(long)sqlr["IskontoID3"];
				if(sqlr["IskontoYuzde3"] != System.DBNull.Value) m_dblIskontoYuzde3=(double)sqlr["IskontoYuzde3"];
				if(sqlr["IskontoDTutar3"] != System.DBNull.Value) m_dblIskontoDTutar3=(double)sqlr["IskontoDTutar3"];
				if(sqlr["IskontoTutar3"] != System.DBNull.Value) m_dblIskontoTutar3=(double)sqlr["IskontoTutar3"];
				if(sqlr["IskontoID4"] != System.DBNull.Value) m_lngIskontoID4=(long)sqlr["IskontoID4"];
				if(sqlr["IskontoYuzde4"] != System.DBNull.Value) m_dblIskontoYuzde4=(double)sqlr["IskontoYuzde4"];
				if(sqlr["IskontoDTutar4"] != System.DBNull.Value) m_dblIskontoDTutar4=(double)sqlr["IskontoDTutar4"];
				if(sqlr["IskontoTutar4"] != System.DBNull.Value) m_dblIskontoTutar4=(double)sqlr["IskontoTutar4"];
				if(sqlr["IskontoID5"] != System.DBNull.Value) m_lngIskontoID5=(long)sqlr["IskontoID5"];
				if(sqlr["IskontoYuzde5"] != System.DBNull.Value) m_dblIskontoYuzde5=(double)sqlr["IskontoYuzde5"];
				if(sqlr["IskontoDTutar5"] != System.DBNull.Value) m_dblIskontoDTutar5=(double)sqlr["IskontoDTutar5"];
				if(sqlr["IskontoTutar5"] != System.DBNull.Value) m_dblIskontoTutar5=(double)sqlr["IskontoTutar5"];
				if(sqlr["KampanyaID1"] != System.DBNull.Value) m_lngKampanyaID1=(long)sqlr["KampanyaID1"];
				if(sqlr["KampanyaID2"] != System.DBNull.Value) m_lngKampanyaID2=(long)sqlr["KampanyaID2"];
				if(sqlr["KampanyaID3"] != System.DBNull.Value) m_lngKampanyaID3=(long)sqlr["KampanyaID3"];
				if(sqlr["KampanyaID4"] != System.DBNull.Value) m_lngKampanyaID4=(long)sqlr["KampanyaID4"];
				if(sqlr["KampanyaID5"] != System.DBNull.Value) m_lngKampanyaID5=(long)sqlr["KampanyaID5"];
			}
			else
			{
				strResult="Data.NotFound";
			}
			// The reader is closed before returning, because a SqlConnection allows only one open
			// reader unless multiple active result sets are enabled; without this, later commands
			// on scn would fail.
			sqlr.Close();
			sqlr.Dispose();

			return new ResultInfo(true,strResult);
		}//end of Load()

		/// <summary>
		/// Save all info to database
		/// </summary>
		public ResultInfo Save(SqlConnection scn,SqlTransaction trn)
		{
			// The converted date is stored back in the field, so the key written here is the same
			// one that Delete matches later.
			m_dtmEvrakTarih = Araclar.TamSaniye(m_dtmEvrakTarih);
			//Update

			//Query
			String strWhere;
			strWhere = "EvrakTip='" + this.m_strEvrakTip.Replace("'","''") + "' and EvrakTarih='" + this.m_dtmEvrakTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and EvrakSeriNo='" + this.m_strEvrakSeriNo.Replace("'","''") + "' and SatirNo=" + this.m_intSatirNo.ToString();
			// Unlike the loading constructor, Save matches the exact CariID and does not fall back
			// to CariID 0.
			if (this.m_lngCariID>0)
			{
				strWhere = strWhere + " and CariID=" + this.m_lngCariID;
			}
			else
			{
				strWhere = strWhere + " and CariID=0";
			}

			String strResult="";
			// Tracks whether the row already existed, which decides whether it must be added to
			// the table before Update.
			bool blnUpdate=false;

			// SqlCommandBuilder derives the insert and update commands from this select's table
			// and columns.
			SqlDataAdapter da=new SqlDataAdapter("select * from EvrakKalemDetay where " + strWhere,scn);
			SqlCommandBuilder cmdb=new SqlCommandBuilder(da);
			// The select must be enlisted in the caller's transaction; SqlClient rejects a command
			// that runs on a connection with a pending transaction but has no Transaction set.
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
			// No matching row leads to an insert of a new row; otherwise the first matching row is
			// updated and any other matches stay as they are.
			if( dt.Rows.Count<=0 )
			{
				strResult="DB.SqlInsert";

				da.InsertCommand=cmdb.GetInsertCommand();
				da.InsertCommand.Transaction = trn;
				// The new row starts detached, and it is added to the table further down.
				dr=dt.NewRow();
			}
			else
			{
				strResult="DB.SqlUpdate";
				blnUpdate=true;

				da.UpdateCommand=cmdb.GetUpdateCommand();
				da.UpdateCommand.Transaction = trn;
				// This row is tracked by the DataTable, so setting its columns marks it as
				// modified for Update.
				dr=dt.Rows[0];
			}

			// Every column is written, including the key columns, so an update also rewrites the
			// key with the object's current values.
			dr["EvrakTip"]=m_strEvrakTip;
			dr["EvrakTarih"]=m_dtmEvrakTarih;
			dr["EvrakSeriNo"]=m_strEvrakSeriNo;
			dr["CariID"]=m_lngCariID;
			dr["SatirNo"]=m_intSatirNo;
			dr["IskontoID1"]=m_lngIskontoID1;
			dr["IskontoYuzde1"]=m_dblIskontoYuzde1;
			dr["IskontoDTutar1"]=m_dblIskontoDTutar1;
			dr["IskontoTutar1"]=m_dblIskontoTutar1;
			dr["IskontoID2"]=m_lngIskontoID2;
			dr["IskontoYuzde2"]=m_dblIskontoYuzde2;
			dr["IskontoDTutar2"]=m_dblIskontoDTutar2;
			dr["IskontoTutar2"]=m_dblIskontoTutar2;
			dr["IskontoID3"]=m_lngIskontoID3;
			dr["IskontoYuzde3"]=m_dblIskontoYuzde3;
			dr["IskontoDTutar3"]=m_dblIskontoDTutar3;
			dr["IskontoTutar3"]=m_dblIskontoTutar3;
			dr["IskontoID4"]=m_lngIskontoID4;
			dr["IskontoYuzde4"]=m_dblIskontoYuzde4;
			dr["IskontoDTutar4"]=m_dblIskontoDTutar4;
			dr["IskontoTutar4"]=m_dblIskontoTutar4;
			dr["IskontoID5"]=m_lngIskontoID5;
			dr["IskontoYuzde5"]=m_dblIskontoYuzde5;
			dr["IskontoDTutar5"]=m_dblIskontoDTutar5;
			dr["IskontoTutar5"]=m_dblIskontoTutar5;
			dr["KampanyaID1"]=m_lngKampanyaID1;
			dr["KampanyaID2"]=m_lngKampanyaID2;
			dr["KampanyaID3"]=m_lngKampanyaID3;
			dr["KampanyaID4"]=m_lngKampanyaID4;
			dr["KampanyaID5"]=m_lngKampanyaID5;

			// The new row has to join the table so that Update sees it as added and runs the
			// insert command.
			if(!blnUpdate) dt.Rows.Add(dr);

			try
			{
				// Update runs the one command prepared above within the transaction; AcceptChanges
				// then marks the table's rows unchanged.
				da.Update(dt);
				dt.AcceptChanges();
			}
			catch (SqlException oErr)
			{
				dt.Dispose();
				cmdb.Dispose();
				da.Dispose();
				// A failure returns the same DB.SqlInsert or DB.SqlUpdate message that a success
				// would, along with the exception.
				return new ResultInfo(false,strResult,oErr);
			}

			dt.Dispose();
			cmdb.Dispose();
			da.Dispose();

			// strResult tells the caller whether an insert or an update took place.
			return new ResultInfo(true,strResult);
		}//end of Save()

		/// <summary>
		/// Checks if the object is in use
		/// </summary>
		public Int64 InUse(SqlConnection scn,SqlTransaction trn)
		{
			//Check if the object is being used
			return 0;
		}//end of InUse()

		/// <summary>
		/// Delete the object from database
		/// </summary>
		public ResultInfo Delete(SqlConnection scn,SqlTransaction trn)
		{
			//Query
			String strWhere;
			// The filter is built the same way as in Save, including the exact CariID match.
			strWhere = "EvrakTip='" + this.m_strEvrakTip.Replace("'","''") + "' and EvrakTarih='" + this.m_dtmEvrakTarih.ToString("yyyy-MM-dd HH:mm:ss") + "' and EvrakSeriNo='" + this.m_strEvrakSeriNo.Replace("'","''") + "' and SatirNo=" + this.m_intSatirNo.ToString();
			if (this.m_lngCariID>0)
			{
				strWhere = strWhere + " and CariID=" + this.m_lngCariID;
			}
			else
			{
				strWhere = strWhere + " and CariID=0";
			}

			int intResult=0;
			SqlCommand cmd=new SqlCommand("delete from EvrakKalemDetay where " + strWhere,scn,trn);
			try
			{
				// The number of rows removed becomes the message, so a key with no rows gives "0"
				// and still counts as a success.
				intResult=cmd.ExecuteNonQuery();
			}
			catch (SqlException oErr)
			{
				cmd.Dispose();
				return new ResultInfo(false,"DB.SqlDelete",oErr);
			}

			cmd.Dispose();

			return new ResultInfo(true,intResult.ToString());
		}//end of Delete()

		#endregion //Public Methods
	}//end of class EvrakKalemDetay
}//end of namespace priraTia
