// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. Runs T-SQL, rewritten to SQLite's dialect
// (TSql.cs), on the connection's SQLite file; the server's own statements go to the connection.
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
	public sealed class SqlCommand : DbCommand
	{
		private static readonly Regex s_rgxServer = new Regex(@"^\s*(create\s+database|use|backup\s+database|restore\s+database)\s+(\[(?:[^\]]|\]\])*\]|@?\w+)\s*(?:(?:to|from)\s+disk\s*=\s*@(\w+))?\s*;?\s*$", RegexOptions.IgnoreCase);

		private readonly SqlParameterCollection m_colParameters = new SqlParameterCollection();

		public SqlCommand() { }
		public SqlCommand(string cmdText) { CommandText = cmdText; }
		public SqlCommand(string cmdText, SqlConnection connection) { CommandText = cmdText; Connection = connection; }
		public SqlCommand(string cmdText, SqlConnection connection, SqlTransaction transaction) { CommandText = cmdText; Connection = connection; Transaction = transaction; }

		public override string CommandText { get; set; } = "";
		public override int CommandTimeout { get; set; } = 30;
		public override CommandType CommandType { get; set; } = CommandType.Text;
		public override bool DesignTimeVisible { get; set; }
		public override UpdateRowSource UpdatedRowSource { get; set; }
		public new SqlConnection Connection { get; set; }
		public new SqlTransaction Transaction { get; set; }
		public new SqlParameterCollection Parameters => m_colParameters;
		protected override DbConnection DbConnection { get => Connection; set => Connection = (SqlConnection)value; }
		protected override DbTransaction DbTransaction { get => Transaction; set => Transaction = (SqlTransaction)value; }
		protected override DbParameterCollection DbParameterCollection => m_colParameters;
		/// <summary>
		/// Does nothing in this stub, whereas SqlClient's Cancel tries to stop a command that is
		/// running.
		/// </summary>
		public override void Cancel() { }
		/// <summary>
		/// Does nothing here, whereas SqlClient's Prepare creates a prepared version of the command
		/// on the server.
		/// </summary>
		public override void Prepare() { }
		protected override DbParameter CreateDbParameter() => new SqlParameter();
		public new SqlParameter CreateParameter() => new SqlParameter();

		/// <summary>The SQLite command for this text, or null when the connection ran it as the server's own statement.</summary>
		private SqliteCommand Build()
		{
			// The message names ExecuteNonQuery for every caller, where SqlClient names the method
			// actually called, such as ExecuteReader.
			if (Connection == null || Connection.State != ConnectionState.Open) throw new InvalidOperationException("ExecuteNonQuery requires an open and available Connection.");
			Match m = s_rgxServer.Match(CommandText);
			if (m.Success)
			{
				string verb = m.Groups[1].Value.ToLowerInvariant();
				string name = m.Groups[2].Value;
				name = name.StartsWith("[") ? name.Substring(1, name.Length - 2).Replace("]]", "]") : name;
				if (verb.StartsWith("create")) Connection.CreateDatabase(name);
				else if (verb == "use") Connection.ChangeDatabase(name);
				else if (verb.StartsWith("backup")) Connection.Backup(Value(name), Value("@" + m.Groups[3].Value));
				else Connection.Restore(Value(name), Value("@" + m.Groups[3].Value));
				return null;
			}
			bool master = Regex.IsMatch(CommandText, @"\bmaster\s*\.", RegexOptions.IgnoreCase);
			if (master && !Connection.OnMaster) Connection.AttachMaster();
			SqliteCommand cmd = Connection.Inner.CreateCommand();
			cmd.CommandText = TSql.Translate(CommandText, Connection.OnMaster);
			cmd.Transaction = Connection.InnerTransaction;
			foreach (SqlParameter p in m_colParameters)
			{
				string n = p.ParameterName.StartsWith("@") ? p.ParameterName : "@" + p.ParameterName;
				cmd.Parameters.AddWithValue(n, ToSqlite(p.Value));
			}
			return cmd;
		}

		private object Value(string name)
		{
			int i = m_colParameters.IndexOf(name);
			object v = i < 0 ? null : m_colParameters[i].Value;
			return v == DBNull.Value ? null : v;
		}

		/// <summary>datetime values are stored as text, "yyyy-MM-dd HH:mm:ss" with a fraction only where there is one.</summary>
		internal static object ToSqlite(object value)
		{
			if (value == null) return DBNull.Value;
			if (value is DateTime)
			{
				DateTime d = (DateTime)value;
				return d.ToString(d.Ticks % TimeSpan.TicksPerSecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fffffff", CultureInfo.InvariantCulture);
			}
			return value;
		}

		public override int ExecuteNonQuery()
		{
			try
			{
				using (SqliteCommand cmd = Build())
					return cmd == null ? -1 : cmd.ExecuteNonQuery();
			}
			catch (SqliteException ex) { throw new SqlException(ex.Message, ex); }
		}

		public override object ExecuteScalar()
		{
			using (SqlDataReader dr = ExecuteReader())
				return dr.Read() ? dr.GetValue(0) : null;
		}

		public new SqlDataReader ExecuteReader() => ExecuteReader(CommandBehavior.Default);
		public new SqlDataReader ExecuteReader(CommandBehavior behavior) => (SqlDataReader)ExecuteDbDataReader(behavior);

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			SqliteCommand cmd = null;
			try
			{
				cmd = Build();
				if (cmd == null) return new SqlDataReader(null, null);
				return new SqlDataReader(cmd, cmd.ExecuteReader(behavior));
			}
			catch (SqliteException ex)
			{
				cmd?.Dispose();
				throw new SqlException(ex.Message, ex);
			}
		}
	}
}
