/*
 * Represents a database-stored group of workstations. The table name and column names come from
 * resource strings, and typed properties read and write the inherited Fields dictionary. Groups
 * form a tree through the Parent column. Child workstations and child groups are loaded lazily on
 * first access, either from a list the object already holds in its fields or by a query, and are
 * then cached. Add and Remove work on the cached workstation list. AfterSave writes this group's
 * ID into every cached child and saves the changed ones. BeforeDelete detaches stored workstations
 * and deletes child groups.
 */
namespace CyraTia.DataBase
{
	using CyraTia;

	using System;
	using System.Collections.Generic;

	using System.Security.Cryptography;

	using System.Data;
	using System.Data.SqlClient;
	using System.Runtime.Serialization;

	using CyraTia;
	using Properties;

	[Serializable()]
	public class WorkstationGroup : BaseObject
	{
        public const string aID = "ID";
		public const string aParent = "Parent";

        public const string aName = "Name";
		public const string aDescription = "Description";

		public const string aGroupType = "GroupType";

		public const string aWorkstation = "Workstation";
		public const string aWorkstationGroup = "WorkstationGroup";



		#region Instance members
		public WorkstationGroup()
			: base()
		{
		}
		#endregion

		#region Serialization logic

		/// <summary>
		/// Deserialization constructor; all state restoration is left to the BaseObject
		/// constructor.
		/// </summary>
		public WorkstationGroup(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		#endregion

		#region Abstract members implementation

		/// <summary>
		/// Указывает имя объекта в БД.
		/// </summary>
		/// <returns></returns>
		public override String ObjectType
		{
			get
			{
				return Resources.TABLE_WorkstationGroup;
			}
		}

		/// <summary>
		/// The table name is the object type resource followed by the table-name suffix resource,
		/// so changing either resource changes the table the object maps to.
		/// </summary>
		public override string TableName
		{
			get
			{
				return ((string)this.ObjectType + (string)Resources.SUFFIX_TableName);
			}
		}

		/// <summary>
		/// Maps exactly the five stored columns to SQL types. Any other name, including the
		/// Workstation and WorkstationGroup keys that may hold child lists, falls through to the
		/// sentinel below.
		/// </summary>
		public override SqlDbType GetFiledType(string name)
		{
			if (name == Resources.COLUMN_WorkstationGroup_ID) 
				return SqlDbType.Int;
			if (name == Resources.COLUMN_WorkstationGroup_Parent) 
				return SqlDbType.Int;

			if (name == Resources.COLUMN_WorkstationGroup_Name) 
				return SqlDbType.NVarChar;
			if (name == Resources.COLUMN_WorkstationGroup_Description) 
				return SqlDbType.NVarChar;

			if (name == Resources.COLUMN_WorkstationGroup_GroupType) 
				return SqlDbType.NVarChar;


			// (SqlDbType)(-1) is not a defined SqlDbType member, so it marks a name that has no
			// column in this table.
			return (SqlDbType)(-1);
		}

		public override String PrimaryKeyName
		{
			get
			{
				return Resources.COLUMN_WorkstationGroup_ID;
			}
		}

		/// <summary>
		/// The Parent column links a group to its parent group; ChildWorkstationGroups queries this
		/// same column to find a group's children.
		/// </summary>
		public override String ParentKeyName
		{
			get
			{
				return Resources.COLUMN_WorkstationGroup_Parent;
			}
		}


		#endregion

        #region Private Realisation members


        #endregion


		#region Static members


		/// <summary>
		/// Hides the base static with this table's five columns, in order. FetchByName and
		/// ChildWorkstationGroups use it to read whole rows, and it does not include the child-list
		/// keys.
		/// </summary>
		public static new AttributesCollection _AllAttributes = AttributesCollection.Create(
			Resources.COLUMN_WorkstationGroup_ID,
			Resources.COLUMN_WorkstationGroup_Parent,
			Resources.COLUMN_WorkstationGroup_Name,
			Resources.COLUMN_WorkstationGroup_Description,
			Resources.COLUMN_WorkstationGroup_GroupType
			);


		/// <summary>
		/// Returns the single static collection, so every WorkstationGroup instance shares one
		/// attribute set; changing it affects them all.
		/// </summary>
		public override AttributesCollection AllAttributes
		{
			get
			{
				return _AllAttributes;
			}
		}

		public static Type TypeObject
		{
			get
			{
				return typeof(WorkstationGroup);
			}
		}


		public static new WorkstationGroup CreateInstance()
		{
			WorkstationGroup obj = new WorkstationGroup();

			#region Realisation


			#endregion

			return obj;
		}
		/// <summary>
		/// Builds a reference to an existing row without loading it: the key is set and IsNew and
		/// WasModified are cleared, so the object counts as stored and unchanged. Fields that were
		/// never set make the property getters return their defaults.
		/// </summary>
		public static new WorkstationGroup CreateInstance(object primary_key)
		{
			WorkstationGroup obj = new WorkstationGroup();
			obj.PrimaryKey = primary_key;
			obj.IsNew = false;
			obj.WasModified = false;

			#region Realisation


			#endregion

			return obj;
		}

        public static new WorkstationGroup Fetch(object primaryKey)
        {
            // BaseObject.Fetch does the lookup; a null result passes through the cast as null, and
            // an object of another type makes the cast throw InvalidCastException.
            WorkstationGroup obj = (WorkstationGroup)BaseObject.Fetch(typeof(WorkstationGroup), primaryKey);
            return obj;
        }

        public static new WorkstationGroup Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            WorkstationGroup obj = (WorkstationGroup)BaseObject.Fetch(typeof(WorkstationGroup), primaryKey, returnAttributes);
            return obj;
        }

        /// <summary>
        /// Finds a group by exact name under the given parent using parameterized equality
        /// conditions. Nothing here makes names unique within a parent.
        /// </summary>
        public static WorkstationGroup FetchByName(string name, int parent_id)
        {
            WorkstationGroup result = null;
            Query query = new Query(TypeObject);
            query.Attributes.Add(_AllAttributes);

            query.Condition.Add(Criteria.Operator((Column)Resources.COLUMN_WorkstationGroup_Parent, CriterionOperator.Equal, new ParameterValue(parent_id)));
            query.Condition.Add(Criteria.Operator((Column)Resources.COLUMN_WorkstationGroup_Name, CriterionOperator.Equal, new ParameterValue(name)));

            // Top = 1 asks for at most one row, so if names are duplicated, whichever row the
            // query returns first is used.
            query.Top = 1;


            BaseObjectList list = query.Run();

            // A null list or an empty one gives null, so callers must check the result before use.
            if ((list != null) && (list.Count == 1))
            {
                result = (WorkstationGroup)list[0];
            }

            return result;
        }

		#endregion



		#region Public members

        /// <summary>
        /// Read-only; returns -1 when the ID field is absent. Both child loaders test ID &gt;= 0,
        /// so an object without an ID never queries for children.
        /// </summary>
        public int ID
        {
            get
            {
				return Fields.ContainsKey(Resources.COLUMN_WorkstationGroup_ID) ? (int)Fields[Resources.COLUMN_WorkstationGroup_ID] : -1;
            }
        }

		/// <summary>
		/// Defaults to 0 when the field is absent. The setter stores the value and flags the field
		/// as modified so the change is included in the next save.
		/// </summary>
		public int Parent
		{
			get
			{
				return Fields.ContainsKey(Resources.COLUMN_WorkstationGroup_Parent) ? (int)Fields[Resources.COLUMN_WorkstationGroup_Parent] : 0;
			}

			set
			{
				SetField(Resources.COLUMN_WorkstationGroup_Parent, value);
                SetFieldModif(Resources.COLUMN_WorkstationGroup_Parent, true);
			}
		}

        public string Name
        {
            get
            {
                // Returns null when the field is absent; the same holds for Description and
                // GroupType below.
                return Fields.ContainsKey(Resources.COLUMN_WorkstationGroup_Name) ? (string)Fields[Resources.COLUMN_WorkstationGroup_Name] : null;
            }
            set
            {
                SetField(Resources.COLUMN_WorkstationGroup_Name, value);
                SetFieldModif(Resources.COLUMN_WorkstationGroup_Name, true);
            }
        }

        public string Description
        {
            get
            {
                return Fields.ContainsKey(Resources.COLUMN_WorkstationGroup_Description) ? (string)Fields[Resources.COLUMN_WorkstationGroup_Description] : null;
            }
            set
            {
                SetField(Resources.COLUMN_WorkstationGroup_Description, value);
                SetFieldModif(Resources.COLUMN_WorkstationGroup_Description, true);
            }
        }


        public string GroupType
        {
            get
            {
                return Fields.ContainsKey(Resources.COLUMN_WorkstationGroup_GroupType) ? (string)Fields[Resources.COLUMN_WorkstationGroup_GroupType] : null;
            }
            set
            {
                SetField(Resources.COLUMN_WorkstationGroup_GroupType, value);
                SetFieldModif(Resources.COLUMN_WorkstationGroup_GroupType, true);
            }
        }

        /// <summary>
        /// Закешированный список дочерных для группы рабочих станций
        /// </summary>
        [NonSerialized]
        private List<Workstation> MCachedWorkstations;


        /// <summary>
        /// Список дочерных для группы рабочих станций
        /// </summary>
        public List<Workstation> Workstations
        {
            get
            {
                // The list is built once and then returned as the live cache. Callers that add to
                // it change what AfterSave saves, and rows added to the database later are not
                // seen until the cache is reset.
                if (MCachedWorkstations == null)
                {
                    // First source is a list already stored in this object's fields under the
                    // Workstation key. It is copied into the cache and then removed from Fields,
                    // so the cache becomes the only copy.
                    if (this[Resources.COLUMN_WorkstationGroup_Workstation] != null)
                    {
                        #region От сервера

                        BaseObjectList list = this[Resources.COLUMN_WorkstationGroup_Workstation] as BaseObjectList;
                        RemoveField(Resources.COLUMN_WorkstationGroup_Workstation);

                        MCachedWorkstations = new List<Workstation>();

                        // If the field held something other than a BaseObjectList, the cache stays
                        // empty. Entries that are not Workstation objects become null entries
                        // through the as cast.
                        if (list != null)
                        {
                            foreach (BaseObject o in list)
                            {
                                MCachedWorkstations.Add(o as Workstation);
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        MCachedWorkstations = new List<Workstation>();
                        // Second source is a query, run only when the object has an ID (see ID).
                        if (this.ID >= 0)
                        {
                            #region От сервера

                            Query query = new Query(Workstation.TypeObject);
                            query.Attributes.Add(Workstation._AllAttributes);
                            // The criterion text is the column resource with the numeric ID
                            // appended; for example, ID 7 appends "7". Results are ordered by
                            // workstation name.
                            query.Criterion = Resources.COLUMN_Workstation_WorkstationGroup + ID;
                            query.OrderBy.Add(Resources.COLUMN_Workstation_Name);

                            BaseObjectList list = query.Run();

                            foreach (BaseObject o in list)
                            {
                                MCachedWorkstations.Add((Workstation)o);
                            }


                            #endregion
                        }
                    }
                }
                return MCachedWorkstations;
            }
        }

        #region
        /// <summary>
        /// Имя в AD локального объекта
        /// </summary>

        private string adname = null;
        /// <summary>
        /// ADName, ADOUName and ADDentryName are kept in plain fields, not in Fields. They are not
        /// part of the table's attributes, and setting them does not mark the object modified.
        /// </summary>
        public string ADName
        {
            get { return adname; }
            set { adname = value; }
        }
        /// <summary>
        /// Имя OU в AD флодера, если объект корневой имя домена
        /// </summary>
        private string adouname = null;
        public string ADOUName
        {
            get { return adouname; }
            set { adouname = value; }
        }
        
        /// <summary>
        /// Имя DirectoryEntry объекта
        /// </summary>
        private string adentryname = null;
        public string ADDentryName
        {
            get { return adentryname; }
            set { adentryname = value; }
        }
        #endregion
        #region Методы для дочерних объектов

        public bool Contains(string name)
        {
            // Compares case-insensitively against each workstation's ToString(). A null or empty
            // name gives false, and a call loads the workstation list if it is not cached yet.
            if (name != null && name.Length > 0)
            {
                foreach (Workstation ws in Workstations)
                {
                    if (WorkTracer.FastString.IsEqualCaseUnsensitive(ws.ToString(), name))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        public bool ContainsByDnsName(string name)
        {
            if (name != null && name.Length > 0)
            {
                // The input is lowercased and compared with == against DnsName as stored, so only
                // lowercase stored names can match. For example, "PC01" becomes "pc01" and matches
                // a workstation added through AddByDnsName("PC01").
                name = name.ToLower();
                for (int i = 0; i < Workstations.Count; i++)
                {
                    if (Workstations[i].DnsName == name)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public Workstation GetByDnsName(string dns_name)
        {
            if (dns_name != null && dns_name.Length > 0)
            {
                // Uses the same lowercase comparison as ContainsByDnsName and returns the first
                // match, or null.
                dns_name = dns_name.ToLower();
                for (int i = 0; i < Workstations.Count; i++)
                {
                    if (Workstations[i].DnsName == dns_name)
                    {
                        return Workstations[i];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="ws"></param>
        /// <returns>-1 при невозможности добавления / или если такая рабочая станция уже была добавлена</returns>
        public Int32 Add(Workstation ws)
        {
            // Return value: -1 for null. If the same instance is already in the list, its existing
            // index is returned. If a different workstation has the same ToString() ignoring case,
            // -1 is returned. Otherwise the workstation is appended and its new index is returned,
            // so with three cached entries the result is 3.
            if (ws == null)
            {
                return -1;
            }
            else
            {
                if (Workstations.Contains(ws))
                {
                    return Workstations.IndexOf(ws);
                }
                else
                {
					if (Contains(ws.ToString()))
                    {
                        return -1;
                    }
                    else
                    {
                        Workstations.Add(ws);
                        // The group is flagged as changed. The workstation itself reaches the
                        // database through AfterSave, which assigns this group's ID and saves it
                        // if it is marked modified.
                        WasModified = true;
                    }
                }
            }
            return Workstations.IndexOf(ws);
        }

        public int AddByIP(string ip)
        {
            // A null or empty IP gives -1 before any workstation is created.
            if (ip == null || ip.Length == 0)
            {
                return -1;
            }
            Workstation ws = Workstation.CreateInstance();
            ws.IP = ip;
            ws.Update();
            // DisplayName is derived from whatever DnsName is set after Update: the first letter
            // is uppercased and the rest lowercased, so "gs15" becomes "Gs15". If DnsName stays
            // empty, DisplayName is left unset.
            if (ws.DnsName != null && ws.DnsName.Length > 0)
            {
                ws.DisplayName = ws.DnsName.Substring(0, 1).ToUpper();
                if (ws.DnsName.Length > 1)
                {
                    ws.DisplayName += ws.DnsName.Substring(1).ToLower();
                }
            }
            int t = Add(ws);
            return t;
        }

        public int AddByDnsName(string workstation_name)
        {
            if (workstation_name == null || workstation_name.Length == 0)
            {
                return -1;
            }

            Workstation ws = Workstation.CreateInstance();
            // DnsName is stored lowercased to suit the lowercase comparison in ContainsByDnsName
            // and GetByDnsName, while DisplayName keeps the caller's casing. The duplicate check
            // in Add uses ToString(), not DnsName.
            ws.DnsName = workstation_name.ToLower();
            ws.DisplayName = workstation_name;
            int ind = Add(ws);
            return ind;
        }

        public void Delete(Workstation ws)
        {
            // Unlike Remove, this drops the workstation from the cache and also deletes the
            // workstation object itself.
            if (ws == null)
            {
                return;
            }
            Workstations.Remove(ws);
            ws.Delete();
        }

		public void Remove(string ws_name)
		{
			if (ws_name == null)
			{
				return;
			}

			// Only the cached list changes. Because AfterSave walks the remaining list, the
			// removed workstation is not touched by the group's next save.
			Workstation ws = GetWorkstationByName(ws_name);

			if (ws == null)
			{
				return;
			}


            Workstations.Remove(ws);
		}

        /// <summary>
        /// Поиск рабочей станции по имени типа "GS15" или полному доменному имени или "192.168.100.87".
        /// При этом под имя типа IP подразумевается, что рабочая станция была создана в ручную уже в группе (а не зашла через клиента).
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public Workstation GetWorkstationByName(string name)
		{
			// Matching uses exact, case-sensitive ToString() equality, unlike Contains. So
			// Remove("gs15") can miss a workstation named "GS15" that Contains("gs15") would
			// report.
			if (name == null)
			{
				return null;
			}

			if (name.Length == 0)
			{
				return null;
			}

            int hash = name.GetHashCode();
			for (int i = 0; i < Workstations.Count; i++)
			{
				if (Workstations[i].ToString() == name)
				{
					return Workstations[i];
				}
            }
			return null;
		}
        #endregion

        #region Методы для дочерних объектов "группы рабочих станций"

        [NonSerialized]
        private List<WorkstationGroup> MCachedWorkstationGroups;

        public List<WorkstationGroup> ChildWorkstationGroups
        {
            get
            {
                // Works like Workstations. It first takes a list held under the WorkstationGroup
                // key, then falls back to a parameterized query on Parent = ID ordered by name.
                // The result is cached as a live list.
                if (MCachedWorkstationGroups == null)
                {
                    if (this[Resources.COLUMN_WorkstationGroup_WorkstationGroup] != null)
                    {
                        #region От сервера

                        BaseObjectList list = this[Resources.COLUMN_WorkstationGroup_WorkstationGroup] as BaseObjectList;
                        RemoveField(Resources.COLUMN_WorkstationGroup_WorkstationGroup);

                        MCachedWorkstationGroups = new List<WorkstationGroup>();

                        if (list != null)
                        {
                            foreach (BaseObject o in list)
                            {
                                MCachedWorkstationGroups.Add(o as WorkstationGroup);
                            }
                        }

                        #endregion
                    }
                    else
                    {
                        MCachedWorkstationGroups = new List<WorkstationGroup>();
                        if (this.ID >= 0)
                        {
                            #region От сервера

                            Query query = new Query(TypeObject);
                            query.Attributes.Add(_AllAttributes);
                            query.Condition.Add(Criteria.Operator((Column)Resources.COLUMN_WorkstationGroup_Parent, CriterionOperator.Equal, new ParameterValue(this.ID)));
                            query.OrderBy.Add(Resources.COLUMN_WorkstationGroup_Name);

                            BaseObjectList list = query.Run();

                            foreach (BaseObject o in list)
                            {
                                MCachedWorkstationGroups.Add((WorkstationGroup)o);
                            }


                            #endregion
                        }
                    }
                }
                return MCachedWorkstationGroups;
            }
        }
        #endregion


        /// <summary>
        /// Only children already in the caches are processed; child lists that were never accessed
        /// are left untouched. For example, if this group is saved with ID 12, a new cached
        /// workstation gets WorkstationGroupID 12 and is then saved if marked modified.
        /// </summary>
        internal override void AfterSave(BaseObjectList save_list) 
        {
            if (MCachedWorkstations != null)
            {
                    foreach (Workstation ws in MCachedWorkstations)
                    {
                        // A child is re-pointed when it is new or still refers to another group.
                        // This lets moves between groups take effect when the new owner is saved.
                        if (ws.IsNew || ws.WorkstationGroupID != this.ID)
                        {
                            ws.WorkstationGroupID = this.ID;
                        }

                        if (ws.WasModified) // сохраняем только измененные объекты (рабочие станции)
                        {
                            ws.Save();
                        }

                    }
            }

            if (MCachedWorkstationGroups != null)
            {
                foreach (WorkstationGroup wgrp in MCachedWorkstationGroups)
                {
                    // Child groups follow the same rule through their Parent property.
                    if (wgrp.IsNew || wgrp.Parent != this.ID)
                    {
                        wgrp.Parent = this.ID;
                    }

                    if (wgrp.WasModified) // сохраняем только измененные объекты ("группы рабочих станций")
                    {
                        wgrp.Save();
                    }

                }
            }
        }

        protected internal override void BeforeDelete()
        {
            // An ID of zero or below means there is no stored row, so there is nothing to detach
            // or delete.
            if (ID <= 0)
            {
                return;
            }
            
            #region Действия от рабочих станций

            // Clearing the cache forces the getter to reload from a field list or the database, so
            // unsaved additions are discarded before detaching.
            MCachedWorkstations = null;

            // The getter in this condition must run before the loop, because it refills
            // MCachedWorkstations, which the loop reads directly.
            if (Workstations != null)
            {
                foreach (Workstation ws in MCachedWorkstations)
                {
                    // Workstations are detached, not deleted: each gets group ID 0 and is saved.
                    ws.WorkstationGroupID = 0;
                    ws.Save();
                }
                MCachedWorkstations.Clear();
            }

            #endregion


            #region Действия от дочерних "групп рабочих станций"

            // The child group cache is reset the same way. Child groups are deleted rather than
            // detached, and each one's own Delete handles its subtree.
            MCachedWorkstationGroups = null;

            if (ChildWorkstationGroups != null)
            {
                if (ChildWorkstationGroups.Count > 0)
                {
                    foreach (BaseObject obj in ChildWorkstationGroups)
                    {
                        obj.Delete();
                    }
                    ChildWorkstationGroups.Clear();
                }
            }
            #endregion
        }
        #endregion
    }
}
