// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. The base class builds the INSERT, UPDATE and
// DELETE from the select's schema table; identity columns are left out of what it writes.
using System.Data.Common;

namespace System.Data.SqlClient
{
	public sealed class SqlCommandBuilder : DbCommandBuilder
	{
		public SqlCommandBuilder() { QuotePrefix = "["; QuoteSuffix = "]"; }
		public SqlCommandBuilder(SqlDataAdapter adapter) : this() { DataAdapter = adapter; }

		public new SqlDataAdapter DataAdapter { get => (SqlDataAdapter)base.DataAdapter; set => base.DataAdapter = value; }
		public new SqlCommand GetInsertCommand() => (SqlCommand)base.GetInsertCommand();
		public new SqlCommand GetUpdateCommand() => (SqlCommand)base.GetUpdateCommand();
		public new SqlCommand GetDeleteCommand() => (SqlCommand)base.GetDeleteCommand();

		protected override void ApplyParameterInfo(DbParameter parameter, DataRow row, StatementType statementType, bool whereClause) { }
		protected override string GetParameterName(int parameterOrdinal) => "@p" + parameterOrdinal;
		protected override string GetParameterName(string parameterName) => "@" + parameterName;
		protected override string GetParameterPlaceholder(int parameterOrdinal) => "@p" + parameterOrdinal;

		protected override void SetRowUpdatingHandler(DbDataAdapter adapter)
		{
			if (adapter == base.DataAdapter) ((SqlDataAdapter)adapter).RowUpdating -= Updating;
			else ((SqlDataAdapter)adapter).RowUpdating += Updating;
		}

		private void Updating(object sender, RowUpdatingEventArgs e) { RowUpdatingHandler(e); }
	}
}
