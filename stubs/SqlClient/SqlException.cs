// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. SQLite's errors reach the caller as SqlException.
using System.Data.Common;

namespace System.Data.SqlClient
{
	public sealed class SqlException : DbException
	{
		public SqlException(string message, Exception inner = null) : base(message, inner) { }
	}
}
