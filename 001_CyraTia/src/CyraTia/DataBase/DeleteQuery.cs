/*
 * Counts or deletes database rows of the type in ObjectType. Each public method packs a QueryType
 * tag, plus an object or list when one is needed, into an object array and passes it to Run.
 * RunLocal unpacks that same array layout and dispatches to the matching private method. The two
 * condition-based operations build SQL from the table name, TableAlias, _Condition or Criterion,
 * and PrepareCommandText. The row-based operations delegate to BaseObject delete methods.
 */
using System;
using Torbetra;
using System.Collections.Generic;
using System.Data.Common;
using System.Runtime.Serialization;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 删除请求查询类
    /// </summary>
    [Serializable()]
    public class DeleteQuery : BaseQuery
    {

        #region 请求类型
        /// <summary>
        /// Tags placed at index 0 of the array given to Run; RunLocal switches on them.
        /// </summary>
        private enum QueryType
        {
            QueryRowsCount,
            DeleteQuery,
            DeleteRow,
            DeleteRows
        }
        #endregion

        #region 构造方法

        /// <summary>
        /// 默认构造方法
        /// </summary>
        public DeleteQuery()
            : base()
        {
            // With an empty alias no alias text is emitted in the SQL, and "{0}" placeholders in
            // criteria are replaced by "".
            TableAlias = "";
        }

        /// <summary>
        /// 序列化构造方法
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public DeleteQuery(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            TableAlias = "";
        }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="objectType">对象的Type</param>
        public DeleteQuery(Type objectType)
            : base()
        {
            TableAlias = "";
            ObjectType = objectType;
        }

        #endregion


        public override object RunLocal(object _obj)
        {
            // Layout expected: objs[0] is a QueryType; objs[1] is a BaseObject for DeleteRow or a
            // BaseObjectList for DeleteRows. A null argument or an unknown tag yields null.
            if (_obj == null) return null;
            object[] objs = (object[])_obj;
            QueryType qt = (QueryType)objs[0];
            switch (qt)
            {
                case QueryType.QueryRowsCount:
                    return __QueryRowsCount();
                case QueryType.DeleteQuery:
                    return __DeleteQuery();
                case QueryType.DeleteRow:
                    return __DeleteRow((BaseObject)objs[1]);
                case QueryType.DeleteRows:
                    return __DeleteRows((BaseObjectList)objs[1]);

            }
            return null;
        }

        /// <summary>
        /// 获取查询符合条件的记录条数,
        /// </summary>
        /// <returns>符合条件的数据条数</returns>
        public int QueryRowsCount()
        {
            return (int)Run(new object[] { QueryType.QueryRowsCount });
        }

        /// <summary>
        /// 删除符合条件的数据库记录
        /// </summary>
        /// <returns>删除的数据行数</returns>
        /// <remarks>
        /// 删除符合条件的数据库记录
        /// </remarks>
        public int Delete()
        {
            return (int)Run(new object[] { QueryType.DeleteQuery });
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="obj">从数据库中获取的数据对象,且没有被改变</param>
        /// <remarks>
        /// 并不会先从数据库取查该记录再删除，如果数据不对应则会出错
        /// 在服务器上会先通过表名与主键去删除对象，所以调用此方法一定要保证obj参数来自于客户端，
        /// 如果是在客户端自定义的用此方法就会无法删除，因为缺少主键这个对象就会是空的
        /// </remarks>
        public int DeleteRow(BaseObject obj)
        {
            // When the default processor is Processor.Base, the deletion runs directly without
            // Run; otherwise the result of CloneOnlyID is sent instead of obj itself.
            if (Processor.Default == Processor.Base)
            {
                return __DeleteRow(obj);
            }
            return (int)Run(new object[] { QueryType.DeleteRow, obj.CloneOnlyID() });
        }

        /// <summary>
        /// 删除一组记录
        /// </summary>
        /// <param name="list">从数据库中获取的数据对象列表,且没有被改变</param>
        /// <remarks>
        /// 并不会先从数据库取查该记录再删除，如果数据不对应则会出错
        /// 在服务器上会先通过表名与主键去删除对象，所以调用此方法一定要保证list参数来自于客户端，
        /// 如果是在客户端自定义的用此方法就会无法删除，因为缺少主键这个对象就会是空的
        /// </remarks>
        public int DeleteRows(BaseObjectList list)
        {
            if (list == null) return 0;
            if (Processor.Default == Processor.Base)
            {
                return __DeleteRows(list);
            }
            return (int)Run(new object[] { QueryType.DeleteRows, list.CloneOnlyID() });
        }

        
        /// <summary>
        /// 获取查询符合条件的记录条数,
        /// </summary>
        /// <returns>符合条件的数据条数</returns>
        private int __QueryRowsCount()
        {
            // The instance supplies only TableName, so ObjectType must be a BaseObject type that
            // Activator can construct without arguments.
            BaseObject _obj = (BaseObject)Activator.CreateInstance(ObjectType);
            DbConnection _dbconn = null;
            try
            {
                // A non-empty _Condition takes precedence over the plain Criterion string.
                String _criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : Criterion);
                String text = "select count(*) from ";
                // Row source priority: FromSQLText as a subquery, then the command text of
                // FromSQLQuery, then the table name of ObjectType.
                if (!String.IsNullOrEmpty(FromSQLText))
                {
                    text += " ( " + FromSQLText + " ) ";
                }
                else
                    if (FromSQLQuery != null)
                    {
                        text += " ( " + FromSQLQuery.RunToSqlCommandText() + " ) ";
                    }
                    else
                    {
                        text += " " + _obj.TableName + " ";
                    }
                // "Where 1=1" lets every following condition start with AND, e.g. table T, alias a
                // and condition x=1 give "select count(*) from  T  a Where 1=1  AND x=1 ".
                text += (String.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " Where 1=1 ";
                text += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");
                text += (!String.IsNullOrEmpty(_criterion) ? " AND " + _criterion + " " : "");
                // PrepareCommandText may rewrite text and returns extra parameters; both these and
                // CriteriaParameters are attached to the command.
                List<DbParameter> _sqlparams = PrepareCommandText(ref text);
                _dbconn = Configuration.OpenConnection();
                DbCommand _dbcmd = Configuration.CreateCommand(null, _dbconn);
                _dbcmd.CommandText = text;
                List<DbParameter> crilist = CriteriaParameters;
                if (crilist != null)
                    _dbcmd.Parameters.AddRange(crilist.ToArray());
                _dbcmd.Parameters.AddRange(_sqlparams.ToArray());
                _dbcmd.Connection = _dbconn;
                // The scalar goes through ToString and int.Parse, so any numeric type the provider
                // returns for count(*) is accepted while it fits in an int.
                int count = int.Parse(_dbcmd.ExecuteScalar().ToString());
                _dbcmd.Cancel();
                return count;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Close failures are swallowed so they cannot replace the returned count or an
                // exception already in flight.
                try
                {
                    Configuration.CloseConnection(_dbconn);
                    _dbconn = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// 删除符合条件的数据库记录
        /// </summary>
        /// <returns>删除的数据行数</returns>
        /// <remarks>
        /// 删除符合条件的数据库记录
        /// </remarks>
        private int __DeleteQuery()
        {
            /* 构建SQL语句，apply查询条件 */
            BaseObject _obj = (BaseObject)Activator.CreateInstance(ObjectType);
            string text = null;
            DbConnection _dbconn = null;
            try
            {
                // Same condition assembly as the count query, but the target is always the table
                // name; FromSQLText and FromSQLQuery are not used for deletes.
                String _criterion = (_Condition != null && _Condition.Count > 0 ? _Condition.ToString(this) : Criterion);
                text = "DELETE FROM ";
                text += " " + _obj.TableName + " ";
                text += (String.IsNullOrEmpty(TableAlias) ? "" : " " + TableAlias) + " Where 1=1 ";
                text += (_Condition != null && _Condition.Count > 0 ? _Condition.ToStringJoin(this) : "");
                text += (!String.IsNullOrEmpty(_criterion) ? " AND " + _criterion + " " : "");
                List<DbParameter> _sqlparams = PrepareCommandText(ref text);
                // OpenConnectionWithLock must be paired with CloseConnectionWithUnLock, which the
                // finally block calls on every path.
                _dbconn = Configuration.OpenConnectionWithLock(true);
                DbCommand _dbcmd = Configuration.CreateCommand(null, _dbconn);
                _dbcmd.CommandText = text;
                List<DbParameter> crilist = CriteriaParameters;
                if (crilist != null)
                    _dbcmd.Parameters.AddRange(crilist.ToArray());
                _dbcmd.Parameters.AddRange(_sqlparams.ToArray());
                _dbcmd.Connection = _dbconn;
                int count = _dbcmd.ExecuteNonQuery();
                return count;
            }
            catch (Exception ex)
            {
                // The generated SQL becomes the message of the new exception, with the failure
                // kept as its inner exception.
                throw new Exception(text, ex);
            }
            finally
            {
                try
                {
                    Configuration.CloseConnectionWithUnLock();
                    _dbconn = null;
                }
                catch { }
            }
        }

        /// <summary>
        /// 删除一条记录
        /// </summary>
        /// <param name="obj">从数据库中获取的数据对象,且没有被改变</param>
        /// <remarks>
        /// 并不会先从数据库取查该记录再删除，如果数据不对应则会出错
        /// 在服务器上会先通过表名与主键去删除对象，所以调用此方法一定要保证obj参数来自于客户端，
        /// 如果是在客户端自定义的用此方法就会无法删除，因为缺少主键这个对象就会是空的
        /// </remarks>
        private int __DeleteRow(BaseObject obj)
        {
            if (obj == null) return 0;
            try
            {
                // Returns 1 whenever DeleteLocal completes without throwing; the actual number of
                // affected rows is not checked.
                obj.DeleteLocal();
                return 1;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 删除一组记录
        /// </summary>
        /// <param name="list">从数据库中获取的数据对象列表,且没有被改变</param>
        /// <remarks>
        /// 并不会先从数据库取查该记录再删除，如果数据不对应则会出错
        /// 在服务器上会先通过表名与主键去删除对象，所以调用此方法一定要保证list参数来自于客户端，
        /// 如果是在客户端自定义的用此方法就会无法删除，因为缺少主键这个对象就会是空的
        /// </remarks>
        private int __DeleteRows(BaseObjectList list)
        {
            if (list == null) return 0;
            try
            {
                //通过连接锁系统达到事务的功能
                Configuration.OpenConnectionWithLock(true);
                // Every BeforeDelete runs before any row is removed, and AfterDelete runs only
                // after all deletions; an exception stops the current pass, so later objects get
                // no further hooks.
                foreach (BaseObject obj in list)
                {
                    obj.BeforeDelete();
                }
                // The count is the list length, not a count of rows the database reports as
                // deleted.
                int count_delete = list.Count;
                foreach (BaseObject obj in list)
                {
                    // Rows are deleted by table name and primary key alone, so each object must
                    // carry a valid PrimaryKey.
                    BaseObject.DeleteLocal(obj.TableName, obj.PrimaryKeyName, obj.PrimaryKey);
                }
                foreach (BaseObject obj in list)
                {
                    obj.AfterDelete();
                }
                return count_delete;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Releases the lock taken above even when a hook or a delete throws.
                Configuration.CloseConnectionWithUnLock();
            }
        }

    }
}
