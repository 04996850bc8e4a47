/*
 * Builds SELECT and COUNT statements from a query description and runs them over a database
 * connection from Configuration, loading each row into a BaseObject list. A query's FROM source is
 * a SQL text, a nested BaseQuery or the table of ObjectType, in that order of precedence. The
 * public Run overloads, QueryRowsCount and RunPackage pass a Command and its arguments to the
 * inherited Run. RunLocal(object) takes the same commands as an object array, runs the matching
 * local query and returns row lists as zip-compressed byte arrays that begin with the Int32
 * ExecutionTime. The public methods decompress these arrays in the same order, and RunCache keeps
 * them in a static dictionary shared by every instance.
 */
using System;
using Torbetra;
using Windows = Torbetra.Windows;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;

using System.IO;
using System.Linq;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 数据库查询类,<para></para>
    /// 可以通过此类的对象查询数据对象集合.<para></para>
    /// 通过Run方法来进行数据对象的实际查询.
    /// </summary>
    [Serializable]
    public class Query : BaseQuery
    {

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public Query()
            : base()
        {
            // 默认读取主键
            this.EnableGetPrimaryKeyField = true;
        }

        #region 对象序列化时的构造方法

        /// <summary>
        /// 对象序列化时的构造方法
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public Query(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion 对象序列化时的构造方法

        /// <summary>
        /// 指定要查询的对象类型的构造方法
        /// </summary>
        /// <param name="objectType"></param>
        public Query(Type objectType)
            :this()
        {
            this.ObjectType = objectType;
        }

        /// <summary>
        /// 指定要查询的对象类型及要查询的属性的构造方法
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="attr"></param>
        public Query(Type objectType, AttributesCollection attr)
            : this()
        {
            // Chains to this(), so the primary key is still read; the given attributes are
            // appended to whatever Attributes already holds.
            this.ObjectType = objectType;
            this.Attributes.AddRange(attr);
        }

        /// <summary>
        /// 指定要查询的对象类型及查询SQL语句
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="sql_query_from"></param>
        public Query(Type objectType, string sql_query_from)
        {
            // Unlike the constructors that take only a type or a type with attributes, this one
            // does not chain to this(), so it does not set EnableGetPrimaryKeyField here.
            this.ObjectType = objectType;
            this.FromSQLText = sql_query_from;
        }

        /// <summary>
        /// 指定要查询的对象类型及查询SQL语句
        /// </summary>
        /// <param name="objectType"></param>
        /// <param name="base_query_from"></param>
        public Query(Type objectType, BaseQuery base_query_from)
        {
            // The nested query becomes a parenthesised subquery in the FROM clause when no
            // FromSQLText is set.
            this.ObjectType = objectType;
            this.FromSQLQuery = base_query_from;
        }

        /// <summary>
        /// 指定待执行SQL语句部分及对应的表名
        /// </summary>
        /// <param name="sql_before"></param>
        /// <param name="from_table_name"></param>
        public Query(string sql_before, string from_table_name)
        {
            // With no ObjectType the FROM clause comes only from the text set here, and SQLBefore
            // is put ahead of the generated SELECT.
            this.ObjectType = null;
            this.SQLBefore = sql_before;

            // Wrapping makes the text a subquery: "Orders" becomes "(Orders)", so the SQL builders
            // insert it as it stands instead of bracketing it as a table name.
            if (!from_table_name.StartsWith("("))
            {
                from_table_name = "(" + from_table_name + ")";
            }
            this.FromSQLText = from_table_name;
        }

        /// <summary>
        /// Runs one command locally, given an object array whose element 0 is a Command and whose
        /// elements 1 and 2 are its arguments. Row results go back as compressed byte arrays, a
        /// count goes back as a boxed int, and an unknown command gives null.
        /// </summary>
        public override object RunLocal(object _obj)
        {
            base.RunLocal(_obj);

            // A null argument array gives null before any cast, so no command runs.
            if (_obj == null)
            {
                return null;
            }

            object[] arg_obj = (object[])_obj;
            Query.Command cmd = (Query.Command)arg_obj[0];

            switch (cmd)
            {
                // The count is returned boxed; QueryRowsCount unboxes it with an int cast.
                case Query.Command.QueryRowsCount:
                    return this.QueryRowsCountLocal();

                // Payload layout is a zip stream holding the Int32 ExecutionTime and then the list
                // as written by BaseObjectList.Write; Run() reads the two in the same order.
                case Query.Command.QueryRows:
                    {
                        object obj = null;
                        BaseObjectList _rs = this.RunLocal();
                        if (_rs != null)
                        {
                            using (MemoryStream msout = new MemoryStream())
                            {
                                using (ZipLib.Zip.ZipOutputStream zos = new ZipLib.Zip.ZipOutputStream(msout))
                                {
                                    using (BinaryWriter sw = new BinaryWriter(zos))
                                    {
                                        // ExecutionTime is set by the RunLocal call above, so this
                                        // writes the time of the query just run.
                                        sw.Write(this.ExecutionTime);
                                        _rs.Write(sw);
                                    }
                                }
                                // ToArray is called after the writer and zip stream have been
                                // disposed, so all compressed bytes are flushed;
                                // MemoryStream.ToArray still works on a closed stream.
                                obj = msout.ToArray();
                            }
                        }

                        return obj;
                    }


                // Element 1 is the zero-based page number and element 2 the page size, passed as
                // they stand to the paging RunLocal.
                case Query.Command.QueryRowsPage:
                    {
                        object obj = null;
                        BaseObjectList _rs = this.RunLocal((int)arg_obj[1], (int)arg_obj[2]);
                        if (_rs != null)
                        {
                            using (MemoryStream msout = new MemoryStream())
                            {
                                using (ZipLib.Zip.ZipOutputStream zos = new ZipLib.Zip.ZipOutputStream(msout))
                                {
                                    using (BinaryWriter sw = new BinaryWriter(zos))
                                    {
                                        sw.Write(this.ExecutionTime);
                                        _rs.Write(sw);
                                    }
                                }
                                obj = msout.ToArray();
                            }
                        }

                        return obj;
                    }


                // The total row count is taken first, with a separate COUNT query, and goes back
                // next to the page payload as a two-element array, which Run(int, int, out int)
                // unpacks.
                case Query.Command.QueryRowsPageWithSize:
                    {
                        int _all_rows_count = this.QueryRowsCountLocal();
                        object obj = null;
                        BaseObjectList _rs = this.RunLocal((int)arg_obj[1], (int)arg_obj[2]);
                        if (_rs != null)
                        {
                            using (MemoryStream msout = new MemoryStream())
                            {
                                using (ZipLib.Zip.ZipOutputStream zos = new ZipLib.Zip.ZipOutputStream(msout))
                                {
                                    using (BinaryWriter sw = new BinaryWriter(zos))
                                    {
                                        sw.Write(this.ExecutionTime);
                                        _rs.Write(sw);
                                    }
                                }
                                obj = msout.ToArray();
                            }
                        }

                        // The array is returned even when the page is null, so the caller still
                        // gets the total in element 1.
                        return new object[] { obj, _all_rows_count };
                    }

                // Runs every query in the list and packs all results into one payload; element 1
                // must be a List<Query>.
                case Command.QueryPackage:
                    {
                        object obj = null;
                        try
                        {
                            // The connection lock is taken here for the whole batch and released
                            // in the finally block, even when a query throws.
                            Configuration.OpenConnectionWithLock();

                            List<Query> query_list = (List<Query>)arg_obj[1];
                            if (query_list != null)
                            {
                                using (MemoryStream msout = new MemoryStream())
                                {
                                    using (ZipLib.Zip.ZipOutputStream zos = new ZipLib.Zip.ZipOutputStream(msout))
                                    {
                                        using (BinaryWriter sw = new BinaryWriter(zos))
                                        {
                                            // Payload layout is the query count and then, for each
                                            // query, its ExecutionTime and its list; RunPackage
                                            // reads entries in this order and count.
                                            sw.Write(query_list.Count);
                                            for (int i = 0; i < query_list.Count; i++)
                                            {
                                                sw.Write(query_list[i].ExecutionTime);
                                                BaseObjectList _rs = query_list[i].RunLocal();
                                                if (_rs != null)
                                                {
                                                    _rs.Write(sw);
                                                }
                                            }
                                        }
                                    }
                                    obj = msout.ToArray();
                                }
                            }

                            return obj;
                        }
                        finally
                        {
                            Configuration.CloseConnectionWithUnLock();
                        }
                    }

                default:
                    return null;
            }

        }

        /// <summary>
        /// 返回要查询的对象的记录数
        /// </summary>
        /// <returns></returns>
        public int QueryRowsCount()
        {
            // When the default processor is Processor.Base the count runs directly, without going
            // through Run.
            IProcessor p = Processor.Default;
            if (p == Processor.Base)
            {
                return this.QueryRowsCountLocal();
            }

            object obj = this.Run(Command.QueryRowsCount);
            if (obj == null)
            {
                // A null reply is reported as zero rows.
                return 0;
            }

            return (int)obj;
        }

        /// <summary>
        /// 执行查询对象命令，并返回查询的对象BaseObjectList
        /// </summary>
        /// <returns>要查询的对象BaseObjectList</returns>
        public BaseObjectList Run()
        {
            // Result of the QueryRows command; a null payload gives an empty list, not null.
            byte[] srep = (byte[])this.Run(Command.QueryRows);
            BaseObjectList _rs = new BaseObjectList();
            if (srep != null)
            {
                using (MemoryStream ms = new MemoryStream(srep))
                {
                    using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(ms))
                    {
                        using (BinaryReader sr = new BinaryReader(zis))
                        {
                            // ExecutionTime is read back from the payload, so the instance ends up
                            // with the time measured where the query ran.
                            this.ExecutionTime = sr.ReadInt32();
                            _rs.Read(sr);
                        }
                    }
                }
            }

            return _rs;
        }

        /// <summary>
        /// Holds compressed QueryRows payloads keyed by ToString(); it is static, so every Query
        /// instance on every thread shares it, and each access is done under a lock on the
        /// dictionary itself. Entries are removed only by RunCacheClear.
        /// </summary>
        private static Dictionary<string, object> _RunCache = new Dictionary<string, object>();
        /// <summary>
        /// 清空RunCache的数据
        /// </summary>
        public static void RunCacheClear()
        {
            lock (Query._RunCache)
            {
                Query._RunCache.Clear();
            }
        }

        /// <summary>
        /// 执行查询对象命令，并返回查询的对象BaseObjectList
        /// </summary>
        /// <returns>要查询的对象BaseObjectList</returns>
        public BaseObjectList RunCache()
        {
            // Like Run(), but the compressed payload is kept in _RunCache, so a repeated query
            // with the same SQL text is decompressed again and not re-run; each call returns a new
            // list.
            byte[] srep = null;
            lock (Query._RunCache)
            {
                // The key is ToString(), the generated SQL with the table alias removed, so two
                // Query objects that produce the same text share an entry.
                if (Query._RunCache.ContainsKey(this.ToString()))
                {
                    srep = (byte[])Query._RunCache[this.ToString()];
                }
            }

            if (srep == null)
            {
                // The query runs outside the lock, so two threads missing at once may both run it;
                // the ContainsKey check below keeps only the first payload.
                srep = (byte[])this.Run(Command.QueryRows);

                lock (Query._RunCache)
                {
                    if (!Query._RunCache.ContainsKey(this.ToString()))
                    {
                        // A null payload is stored too, but a lookup then yields null and the
                        // query runs again on the next call.
                        Query._RunCache.Add(this.ToString(), srep);
                    }
                }
            }

            BaseObjectList _rs = new BaseObjectList();
            if (srep != null)
            {
                using (MemoryStream ms = new MemoryStream(srep))
                {
                    using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(ms))
                    {
                        using (BinaryReader sr = new BinaryReader(zis))
                        {
                            this.ExecutionTime = sr.ReadInt32();
                            _rs.Read(sr);
                        }
                    }
                }
            }

            return _rs;
        }

        /// <summary>
        /// Sends a batch of queries as one QueryPackage command and splits the reply into one list
        /// per query, in list order; gives null when no payload comes back.
        /// </summary>
        public static BaseObjectList[] RunPackage(List<Query> query_list)
        {
            // An empty Query only carries the command; its own settings are not used by the
            // package case.
            Query q = new Query();
            byte[] srep = (byte[])q.Run(Command.QueryPackage, query_list);

            if (srep != null)
            {
                BaseObjectList[] _rs = null;
                using (MemoryStream ms = new MemoryStream(srep))
                {
                    using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(ms))
                    {
                        using (BinaryReader sr = new BinaryReader(zis))
                        {
                            // The count comes from the payload, and each entry's ExecutionTime is
                            // written back onto the caller's query at the same index.
                            int count = sr.ReadInt32();
                            _rs = new BaseObjectList[count];
                            for (int i = 0; i < count; i++)
                            {
                                query_list[i].ExecutionTime = sr.ReadInt32();
                                _rs[i] = new BaseObjectList();
                                _rs[i].Read(sr);
                            }
                        }
                    }
                }
                return _rs;
            }else
            {
                return null;
            }
        }

        /// <summary>
        /// Fetches one page, with the page number counted from zero; for example page 2 of size 10
        /// covers rows 21 to 30. A null payload gives an empty list.
        /// </summary>
        public BaseObjectList Run(int pageNumber, int pageSize)
        {
            byte[] srep = (byte[])this.Run(Command.QueryRowsPage, pageNumber, pageSize);
            BaseObjectList _rs = new BaseObjectList();
            if (srep != null)
            {
                using (MemoryStream ms = new MemoryStream(srep))
                {
                    using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(ms))
                    {
                        using (BinaryReader sr = new BinaryReader(zis))
                        {
                            this.ExecutionTime = sr.ReadInt32();
                            _rs.Read(sr);
                        }
                    }
                }
            }

            return _rs;
        }

        /// <summary>
        /// Fetches one page and the total number of matching rows. all_row_count stays 0 and the
        /// result is null when the reply is not an object array or is empty.
        /// </summary>
        public BaseObjectList Run(int pageNumber, int pageSize, out int all_row_count)
        {
            all_row_count = 0;
            object[] o = this.Run(Command.QueryRowsPageWithSize, pageNumber, pageSize) as object[];
            if (o == null || o.Length == 0)
            {
                return null;
            }

            if (o[1] != null)
            {
                // Element 1 holds the total from the separate COUNT query; element 0 holds the
                // compressed page.
                all_row_count = (int)o[1];
            }

            BaseObjectList _rs = new BaseObjectList();
            byte[] srep = (byte[])o[0];
            if (srep != null)
            {
                using (MemoryStream ms = new MemoryStream(srep))
                {
                    using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(ms))
                    {
                        using (BinaryReader sr = new BinaryReader(zis))
                        {
                            this.ExecutionTime = sr.ReadInt32();
                            _rs.Read(sr);
                        }
                    }
                }
            }

            return _rs;
        }

        /// <summary>
        /// 返回要查询对象的SQL语句
        /// </summary>
        /// <returns></returns>
        public override string RunToSqlCommandText()
        {
            // Assembles the SELECT text in this order: SQLBefore, SELECT, DISTINCT, TOP, columns,
            // FROM, join text, WHERE, GROUP BY, ORDER BY and, for SQLite, limit. The text is
            // returned before PrepareCommandText runs.
            string groupBy = GroupByCollection.ToString(this.GroupBy);
            string orderBy = OrderByCollection.ToString(this.OrderBy);

            string columns_sql = null;

            // The loop stops at the first database column, so tmp_count ends up 0 or 1 and only
            // tells whether any attribute is a database column.
            int tmp_count = 0;
            for (int loop = 0; loop < this.Attributes.Count; loop++)
            {
                if (this.Attributes[loop].IsDataBaseColumn)
                {
                    tmp_count++;
                    break;
                }
            }

            // The attributes alone form the column list when there is a GROUP BY, when primary key
            // reading is off, or when attributes exist but none is a database column; otherwise
            // the primary key column of ObjectType is combined with them.
            if (!string.IsNullOrEmpty(groupBy) || (!EnableGetPrimaryKeyField) || (tmp_count == 0 && this.Attributes.Count > 0))
            {
                columns_sql = AttributesCollection.GetFormatSql(this.Attributes);
            }
            else if (this.ObjectType != null)
            {
                // A new instance of ObjectType is made only to read its PrimaryKeyName, so
                // ObjectType must have a public parameterless constructor and derive from
                // BaseObject.
                BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);

                columns_sql = AttributesCollection.GetOrCreateFormatSql(new Column(tmpO.PrimaryKeyName, this), this.Attributes);
            }

            // A non-empty _Condition collection takes precedence over the Criterion string; the
            // same rule is used by every builder here.
            string _Criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : this.Criterion);
            string topSql = null;
            if (this.Top > 0)
            {
                topSql = "TOP " + this.Top.ToString() + " ";
            }

            // An empty column list becomes "*", so the statement is still valid SQL.
            if (string.IsNullOrEmpty(columns_sql.Trim()))
                columns_sql = "*";

            string sqlString = this.SQLBefore + " SELECT " + (this.Distinct ? "DISTINCT " : "") + topSql + " " + columns_sql;
            if (!string.IsNullOrEmpty(this.FromSQLText))
            {
                sqlString += " FROM ";
                // Text starting with "(" is used as a subquery as it stands; any other text is
                // bracketed as a single table name.
                if (this.FromSQLText.StartsWith("("))
                {
                    sqlString = sqlString + this.FromSQLText + " ";
                }
                else
                {
                    sqlString = sqlString + "[" + this.FromSQLText + "] ";
                }
                sqlString = sqlString + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
            }else  if (this.FromSQLQuery != null)
            {
                sqlString = sqlString + " FROM (" + this.FromSQLQuery.RunToSqlCommandText() + ") ";
                sqlString = sqlString + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
            }
            else if (this.ObjectType != null)
            {
                // With no FROM text or nested query, the table comes from ObjectType, followed by
                // the alias and a lock hint: UPDLOCK when Lock is set, otherwise NOLOCK.
                BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
                sqlString = sqlString + " FROM " + tmpO.TableName + " ";
                sqlString = sqlString + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                sqlString = sqlString + " " + (this.Lock ? "WITH (UPDLOCK)" : "WITH (NOLOCK)") + (this.Top == 1 ? "" : "") + " ";
            }

            // Join text from _Condition goes right after the FROM source and before WHERE.
            sqlString += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");

            if (!string.IsNullOrEmpty(_Criterion))
            {
                sqlString = sqlString + " WHERE " + _Criterion + " ";
            }

            if (!string.IsNullOrEmpty(groupBy))
            {
                sqlString = sqlString + " GROUP BY " + groupBy + " ";
            }

            if (orderBy != null && orderBy.Length > 0)
            {
                sqlString = sqlString + " ORDER BY " + orderBy + " ";
            }

            // For SQLite the row limit is also appended as a LIMIT clause at the end.
            if (Top > 0 && Configuration.IsSQLite)
            {
                sqlString = sqlString + " limit " + Top.ToString() + " ";
            }

            return sqlString;
        }


        /// <summary>
        /// 本方法必须是线程安全
        /// 返回要查询的对象的记录数
        /// </summary>
        /// <returns></returns>
        private int QueryRowsCountLocal()
        {
            // Counts matching rows with COUNT(*), using the same FROM, join and WHERE rules as
            // RunToSqlCommandText but with no ORDER BY or GROUP BY; it needs ObjectType when no
            // FROM text or nested query is set.
            string _sqlstr = "";
            DbConnection conn = null;
            try
            {
                string _Criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : this.Criterion);
                _sqlstr = this.SQLBefore + " SELECT COUNT(*) ";
                if (!string.IsNullOrEmpty(this.FromSQLText))
                {
                    _sqlstr += " FROM ";
                    if (this.FromSQLText.StartsWith("("))
                    {
                        _sqlstr = _sqlstr + this.FromSQLText + " ";
                    }
                    else
                    {
                        _sqlstr = _sqlstr + "[" + this.FromSQLText + "] ";
                    }
                    _sqlstr = _sqlstr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else if (this.FromSQLQuery != null)
                {
                    _sqlstr = _sqlstr + " FROM (" + this.FromSQLQuery.RunToSqlCommandText() + ") ";
                    _sqlstr = _sqlstr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else
                {
                    BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
                    _sqlstr = _sqlstr + " FROM " + tmpO.TableName + " ";
                    _sqlstr = _sqlstr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                    _sqlstr = _sqlstr + " " + (this.Lock ? "WITH (UPDLOCK)" : "WITH (NOLOCK)") + " ";
                }

                _sqlstr += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");

                if (!string.IsNullOrEmpty(_Criterion))
                {
                    _sqlstr = _sqlstr + " WHERE " + _Criterion + " ";
                }

                // PrepareCommandText is given the text by reference before the command is made;
                // the parameters it returns are added after CriteriaParameters.
                List<DbParameter> criterion_parameters = this.PrepareCommandText(ref _sqlstr);

                // This path uses OpenConnection and CloseConnection on the connection itself, not
                // the locking pair used by the row queries.
                conn = Configuration.OpenConnection();
                DbCommand cmd = Configuration.CreateCommand(null, conn);

                cmd.CommandText = _sqlstr;

                List<DbParameter> pps = this.CriteriaParameters;
                if (pps != null)
                    cmd.Parameters.AddRange(pps.ToArray());
                cmd.Parameters.AddRange(criterion_parameters.ToArray());

                cmd.Connection = conn;

                // The scalar is converted through its string form, so any numeric type the
                // provider returns parses to int.
                int ret = int.Parse(cmd.ExecuteScalar().ToString());

                cmd.Cancel();

                return ret;
            }
            catch (Exception ex)
            {
                // Any failure is rethrown with the SQL text as the message and the original
                // exception as the inner one.
                throw new Exception(_sqlstr, ex);
            }
            finally
            {
                // Errors while closing are ignored, so they cannot hide the exception from the try
                // block.
                try
                {
                    Configuration.CloseConnection(conn);
                    conn = null;
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// 本方法必须是线程安全
        /// </summary>
        /// <returns></returns>
        private BaseObjectList RunLocal()
        {
            BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
            BaseObjectList _rs = new BaseObjectList();

            DbConnection conn = null;

            // The SQL text is built and prepared before the locked connection is opened, so an
            // error in building it does not reach the execution block.
            string _sqlstr = this.RunToSqlCommandText();

            List<DbParameter> criterion_parameters = this.PrepareCommandText(ref _sqlstr);

            try
            {

                // Opened with the lock; CloseConnectionWithUnLock in the finally block releases it
                // whether the query succeeds or fails.
                conn = Configuration.OpenConnectionWithLock();
                DbCommand cmd = Configuration.CreateCommand(null, conn);

                cmd.CommandText = _sqlstr;
                List<DbParameter> pps = this.CriteriaParameters;
                if (pps != null)
                    cmd.Parameters.AddRange(pps.ToArray());
                cmd.Parameters.AddRange(criterion_parameters.ToArray());

                cmd.Connection = conn;

                // Only ExecuteReader is timed, so ExecutionTime leaves out the reading and loading
                // of rows.
                uint tc = Windows.Forms.Win32.GetTickCount();
                // With SequentialAccess each row's columns are read in ordinal order, so
                // BaseObject.Load must read them in the order the SELECT lists them.
                System.Data.Common.DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess);
                this.ExecutionTime = (int)(Windows.Forms.Win32.GetTickCount() - tc);

                while (reader.Read())
                {
                    _rs.Add(BaseObject.Load(this.ObjectType, this.Attributes, reader));
                }
                cmd.Cancel();
                reader.Close();

                // PostLoad runs only after every row is loaded and the reader is closed, so it can
                // work on the complete list.
                for (int loop = 0; loop < _rs.Count; loop++)
                {
                    _rs[loop].PostLoad(this.Attributes);
                }
                return _rs;
            }
            catch (Exception ex)
            {
                throw new Exception(_sqlstr, ex);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnectionWithUnLock();
                }
                catch
                {

                }
            }
        }

        /// <summary>
        /// Chooses a paging strategy from Configuration: ROW_NUMBER for SQL Server, LIMIT/OFFSET
        /// for SQLite, otherwise the TOP and NOT IN form built below.
        /// </summary>
        private BaseObjectList RunLocal(int pageNumber, int pageSize)
        {
            if (Configuration.IsSqlServer)
            {
                return this.RunLocalSQL2005(pageNumber, pageSize);
            }
            else if (Configuration.IsSQLite)
            {
                return this.RunLocalSQLite(pageNumber, pageSize);
            }

            BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
            BaseObjectList _rs = new BaseObjectList();

            string _sqlstr = null;

            DbConnection conn = null;

            try
            {

                string flds = AttributesCollection.GetOrCreateFormatSql(new Column(tmpO.PrimaryKeyName, this), this.Attributes);
                string orderBy = OrderByCollection.ToString(this.OrderBy);

                string _Criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : this.Criterion);

                // skipStr selects the primary keys of every row before the page: TOP (pageSize ×
                // pageNumber), for example TOP 20 for page 2 of size 10.
                string skipStr = " SELECT " + (this.Distinct ? "DISTINCT " : "") + "TOP " + (pageSize * pageNumber).ToString() + " " + new Column(tmpO.PrimaryKeyName, this).NameForSql;

                if (!string.IsNullOrEmpty(this.FromSQLText))
                {
                    skipStr += " FROM ";
                    if (this.FromSQLText.StartsWith("("))
                    {
                        skipStr = skipStr + this.FromSQLText + " ";
                    }
                    else
                    {
                        skipStr = skipStr + "[" + this.FromSQLText + "] ";
                    }
                    skipStr = skipStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else if (this.FromSQLQuery != null)
                {
                    skipStr = skipStr + " FROM (" + this.FromSQLQuery.RunToSqlCommandText() + ") ";
                    skipStr = skipStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else
                {
                    skipStr = skipStr + " FROM [" + tmpO.TableName + "] ";
                    skipStr = skipStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                    skipStr = skipStr + " " + (this.Lock ? "WITH (UPDLOCK)" : "WITH (NOLOCK)") + " ";
                }

                skipStr += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");
                if (!string.IsNullOrEmpty(_Criterion))
                {
                    skipStr = skipStr + " WHERE " + _Criterion + " ";
                }

                if (orderBy != null && orderBy.Length > 0)
                {
                    skipStr = skipStr + " ORDER BY " + orderBy + " ";
                }

                // tmpStr selects the rows up to the end of the page: TOP (pageSize × (pageNumber +
                // 1)), for example TOP 30 for page 2 of size 10.
                string tmpStr = " SELECT " + (this.Distinct ? "DISTINCT " : "") + "TOP " + (pageSize * (pageNumber + 1)).ToString() + " " + flds + " ";

                if (!string.IsNullOrEmpty(this.FromSQLText))
                {
                    tmpStr += " FROM ";
                    if (this.FromSQLText.StartsWith("("))
                    {
                        tmpStr = tmpStr + this.FromSQLText + " ";
                    }
                    else
                    {
                        tmpStr = tmpStr + "[" + this.FromSQLText + "] ";
                    }
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else if (this.FromSQLQuery != null)
                {
                    tmpStr = tmpStr + " FROM (" + this.FromSQLQuery.RunToSqlCommandText() + ") ";
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else
                {
                    tmpStr = tmpStr + " FROM [" + tmpO.TableName + "] ";
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                    tmpStr = tmpStr + " " + (this.Lock ? "WITH (UPDLOCK)" : "WITH (NOLOCK)") + " ";
                }

                tmpStr += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");
                if (!string.IsNullOrEmpty(_Criterion))
                {
                    tmpStr = tmpStr + " WHERE " + _Criterion + " ";
                }

                if (orderBy != null && orderBy.Length > 0)
                {
                    tmpStr = tmpStr + " ORDER BY " + orderBy + " ";
                }

                _sqlstr = this.SQLBefore;

                // Page 0 has no rows to skip, so tmpStr alone is used; for example page 0 of size
                // 10 is just TOP 10.
                if (pageNumber == 0)
                {
                    _sqlstr += tmpStr;
                }
                else
                {
                    // Later pages keep the rows of tmpStr whose key is not in skipStr; with page 2
                    // of size 10 the first 30 rows minus the first 20 leave rows 21 to 30.
                    _sqlstr = _sqlstr + " SELECT * FROM (" + tmpStr + ") tmpTable WHERE " + tmpO.PrimaryKeyName + " NOT IN (" + skipStr + ")";
                }

                List<DbParameter> criterion_parameters = this.PrepareCommandText(ref _sqlstr);

                // The final SQL text is written to the console before it is executed.
                Console.WriteLine(_sqlstr);

                conn = Configuration.OpenConnectionWithLock();
                DbCommand cmd = Configuration.CreateCommand(null, conn);

                cmd.CommandText = _sqlstr;
                List<DbParameter> pps = this.CriteriaParameters;
                if (pps != null)
                    cmd.Parameters.AddRange(pps.ToArray());
                cmd.Parameters.AddRange(criterion_parameters.ToArray());

                cmd.Connection = conn;

                uint tc = Windows.Forms.Win32.GetTickCount();
                DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess);
                this.ExecutionTime = (int)(Windows.Forms.Win32.GetTickCount() - tc);
                while (reader.Read())
                {
                    Console.WriteLine(reader.Depth.ToString());
                    _rs.Add(BaseObject.Load(this.ObjectType, this.Attributes, reader));
                }

                cmd.Cancel();
                reader.Close();

                for (int loop = 0; loop < _rs.Count; loop++)
                {
                    _rs[loop].PostLoad(this.Attributes);
                }
                return _rs;
            }
            catch (Exception ex)
            {
                throw new Exception(_sqlstr, ex);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnectionWithUnLock();
                    conn = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Pages with a common table expression: MyTableResult numbers the matching primary keys
        /// with ROW_NUMBER, and the outer SELECT joins the FROM source back to it and keeps one
        /// page of numbers.
        /// </summary>
        private BaseObjectList RunLocalSQL2005(int pageNumber, int pageSize)
        {
            BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
            BaseObjectList _rs = new BaseObjectList();

            string _sqlstr = null;

            DbConnection conn = null;

            try
            {
                // tmp_Attributes, from Attributes.Clone(), is the collection whose QueryAlias
                // values are filled in and which formats the select list; BaseObject.Load still
                // gets this.Attributes.
                AttributesCollection tmp_Attributes = this.Attributes.Clone();
                for (int loop = 0; loop < tmp_Attributes.Count; loop++)
                {
                    if (string.IsNullOrEmpty(tmp_Attributes[loop].QueryAlias) && tmp_Attributes[loop].IsDataBaseColumn)
                    {
                        tmp_Attributes[loop].QueryAlias = this.TableAlias;
                    }
                }

                string flds = AttributesCollection.GetOrCreateFormatSql(new Column(tmpO.PrimaryKeyName, this), tmp_Attributes);
                string orderBy = OrderByCollection.ToString(this.OrderBy);

                string _Criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : this.Criterion);

                string from_sql = "";
                if (!string.IsNullOrEmpty(this.FromSQLText))
                {
                    if (this.FromSQLText.StartsWith("("))
                    {
                        from_sql = from_sql + this.FromSQLText + " ";
                    }
                    else
                    {
                        from_sql = from_sql + "[" + this.FromSQLText + "] ";
                    }
                    from_sql = from_sql + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else if (this.FromSQLQuery != null)
                {
                    from_sql = from_sql + "[" + this.FromSQLQuery.RunToSqlCommandText() + "] ";
                    from_sql = from_sql + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else
                {
                    from_sql = from_sql + "[" + tmpO.TableName + "] ";
                    from_sql = from_sql + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                    from_sql = from_sql + " " + (this.Lock ? "WITH (UPDLOCK)" : "WITH (NOLOCK)") + " ";
                }

                // The rows are numbered in ORDER BY order when one is set, otherwise by the
                // primary key column.
                string flds1 = " " + new Column(tmpO.PrimaryKeyName, this).ToString();
                if ((orderBy != null && orderBy.Length > 0))
                {
                    flds1 = " " + orderBy + " ";
                }

                _sqlstr = this.SQLBefore;
                _sqlstr += "WITH MyTableResult AS ";
                _sqlstr += "( ";
                _sqlstr += "SELECT ROW_NUMBER() OVER(ORDER BY ";
                _sqlstr += " " + flds1 + " ";
                _sqlstr += ") AS RowNumber, " + new Column(tmpO.PrimaryKeyName, this).ToString() + " ";

                _sqlstr += " FROM " + from_sql;

                _sqlstr += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");
                if (!string.IsNullOrEmpty(_Criterion))
                {
                    _sqlstr = _sqlstr + " WHERE " + _Criterion + " ";
                }
                _sqlstr += ") ";
                _sqlstr += " ";

                _sqlstr += "SELECT " + (this.Distinct ? "DISTINCT " : "") + " " + flds + " ";
                _sqlstr += "FROM " + from_sql + " MyTable ";
                _sqlstr += "INNER JOIN MyTableResult ON MyTable." + tmpO.PrimaryKeyName + " = MyTableResult." + new Column(tmpO.PrimaryKeyName, this).ToString() + " ";
            
                // RowNumber starts at 1, so page 2 of size 10 keeps RowNumber greater than 20 and
                // up to 30.
                _sqlstr += "WHERE RowNumber > " + pageNumber * pageSize + " AND RowNumber <= " + (pageNumber + 1) * pageSize + " ";


                // ORDER BY is repeated on the outer SELECT because the join does not keep the
                // numbering order.
                if (!string.IsNullOrEmpty(orderBy))
                {
                    _sqlstr += " ORDER BY " + orderBy + " ";
                }

                List<DbParameter> criterion_parameters = this.PrepareCommandText(ref _sqlstr);

                Console.WriteLine(_sqlstr);

                conn = Configuration.OpenConnectionWithLock();
                DbCommand cmd = Configuration.CreateCommand(null, conn);

                cmd.CommandText = _sqlstr;
                List<DbParameter> pps = this.CriteriaParameters;
                if (pps != null)
                    cmd.Parameters.AddRange(pps.ToArray());
                cmd.Parameters.AddRange(criterion_parameters.ToArray());

                cmd.Connection = conn;

                uint tc = Windows.Forms.Win32.GetTickCount();
                DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess);
                this.ExecutionTime = (int)(Windows.Forms.Win32.GetTickCount() - tc);

                while (reader.Read())
                {
                    Console.WriteLine(reader.Depth.ToString());
                    _rs.Add(BaseObject.Load(this.ObjectType, this.Attributes, reader));
                }

                cmd.Cancel();
                reader.Close();

                for (int loop = 0; loop < _rs.Count; loop++)
                {
                    _rs[loop].PostLoad(this.Attributes);
                }
                return _rs;
            }
            catch (Exception ex)
            {
                throw new Exception(_sqlstr, ex);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnectionWithUnLock();
                    conn = null;
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Pages with LIMIT and OFFSET. Unlike the other builders it adds no join text from
        /// _Condition and no lock hint.
        /// </summary>
        private BaseObjectList RunLocalSQLite(int pageNumber, int pageSize)
        {
            BaseObject tmpO = (BaseObject)Activator.CreateInstance(this.ObjectType);
            BaseObjectList _rs = new BaseObjectList();

            string _sqlstr = null;

            DbConnection conn = null;

            try
            {

                string flds = AttributesCollection.GetOrCreateFormatSql(new Column(tmpO.PrimaryKeyName, this), this.Attributes);
                string orderBy = OrderByCollection.ToString(this.OrderBy);

                string _Criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : this.Criterion);

                string tmpStr = "";

                if (!string.IsNullOrEmpty(this.FromSQLText))
                {
                    if (this.FromSQLText.StartsWith("("))
                    {
                        tmpStr = tmpStr + this.FromSQLText + " ";
                    }
                    else
                    {
                        tmpStr = tmpStr + "[" + this.FromSQLText + "] ";
                    }
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else if (this.FromSQLQuery != null)
                {
                    tmpStr = tmpStr + "[" + this.FromSQLQuery.RunToSqlCommandText() + "] ";
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }
                else
                {
                    tmpStr = tmpStr + "[" + tmpO.TableName + "] ";
                    tmpStr = tmpStr + (string.IsNullOrEmpty(this.TableAlias) ? "" : " " + this.TableAlias) + " ";
                }

                _sqlstr = this.SQLBefore;

                _sqlstr += " SELECT " + (this.Distinct ? "DISTINCT " : "") + " " + flds + " ";
                _sqlstr += " FROM " + tmpStr + " ";

                if (!string.IsNullOrEmpty(_Criterion))
                {
                    _sqlstr = _sqlstr + " WHERE " + _Criterion + " ";
                }

                if ((orderBy != null && orderBy.Length > 0))
                {
                    _sqlstr = _sqlstr + " ORDER BY " + orderBy + " ";
                }

                // For example page 2 of size 10 gives "limit 10 OFFSET 20", which is rows 21 to
                // 30.
                _sqlstr += " limit " + pageSize.ToString() + " OFFSET " + pageNumber * pageSize + " ";

                List<DbParameter> criterion_parameters = this.PrepareCommandText(ref _sqlstr);

                Console.WriteLine(_sqlstr);

                conn = Configuration.OpenConnectionWithLock();
                DbCommand cmd = Configuration.CreateCommand(null, conn);

                cmd.CommandText = _sqlstr;
                List<DbParameter> pps = this.CriteriaParameters;
                if (pps != null)
                    cmd.Parameters.AddRange(pps.ToArray());
                cmd.Parameters.AddRange(criterion_parameters.ToArray());

                cmd.Connection = conn;

                uint tc = Windows.Forms.Win32.GetTickCount();
                DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SequentialAccess);
                this.ExecutionTime = (int)(Windows.Forms.Win32.GetTickCount() - tc);

                while (reader.Read())
                {
                    Console.WriteLine(reader.Depth.ToString());
                    _rs.Add(BaseObject.Load(this.ObjectType, this.Attributes, reader));
                }

                cmd.Cancel();
                reader.Close();

                for (int loop = 0; loop < _rs.Count; loop++)
                {
                    _rs[loop].PostLoad(this.Attributes);
                }
                return _rs;
            }
            catch (Exception ex)
            {
                throw new Exception(_sqlstr, ex);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnectionWithUnLock();
                    conn = null;
                }
                catch
                {
                    
                }
            }
        }

        /// <summary>
        /// 返回Query的字符串对象
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // Serves as the cache key for RunCache; every occurrence of the TableAlias text is
            // removed from the generated SQL, so queries that differ only in alias give the same
            // string.
            string str = this.RunToSqlCommandText();
            return string.IsNullOrEmpty(this.TableAlias) ? str : str.Replace(this.TableAlias, "");
        }

        /// <summary>
        /// The numbers match the cases in RunLocal(object), which reads element 0 of its argument
        /// array as one of these values.
        /// </summary>
        private enum Command
        {
            QueryRowsCount = 0,
            QueryRows = 1,
            QueryRowsPage = 2,
            QueryRowsPageWithSize = 3,
            QueryPackage = 4,
        }
    }
}
