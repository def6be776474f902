// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. The base class does the filling and updating.
using System.Data.Common;

namespace System.Data.SqlClient
{
	public sealed class SqlDataAdapter : DbDataAdapter
	{
		public SqlDataAdapter() { }
		public SqlDataAdapter(SqlCommand selectCommand) { SelectCommand = selectCommand; }
		public SqlDataAdapter(string selectCommandText, SqlConnection selectConnection) { SelectCommand = new SqlCommand(selectCommandText, selectConnection); }

		public new SqlCommand SelectCommand { get => (SqlCommand)base.SelectCommand; set => base.SelectCommand = value; }
		public new SqlCommand InsertCommand { get => (SqlCommand)base.InsertCommand; set => base.InsertCommand = value; }
		public new SqlCommand UpdateCommand { get => (SqlCommand)base.UpdateCommand; set => base.UpdateCommand = value; }
		public new SqlCommand DeleteCommand { get => (SqlCommand)base.DeleteCommand; set => base.DeleteCommand = value; }

		public event EventHandler<RowUpdatingEventArgs> RowUpdating;
		/// <summary>
		/// Only RowUpdating is raised here; SqlClient's adapter also offers RowUpdated after each
		/// row is sent.
		/// </summary>
		protected override void OnRowUpdating(RowUpdatingEventArgs value) { RowUpdating?.Invoke(this, value); }
	}
}
