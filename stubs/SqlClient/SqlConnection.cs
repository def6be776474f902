// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite.
// "Data Source" names a folder on this machine, the server; each database is the SQLite file <folder>/<name>.db and
// the server's master database, <folder>/master.db, lists them in sysdatabases.
using System.Data.Common;
using System.Globalization;
using System.IO;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
	public sealed class SqlConnection : DbConnection
	{
		private string m_strConnectionString = "";
		private string m_strFolder = "";
		private string m_strDatabase = "";
		private SqliteConnection m_objInner;
		private SqlTransaction m_objTransaction;

		public SqlConnection() { }
		public SqlConnection(string connectionString) { ConnectionString = connectionString; }

		public override string ConnectionString
		{
			get => m_strConnectionString;
			set
			{
				m_strConnectionString = value ?? "";
				// Any keyword is accepted and the string can be changed while open; SqlClient
				// throws ArgumentException for an unknown keyword and InvalidOperationException
				// when the connection is open.
				DbConnectionStringBuilder b = new DbConnectionStringBuilder { ConnectionString = m_strConnectionString };
				m_strFolder = Key(b, "Data Source", "Server");
				m_strDatabase = Key(b, "Initial Catalog", "Database");
			}
		}

		private static string Key(DbConnectionStringBuilder b, string name, string alias)
		{
			object value;
			if (b.TryGetValue(name, out value) || b.TryGetValue(alias, out value)) return Convert.ToString(value);
			return "";
		}

		public override string Database => m_strDatabase == "" ? "master" : m_strDatabase;
		public override string DataSource => m_strFolder;
		/// <summary>
		/// Gives a string even while closed; SqlClient's ServerVersion throws
		/// InvalidOperationException on a closed connection.
		/// </summary>
		public override string ServerVersion => "SQLite " + (m_objInner?.ServerVersion ?? "");
		public override ConnectionState State => m_objInner == null ? ConnectionState.Closed : ConnectionState.Open;
		internal bool OnMaster => Database.Equals("master", StringComparison.OrdinalIgnoreCase);
		internal SqliteConnection Inner => m_objInner;
		internal SqliteTransaction InnerTransaction => m_objTransaction?.Inner;

		public override void Open()
		{
			if (m_objInner != null) throw new InvalidOperationException("The connection was not closed.");
			// A connection string that was never set gives SqlException here; SqlClient throws
			// InvalidOperationException for it.
			if (m_strFolder == "" || !Directory.Exists(m_strFolder))
				throw new SqlException("A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server '" + m_strFolder + "' was not found or was not accessible.");
			using (SqliteConnection master = OpenFile("master", SqliteOpenMode.ReadWriteCreate))
			using (SqliteCommand cmd = master.CreateCommand())
			{
				cmd.CommandText = "create table if not exists sysdatabases (name nvarchar(128) not null primary key);";
				cmd.ExecuteNonQuery();
			}
			if (!OnMaster && !IsDatabase(m_strDatabase))
				throw new SqlException("Cannot open database \"" + m_strDatabase + "\" requested by the login. The login failed.");
			m_objInner = OpenFile(Database, SqliteOpenMode.ReadWrite);
		}

		private string FilePath(string name) => Path.Combine(m_strFolder, name + ".db");

		private SqliteConnection OpenFile(string name, SqliteOpenMode mode) => OpenPath(FilePath(name), mode);

		private static SqliteConnection OpenPath(string path, SqliteOpenMode mode)
		{
			SqliteConnection c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Mode = mode, Pooling = false }.ToString());
			try { c.Open(); }
			catch (SqliteException ex) { c.Dispose(); throw new SqlException(ex.Message, ex); }
			// datetime columns compare as moments, as SQL Server compares them: '2024-01-31' equals '2024-01-31 00:00:00'.
			c.CreateCollation("SQLDATETIME", CompareDates);
			return c;
		}

		private static int CompareDates(string x, string y)
		{
			DateTime a, b;
			if (DateTime.TryParse(x, CultureInfo.InvariantCulture, DateTimeStyles.None, out a) && DateTime.TryParse(y, CultureInfo.InvariantCulture, DateTimeStyles.None, out b))
				return a.CompareTo(b);
			return string.CompareOrdinal(x, y);
		}

		private bool IsDatabase(string name)
		{
			using (SqliteConnection master = OpenFile("master", SqliteOpenMode.ReadWrite))
			using (SqliteCommand cmd = master.CreateCommand())
			{
				cmd.CommandText = "select count(*) from sysdatabases where name = @name;";
				cmd.Parameters.AddWithValue("@name", name);
				return Convert.ToInt64(cmd.ExecuteScalar()) > 0 && File.Exists(FilePath(name));
			}
		}

		private void Register(string name)
		{
			using (SqliteConnection master = OpenFile("master", SqliteOpenMode.ReadWrite))
			using (SqliteCommand cmd = master.CreateCommand())
			{
				cmd.CommandText = "insert or ignore into sysdatabases (name) values (@name);";
				cmd.Parameters.AddWithValue("@name", name);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>The server's own statements: create database, use, backup and restore.</summary>
		internal void CreateDatabase(string name)
		{
			if (IsDatabase(name))
				throw new SqlException("Database '" + name + "' already exists. Choose a different database name.");
			OpenFile(name, SqliteOpenMode.ReadWriteCreate).Dispose();
			Register(name);
		}

		public override void ChangeDatabase(string databaseName)
		{
			// Works on a closed connection and leaves it open, and a null name throws
			// NullReferenceException; SqlClient requires an open connection and throws
			// ArgumentException for a null or empty name.
			if (!databaseName.Equals("master", StringComparison.OrdinalIgnoreCase) && !IsDatabase(databaseName))
				throw new SqlException("Database '" + databaseName + "' does not exist. Make sure that the name is entered correctly.");
			SqliteConnection next = OpenFile(databaseName, SqliteOpenMode.ReadWrite);
			m_objInner?.Dispose();
			m_objInner = next;
			m_strDatabase = databaseName;
		}

		internal void Backup(object name, object file)
		{
			if (!(name is string) || !(file is string)) throw new SqlException("Incorrect syntax: the database name and the backup file must be given.");
			if (!IsDatabase((string)name)) throw new SqlException("Database '" + name + "' does not exist. Make sure that the name is entered correctly.");
			using (SqliteConnection source = OpenFile((string)name, SqliteOpenMode.ReadWrite))
			using (SqliteConnection target = OpenPath((string)file, SqliteOpenMode.ReadWriteCreate))
				source.BackupDatabase(target);
		}

		internal void Restore(object name, object file)
		{
			if (!(name is string) || !(file is string)) throw new SqlException("Incorrect syntax: the database name and the backup file must be given.");
			if (!File.Exists((string)file)) throw new SqlException("Cannot open backup device '" + file + "'. Operating system error 2(The system cannot find the file specified.).");
			using (SqliteConnection source = OpenPath((string)file, SqliteOpenMode.ReadOnly))
			using (SqliteConnection target = OpenFile((string)name, SqliteOpenMode.ReadWriteCreate))
				source.BackupDatabase(target);
			Register((string)name);
		}

		/// <summary>Lets a statement on another database read master.dbo.sysdatabases.</summary>
		internal void AttachMaster()
		{
			using (SqliteCommand cmd = m_objInner.CreateCommand())
			{
				cmd.CommandText = "select count(*) from pragma_database_list where name = 'master';";
				if (Convert.ToInt64(cmd.ExecuteScalar()) > 0) return;
				cmd.CommandText = "attach database @file as master;";
				cmd.Parameters.AddWithValue("@file", FilePath("master"));
				cmd.ExecuteNonQuery();
			}
		}

		public new SqlTransaction BeginTransaction() => (SqlTransaction)BeginDbTransaction(IsolationLevel.Unspecified);
		public new SqlTransaction BeginTransaction(IsolationLevel isolationLevel) => (SqlTransaction)BeginDbTransaction(isolationLevel);

		protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
		{
			if (m_objInner == null) throw new InvalidOperationException("BeginTransaction requires an open connection.");
			if (m_objTransaction != null) throw new InvalidOperationException("SqlConnection does not support parallel transactions.");
			// The isolation level is ignored here; SqlClient starts the transaction at the level
			// asked for.
			try { m_objTransaction = new SqlTransaction(this, m_objInner.BeginTransaction(true)); }
			catch (SqliteException ex) { throw new SqlException(ex.Message, ex); }
			return m_objTransaction;
		}

		internal void EndTransaction(SqlTransaction transaction)
		{
			if (m_objTransaction == transaction) m_objTransaction = null;
		}

		public new SqlCommand CreateCommand() => new SqlCommand { Connection = this };
		protected override DbCommand CreateDbCommand() => CreateCommand();

		public override void Close()
		{
			m_objTransaction?.Dispose();
			m_objInner?.Dispose();
			m_objInner = null;
			ConnectionString = m_strConnectionString;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
			base.Dispose(disposing);
		}
	}
}
