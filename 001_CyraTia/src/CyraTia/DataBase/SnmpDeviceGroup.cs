/*
 * Maps one row of the SnmpDeviceGroups table onto the BaseObject field store and arranges groups
 * in a tree through the Parent column. Each group lazily builds two child lists, its SnmpDevices
 * and its child groups. A list comes from a preloaded BaseObjectList kept in the fields when there
 * is one, and otherwise from a query on this group's ID. Devices and groups added to a list stay
 * in memory until the group is saved. AfterSave then stamps this group's ID into each child and
 * saves the children that changed, so a new group must get its ID before its children can point at
 * it. BeforeDelete detaches the member devices and deletes the child groups.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using WorkTracer;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Class SnmpDeviceGroup mapped to database object SnmpDeviceGroups 
	/// </summary>
	[Serializable]
	public class SnmpDeviceGroup : CyraTia.DataBase.BaseObject
	{
		#region Static names
		
		/// <summary>
		/// Only the first five names are database columns in _AllAttributes; aSnmpDevice and
		/// aSnmpDeviceGroup are field keys under which a preloaded child list may be handed in, and
		/// the list getters read those keys once.
		/// </summary>
		public const string aID = "ID";
		public const string aParent = "Parent";
		public const string aName = "Name";
		public const string aDescription = "Description";
		public const string aGroupType = "GroupType";
		public const string aSnmpDevice = "SnmpDevice";
		public const string aSnmpDeviceGroup = "SnmpDeviceGroup";
		#endregion
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public SnmpDeviceGroup()
		{
		}
        /// <summary>
        /// The two child caches are [NonSerialized], so a deserialized group has neither cache and
        /// rebuilds each list on first access.
        /// </summary>
        public SnmpDeviceGroup(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
		#endregion
		
		#region BaseObject inteface implementation
		/// <summary>
		/// Overrides base implementation and returns ObjectType required by base class
		/// </summary>
		public override string ObjectType
		{ 
			get { return "SnmpDeviceGroup";}
		}
		/// <summary>
		/// Overrides base implementation and returns TableName required by base class
		/// </summary>
		public override string TableName
		{ 
			// Gives the table name "SnmpDeviceGroups".
			get { return  ObjectType+"s";}
		}
		/// <summary>
		/// Names not listed here, including the child-list keys, get (SqlDbType)(-1), a value
		/// outside SqlDbType's named members.
		/// </summary>
		public override SqlDbType GetFiledType(string name)
		{
			if(name == "ID") return SqlDbType.Int ;
			if(name == "Parent") return SqlDbType.Int ;
			if(name == "Name") return SqlDbType.NVarChar ;
			if(name == "Description") return SqlDbType.NVarChar ;
			if(name == "GroupType") return SqlDbType.NVarChar ;
			return (SqlDbType)(-1);
		}
		public override string PrimaryKeyName
		{
			get { return "ID";}
		}
        /// <summary>
        /// Same column that ChildSnmpDeviceGroups and FetchByName filter on when looking for a
        /// group's children.
        /// </summary>
        public override string ParentKeyName
        {
            get {return "Parent"; }
        }
		/// <summary>
		/// Contains all attributes for this object and for all base classes
		/// </summary>
		static public AttributesCollection _AllAttributes = AttributesCollection.Create(new string []
			{aID, aParent, aName, aDescription, aGroupType}
			);
		/// <summary>
		/// Every instance returns the same static collection, so changing it changes the attribute
		/// set for all groups.
		/// </summary>
		public override AttributesCollection AllAttributes
		{
			get{ return _AllAttributes;}
		}

		#endregion

		#region Factory methods
		/// <summary>
		/// Returns Type for this object
		/// </summary>
		static public Type TypeObject
		{
			get
			{
				return typeof(CyraTia.DataBase.SnmpDeviceGroup);
			}
		}
		public static SnmpDeviceGroup CreateInstance()
		{
			
			SnmpDeviceGroup m_obj = new SnmpDeviceGroup();
		
			return m_obj;
		}
		/// <summary>
		/// Builds an object marked as already stored and unmodified for the given key, without
		/// reading the database; fields other than whatever PrimaryKey sets stay empty until
		/// loaded.
		/// </summary>
		public static SnmpDeviceGroup CreateInstance(object primary_key)
		{
			return new SnmpDeviceGroup() { PrimaryKey = primary_key, IsNew = false, WasModified = false };
		}
		/// <summary>
		/// Create instance and fetch object with specified primary key
		/// </summary>
		/// <param name="primaryKey">value of primary key</param>
		/// <returns>fetched object</returns>
		/// <exception cref="System.ArgumentNullException">if primaryKey is null</exception>
		static public SnmpDeviceGroup Fetch(object primaryKey)
		{ 
			return (SnmpDeviceGroup)BaseObject.Fetch(typeof(CyraTia.DataBase.SnmpDeviceGroup),primaryKey);
		}
		/// <summary>
		/// Create instance and fetches values from database
		/// </summary>
		/// <param name="primaryKey">value of primary key</param>
		/// <param name="returnAttributes">collection of attributes available in returned object</param>
		/// <returns>fetched object</returns>
		/// <exception cref="System.ArgumentNullException">if primaryKey is null</exception>
		static public SnmpDeviceGroup Fetch(object primaryKey, AttributesCollection returnAttributes)
		{
			return (SnmpDeviceGroup)BaseObject.Fetch(typeof(SnmpDeviceGroup), primaryKey, returnAttributes);
		}
        /// <summary>
        /// Looks up a group by name within one parent by running a query with Parent = parent_id
        /// AND Name = name, limited to one row; it returns null when nothing matches or the query
        /// gives no list, and the database decides whether the name match is case-sensitive.
        /// </summary>
        static public SnmpDeviceGroup FetchByName(string name, int parent_id)
        {
            Query q = new Query(SnmpDeviceGroup.TypeObject);
            q.Attributes.Add(SnmpDeviceGroup._AllAttributes);
            q.Condition.Add(Criteria.Operator(SnmpDeviceGroup.aParent, CriterionOperator.Equal, new ParameterValue(parent_id)));
            q.Condition.Add(Criteria.Operator(SnmpDeviceGroup.aName, CriterionOperator.Equal, new ParameterValue(name)));
            q.Top = 1;
            BaseObjectList l = q.Run();
            if (l != null && l.Count == 1)
                return (SnmpDeviceGroup)l[0];
            else
                return null;
        }

        #endregion
        #region Properties
        /// <summary>
        /// Gets ID
        /// </summary>
        public int ID
        {
            // -1 means the ID field is absent, as on a group not yet saved; the child-list getters
            // skip their queries on a negative ID.
            get { if (!Fields.ContainsKey("ID")) return -1; else return (int)(Fields["ID"]); }
        }
        /// <summary>
        /// Get or Set Parent
        /// </summary>
        public int Parent
        {
            // 0 when the Parent field is absent.
            get { if (!Fields.ContainsKey("Parent")) return 0; else return (int)(Fields["Parent"]); }
            set
            {
                this.SetField("Parent", value);
                this.SetFieldModif("Parent", true);
            }
        }
		/// <summary>
		/// Get or Set Name
		/// </summary>
		public string Name
		{
			get { if(!Fields.ContainsKey("Name")) return null; else return (string)(Fields["Name"]); }
			set
			{
				this.SetField("Name", value); 
				this.SetFieldModif("Name", true);
			}
		}
		/// <summary>
		/// Get or Set Description
		/// </summary>
		public string Description
		{
			get { if(!Fields.ContainsKey("Description")) return null; else return (string)(Fields["Description"]); }
			set
			{
				this.SetField("Description", value); 
				this.SetFieldModif("Description", true);
			}
		}
		/// <summary>
		/// Get or Set GroupType
		/// </summary>
		public string GroupType
		{
			get { if(!Fields.ContainsKey("GroupType")) return null; else return (string)(Fields["GroupType"]); }
			set
			{
				this.SetField("GroupType", value); 
				this.SetFieldModif("GroupType", true);
			}
		}
        #region Child objects collection
        [NonSerialized]
        private List<SnmpDevice> _SnmpDevices;
        /// <summary>
        /// Builds the list once. If a preloaded list sits under aSnmpDevice, it is copied and the
        /// field removed so the cache becomes the only copy; an entry that is not an SnmpDevice
        /// turns into null. Otherwise it queries devices whose SnmpDeviceGroup column equals this
        /// ID, ordered by DisplayName, and leaves the list empty for an unsaved group. The getter
        /// never returns null.
        /// </summary>
        public List<SnmpDevice> SnmpDevices
        {
            get
            {
                if (_SnmpDevices == null)
                {
                    if (this[aSnmpDevice] != null)
                    {
                        BaseObjectList list = this[aSnmpDevice] as BaseObjectList;
                        RemoveField(aSnmpDevice);
                        _SnmpDevices = new List<SnmpDevice>();
                        if (list != null)
                        {
                            foreach (BaseObject o in list)
                            {
                                _SnmpDevices.Add(o as SnmpDevice);
                            }
                        }
                    }
                    else
                    {
                        _SnmpDevices = new List<SnmpDevice>();
                        if (this.ID >= 0)
                        {
                            Query q = new Query(SnmpDevice.TypeObject);
                            q.Attributes.Add(SnmpDevice._AllAttributes);
                            q.Criterion = SnmpDevice.aSnmpDeviceGroup + "=" + this.ID;
                            q.OrderBy.Add(SnmpDevice.aDisplayName);
                            BaseObjectList l = q.Run();
                            foreach (BaseObject o in l)
                            {
                                _SnmpDevices.Add((SnmpDevice)o);
                            }
                        }

                    }
                }
                return _SnmpDevices;
            }
        }
        /// <summary>
        /// Matches on each device's ToString() ignoring case; null or empty input returns false
        /// without loading the list.
        /// </summary>
        public bool Contains(string name)
        {
            if (name == null || name.Length == 0) return false;
            for (int i = 0; i < SnmpDevices.Count; i++)
                if (FastString.IsEqualCaseUnsensitive(SnmpDevices[i].ToString(), name)) return true;
            return false;
        }
        /// <summary>
        /// Lowercases only the argument and compares it exactly with the stored DnsName, so it
        /// finds devices whose DnsName is stored in lowercase, as AddByDnsName stores it.
        /// </summary>
        public bool ContainsByDnsName(string name)
        {
            if (name == null || name.Length == 0) return false;
            name = name.ToLower();
            for (int i = 0; i < SnmpDevices.Count; i++)
                if (SnmpDevices[i].DnsName == name) return true;
            return false;
        }
        public SnmpDevice GetByDnsName(string dns_name)
        {
            if (dns_name == null || dns_name.Length == 0) return null;
            dns_name = dns_name.ToLower();
            for (int i = 0; i < SnmpDevices.Count; i++)
                if (SnmpDevices[i].DnsName == dns_name) return SnmpDevices[i];
            return null;
        }
        /// <summary>
        /// Returns the device's list index. A device already in the list gives its existing index;
        /// a different device whose ToString() matches a member ignoring case gives -1, as does
        /// null. Otherwise it appends the device and sets WasModified, so the group is treated as
        /// changed.
        /// </summary>
        public int Add(SnmpDevice ws)
        {
            if (ws == null) return -1;
            if (SnmpDevices.Contains(ws)) return SnmpDevices.IndexOf(ws);
            if (Contains(ws.ToString())) return -1;
            SnmpDevices.Add(ws);
            WasModified = true;
            return SnmpDevices.IndexOf(ws);
        }
        /// <summary>
        /// Добавить SnmpDevice по IP.
        /// </summary>
        public int AddByIP(string ip)
        {
            if (ip == null || ip.Length == 0) return -1;
            SnmpDevice ws = SnmpDevice.CreateInstance();
            ws.IP = ip;
            ws.Update();
            if (ws.DnsName != null && ws.DnsName.Length > 0)
            {
                ws.DisplayName = ws.DnsName.Substring(0, 1).ToUpper();
                if (ws.DnsName.Length > 1) ws.DisplayName += ws.DnsName.Substring(1).ToLower();
            }
            int ret = Add(ws);
            return ret;
        }
        /// <summary>
        /// Stores DnsName in lowercase for ContainsByDnsName and GetByDnsName and keeps the given
        /// casing for display, e.g. "Switch-A" gives DnsName "switch-a" and DisplayName "Switch-A".
        /// </summary>
        public int AddByDnsName(string workstation_name)
        {
            if (workstation_name == null || workstation_name.Length == 0) return -1;
            SnmpDevice ws = SnmpDevice.CreateInstance();
            ws.DnsName = workstation_name.ToLower();
            ws.DisplayName = workstation_name;
            int ret = Add(ws);
            return ret;
        }
        /// <summary>
        /// Removes the device from the list and then deletes its record through ws.Delete().
        /// </summary>
        public void Delete(SnmpDevice ws)
        {
            if (ws == null) return;
            SnmpDevices.Remove(ws);
            ws.Delete();
        }
        /// <summary>
        /// Drops the device from the in-memory list only; it is not deleted and is not updated
        /// here.
        /// </summary>
        public void Remove(string ws_name)
        {
            if (ws_name == null || ws_name.Length == 0) return;
            SnmpDevice ws = GetSnmpDeviceByName(ws_name);
            if (ws == null) return;
            SnmpDevices.Remove(ws);
        }
        /// <summary>
        /// Compares ToString() exactly and with case, unlike Contains, so Contains can report a
        /// name that this method and Remove do not find.
        /// </summary>
        public SnmpDevice GetSnmpDeviceByName(string name)
        {
            if (name == null || name.Length == 0) return null;
            for (int i = 0; i < SnmpDevices.Count; i++)
                if (SnmpDevices[i].ToString() == name) return SnmpDevices[i];
            return null;
        }
        #endregion
        #region Child objects collection
        [NonSerialized]
        private List<SnmpDeviceGroup> _ChildSnmpDeviceGroups;
        /// <summary>
        /// Built the same way as SnmpDevices, from a preloaded list under aSnmpDeviceGroup or from
        /// a parameterized query on Parent = this ID, ordered by Name.
        /// </summary>
        public List<SnmpDeviceGroup> ChildSnmpDeviceGroups
        {
            get
            {
                if (_ChildSnmpDeviceGroups == null)
                {
                    if (this[aSnmpDeviceGroup] != null)
                    {
                        BaseObjectList list = this[aSnmpDeviceGroup] as BaseObjectList;
                        RemoveField(aSnmpDeviceGroup);
                        _ChildSnmpDeviceGroups = new List<SnmpDeviceGroup>();
                        if (list != null)
                        {
                            foreach (BaseObject o in list)
                            {
                                _ChildSnmpDeviceGroups.Add(o as SnmpDeviceGroup);
                            }
                        }
                    }
                    else
                    {
                        _ChildSnmpDeviceGroups = new List<SnmpDeviceGroup>();
                        if (this.ID >= 0)
                        {
                            Query q = new Query(SnmpDeviceGroup.TypeObject);
                            q.Attributes.Add(SnmpDeviceGroup._AllAttributes);
                            q.Condition.Add(Criteria.Operator(SnmpDeviceGroup.aParent, CriterionOperator.Equal, new ParameterValue(this.ID)));
                            q.OrderBy.Add(SnmpDeviceGroup.aName);
                            BaseObjectList l = q.Run();
                            foreach (BaseObject o in l)
                            {
                                _ChildSnmpDeviceGroups.Add((SnmpDeviceGroup)o);
                            }
                        }

                    }
                }
                return _ChildSnmpDeviceGroups;
            }
        }
        #endregion
        /// <summary>
        /// Only lists that were loaded are walked. Each new child, or one pointing at another
        /// parent, gets this group's ID, and any child that is then modified is saved. Example: a
        /// device added by AddByDnsName to group 7 gets SnmpDeviceGroupID 7 and is saved here.
        /// </summary>
        internal override void AfterSave(BaseObjectList save_list)
        {
            if (_SnmpDevices != null)
            {
                foreach (SnmpDevice ws in _SnmpDevices)
                {
                    if (ws.IsNew || ws.SnmpDeviceGroupID != this.ID)
                        ws.SnmpDeviceGroupID = this.ID;
                    if (ws.WasModified) ws.Save();
                }
            }
            if (_ChildSnmpDeviceGroups != null)
            {
                foreach (SnmpDeviceGroup g in _ChildSnmpDeviceGroups)
                {
                    if (g.IsNew || g.Parent != this.ID)
                        g.Parent = this.ID;
                    if (g.WasModified) g.Save();
                }
            }
        }
        /// <summary>
        /// Does nothing for a group with no saved ID. Both caches are cleared first so the lists
        /// are reloaded from the database and unsaved in-memory members are dropped. Each stored
        /// device gets SnmpDeviceGroupID 0 and is saved, so devices outlive the group, while each
        /// child group is deleted.
        /// </summary>
        protected internal override void BeforeDelete()
        {
            if (ID <= 0) return;
            _SnmpDevices = null;
            if (SnmpDevices != null)
            {
                foreach (SnmpDevice r in _SnmpDevices)
                {
                    r.SnmpDeviceGroupID = 0;
                    r.Save();
                }
                _SnmpDevices.Clear();
            }
            _ChildSnmpDeviceGroups = null;
            if (ChildSnmpDeviceGroups != null && ChildSnmpDeviceGroups.Count > 0)
            {
                foreach (BaseObject o in ChildSnmpDeviceGroups)
                    o.Delete();
                ChildSnmpDeviceGroups.Clear();
            }
        }
        /// <summary>
        /// These three properties are plain fields outside Fields and _AllAttributes, so the
        /// field-based load and save never read or write them.
        /// </summary>
        private string _ADName;
        public string ADName { get { return _ADName; } set { _ADName = value; } }
        private string _ADOUName;
        public string ADOUName { get { return _ADOUName; } set { _ADOUName = value; } }
        private string _ADDentryName;
        public string ADDentryName { get { return _ADDentryName; } set { _ADDentryName = value; } }
        #endregion
    }
}
