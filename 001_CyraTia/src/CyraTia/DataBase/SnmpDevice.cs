/*
 * Keeps one SNMP-reachable device as a database row in the BaseObject field store, plus a lazily
 * loaded list of SnmpDeviceValue child rows that serves as a name/value store. The typed
 * properties read Fields with defaults and write through SetField or the indexer. AfterSave gives
 * each child row the device ID and saves the modified ones, and BeforeDelete removes every child
 * row first. XmlContentValue is cached in a child row and saved on a pool thread through SaveEx
 * and skip_save_ex, which coordinate through three bool flags. UpdateInfo2 opens an SNMP session
 * and sends one GET, then polls IsUpdating while the callback EventFunctionAsync fills str, and
 * finally writes the result into XmlContent.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Runtime.Serialization;
using WorkTracer.Data;
using RenneVan;
using System.Threading;
using WorkTracer.Network;
using WorkTracer;

namespace CyraTia.DataBase
{

    /// <summary>
    /// Устройство доступное для работы приложений использующих протокол SNMP (NMS, SNMP Devices).
    /// </summary>
    [System.Serializable]
    public class SnmpDevice : BaseObject, ISnmpDevice
    {
        #region Constructors
        /// <summary>
        /// Builds an empty device with no ID field, so ID reads -1 until the row is saved;
        /// CreateInstance uses this constructor.
        /// </summary>
        public SnmpDevice()
            : base()
        {
        }

        /// <summary>
        /// Serialization constructor: the base restores the field values. _SnmpDeviceValues is
        /// NonSerialized, so it comes back null and is reloaded on first access.
        /// </summary>
        public SnmpDevice(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
        #endregion

        #region Database..

        /// <summary>
        /// TableName appends "s" to ObjectType, giving the table "SnmpDevices".
        /// </summary>
        public override string ObjectType { get { return "SnmpDevice"; } }
        public override string TableName { get { return ObjectType + "s"; } }
        /// <summary>
        /// Maps a column name to its SQL type by exact, case-sensitive comparison. Any name not
        /// listed falls through to NVarChar; for example "ID" gives Int, while "id" or "Foo" gives
        /// NVarChar. XmlContent is the only NText column, and the enum and group columns are stored
        /// as Int.
        /// </summary>
        public override SqlDbType GetFiledType(string name)
        {
            if (name == "ID")
                return SqlDbType.Int;
            else if (name == "OwnerID")
                return SqlDbType.Int;
            else if (name == "DnsName")
                return SqlDbType.NVarChar;
            else if (name == "DisplayName")
                return SqlDbType.NVarChar;
            else if (name == "Community")
                return SqlDbType.NVarChar;
            else if (name == "Description")
                return SqlDbType.NVarChar;
            else if (name == "IP")
                return SqlDbType.NVarChar;
            else if (name == "XmlContent")
                return SqlDbType.NText;
            else if (name == "SnmpDeviceType")
                return SqlDbType.Int;    
            else if (name == "SnmpDeviceState")
                return SqlDbType.Int;
            else if (name == "Location")
                return SqlDbType.NVarChar;
            else if (name == "View3DStyles")
                return SqlDbType.NVarChar;
            else if (name == "SnmpDeviceGroup")
                return SqlDbType.Int;    
            else
                return SqlDbType.NVarChar;
        }

        /// <summary>
        /// ID is the primary key; the empty ParentKeyName means the row has no parent key column.
        /// </summary>
        public override string PrimaryKeyName { get { return "ID"; } }
        public override string ParentKeyName { get { return ""; } }
        /// <summary>
        /// Column names used in attribute collections, queries and Fields lookups. aSnmpDeviceValue
        /// is not a column: it is the key under which a fetch with _AllAttributesWithSub delivers
        /// the child rows.
        /// </summary>
        public const string aID = "ID";
        public const string aDnsName = "DnsName";
        public const string aDisplayName = "DisplayName";           //Название устройства для вывода на экран.
        public const string aCommunity = "Community";
        public const string aDescription = "Description";
        public const string aIP = "IP";
        public const string aSnmpDeviceType = "SnmpDeviceType";           //Тип устройства (SnmpDeviceTypeEnum).
        public const string aOwnerID = "OwnerID";                  //Принадлежность к группе (0 - cвободна). 
        public const string aLocation = "Location";
        public const string aView3DStyles = "View3DStyles";
        public const string aSnmpDeviceState = "SnmpDeviceState";           //Состояние устройства (SnmpDeviceStateEnum).
        public const string aXmlContent = "XmlContent";
        public const string aSnmpDeviceGroup = "SnmpDeviceGroup";
        public const string aSnmpDeviceValue = "SnmpDeviceValue";
        /// <summary>
        /// Cache of the child value rows; null means not yet loaded, and it is reset to null by
        /// FlushEx and BeforeDelete.
        /// </summary>
        [System.NonSerialized]
        private List<SnmpDeviceValue> _SnmpDeviceValues = null;
        /// <summary>
        /// save_locked is true while skip_save_ex runs. dirty_save marks an XmlContentValue change
        /// that is still unsaved. skip_save_dirty_save records that another save request came in
        /// during a running save, so the loop saves once more.
        /// </summary>
        private bool save_locked = false;
        private bool dirty_save = false;
        private bool skip_save_dirty_save = false;

        /// <summary>
        /// Built on first access and then reused. It holds the thirteen column names and not the
        /// child collection, so fetches that use it never fill aSnmpDeviceValue.
        /// </summary>
        public static AttributesCollection _AllAttributes
        {
            get
            {
                if (_AllAttributesX == null)
                {
                    _AllAttributesX = AttributesCollection.Create(
                        aID,
                        aDnsName,
                        aDisplayName,
                        aCommunity,
                        aIP,
                        aDescription,
                        aSnmpDeviceType,
                        aOwnerID,
                        aSnmpDeviceState,
                        aLocation,
                        aView3DStyles,
                        aXmlContent,
                        aSnmpDeviceGroup
                        );
                }

                return _AllAttributesX;
            }
        }

        /// <summary>
        /// Same thirteen columns plus an AttributeChild for SnmpDeviceValue. A fetch with this set
        /// places the child rows in Fields under aSnmpDeviceValue, where the SnmpDeviceValues
        /// getter picks them up.
        /// </summary>
        public static AttributesCollection _AllAttributesWithSub
        {
            get
            {
                if (_AllAttributesWithSubX == null)
                {
                    _AllAttributesWithSubX = AttributesCollection.Create(
                        aID,
                        aDnsName,
                        aDisplayName,
                        aCommunity,
                        aIP,
                        aDescription,
                        aSnmpDeviceType,
                        aOwnerID,
                        aSnmpDeviceState,
                        aLocation,
                        aView3DStyles,
                        aXmlContent,
                        aSnmpDeviceGroup
                        );
                    _AllAttributesWithSubX.Add(new AttributeChild(aSnmpDeviceValue, SnmpDeviceValue.TypeObject, SnmpDeviceValue._AllAttributes));
                }

                return _AllAttributesWithSubX;
            }
        }

        static AttributesCollection _AllAttributesX = null;
        static AttributesCollection _AllAttributesWithSubX = null;
        /// <summary>
        /// Instances report the plain column set, without child rows.
        /// </summary>
        public override AttributesCollection AllAttributes
        {
            get
            {
                return _AllAttributes;
            }
        }

        static public System.Type TypeObject { get { return typeof(SnmpDevice); } }

        /// <summary>
        /// Returns a new unsaved device; its ID stays -1 until saved.
        /// </summary>
        static public SnmpDevice CreateInstance()
        {
            SnmpDevice dev = new SnmpDevice();
            return dev;
        }

        /// <summary>
        /// Casts the base result to SnmpDevice; a null result stays null, and an object of another
        /// type would throw InvalidCastException.
        /// </summary>
        static public SnmpDevice Fetch(object primaryKey)
        {
            return (SnmpDevice)BaseObject.Fetch(TypeObject, primaryKey);
        }

        static public SnmpDevice Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            return (SnmpDevice)BaseObject.Fetch(TypeObject, primaryKey, returnAttributes);
        }

        /// <summary>
        /// Reduced column set for FetchByDnsName: identity, group, names, address and community
        /// only.
        /// </summary>
        public static AttributesCollection _NameAttributes = AttributesCollection.Create(aID, aSnmpDeviceGroup, aDnsName, aDisplayName, aDescription, aIP, aCommunity);

        /// <summary>
        /// Top is 2, not 1, so ambiguity can be detected: a device is returned only when exactly
        /// one row matches. With zero matches, or with two rows sharing the DNS name, the result is
        /// null.
        /// </summary>
        static public SnmpDevice FetchByDnsName(string dns_name)
        {
            Query query = new Query(TypeObject);
            query.Attributes.Add(_NameAttributes);

            query.Condition.Add(Criteria.Operator(SnmpDevice.aDnsName, CriterionOperator.Equal, new ParameterValue(dns_name)));

            query.Top = 2;

            BaseObjectList list = query.Run();

            if (list != null)
            {
                if (list.Count == 1)
                    return (SnmpDevice)list[0];
            }

            return null;
        }



        /// <summary>
        /// Уникальный идентификатор.
        /// </summary>
        public int ID
        {
            // -1 marks a device that has not been saved yet; other methods test ID > 0 or ID <= 0
            // before touching child rows.
            get
            {
                if (!Fields.ContainsKey("ID"))
                    return -1;

                return (int)Fields["ID"];
            }
        }

        public string DnsName
        {
            get
            {
                if (Fields.ContainsKey("DnsName"))
                    return (string)Fields["DnsName"];
                else
                    return null;
            }
            set
            {
                // Unlike the other setters, this one calls SetField and then marks the field
                // modified itself, so the change is included in the next save.
                SetField("DnsName", value);
                SetFieldModif("DnsName", true);
            }
        }

        public string DisplayName
        {
            get
            {
                if (Fields.ContainsKey("DisplayName"))
                    return (string)Fields["DisplayName"];
                else
                    return null;
            }
            set
            {
                // Undotted names go through the indexer to base[name], which stores the value in
                // Fields.
                this["DisplayName"] = value;
            }
        }

        public string Description
        {
            get
            {
                if (Fields.ContainsKey("Description"))
                    return (string)Fields["Description"];
                else
                    return null;
            }
            set
            {
                this["Description"] = value;
            }
        }

        public string Community
        {
            get
            {
                if (Fields.ContainsKey("Community"))
                    return (string)Fields["Community"];
                else
                    return null;
            }
            set
            {
                this["Community"] = value;
            }
        }

        /// <summary>
        /// IP адрес устройства.
        /// </summary>
        public string IP
        {
            get
            {
                if (Fields.ContainsKey("IP"))
                    return (string)Fields["IP"];
                else
                    return null;
            }
            set
            {
                this["IP"] = value;
            }
        }
        public string XmlContent
        {
            get
            {
                if (Fields.ContainsKey("XmlContent"))
                    return (string)Fields["XmlContent"];
                else
                    return null;
            }
            set
            {
                this["XmlContent"] = value;
            }
        }

        /// <summary>
        /// Тип устройства 
        /// Зачтение поля по принадлежности к типу.
        /// </summary>
        public SnmpDeviceTypeEnum SnmpDeviceType
        {
            // Stored as an int column and cast back to the enum; a missing field reads as Unknown.
            // The setter stores the int, which matches the Int type from GetFiledType.
            get
            {
                if (Fields.ContainsKey("SnmpDeviceType"))
                    return (SnmpDeviceTypeEnum)Fields["SnmpDeviceType"];
                else
                    return SnmpDeviceTypeEnum.Unknown;
            }
            set
            {
                this["SnmpDeviceType"] = (int)value;
            }
        }

        /// <summary>
        /// Принадлежност к группе.
        /// </summary>
        public int OwnerID
        {
            // A missing field reads as 0, the same value the column comment gives for a free
            // device.
            get
            {
                if (Fields.ContainsKey("OwnerID"))
                    return (int)Fields["OwnerID"];
                else
                    return 0;
            }
            set
            {
                this["OwnerID"] = value;
            }
        }

        public string Location
        {
            get
            {
                if (Fields.ContainsKey("Location"))
                    return (string)Fields["Location"];
                else
                    return null;
            }
            set
            {
                this["Location"] = value;
            }
        }

        public string View3DStyles
        {
            get
            {
                if (Fields.ContainsKey("View3DStyles"))
                    return (string)Fields["View3DStyles"];
                else
                    return null;
            }
            set
            {
                this["View3DStyles"] = value;
            }
        }

        /// <summary>
        /// Состояние устройства.
        /// </summary>
        public SnmpDeviceStateEnum SnmpDeviceState
        {
            get
            {
                if (Fields.ContainsKey("SnmpDeviceState"))
                    return (SnmpDeviceStateEnum)Fields["SnmpDeviceState"];
                else
                    return SnmpDeviceStateEnum.Unknown;
            }
            set
            {
                this["SnmpDeviceState"] = (int)value;
            }
        }

        /// <summary>
        /// Maps to the column "SnmpDeviceGroup", without an ID suffix; a missing field reads as 0.
        /// </summary>
        public int SnmpDeviceGroupID
        {
            get
            {
                if (Fields.ContainsKey("SnmpDeviceGroup"))
                    return (int)Fields["SnmpDeviceGroup"];
                else
                    return 0;
            }
            set
            {
                this["SnmpDeviceGroup"] = value;
            }
        }

        /// <summary>
        /// Информация о устройстве.
        /// </summary>
        public List<SnmpDeviceValue> SnmpDeviceValues
        {
            // Locked on the instance so that two threads cannot both build the cache. If a fetch
            // delivered child rows under aSnmpDeviceValue, they are copied out and the field is
            // removed, so it is not treated as a column later. Otherwise, a saved device (ID > 0)
            // queries its rows ordered by name, and an unsaved device gets an empty list. Once
            // built, the list is never null until FlushEx or BeforeDelete resets it.
            get
            {
                lock (this)
                {
                    if (_SnmpDeviceValues == null)
                    {
                        /// Запишем новые значения сохраняя новые данные.
                        if (this[aSnmpDeviceValue] != null)
                        {
                            _SnmpDeviceValues = new List<SnmpDeviceValue>();
                            BaseObjectList list = this[aSnmpDeviceValue] as BaseObjectList;
                            RemoveField(aSnmpDeviceValue);
                            if (list != null)
                            {
                                foreach (BaseObject obj in list)
                                {
                                    // The "as" cast turns any entry that is not a SnmpDeviceValue
                                    // into a null element of the list.
                                    _SnmpDeviceValues.Add(obj as SnmpDeviceValue);
                                }
                            }
                        }
                        else
                        {
                            _SnmpDeviceValues = new List<SnmpDeviceValue>();

                            if (ID > 0)
                            {
                                Query query = new Query(SnmpDeviceValue.TypeObject);
                                query.Attributes.Add(SnmpDeviceValue._AllAttributes);
                                query.Condition.Add(Criteria.Operator(SnmpDeviceValue.aSnmpDevice, ID));
                                query.OrderBy.Add(SnmpDeviceValue.aName, true);

                                BaseObjectList list = query.Run();
                                foreach (BaseObject obj in list)
                                {
                                    _SnmpDeviceValues.Add((SnmpDeviceValue)obj);
                                }
                            }
                        }
                    }

                    return _SnmpDeviceValues;
                }
            }
        }
        /// <summary>
        /// String keys used by FieldNames and by the indexer; several repeat the column names held
        /// in the a-constants.
        /// </summary>
        public static string sn_SnmpDevice = "SnmpDevice";
        public static string sn_SystemInfo = "SystemInfo";
        public static string sn_ID = "ID";
        public static string sn_ParentID = "ParentID";
        public static string sn_DnsName = "DnsName";
        public static string sn_DisplayName = "DisplayName";           //Название устройства для вывода на экран.
        public static string sn_Description = "Description";
        public static string sn_IP = "IP";
        public static string sn_SnmpDeviceType = "SnmpDeviceType";           //Тип устройства (SnmpDeviceTypeEnum).
        public static string sn_OwnerID = "OwnerID";                  //Принадлежность к группе (0 - cвободна). 
        private static string sn_Domain = "Domain";
        private static string sn_Operator = "Operator";
        public static string sn_SnmpDeviceState = "SnmpDeviceState";           //Состояние устройства (SnmpDeviceStateEnum).
        /// <summary>
        /// Builds a new array on every call, with the names in a fixed order that ends with
        /// sn_XmlContentValue.
        /// </summary>
        private string[] FieldNames
        {
            get
            {
                string[] vs = { 
				              sn_ID,
				              sn_DnsName,
				              sn_DisplayName,
				              sn_Description,
				              sn_IP,
				              sn_SnmpDeviceType,
				              sn_OwnerID,
				              sn_SnmpDeviceState,
                              sn_XmlContentValue
				            };
                return vs;
            }
        }


        /// <summary>
        /// Объект этой базы данных, нужно связать его..
        /// </summary>
        internal override void AfterSave(BaseObjectList save_list)
        {
            // A null save_list means this call owns the save: it builds a list and saves it
            // through SaveQuery. Otherwise, the modified rows are appended to the caller's list
            // for the caller to save. Rows that are new, or that point at another device, are
            // re-parented to this ID first. If the child list was never loaded, nothing is saved.
            bool first_add = save_list == null;
            if (save_list == null)
                save_list = new BaseObjectList();

            if (_SnmpDeviceValues != null)
            {
                foreach (SnmpDeviceValue obj in _SnmpDeviceValues)
                {
                    if (obj.IsNew || obj.SnmpDeviceID != this.ID)
                    {
                        obj.SnmpDeviceID = this.ID;
                    }
                    if (obj.WasModified)
                        save_list.Add(obj);
                }
            }

            if (first_add)
            {
                SaveQuery query = new SaveQuery(SnmpDeviceValue.TypeObject);
                query.SaveRows(save_list);
                save_list.Clear();
            }
        }

        /// <summary>
        /// Runs before the device row is removed. An unsaved device (ID &lt;= 0) has no stored
        /// children; otherwise the cache is dropped and every child row with this device ID is
        /// deleted by one query.
        /// </summary>
        protected internal override void BeforeDelete()
        {
            if (this.ID <= 0)
                return;

            _SnmpDeviceValues = null;
            DeleteQuery query = null;
            query = new DeleteQuery(SnmpDeviceValue.TypeObject);
            query.Condition.Add(new Criteria(SnmpDeviceValue.aSnmpDevice, this.ID));
            query.Delete();
        }

        /// <summary>
        /// One static lock for all instances, so SaveLocal calls made by pool-thread saves from
        /// skip_save_ex never overlap.
        /// </summary>
        static object _l_SaveLocal = new object();
        internal override BaseObject SaveLocal(bool checkExisting, bool getObject)
        {
            BaseObject ret_obj;
            lock (_l_SaveLocal)
            {
                ret_obj = base.SaveLocal(checkExisting, getObject);
            }
            return ret_obj;
        }

        /// <summary>
        /// Создает или заменяет хэш значений по имени.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        private void p_SetHashValue(string name, object val)
        {
            if (name == null)
                return;

            if (val == null)
            {
                p_SetHashString(name, null);
                return;
            }

            p_SetHashString(name, val.ToString());
        }

        /// <summary>
        /// Создает или заменяет хэш значений по имени.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        private void p_SetHashValue(string name, string[] val)
        {
            if (name == null)
                return;

            if (val == null)
            {
                p_SetHashString(name, null);
                return;
            }

            p_SetHashString(name, Tools.HtmlEncodeStringList(val));
        }

        /// <summary>
        /// Создает или заменяет хэш значений по имени.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="val"></param>
        private void p_SetHashString(string name, string val)
        {
            if (name == null)
                return;

            SnmpDeviceValue obj = SnmpDeviceValue.CreateInstance();
            obj.Name = name;
            obj.Value = val;
            obj.DateTime = DateTime.Now;
            SnmpDeviceValues.Insert(0, obj);
        }

        /// <summary>
        /// Returns -1 for a null name, a missing value or text that int.Parse rejects, so a stored
        /// "-1" cannot be told apart from those cases.
        /// </summary>
        private int p_GetIntValue(string name)
        {
            if (name == null)
                return -1;

            string val = p_GetHashValue(name);
            if (val == null)
                return -1;

            try
            {
                return int.Parse(val);
            }
            catch { }

            return -1;
        }

        /// <summary>
        /// Same pattern as p_GetIntValue, but 0 is the fallback for a null name, a missing value or
        /// text that does not parse.
        /// </summary>
        private uint p_GetUintValue(string name)
        {
            if (name == null)
                return 0;

            string val = p_GetHashValue(name);
            if (val == null)
                return 0;

            try
            {
                return uint.Parse(val);
            }
            catch { }

            return 0;
        }

        /// <summary>
        /// Splits on ';' and parses each piece; a piece that fails to parse stays 0. For example,
        /// "1;x;3" gives [1, 0, 3], and an empty stored string gives the one-element array [0].
        /// </summary>
        private uint[] p_GetUintListValue(string name)
        {
            if (name == null)
                return null;

            string val = p_GetHashValue(name);
            if (val == null)
                return null;

            string[] ary = val.Split(';');

            if (ary == null || ary.Length == 0)
                return null;

            uint[] rets = new uint[ary.Length];
            for (int i = 0; i < ary.Length; i++)
            {
                try
                {
                    rets[i] = uint.Parse(ary[i]);
                }
                catch { }
            }

            return rets;
        }

        /// <summary>
        /// Decodes the list written by the string[] overload of p_SetHashValue; returns null when
        /// the name or the value is missing.
        /// </summary>
        private string[] p_GetStringListValue(string name)
        {
            if (name == null)
                return null;

            string val = p_GetHashValue(name);
            if (val == null)
                return null;
            return Tools.HtmlDecodeStringList(val);
        }

        /// <summary>
        /// Linear scan returning the first row with a matching name, which is the newest because
        /// inserts go to index 0. Accessing SnmpDeviceValues triggers the lazy load.
        /// </summary>
        private string p_GetHashValue(string name)
        {
            if (SnmpDeviceValues == null)
                return null;

            foreach (SnmpDeviceValue obj in this.SnmpDeviceValues)
            {
                if (obj.Name == name)
                    return obj.Value;
            }

            return null;
        }

        #endregion

        /// <summary>
        /// xml_loaded tells whether xml_content_values was already read from the child rows.
        /// TempSettings is an in-memory table that belongs to the instance and is never saved.
        /// </summary>
        private bool xml_loaded = false;
        private string xml_content_values = null;
        private System.Collections.Hashtable TempSettings = null;

        /// <summary>
        /// Queues skip_save_ex on the thread pool and returns at once; UnsafeQueueUserWorkItem does
        /// not carry the caller's execution context to the work item.
        /// </summary>
        public void SaveEx()
        {
            ///
            /// Запись сделаем в другом потоке, чтоб не задерживать.
            ///
            System.Threading.ThreadPool.UnsafeQueueUserWorkItem(new WaitCallback(skip_save_ex), null);
        }

        /// <summary>
        /// Loads at most once per cache lifetime: it returns false when the value is already loaded
        /// or when the device is unsaved (ID &lt;= 0), and true only on the call that actually
        /// loads.
        /// </summary>
        public bool LoadExOne()
        {
            if (this.xml_loaded)
                return false;

            if (ID <= 0)
                return false;

            xml_loaded = true;
            p_LoadEx();

            return true;
        }

        /// <summary>
        /// Reads the cached XML from the newest child row named sn_XmlContentValue; the result is
        /// null when no such row exists.
        /// </summary>
        private bool p_LoadEx()
        {
            if (ID <= 0)
                return false;

            xml_loaded = true;
            xml_content_values = p_GetHashValue(sn_XmlContentValue);

            return true;
        }

        /// <summary>
        /// Queues a save and then drops the cached XML and child rows, so the next read loads them
        /// again from the database. The save itself runs later on a pool thread.
        /// </summary>
        public bool FlushEx()
        {
            this.SaveEx();

            xml_loaded = false;
            xml_content_values = null;
            _SnmpDeviceValues = null;

            return true;
        }

        /// <summary>
        /// The getter loads once and then returns the cache. The setter acts only when the value
        /// differs: it marks the object dirty, prepends a new child row and queues an asynchronous
        /// save. Setting the same value again writes nothing.
        /// </summary>
        public string XmlContentValue
        {
            get
            {
                LoadExOne();
                return xml_content_values;
            }
            set
            {
                LoadExOne();
                if (xml_content_values != value)
                {
                    dirty_save = true;
                    xml_content_values = value;
                    p_SetHashValue(sn_XmlContentValue, xml_content_values);
                    SaveEx();
                }
            }
        }

        /// <summary>
        /// Returns null when no table exists yet, the name is null or empty, or the key is absent;
        /// any exception is swallowed and also gives null.
        /// </summary>
        public object GetTempSettings(string name)
        {
            try
            {
                if (TempSettings == null || name == null)
                    return null;

                if (name.Length == 0)
                    return null;

                if (!TempSettings.Contains(name))
                    return null;

                return TempSettings[name];
            }
            catch { }

            return null;
        }

        /// <summary>
        /// Creates the table on first use and overwrites an existing key. A null name throws
        /// ArgumentNullException from Hashtable.
        /// </summary>
        public void SetTempSettings(string name, object settings_value)
        {
            if (TempSettings == null)
                TempSettings = new System.Collections.Hashtable();

            if (TempSettings.Contains(name))
            {
                TempSettings[name] = settings_value;
                return;
            }

            TempSettings.Add(name, settings_value);
        }

        /// <summary>
        /// These values live only in memory; neither is in the attribute sets, so they are never
        /// saved.
        /// </summary>
        private string _ADName = null;
        private string _ADDentryName = null;

        public string ADName
        {
            get
            {
                return _ADName;
            }
            set
            {
                _ADName = value;
            }
        }

        public string ADDentryName
        {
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
        /// Returns the same translated text for every type value; the argument is not read.
        /// </summary>
        public string SnmpDeviceTypeToString(SnmpDeviceTypeEnum type)
        {
            return Tools.Tr("Sorce");
        }

        /// <summary>
        /// Clears IP first, then resolves DnsName and appends each address followed by IpSeparator.
        /// Two addresses give "a b " with a trailing space, and a failed lookup leaves IP null.
        /// With an empty DnsName the IP is left as it was. Exceptions are swallowed, and the method
        /// always returns true.
        /// </summary>
        public bool Update()
        {
            if (this.DnsName != null && DnsName.Length > 0)
            {
                this.IP = null;
                try
                {
                    string[] IPs = WorkTracer.Network.BaseNetwork.GetIPsByHostName(DnsName);
                    if (IPs != null && IPs.Length > 0)
                    {
                        this.IP = null;
                        for (int i = 0; i < IPs.Length; i++)
                        {
                            this.IP += IPs[i].ToString() + IpSeparator;
                        }
                    }
                }
                catch { }
            }

            return true;
        }

        /// <summary>
        /// Completion signal between threads: UpdateInfo2 sets it and then polls it, and the SNMP
        /// callback clears it when a reply has been handled.
        /// </summary>
        private bool _is_updating = false;
        public bool IsUpdating
        {
            get
            {
                return _is_updating;
            }
            set
            {
                _is_updating = value;
            }
        }

        /// <summary>
        /// The delegate is kept in a field so that it stays referenced while native code can still
        /// call it.
        /// </summary>
        private SNMPAPI.SNMPAPI_CALLBACK_DELEGATE SnmpDeviceCallback = null;
        /// <summary>
        /// These handles are fields because UpdateInfo2 creates them and EventFunctionAsync reads
        /// and overwrites them when the reply arrives.
        /// </summary>
        private SNMPXMLInfoClass SnmpXmlInfo = null;
        private IntPtr hContext = IntPtr.Zero;
        private IntPtr hPeer = IntPtr.Zero;
        private IntPtr hPdu = IntPtr.Zero;
        private IntPtr hSession = IntPtr.Zero;
        private IntPtr hVarBind = IntPtr.Zero;
        private IntPtr hOidUp = IntPtr.Zero;
        private IntPtr hOidDown = IntPtr.Zero;

        /// <summary>
        /// Sends one SNMP GET for the device's system name and waits for the callback. Errors from
        /// setup are collected in err but do not stop the request; only an exception aborts, in
        /// which case err is written to XmlContent and false is returned. On success it returns
        /// true if the reply arrived before the wait ran out.
        /// </summary>
        public bool UpdateInfo2()
        {
            IsUpdating = true;
            try
            {
                string err = null;
                try
                {
                    // Resets str so that the result holds only this round's reply.
                    str = null;

                    int statusCode = 0;
                    int statusIndex = 0;
                    int ErrorIndex = 0;
                    int generic = 0;
                    int specific = 0;
                    int ret = 0;

                    // The delegate is created once and reused on later calls, so the callback
                    // target stays the same object.
                    if (this.SnmpDeviceCallback == null)
                        this.SnmpDeviceCallback = new SNMPAPI.SNMPAPI_CALLBACK_DELEGATE(this.EventFunctionAsync);

                    string oidStr = ".1.3.6.1.2.1.1.5.0";
                    // The target address falls back from IP to DnsName to DisplayName. An IP
                    // filled by Update can hold several space-separated addresses.
                    string address = this.IP;
                    if (string.IsNullOrEmpty(address))
                        address = this.DnsName;
                    if (string.IsNullOrEmpty(address))
                        address = this.DisplayName;

                    // The community string defaults to "public" when none is set.
                    string comment = string.IsNullOrEmpty(this.Community) ? "public" : this.Community;
                    string strContext = "";

                    // Starts the library, turns translate mode off and retransmit on, and opens a
                    // session that reports replies through SnmpDeviceCallback. Each failure
                    // appends a line to err; err starts null, and += on null gives plain text.
                    if (SNMPAPI.SnmpStartup(ref generic, ref specific, ref ErrorIndex, ref statusCode, ref statusIndex) == SNMPAPI.SNMPAPI_SUCCESS)
                    {
                        if (SNMPAPI.SnmpSetTranslateMode(SNMPAPI.SNMPAPI_OFF) == SNMPAPI.SNMPAPI_FAILURE)
                        {
                            ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                            err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                        }
                        ret = SNMPAPI.SnmpSetRetransmitMode(SNMPAPI.SNMPAPI_ON);
                        if (ret == SNMPAPI.SNMPAPI_FAILURE)
                        {
                            ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                            err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                        }

                        hSession = SNMPAPI.SnmpCreateSession(IntPtr.Zero, (ushort)0, SnmpDeviceCallback, 0);
                        if (ret == SNMPAPI.SNMPAPI_FAILURE)
                        {
                            ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                            err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                        }
                    }
                    else
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }

                    // Tries translate modes 0, 1 and 2 in turn, skipping any mode the library
                    // rejects, and stops early when the returned handle equals SNMPAPI_SUCCESS.
                    // The local host name is converted to the source entity, and the handle from
                    // the last attempt is kept.
                    for (int i = 0; i <= 2; i++)
                    {
                        ret = SNMPAPI.SnmpSetTranslateMode(i);
                        if (ret != SNMPAPI.SNMPAPI_SUCCESS)
                            continue;

                        hPeer = SNMPAPI.SnmpStrToEntity(hSession, System.Net.Dns.GetHostName());
                        if (hPeer.ToInt32() == SNMPAPI.SNMPAPI_SUCCESS)
                            break;
                    }
                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }
                    //Save 
                    hOidUp = hPeer;

                    for (int i = 0; i <= 2; i++)
                    {
                        ret = SNMPAPI.SnmpSetTranslateMode(i);
                        if (ret != SNMPAPI.SNMPAPI_SUCCESS)
                            continue;

                        hPeer = SNMPAPI.SnmpStrToEntity(hSession, address);
                        if (hPeer.ToInt32() == SNMPAPI.SNMPAPI_SUCCESS)
                            break;
                    }
                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }
                    //Save 
                    hOidDown = hPeer;



                    // The var bind value has NULL syntax as the placeholder of a GET. The
                    // community text is copied as ANSI into unmanaged memory, with its length
                    // taken from the character count.
                    SNMPAPI.smiOID oid = new SNMPAPI.smiOID();
                    SNMPAPI.smiVALUE val = new SNMPAPI.smiVALUE();
                    SNMPAPI.smiOCTETS test = new SNMPAPI.smiOCTETS();

                    // Initialise the VarBindList
                    val.syntax = SNMPAPI.SNMP_SYNTAX_NULL;
                    test.len = comment.Length;
                    test.ptr = System.Runtime.InteropServices.Marshal.StringToHGlobalAnsi(comment);
	

                    // The context is built from the community octets, using the same three-mode
                    // retry as the entities.
                    for (int i = 0; i <= 2; i++)
                    {
                        ret = SNMPAPI.SnmpSetTranslateMode(i);
                        if (ret != SNMPAPI.SNMPAPI_SUCCESS)
                            continue;

                        hContext = SNMPAPI.SnmpStrToContext(hSession, ref test);
                        if (hContext.ToInt32() == SNMPAPI.SNMPAPI_SUCCESS)
                            break;
                    }

                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }

                    ret = SNMPAPI.SnmpStrToOid(oidStr, ref oid);
                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }

                    // The OID string is converted, then wrapped in a one-entry var bind list for
                    // the session.
                    hVarBind = SNMPAPI.SnmpCreateVbl(hSession, ref oid, ref val);
                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }
	
                    //Start a request and send it to the network
                    hPdu = SNMPAPI.SnmpCreatePdu(hSession, SNMPAPI.SNMP_PDU_GET, 0, 0, 0, hVarBind);
                    if (ret == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }

                    // Sends the request; the reply comes later on the callback, not as a return
                    // value.
                    if (SNMPAPI.SnmpSendMsg(hSession, hOidUp, hOidDown, hContext, hPdu) == SNMPAPI.SNMPAPI_FAILURE)
                    {
                        ret = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                        err += "Error: " + SNMPAPI.SnmpApiErrorDescriptions(ret) + "\n";
                    }

                }
                catch (Exception ex)
                {
                    // Stores the accumulated errors and the exception text in XmlContent so that
                    // they stay visible, then reports failure.
                    err += "\n";
                    err += ex.ToString();
                    err += "\n";
                    this.XmlContent = err;
                    /// 
                    IsUpdating = false;
                    return false;
                }

                // Waits 100 ms, then up to 500 more steps of 10 ms, about 5.1 s in total, ending
                // early once the callback clears IsUpdating.
                Thread.Sleep(100);
                for (int i = 0; IsUpdating && i < 500; i++)
                {
                    Thread.Sleep(10);
                }

                // Wraps str, escaped for XML, as the sysName attribute of a fixed SNMPInfo
                // skeleton; a null str leaves XmlContent null. Error text appended by the callback
                // ends up inside that attribute. The return value is true only when the callback
                // finished within the wait.
                this.XmlContent = str == null ? null : "<SNMPInfo sysName=\"" + System.Security.SecurityElement.Escape(str) + "\"><Interfaces/><Links/></SNMPInfo>";
                return !IsUpdating;
            }
            finally
            {
                IsUpdating = false;
            }
        }

        private string str = null;
        /// <summary>
        /// Callback for the session: it receives the message into the shared handles, extracts the
        /// PDU and its var bind list, and reads the first var bind (index 1). Only an octet-string
        /// value adds data to str; other listed syntaxes are ignored, and an unlisted one appends
        /// "else". Whatever happens, IsUpdating is cleared at the end and 0 is returned.
        /// </summary>
        private int EventFunctionAsync(IntPtr hSession, IntPtr hWnd, int wMsg, int wParam, int lParam, IntPtr lpClientData)
        {
            int ret = 0;
            try
            {
                int generic = 0;
                int specific = 0;
                int no_var = 0;
                int type = 0;
                int val = 0;

                SNMPAPI.smiOID oid = new SNMPAPI.smiOID();
                SNMPAPI.smiVALUE value = new SNMPAPI.smiVALUE();

                if (SNMPAPI.SnmpRecvMsg(this.hSession, ref hOidUp, ref hOidDown, ref hContext, ref hPdu) == SNMPAPI.SNMPAPI_FAILURE)
                {
                    val = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                    str = str + "Error: " + SNMPAPI.SnmpApiErrorDescriptions(val);
                }

                if (SNMPAPI.SnmpGetPduData(hPdu, ref type, ref generic, ref specific, ref no_var, ref hVarBind) == SNMPAPI.SNMPAPI_FAILURE)
                {
                    val = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                    str = str + "Error: " + SNMPAPI.SnmpApiErrorDescriptions(val);
                }

                if (SNMPAPI.SnmpCountVbl(hVarBind) == SNMPAPI.SNMPAPI_FAILURE)
                {
                    val = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                    str = str + "Error: " + SNMPAPI.SnmpApiErrorDescriptions(val);
                }

                if (SNMPAPI.SnmpGetVb(hVarBind, 1, ref oid, ref value) == SNMPAPI.SNMPAPI_FAILURE)
                {
                    val = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                    str = str + "Error: " + SNMPAPI.SnmpApiErrorDescriptions(val);
                }

                switch (value.syntax)
                {
                    case SNMPAPI.SNMP_SYNTAX_INT:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_OCTETS:
                        SNMPAPI.smiOCTETS op2 = new SNMPAPI.smiOCTETS();
                        op2.len = value.valueA;
                        op2.ptr = (IntPtr)value.valueB;
    
                        hContext = SNMPAPI.SnmpStrToContext(this.hSession, ref op2);
                        if (hContext.ToInt32() == SNMPAPI.SNMPAPI_FAILURE)
                        {
                            val = SNMPAPI.SnmpGetLastError(IntPtr.Zero);
                            str = str + "Error: " + SNMPAPI.SnmpApiErrorDescriptions(val);
                        }
                        // Reads exactly valueA bytes from the pointer in valueB as ANSI text and
                        // appends them to any earlier text in str.
                        string ss = System.Runtime.InteropServices.Marshal.PtrToStringAnsi((IntPtr)value.valueB, value.valueA);
                        str += ss;
                        break;
                    case SNMPAPI.SNMP_SYNTAX_NULL:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_OID:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_INT32:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_IPADDR:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_CNTR:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_GAUGE:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_TIMETICKS:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_OPAQUE:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_CNTR64:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_NOSUCHOBJECT:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_NOSUCHINSTANCE:
                        break;
                    case SNMPAPI.SNMP_SYNTAX_ENDOFMIBVIEW:
                        break;
                    default:
                        str += "else";
                        break;
                }
            }
            catch (Exception ex)
            {
                // Exception text is appended to str, so it reaches XmlContent through UpdateInfo2,
                // and IsUpdating is still cleared below.
                this.str += ex.ToString();
            }
            
            IsUpdating = false;
            return ret;
        }

        void SnmpDeviceCallback_CallbackEvent(uint status, string xml_info, int ip, uint flags)
        {
            // Concatenating with "" turns a null xml_info into an empty string. The two
            // replacements then run in order: "a\nb" becomes "a\n\rb" and then "a\n\r\nb".
            XmlContent = "" + xml_info ;
            if (XmlContent != null)
            {
                XmlContent = XmlContent.Replace("\n", "\n\r");
                XmlContent = XmlContent.Replace("\r", "\r\n");
            }

            // Clears the completion flag, like EventFunctionAsync does.
            IsUpdating = false;
        }
    
        #region Shell ..

        /// <summary>
        /// A null or empty name returns ToString(). An undotted name reads a property or
        /// base[name]. A three-part name such as "Ports.[2].Speed" uses the TempSettings entry
        /// "Ports" as a string[], strips the brackets to get index 2 and reads key "Speed" from
        /// that element. An index that does not parse becomes -1, which joins the values of all
        /// entries. Names with two parts, or four or more, return null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                if (name == null || name.Length == 0)
                    return ToString();

                if (name.IndexOf('.') < 0)
                {
                    // Returns the enum rather than the raw int stored in Fields, and reads
                    // XmlContentValue through its lazily loaded property.
                    if (name == sn_SnmpDeviceState)
                        return SnmpDeviceState;
                    else if (name == sn_XmlContentValue)
                        return XmlContentValue;
                    return base[name];
                }
                string[] ary = name.Split('.');
                string name_obj = ary[0];
                string name_key = ary[1];
                int no_attr = -1;
                string sublist = null;

                if (ary.Length == 3)
                {
                    no_attr = -1;
                    sublist = ary[1].Replace("[", "").Replace("]", "");
                    name_key = ary[2];
                    try
                    {
                        no_attr = int.Parse(sublist);
                    }
                    catch
                    {
                    }
                }
                if (ary.Length == 3)
                {
                    string[] s_list = null;
                    if (s_list == null)
                    {
                        // The first part of the name selects a string[] stored with
                        // SetTempSettings; any other stored type gives null from the "as" cast.
                        s_list = this.GetTempSettings(name_obj) as string[];
                    }

                    if (s_list != null)
                    {
                        return GetValueFromSprList(s_list, no_attr, name_key);
                    }
                }

                return null;
            }
            set
            {
                if (name == null || name.Length == 0)
                    return;

                // Undotted names are stored: XmlContentValue goes through its property, so it
                // creates a child row and queues a save, and every other name goes to base[name].
                if (name.IndexOf('.') < 0)
                {
                    if (name == sn_XmlContentValue)
                    {
                        XmlContentValue = (string)value;
                        return;
                    }

                    base[name] = value;
                    return;
                }
                string[] ary = name.Split('.');
                string name_obj = ary[0];
                string name_key = ary[1];
                string sublist = null;
                int no_attr = -1;
                if (ary.Length == 3)
                {
                    sublist = ary[1].Replace("[", "").Replace("[", "]");
                    name_key = ary[2];
                    try
                    {
                        no_attr = int.Parse(sublist);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Returns the element at index, or null for a null list or an index out of range.
        /// </summary>
        private string GetValueFromSprList(string[] list, int index)
        {
            if (list == null || index < 0 || index >= list.Length)
                return null;
            return list[index];
        }

        /// <summary>
        /// A negative index joins the non-empty values of name across all non-empty entries with
        /// "|". For example, entries giving "1", "" and "3" yield "1|3". For a valid index, the
        /// value is read from that single entry. An index past the end, or an empty name, gives
        /// null.
        /// </summary>
        private string GetValueFromSprList(string[] list, int index, string name)
        {
            if (list == null || index >= list.Length || FastString.IsEmpty(name))
                return null;

            if (index < 0)
            {
                string s = null;
                for (int i = 0; i < list.Length; i++)
                {
                    if (FastString.IsEmpty(list[i]))
                        continue;

                    string val = Tools.GetValueFromSprList(list[i], name);
                    if (FastString.IsEmpty(val))
                        continue;

                    if (s == null)
                    {
                        s = val;
                        continue;
                    }
                    s += @"|" + val;
                }

                return s;
            }

            if (list[index] == null)
                return null;

            return Tools.GetValueFromSprList(list[index], name);
        }

        /// <summary>
        /// Returns the updated entry text from Tools.SetValueToSprList; the list itself is not
        /// written back here. An out-of-range index, a null entry or an empty name gives null.
        /// </summary>
        private string SetValueToSprList(string[] list, int index, string name, string value)
        {
            if (list == null || index >= list.Length || index < 0 || FastString.IsEmpty(name))
                return null;

            if (list[index] == null)
                return null;

            return Tools.SetValueToSprList(list[index], name, value);
        }

        #endregion 


        /// <summary>
        /// Returns DisplayName, which is null when the field was never set; the indexer also
        /// returns this for an empty name.
        /// </summary>
        public override string ToString()
        {
            return DisplayName;
        }

        /// <summary>
        /// If a save is already running, it only sets skip_save_dirty_save and returns, and the
        /// running loop saves once more after its current Save. For example, thread A is saving,
        /// thread B arrives and sets the flag, and A then sees the flag and calls Save again, which
        /// picks up B's change. Without dirty_save set, nothing is written. save_locked is always
        /// released in finally.
        /// </summary>
        private void skip_save_ex(object in_value)
        {
            if (save_locked)
            {
                skip_save_dirty_save = true;
                return;
            }

            skip_save_dirty_save = false;
            save_locked = true;
            try
            {
                if (!this.dirty_save)
                    return;

                /// Флаг записи может прерваться другим потоком, 
                /// заходим сюда еше раз, 
                /// и начинаем записи по новой.
                dirty_save = false;
                while (true)
                {
                    this.Save();
                    if (!this.skip_save_dirty_save)
                        break;
                    this.dirty_save = false;
                    this.skip_save_dirty_save = false;
                }
            }
            finally
            {
                save_locked = false;
            }
        }



        /// <summary>
        /// Name of the child row that holds the cached XML, and the indexer key routed to
        /// XmlContentValue.
        /// </summary>
        public static string sn_XmlContentValue = "XmlContentValue";
        /// <summary>
        /// Separator written after each resolved address in Update; it also leaves a trailing space
        /// at the end.
        /// </summary>
        private static string IpSeparator = " ";
    }
}
