/*
 * Recomputes a recete's Seviye from the Seviye of every recete whose StokID matches a StokID in
 * its ReceteDetay rows, and saves it if it changed. It then repeats this for every other recete
 * that has a ReceteDetay row for this recete's StokID.
 */
using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class UretimEkstra
    {
        public static ResultInfo ReceteSeviyeBelirle(SqlConnection scn, SqlTransaction trn, long ReceteID)
        {
            Recete objRecete = new Recete();
            ResultInfo rsltLoad = objRecete.Load(scn, trn, "ID=" + ReceteID.ToString());
            // An unknown ID returns the load result, which is a success with Data.NotFound, so
            // nothing is saved.
            if ((rsltLoad.Success == false) || (objRecete.ID == 0)) return rsltLoad;

            int intSeviye = 1;
            ReceteDetayList listDetay = new ReceteDetayList();
            rsltLoad = listDetay.Load(scn, trn, "ReceteID=" + ReceteID.ToString(), "");
            if (rsltLoad.Success == false) return rsltLoad;
            foreach (ReceteDetay objDetay in listDetay)
            {
                ReceteList listRecete = new ReceteList();
                rsltLoad = listRecete.Load(scn, trn, "StokID=" + objDetay.StokID.ToString(), "Seviye");
                if (rsltLoad.Success == false) return rsltLoad;
                foreach (Recete objRecete1 in listRecete)
                {
                    // Ends as one more than the highest level found; matches at levels 1 and 3
                    // give 4. With no match it stays 1.
                    if (objRecete1.Seviye >= intSeviye) intSeviye = objRecete1.Seviye + 1;
                }
            }

            ResultInfo rslt = new ResultInfo(true, "");
            if (objRecete.Seviye != intSeviye)
            {
                objRecete.Seviye = intSeviye;
                rslt = objRecete.Save(scn, trn);
            }
            if (rslt.Success)
            {
                rsltLoad = listDetay.Load(scn, trn, "StokID=" + objRecete.StokID.ToString(), "");
                if (rsltLoad.Success == false) return rsltLoad;
                foreach (ReceteDetay objDetay in listDetay)
                {
                    // Skips the recete itself and stops recursing once a call fails. The earlier
                    // detail rows were replaced when listDetay was reloaded above.
                    if (rslt.Success && (objDetay.ReceteID != objRecete.ID))
                    {
                        rslt = ReceteSeviyeBelirle(scn, trn, objDetay.ReceteID);
                    }
                }
            }

            return rslt;
        }
    }
}
