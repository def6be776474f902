using System;
using System.Data.SqlClient;
using System.IO;
using pumaMerkez;

// A fresh server folder for each test, and the databases that Database makes in it.
public static class TestDb
{
	public static string NewServer()
	{
		string strFolder = Path.Combine(Path.GetTempPath(), "pumatest", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(strFolder);
		return "Data Source=" + strFolder + ";";
	}

	public static SqlConnection Open(string ConStr, string DBName)
	{
		SqlConnection scn = new SqlConnection(ConStr + "Initial Catalog=" + DBName + ";");
		scn.Open();
		return scn;
	}

	/// <summary>An open connection to a new company database made by Database.CreateDB.</summary>
	public static SqlConnection Company()
	{
		string strConStr = NewServer();
		if (!Database.CreateDB(strConStr, "Firma").Success) throw new InvalidOperationException("CreateDB failed");
		return Open(strConStr, "Firma");
	}

	/// <summary>An open connection to a new server database made by Database.CreateDBServer.</summary>
	public static SqlConnection Server()
	{
		string strConStr = NewServer();
		if (!Database.CreateDBServer(strConStr, "Merkez").Success) throw new InvalidOperationException("CreateDBServer failed");
		return Open(strConStr, "Merkez");
	}

	/// <summary>A row put in as a test's input, its values as parameters in column order.</summary>
	public static void Insert(SqlConnection scn, string Table, params object[] Values)
	{
		using (SqlCommand cmd = new SqlCommand("", scn))
		{
			string strNames = "";
			for (int i = 0; i < Values.Length; i++)
			{
				strNames += (i > 0 ? "," : "") + "@p" + i;
				cmd.Parameters.AddWithValue("@p" + i, Values[i]);
			}
			cmd.CommandText = "insert into " + Table + " values (" + strNames + ")";
			cmd.ExecuteNonQuery();
		}
	}

	public static object Scalar(SqlConnection scn, string Sql)
	{
		using (SqlCommand cmd = new SqlCommand(Sql, scn))
			return cmd.ExecuteScalar();
	}
}
