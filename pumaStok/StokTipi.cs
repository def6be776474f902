namespace pumaStok
{
	/// <summary>
	/// Explicit codes in steps of ten, and no member has value 80.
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
