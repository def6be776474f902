/*
 * Runs three setup steps in order and stops with exit code 1 at the first failure; after that it
 * opens pumaServer and prints each user, noting which have a password. Step reads the sign of an
 * IsDBExists result as unreachable, present or to be created, and Report prints a result and hands
 * back its success.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using priraTia;
using pumaMerkez;

// The start: given a data folder, creates there, where missing, the server database with its admin user and a
// company database with its views, then says what it did.
class Program
{
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.WriteLine("usage: example <data folder>");
			// Exit code 2 marks a missing argument, and 1 marks a failed step.
			return 2;
		}
		Directory.CreateDirectory(args[0]);
		string strConStr = "Data Source=" + Path.GetFullPath(args[0]) + ";";

		if (!Step("server database pumaServer", Database.IsDBExists(strConStr, "pumaServer"), () => Database.CreateDBServer(strConStr, "pumaServer"))) return 1;
		// Runs on every start, even when the server database already existed.
		if (!Report("admin user", Database.CreateAdmin(strConStr, "pumaServer"))) return 1;
		if (!Step("company database pumaFirma", Database.IsDBExists(strConStr, "pumaFirma"), () =>
		{
			ResultInfo ri = Database.CreateDB(strConStr, "pumaFirma");
			// Views are made only after CreateDB succeeds; otherwise its failure is what gets
			// reported.
			return ri.Success ? Database.CreateViews(strConStr, "pumaFirma") : ri;
		})) return 1;

		using (SqlConnection scn = new SqlConnection(strConStr + "Initial Catalog=pumaServer;"))
		{
			scn.Open();
			MerkezKullaniciList lstKullanici = new MerkezKullaniciList();
			lstKullanici.Load(scn, null, "", "TMK07692");
			foreach (MerkezKullanici k in lstKullanici)
				Console.WriteLine("user: " + k.KullaniciAdi + (k.Sifre != "" ? " (password set)" : ""));
		}
		return 0;
	}

	static bool Step(string strName, int intExists, Func<ResultInfo> Create)
	{
		if (intExists < 0) return Report(strName, new ResultInfo(false, "the server can't be reached"));
		if (intExists > 0)
		{
			Console.WriteLine(strName + ": exists");
			return true;
		}
		return Report(strName, Create());
	}

	static bool Report(string strName, ResultInfo ri)
	{
		Console.WriteLine(strName + ": " + (ri.Success ? "ready" : "failed " + ri.Message));
		return ri.Success;
	}
}
