/*
 * Holds the Recete rows a query returns and finds them by Kod. Load replaces the contents from the
 * database, building each object with the constructor that does no database access. Lookups by Kod
 * search only what was loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class ReceteList : List<Recete>
    {
        public void Init()
        {
            Clear();
        }

        /// <summary>
        /// Clears the list first, so a failed query leaves it empty; on success the message is the
        /// row count as text. ID and Kod are cast without a DBNull check and must be non-null.
        /// Other null columns keep the Recete defaults.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();

            string strCmd = "select * from " + "Recete";
            if (SqlWhere != "") strCmd = strCmd + " where " + SqlWhere;
            if (SqlOrder != "") strCmd = strCmd + " order by " + SqlOrder;
            strCmd += ";";

            DataTable dta = new DataTable();
            SqlDataAdapter sda = new SqlDataAdapter(strCmd, scn);
            sda.SelectCommand.Transaction = trn;

            try
            {
                sda.Fill(dta);
            }
            catch (SqlException ex)
            {
                dta.Dispose();
                sda.Dispose();

                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            sda.Dispose();

            string strResult = dta.Rows.Count.ToString();
            foreach (DataRow drw in dta.Rows)
            {
                Recete Nesne = new Recete((long)drw["ID"], (string)drw["Kod"]);

                if (drw["Isim"] != System.DBNull.Value) Nesne.Isim = (string)drw["Isim"];
                if (drw["StokID"] != System.DBNull.Value) Nesne.StokID = (long)drw["StokID"];
                if (drw["Miktar"] != System.DBNull.Value) Nesne.Miktar = (double)drw["Miktar"];
                if (drw["Seviye"] != System.DBNull.Value) Nesne.Seviye = (int)drw["Seviye"];
                if (drw["ReceteAktif"] != System.DBNull.Value) Nesne.ReceteAktif = (bool)drw["ReceteAktif"];

                Add(Nesne);
            }

            dta.Dispose();

            return new ResultInfo(true, strResult);
        }
        
        /// <summary>
        /// Compares Kod with string equality, which is ordinal and case-sensitive. Returns the
        /// first match, or -1 if there is none.
        /// </summary>
        public int IndexOf(string Kod)
        {
            bool blnFound;

            foreach (Recete Nesne in this)
            {
                blnFound = true;
                if (Nesne.Kod != Kod) blnFound = false;
                if (blnFound) return IndexOf(Nesne);
            }
            return -1;
        }

        /// <summary>
        /// Returns null for a Kod that is not in the list.
        /// </summary>
        public virtual Recete this[string Kod]
        {
            get
            {
                int intIndex = IndexOf(Kod);
                if (intIndex < 0) return null;
                return this[intIndex];
            }
        }
    }
}
