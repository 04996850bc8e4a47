namespace CyraTia.DataBase
{
    using System;
using Torbetra;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Data.Odbc;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents a genrral object for query a value
    /// </summary>
    [Serializable]
    public class QueryValue : BaseQuery
    {
        private enum xQueryOption
        {
            QueryRowsCount,
            QueryTable,
            QueryValue
        }

        /// <summary>
        /// Create a query value
        /// </summary>
        public QueryValue() : base()
        {
        }

        /// <summary>
        /// Create a QueryValue for the deserialization - the functionality of the Object is not guaranteed in this constructor level because of deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public QueryValue(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    
        /// <summary>
        /// Create a query
        /// </summary>
        /// <param name="objectType"></param>
        public QueryValue(Type objectType)
        {
            this.ObjectType = objectType;
        }

        /// <summary>
        /// Create a query with the specified SQL text (SQL text must be like a SELECT X FROM Y without a where clause)
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="sql_query_from"></param>
        public QueryValue(Type objectType, string sql_query_from)
        {
            this.ObjectType = objectType;
            this.FromSQLText = sql_query_from;
        }

        /// <summary>
        /// Create a query with the specified SQL text and table name (SQL text must be like a SELECT X FROM without a where clause and because the table name contains the FROM command can specified as well)
        /// </summary>
        /// <param name="sql_before"></param>
        /// <param name="from_table_name"></param>
        public QueryValue(string sql_before, string from_table_name)
        {
            this.ObjectType = null;
            this.SQLBefore = sql_before;
            if (!from_table_name.StartsWith(" FROM ")) from_table_name = " FROM " + from_table_name + " ";
            this.FromSQLText = from_table_name;
        }

        /// <summary>
        /// Create a query with the specified base query to be used to create the FROM clause
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="base_query_from"></param>
        public QueryValue(Type objectType, BaseQuery base_query_from)
        {
            this.ObjectType = objectType;
            this.FromSQLQuery = base_query_from;
        }

        /// <summary>
        /// Run the query locally - do not check the ObjectContext
        /// </summary>
        public override Object RunLocal(object _obj)
        {
            if (_obj == null) return null;
            object[] arg = (object[])_obj;
            switch ((xQueryOption)arg[0])
            {
                case xQueryOption.QueryRowsCount:
                    return this.QueryRowsCountLocal();
                case xQueryOption.QueryTable:
                    object ret = null;
                    DataTable tab = this.QueryTableLocal();
                    if (tab != null)
                    {
                        using (System.IO.MemoryStream m = new System.IO.MemoryStream())
                        {
                            using (ZipLib.Zip.ZipOutputStream ms = new ZipLib.Zip.ZipOutputStream(m))
                            {
                                tab.WriteXml(ms);
                            }
                            ret = m.ToArray();
                        }
                    }
                    return ret;
            }
            return null;
        }

        /// <summary>
        /// Returns a DataTable of objects from the mediatory
        /// </summary>
        /// <returns></returns>
        public DataTable QueryTable()
        {
            byte[] data = (byte[])this.Run(new object[] { xQueryOption.QueryTable });
            DataTable tab = new DataTable();
            if (data != null)
            {
                using (System.IO.MemoryStream m = new System.IO.MemoryStream(data))
                {
                    using (ZipLib.Zip.ZipInputStream ms = new ZipLib.Zip.ZipInputStream(m))
                    {
                        tab.ReadXml(ms);
                    }
                }
            }
            return tab;
        }

        /// <summary>
        /// Returns the number of items in a Query
        /// </summary>
        public int QueryRowsCount()
        {
            if (Processor.Base == Processor.Default) return this.QueryRowsCountLocal();
            else
            {
                object obj = this.Run(new object[] { xQueryOption.QueryRowsCount });
                if (obj == null) return 0;
                return (int)obj;
            }
        }

        /// <summary>
        /// Returns the SQL Command  as string
        /// </summary>
        /// <returns>SQL Command</returns>
        public override string RunToSqlCommandText()
        {
            // SELECT [Attributes] FROM [Table] WHERE  [Criterion] ORDER BY [OrderBy] LIMIT [Top]
            try
            {
                string attr = AttributesCollection.GetFormatSql(this.Attributes);
                string groupby = GroupByCollection.ToString(this.GroupBy);
                string orderby = OrderByCollection.ToString(this.OrderBy);
                string where = (_Condition != null && _Condition.Count > 0) ? _Condition.ToString(this) : this.Criterion;
                if (where != null) where = where.Replace("e.", this.TableAlias);
                string top = null;
                if (Top > 0)
                {
                    top = "" + Top.ToString() + " ";
                }
                if (String.IsNullOrEmpty(attr.Trim())) attr = "" + TableAlias;
                string returnValue = this.SQLBefore;
                returnValue += "SELECT " + (this.Distinct ? "DISTINCT " : "") + top + " " + attr;
                if (!String.IsNullOrEmpty(this.FromSQLText))// if the FromSQLText contain the FROM clause
                {
                    if (this.FromSQLText.StartsWith(" FROM "))
                    {
                        returnValue += this.FromSQLText + " ";
                    }
                    else
                    {
                        returnValue += " FROM " + this.FromSQLText + " ";
                    }
                    returnValue += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                }
                else if (FromSQLQuery != null)
                {
                    returnValue += " FROM " + FromSQLQuery.RunToSqlCommandText() + " ";
                    returnValue += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                }
                else
                {
                    BaseObject obj = (BaseObject)Activator.CreateInstance(this.ObjectType);
                    returnValue += " FROM " + obj.TableName + " ";
                    returnValue += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                    returnValue += "" + (Lock ? " WITH (UPDLOCK) " : " WITH (NOLOCK) ") + (Top == 1 ? " TOP 1 " : "") + " ";
                }
                returnValue += (_Condition != null && _Condition.Count > 0) ? _Condition.ToStringJoin(this) : "";
                if (!String.IsNullOrEmpty(where))
                {
                    returnValue += "" + where + " ";
                }
                if (!String.IsNullOrEmpty(groupby))
                {
                    returnValue += "" + groupby + " ";
                }
                if (orderby != null && orderby.Length > 0)
                {
                    returnValue += "" + orderby + " ";
                }
                if (Top > 0)
                {
                    returnValue += "" + Top.ToString() + " ";
                }
                return returnValue;
            }
            catch (Exception exc)
            {
                throw exc;
            }
        }

        private DataTable QueryTableLocal()
        {
            DbConnection conn = null;
            string query = RunToSqlCommandText();
            var _Parameters = this.PrepareCommandText(ref query);
            try
            {
                conn = Configuration.OpenConnection();
                DbCommand com = Configuration.CreateCommand(null, conn);
                com.CommandText = query;
                List<DbParameter> _pars = this.CriteriaParameters;
                if (_pars != null)
                {
                    com.Parameters.AddRange(_pars.ToArray());
                }
                com.Parameters.AddRange(_Parameters.ToArray());
                com.Connection = conn;
                DbDataAdapter adapter = null;
                if (com is SqlCommand)
                {
                    adapter = new SqlDataAdapter(com as SqlCommand);
                }
                if (com is OdbcCommand)
                {
                    adapter = new OdbcDataAdapter(com as OdbcCommand);
                }
                if (com is System.Data.SQLite.SQLiteCommand)
                {
                    adapter = new System.Data.SQLite.SQLiteDataAdapter(com as System.Data.SQLite.SQLiteCommand);
                }
                DataTable tab = new DataTable();
                adapter.Fill(tab);
                adapter.Dispose();
                return tab;
            }
            catch (Exception exc)
            {
                throw new Exception(query, exc);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(conn);
                    conn = null;
                }
                catch { };
            }
        }

        private int QueryRowsCountLocal()
        {
            BaseObjectList lst = new BaseObjectList();
            string sql = "";
            DbConnection conn = null;
            try
            {
                string groupby = GroupByCollection.ToString(this.GroupBy);
                string where = (_Condition != null && _Condition.Count > 0) ? _Condition.ToString(this) : this.Criterion;
                sql = this.SQLBefore;
                sql += "SELECT COUNT(*) ";

                if (!String.IsNullOrEmpty(this.FromSQLText))// if the FromSQLText contain the FROM clause
                {
                    if (this.FromSQLText.StartsWith(" FROM "))
                    {
                        sql += this.FromSQLText + " ";
                    }
                    else
                    {
                        sql += " FROM " + this.FromSQLText + " ";
                    }
                    sql += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                }
                else if (FromSQLQuery != null)
                {
                    sql += " FROM " + FromSQLQuery.RunToSqlCommandText() + " ";
                    sql += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                }
                else
                {
                    BaseObject obj = (BaseObject)Activator.CreateInstance(this.ObjectType);
                    sql += " FROM " + obj.TableName + " ";
                    sql += (string.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " ";
                    sql += "" + (Lock ? " WITH (UPDLOCK)" : " WITH (NOLOCK)") + " ";
                }
                sql += (_Condition != null && _Condition.Count > 0) ? _Condition.ToStringJoin(this) : "";
                if (!String.IsNullOrEmpty(where))
                {
                    sql += "" + where + " ";
                }
                var _Parameters = this.PrepareCommandText(ref sql);
                conn = Configuration.OpenConnection();
                DbCommand com = Configuration.CreateCommand(null, conn);
                com.CommandText = sql;
                List<DbParameter> _pars = this.CriteriaParameters;
                if (_pars != null)
                {
                    com.Parameters.AddRange(_pars.ToArray());
                }
                com.Parameters.AddRange(_Parameters.ToArray());
                com.Connection = conn;

                int num = int.Parse(com.ExecuteScalar().ToString());
                com.Cancel();
                return num;
            }
            catch (Exception exc)
            {
                throw new Exception(sql, exc);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(conn);
                    conn = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// Returns the string representation of this instance
        /// </summary>
        /// <returns>string representation of this instance</returns>
        public override string ToString()
        {
            return this.RunToSqlCommandText();
        }
    }

    /// <summary>
    /// Represents a language
    /// </summary>
    [Serializable]
    public class Language : BaseObject
    {
        public const string aID = "ID";
        public const string aName = "Name";
        public const string aShortName = "ShortName";
        public override AttributesCollection AllAttributes { get { return _AllAttributes; } }
        public const int iRussian = 25;
        public const int iEnglish = 9;
        public const int iGerman = 7;
        public static AttributesCollection _AllAttributes = AttributesCollection.Create(new string[]  
        {
              Language.aID, Language.aName, Language.aShortName
        });

        /// <summary>
        /// Create a Language
        /// </summary>
        /// <summary>
        /// Texts of the current language; a text with no translation is its key
        /// </summary>
        public static readonly Language Default = new Language();
        public string GuestName { get { return "GuestName"; } }

        public Language() : base()
        {
        }

        /// <summary>
        /// Create a Language for the deserialization - the functionality of the Object is not guaranteed in this constructor level because of deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public Language(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// The Type for this Object
        /// </summary>
        public static Type TypeObject { get { return typeof(Language); } }

        /// <summary>
        /// Create a Language
        /// </summary>
        public new static Language CreateInstance()
        {
            Language obj = new Language();
            return obj;
        }

        /// <summary>
        /// Load a Language with the specified id
        /// </summary>
        /// <param name="id">the unique ID</param>
        public static new Language Fetch(object primaryKey)
        {
            return (Language)BaseObject.Fetch(typeof(Language), primaryKey);
        }

        /// <summary>
        /// Load a Language with the specified id
        /// </summary>
        /// <param name="primaryKey">The unique id</param>
        /// <param name="returnAttributes">The attributes should be loaded</param>
        public static new Language Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            return (Language)BaseObject.Fetch(typeof(Language), primaryKey, returnAttributes);
        }

        /// <summary>
        /// The Type as string of this Object
        /// </summary>
        public override string ObjectType
        {
            get
            {
                return "Language";
            }
        }

        /// <summary>
        /// The Table as string of this Object - in Databse
        /// </summary>
        public override string TableName
        {
            get
            {
                return this.ObjectType + "s";
            }
        }

        /// <summary>
        /// Returns the SqlDbType for a Database register
        /// </summary>
        public override SqlDbType GetFiledType(string name)
        {
            if (name == Language.aID) return SqlDbType.Int;
            else if (name == Language.aName) return SqlDbType.VarChar;
            else if (name == CyraTia.DataBase.Language.aShortName) return SqlDbType.VarChar;
            else return SqlDbType.VarChar;
        }

        /// <summary>
        /// Returns the name of the primary or Parent field
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return Language.aID; }
        }

        /// <summary>
        /// The ID
        /// </summary>
        public int ID
        {
            get
            {
                if (!this.Fields.ContainsKey(Language.aID)) return -1;
                return (int)this.Fields[Language.aID];
            }
        }

        /// <summary>
        /// The Name
        /// </summary>
        public string Name
        {
            get
            {
                if (!this.Fields.ContainsKey(Language.aName)) return null;
                return (string)this.Fields[Language.aName];
            }
            set
            {
                SetField(Language.aName, value);
                SetFieldModif(Language.aName, true);
            }
        }

        /// <summary>
        /// The Abbr
        /// </summary>
        public string ShortName
        {
            get
            {
                if (!this.Fields.ContainsKey(CyraTia.DataBase.Language.aShortName)) return null;
                return (string)this.Fields[CyraTia.DataBase.Language.aShortName];
            }
            set
            {
                SetField(CyraTia.DataBase.Language.aShortName, value);
                SetFieldModif(CyraTia.DataBase.Language.aShortName, true);
            }
        }

    }

    /// <summary>
    /// Represents a Logon to the system
    /// </summary>
    [Serializable]
    public class LogonHistory : BaseObject
    {
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aID = "ID";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aSuccess = "Success";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aUser = "User";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aUserName = "UserName";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aComment = "Comment";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aHost = "Host";
        /// <summary>
        /// The name of the attribute
        /// </summary>
        public const string aDateTime = "DateTime";

        private static AttributesCollection _AllAttributes_Back;
        /// <summary>
        /// Create a Logon
        /// </summary>
        public LogonHistory()
        {
        }
        /// <summary>
        /// Create a Logon for the deserialization - the functionality of the Object is not guaranteed in this constructor level because of deserialization
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public LogonHistory(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        /// <summary>
        /// The Type as string of this Object
        /// </summary>
        public override string ObjectType
        {
            get
            {
                return "LogonHistory";
            }
        }

        /// <summary>
        /// The Table as string of this Object - in Databse
        /// </summary>
        public override string TableName
        {
            get
            {
                return this.ObjectType + "s";
            }
        }

        /// <summary>
        /// Returns the SqlDbType for a Database register
        /// </summary>
        public override SqlDbType GetFiledType(string name)
        {
            if (name == aID) return SqlDbType.Int;
            else if (name == aSuccess) return SqlDbType.Bit;
            else if (name == aUser) return SqlDbType.Int;
            else if (name == aUserName) return SqlDbType.VarChar;
            else if (name == aComment) return SqlDbType.VarChar;
            else if (name == aHost) return SqlDbType.VarChar;
            else if (name == aDateTime) return SqlDbType.DateTime;
            else return SqlDbType.VarChar;
        }
        /// <summary>
        /// Returns the name of the primary or Parent field
        /// </summary>
        public override string PrimaryKeyName
        {
            get { return LogonHistory.aID; }
        }
        /// <summary>
        /// Returns the name of the primary or Parent field
        /// </summary>
        public override string ParentKeyName
        {
            get { return LogonHistory.aUser; }
        }

        /// <summary>
        /// The Object Attributes as array
        /// </summary>
        public static AttributesCollection _AllAttributes
        {
            get
            {
                if (LogonHistory._AllAttributes_Back == null)
                {
                    LogonHistory._AllAttributes_Back = AttributesCollection.Create(new string[]{
                        LogonHistory.aID, LogonHistory.aSuccess, LogonHistory.aComment, LogonHistory.aUserName, LogonHistory.aDateTime, LogonHistory.aHost
                    });
                    _AllAttributes_Back.Add(new Attribute(aUser, CyraTia.DataBase.User.TypeObject, CyraTia.DataBase.User._NameAttributes));
                }
                return LogonHistory._AllAttributes_Back;
            }
        }

        public override AttributesCollection AllAttributes
        {
            get { return _AllAttributes; }
        }

        /// <summary>
        /// The Type for this Object
        /// </summary>
        public static Type TypeObject { get { return typeof(LogonHistory); } }

        /// <summary>
        /// Create a Logon
        /// </summary>
        public new static LogonHistory CreateInstance()
        {
            LogonHistory obj = new LogonHistory();
            return obj;
        }

        /// <summary>
        /// Create a Logon
        /// </summary>
        public static LogonHistory CreateInstance(User user, string text)
        {
            LogonHistory obj = new LogonHistory();
            if (user == null) user = CyraTia.DataBase.User.CurrentPrincipal;
            obj.User = user;
            obj.DateTime = DateTime.Now;
            obj.Comment = text;
            return obj;
        }

        /// <summary>
        /// Load a LogHistory with the specified id
        /// </summary>
        /// <param name="id">the unique ID</param>
        public static new LogonHistory Fetch(object primaryKey)
        {
            return (LogonHistory)BaseObject.Fetch(typeof(LogonHistory), primaryKey);
        }

        /// <summary>
        /// Load a LogHistory with the specified id
        /// </summary>
        /// <param name="primaryKey">The unique id</param>
        /// <param name="returnAttributes">The attributes should be loaded</param>
        public static new LogonHistory Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            return (LogonHistory)BaseObject.Fetch(typeof(LogonHistory), primaryKey, returnAttributes);
        }

        /// <summary>
        /// The ID
        /// </summary>
        public int ID
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aID)) return -1;
                return (int)this.Fields[LogonHistory.aID];
            }
        }

        /// <summary>
        /// The user ID
        /// </summary>
        public int UserID
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aUser)) return -1;
                return (int)this.Fields[LogonHistory.aUser];
            }
            set
            {
                SetField(LogonHistory.aUser, value);
                SetFieldModif(LogonHistory.aUser, true);
                if (this.UserID != value) user = null;
            }
        }
        private User user;
        /// <summary>
        /// The user
        /// </summary>
        public User User
        {
            get
            {
                if (this.user == null)
                {
                    if (this[LogonHistory.aUser] != null)
                    {
                        this.user = this[LogonHistory.aUser] as User;
                        RemoveField(LogonHistory.aUser);
                    }
                    else
                    {
                        if (this.UserID <= 0) return null;
                        this.user = (User)BaseObject.FetchCache(CyraTia.DataBase.User.TypeObject, this.UserID, CyraTia.DataBase.User._InfoAttributes);
                        if (this.user == null) this.user = CyraTia.DataBase.User.Unknown;
                    }
                }
                return this.user;
            }
            set
            {
                this.user = value;
                if (value != null) this.UserID = value.ID;
                else this.UserID = 0;
            }
        }

        /// <summary>
        /// The IsSuccess
        /// </summary>
        public bool Success
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aSuccess)) return false;
                return (bool)this.Fields[LogonHistory.aSuccess];
            }
            set
            {
                SetField(LogonHistory.aSuccess, value);
                SetFieldModif(LogonHistory.aSuccess, true);
            }
        }

        /// <summary>
        /// The user name
        /// </summary>
        public string UserName
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aUserName)) return null;
                return (string)this.Fields[LogonHistory.aUserName];
            }
            set
            {
                SetField(LogonHistory.aUserName, value);
                SetFieldModif(LogonHistory.aUserName, true);
            }
        }

        /// <summary>
        /// The Comment
        /// </summary>
        public string Comment
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aComment)) return null;
                return (string)this.Fields[LogonHistory.aComment];
            }
            set
            {
                SetField(LogonHistory.aComment, value);
                SetFieldModif(LogonHistory.aComment, true);
            }
        }

        /// <summary>
        /// The host
        /// </summary>
        public string Host
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aHost)) return null;
                return (string)this.Fields[LogonHistory.aHost];
            }
            set
            {
                SetField(LogonHistory.aHost, value);
                SetFieldModif(LogonHistory.aHost, true);
            }
        }

        /// <summary>
        /// The date time
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                if (!this.Fields.ContainsKey(LogonHistory.aDateTime)) return BaseObject.EmptyDateTime;
                return (DateTime)this.Fields[LogonHistory.aDateTime];
            }
            set
            {
                SetField(LogonHistory.aDateTime, value);
                SetFieldModif(LogonHistory.aDateTime, true);
            }
        }

    }
}
