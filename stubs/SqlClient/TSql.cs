// Stand-in for SQL Server (see README): rewrites the T-SQL that the project's SQL uses to SQLite's dialect.
using System.Collections.Generic;
using System.Text;

namespace System.Data.SqlClient
{
	internal static class TSql
	{
		private sealed class Token
		{
			public string Lead;
			public string Text;
			public bool Word;
			public bool Is(string word) => Word && Text.Equals(word, StringComparison.OrdinalIgnoreCase);
			public bool IsString => Text.StartsWith("'");
		}

		private static readonly HashSet<string> s_setClauseEnd = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "where", "group", "order", "having", "union", "limit" };
		private static readonly HashSet<string> s_setNotAlias = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "left", "right", "full", "inner", "cross", "join", "outer", "on", "where", "group", "order", "having", "union", "limit" };

		public static string Translate(string sql, bool onMaster)
		{
			List<Token> t = Tokenize(sql);
			Prefixes(t, onMaster);
			// Only a + next to a quoted literal becomes ||; a + between two string columns stays
			// +, which SQLite evaluates as numeric addition where SQL Server concatenates.
			for (int i = 0; i < t.Count; i++)
			{
				if (t[i].Text.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase)) t[i].Text = "last_insert_rowid()";
				else if (t[i].Text == "+" && ((i > 0 && t[i - 1].IsString) || (i + 1 < t.Count && t[i + 1].IsString))) t[i].Text = "||";
			}
			IfExists(t);
			// like 'A[_]%': SQL Server's [_] and [%] are a plain _ and %, which SQLite writes with an escape.
			for (int i = 1; i < t.Count; i++)
				if (t[i - 1].Is("like") && t[i].IsString && (t[i].Text.Contains("[_]") || t[i].Text.Contains("[%]")))
					t[i].Text = t[i].Text.Replace("[_]", "\\_").Replace("[%]", "\\%") + " escape '\\'";
			Top(t);
			if (t.Count > 2 && t[0].Is("create") && t[1].Is("table")) CreateTable(t);
			if (t.Count > 4 && t[0].Is("create") && t[1].Is("view") && t[3].Is("as") && t[4].Text == "(")
			{
				int close = Match(t, 4);
				t.RemoveAt(close);
				t[5].Lead = t[4].Lead + t[5].Lead;
				t.RemoveAt(4);
			}
			for (int i = 0; i < t.Count; i++)
				if (t[i].Is("from")) NestJoins(t, i + 1);
			StringBuilder sb = new StringBuilder();
			foreach (Token k in t) sb.Append(k.Lead).Append(k.Text);
			return sb.ToString();
		}

		private static List<Token> Tokenize(string sql)
		{
			List<Token> list = new List<Token>();
			int i = 0;
			while (i < sql.Length)
			{
				int start = i;
				while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
				if (i >= sql.Length) break;
				string lead = sql.Substring(start, i - start);
				int begin = i;
				char c = sql[i];
				bool word = false;
				if (c == '\'' || c == '[' || c == '"')
				{
					char end = c == '[' ? ']' : c;
					i++;
					while (i < sql.Length)
					{
						if (sql[i] == end)
						{
							if (i + 1 < sql.Length && sql[i + 1] == end) { i += 2; continue; }
							i++;
							break;
						}
						i++;
					}
				}
				else if (char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#')
				{
					while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
					word = !char.IsDigit(c);
				}
				else if (i + 1 < sql.Length && "<>!|".IndexOf(c) >= 0 && "=>|".IndexOf(sql[i + 1]) >= 0) i += 2;
				else i++;
				list.Add(new Token { Lead = lead, Text = sql.Substring(begin, i - begin), Word = word });
			}
			if (i > 0 && list.Count > 0 && char.IsWhiteSpace(sql[sql.Length - 1])) list.Add(new Token { Lead = "", Text = "" });
			return list;
		}

		private static int Match(List<Token> t, int open)
		{
			int depth = 0;
			for (int i = open; i < t.Count; i++)
			{
				if (t[i].Text == "(") depth++;
				else if (t[i].Text == ")" && --depth == 0) return i;
			}
			return t.Count - 1;
		}

		/// <summary>dbo.X becomes X; master.dbo.sysdatabases is the master file's table.</summary>
		private static void Prefixes(List<Token> t, bool onMaster)
		{
			for (int i = 0; i + 1 < t.Count; i++)
			{
				if (!t[i].Is("dbo") || t[i + 1].Text != ".") continue;
				if (i >= 2 && t[i - 1].Text == "." && t[i - 2].Is("master"))
				{
					if (onMaster)
					{
						t[i + 2].Lead = t[i - 2].Lead;
						t.RemoveRange(i - 2, 4);
						i -= 2;
					}
					else t.RemoveRange(i, 2);
					continue;
				}
				t[i + 2].Lead = t[i].Lead;
				t.RemoveRange(i, 2);
				i--;
			}
		}

		/// <summary>if exists (q) select A else select B  becomes  select case when exists (q) then A else B end</summary>
		private static void IfExists(List<Token> t)
		{
			for (int i = 0; i + 2 < t.Count; i++)
			{
				if (!t[i].Is("if") || !t[i + 1].Is("exists") || t[i + 2].Text != "(") continue;
				int close = Match(t, i + 2);
				// Only a select of one token before else and one after it is rewritten; any other
				// if exists passes through unchanged, and SQLite has no if statement.
				if (close + 4 >= t.Count || !t[close + 1].Is("select") || !t[close + 3].Is("else") || !t[close + 4].Is("select")) continue;
				t[close + 4].Text = "";
				t[close + 1].Text = "then";
				t.Insert(close + 6, new Token { Lead = " ", Text = "end" });
				t[i].Text = "select";
				t[i + 1].Text = "case when exists";
			}
		}

		/// <summary>select top N … becomes select … limit N, at the end of that select.</summary>
		private static void Top(List<Token> t)
		{
			for (int i = 0; i + 2 < t.Count; i++)
			{
				if (!t[i].Is("select")) continue;
				int k = i + 1;
				if (t[k].Is("distinct")) k++;
				if (k + 1 >= t.Count || !t[k].Is("top")) continue;
				string n = t[k + 1].Text;
				t.RemoveRange(k, 2);
				int depth = 0, end = k;
				for (; end < t.Count; end++)
				{
					if (t[end].Text == "(") depth++;
					else if (t[end].Text == ")" && --depth < 0) break;
					else if (t[end].Text == ";" && depth == 0) break;
				}
				t.Insert(end, new Token { Lead = " ", Text = "limit " + n });
			}
		}

		/// <summary>X bigint not null identity(1,1) becomes X integer primary key autoincrement, the primary key a unique;
		/// datetime columns compare as moments.</summary>
		private static void CreateTable(List<Token> t)
		{
			int open = -1;
			for (int i = 0; i < t.Count; i++) if (t[i].Text == "(") { open = i; break; }
			if (open < 0) return;
			int close = Match(t, open);
			bool identity = false;
			int colStart = open + 1;
			for (int i = open + 1; i <= close; i++)
			{
				if (t[i].Text == "(") { i = Match(t, i); continue; }
				if (t[i].Text != "," && i != close) continue;
				int j;
				for (j = colStart; j < i; j++) if (t[j].Is("identity")) break;
				if (j < i)
				{
					identity = true;
					// The seed and step of identity(seed, step) are dropped: SQLite's
					// autoincrement numbers from 1 by 1, so identity(100, 5) starts at 1 here.
					t[colStart + 1].Text = "integer primary key autoincrement";
					t.RemoveRange(colStart + 2, i - colStart - 2);
					close -= i - colStart - 2;
					i = colStart + 2;
				}
				colStart = i + 1;
			}
			for (int i = open + 1; i < close; i++)
			{
				if (t[i].Text == "(") { i = Match(t, i); continue; }
				if (t[i].Is("datetime")) t[i].Text = "datetime collate SQLDATETIME";
				if (identity && t[i].Is("primary") && t[i + 1].Is("key") && (t[i - 1].Text == "," || t[i - 1].Text == "("))
				{
					t[i].Text = "unique";
					t.RemoveAt(i + 1);
					close--;
				}
			}
		}

		/// <summary>SQL Server nests a join that follows a join before its ON: A join B join C on x on y. SQLite needs
		/// the inner join in parentheses: A join (B join C on x) on y.</summary>
		private static void NestJoins(List<Token> t, int start)
		{
			int depth = 0, end = start;
			for (; end < t.Count; end++)
			{
				if (t[end].Text == "(") depth++;
				else if (t[end].Text == ")" && --depth < 0) break;
				else if (depth == 0 && (t[end].Text == ";" || (t[end].Word && s_setClauseEnd.Contains(t[end].Text)))) break;
			}
			List<int[]> nests = new List<int[]>();
			int i = start;
			while (i < end)
			{
				Source(t, ref i, end, nests);
				if (i < end && t[i].Text == ",") i++;
				else break;
			}
			// [position, 0 for "(" before it or 1 for ")" before it], from the last position back; at one position the
			// ")" that closes a join stands before the "(" that opens the next.
			List<int[]> marks = new List<int[]>();
			foreach (int[] n in nests) { marks.Add(new int[] { n[0], 0 }); marks.Add(new int[] { n[1], 1 }); }
			marks.Sort((a, b) => a[0] != b[0] ? b[0].CompareTo(a[0]) : a[1].CompareTo(b[1]));
			foreach (int[] m in marks) t.Insert(m[0], new Token { Lead = m[1] == 0 ? " " : "", Text = m[1] == 0 ? "(" : ")" });
		}

		private static int JoinLength(List<Token> t, int i, int end)
		{
			int k = i;
			while (k < end && (t[k].Is("left") || t[k].Is("right") || t[k].Is("full") || t[k].Is("inner") || t[k].Is("cross") || t[k].Is("outer"))) k++;
			return k < end && t[k].Is("join") ? k - i + 1 : 0;
		}

		private static bool Source(List<Token> t, ref int i, int end, List<int[]> nests)
		{
			bool compound = false;
			if (i < end && t[i].Text == "(") i = Match(t, i) + 1;
			else
			{
				while (i < end && (t[i].Word || t[i].Text.StartsWith("[") || t[i].Text == ".") && !s_setNotAlias.Contains(t[i].Text)) i++;
				if (i < end && t[i].Is("as")) i += 2;
			}
			if (i < end && t[i].Word && !s_setNotAlias.Contains(t[i].Text)) i++;
			int n;
			while ((n = JoinLength(t, i, end)) > 0)
			{
				i += n;
				int rhs = i;
				if (Source(t, ref i, end, nests)) nests.Add(new int[] { rhs, i });
				if (i < end && t[i].Is("on"))
				{
					i++;
					int depth = 0;
					for (; i < end; i++)
					{
						if (t[i].Text == "(") depth++;
						else if (t[i].Text == ")") depth--;
						else if (depth == 0 && (t[i].Is("on") || JoinLength(t, i, end) > 0)) break;
					}
				}
				compound = true;
			}
			return compound;
		}
	}
}
