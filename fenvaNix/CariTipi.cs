/*
 * Maps each kind of account record to a fixed integer code, leaving gaps between consecutive
 * values.
 */
namespace fenvaNix {
    public enum CariTipi {
        Tedarikci = 10,
        Bayi = 20,
        UretimMerkezi = 30,
        DagitimMerkezi = 33,
        Tezgah = 40,
        Surucu = 50,
        Kasa = 70,
        Banka = 80,
        Personel = 90,
        Cari = 100
    }
}
