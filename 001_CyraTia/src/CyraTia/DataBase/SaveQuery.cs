/*
 * Saves domain objects, one or a whole list, back to the database. Each public method either calls
 * its Run* method directly when Processor.Default is the same object as Processor.Base, or packs
 * an Operation code and its argument into an object[] for Run, the layout RunLocal unpacks. The
 * writing is done by BaseObject.SaveLocal or BaseObject.SaveLocals inside a lock on one static
 * object shared by every SaveQuery. SaveRows also runs each object's BeforeSave and AfterSave
 * hooks and saves the objects they collect before and after the list.
 */
using System;
using Torbetra;
using System.Data.Common;
using System.Web;
using System.Web.Caching;
using System.Runtime.Serialization;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 实现了对数据的新存请求
    /// </summary>
    [Serializable]
    public class SaveQuery : BaseQuery
    {
        #region Constructors

        /// <summary>
        /// 初始化 <see cref="SaveQuery"/> 类的新实例
        /// </summary>
        public SaveQuery()
        {
        }

        /// <summary>
        /// 跟序列化和远程处理相关联,初始化 <see cref="SaveQuery"/> 类的新实例
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>		
        public SaveQuery(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// 初始化 <see cref="SaveQuery"/> 类的新实例
        /// </summary>
        /// <param name="objectType">域对象类型</param>
        public SaveQuery(Type objectType)
        {
            ObjectType = objectType;
        }

        #endregion

        #region called by local query - Member of BaseQuery

        /// <summary>
        /// 由本地数据访问调用,访问数据库服务器
        /// SaveQuery特有操作分类
        /// </summary>
        private enum Operation
        {
            /// <summary>
            /// 执行单个对象数据保存的查询请求
            /// </summary>
            SaveRow = 0,
            /// <summary>
            /// 执行单个对象数据保存的查询请求,返回主键
            /// </summary>
            SaveRowGetID = 1,
            /// <summary>
            /// 执行一批域对象的数据保存
            /// </summary>
            SaveRows = 2,
            /// <summary>
            /// 执行一批域对象的数据保存(快捷方式，不支持BeforeSave和AfterSave，性能会有提高)
            /// </summary>
            SaveRowsFast = 3
        }

        /// <summary>
        /// 执行对数据的本地新存操作
        /// 仅由本地调用，服务器代理端不要直接调用
        /// </summary>
        /// <param name="_obj">交换对象</param>
        /// <returns>查询结果</returns>
        public override object RunLocal(object _obj)
        {
            // A null request gives null; element 1 must be a BaseObject for the single-row codes
            // and a BaseObjectList for the list codes.
            if (_obj == null) return null;

            object[] data = (object[])_obj;
            switch ((Operation)data[0])
            {
                case Operation.SaveRow: return RunSaveRow((BaseObject)data[1]);
                // A null save result becomes -1; otherwise the saved object's PrimaryKey is
                // returned, typed as the object holds it.
                case Operation.SaveRowGetID: BaseObject newObj = RunSaveRow((BaseObject)data[1]); if (newObj == null) return -1; return newObj.PrimaryKey;
                case Operation.SaveRows: return RunSaveRows((BaseObjectList)data[1]);
                // The fast batch save has no result, so null is returned.
                case Operation.SaveRowsFast: RunSaveRowsFast((BaseObjectList)data[1]); return null;
                default: return null;
            }
        }

        #endregion

        #region Usage Simple

        /// <summary>
        /// 把一个对象保存回数据库,无论是INSERT,UPDTE,或是DELETE
        /// </summary>
        /// <param name="obj">被保存的对象,对象不为空</param>
        /// <returns>被保存的对象,如果自动增加主键,新值被设置到返回的对象</returns>
        public BaseObject SaveRow(BaseObject obj)
        {
            // When both are the same object the row is saved in-process and Run is bypassed.
            if (object.ReferenceEquals(Processor.Default, Processor.Base))
                return RunSaveRow(obj);

            return (BaseObject)Run(new object[] { Operation.SaveRow, obj });
        }
        /// <summary>
        /// 把一个对象保存回数据库,无论是INSERT,UPDTE,或是DELETE
        /// </summary>
        /// <param name="obj">被保存的对象,对象不为空</param>
        /// <returns>被保存的对象,如果自动增加主键,主键类型根据因数据库而定</returns>
        public object SaveRowGetID(BaseObject obj)
        {
            return Run(new object[] { Operation.SaveRowGetID, obj });
        }
        /// <summary>
        /// 把list中被修改过的对象保存回数据库,无论是INSERT,UPDTE,或是DELETE,检测IsNew
        /// </summary>
        /// <param name="list">被保存的对象集合,	集合不为空</param>
        public void SaveRows(BaseObjectList list)
        {
            // Records whether any item is new: if so the whole list is sent through Run, otherwise
            // only a clone holding the modified items.
            bool is_any_new_in_list = false;

            //先理本批次的新对象新对象有流水号自动获得,所以可先执行,并将新的主键值反馈给客户端
            BaseObjectList hangup_list = new BaseObjectList();
            foreach (BaseObject obj in list)
            {
                if (obj.IsNew)
                    is_any_new_in_list = true;
                // BeforeSave lets each object add objects to hangup_list; those are saved before
                // the list, through SaveRows on the Run path so their own hooks run, or through
                // RunSaveRows in-process, where this method's hooks are not invoked for them.
                obj.BeforeSave(hangup_list);
            }
            if (hangup_list.Count > 0)
            {
                if (object.ReferenceEquals(Processor.Default, Processor.Base))
                    RunSaveRows(hangup_list);
                else
                    SaveRows(hangup_list);

                hangup_list.Clear();
            }

            object[] data = null;
            object[] pks = null;
            //保存  本批次所讪及剩余的       

            if (object.ReferenceEquals(Processor.Default, Processor.Base))
                RunSaveRows(list);
            else
            {
                // Keys returned by Run are written back by position into list and WasModified is
                // cleared; the in-process path writes no keys back here.
                data = (object[])Run(new object[] { Operation.SaveRows, is_any_new_in_list ? list : list.CloneOnlyModifed() });

                if (list != null)
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i].PrimaryKey = data[i];
                        list[i].WasModified = false;
                    }
            }
            //准备执行其它的对象

            #region 执行其它的对象

            hangup_list.Clear();
            // AfterSave collects follow-up objects; each round saves them like the main list,
            // reusing the original list's is_any_new_in_list flag, then asks the just-saved
            // objects for the next round, stopping when a round collects nothing.
            foreach (BaseObject obj in list)
                obj.AfterSave(hangup_list);

            if (hangup_list.Count > 0)
            {
                #region
                while (hangup_list.Count > 0)
                {
                    list = hangup_list;
                    //保存  本批次所讪及剩余的
                    if (object.ReferenceEquals(Processor.Default, Processor.Base))
                        RunSaveRows(list);
                    else
                    {
                        pks = (object[])Run(new object[] { Operation.SaveRows, is_any_new_in_list ? list : list.CloneOnlyModifed() });

                        if (list != null)
                            for (int i = 0; i < list.Count; i++)
                            {
                                list[i].PrimaryKey = pks[i];
                                list[i].WasModified = false;
                            }
                    }
                    hangup_list = new BaseObjectList();
                    foreach (BaseObject obj in list)
                        obj.AfterSave(hangup_list);
                }
                #endregion
            }

            #endregion
        }
        /// <summary>
        /// 把list中被修改过的对象保存回数据库,无论是INSERT,UPDTE,或是DELETE,不检测IsNew
        /// </summary>
        /// <param name="list">被保存的对象集合,集合不为空</param>
        public void SaveRowsFast(BaseObjectList list)
        {
            if (object.ReferenceEquals(Processor.Default, Processor.Base))
                RunSaveRowsFast(list);
            else
                Run(new object[] { Operation.SaveRowsFast, list.CloneOnlyModifed() });
        }
        #endregion

        #region Implement Original
        /// <summary>
        /// One lock for every SaveQuery instance, so single-row, batch and fast saves in this
        /// AppDomain run one at a time.
        /// </summary>
        static object syncRoot = new object();
        BaseObject RunSaveRow(BaseObject obj)
        {
            BaseObject newObj = null;

            try
            {
                lock (syncRoot)
                {
                    // SaveLocal's returned object is passed on as the result, and exceptions are
                    // rethrown.
                    newObj = obj.SaveLocal(false, true);
                }
            }
            catch (System.Exception ee)
            {
                throw ee;
            }

            return newObj;
        }

        /// <summary>
        /// 保存一批对象,并返回新的主键
        /// </summary>
        /// <param name="list">一批对象集合</param>
        /// <returns>主键集合</returns>
        object[] RunSaveRows(BaseObjectList list)
        {
            object[] pks;
            lock (syncRoot)
            {
                try
                {
                    // The connection is opened with a lock once before the loop, and
                    // CloseConnectionWithUnLock in finally releases it even when a save throws.
                    Configuration.OpenConnectionWithLock(true);

                    // Keys are collected in list order, each read after its SaveLocal; an empty
                    // list gives an empty array.
                    pks = new object[list.Count];
                    int i = 0; foreach (BaseObject obj in list)
                    {
                        obj.SaveLocal(false, true);
                        pks[i] = obj.PrimaryKey;
                        i++;
                    }
                    return pks;
                }
                catch (System.Exception ee)
                {
                    throw ee;
                }
                finally
                {
                    Configuration.CloseConnectionWithUnLock();
                }
            }
        }

        void RunSaveRowsFast(BaseObjectList list)
        {
            lock (syncRoot)
            {
                try
                {
                    Configuration.OpenConnectionWithLock(true);

                    // Objects go to SaveLocals in blocks by start offset, e.g. 45 objects give
                    // calls at 0, 20 and 40, each passing 20 as the count; no BeforeSave or
                    // AfterSave hook is called here.
                    for (int i = 0; i < list.Count; i += 20)
                    {
                        BaseObject.SaveLocals(list, i, 20);
                    }
                }
                catch (System.Exception ee)
                {
                    throw ee;
                }
                finally
                {
                    Configuration.CloseConnectionWithUnLock();
                }
            }

            return;
        }
        #endregion

    }
}
