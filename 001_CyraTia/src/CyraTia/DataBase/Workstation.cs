/*
 * Maps one workstation record onto a database row and onto child value rows, and can refresh that
 * data from WMI. Typed properties read and write the base field dictionary. The larger inventory
 * lists (software, hardware, services and so on) are stored as named WorkstationValue child rows.
 * They load lazily through LoadExOne, are written through SetValue and are saved in the background
 * by SaveEx and SaveThread. Update(scope, ...) fetches each inventory category, merges it with the
 * current list and assigns it through the property setters. The string indexer resolves plain and
 * dotted names such as "Type.[index].Field". AfterSave and BeforeDelete keep the child rows tied
 * to this row's ID.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Net;

using WorkTracer;
using WorkTracer.Data;
using System.Collections;

namespace CyraTia.DataBase
{
    /// <summary>
    /// 工作终端
    /// </summary>
    [Serializable()]
    public class Workstation : BaseObject, IWorkstation
    {        
        #region 编程常量定义

        /// <summary>
        /// The a* constants name the row's columns. Not every one is a stored column:
        /// WorkstationState, RDPConfigure, WorkstationGroup and WorkstationValue are absent from
        /// _AllAttributes, which lists WorkstationGroupID and RemarkInfo instead.
        /// </summary>
        public const string aID = "ID";

        /// <summary>
        /// DNS名
        /// </summary>
        public const string aDnsName = "DnsName";

        /// <summary>
        /// 显示名
        /// </summary>
        public const string aDisplayName = "DisplayName";

        /// <summary>
        /// 终端描述
        /// </summary>
        public const string aDescription = "Description";

        /// <summary>
        /// IP地址
        /// </summary>
        public const string aIP = "IP";

        /// <summary>
        /// 使用动态IP地址
        /// </summary>
        public const string aUsingDynamicIP = "UsingDynamicIP";

        /// <summary>
        /// GUID
        /// </summary>
        public const string aGuid = "Guid";

        /// <summary>
        /// 产品ID
        /// </summary>
        public const string aProductID = "ProductID";

        /// <summary>
        /// 产品Key
        /// </summary>
        public const string aProductKey = "ProductKey";
        
        /// <summary>
        /// 系统信息
        /// </summary>
        public const string aSystemInfo = "SystemInfo";

        /// <summary>
        /// 操作系统
        /// </summary>
        public const string aOS = "OS";

        /// <summary>
        /// 操作系统版本
        /// </summary>
        public const string aOS_Version = "OS_Version";

        /// <summary>
        /// 终端类型
        /// </summary>
        public const string aWorkstationType = "WorkstationType";

        /// <summary>
        /// 拥有者账户
        /// </summary>
        public const string aOwnerPrincipalName = "OwnerPrincipalName";

        /// <summary>
        /// 拥有者帐户ID
        /// </summary>
        public const string aOwnerID = "OwnerID";

        /// <summary>
        /// 所在位置
        /// </summary>
        public const string aLocation = "Location";

        /// <summary>
        /// 3D态势视图样式
        /// </summary>
        public const string aView3DStyles = "View3DStyles";

        /// <summary>
        /// 工作终端基本状态
        /// </summary>
        public const string aWorkstationState = "WorkstationState";

        /// <summary>
        /// 远程桌面配置
        /// </summary>
        public const string aRDPConfigure = "RDPConfigure";

        /// <summary>
        /// 工作终端组
        /// </summary>
        public const string aWorkstationGroup = "WorkstationGroup";

        /// <summary>
        /// 一次性终端值
        /// </summary>
        public const string aWorkstationValue = "WorkstationValue";

        /// <summary>
        /// 常用字段属性
        /// </summary>
        static AttributesCollection _AllAttributesCache = null;

        /// <summary>
        /// 自动包含子表的常用字段属性
        /// </summary>
        static AttributesCollection _AllAttributesWithSubCache = null;

        /// <summary>
        /// 名称属性集
        /// </summary>
        public static AttributesCollection _NameAttributes = AttributesCollection.Create(new string[] {
            "ID",
            "",
            "",
            "",
            "IP",
            "",
            });

        /// <summary>
        /// 终端组
        /// </summary>
        [NonSerialized]
        WorkstationGroup _WorkstationGroup = null;

        /// <summary>
        /// 值集合
        /// </summary>
        [NonSerialized]
        List<WorkstationValue> _Values = null;

        #endregion

        #region 常量定义

        /// <summary>
        /// This is a single lock object shared by every Workstation instance. SaveLocal takes it,
        /// so local saves of all workstations run one at a time, not just saves of the same object.
        /// </summary>
        static object _SaveExLocker = new object();

        /// <summary>
        /// 工作终端对象 TypeName
        /// </summary>
        public static string sn_Workstation = "Workstation";//LM[en]Workstation[/en][cn]工作终端[/cn]

        /// <summary>
        /// 系统信息 TypeName
        /// </summary>
        public static string sn_System = "System";//LM[en]System[/en][cn]系统[/cn]

        /// <summary>
        /// 系统信息 TypeName
        /// </summary>
        public static string sn_SystemInfo = "SystemInfo";

        /// <summary>
        /// 自定义值
        /// </summary>
        public static string sn_CustomValues = "CustomValues";

        /// <summary>
        /// 进程信息 TypeName
        /// </summary>
        public static string sn_Processes = "Processes";//LM[en]Processes[/en][cn]进程信息[/cn]

        /// <summary>
        /// 驱动信息 TypeName
        /// </summary>
        public static string sn_Drivers = "Drivers";//LM[en]Drivers[/en][cn]驱动信息[/cn]

        /// <summary>
        /// 会话列表
        /// </summary>
        public static string sn_Sessions = "Sessions";

        /// <summary>
        /// 终端ID TypeName
        /// </summary>
        public static string sn_ID = "ID";//LM[en]ID[/en][cn]终端ID[/cn]

        /// <summary>
        /// 父对象ID TypeName
        /// </summary>
        public static string sn_ParentID = "ParentID";//LM[en]ParentID[/en][cn]父对象ID[/cn]

        /// <summary>
        /// 终端名 TypeName
        /// </summary>
        public static string sn_DnsName = "DnsName";//LM[en]DnsName[/en][cn]终端名[/cn]

        /// <summary>
        /// 显示名 TypeName
        /// </summary>
        public static string sn_DisplayName = "DisplayName";//LM[en]DisplayName[/en][cn]显示名[/cn]

        /// <summary>
        /// 终端描述 TypeName
        /// </summary>
        public static string sn_Description = "Description";//LM[en]Description[/en][cn]终端描述[/cn]

        /// <summary>
        /// IP地址 TypeName
        /// </summary>
        public static string sn_IP = "IP";//LM[en]IP[/en][cn]IP地址[/cn]

        /// <summary>
        /// 使用动态IP地址 TypeName
        /// </summary>
        public static string sn_UsingDynamicIP = "UsingDynamicIP";//LM[en]UsingDynamicIP[/en][cn]使用动态IP地址[/cn]

        /// <summary>
        /// GUID TypeName
        /// </summary>
        public static string sn_Guid = "Guid";//LM[en]Guid[/en][cn]GUID[/cn]

        /// <summary>
        /// 产品ID TypeName
        /// </summary>
        public static string sn_ProductID = "ProductID";//LM[en]ProductID[/en][cn]产品ID[/cn]

        /// <summary>
        /// 产品Key TypeName
        /// </summary>
        public static string sn_ProductKey = "ProductKey";//LM[en]ProductKey[/en][cn]产品Key[/cn]

        /// <summary>
        /// 操作系统 TypeName
        /// </summary>
        public static string sn_OS = "OS";//LM[en]OS[/en][cn]操作系统[/cn]

        /// <summary>
        /// 操作系统版本 TypeName
        /// </summary>
        public static string sn_OS_Version = "OS_Version";//LM[en]OS_Version[/en][cn]操作系统版本[/cn]

        /// <summary>
        /// 终端类型 TypeName
        /// </summary>
        public static string sn_WorkstationType = "WorkstationType";//LM[en]WorkstationType[/en][cn]终端类型[/cn]

        /// <summary>
        /// 拥有者账户 TypeName
        /// </summary>
        public static string sn_OwnerPrincipalName = "OwnerPrincipalName";//LM[en]OwnerPrincipalName[/en][cn]拥有者账户[/cn]

        /// <summary>
        /// 拥有者帐户ID TypeName
        /// </summary>
        public static string sn_OwnerID = "OwnerID";//LM[en]OwnerID[/en][cn]拥有者账户ID[/cn]

        /// <summary>
        /// 工作终端类型-手工
        /// </summary>
        static string sn_WorkstationType_Hand = "WorkstationType_Hand";//LM[en]WorkstationType_Hand[/en][cn]工作终端类型-手工[/cn]

        /// <summary>
        /// 工作终端类型-虚拟化
        /// </summary>
        static string sn_WorkstationType_Virtual = "WorkstationType_Virtual";//LM[en]WorkstationType_Virtual[/en][cn]工作终端类型-虚拟化[/cn]

        /// <summary>
        /// 工作终端类型-服务器
        /// </summary>
        static string sn_WorkstationType_Host = "WorkstationType_Host";//LM[en]WorkstationType_Host[/en][cn]工作终端类型-服务器[/cn]

        /// <summary>
        /// 工作终端类型-远程
        /// </summary>
        static string sn_WorkstationType_Remote = "WorkstationType_Remote";//LM[en]WorkstationType_Remote[/en][cn]工作终端类型-远程[/cn]

        /// <summary>
        /// 工作终端类型-自动发现
        /// </summary>
        static string sn_WorkstationType_Discovery = "WorkstationType_Discovery";//LM[en]WorkstationType_Discovery[/en][cn]工作终端类型-自动发现[/cn]

        /// <summary>
        /// 工作终端基本状态 TypeName
        /// </summary>
        public static string sn_WorkstationState = "WorkstationState";//LM[en]WorkstationState[/en][cn]工作终端基本状态[/cn]

        /// <summary>
        /// 已安装软件 TypeName
        /// </summary>
        public static string sn_InstalledSoftware = "InstalledSoftware";//LM[en]InstalledSoftware[/en][cn]已安装软件[/cn]

        /// <summary>
        /// 已安装硬件 TypeName
        /// </summary>
        public static string sn_InstalledHardware = "InstalledHardware";//LM[en]InstalledHardware[/en][cn]已安装硬件[/cn]

        /// <summary>
        /// 服务 TypeName
        /// </summary>
        public static string sn_Services = "Services";//LM[en]Services[/en][cn]服务[/cn]

        /// <summary>
        /// 打印机 TypeName
        /// </summary>
        public static string sn_Printers = "Printers";//LM[en]Printers[/en][cn]打印机[/cn]

        /// <summary>
        /// 共享 TypeName
        /// </summary>
        public static string sn_Shares = "Shares";//LM[en]Shares[/en][cn]共享[/cn]

        /// <summary>
        /// 磁盘 TypeName
        /// </summary>
        public static string sn_Disks = "Disks";//LM[en]Disks[/en][cn]磁盘[/cn]

        /// <summary>
        /// 网络 TypeName
        /// </summary>
        public static string sn_Network = "Network";//LM[en]Network[/en][cn]网络[/cn]

        /// <summary>
        /// 注册表 TypeName
        /// </summary>
        public static string sn_Registry = "Registry";//LM[en]Registry[/en][cn]注册表[/cn]

        /// <summary>
        /// 本地用户 TypeName
        /// </summary>
        public static string sn_LocalUsers = "LocalUsers";//LM[en]LocalUsers[/en][cn]本地用户[/cn]

        /// <summary>
        /// 本地组 TypeName
        /// </summary>
        public static string sn_LocalGroups = "LocalGroups";//LM[en]LocalGroups[/en][cn]本地组[/cn]

        /// <summary>
        /// 远程桌面配置 TypeName
        /// </summary>
        public static string sn_RDPConfigure = "RDPConfigure";//LM[en]RDPConfigure[/en][cn]远程桌面配置[/cn]

        /// <summary>
        /// 报表编辑器中工作网络节点的键 (原值不明, 即键名本身) 与序号前后的标记 (空)
        /// </summary>
        public const string TagNetworkALL = "TagNetworkALL", TagNetworkCustom = "TagNetworkCustom", TagNetworkCommon = "TagNetworkCommon",
            TagNetworkType = "TagNetworkType", TagNetDataDate = "TagNetDataDate", TagNetDataTime = "TagNetDataTime", TagNetDayRest = "TagNetDayRest",
            TagNetIPAddress = "TagNetIPAddress", TagNetIPConfig = "TagNetIPConfig", TagNetNameE = "TagNetNameE", TagNetNameC = "TagNetNameC",
            TagNetParentGroup = "TagNetParentGroup", TagNetGroup = "TagNetGroup", TagNetParentAirline = "TagNetParentAirline",
            TagNetAirline = "TagNetAirline", TagNetComputerName = "TagNetComputerName", TagNetMainDomain = "TagNetMainDomain",
            TagNetSignalStrength = "TagNetSignalStrength", TagNetMacAddress = "TagNetMacAddress", TagNetMember = "TagNetMember",
            TagNetMemberType = "TagNetMemberType", TagNetResult = "TagNetResult", TagNetWrite = "TagNetWrite", TagNetMessage = "TagNetMessage",
            TagNetFile = "TagNetFile", TagNetSoftFile = "TagNetSoftFile", TagNetData = "TagNetData", TagNetSoft = "TagNetSoft",
            TagNetSoftDllFile = "TagNetSoftDllFile";
        /// <summary>
        /// RtfToken is declared const, so WorkTracer.Reporting.Fields.RtfToken must itself be a
        /// compile-time constant for this declaration to compile. Changing that field to static
        /// readonly would break the build here.
        /// </summary>
        public const string RtfToken = WorkTracer.Reporting.Fields.RtfToken, TagNetTagNetFixStart = "", TagNetTagNetFixEnd = "",
            TagNetMessageStart = "", TagNetMessageEnd = "", TagNetSoftFileStart = "", TagNetSoftFileEnd = "";

        #endregion

        #region 构造函数

        /// <summary>
        /// Creates an object with an empty field dictionary. Every getter then returns its fallback
        /// until a field is set: ID is -1, UsingDynamicIP is true, WorkstationType is 0 and the
        /// string properties are null.
        /// </summary>
        public Workstation()
        {
        }

        /// <summary>
        /// Restores the object through the base class's serialization constructor. Nothing here
        /// reads from info, so the private caches (_Values, _InstalledSoftwares and the rest) start
        /// at their initializer values and reload lazily on first access.
        /// </summary>
        public Workstation(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #endregion

        #region 对象属性

        /// <summary>
        /// 终端对象类型
        /// </summary>
        public override string ObjectType
        {
            get
            {
                // The table name and the type name given to the base class come from this literal,
                // so renaming it also renames the table used for storage.
                return "Workstation";
            }
        }

        /// <summary>
        /// 对象对应表名
        /// </summary>
        public override string TableName
        {
            get
            {
                // The table name is derived by appending "s" to ObjectType, giving "Workstations".
                // The two values must change together.
                return ObjectType + "s";
            }
        }

        /// <summary>
        /// 取指定字段名的类型
        /// </summary>
        /// <param name="name">字段名</param>
        /// <returns>字段类型</returns>
        public override SqlDbType GetFiledType(string name)
        {
            // Maps each known column to its SQL type by exact, case-sensitive string comparison.
            // ID, ParentID, WorkstationType, OwnerID and WorkstationGroupID are Int, and
            // UsingDynamicIP is Bit. Any name not listed, for example "RDPConfigure", falls
            // through to NVarChar.
            if (name == "ID")
            {
                return SqlDbType.Int;
            }
            if (name == "ParentID")
            {
                return SqlDbType.Int;
            }
            if (name == "DnsName")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "DisplayName")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "Description")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "IP")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "UsingDynamicIP")
            {
                return SqlDbType.Bit;
            }
            if (name == "Guid")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "ProductID")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "ProductKey")
            {
                return SqlDbType.NVarChar;
            }
            // SystemInfo is NText rather than NVarChar because it holds the whole key/value system
            // information text. The SystemInfo setter and the SystemInfo.* indexer paths parse
            // that text again.
            if (name == "SystemInfo")
            {
                return SqlDbType.NText;
            }
            if (name == "OS")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "OS_Version")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "WorkstationType")
            {
                return SqlDbType.Int;
            }
            if (name == "OwnerPrincipalName")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "OwnerID")
            {
                return SqlDbType.Int;
            }
            if (name == "Location")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "View3DStyles")
            {
                return SqlDbType.NVarChar;
            }
            if (name == "WorkstationGroupID")
            {
                return SqlDbType.Int;
            }
            if (name == "RemarkInfo")
            {
                return SqlDbType.NVarChar;
            }

            // Falling back to NVarChar means a misspelled column name still gets a type here
            // instead of failing. Check spellings against _AllAttributes when adding columns.
            return SqlDbType.NVarChar;
        }

        /// <summary>
        /// 对象主键字段名
        /// </summary>
        public override string PrimaryKeyName
        {
            get
            {
                // The primary key column is "ID". The ID property reads the same field and returns
                // -1 when it is absent, which the rest of the class treats as "not yet stored".
                string keyName = "ID";

                return keyName;
            }
        }

        /// <summary>
        /// 对象父键字段名
        /// </summary>
        public override string ParentKeyName
        {
            get
            {
                // The parent key column is named ParentID. It appears in _AllAttributes but has no
                // typed property in this class.
                return "ParentID";
            }
        }
                
        /// <summary>
        /// AttributesCollection类型 - 取所有属性
        /// </summary>
        public static AttributesCollection _AllAttributes
        {
            get
            {
                // The attribute list is built on first read and then reused for the life of the
                // process. Every later caller receives the same collection object, so adding to it
                // changes the column set for all workstation queries.
                if (_AllAttributesCache == null)
                {
                    // These twenty names are the same columns that GetFiledType maps explicitly. A
                    // new column should be added in both places so it gets both a query slot and a
                    // SQL type.
                    _AllAttributesCache = AttributesCollection.Create(new string[] {
            "ID",
            "ParentID",
            "DnsName",
            "DisplayName",
            "Description",
            "IP",
            "UsingDynamicIP",
            "Guid",
            "ProductID",
            "ProductKey",
            "SystemInfo",
            "OS",
            "OS_Version",
            "WorkstationType",
            "OwnerPrincipalName",
            "OwnerID",
            "Location",
            "View3DStyles",
            "WorkstationGroupID",
            "RemarkInfo",
            });
                }

                // The first read builds the attribute list and every later read returns that same
                // instance.
                return _AllAttributesCache;
            }
        }

        /// <summary>
        /// AttributesCollection类型 - 取所有属性(自动包含子表)
        /// </summary>
        public static AttributesCollection _AllAttributesWithSub
        {
            get
            {
                if (_AllAttributesWithSubCache == null)
                {
                    // The column list repeats _AllAttributes. After it is built, a child attribute
                    // named "WorkstationValue" is appended. Queries that use this set can deliver
                    // the child rows in the field "WorkstationValue", which the WorkstationValues
                    // getter detects and consumes.
                    _AllAttributesWithSubCache = AttributesCollection.Create(new string[] {
            "ID",
            "ParentID",
            "DnsName",
            "DisplayName",
            "Description",
            "IP",
            "UsingDynamicIP",
            "Guid",
            "ProductID",
            "ProductKey",
            "SystemInfo",
            "OS",
            "OS_Version",
            "WorkstationType",
            "OwnerPrincipalName",
            "OwnerID",
            "Location",
            "View3DStyles",
            "WorkstationGroupID",
            "RemarkInfo",
            });

                    // 添加子表属性
                    _AllAttributesWithSubCache.Add(new AttributeChild("WorkstationValue",
                        CyraTia.DataBase.WorkstationValue.TypeObject,
                        CyraTia.DataBase.WorkstationValue._AllAttributes
                        ));
                }

                // Returns the cached set that includes the child attribute, so queries built with
                // it can also deliver the WorkstationValue child rows.
                return _AllAttributesWithSubCache;
            }
        }

        /// <summary>
        /// 实例的AttributesCollection属性
        /// </summary>
        public override AttributesCollection AllAttributes
        {
            get
            {
                // Instances report the set without the child table. Loading child rows is left to
                // the WorkstationValues getter instead of being done on every fetch.
                return _AllAttributes;
            }
        }

        /// <summary>
        /// 当前对象的类型
        /// </summary>
        public static Type TypeObject
        {
            get
            {
                // Query and Fetch callers pass this Type to identify the workstation table.
                return typeof(Workstation);
            }
        }

        /// <summary>
        /// 创建一份对象实例
        /// </summary>
        /// <returns>新的对象实例</returns>
        public static Workstation CreateInstance()
        {
            // Returns a fresh, unsaved instance; its ID stays -1 until it is saved.
            Workstation _o_ = new Workstation();
            return _o_;
        }

        #endregion

        #region 静态函数

        /// <summary>
        /// 从本地或数据服务器装载对象通过主键
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <returns>对象实例,如果不存在则返回 null</returns>
        public static Workstation Fetch(object primaryKey)
        {
            // Delegates to BaseObject.Fetch and casts the result. A missing key returns null; a
            // non-null result of another type would throw InvalidCastException at the cast.
            BaseObject o = BaseObject.Fetch(typeof(Workstation), primaryKey);
            if (o != null)
            {
                Workstation obj = (Workstation)o;
                return obj;
            }
            return null;
        }

        /// <summary>
        /// 从本地或数据服务器装载对象通过主键
        /// </summary>
        /// <param name="primaryKey">主键</param>
        /// <param name="returnAttributes">返回的属性集</param>
        /// <returns>对象实例,如果不存在则返回 null</returns>
        public static Workstation Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            // Like the other overload, but only the columns in returnAttributes are requested.
            // Properties for columns left out return their fallback defaults, for example null for
            // strings.
            BaseObject o = BaseObject.Fetch(typeof(Workstation), primaryKey, returnAttributes);
            if (o != null)
            {
                Workstation obj = (Workstation)o;
                return obj;
            }
            return null;
        }

        /// <summary>
        /// 从本地或数据服务器装载对象通过DNS名
        /// </summary>
        /// <param name="dns_name">DNS名</param>
        /// <returns>对象</returns>
        public static Workstation FetchByDnsName(string dns_name)
        {
            // Loads only the _NameAttributes columns, so on the returned object most other
            // properties fall back to their defaults until the full object is fetched. The match
            // on DnsName is exact equality through a parameter value.
            Query q = new Query(Workstation.TypeObject);
            q.Attributes.Add(Workstation._NameAttributes);
            q.Condition.Add(Criteria.Operator((Column)"DnsName",
                CriterionOperator.Equal, new ParameterValue(dns_name)));
            // Asking for at most two rows lets the method detect an ambiguous name cheaply. One
            // match is returned; zero or two or more matches give null.
            q.Top = 2;

            // With Top set to 2, Count is 0, 1 or 2. Only Count == 1 returns an object, so a
            // DnsName shared by two rows is treated the same as no match.
            BaseObjectList list = q.Run();
            if (list != null && list.Count == 1)
            {
                return (Workstation)(list[0]);
            }
            return null;
        }

        #endregion

        #region Public方法
        #region Properties

        /// <summary>
        /// 终端ID
        /// </summary>
        public int ID
        {
            get
            {
                // -1 signals "not stored yet". LoadExOne, LoadEx, BeforeDelete and the
                // WorkstationValues loader all test ID > 0 or ID <= 0 against this default.
                if (this.Fields.ContainsKey("ID") == false)
                {
                    return -1;
                }
                return (int)this.Fields["ID"];
            }
        }

        /// <summary>
        /// DNS名
        /// </summary>
        public string DnsName
        {
            get
            {
                if (this.Fields.ContainsKey("DnsName") == false)
                {
                    return null;
                }
                return (string)this.Fields["DnsName"];
            }
            set
            {
                // Unlike the other setters, DnsName writes the field directly and marks it
                // modified itself instead of going through this[...]. It therefore never reaches
                // the indexer's category checks.
                this.SetField("DnsName", value);
                this.SetFieldModif("DnsName", true);
            }
        }

        /// <summary>
        /// 显示名
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (this.Fields.ContainsKey("DisplayName") == false)
                {
                    return null;
                }
                return (string)this.Fields["DisplayName"];
            }
            set
            {
                // Assigning through the indexer with a name that has no dot and is not a category
                // name ends in base[name]. This is how most simple properties store their values.
                this["DisplayName"] = value;
            }
        }

        /// <summary>
        /// 终端描述
        /// </summary>
        public string Description
        {
            get
            {
                if (this.Fields.ContainsKey("Description") == false)
                {
                    return null;
                }
                return (string)this.Fields["Description"];
            }
            set
            {
                this["Description"] = value;
            }
        }

        /// <summary>
        /// IP地址
        /// </summary>
        public string IP
        {
            get
            {
                if (this.Fields.ContainsKey("IP") == false)
                {
                    return null;
                }
                return (string)this.Fields["IP"];
            }
            set
            {
                this["IP"] = value;
            }
        }

        /// <summary>
        /// 使用动态IP地址
        /// </summary>
        public bool UsingDynamicIP
        {
            get
            {
                if (this.Fields.ContainsKey("UsingDynamicIP") == false)
                {
                    // An absent field reads as true, so a new workstation is treated as
                    // dynamically addressed. Update() will then resolve IP from DnsName instead of
                    // resolving DnsName from IP.
                    return true;
                }
                return (bool)this.Fields["UsingDynamicIP"];
            }
            set
            {
                this["UsingDynamicIP"] = value;
            }
        }

        /// <summary>
        /// GUID
        /// </summary>
        public string Guid
        {
            get
            {
                if (this.Fields.ContainsKey("Guid") == false)
                {
                    return null;
                }
                return (string)this.Fields["Guid"];
            }
            set
            {
                this["Guid"] = value;
            }
        }

        /// <summary>
        /// 产品ID
        /// </summary>
        public string ProductID
        {
            get
            {
                if (this.Fields.ContainsKey("ProductID") == false)
                {
                    return null;
                }
                return (string)this.Fields["ProductID"];
            }
            set
            {
                this["ProductID"] = value;
            }
        }

        /// <summary>
        /// 产品Key
        /// </summary>
        public string ProductKey
        {
            get
            {
                if (this.Fields.ContainsKey("ProductKey") == false)
                {
                    return null;
                }
                return (string)this.Fields["ProductKey"];
            }
            set
            {
                this["ProductKey"] = value;
            }
        }

        /// <summary>
        /// 系统信息
        /// </summary>
        public string SystemInfo
        {
            get
            {
                if (this.Fields.ContainsKey("SystemInfo") == false)
                {
                    return null;
                }
                return (string)this.Fields["SystemInfo"];
            }
            set
            {
                // Stores the raw system information text, then copies selected keys into their own
                // columns. Each key is copied only when present and non-empty, so a text without
                // "IP" keeps the current IP instead of clearing it.
                this["SystemInfo"] = value;

                // Each copy looks the key up twice, once to test and once to assign. Because the
                // assignments go through the property setters, IP, OS and the other values become
                // their own modified fields.
                if (Tools.GetValueFromSprList(value, "IP") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "IP")))
                {
                    this.IP = Tools.GetValueFromSprList(value, "IP");
                }
                if (Tools.GetValueFromSprList(value, "OS") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "OS")))
                {
                    this.OS = Tools.GetValueFromSprList(value, "OS");
                }
                if (Tools.GetValueFromSprList(value, "OS_Version") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "OS_Version")))
                {
                    this.OS_Version = Tools.GetValueFromSprList(value, "OS_Version");
                }
                // When the WorkstationType key is missing or not an integer, int.Parse throws and
                // the empty catch keeps the previous type. For example, a text with
                // WorkstationType=2 sets enum value 2.
                try
                {
                    this.WorkstationType = (WorkstationTypeEnum)int.Parse(Tools.GetValueFromSprList(value, "WorkstationType"));
                }
                catch
                {
                }
                if (Tools.GetValueFromSprList(value, "ProductID") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "ProductID")))
                {
                    this.ProductID = Tools.GetValueFromSprList(value, "ProductID");
                }
                // DnsName is filled from the text only while the current DnsName is null or empty,
                // so a name already set by hand or by Update() is never overwritten here.
                if (Tools.GetValueFromSprList(value, "DnsName") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "DnsName")) && string.IsNullOrEmpty(this.DnsName))
                {
                    this.DnsName = Tools.GetValueFromSprList(value, "DnsName");
                }

                bool save_bak = _SaveExRequired;
                this._SaveExRequired = save_bak;

                // ProductKey follows the same rule as the other keys: it is updated only when the
                // text carries a non-empty value.
                if (Tools.GetValueFromSprList(value, "ProductKey") != null && !FastString.IsEmpty(Tools.GetValueFromSprList(value, "ProductKey")))
                {
                    this.ProductKey = Tools.GetValueFromSprList(value, "ProductKey");
                }
            }
        }

        /// <summary>
        /// 操作系统
        /// </summary>
        public string OS
        {
            get
            {
                if (this.Fields.ContainsKey("OS") == false)
                {
                    return null;
                }
                return (string)this.Fields["OS"];
            }
            set
            {
                this["OS"] = value;
            }
        }

        /// <summary>
        /// 操作系统版本
        /// </summary>
        public string OS_Version
        {
            get
            {
                if (this.Fields.ContainsKey("OS_Version") == false)
                {
                    return null;
                }
                return (string)this.Fields["OS_Version"];
            }
            set
            {
                this["OS_Version"] = value;
            }
        }

        /// <summary>
        /// 终端类型
        /// </summary>
        public WorkstationTypeEnum WorkstationType
        {
            get
            {
                if (this.Fields.ContainsKey("WorkstationType") == false)
                {
                    // A missing field gives enum value 0. WorkstationTypeToString maps any value
                    // other than the four named types, including 0, to the discovery label.
                    return 0;
                }
                return (WorkstationTypeEnum)this.Fields["WorkstationType"];
            }
            set
            {
                // The type is stored as a boxed int and cast back in the getter. Code that writes
                // this field by another route must also store an int, or the getter's unboxing
                // cast throws InvalidCastException.
                this["WorkstationType"] = (int)value;
            }
        }

        /// <summary>
        /// 拥有者账户
        /// </summary>
        public string OwnerPrincipalName
        {
            get
            {
                if (this.Fields.ContainsKey("OwnerPrincipalName") == false)
                {
                    return null;
                }
                return (string)this.Fields["OwnerPrincipalName"];
            }
            set
            {
                this["OwnerPrincipalName"] = value;
            }
        }

        /// <summary>
        /// 拥有者帐户ID
        /// </summary>
        public int OwnerID
        {
            get
            {
                if (this.Fields.ContainsKey("OwnerID") == false)
                {
                    // 0 is returned when no owner ID has been loaded or set.
                    return 0;
                }
                return (int)this.Fields["OwnerID"];
            }
            set
            {
                this["OwnerID"] = value;
            }
        }

        /// <summary>
        /// 所在位置
        /// </summary>
        public string Location
        {
            get
            {
                if (this.Fields.ContainsKey("Location") == false)
                {
                    return null;
                }
                return (string)this.Fields["Location"];
            }
            set
            {
                this["Location"] = value;
            }
        }

        /// <summary>
        /// 3D态势视图样式
        /// </summary>
        public string View3DStyles
        {
            get
            {
                if (this.Fields.ContainsKey("View3DStyles") == false)
                {
                    return null;
                }
                return (string)this.Fields["View3DStyles"];
            }
            set
            {
                this["View3DStyles"] = value;
            }
        }

        /// <summary>
        /// 工作终端基本状态
        /// </summary>
        public WorkstationStateEnum WorkstationState
        {
            get
            {
                // WorkstationState is kept in the field dictionary but is not listed in
                // _AllAttributes. LoggedUser depends on it being Logined or Using.
                if (this.Fields.ContainsKey("WorkstationState") == false)
                {
                    return 0;
                }
                return (WorkstationStateEnum)this.Fields["WorkstationState"];
            }
            set
            {
                // The state is stored as an int, like WorkstationType, so the getter's cast back
                // to the enum requires an int in the field.
                this["WorkstationState"] = (int)value;
            }
        }

        /// <summary>
        /// 远程桌面配置
        /// </summary>
        public string RDPConfigure
        {
            get
            {
                if (this.Fields.ContainsKey("RDPConfigure") == false)
                {
                    return null;
                }
                return (string)this.Fields["RDPConfigure"];
            }
            set
            {
                this["RDPConfigure"] = value;
            }
        }

        /// <summary>
        /// 工作终端组ID
        /// </summary>
        public int WorkstationGroupID
        {
            get
            {
                if (this.Fields.ContainsKey("WorkstationGroupID") == false)
                {
                    // 0 means "no group". The WorkstationGroup getter uses it to skip the remote
                    // fetch.
                    return 0;
                }
                return (int)this.Fields["WorkstationGroupID"];
            }
            set
            {
                this["WorkstationGroupID"] = value;
            }
        }

        /// <summary>
        /// 工作终端组
        /// </summary>
        public WorkstationGroup WorkstationGroup
        {
            get
            {
                // The group is resolved in this order: the cached object, then an object a query
                // placed in the "WorkstationGroup" field, then a Fetch by WorkstationGroupID.
                // Whichever succeeds is cached for later reads.
                if (this._WorkstationGroup == null)
                {
                    // When a query delivered the group inline, it is moved into the cache and the
                    // field is removed, so it is not later treated as an ordinary column value.
                    if (this["WorkstationGroup"] != null)
                    {
                        // 通过 Query 装载
                        this._WorkstationGroup = this["WorkstationGroup"] as WorkstationGroup;
                        this.RemoveField("WorkstationGroup");
                    }
                    else
                    {
                        // A null result is not cached here, so setting WorkstationGroupID later
                        // still causes a fetch on the next read.
                        if (this.WorkstationGroupID == 0)
                        {
                            // 无关联对象时避免远程获取
                            return null;
                        }

                        // 通过 Fetch 装载
                        this._WorkstationGroup = CyraTia.DataBase.WorkstationGroup.Fetch(this.WorkstationGroupID);
                    }
                }
                return this._WorkstationGroup;
            }
            set
            {
                // Only the cached object changes; WorkstationGroupID is left as it was. Set the ID
                // as well if the link itself must be saved.
                this._WorkstationGroup = value;
            }
        }

        /// <summary>
        /// 一次性终端值集合
        /// </summary>
        public List<WorkstationValue> WorkstationValues
        {
            get
            {
                // The lazy load runs under lock(this), so concurrent first reads build the list
                // only once. The list returned is the live cache, and SetValue and AfterSave work
                // on it directly.
                lock (this)
                {
                    if (this._Values == null)
                    {
                        // Rows delivered by a query that used _AllAttributesWithSub are taken from
                        // the "WorkstationValue" field. The field is then removed so the next read
                        // uses the cache.
                        if (this["WorkstationValue"] != null)
                        {
                            this._Values = new List<WorkstationValue>();

                            // 通过 Query 装载
                            BaseObjectList bobjs = this["WorkstationValue"] as BaseObjectList;
                            this.RemoveField("WorkstationValue");

                            if (bobjs != null)
                            {
                                foreach (BaseObject bobj in bobjs)
                                {
                                    this._Values.Add(bobj as WorkstationValue);
                                }
                            }
                        }
                        else
                        {
                            // An unsaved workstation (ID <= 0) gets an empty list without
                            // querying. Rows added to it are linked to the parent ID later, in
                            // AfterSave.
                            this._Values = new List<WorkstationValue>();

                            // 装载子列表
                            if (this.ID > 0)
                            {
                                // Only the _NameAttributes columns of each child row are
                                // requested, filtered by WorkstationID.
                                Query q = new Query(WorkstationValue.TypeObject);
                                q.Attributes.Add(WorkstationValue._NameAttributes);
                                q.Condition.Add(Criteria.Operator("WorkstationID", this.ID));
                                // Rows are returned in ascending ID order. SetValue, by contrast,
                                // inserts new rows at index 0 of this list.
                                q.OrderBy.Add("ID", true);

                                BaseObjectList bobjs = q.Run();
                                foreach (BaseObject bobj in bobjs)
                                {
                                    this._Values.Add((WorkstationValue)bobj);
                                }
                            }
                        }
                    }

                    return this._Values;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Runs after this row is saved. Each loaded child row gets this row's ID, so a workstation
        /// saved for the first time passes its new ID to its values. Only modified rows are added
        /// to save_list. With no list passed in, the method builds its own and saves it at once. A
        /// caller's list is only appended to, and the caller saves it. If _Values was never loaded,
        /// nothing is saved.
        /// </summary>
        internal override void AfterSave(BaseObjectList save_list)
        {
            bool ownList = save_list == null;

            if (save_list == null)
            {
                save_list = new BaseObjectList();
            }

            if (this._Values != null)
            {
                foreach (BaseObject bobj in this._Values)
                {
                    WorkstationValue value = (WorkstationValue)bobj;
                    // New rows, and rows still pointing at another ID, are re-linked to this
                    // workstation before the save.
                    if (value.IsNew || value.WorkstationID != this.ID)
                    {
                        value.WorkstationID = this.ID;
                    }

                    // Rows that were not changed are skipped, so loading the list and saving the
                    // parent writes no child rows.
                    if (value.WasModified)
                    {
                        save_list.Add(value);
                    }
                }
            }

            // The batch is saved here only when this method created the list, and the list is
            // cleared after the save.
            if (ownList)
            {
                SaveQuery savequery = new SaveQuery(WorkstationValue.TypeObject);
                savequery.SaveRows(save_list);
                save_list.Clear();
            }
        }

        /// <summary>
        /// 在主对象被从数据库里删除前执行指定的操作
        /// </summary>
        protected internal override void BeforeDelete()
        {
            // A workstation that was never stored cannot have child rows, so nothing is deleted.
            if (ID <= 0)
            {
                return;
            }

            // The cache is dropped before the delete so that a later read of WorkstationValues
            // queries again instead of returning rows already removed from the database.
            this._Values = null;
            DeleteQuery delQ = new DeleteQuery(WorkstationValue.TypeObject);
            delQ.Condition.Add(new Criteria("WorkstationID", this.ID));
            delQ.Delete();
        }

        /// <summary>
        /// Wraps the base save in the shared static lock, so all workstation instances save locally
        /// one at a time.
        /// </summary>
        internal override BaseObject SaveLocal(bool checkExisting, bool getObject)
        {
            lock (_SaveExLocker)
            {
                return base.SaveLocal(checkExisting, getObject);
            }
        }

        /// <summary>
        /// Null becomes a null string; any other value is stored as its ToString() text. The cast
        /// (string)null selects the string overload rather than calling this method again.
        /// </summary>
        private void SetValue(string name, object val)
        {
            if (name == null)
            {
                return;
            }
            if (val == null)
            {
                SetValue(name, (string)null);
            }
            else
            {
                SetValue(name, val.ToString());
            }
        }

        /// <summary>
        /// Joins the numbers with ";", for example {1, 20, 3} becomes "1;20;3". An empty array
        /// leaves str null, so it is stored like a null value. GetValueUintArr splits the text
        /// again.
        /// </summary>
        private void SetValue(string name, uint[] val)
        {
            if (name == null)
            {
                return;
            }
            if (val == null)
            {
                SetValue(name, (string)null);
            }
            else
            {
                string str = null;
                // The first element starts the string and each later one is appended after a ";",
                // so no separator appears at either end.
                for (int i = 0; i < val.Length; i++)
                {
                    if (str == null)
                    {
                        str = val[i].ToString();
                    }
                    else
                    {
                        str = str + ";" + val[i].ToString();
                    }
                }
                SetValue(name, str);
            }
        }

        /// <summary>
        /// The array is encoded into one string by Tools.HtmlEncodeStringList. GetValueSprList
        /// reverses this with Tools.HtmlDecodeStringList, so the two must stay paired.
        /// </summary>
        private void SetValue(string name, string[] val)
        {
            if (name == null)
            {
                return;
            }
            if (val == null)
            {
                SetValue(name, (string)null);
            }
            else
            {
                SetValue(name, Tools.HtmlEncodeStringList(val));
            }
        }

        /// <summary>
        /// Records a named value as a WorkstationValue child row. It adds a new, timestamped row at
        /// the front of the list instead of editing in place, and deletes old rows once a name
        /// exceeds its history limit. The row gets its WorkstationID and is saved later, in
        /// AfterSave.
        /// </summary>
        private void SetValue(string name, string val)
        {
            if (name == null)
            {
                return;
            }

            // CustomValues keeps a single row. If one exists its Value is overwritten and the
            // method returns before the history handling, so only the first call for this name
            // creates a row.
            if (name == sn_CustomValues)
            {
                foreach (WorkstationValue wv in this.WorkstationValues)
                {
                    if (wv.Name == name)
                    {
                        wv.Value = val;
                        return;
                    }
                }
            }

            // The count reaches 11 when the eleventh row with this name is found. That row is
            // deleted and removed. Trace: with 11 rows present, the 11th is dropped and one is
            // inserted, so the count stays at 11 rows per name.
            int sameValuesCount = 0;
            for (int i = 0; i < this.WorkstationValues.Count; i++)
            {
                if (this.WorkstationValues[i].Name == name)
                {
                    sameValuesCount++;
                    if (sameValuesCount > 10)
                    {
                        this.WorkstationValues[i].Delete();
                        this.WorkstationValues.RemoveAt(i);
                        break;
                    }
                }
            }

            // The new row takes the local time as its DateTime. Inserting at index 0 puts it ahead
            // of this name's older rows in the cached list, which GetValue searches from the
            // front.
            WorkstationValue obj = WorkstationValue.CreateInstance();
            obj.Name = name;
            obj.Value = val;
            obj.DateTime = DateTime.Now;
            this.WorkstationValues.Insert(0, obj);
        }

        /// <summary>
        /// Returns -1 for a null name, a missing value or text that is not an integer, so -1 cannot
        /// be told apart from a stored -1.
        /// </summary>
        private int GetValueInt(string name)
        {
            if (name == null)
            {
                return -1;
            }

            string str = GetValue(name);
            if (str == null)
            {
                return -1;
            }

            try
            {
                return int.Parse(str);
            }
            catch
            {
            }

            return -1;
        }

        /// <summary>
        /// Returns 0 when the name is null, no row has it or the text is not an unsigned integer.
        /// </summary>
        private uint GetValueUint(string name)
        {
            if (name == null)
            {
                return 0;
            }

            string str = GetValue(name);
            if (str == null)
            {
                return 0;
            }

            try
            {
                return uint.Parse(str);
            }
            catch
            {
            }

            return 0;
        }

        /// <summary>
        /// Reads the ";"-joined text written by the uint[] SetValue overload. Each part is parsed
        /// on its own, and a part that fails keeps the array's default 0. For example, "5;x;7"
        /// gives {5, 0, 7}.
        /// </summary>
        private uint[] GetValueUintArr(string name)
        {
            if (name == null)
            {
                return null;
            }

            string str = GetValue(name);
            if (str == null)
            {
                return null;
            }

            // string.Split always returns at least one element, so for non-null text the length
            // test never fires.
            string[] strList = str.Split(new char[] { ';' });
            if (strList == null || strList.Length == 0)
            {
                return null;
            }

            // The result has one slot per part, so the array length always matches the number of
            // ";"-separated pieces, whether or not they parse.
            uint[] ints = new uint[strList.Length];
            for (int i = 0; i < strList.Length; i++)
            {
                try
                {
                    ints[i] = uint.Parse(strList[i]);
                }
                catch
                {
                }
            }

            return ints;
        }

        /// <summary>
        /// Returns the list decoded from the first row with this name, or null when there is none.
        /// </summary>
        private string[] GetValueSprList(string name)
        {
            if (name == null)
            {
                return null;
            }

            string str = GetValue(name);
            if (str == null)
            {
                return null;
            }

            return Tools.HtmlDecodeStringList(str);
        }

        /// <summary>
        /// Returns the Value of the first row in WorkstationValues whose Name matches, or null.
        /// Reading WorkstationValues can run the child query the first time.
        /// </summary>
        private string GetValue(string name)
        {
            if (this.WorkstationValues == null)
            {
                return null;
            }

            foreach (WorkstationValue wv in this.WorkstationValues)
            {
                if (wv.Name == name)
                {
                    return wv.Value;
                }
            }

            return null;
        }

        /// <summary>
        /// 保存信息(采用独占方式)
        /// </summary>
        public void SaveEx()
        {
            // Queues SaveThread on the thread pool and returns at once; the queued call does not
            // carry the caller's execution context. Nothing is written unless _SaveExRequired was
            // set by a setter before SaveThread checks it.
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new System.Threading.WaitCallback(SaveThread), null);
        }

        /// <summary>
        /// 装载活动项(采用独占方式)
        /// </summary>
        public bool LoadExOne()
        {
            // Loads the value rows at most once per cached state. It returns false when they are
            // already loaded and also when the workstation is unsaved. FlushEx clears the flag to
            // allow a reload.
            if (this._LoadExRequired)
            {
                return false;
            }

            // An unsaved object does not set the flag, so every property read retries. Until an ID
            // exists, the in-memory lists are returned as they were set.
            if (this.ID <= 0)
            {
                return false;
            }

            // The flag is set before loading. A property read during LoadEx, for example through
            // GetValue, therefore cannot start a second load.
            this._LoadExRequired = true;

            this.LoadEx();

            return true;
        }

        /// <summary>
        /// 装载全部项(采用独占方式)
        /// </summary>
        private bool LoadEx()
        {
            // Fills every cached list from its value row and overwrites whatever was cached in
            // memory. Categories without a row become null.
            if (this.ID <= 0)
            {
                return false;
            }

            this._LoadExRequired = true;

            // Each list is decoded from its own named row, and the names here must match the ones
            // the setters pass to SetValue.
            this._InstalledSoftwares = GetValueSprList(sn_InstalledSoftware);
            this._InstalledHardwares = GetValueSprList(sn_InstalledHardware);
            this._Service = GetValueSprList(sn_Services);
            this._Printers = GetValueSprList(sn_Printers);
            this._Shares = GetValueSprList(sn_Shares);
            this._Disks = GetValueSprList(sn_Disks);
            this._Network = GetValueSprList(sn_Network);
            // Registry is read as plain text through GetValue, not as a decoded list, to match its
            // setter, which stores a single string.
            this._Registry = GetValue(sn_Registry);
            this._LocalUsers = GetValueSprList(sn_LocalUsers);
            this._LocalGroups = GetValueSprList(sn_LocalGroups);
            this._Sessions = GetValueSprList(sn_Sessions);
            this._Processes = GetValueSprList(sn_Processes);
            this._Drivers = GetValueSprList(sn_Drivers);
            this._CustomValues = GetValueSprList(sn_CustomValues);

            return true;
        }

        /// <summary>
        /// 刷新部分数据
        /// </summary>
        /// <returns>刷新是否成功</returns>
        public bool FlushEx()
        {
            // Queues a background save, then clears the load flag and the caches so the next
            // property read loads the lists again. It always returns true.
            SaveEx();

            // With the flag cleared, the next property read runs LoadExOne again, and the reload
            // comes from the database rather than the cleared caches.
            this._LoadExRequired = false;

            this._InstalledSoftwares = null;
            this._InstalledHardwares = null;
            this._Service = null;
            this._Printers = null;
            this._Shares = null;
            this._Disks = null;
            this._Network = null;
            this._Registry = null;
            this._LocalUsers = null;
            this._LocalGroups = null;
            this._Sessions = null;
            this._Processes = null;
            this._Drivers = null;
            this._Values = null;

            return true;
        }

        // 登录终端账户
        private string _LoggedUser = null;

        /// <summary>
        /// 登录终端账户
        /// </summary>
        public string LoggedUser
        {
            get
            {
                // The user is reported only while WorkstationState is Logined or Using. In any
                // other state the stored name is cleared when it is read.
                if (this.WorkstationState == WorkstationStateEnum.Logined || this.WorkstationState == WorkstationStateEnum.Using)
                {
                    return _LoggedUser;
                }
                else
                {
                    this._LoggedUser = null;
                    return null;
                }
            }
            set
            {
                // The three conditions together mark a save as needed whenever the value changes,
                // including changes to or from null.
                if ((this._LoggedUser == null && value != null)
                    || (this._LoggedUser != null && value == null)
                    || (this._LoggedUser != value))
                {
                    this._SaveExRequired = true;
                }

                this._LoggedUser = value;
                // Only a non-empty name becomes LastLoggedUser, so logging off (null) keeps the
                // previous last user. That setter also queues a save.
                if (value != null && value.Length > 0)
                {
                    this.LastLoggedUser = value;
                }

                this.SaveEx();
            }
        }

        // 最后登录终端账户
        private string _LastLoggedUser = null;

        /// <summary>
        /// 最后登录终端账户
        /// </summary>
        public string LastLoggedUser
        {
            get
            {
                return _LastLoggedUser;
            }
            set
            {
                // The same change test as LoggedUser: any difference, including to or from null,
                // marks a save as needed before the value is stored and a save is queued.
                if ((this._LastLoggedUser == null && value != null)
                    || (this._LastLoggedUser != null && value == null)
                    || (this._LastLoggedUser != value))
                {
                    this._SaveExRequired = true;
                }

                this._LastLoggedUser = value;

                this.SaveEx();
            }
        }

        // 终端电源活动状态
        private WorkstationPowerStateEnum _WorkstationPowerState;

        /// <summary>
        /// 终端电源活动状态
        /// </summary>
        public WorkstationPowerStateEnum WorkstationPowerState
        {
            get
            {
                // Power state lives only in this field; nothing in this class writes it to a value
                // row.
                return _WorkstationPowerState;
            }
            set
            {
                _WorkstationPowerState = value;
            }
        }

        // 已安装的软件列表
        private string[] _InstalledSoftwares = null;

        /// <summary>
        /// 已安装的软件列表
        /// </summary>
        public string[] Softwares
        {
            get
            {
                // The first read loads all inventory lists from the value rows, so it can query
                // the database.
                this.LoadExOne();

                return _InstalledSoftwares;
            }

            set
            {
                // The stored lists are loaded first, so the comparison below is against what was
                // saved rather than against null. When IsEqualLists reports the new list as
                // different, the cache is replaced, a new history row is written through SetValue
                // and a background save is queued. An equal list changes nothing.
                this.LoadExOne();

                // IsEqualLists decides whether anything is written, so assigning an unchanged list
                // creates no history row and no save.
                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _InstalledSoftwares, value))
                {
                    this._SaveExRequired = true;
                    this._InstalledSoftwares = value;
                    // The encoded list goes into a new "InstalledSoftware" row. LoadEx reads that
                    // name back.
                    this.SetValue(sn_InstalledSoftware, _InstalledSoftwares);

                    // The save runs in the background. _SaveExRequired was set just before, so
                    // SaveThread will not skip it.
                    this.SaveEx();
                }
            }
        }

        // 已安装的硬件列表
        private string[] _InstalledHardwares = null;

        /// <summary>
        /// 已安装的硬件列表
        /// </summary>
        public string[] Hardwares
        {
            get
            {
                this.LoadExOne();

                return _InstalledHardwares;
            }

            set
            {
                // Same change-detect-and-store sequence as Softwares, stored under the
                // "InstalledHardware" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _InstalledHardwares, value))
                {
                    this._SaveExRequired = true;
                    this._InstalledHardwares = value;
                    this.SetValue(sn_InstalledHardware, _InstalledHardwares);
                    this.SaveEx();
                }
            }
        }

        // 系统服务列表
        private string[] _Service = null;

        /// <summary>
        /// 系统服务列表
        /// </summary>
        public string[] Services
        {
            get
            {
                this.LoadExOne();

                return _Service;
            }

            set
            {
                // Services stores its list under the "Services" row name, following the same load,
                // compare and save sequence.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Service, value))
                {
                    this._SaveExRequired = true;
                    this._Service = value;
                    this.SetValue(sn_Services, _Service);

                    this.SaveEx();
                }
            }
        }

        // 打印机列表
        private string[] _Printers = null;

        /// <summary>
        /// 打印机列表
        /// </summary>
        public string[] Printers
        {
            get
            {
                this.LoadExOne();

                return _Printers;
            }

            set
            {
                // Printers follows the same sequence; its row name is "Printers".
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Printers, value))
                {
                    this._SaveExRequired = true;
                    this._Printers = value;
                    this.SetValue(sn_Printers, _Printers);

                    this.SaveEx();
                }
            }
        }

        // 注册表对象
        private string _Registry = null;

        /// <summary>
        /// 注册表对象
        /// </summary>
        public string Registry
        {
            get
            {
                this.LoadExOne();

                return _Registry;
            }

            set
            {
                // Registry is a single string, so the change test compares the strings directly
                // instead of using IsEqualLists.
                this.LoadExOne();

                // Any difference, including between null and a value, counts as a change.
                if ((this._Registry == null && value != null)
                    || (this._Registry != null && value == null)
                    || (this._Registry != value))
                {
                    this._SaveExRequired = true;
                    this._Registry = value;
                    // The text is passed to the string overload of SetValue without list encoding,
                    // matching the raw GetValue read in LoadEx.
                    this.SetValue(sn_Registry, _Registry);

                    this.SaveEx();
                }
            }
        }

        // 本地用户列表
        private string[] _LocalUsers = null;

        /// <summary>
        /// 本地用户列表
        /// </summary>
        public string[] LocalUsers
        {
            get
            {
                this.LoadExOne();

                return _LocalUsers;
            }

            set
            {
                // LocalUsers follows the list pattern under the "LocalUsers" row name. Update
                // fills it together with LocalGroups from one LDAP call.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _LocalUsers, value))
                {
                    this._SaveExRequired = true;
                    this._LocalUsers = value;
                    this.SetValue(sn_LocalUsers, _LocalUsers);

                    this.SaveEx();
                }
            }
        }

        // 本地组列表
        private string[] _LocalGroups = null;

        /// <summary>
        /// 本地组列表
        /// </summary>
        public string[] LocalGroups
        {
            get
            {
                this.LoadExOne();

                return _LocalGroups;
            }

            set
            {
                // LocalGroups follows the list pattern under the "LocalGroups" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _LocalGroups, value))
                {
                    this._SaveExRequired = true;
                    this._LocalGroups = value;
                    this.SetValue(sn_LocalGroups, _LocalGroups);

                    this.SaveEx();
                }
            }
        }

        // 会话列表
        private string[] _Sessions = null;

        /// <summary>
        /// 会话列表
        /// </summary>
        public string[] Sessions
        {
            get
            {
                this.LoadExOne();

                return _Sessions;
            }

            set
            {
                // Sessions follows the list pattern under the "Sessions" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Sessions, value))
                {
                    this._SaveExRequired = true;
                    this._Sessions = value;
                    this.SetValue(sn_Sessions, _Sessions);

                    this.SaveEx();
                }
            }
        }

        // 驱动列表
        private string[] _Drivers = null;

        /// <summary>
        /// 驱动列表
        /// </summary>
        public string[] Drivers
        {
            get
            {
                this.LoadExOne();

                return _Drivers;
            }

            set
            {
                // Drivers follows the list pattern under the "Drivers" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Drivers, value))
                {
                    this._SaveExRequired = true;
                    this._Drivers = value;
                    this.SetValue(sn_Drivers, _Drivers);

                    this.SaveEx();
                }
            }
        }

        // 进程列表
        private string[] _Processes = null;

        /// <summary>
        /// 进程列表
        /// </summary>
        public string[] Processes
        {
            get
            {
                this.LoadExOne();

                return _Processes;
            }

           set
            {
                // Processes follows the list pattern under the "Processes" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Processes, value))
                {
                    this._SaveExRequired = true;
                    this._Processes = value;
                    this.SetValue(sn_Processes, _Processes);

                    this.SaveEx();
                }
            }
        }

        // 网络连接组
        private string[] _Network = null;

        /// <summary>
        /// 网络连接组
        /// </summary>
        public string[] Network
        {
            get
            {
                this.LoadExOne();

                return _Network;
            }

            set
            {
                // Network follows the list pattern under the "Network" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Network, value))
                {
                    this._SaveExRequired = true;
                    this._Network = value;
                    this.SetValue(sn_Network, _Network);

                    this.SaveEx();
                }
            }
        }

        // 磁盘列表
        private string[] _Disks = null;

        /// <summary>
        /// 磁盘列表
        /// </summary>
        public string[] Disks
        {
            get
            {
                this.LoadExOne();

                return _Disks;
            }

            set
            {
                // Disks follows the list pattern under the "Disks" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Disks, value))
                {
                    this._SaveExRequired = true;
                    this._Disks = value;
                    this.SetValue(sn_Disks, _Disks);

                    this.SaveEx();
                }
            }
        }

        // 共享列表
        private string[] _Shares = null;

        /// <summary>
        /// 共享列表
        /// </summary>
        public string[] Shares
        {
            get
            {
                this.LoadExOne();

                return _Shares;
            }

            set
            {
                // Shares follows the list pattern under the "Shares" row name.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _Shares, value))
                {
                    this._SaveExRequired = true;
                    this._Shares = value;
                    this.SetValue(sn_Shares, _Shares);

                    this.SaveEx();
                }
            }
        }

        // 自定义值集合
        private string[] _CustomValues = null;

        /// <summary>
        /// 自定义值集合
        /// </summary>
        public string[] CustomValues
        {
            get
            {
                this.LoadExOne();

                return _CustomValues;
            }
            set
            {
                // CustomValues also stores its list, but SetValue keeps a single "CustomValues"
                // row and overwrites it instead of adding history.
                this.LoadExOne();

                if (!WorkTracer.Windows.WMI.WMICommon.IsEqualLists(null, _CustomValues, value))
                {
                    this._SaveExRequired = true;
                    this._CustomValues = value;
                    this.SetValue(sn_CustomValues, _CustomValues);

                    this.SaveEx();
                    // Clearing the static cache makes the next CommonCustomSettings read query
                    // again and include this workstation's new entries.
                    Workstation._CommonCustomSettings = null;
                }
            }
        }

        /// <summary>
        /// A per-instance, in-memory table. It is never written to value rows. The indexer's
        /// three-part form reads string[] entries from it as extra lists.
        /// </summary>
        private Hashtable _TempSettings = null;

        /// <summary>
        /// 读取终端临时设置值
        /// </summary>
        /// <param name="name">设置名</param>
        /// <returns>设置值</returns>
        public object GetTempSettings(string name)
        {
            // Any problem gives null: no table yet, a null or empty name, a missing key, or an
            // exception during the lookup.
            try
            {
                if (this._TempSettings == null)
                {
                    return null;
                }
                if (name == null)
                {
                    return null;
                }
                if (name.Length == 0)
                {
                    return null;
                }
                if (!this._TempSettings.Contains(name))
                {
                    return null;
                }

                return this._TempSettings[name];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 设置终端临时设置值
        /// </summary>
        /// <param name="name">设置名</param>
        /// <param name="settings_value">设置值</param>
        public void SetTempSettings(string name, object settings_value)
        {
            // The table is created on first use. A null name makes Hashtable throw
            // ArgumentNullException here, unlike GetTempSettings, which returns null.
            if (this._TempSettings == null)
            {
                this._TempSettings = new Hashtable();
            }

            // The Contains/assign/Add sequence replaces an existing entry and adds a missing one,
            // so one name never holds two entries.
            if (this._TempSettings.Contains(name))
            {
                this._TempSettings[name] = settings_value;
                return;
            }

            this._TempSettings.Add(name, settings_value);
        }

        private string _ADName = null;

        /// <summary>
        /// 终端的活动目录对象名
        /// </summary>
        public string ADName
        {
            // ADName is held only in memory and is not stored through the field dictionary or
            // value rows.
            get
            {
                return _ADName;
            }
            set
            {
                _ADName = value;
            }
        }

        private string _ADDentryName = null;

        /// <summary>
        /// 终端的活动目录Dentry名
        /// </summary>
        public string ADDentryName
        {
            // ADDentryName is, like ADName, kept only in this field.
            get
            {
                return _ADDentryName;
            }
            set
            {
                _ADDentryName = value;
            }
        }

        /// <summary>
        /// 终端类型转为字符串
        /// </summary>
        public string WorkstationTypeToString(WorkstationTypeEnum type)
        {
            // Chooses a resource key by type and passes it to Tools.Tr. Console uses the Hand key,
            // Virtual the Virtual key, Domain the Host key and RemoteExtranet the Remote key. The
            // method uses no instance state.
            if (type == WorkstationTypeEnum.Console)
            {
                return Tools.Tr(sn_WorkstationType_Hand);
            }
            else if (type == WorkstationTypeEnum.Virtual)
            {
                return Tools.Tr(sn_WorkstationType_Virtual);
            }
            else if (type == WorkstationTypeEnum.Domain)
            {
                return Tools.Tr(sn_WorkstationType_Host);
            }
            else if (type == WorkstationTypeEnum.RemoteExtranet)
            {
                return Tools.Tr(sn_WorkstationType_Remote);
            }

            // Every other value, including the 0 returned for an unset type, uses the discovery
            // key.
            return Tools.Tr(sn_WorkstationType_Discovery);
        }

        /// <summary>
        /// 更新IP信息
        /// </summary>
        public bool Update()
        {
            // In dynamic mode the IP list is rebuilt from DnsName. Since this branch leaves
            // UsingDynamicIP unchanged, only one of the two branches runs in a call.
            if (this.UsingDynamicIP == true)
            {
                if (this.DnsName != null && this.DnsName.Length > 0)
                {
                    // IP is cleared before resolving, so a lookup that fails or returns nothing
                    // leaves IP null instead of keeping an old address.
                    this.IP = null;
                    try
                    {
                        // Any exception from the host lookup is swallowed by the empty catch, and
                        // the method still returns true.
                        string[] ips = WorkTracer.Network.BaseNetwork.GetIPsByHostName(this.DnsName);
                        if (ips != null && ips.Length > 0)
                        {
                            this.IP = null;
                            for (int i = 0; i < ips.Length; i++)
                            {
                                this.IP += ips[i].ToString() + ";";
                            }
                        }
                    }
                    catch
                    {
                    }
                }
            }

            // In static mode DnsName is rebuilt by reverse lookup of the stored ";"-separated IP
            // list, and the first address that resolves to a non-empty host name wins.
            if (this.UsingDynamicIP == false)
            {
                if (this.IP != null && this.IP.Length > 0)
                {
                    // DnsName is cleared first, so if no address resolves, DnsName ends null.
                    this.DnsName = null;

                    string[] ips = this.IP.Split(new char[] { ';' });
                    for (int i = 0; i < this.IP.Length; i++)
                    {
                        try
                        {
                            if (ips != null)
                            {
                                // Each lookup failure is caught on its own, so a bad address does
                                // not stop the attempt on the next one.
                                IPHostEntry ipEntry = Dns.GetHostByAddress(ips[i]);
                                if (ipEntry != null && ipEntry.HostName != null && ipEntry.HostName.Length > 0)
                                {
                                    this.DnsName = ipEntry.HostName;
                                    break;
                                }
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }

            // The result is always true, whether or not anything resolved.
            return true;
        }

        // 终端状态
        private bool _IsUpdating = false;

        /// <summary>
        /// 终端状态
        /// </summary>
        public bool IsUpdating
        {
            // IsUpdating is true only while Update(scope, ...) runs. Its finally block resets it
            // even on early return or exception.
            get
            {
                return this._IsUpdating;
            }
            set
            {
                this._IsUpdating = value;
            }
        }

        // 全部更新
        private bool _IsUpdatingAll = false;

        /// <summary>
        /// 全部更新
        /// </summary>
        public bool IsUpdatingAll
        {
            // IsUpdatingAll is true only while a full update (type == null) runs.
            get
            {
                return this._IsUpdatingAll;
            }
            set
            {
                this._IsUpdatingAll = value;
            }
        }

        /// <summary>
        /// Holds the start, from 0 to 1, of the current category within the overall progress.
        /// </summary>
        float _UpdatingStep = 0;

        /// <summary>
        /// Holds the share of the overall progress given to one category: 1/12 for a full update, 1
        /// for a single type.
        /// </summary>
        float _UpdatingStepValue = 1F;

        /// <summary>
        /// Converts a WMI helper's own progress, from 0 to 1, into overall progress. obj must be
        /// the object[] {progress, obj} built in Update. Values above 1 are clamped to 1 and
        /// negative values are not forwarded. For example, at the third category (step 2/12) with
        /// value 0.5, the caller sees 2/12 + 0.5/12 ≈ 0.208.
        /// </summary>
        void UpdateProgressEx(System.Management.ManagementScope scope, float value, out bool cancel, object obj)
        {
            cancel = false;
            // Element 0 is the caller's callback and element 1 its own argument, which is
            // forwarded untouched.
            WorkTracer.Windows.WMI.WMICommon.ProgressHandle progress = ((object[])obj)[0] as WorkTracer.Windows.WMI.WMICommon.ProgressHandle;
            if (progress == null)
            {
                return;
            }

            if (value > 1)
            {
                value = 1;
            }
            if (value < 0)
            {
                return;
            }

            // The cancel flag the caller's callback sets is passed back out to the WMI helper
            // through the out parameter.
            progress(scope, _UpdatingStep + value * _UpdatingStepValue, out cancel, ((object[])obj)[1]);
        }

        /// <summary>
        /// 更新终端信息
        /// </summary>
        /// <param name="scope">管理范围</param>
        /// <param name="type">只更新指定的信息类型, 为 null 时更新全部</param>
        /// <param name="progress">进度回调</param>
        /// <param name="obj">进度回调参数</param>
        /// <returns>是否有信息被更新</returns>
        public bool Update(WorkTracer.Windows.WMI.ManagementScopeEx scope, Type type, WorkTracer.Windows.WMI.WMICommon.ProgressHandle progress, object obj)
        {
            // Fetches up to twelve categories in a fixed order: system info, services, drivers,
            // local users and groups, processes, hardware, disks, network, printers, shares,
            // sessions, software. Each fetched list is merged with the current one and assigned
            // through its property setter, which compares, writes a history row and queues a save.
            // It returns true when at least one fetch succeeded.
            this.IsUpdating = true;

            if (type == null)
            {
                this.IsUpdatingAll = true;
            }
            else
            {
                this.IsUpdatingAll = false;
            }

            int update_count = 0;

            try
            {
                this._UpdatingStep = 0;
                this._UpdatingStepValue = 1F;

                // A single type gets the whole 0-to-1 range.
                if (type == null)
                {
                    // The 12 matches the number of category steps below, so a full update advances
                    // the overall progress evenly from 0 to 1.
                    this._UpdatingStepValue = 1F / 12;
                }

                string[] list;
                string err;
                // One delegate serves every category. Each call also gets a fresh {progress, obj}
                // array, which UpdateProgressEx unpacks.
                WorkTracer.Windows.WMI.WMICommon.ProgressHandle handle = new WorkTracer.Windows.WMI.WMICommon.ProgressHandle(this.UpdateProgressEx);

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMISystemInfo))
                {
                    string info;
                    // Category results go through the same setters an outside caller would use, so
                    // fetched data is written only when it differs from what is stored.
                    if (WorkTracer.Windows.WMI.WMISystemInfo.GetSystemInfo(scope, out info, out err, handle, new object[] { progress, obj }) == true)
                    {
                        update_count++;
                        // Assigning through SystemInfo also copies IP, OS, OS_Version,
                        // WorkstationType, ProductID, ProductKey and, if unset, DnsName into their
                        // own fields.
                        this.SystemInfo = info;
                    }
                }

                // Between categories the method stops as soon as the process is asked to exit. It
                // returns false even if earlier categories succeeded; changes already assigned
                // still stand and their saves are already queued.
                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                // The step advances after each category, even one skipped because type selects
                // another.
                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIService))
                {
                    if (WorkTracer.Windows.WMI.WMIService.GetServices(scope, out list, out err, handle, new object[] { progress, obj }) == true)
                    {
                        update_count++;
                        // The current Services value is read first, which can trigger LoadExOne,
                        // so MergeList works from the stored list.
                        this.Services = WorkTracer.Windows.WMI.WMIService.MergeList(this.Services, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIDriver))
                {
                    if (WorkTracer.Windows.WMI.WMIDriver.GetDrivers(scope, out list, out err, handle, new object[] { progress, obj }) == true)
                    {
                        update_count++;
                        this.Drivers = WorkTracer.Windows.WMI.WMIDriver.MergeList(this.Drivers, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.LDAP))
                {
                    string[] users = null;
                    string[] pri_groups = null;

                    // One LDAP call returns both users and groups. It counts as a single update,
                    // and both lists are merged and assigned on success.
                    if (WorkTracer.Windows.WMI.LDAP.GetLocalUserAndGroups(scope, out users, out pri_groups, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.LocalUsers = WorkTracer.Windows.WMI.LDAP.MergeList(this.LocalUsers, users, false);
                        this.LocalGroups = WorkTracer.Windows.WMI.LDAP.MergeList(this.LocalGroups, pri_groups, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIProcess))
                {
                    if (WorkTracer.Windows.WMI.WMIProcess.GetProcesses(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Processes = WorkTracer.Windows.WMI.WMIProcess.MergeList(this.Processes, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIHardware))
                {
                    if (WorkTracer.Windows.WMI.WMIHardware.GetHardwares(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Hardwares = WorkTracer.Windows.WMI.WMIHardware.MergeList(this.Hardwares, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIDisk))
                {
                    if (WorkTracer.Windows.WMI.WMIDisk.GetDisks(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Disks = WorkTracer.Windows.WMI.WMIDisk.MergeList(this.Disks, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMINetwork))
                {
                    if (WorkTracer.Windows.WMI.WMINetwork.GetNetworks(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Network = WorkTracer.Windows.WMI.WMINetwork.MergeList(this.Network, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIPrinter))
                {
                    if (WorkTracer.Windows.WMI.WMIPrinter.GetPrinters(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Printers = WorkTracer.Windows.WMI.WMIPrinter.MergeList(this.Printers, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMIShare))
                {
                    if (WorkTracer.Windows.WMI.WMIShare.GetShares(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Shares = WorkTracer.Windows.WMI.WMIShare.MergeList(this.Shares, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMISession))
                {
                    if (WorkTracer.Windows.WMI.WMISession.GetSessions(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Sessions = WorkTracer.Windows.WMI.WMISession.MergeList(this.Sessions, list, false);
                    }
                }

                if (WorkTracer.Process.IsRequiredExit)
                {
                    return false;
                }

                this._UpdatingStep += this._UpdatingStepValue;

                if (type == null || type == typeof(WorkTracer.Windows.WMI.WMISoftwares))
                {
                    if (WorkTracer.Windows.WMI.WMISoftwares.GetSoftwares(scope, out list, out err, handle, new object[] { progress, obj }, this) == true)
                    {
                        update_count++;
                        this.Softwares = WorkTracer.Windows.WMI.WMISoftwares.MergeList(this.Softwares, list, false);
                    }
                }

                // The software category has no exit check after it; the final step brings the
                // progress offset to its end.
                this._UpdatingStep += this._UpdatingStepValue;

                // Success means at least one category fetch returned true. It does not mean a
                // stored value actually changed.
                return update_count > 0;
            }
            finally
            {
                // The flags are reset in finally, so they also clear after an early exit or an
                // exception from a WMI helper.
                this.IsUpdating = false;
                this.IsUpdatingAll = false;
            }
        }
        #endregion

        #region Indexer

        /// <summary>
        /// The interface indexer forwards to the public indexer, so interface callers get the same
        /// name resolution.
        /// </summary>
        object IWorkstation.get_Item(string PropertyName)
        {
            return this[PropertyName];
        }

        /// <summary>
        /// Writes through the interface use the same category handling as direct writes.
        /// </summary>
        void IWorkstation.set_Item(string PropertyName, object Value)
        {
            this[PropertyName] = Value;
        }

        /// <summary>
        /// 对象属性
        /// </summary>
        public object this[string name]
        {
            // A null or empty name returns ToString(), which is DisplayName. A name without "."
            // resolves to a category property or a base field. A dotted name reads inside a
            // category, as "Type.Field" or "Type.[index].Field".
            get
            {
                if (name == null)
                {
                    return this.ToString();
                }
                if (name.Length == 0)
                {
                    return this.ToString();
                }

                // Category names are checked before base[name], so a field stored under the same
                // name as a category can never be read this way.
                if (name.IndexOf('.') < 0)
                {
                    if (name == sn_WorkstationState)
                    {
                        return WorkstationState;
                    }
                    if (name == sn_InstalledSoftware)
                    {
                        return Softwares;
                    }
                    if (name == sn_InstalledHardware)
                    {
                        return Hardwares;
                    }
                    if (name == sn_Services)
                    {
                        return Services;
                    }
                    if (name == sn_Printers)
                    {
                        return Printers;
                    }
                    if (name == sn_Shares)
                    {
                        return Shares;
                    }
                    if (name == sn_Disks)
                    {
                        return Disks;
                    }
                    if (name == sn_Network)
                    {
                        return Network;
                    }
                    if (name == sn_Registry)
                    {
                        return Registry;
                    }
                    if (name == sn_LocalUsers)
                    {
                        return LocalUsers;
                    }
                    if (name == sn_LocalGroups)
                    {
                        return LocalGroups;
                    }
                    if (name == sn_RDPConfigure)
                    {
                        return RDPConfigure;
                    }
                    if (name == sn_Processes)
                    {
                        return Processes;
                    }
                    if (name == sn_Sessions)
                    {
                        return Sessions;
                    }
                    if (name == sn_Drivers)
                    {
                        return Drivers;
                    }
                    if (name == sn_CustomValues)
                    {
                        return CustomValues;
                    }

                    // Names that are not categories fall through to the base field lookup.
                    return base[name];
                }
                else
                {
                    // vs[1] is read at once, so a name ending in "." leaves an empty second part.
                    // A three-part name moves the field to vs[2] and treats vs[1] as the index.
                    string[] vs = name.Split(new char[] { '.' });
                    string type = vs[0];
                    string val = vs[1];
                    int index = -1;
                    string index_str = null;

                    // "[3]" becomes index 3. Text that is not an integer, for example "[Disk1]",
                    // keeps index -1 and leaves "Disk1" in index_str for lookups by name.
                    if (vs.Length == 3)
                    {
                        index = -1;
                        // The brackets are optional: "Services.2.Name" and "Services.[2].Name"
                        // give the same index.
                        index_str = vs[1].Replace("[", "").Replace("]", "");
                        val = vs[2];
                        try
                        {
                            index = int.Parse(index_str);
                        }
                        catch
                        {
                        }
                    }

                    // A field stored under the full dotted name takes precedence over any parsing
                    // below.
                    if (this.GetField(name) != null)
                    {
                        return base[name];
                    }

                    if (vs.Length == 3)
                    {
                        if (type == sn_InstalledHardware)
                        {
                            // Hardware alone supports lookup by name.
                            // "InstalledHardware.[Disk1].Size" finds the entry whose Name is Disk1
                            // and returns its Size. A numeric index, or no index text, goes to
                            // GetString instead.
                            if (index < 0 && !FastString.IsEmpty(index_str))
                            {
                                if (this.Hardwares != null)
                                {
                                    for (int i = 0; i < this.Hardwares.Length; i++)
                                    {
                                        string name2 = Tools.GetValueFromSprList(this.Hardwares[i], "Name");
                                        if (name2 == index_str)
                                        {
                                            return Tools.GetValueFromSprList(this.Hardwares[i], val);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // With index -1 (no usable index), GetString joins the field from
                                // every non-obsolete entry.
                                return GetString(this.Hardwares, index, val);
                            }
                        }
                        if (type == sn_InstalledSoftware)
                        {
                            // For the other list categories, a numeric index picks one entry and a
                            // non-numeric index gives -1, which joins that field from all
                            // non-obsolete entries with ";".
                            return GetString(this.Softwares, index, val);
                        }
                        if (type == sn_Services)
                        {
                            return GetString(this.Services, index, val);
                        }
                        if (type == sn_Printers)
                        {
                            return GetString(this.Printers, index, val);
                        }
                        if (type == sn_Shares)
                        {
                            return GetString(this.Shares, index, val);
                        }
                        if (type == sn_Sessions)
                        {
                            return GetString(this.Sessions, index, val);
                        }
                        if (type == sn_Disks)
                        {
                            return GetString(this.Disks, index, val);
                        }
                        if (type == sn_Network)
                        {
                            return GetString(this.Network, index, val);
                        }
                        if (type == sn_LocalUsers)
                        {
                            return GetString(this.LocalUsers, index, val);
                        }
                        if (type == sn_LocalGroups)
                        {
                            return GetString(this.LocalGroups, index, val);
                        }
                        if (type == sn_Processes)
                        {
                            return GetString(this.Processes, index, val);
                        }
                        if (type == sn_Drivers)
                        {
                            return GetString(this.Drivers, index, val);
                        }

                        // 临时设置中的列表
                        string[] tempList = GetTempSettings(type) as string[];
                        if (tempList != null)
                        {
                            return GetString(tempList, index, val);
                        }
                    }
                    else
                    {
                        // "CustomValues.Room" returns the Value of the first non-empty entry whose
                        // Name is Room, or null when none matches.
                        if (type == sn_CustomValues)
                        {
                            string[] arr = this.CustomValues;
                            if (arr == null)
                            {
                                return null;
                            }
                            for (int i = 0; i < arr.Length; i++)
                            {
                                string str = arr[i];
                                // Each entry is parsed twice, once for Name and once for Value,
                                // and only the first matching entry counts.
                                if (!FastString.IsEmpty(str) && Tools.GetValueFromSprList(str, "Name") == val)
                                {
                                    return Tools.GetValueFromSprList(str, "Value");
                                }
                            }

                            return null;
                        }
                        else if (type == sn_SystemInfo)
                        {
                            // Values that have their own columns are answered from those
                            // properties before the SystemInfo text is parsed. After an indexer
                            // write, the two sources are kept in step by the SystemInfo setter.
                            if (val == sn_DisplayName)
                            {
                                return this.DisplayName;
                            }
                            if (val == sn_DnsName)
                            {
                                return this.DnsName;
                            }
                            if (val == sn_Guid)
                            {
                                return this.Guid;
                            }
                            if (val == sn_OwnerPrincipalName)
                            {
                                return this.OwnerPrincipalName;
                            }
                            if (val == sn_IP)
                            {
                                return this.IP;
                            }
                            if (val == sn_OS)
                            {
                                return this.OS;
                            }
                            if (val == sn_OS_Version)
                            {
                                return this.OS_Version;
                            }
                            if (val == sn_WorkstationType)
                            {
                                return this.WorkstationType;
                            }
                            if (val == sn_ProductID)
                            {
                                return this.ProductID;
                            }
                            // Any other key is read from the raw SystemInfo text; a null
                            // SystemInfo gives null.
                            if (this.SystemInfo == null)
                            {
                                return null;
                            }
                            return Tools.GetValueFromSprList(this.SystemInfo, val);
                        }
                        else if (type == sn_RDPConfigure)
                        {
                            // RDPConfigure.* keys are read from the RDPConfigure text, and a null
                            // configuration gives null.
                            if (this.RDPConfigure == null)
                            {
                                return null;
                            }
                            return Tools.GetValueFromSprList(this.RDPConfigure, val);
                        }

                        if (type == sn_InstalledSoftware)
                        {
                            return GetString(this.Softwares, index);
                        }
                        if (type == sn_InstalledHardware)
                        {
                            if (index < 0)
                            {
                                if (this.Hardwares != null)
                                {
                                    for (int i = 0; i < this.Hardwares.Length; i++)
                                    {
                                        string name2 = Tools.GetValueFromSprList(this.Hardwares[i], "Name");
                                        if (name2 == index_str)
                                        {
                                            return this.Hardwares[i];
                                        }
                                    }
                                }
                            }
                            else
                            {
                                return GetString(this.Hardwares, index);
                            }
                        }
                        if (type == sn_Services)
                        {
                            return GetString(this.Services, index);
                        }
                        if (type == sn_Printers)
                        {
                            return GetString(this.Printers, index);
                        }
                        if (type == sn_Shares)
                        {
                            return GetString(this.Shares, index);
                        }
                        if (type == sn_Sessions)
                        {
                            return GetString(this.Sessions, index);
                        }
                        if (type == sn_Disks)
                        {
                            return GetString(this.Disks, index);
                        }
                        if (type == sn_Network)
                        {
                            return GetString(this.Network, index);
                        }
                        if (type == sn_LocalUsers)
                        {
                            return GetString(this.LocalUsers, index);
                        }
                        if (type == sn_LocalGroups)
                        {
                            return GetString(this.LocalGroups, index);
                        }
                        if (type == sn_Processes)
                        {
                            return GetString(this.Processes, index);
                        }
                        if (type == sn_Drivers)
                        {
                            return GetString(this.Drivers, index);
                        }
                    }

                    // Dotted names that match no branch return null instead of throwing.
                    return null;
                }
            }

            // Null or empty names are ignored. Category names need a string[] value (Registry
            // needs a string), and a value of another type throws InvalidCastException at the
            // cast. Other plain names go to base[name].
            set
            {
                if (name == null)
                {
                    return;
                }
                if (name.Length == 0)
                {
                    return;
                }

                // Names are checked in the same order as the getter, so each category write
                // reaches its property setter and its change detection.
                if (name.IndexOf('.') < 0)
                {
                    if (name == sn_InstalledSoftware)
                    {
                        // The setter called here loads the stored lists, compares, writes a
                        // history row and queues a save.
                        this.Softwares = (string[])value;
                        return;
                    }
                    if (name == sn_InstalledHardware)
                    {
                        this.Hardwares = (string[])value;
                        return;
                    }
                    if (name == sn_Services)
                    {
                        this.Services = (string[])value;
                        return;
                    }
                    if (name == sn_Printers)
                    {
                        this.Printers = (string[])value;
                        return;
                    }
                    if (name == sn_Shares)
                    {
                        this.Shares = (string[])value;
                        return;
                    }
                    if (name == sn_Disks)
                    {
                        this.Disks = (string[])value;
                        return;
                    }
                    if (name == sn_Network)
                    {
                        this.Network = (string[])value;
                        return;
                    }
                    if (name == sn_Registry)
                    {
                        this.Registry = (string)value;
                        return;
                    }
                    if (name == sn_LocalUsers)
                    {
                        this.LocalUsers = (string[])value;
                        return;
                    }
                    if (name == sn_LocalGroups)
                    {
                        this.LocalGroups = (string[])value;
                        return;
                    }
                    if (name == sn_Sessions)
                    {
                        this.Sessions = (string[])value;
                        return;
                    }
                    if (name == sn_Processes)
                    {
                        this.Processes = (string[])value;
                        return;
                    }
                    if (name == sn_Drivers)
                    {
                        this.Drivers = (string[])value;
                        return;
                    }
                    if (name == sn_CustomValues)
                    {
                        this.CustomValues = (string[])value;
                        return;
                    }
                    // Everything else, including DisplayName and IP written by their own
                    // properties, is stored as an ordinary field.
                    base[name] = value;
                }
                else
                {
                    // In the dotted form only the last part is used as the key; in a three-part
                    // name the index is ignored.
                    string[] vs = name.Split(new char[] { '.' });
                    string type = vs[0];
                    string val = vs[1];

                    // For "SystemInfo.[x].OS" the key becomes OS.
                    if (vs.Length == 3)
                    {
                        val = vs[2];
                    }

                    // Only SystemInfo.* is writable. Other dotted names are dropped without effect
                    // or error.
                    if (type == sn_SystemInfo)
                    {
                        if (this.SystemInfo == null)
                        {
                            // A null SystemInfo is replaced with an empty string so that
                            // SetValueToSprList always receives text to update.
                            this.SystemInfo = "";
                        }
                        // The result is written back through the SystemInfo setter, so changing
                        // "SystemInfo.IP" also updates the IP column.
                        this.SystemInfo = Tools.SetValueToSprList(this.SystemInfo, val, (string)value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns one whole entry, or null when the list is null, the index is out of range, or
        /// the entry is marked obsolete.
        /// </summary>
        private string GetString(string[] list, int index)
        {
            if (list == null)
            {
                return null;
            }
            if (index < 0)
            {
                return null;
            }
            if (index >= list.Length)
            {
                return null;
            }

            // The Obsolete key is read with an explicit "\n" separator, and the comparison ignores
            // case, so "True" also hides the entry.
            string obsolete = WorkTracer.Tools.GetValueFromSprList(list[index], "Obsolete", '\n');
            if (!string.IsNullOrEmpty(obsolete))
            {
                if (obsolete.ToLower() == "true")
                {
                    return null;
                }
            }

            return list[index];
        }

        /// <summary>
        /// For index &gt;= 0, returns one field of one entry, with the same obsolete check as
        /// above. For index &lt; 0, returns that field from every non-empty, non-obsolete entry
        /// joined with ";". For example, entries A, B (obsolete), C give "A;C". An empty field name
        /// gives null.
        /// </summary>
        private string GetString(string[] list, int index, string name)
        {
            if (list == null)
            {
                return null;
            }
            if (index >= list.Length)
            {
                return null;
            }

            if (FastString.IsEmpty(name))
            {
                return null;
            }

            string obsolete;

            // A negative index means "all entries" here, whereas the two-argument overload returns
            // null for it.
            if (index < 0)
            {
                string all = null;
                for (int i = 0; i < list.Length; i++)
                {
                    if (!FastString.IsEmpty(list[i]))
                    {
                        obsolete = WorkTracer.Tools.GetValueFromSprList(list[i], "Obsolete", '\n');
                        if (!string.IsNullOrEmpty(obsolete))
                        {
                            if (obsolete.ToLower() == "true")
                            {
                                continue;
                            }
                        }

                        // Null entries are skipped by the IsEmpty test above, so they add no
                        // separator.
                        string val = Tools.GetValueFromSprList(list[i], name);
                        if (all == null)
                        {
                            all = val;
                        }
                        else
                        {
                            // The first value starts the text and later ones are appended after
                            // ";", so no separator appears at either end.
                            all = all + ";" + val;
                        }
                    }
                }
                return all;
            }

            // A null entry is tested before its Obsolete field is read.
            if (list[index] == null)
            {
                return null;
            }

            obsolete = WorkTracer.Tools.GetValueFromSprList(list[index], "Obsolete", '\n');
            if (!string.IsNullOrEmpty(obsolete))
            {
                if (obsolete.ToLower() == "true")
                {
                    return null;
                }
            }

            // The named field comes from the non-obsolete entry.
            return Tools.GetValueFromSprList(list[index], name);
        }

        /// <summary>
        /// Returns the entry with one key set by SetValueToSprList, but does not write it back into
        /// the list. Any out-of-range index, a null list or entry, or an empty name returns null.
        /// </summary>
        private string SetString(string[] list, int index, string name, string value)
        {
            if (list == null)
            {
                return null;
            }
            if (index >= list.Length)
            {
                return null;
            }

            if (index < 0)
            {
                return null;
            }

            if (FastString.IsEmpty(name))
            {
                return null;
            }

            if (list[index] == null)
            {
                return null;
            }

            // The caller must store the returned text itself to keep the change.
            return Tools.SetValueToSprList(list[index], name, value);
        }

        #endregion

        #region others

        /// <summary>
        /// 已知的字段集合
        /// </summary>
        private string[] FieldNames
        {
            // A new array is built on every read, so a caller can change it without affecting
            // other callers.
            get
            {
                string[] fieldnames = new string[] {
					sn_ID,
					sn_DnsName,
					sn_DisplayName,
					sn_Description,
					sn_IP,
					sn_UsingDynamicIP,
					sn_Guid,
					sn_ProductID,
					sn_ProductKey,
					sn_OS,
					sn_OS_Version,
					sn_WorkstationType,
					sn_OwnerPrincipalName,
					sn_OwnerID,
					sn_WorkstationState,
					sn_InstalledSoftware,
					sn_InstalledHardware,
					sn_Services,
					sn_Printers,
					sn_Shares,
					sn_Disks,
					sn_Network,
					sn_Registry,
					sn_LocalUsers,
					sn_LocalGroups,
					sn_Processes,
					sn_Sessions,
					sn_Drivers,
				};

                return fieldnames;
            }
        }

        /// <summary>
        /// 转为简写形式的字符串
        /// </summary>
        public override string ToString()
        {
            // ToString returns DisplayName, which is null until a display name is set. The indexer
            // returns this for a null or empty name.
            return this.DisplayName;
        }

        /// <summary>
        /// 报表显示的编号(终端ID)和地址(IP地址)
        /// </summary>
        string IWorkstation.Code
        {
            get
            {
                // The code is the numeric ID as text, so an unsaved workstation reports "-1".
                return this.ID.ToString();
            }
        }

        string IWorkstation.Address
        {
            get
            {
                // The address is the IP text as stored, which in dynamic mode can hold several
                // addresses, each followed by ";".
                return this.IP;
            }
        }

        /// <summary>
        /// Guards the shared custom-settings cache across all instances.
        /// </summary>
        static object _CommonCustomSettingsLocker = new object();

        /// <summary>
        /// Built from every workstation's CustomValues row; the CustomValues setter sets it back to
        /// null so it is rebuilt.
        /// </summary>
        static string[] _CommonCustomSettings = null;

        /// <summary>
        /// 常见自定义变量表
        /// </summary>
        public static string[] CommonCustomSettings
        {
            get
            {
                // Under the lock, either returns the cached array or rebuilds it from every
                // "CustomValues" row in the table. Each row is decoded into entries, and each
                // distinct Name/Value pair is kept in the order first seen. Entries with an empty
                // Name are skipped.
                lock (_CommonCustomSettingsLocker)
                {
                    if (_CommonCustomSettings != null)
                        return _CommonCustomSettings;

                    try
                    {
                        List<string> vals = new List<string>();
                        // Only the Value column is requested, since only the encoded list is
                        // needed.
                        Query q = new Query(WorkstationValue.TypeObject);
                        q.Attributes.Add(new Attribute(WorkstationValue.aValue));
                        q.Condition.Add(Criteria.Operator("Name", sn_CustomValues));
                        BaseObjectList bobjs = q.Run();
                        if (bobjs == null)
                        {
                            return null;
                        }

                        // The foreach casts each row to WorkstationValue, so rows of another type
                        // would throw inside the try and be swallowed.
                        foreach (WorkstationValue bobj in bobjs)
                        {
                            if (bobj.Value != null)
                            {
                                string[] strs = Tools.HtmlDecodeStringList(bobj.Value);
                                if (strs != null && strs.Length > 0)
                                {
                                    for (int i = 0; i < strs.Length; i++)
                                    {
                                        string name = WorkTracer.Tools.GetValueFromSprList(strs[i], "Name", '\n');
                                        string val = WorkTracer.Tools.GetValueFromSprList(strs[i], "Value", '\n');
                                        // Duplicates are found by comparing the rebuilt
                                        // "Name=...\nValue=..." text. The same name with a
                                        // different value is therefore kept as a separate entry.
                                        if (!WorkTracer.FastString.IsEmpty(name) && !vals.Contains("Name=" + name + "\nValue=" + val))
                                        {
                                            vals.Add("Name=" + name + "\nValue=" + val);
                                        }
                                    }
                                }
                            }
                        }

                        // The cache is set only after every row is processed. An exception leaves
                        // it null, so the next read tries again.
                        _CommonCustomSettings = vals.ToArray();
                    }
                    catch
                    {
                    }
                }

                return _CommonCustomSettings;
            }
        }

        #endregion

        #region 存盘处理

        /// <summary>
        /// _SaveThreadRunning marks a SaveThread in progress, and _SaveThreadRunAgain records that
        /// another save was requested during it.
        /// </summary>
        bool _SaveThreadRunning = false;
        bool _SaveThreadRunAgain = false;
        /// <summary>
        /// Setters set _SaveExRequired when they change data, and SaveThread clears it before
        /// saving.
        /// </summary>
        bool _SaveExRequired = false;
        /// <summary>
        /// _LoadExRequired is true once the value rows have been read into the cached lists.
        /// FlushEx clears it.
        /// </summary>
        bool _LoadExRequired = false;

        /// <summary>
        /// Runs on the thread pool from SaveEx. If a save is already running, it only sets
        /// _SaveThreadRunAgain and returns, and the running call saves once more. For example,
        /// three SaveEx calls close together give one save plus one repeat, not three saves.
        /// </summary>
        private void SaveThread(object in_value)
        {
            // A second caller exits immediately and leaves its request to the running loop.
            if (this._SaveThreadRunning == true)
            {
                _SaveThreadRunAgain = true;
                return;
            }

            _SaveThreadRunAgain = false;
            _SaveThreadRunning = true;

            try
            {
                // If no setter marked a change, the call returns without saving. The finally block
                // still clears the running flag.
                if (!_SaveExRequired)
                {
                    return;
                }
                _SaveExRequired = false;

                // The object is saved repeatedly until no further request arrived during the last
                // save.
                while (true)
                {
                    this.Save();

                    if (_SaveThreadRunAgain == false)
                    {
                        break;
                    }

                    _SaveExRequired = false;
                    _SaveThreadRunAgain = false;
                }
            }
            finally
            {
                // The running flag is cleared even when Save throws, so later SaveEx calls are not
                // blocked.
                this._SaveThreadRunning = false;
            }
        }

        #endregion

        #endregion
    }
}
