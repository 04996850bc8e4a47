/*
 * Runs database and table administration requests: creating, dropping, backing up, listing,
 * restoring and shrinking a database, checking or emptying a domain type's table, executing
 * multi-batch SQL text, and unloading the web AppDomain. Each public method packs a Processor
 * code, plus a string for some codes, into an object[] for Run, and RunLocal reads that same
 * layout and dispatches to a private Run* method. Most Run* methods branch on
 * Configuration.IsSqlServer, IsSQLite or neither, open a connection through Configuration, execute
 * text and close it in finally. The SQLite backup, list, restore and drop paths work on the
 * database file whose path is cut out of the connection string.
 */
using System;
using Torbetra;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Caching;
using System.Runtime.Serialization;
using System.IO;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 实现了数据库特定查询的执行请求
    /// </summary>
    [Serializable]
    public class DataBaseQuery : BaseQuery
    {
        #region Constructors

        /// <summary>
        /// 初始化 <see cref="DataBaseQuery"/> 类的新实例
        /// </summary>
        public DataBaseQuery()
        {
        }

        /// <summary>
        /// 跟序列化和远程处理相关联,初始化 <see cref="DataBaseQuery"/> 类的新实例
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DataBaseQuery(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// 初始化 <see cref="DataBaseQuery"/> 类的新实例
        /// </summary>
        /// <param name="objectType">域对象类型</param>
        public DataBaseQuery(Type objectType)
        {
            // Table-level requests create an instance of this type with Activator only to read its
            // TableName, so the type needs a public parameterless constructor and must be set
            // before IsTableExist or DeleteTable runs.
            ObjectType = objectType;
        }

        #endregion

        #region called by local query - Member of BaseQuery

        /// <summary>
        /// 由本地数据访问调用,访问数据库服务器
        /// DataBaseQuery特有操作分类
        /// </summary>
        private enum Processor
        {
            /// <summary>
            /// 指定了数据表是否已存在的查询
            /// </summary>
            IsTableExist = 0,
            /// <summary>
            /// 执行创建数据库表的查询请求
            /// </summary>
            CreateTable = 1,
            /// <summary>
            /// 执行删除数据库表的查询请求
            /// </summary>
            DeleteTable = 2,
            /// <summary>
            /// 修改数据表结构
            /// </summary>
            AlterTable = 3,
            /// <summary>
            /// 执行全功能的数据管理语句
            /// </summary>
            ExecuteSql = 4,
            /// <summary>
            /// 重启服务
            /// </summary>
            RestartWebApplication = 5,
            /// <summary>
            /// 压缩数据库
            /// </summary>
            ShrinkDataBase = 6,
            /// <summary>
            /// 创建空数据库
            /// </summary>
            CreateDataBase = 7,
            /// <summary>
            /// 删除数据库
            /// </summary>
            DropDataBase = 8,
            /// <summary>
            /// 备份数据库
            /// </summary>
            BackUpDataBase = 9,
            /// <summary>
            /// 备份数据库列表
            /// </summary>
            GetBackUpList = 10,
            /// <summary>
            /// 恢复数据库
            /// </summary>
            RestoreDataBase = 11
        }

        /// <summary>
        /// 执行对数据的本地数据库的操作
        /// 仅由本地调用，服务器代理端不要直接调用
        /// </summary>
        /// <param name="_obj">交换对象</param>
        /// <returns>查询结果</returns>
        public override object RunLocal(object _obj)
        {
            // A null request yields null; otherwise element 0 must be a boxed Processor, and for
            // ExecuteSql, DropDataBase, CreateDataBase, BackUpDataBase and RestoreDataBase element
            // 1 must be a string or null, or the casts throw.
            if (_obj == null) return null;

            object[] data = (object[])_obj;
            // Codes outside the enum fall to default and return null.
            switch ((Processor)data[0])
            {
                case Processor.IsTableExist: return RunIsTableExist();
                case Processor.CreateTable: return RunCreateTable();
                case Processor.DeleteTable: return RunDeleteTable();
                case Processor.AlterTable: return RunAlterTable();
                case Processor.ExecuteSql: return RunExecuteSql((string)data[1]);
                case Processor.ShrinkDataBase: return RunShrinkDataBase();
                // Unloading the AppDomain has no result, so null is returned and
                // RestartWebApplication discards it.
                case Processor.RestartWebApplication: RunRestartWebApplication(); return null;
                case Processor.DropDataBase: return RunDropDataBase((string)data[1]);
                case Processor.CreateDataBase: return RunCreateDataBase((string)data[1]);
                case Processor.BackUpDataBase: return RunBackUpDataBase((string)data[1]);
                case Processor.GetBackUpList: return RunGetBackUpList();
                case Processor.RestoreDataBase: return RunRestoreDataBase((string)data[1]);
                default: return null;
            }
        }

        #endregion

        #region Usage Simple

        /// <summary>
        /// 创建空数据库
        /// </summary>
        /// <param name="db_name">数据库名</param>
        /// <returns>创建成功，则为True</returns>
        public bool CreateDataBase(string db_name)
        {
            // Each wrapper below unboxes Run's result to the type its matching Run* method
            // returns, so the casts here and the switch in RunLocal must stay in step.
            return (bool)Run(new object[] { Processor.CreateDataBase, db_name });
        }
        /// <summary>
        /// 删除数据库
        /// </summary>
        /// <param name="db_name">数据库名</param>
        /// <returns></returns>
        public bool DropDataBase(string db_name)
        {
            return (bool)Run(new object[] { Processor.DropDataBase, db_name });
        }

        /// <summary>
        /// 备份数据库,说明：备份数据库不能包含目录分隔符，只能是数据库名
        /// 如果有扩展名，扩展名将成为数据库名的一部分
        /// 同名数据库将被覆盖
        /// </summary>
        /// <param name="bk_name">备份名(备份到当前数据库所在目录)</param>
        public bool BackUpDataBase(string bk_name)
        {
            return (bool)Run(new object[] { Processor.BackUpDataBase, bk_name });
        }
        /// <summary>
        /// 获取备份数据库列表，用分号分割
        /// </summary>
        /// <returns></returns>
        public string GetBackUpList()
        {
            // Non-SQLite providers give null; SQLite gives a possibly empty list in which every
            // name is followed by ';'.
            return (string)Run(new object[] { Processor.GetBackUpList });
        }
        /// <summary>
        /// 恢复数据库
        /// 说明：数据库必须是由BackUpDataBase生成
        /// 恢复的数据库不能在使用当中，即不能有活动的DataBase Object对象存在
        /// </summary>
        /// <param name="bk_name">从此备份恢复数据(不含扩展名，自动在原路径加扩展名)</param>
        /// <returns>非SQLite数据库返回false,否则返回true</returns>
        public bool RestoreDataBase(string bk_name)
        {
            return (bool)Run(new object[] { Processor.RestoreDataBase, bk_name });
        }
        /// <summary>
        /// 压缩数据库
        /// 一般而言，数据库删除记录不会压缩数据库，数据库文件会变得更大
        /// 中间会空许多用于存放数据的页，压缩数据库会使得存放数据的页连续
        /// 这样，访问数据时的性能会好一些，数据库文件也会变得更小
        /// 对SQLite数据库,压缩功能尚末实现，不会报错，直接成功返回
        /// </summary>
        /// <returns>数据库经常使用才会做这种操作，频率过高将降低性能</returns>
        public bool ShrinkDataBase()
        {
            return (bool)Run(new object[] { Processor.ShrinkDataBase });
        }
        /// <summary>
        /// 指定了数据表是否已存在
        /// </summary>
        /// <returns>不存在则返回false</returns>
        public bool IsTableExist()
        {
            return (bool)Run(new object[] { Processor.IsTableExist });
        }
        /// <summary>
        /// 根据域对象创建数据库表
        /// </summary>
        /// <returns>创建成功，则为True</returns>
        public bool CreateTable()
        {
            return (bool)Run(new object[] { Processor.CreateTable });
        }
        /// <summary>
        /// 打开一张数据表以修改
        /// 当数据类发现了变化，可将打开的表修改一下
        /// ！未实现功能
        /// </summary>
        /// <returns>修改成功，则为True</returns>
        public bool AlterTable()
        {
            return (bool)Run(new object[] { Processor.AlterTable });
        }
        /// <summary>
        /// 删除一张数据表
        /// </summary>
        /// <returns>删除成功，则为True</returns>
        public bool DeleteTable()
        {
            return (bool)Run(new object[] { Processor.DeleteTable });
        }

        /// <summary>
        /// 根据数据库查询语言执行查询请求
        /// sqlserver与sqlite方言不同，请注意
        /// 支持commands中以go分行的写法
        /// 一次执行多个命令，如多条插入语句，可用go分行，也可分句，分句 是指用;分开的每个子语句，
        /// DML语句不需要注意，DDL语句要分行(如create view等，因为其子句用;结尾的)
        /// </summary>
        /// <param name="str_commands">数据库查询语句,数据库查询语言</param>
        /// <returns>通知数据库后，该数据库所影响的行数</returns>
        public int ExecuteSql(string str_commands)
        {
            // The result is the sum of the rows affected over every batch that was executed.
            return (int)Run(new object[] { Processor.ExecuteSql, str_commands });
        }
        /// <summary>
        /// 卸载当前的AppDomain,使Web应用程序重启
        /// </summary>
        public void RestartWebApplication()
        {
            Run(new object[] { Processor.RestartWebApplication });
        }
        #endregion

        #region Implement Original

        bool RunIsTableExist()
        {
            BaseObject obj = (BaseObject)Activator.CreateInstance(ObjectType);
            DbConnection cn1 = null;

            try
            {
                if (Configuration.IsSqlServer)
                {
                    #region
                    // OBJECT_ID(name,'U') yields NULL when no user table of that name exists;
                    // ExecuteScalar then returns DBNull, whose ToString is empty, so the check
                    // below returns false.
                    string str_query_is_table_exits_language = string.Format("SELECT OBJECT_ID('{0}','U')", obj.TableName);

                    cn1 = Configuration.OpenConnection();

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_query_is_table_exits_language;

                    // CriteriaParameters from the base query are attached only when they have been
                    // set.
                    if (CriteriaParameters != null)
                        cmd1.Parameters.AddRange(CriteriaParameters.ToArray());

                    cmd1.Connection = cn1;

                    // do query
                    string str_result = cmd1.ExecuteScalar().ToString();

                    // When an id comes back, neither return fires and control continues past the
                    // SQLite block into the generic probe below, whose outcome decides the result.
                    if (str_result != null)
                        if (str_result == "NULL" || str_result.ToLower() == "") return false;
                    #endregion
                }
                if (Configuration.IsSQLite)
                {
                    #region
                    // Any error while counting, such as a missing table, is caught and reported as
                    // false; a successful count returns true without reading the number.
                    string str_query_is_table_exits_language = "SELECT COUNT(*) FROM " + obj.TableName + " LIMIT 1";

                    cn1 = Configuration.OpenConnection();

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_query_is_table_exits_language;

                    cmd1.Connection = cn1;

                    // do query
                    try
                    {
                        cmd1.ExecuteNonQuery();
                        return true;
                    }
                    catch
                    {
                        return false;
                    }
                    #endregion
                }

                #region
                // Generic probe for other providers, and for SQL Server once OBJECT_ID returned an
                // id: WHERE 1=0 reads no rows, so the statement only succeeds or fails on whether
                // the table name resolves.
                string str_query_language = "SELECT 1 FROM " + obj.TableName + " WHERE 1=0";

                cn1 = Configuration.OpenConnection();

                DbCommand cmd2 = Configuration.CreateCommand(null, cn1);
                cmd2.CommandText = str_query_language;

                cmd2.Connection = cn1;

                // do query
                try
                {
                    cmd2.ExecuteNonQuery();
                    return true;
                }
                catch
                {
                    return false;
                }
                #endregion
            }
            catch (Exception ee)
            {
                // Failures outside the inner probes, such as a failing OpenConnection or Activator
                // call, propagate to the caller.
                throw ee;
            }
            finally
            {
                // Closing is attempted on every exit path, and any error from it is swallowed so
                // it cannot replace the method's result or exception.
                try
                {
                    Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }

        bool RunCreateTable()
        {
            return false;
        }

        bool RunAlterTable()
        {
            return false;
        }

        bool RunDeleteTable()
        {
            BaseObject obj = (BaseObject)Activator.CreateInstance(ObjectType);
            DbConnection cn1 = null;

            try
            {
                // Every branch runs DELETE FROM on the table, which removes all rows but keeps the
                // table; the result is true only when at least one row was removed, so an already
                // empty table gives false.
                if (Configuration.IsSqlServer)
                {
                    #region
                    string str_drop_language = "DELETE FROM " + obj.TableName;

                    cn1 = Configuration.OpenConnection();

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_drop_language;

                    // Only the SQL Server and generic branches attach CriteriaParameters; the
                    // SQLite branch runs the statement without them.
                    if (CriteriaParameters != null)
                        cmd1.Parameters.AddRange(CriteriaParameters.ToArray());

                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
                else if (Configuration.IsSQLite)
                {
                    #region
                    string str_drop_language = "DELETE FROM " + obj.TableName;

                    cn1 = Configuration.OpenConnection();

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_drop_language;

                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
                else
                {
                    #region
                    string str_drop_language = "DELETE FROM " + obj.TableName;

                    cn1 = Configuration.OpenConnection();

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_drop_language;

                    if (CriteriaParameters != null)
                        cmd1.Parameters.AddRange(CriteriaParameters.ToArray());

                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }

        // Helper to create a new database.
        bool RunCreateDataBase(string db_name)
        {
            DbConnection cn1 = null;
            try
            {
                // The connection is opened before the statement is built because QuoteDataBaseName
                // takes the connection to quote the name for OleDb.
                if (Configuration.IsSqlServer)
                {
                    #region
                    cn1 = Configuration.OpenConnection();

                    string str_drop_language = "CREATE DATABASE " + QuoteDataBaseName(cn1, db_name);

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_drop_language;

                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
                else if (Configuration.IsSQLite)
                {
                    // For SQLite nothing is created, db_name is ignored and true is returned.
                    return true;
                }
                else
                {
                    #region
                    cn1 = Configuration.OpenConnection();

                    string str_drop_language = "CREATE DATABASE " + QuoteDataBaseName(cn1, db_name);

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = str_drop_language;
                    if (CriteriaParameters != null)
                        cmd1.Parameters.AddRange(CriteriaParameters.ToArray());

                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally
            {
                try
                {
                    // cn1 stays null on the SQLite path, so closing is only attempted once a
                    // connection was opened.
                    if (cn1 != null)
                        Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }

        bool RunDropDataBase(string db_name)
        {
            DbConnection cn1 = null;

            // FreeAllConnections runs before the drop on every provider path.
            Configuration.FreeAllConnections();

            try
            {
                if (Configuration.IsSqlServer)
                {
                    #region
                    cn1 = Configuration.OpenConnection();

                    string sql_drop = @"DROP DATABASE " + QuoteDataBaseName(cn1, db_name);

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = sql_drop;
                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
                else if (Configuration.IsSQLite)
                {
                    #region
                    // The file path is the connection-string text after the first '=' up to the
                    // next ';', e.g. Data Source=app.db;Version=3 gives app.db; db_name is not
                    // used here, and when the directory exists but the file does not, File.Delete
                    // does nothing and true is still returned.
                    File.Delete(Configuration.ConnectionString.Substring(Configuration.ConnectionString.IndexOf('=') + 1).Split(';')[0]);
                    return true;
                    #endregion
                }
                else// OleDb
                {
                    #region
                    cn1 = Configuration.OpenConnection();

                    string sql_drop = @"DROP DATABASE " + QuoteDataBaseName(cn1, db_name);

                    DbCommand cmd1 = Configuration.CreateCommand(null, cn1);
                    cmd1.CommandText = sql_drop;
                    if (CriteriaParameters != null)
                        cmd1.Parameters.AddRange(CriteriaParameters.ToArray());
                    cmd1.Connection = cn1;

                    return cmd1.ExecuteNonQuery() > 0;
                    #endregion
                }
            }
            catch (Exception ee)
            {
                throw ee;
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }
        // 按连接的提供程序给数据库名加上标识符引号
        private static string QuoteDataBaseName(DbConnection cn, string db_name)
        {
            // OleDb connections get quote characters from the provider through
            // OleDbCommandBuilder; every other connection gets brackets with each ']' doubled,
            // e.g. my]db becomes [my]]db].
            System.Data.OleDb.OleDbConnection oledb = cn as System.Data.OleDb.OleDbConnection;
            if (oledb != null)
                return new System.Data.OleDb.OleDbCommandBuilder().QuoteIdentifier(db_name, oledb);
            return "[" + db_name.Replace("]", "]]") + "]";
        }
        // 代码中以go分行,每行当作一个子语句,一个子语句当作一个查询请求 go用;的方式
        int RunExecuteSql(string str_commands)
        {
            DbConnection cn1 = null;
            string str_command = null;
            try
            {
                #region 把关键字进行拆分分别执行

                // Lines are buffered in temp, each followed by ';', until a line that is exactly
                // GO in any case with no surrounding spaces, or the end of the text; the buffer is
                // then executed as one command and total adds its ExecuteNonQuery count. E.g. the
                // lines INSERT a, INSERT b, GO, INSERT c run "INSERT a;INSERT b;;" and then
                // "INSERT c;;".
                int total = 0;
                // open connection
                cn1 = Configuration.OpenConnection();

                Regex reg_go = null;
                StringReader reader_str_commands = new StringReader(str_commands);
                StringBuilder temp = new StringBuilder();
                // Starting at empty rather than null lets the loop enter; ReadLine returning null
                // both ends the loop and flushes the last buffer.
                string str_line_commands = string.Empty;
                while (str_line_commands != null)
                {
                    str_line_commands = reader_str_commands.ReadLine();
                    if (str_line_commands == null
                        || str_line_commands.ToUpper() == "GO")
                    {
                        // BEGIN: 代码实现执行
                        if (temp.Length > 0)
                        {
                            str_command = temp.ToString();
                            str_command += ";";
                            // Rewrites for every provider: the literal /image/ becomes image, DROP
                            // VIEW statements that follow a semicolon run preceded by whitespace
                            // or the start are removed, and the whitespace-or-start plus semicolon
                            // run before create view is replaced by create view itself.
                            str_command = str_command.Replace(@"/image/", "image");
                            reg_go = new Regex(@"(\s|^);+\s*DROP\s+view\s+([^;$]+);+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                            str_command = reg_go.Replace(str_command, "");
                            reg_go = new Regex(@"(\s|^);+\s*create\s+view", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                            str_command = reg_go.Replace(str_command, "create view");
                            if (Configuration.IsOleDb)
                            {
                                #region
                                //对OleDb部分语法做替换
                                str_command = str_command.Replace(@";go", "");
                                str_command = str_command.Replace(@"go", "");
                                while (true)
                                {
                                    int ipos2 = str_command.IndexOf("/*");
                                    if (ipos2 < 0) { break; }
                                    int ipos3 = str_command.IndexOf("*/", ipos2 + "/*".Length);
                                    if (ipos3 >= 0)
                                    { str_command = str_command.Remove(ipos2, ipos3 + "*/".Length - ipos2); }
                                    else { str_command = str_command.Substring(0, ipos2); }
                                }
                                str_command = str_command.Trim();
                                // After trimming, an OleDb batch that is empty, mentions
                                // get_identity(), or contains both set action and backup is not
                                // executed, and continue goes back to the loop test.
                                if (string.IsNullOrEmpty(str_command) || str_command.Contains("get_identity()") || (str_command.Contains("set action") && str_command.Contains("backup")))
                                    continue;
                                #endregion
                            }
                            if (Configuration.IsSQLite)
                            {
                                #region
                                //对SQlite部分语法做替换
                                //跳过不支持的命令
                                if (str_command.Contains("DataBaseProductId"))
                                    continue;
                                //修改
                                str_command = str_command.Replace(@";go", "");
                                // GO is removed here only as a whole word, in any case.
                                str_command = Regex.Replace(str_command, @"\bgo\b", "", RegexOptions.IgnoreCase);
                                // DROP VIEW, CREATE FUNCTION and DROP FUNCTION statements that
                                // follow a semicolon run are removed, the create view collapse is
                                // repeated, and a batch left empty is skipped.
                                reg_go = new Regex(@"(\s|^);+\s*DROP\s+view\s+([^;$]+);+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                str_command = reg_go.Replace(str_command, "");
                                reg_go = new Regex(@"(\s|^);+\s*drop\s+VIEW\s+([^;$]+);+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                str_command = reg_go.Replace(str_command, "");
                                reg_go = new Regex(@"(\s|^);+\s*create\s+view", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                str_command = reg_go.Replace(str_command, "create view");
                                reg_go = new Regex(@"(\s|^);+\s*create\s+function([^;$]+);+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                str_command = reg_go.Replace(str_command, "");
                                reg_go = new Regex(@"(\s|^);+\s*drop\s+function([^;$]+);+", RegexOptions.IgnoreCase | RegexOptions.Compiled);
                                str_command = reg_go.Replace(str_command, "");

                                str_command = str_command.Trim();
                                if (string.IsNullOrEmpty(str_command))
                                    continue;

                                // The two replacements are ordered: IF( first becomes IIF(, so a
                                // source IF(Action= ends as OLD_previous_mechanism(Action=.
                                str_command = str_command.Replace(@"IF(", "IIF(");
                                str_command = str_command.Replace(@"IIF(Action=", "OLD_previous_mechanism(Action=");

                                #endregion
                            }
                            // ConvertCommandText from the base query receives the final text of
                            // each provider's batch before it is executed.
                            str_command = ConvertCommandText(str_command);
                            // create a new command object
                            DbCommand cmd = Configuration.CreateCommand(str_command, cn1);

                            cmd.Connection = cn1;

                            // now go
                            total += cmd.ExecuteNonQuery();
                            // END:

                            temp.Remove(0, temp.Length);
                            // continue skips buffering the GO line, so GO itself never reaches the
                            // next batch.
                            continue;
                        }

                    }
                    // Ordinary lines, blank ones included, are buffered with a trailing ';' that
                    // separates them from the next line.
                    temp.Append(str_line_commands).Append(";");
                }
                #endregion

                return total;

            }
            catch (Exception ee)
            {
                // Any failure is rethrown wrapped in an Exception whose message is the batch text
                // being built or run, null if it failed before the first batch, with the original
                // as InnerException.
                throw new Exception(str_command, ee);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }
        // 压缩数据库
        bool RunShrinkDataBase()
        {
            DbConnection cn1 = null;
            try
            {
                // Only SQL Server does any work: DBCC SHRINKDATABASE on the connection's current
                // database with TRUNCATEONLY. Other providers return true untouched, and any
                // exception turns into false instead of propagating.
                if (Configuration.IsSqlServer)
                {
                    #region
                    cn1 = Configuration.OpenConnection();

                    // create a new command object
                    string Sql1 = "DBCC shrinkdatabase (" + cn1.Database + ",TRUNCATEONLY)";
                    DbCommand cmd1 = Configuration.CreateCommand(Sql1, cn1);

                    cmd1.Connection = cn1;

                    // now go & close && reture
                    cmd1.ExecuteNonQuery();
                    return true;
                    #endregion
                }
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
            finally
            {
                try
                {
                    Configuration.CloseConnection(cn1);
                    cn1 = null;
                }
                catch { }
            }
        }

        bool RunBackUpDataBase(string bk_name)
        {
            // Only SQLite backs up; other providers return false. Characters invalid in file names
            // become '_', the live path is the connection-string text after file: (when present)
            // up to the first ';', and the copy lands beside it as name.db, overwriting any
            // existing file; e.g. file:data/app.db;Version=3 with bk1 copies app.db to bk1.db in
            // data.
            if (Configuration.IsSQLite)
            {
                string db_paths = "";
                string dst_file_path = "";
                foreach (char cr in System.IO.Path.GetInvalidFileNameChars())
                    bk_name = bk_name.Replace(cr, '_');
                db_paths = Configuration.ConnectionString;
                if (db_paths.IndexOf("file:") >= 0)
                    db_paths = db_paths.Substring(db_paths.IndexOf("file:") + "file:".Length);

                if (db_paths.IndexOf(";") >= 0)
                    db_paths = db_paths.Substring(0, db_paths.IndexOf(";"));

                dst_file_path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(db_paths), bk_name + ".db");
                System.IO.File.Copy(db_paths, dst_file_path, true);

                return true;
            }
            return false;
        }
        string RunGetBackUpList()
        {
            // Lists the .db files in the live database's directory as names without extension,
            // each followed by ';', skipping the live database by case-insensitive name; no such
            // files gives an empty string.
            if (Configuration.IsSQLite)
            {
                string db_paths = "";
                db_paths = Configuration.ConnectionString;
                if (db_paths.IndexOf("file:") >= 0)
                    db_paths = db_paths.Substring(db_paths.IndexOf("file:") + "file:".Length);

                if (db_paths.IndexOf(";") >= 0)
                    db_paths = db_paths.Substring(0, db_paths.IndexOf(";"));

                // The live name comes from the whole connection string with db; removed, e.g.
                // file:data/app.db;Version=3 becomes file:data/app.Version=3, whose file name
                // without extension is app.
                string db_name = System.IO.Path.GetFileNameWithoutExtension(Configuration.ConnectionString.Replace("db;", ""));
                string db_dirs = System.IO.Path.GetDirectoryName(db_paths);
                string[] strs = System.IO.Directory.GetFiles(db_dirs, "*.db");
                string _result = "";

                foreach (string str in strs)
                {
                    if (System.IO.Path.GetFileNameWithoutExtension(str).ToLower() != db_name.ToLower())
                    {
                        _result += System.IO.Path.GetFileNameWithoutExtension(str) + ";";
                    }
                }

                return _result;
            }
            return null;
        }
        bool RunRestoreDataBase(string bk_name)
        {
            //强制关闭连接
            Configuration.FreeAllConnections();

            // Connections were freed above on every provider, though only SQLite restores and
            // others return false. The backup name is sanitised and resolved beside the live file
            // as in RunBackUpDataBase, then copied over it, and a missing backup makes File.Copy
            // throw to the caller.
            if (Configuration.IsSQLite)
            {
                string src_file_path = "";
                string db_paths = "";
                foreach (char cr in System.IO.Path.GetInvalidFileNameChars())
                    bk_name = bk_name.Replace(cr, '_');
                db_paths = Configuration.ConnectionString;
                if (db_paths.IndexOf("file:") >= 0)
                    db_paths = db_paths.Substring(db_paths.IndexOf("file:") + "file:".Length);

                if (db_paths.IndexOf(";") >= 0)
                    db_paths = db_paths.Substring(0, db_paths.IndexOf(";"));

                src_file_path = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(db_paths), bk_name + ".db");

                System.IO.File.Copy(src_file_path, db_paths, true);

                return true;
            }
            return false;
        }
        void RunRestartWebApplication()
        {
            // HttpRuntime.UnloadAppDomain shuts down the current web application's AppDomain; the
            // application starts again on the next request.
            HttpRuntime.UnloadAppDomain();
        }
        #endregion
    }
}
