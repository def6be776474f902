/*
 * StokKartiList fills itself with StokKarti objects read from the StokKarti table. It builds the
 * query from the where and order fragments the caller passes, then, for each row, calls the item's
 * LoadGroups, LoadUnits, LoadBarcodes and LoadCriterias on the same connection and transaction.
 * Lookup by Kod is a linear scan that returns the first card whose Kod matches exactly. Load
 * clears the list before it queries, so a failed select leaves the list empty, not holding the
 * previous contents.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using priraTia;

namespace pumaStok
{
    public class StokKartiList : List<StokKarti>
    {
        /// <summary>
        /// Empties the list; Load calls this first so that a reload replaces the cards and never
        /// appends to them.
        /// </summary>
        public void Init()
        {
            this.Clear();
        }

        /// <summary>
        /// On a select error the result is a failure tagged "DB.SqlSelect" with the SqlException
        /// and the list stays empty. On success the message is the row count as text.
        /// </summary>
        public ResultInfo Load(SqlConnection scn, SqlTransaction trn, string SqlWhere, string SqlOrder)
        {
            Init();
            string SqlText = "select * from StokKarti";
            // An empty string means the clause is left out. For example, SqlWhere "Tip=1" and
            // SqlOrder "Kod" give "select * from StokKarti where Tip=1 order by Kod;". Both
            // fragments go into the SQL verbatim.
            if (SqlWhere != "") SqlText += " where " + SqlWhere;
            if (SqlOrder != "") SqlText += " order by " + SqlOrder;
            SqlText += ";";

            DataTable dts = new DataTable();
            SqlDataAdapter sda = new SqlDataAdapter(SqlText, scn);
            // The select must carry trn, because SqlClient refuses to run a command on a
            // connection that has a pending local transaction unless the command is enlisted in
            // it.
            sda.SelectCommand.Transaction = trn;
            try
            {
                sda.Fill(dts);
            }
            catch (SqlException ex)
            {
                dts.Dispose();
                sda.Dispose();
                return new ResultInfo(false, "DB.SqlSelect", ex);
            }
            sda.Dispose();

            // The count is taken before the loop, so a table of 3 rows yields the message "3".
            string strResult = dts.Rows.Count.ToString();
            StokKarti itm;
            foreach (DataRow dtr in dts.Rows)
            {
                // ID must not be null or the cast throws; a null Kod reads as "". Every other column is copied
                // only when it is not DBNull, so a card keeps its constructor value for any null
                // column.
                itm = new StokKarti((Int64)dtr["ID"], dtr["Kod"].ToString().Trim());

                if (dtr["StokGurupID"] != System.DBNull.Value) itm.StokGurupID = (Int64)dtr["StokGurupID"];
                if (dtr["StokAltGurupID"] != System.DBNull.Value) itm.StokAltGurupID = (Int64)dtr["StokAltGurupID"];
                if (dtr["Tip"] != System.DBNull.Value) itm.Tip = (StokTipi)dtr["Tip"];
                if (dtr["Isim"] != System.DBNull.Value) itm.Isim = dtr["Isim"].ToString().Trim();
                if (dtr["Birim"] != System.DBNull.Value) itm.Birim = dtr["Birim"].ToString().Trim();
                if (dtr["KDVYuzde"] != System.DBNull.Value) itm.KDVYuzde = (double)dtr["KDVYuzde"];
                if (dtr["KDVDahil"] != System.DBNull.Value) itm.KDVDahil = (bool)dtr["KDVDahil"];
                if (dtr["StokAlis"] != System.DBNull.Value) itm.StokAlis = (bool)dtr["StokAlis"];
                if (dtr["StokSatis"] != System.DBNull.Value) itm.StokSatis = (bool)dtr["StokSatis"];
                if (dtr["StokRapor"] != System.DBNull.Value) itm.StokRapor = (bool)dtr["StokRapor"];
                if (dtr["StokSevk"] != System.DBNull.Value) itm.StokSevk = (bool)dtr["StokSevk"];
                if (dtr["StokSevkAktif"] != System.DBNull.Value) itm.StokSevkAktif = (bool)dtr["StokSevkAktif"];
                if (dtr["StokSevkIade"] != System.DBNull.Value) itm.StokSevkIade = (bool)dtr["StokSevkIade"];
                if (dtr["Istatistik"] != System.DBNull.Value) itm.Istatistik = (bool)dtr["Istatistik"];
                if (dtr["OzelKod1"] != System.DBNull.Value) itm.OzelKod1 = dtr["OzelKod1"].ToString().Trim();
                if (dtr["OzelKod2"] != System.DBNull.Value) itm.OzelKod2 = dtr["OzelKod2"].ToString().Trim();
                if (dtr["OzelKod3"] != System.DBNull.Value) itm.OzelKod3 = dtr["OzelKod3"].ToString().Trim();
                if (dtr["OzelKod4"] != System.DBNull.Value) itm.OzelKod4 = dtr["OzelKod4"].ToString().Trim();
                if (dtr["OzelKod5"] != System.DBNull.Value) itm.OzelKod5 = dtr["OzelKod5"].ToString().Trim();
                if (dtr["POSIsim"] != System.DBNull.Value) itm.POSIsim = dtr["POSIsim"].ToString().Trim();
                if (dtr["POSDepartman"] != System.DBNull.Value) itm.POSDepartman = (int)dtr["POSDepartman"];
                if (dtr["POSDepartmanIsim"] != System.DBNull.Value) itm.POSDepartmanIsim = dtr["POSDepartmanIsim"].ToString().Trim();
                if (dtr["POSPLU"] != System.DBNull.Value) itm.POSPLU = (Int64)dtr["POSPLU"];
                if (dtr["MHKAlis"] != System.DBNull.Value) itm.MHKAlis = dtr["MHKAlis"].ToString().Trim();
                if (dtr["MHKSatis"] != System.DBNull.Value) itm.MHKSatis = dtr["MHKSatis"].ToString().Trim();
                if (dtr["MHKSatisIade"] != System.DBNull.Value) itm.MHKSatisIade = dtr["MHKSatisIade"].ToString().Trim();
                if (dtr["MHKAlisIade"] != System.DBNull.Value) itm.MHKAlisIade = dtr["MHKAlisIade"].ToString().Trim();
                if (dtr["MaliyetGurupID"] != System.DBNull.Value) itm.MaliyetGurupID = (Int64)dtr["MaliyetGurupID"];

                // Each card runs four more loads on the same connection and transaction. These
                // only work because Fill has already finished and released its reader, so no other
                // reader is open on the connection.
                itm.LoadGroups(scn, trn);
                itm.LoadUnits(scn, trn);
                itm.LoadBarcodes(scn, trn);
                itm.LoadCriterias(scn, trn);

                this.Add(itm);
            }
            dts.Dispose();

            return new ResultInfo(true, strResult, null);
        }

        /// <summary>
        /// Hides the base IndexOf for string arguments. It returns the position of the first card
        /// with this Kod, or -1 if none matches.
        /// </summary>
        public int IndexOf(string Kod)
        {
            bool Selected;
            foreach (StokKarti itm in this)
            {
                Selected = true;

                // The comparison is ordinal and case-sensitive. Load passes a trimmed Kod to each
                // card, so an argument with trailing spaces such as "A1 " will not find the card
                // loaded as "A1".
                if (itm.Kod != Kod) Selected = false;

                // Since itm is a StokKarti, this call binds to the base List<StokKarti>.IndexOf
                // overload rather than recursing into the string version.
                if (Selected) return this.IndexOf(itm);
            }
            return -1;
        }

        /// <summary>
        /// Returns null, not an exception, when no card has this Kod. The inner this[pos] is the
        /// base integer indexer.
        /// </summary>
        public virtual StokKarti this[string Kod]
        {
            get
            {
                int pos = this.IndexOf(Kod);
                if (pos < 0) return null;
                return this[pos];
            }
        }
    }
}
