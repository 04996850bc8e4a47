using System;
using System.Collections.Generic;
using System.IO;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Comparison of a criterion
	/// </summary>
	public enum CriterionOperator
	{
		Unknown = 0,
		Equal,
		NotEqual,
		Less,
		LessOrEqual,
		More,
		MoreOrEqual,
		Like,
		NotLike,
		In,
		NotIn,
		Null,
		NotNull,
	}

	/// <summary>
	/// Join of a criterion with another table
	/// </summary>
	public enum JoinMode
	{
		None = 0,
		Join,
		LeftJoin,
		RightJoin,
		OuterJoin,
		LeftOuterJoin,
		RightOuterJoin,
	}

	/// <summary>
	/// How the criteria of a collection are joined
	/// </summary>
	public enum CriterionMode
	{
		AND = 0,
		OR = 1,
	}

	/// <summary>
	/// Query processor: runs a query here or on a server
	/// </summary>
	public interface IProcessor
	{
		bool IsAccessible();
		User Logon(string user_name, string password, string comment);
		User LogonBySSL(string comment);
		object Run(BaseQuery query, object obj);
	}

	/// <summary>
	/// SQL comparison texts of a criterion written by hand
	/// </summary>
	public static class Operator
	{
		public const string Like = " LIKE '";
	}

	/// <summary>
	/// SQL symbols
	/// </summary>
	public static class DataBase
	{
		public const string ParameterSymbol = "'";
	}

	/// <summary>
	/// ORDER BY columns of a query
	/// </summary>
	[Serializable]
	public class OrderByCollection : List<KeyValuePair<Column, bool>>
	{
		string _QueryAlias;
		public string QueryAlias
		{
			get { return _QueryAlias; }
			set
			{
				_QueryAlias = value;
				foreach (KeyValuePair<Column, bool> item in this)
				{
					item.Key.QueryAlias = value;
				}
			}
		}

		public void Add(string column)
		{
			Add(column, true);
		}

		public void Add(string column, bool asc)
		{
			Add(new KeyValuePair<Column, bool>(new Column(column, QueryAlias), asc));
		}

		public static string ToString(OrderByCollection order_by)
		{
			if (order_by == null) return "";
			string sql = "";
			foreach (KeyValuePair<Column, bool> item in order_by)
			{
				if (sql.Length > 0) sql += ", ";
				sql += item.Key.NameForSql + (item.Value ? " ASC" : " DESC");
			}
			return sql;
		}

		public override string ToString()
		{
			return ToString(this);
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(Count);
			foreach (KeyValuePair<Column, bool> item in this)
			{
				item.Key.Write(writer);
				writer.Write(item.Value);
			}
		}

		public void Read(BinaryReader reader)
		{
			Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Column column = new Column();
				column.Read(reader);
				Add(new KeyValuePair<Column, bool>(column, reader.ReadBoolean()));
			}
		}
	}

	/// <summary>
	/// GROUP BY columns of a query
	/// </summary>
	[Serializable]
	public class GroupByCollection : List<Column>
	{
		string _QueryAlias;
		public string QueryAlias
		{
			get { return _QueryAlias; }
			set
			{
				_QueryAlias = value;
				foreach (Column column in this)
				{
					column.QueryAlias = value;
				}
			}
		}

		public void Add(string column)
		{
			Add(new Column(column, QueryAlias));
		}

		public static string ToString(GroupByCollection group_by)
		{
			if (group_by == null) return "";
			string sql = "";
			foreach (Column column in group_by)
			{
				if (sql.Length > 0) sql += ", ";
				sql += column.NameForSql;
			}
			return sql;
		}

		public override string ToString()
		{
			return ToString(this);
		}

		public void Write(BinaryWriter writer)
		{
			writer.Write(Count);
			foreach (Column column in this)
			{
				column.Write(writer);
			}
		}

		public void Read(BinaryReader reader)
		{
			Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				Column column = new Column();
				column.Read(reader);
				Add(column);
			}
		}
	}

	/// <summary>
	/// SQL dialect texts of the queries
	/// </summary>
	public partial class BaseQuery
	{
		// key of the serialised query
		const string TorbetraContext = "TorbetraContext";
		// prefix of a table alias
		const string AETP池为数据图表计数标识 = "T";
		// dates are written as #yyyy-MM-dd HH:mm:ss fff# (ParameterValue.ToSqlString) and passed as parameters
		const string AETP日期限定符首 = "#";
		const string AETP日期限定符尾 = "#";
		const string AETP日期限定符格式 = "yyyy-MM-dd HH:mm:ss fff";
		const string AETP日期格式 = AETP日期限定符格式;
		const string AETP日期参数前缀 = "@date";
		// SQLite knows no table hints
		const string AETP关键代码首 = "WITH (NOLOCK)";
		const string AETP关键代码尾 = "WITH (UPDLOCK)";
		const string AETP语法确定连接符 = "";
		const string AETP用数据集查询 = "SELECT";
		// the texts below have no value in the first commit: patterns that match nothing, so the SQL stays as written
		const string AETP表名词首 = "(?!)";
		const string AETP表名语义分隔符 = "";
		const string AETP表名词尾 = "(?!)";
		const string AETP表名结束符号 = "";
		const string AETP表名前缀后置符号 = "";
		const string AETP忽略查询多因素排序术语 = "(?!)";
		const string AETP查询结果临时存入数据表Head = "(?!)";
		const string AETP查询结果临时存入数据表Tail = "(?!)";
		const string AETP查询结果临时存入数据表正则匹配 = "(?!)";
	}
}
