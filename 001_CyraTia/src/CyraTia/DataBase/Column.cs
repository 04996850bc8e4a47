/*
 * Column holds one SQL column reference and renders it as bracketed SQL text. It keeps the column
 * name, an optional query alias and a flag that marks the column as coming from a parent query.
 * NameForSql builds the final text from these, and ToString and the explicit string conversion
 * both return that text. Write and Read store the three values in binary, in the order name,
 * alias, flag.
 */
using System;
using System.IO;
using System.Data.SqlClient;
using System.Data.Common;


namespace CyraTia.DataBase
{
	[Serializable]
	public class Column
	{
		public string Name;

		BaseQuery _parent_query;
		public BaseQuery ParentQuery
		{
			get
			{
				return _parent_query;
			}
			set
			{
				_parent_query = value;
			}
		}

		string _query_alias;
		public string QueryAlias
		{
			get
			{
				return _query_alias;
			}
			set
			{
				// The alias can be set only once: a value is ignored once an alias is stored, and
				// always ignored when FromParentQuery is true.
				if (!string.IsNullOrEmpty(_query_alias) || FromParentQuery)
				{
					return;
				}
				else
				{
					_query_alias = value;
				}
			}
		}

		public bool FromParentQuery;
		public string NameForSql
		{
			get
			{
				if (string.IsNullOrEmpty(Name))
				{
					return "";
				}

				string sql = null;
				// A prefix is added only for a bare name, one with no dot and no parenthesis; for
				// example "Price" with alias "t" gives "[t].[Price]".
				if (Name.IndexOf(".") < 0 && !Name.Contains("("))
				{
					if (!string.IsNullOrEmpty(QueryAlias))
					{
						sql += "[" + QueryAlias + "].";
					}
					else if (FromParentQuery)
					{
						// With no alias, a parent-query column gets DataBase.ParameterSymbol as
						// its prefix instead.
						sql += DataBase.ParameterSymbol;
					}
				}

				// Each dotted part is bracketed, so "a.b" becomes "[a].[b]"; text that already has
				// brackets or a call such as "COUNT(*)" is passed through unchanged.
				if (!Name.Contains("[") && !Name.Contains("("))
				{
					sql += "[" + Name.Replace(".", "].[") + "]";
				}
				else
				{
					sql += Name;
				}
				return sql;
			}
		}

		public override string ToString()
		{
			return NameForSql;
		}
		public Column() { }
		public Column(string str)
		{
			Name = str;
		}
		public Column(string str, BaseQuery parent_query)
		{
			Name = str;
			ParentQuery = parent_query;
			if (parent_query != null)
			{
				// Writes the field directly, so the one-time rule in the QueryAlias setter does
				// not apply here.
				_query_alias = parent_query.TableAlias;
			}
		}
		public Column(string str, string query_alias)
		{
			Name = str;
			_query_alias = query_alias;
		}
		public Column(string str, bool from_parent_query)
		{
			Name = str;
			FromParentQuery = from_parent_query;
		}

		public static explicit operator string(Column attr)
		{
			if (attr == null)
			{
				return null;
			}
			return attr.ToString();
		}
		public static explicit operator Column(string s)
		{
			return new Column(s);
		}
		public virtual void Write(BinaryWriter writer)
		{
			// Nulls are replaced with empty strings because BinaryWriter.Write(string) throws on
			// null.
			if (Name == null)
			{
				Name = "";
			}

			if (_query_alias == null)
			{
				_query_alias = "";
			}

			writer.Write(Name);
			writer.Write(_query_alias);
			writer.Write(FromParentQuery);
		}
		public virtual void Read(BinaryReader reader)
		{
			Name = reader.ReadString();
			// Goes through the setter, so on an object that already has an alias, the stored alias
			// wins over the one read.
			QueryAlias = reader.ReadString();
			FromParentQuery = reader.ReadBoolean();
		}
	}
}
