namespace pumaStok
{
	/// <summary>
	/// The kind of a stock card. The numbers are the codes stored in StokKarti's Tip column.
	/// </summary>
	public enum StokTipi
	{
		Hammadde = 10,
		AraUrun = 20,
		Urun = 30,
		Stok = 40,
		Paket = 50,
		Ambalaj = 60,
		Demirbas = 70,
		Genel = 90
	}
}
