// Stand-in for SQL Server (see README): System.Data.SqlClient on SQLite. A parameter and its collection.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace System.Data.SqlClient
{
	public sealed class SqlParameter : DbParameter
	{
		public SqlParameter() { }
		public SqlParameter(string parameterName, object value) { ParameterName = parameterName; Value = value; }

		/// <summary>
		/// DbType stays String whatever Value holds; SqlClient infers it from Value, an int giving
		/// Int32, until DbType is set.
		/// </summary>
		public override DbType DbType { get; set; } = DbType.String;
		public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
		public override bool IsNullable { get; set; }
		public override string ParameterName { get; set; } = "";
		public override int Size { get; set; }
		public override string SourceColumn { get; set; } = "";
		public override bool SourceColumnNullMapping { get; set; }
		public override object Value { get; set; }
		public override void ResetDbType() { DbType = DbType.String; }
	}

	public sealed class SqlParameterCollection : DbParameterCollection
	{
		private readonly List<SqlParameter> m_lstItems = new List<SqlParameter>();

		public SqlParameter AddWithValue(string parameterName, object value)
		{
			SqlParameter p = new SqlParameter(parameterName, value);
			m_lstItems.Add(p);
			return p;
		}
		public SqlParameter Add(SqlParameter value) { m_lstItems.Add(value); return value; }
		public override int Add(object value) { m_lstItems.Add((SqlParameter)value); return m_lstItems.Count - 1; }
		public override void AddRange(Array values) { foreach (object o in values) Add(o); }
		public override int Count => m_lstItems.Count;
		public override object SyncRoot => ((ICollection)m_lstItems).SyncRoot;
		public override void Clear() { m_lstItems.Clear(); }
		public override bool Contains(object value) => m_lstItems.Contains(value as SqlParameter);
		public override bool Contains(string value) => IndexOf(value) >= 0;
		public override void CopyTo(Array array, int index) { ((ICollection)m_lstItems).CopyTo(array, index); }
		public override IEnumerator GetEnumerator() => m_lstItems.GetEnumerator();
		public override int IndexOf(object value) => m_lstItems.IndexOf(value as SqlParameter);
		public override int IndexOf(string parameterName) => m_lstItems.FindIndex(p => p.ParameterName == parameterName);
		public override void Insert(int index, object value) { m_lstItems.Insert(index, (SqlParameter)value); }
		public override void Remove(object value) { m_lstItems.Remove(value as SqlParameter); }
		public override void RemoveAt(int index) { m_lstItems.RemoveAt(index); }
		/// <summary>
		/// This and the lookups by name below give ArgumentOutOfRangeException for a name not in
		/// the list; SqlClient throws IndexOutOfRangeException.
		/// </summary>
		public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
		protected override DbParameter GetParameter(int index) => m_lstItems[index];
		protected override DbParameter GetParameter(string parameterName) => m_lstItems[IndexOf(parameterName)];
		protected override void SetParameter(int index, DbParameter value) { m_lstItems[index] = (SqlParameter)value; }
		protected override void SetParameter(string parameterName, DbParameter value) { m_lstItems[IndexOf(parameterName)] = (SqlParameter)value; }
	}
}
