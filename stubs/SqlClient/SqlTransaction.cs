// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. A transaction of the connection's SQLite file.
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
	public sealed class SqlTransaction : DbTransaction
	{
		private readonly SqlConnection m_objConnection;
		internal SqliteTransaction Inner { get; private set; }

		internal SqlTransaction(SqlConnection connection, SqliteTransaction inner)
		{
			m_objConnection = connection;
			Inner = inner;
		}

		/// <summary>
		/// Stays set after Commit or Rollback; SqlClient's SqlTransaction gives null once the
		/// transaction is done.
		/// </summary>
		public new SqlConnection Connection => m_objConnection;
		protected override DbConnection DbConnection => m_objConnection;
		public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
		public override void Commit() { Run(Inner.Commit); }
		public override void Rollback() { Run(Inner.Rollback); }

		private void Run(Action action)
		{
			try { action(); }
			catch (SqliteException ex) { throw new SqlException(ex.Message, ex); }
			finally { m_objConnection.EndTransaction(this); }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && Inner != null)
			{
				Inner.Dispose();
				m_objConnection.EndTransaction(this);
				Inner = null;
			}
			base.Dispose(disposing);
		}
	}
}
