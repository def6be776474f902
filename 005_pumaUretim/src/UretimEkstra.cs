using System.Data.SqlClient;
using priraTia;

namespace pumaUretim
{
    public class UretimEkstra
    {
        public static ResultInfo ReceteSeviyeBelirle(SqlConnection scn, SqlTransaction trn, long ReceteID)
        {
            Recete objRecete = new Recete();
            objRecete.Load(scn, trn, "ID=" + ReceteID.ToString());

            int intSeviye = 1;
            ReceteDetayList listDetay = new ReceteDetayList();
            listDetay.Load(scn, trn, "ReceteID=" + ReceteID.ToString(), "");
            foreach (ReceteDetay objDetay in listDetay)
            {
                ReceteList listRecete = new ReceteList();
                listRecete.Load(scn, trn, "StokID=" + objDetay.StokID.ToString(), "Seviye");
                foreach (Recete objRecete1 in listRecete)
                {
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
                listDetay.Load(scn, trn, "StokID=" + objRecete.StokID.ToString(), "");
                foreach (ReceteDetay objDetay in listDetay)
                {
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
