// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. Values come back typed as SQL Server
// returns them, by each column's declared type; expressions without one come back as SQLite gives them, but min(X) and
// max(X) of a column come back in X's type.
using System.Collections;
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace System.Data.SqlClient
{
	public sealed class SqlDataReader : DbDataReader
	{
		private readonly SqliteCommand m_objCommand;
		private SqliteDataReader m_objInner;
		// The declared type of each min(X)/max(X) column, looked up once a reader.
		private readonly Collections.Generic.Dictionary<int, string> m_dicAggregate = new Collections.Generic.Dictionary<int, string>();

		internal SqlDataReader(SqliteCommand command, SqliteDataReader inner)
		{
			m_objCommand = command;
			m_objInner = inner;
		}

		internal static Type MapType(string declared)
		{
			switch ((declared ?? "").ToLowerInvariant())
			{
				// smallint and tinyint come back as int and real as double here, where SqlClient
				// gives short, byte and float.
				case "int": case "smallint": case "tinyint": return typeof(int);
				case "bigint": case "integer": return typeof(long);
				case "float": case "real": return typeof(double);
				case "bit": return typeof(bool);
				case "datetime": case "date": return typeof(DateTime);
				case "nvarchar": case "varchar": case "nchar": case "char": case "text": case "ntext": return typeof(string);
				case "image": case "varbinary": case "blob": return typeof(byte[]);
				default: return null;
			}
		}

		private T Run<T>(Func<T> action)
		{
			try { return action(); }
			catch (SqliteException ex) { throw new SqlException(ex.Message, ex); }
		}

		/// <summary>The column's declared type; for min(X) or max(X), that of X in the table after the first from.</summary>
		private string Declared(int ordinal)
		{
			Match m = Regex.Match(m_objInner.GetName(ordinal), @"^(?:min|max)\((\w+)\)$", RegexOptions.IgnoreCase);
			Match f = m.Success ? Regex.Match(m_objCommand.CommandText, @"\bfrom\s+(\w+)", RegexOptions.IgnoreCase) : m;
			if (!f.Success) return m_objInner.GetDataTypeName(ordinal);
			string declared;
			if (m_dicAggregate.TryGetValue(ordinal, out declared)) return declared;
			using (SqliteCommand cmd = m_objCommand.Connection.CreateCommand())
			{
				cmd.Transaction = m_objCommand.Transaction;
				cmd.CommandText = "select " + m.Groups[1].Value + " from " + f.Groups[1].Value + " limit 0;";
				using (SqliteDataReader dr = cmd.ExecuteReader()) declared = dr.GetDataTypeName(0);
			}
			m_dicAggregate[ordinal] = declared;
			return declared;
		}

		public override Type GetFieldType(int ordinal) => MapType(Declared(ordinal)) ?? m_objInner.GetFieldType(ordinal);

		public override object GetValue(int ordinal)
		{
			if (m_objInner.IsDBNull(ordinal)) return DBNull.Value;
			Type t = MapType(Declared(ordinal));
			if (t == typeof(int)) return (int)m_objInner.GetInt64(ordinal);
			if (t == typeof(long)) return m_objInner.GetInt64(ordinal);
			if (t == typeof(double)) return m_objInner.GetDouble(ordinal);
			if (t == typeof(string)) return m_objInner.GetString(ordinal);
			object v = m_objInner.GetValue(ordinal);
			if (t == typeof(bool)) return v is string ? bool.Parse((string)v) : Convert.ToInt64(v) != 0;
			if (t == typeof(DateTime)) return v is string ? DateTime.Parse((string)v, CultureInfo.InvariantCulture) : Convert.ToDateTime(v);
			if (t == typeof(byte[]) && v is string) return Text.Encoding.UTF8.GetBytes((string)v);
			return v;
		}

		public override int GetValues(object[] values)
		{
			int n = Math.Min(values.Length, FieldCount);
			for (int i = 0; i < n; i++) values[i] = GetValue(i);
			return n;
		}

		public override DataTable GetSchemaTable()
		{
			DataTable dt = m_objInner.GetSchemaTable();
			foreach (DataColumn col in dt.Columns) col.ReadOnly = false;
			foreach (DataRow row in dt.Rows)
			{
				row["DataType"] = MapType(row["DataTypeName"] as string) ?? row["DataType"];
				// One database a connection: the table's name alone, as SqlCommandBuilder writes it.
				row["BaseCatalogName"] = DBNull.Value;
				row["BaseSchemaName"] = DBNull.Value;
				row["BaseServerName"] = DBNull.Value;
			}
			return dt;
		}

		/// <summary>
		/// A closed reader gives false here; SqlClient throws InvalidOperationException for Read or
		/// NextResult after Close.
		/// </summary>
		public override bool Read() => m_objInner != null && Run(() => m_objInner.Read());
		public override bool NextResult() => m_objInner != null && Run(() => m_objInner.NextResult());
		public override object this[int ordinal] => GetValue(ordinal);
		public override object this[string name] => GetValue(GetOrdinal(name));
		public override int FieldCount => m_objInner?.FieldCount ?? 0;
		public override bool HasRows => m_objInner != null && m_objInner.HasRows;
		public override bool IsClosed => m_objInner == null;
		public override int RecordsAffected => m_objInner?.RecordsAffected ?? -1;
		public override int Depth => 0;
		public override string GetName(int ordinal) => m_objInner.GetName(ordinal);
		public override int GetOrdinal(string name) => m_objInner.GetOrdinal(name);
		public override string GetDataTypeName(int ordinal) => m_objInner.GetDataTypeName(ordinal);
		public override bool IsDBNull(int ordinal) => m_objInner.IsDBNull(ordinal);
		public override bool GetBoolean(int ordinal) => (bool)GetValue(ordinal);
		/// <summary>
		/// This and the getters below that call Convert accept any convertible value, so GetInt32
		/// on a bigint or GetString on a number succeed here; SqlClient throws InvalidCastException
		/// unless the column has that type.
		/// </summary>
		public override byte GetByte(int ordinal) => Convert.ToByte(GetValue(ordinal));
		public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => m_objInner.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
		public override char GetChar(int ordinal) => m_objInner.GetChar(ordinal);
		public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => m_objInner.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
		public override DateTime GetDateTime(int ordinal) => (DateTime)GetValue(ordinal);
		public override decimal GetDecimal(int ordinal) => Convert.ToDecimal(GetValue(ordinal));
		public override double GetDouble(int ordinal) => Convert.ToDouble(GetValue(ordinal));
		public override float GetFloat(int ordinal) => Convert.ToSingle(GetValue(ordinal));
		public override Guid GetGuid(int ordinal) => m_objInner.GetGuid(ordinal);
		public override short GetInt16(int ordinal) => Convert.ToInt16(GetValue(ordinal));
		public override int GetInt32(int ordinal) => Convert.ToInt32(GetValue(ordinal));
		public override long GetInt64(int ordinal) => Convert.ToInt64(GetValue(ordinal));
		public override string GetString(int ordinal) => Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
		public override IEnumerator GetEnumerator() => new DbEnumerator(this);

		public override void Close()
		{
			m_objInner?.Dispose();
			m_objCommand?.Dispose();
			m_objInner = null;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) Close();
			base.Dispose(disposing);
		}
	}
}
