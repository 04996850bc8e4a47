/*
 * Maps one employee-group record onto the shared BaseObject persistence layer and holds its two
 * child collections: the employees in the group and the groups nested under it. Scalar values live
 * in the base Fields dictionary under the a-prefixed keys, and each setter flags its key as
 * modified. Both child lists load lazily on first access, either from a list preloaded into a
 * field or from a query keyed on this group's ID. After the group is saved, AfterSave stamps the
 * group's ID onto new or moved children and saves the changed ones. Before a delete, BeforeDelete
 * detaches employees and deletes child groups.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace CyraTia.DataBase
{
    /// <summary>
    /// A group record whose columns are listed in _AllAttributes and whose child lists are kept in
    /// non-serialized fields, so a deserialized copy reloads them on first access.
    /// </summary>
    [Serializable()]
    public class EmployeeGroup : CyraTia.DataBase.BaseObject
    {
        public EmployeeGroup()
            : base()
        {
        }

        /// <summary>
        /// Deserialization constructor; all field state is restored by the base class.
        /// </summary>
        public EmployeeGroup(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Class Property Declarations

        public override string ObjectType
        {
            get
            {
                return "EmployeeGroup";
            }
        }

        /// <summary>
        /// Yields "EmployeeGroups", the ObjectType with an "s" appended.
        /// </summary>
        public override string TableName
        {
            get
            {
                return this.ObjectType + "s";
            }
        }

        /// <summary>
        /// Column SQL types for query parameters: ID and Parent are Int, the three text columns are
        /// NVarChar, and any other name also falls back to NVarChar.
        /// </summary>
        public override System.Data.SqlDbType GetFiledType(string name)
        {
            if (name == EmployeeGroup.aID)
                return System.Data.SqlDbType.Int;
            else if (name == EmployeeGroup.aParent)
                return System.Data.SqlDbType.Int;
            else if (name == EmployeeGroup.aName)
                return System.Data.SqlDbType.NVarChar;
            else if (name == EmployeeGroup.aDescription)
                return System.Data.SqlDbType.NVarChar;
            else if (name == EmployeeGroup.aGroupType)
                return System.Data.SqlDbType.NVarChar;
            else return System.Data.SqlDbType.NVarChar;
        }

        public override string PrimaryKeyName
        {
            get
            {
                return EmployeeGroup.aID;
            }
        }

        public override string ParentKeyName
        {
            get
            {
                return EmployeeGroup.aParent;
            }
        }

        public override AttributesCollection AllAttributes
        {
            get
            {
                return _AllAttributes;
            }
        }

        /// <summary>
        /// Field keys; the first five are stored columns, while aEmployee and aEmployeeGroup name
        /// fields that may hold preloaded child lists.
        /// </summary>
        public const string aID = "ID";
        public const string aParent = "Parent";
        public const string aName = "Name";
        public const string aDescription = "Description";
        public const string aGroupType = "GroupType";
        public const string aEmployee = "Employee";
        public const string aEmployeeGroup = "EmployeeGroup";

        /// <summary>
        /// Type handle passed to BaseObject.Fetch and Query so they build EmployeeGroup objects.
        /// </summary>
        public static System.Type TypeObject
        {
            get
            {
                return typeof(EmployeeGroup);
            }
        }

        #endregion Class Property Declarations

        #region Public Methods

        public static EmployeeGroup CreateInstance()
        {
            EmployeeGroup retVal = new EmployeeGroup();

            return retVal;
        }

        /// <summary>
        /// Builds a stub for an existing row: only the key is set, and the object is flagged as not
        /// new and unmodified, so no other fields are loaded.
        /// </summary>
        public static EmployeeGroup CreateInstance(object primary_key)
        {

            EmployeeGroup retVal = new EmployeeGroup();
            retVal.PrimaryKey = primary_key;
            retVal.IsNew = false;
            retVal.WasModified = false;
            return retVal;
        }

        public static EmployeeGroup Fetch(object primaryKey)
        {
            return (EmployeeGroup)BaseObject.Fetch(TypeObject, primaryKey);
        }

        public static EmployeeGroup Fetch(object primaryKey,
            AttributesCollection returnAttributes)
        {
            return (EmployeeGroup)BaseObject.Fetch(TypeObject, primaryKey, returnAttributes);
        }
        /// <summary>
        /// Null or empty names return null without querying.
        /// </summary>
        public static EmployeeGroup FetchByName(string name, int parent_id)
        {
            if (name == null || name.Length == 0)
                return null;

            Query q = new Query(TypeObject);

            q.Attributes.Add(_AllAttributes);

            // Both conditions must hold, so a name is looked up only among siblings under
            // parent_id; for example, parent 3 and "Sales" matches only a "Sales" group whose
            // Parent is 3.
            q.Condition.Add(
                Criteria.Operator((Column)EmployeeGroup.aParent, CriterionOperator.Equal,
                    new ParameterValue(parent_id))

                & Criteria.Operator((Column)EmployeeGroup.aName, CriterionOperator.Equal,
                    new ParameterValue(name))
                );

            q.Top = 1;

            BaseObjectList lst = q.Run();
            // The result is returned only when exactly one row comes back; a null list or no row
            // gives null.
            if (lst != null)
                if (lst.Count == 1)
                    return (EmployeeGroup)lst[0];

            return null;
        }


        #endregion Public Methods

        /// <summary>
        /// Read-only here, and -1 while the ID field is absent, as on an unsaved object; the child
        /// loaders and BeforeDelete test this value before querying.
        /// </summary>
        public int ID
        {
            get
            {
                if (!this.Fields.ContainsKey(aID))
                    return -1;
                return (int)this.Fields[aID];
            }
        }
        /// <summary>
        /// Returns 0 when no Parent field is set, so a group with no parent reads as parent 0.
        /// </summary>
        public int Parent
        {
            get
            {
                if (!this.Fields.ContainsKey(aParent))
                    return 0;
                return (int)this.Fields[aParent];
            }
            set
            {
                this.SetField(aParent, value);
                this.SetFieldModif(aParent, true);
            }
        }
        public string Name
        {
            get
            {
                if (!this.Fields.ContainsKey(aName))
                    return null;
                return (string)this.Fields[aName];
            }
            set
            {
                this.SetField(aName, value);
                this.SetFieldModif(aName, true);
            }
        }
        public string Description
        {
            get
            {
                if (!this.Fields.ContainsKey(aDescription))
                    return null;
                return (string)this.Fields[aDescription];
            }
            set
            {
                this.SetField(aDescription, value);
                this.SetFieldModif(aDescription, true);
            }
        }
        public string GroupType
        {
            get
            {
                if (!this.Fields.ContainsKey(aGroupType))
                    return null;
                return (string)this.Fields[aGroupType];
            }
            set
            {
                this.SetField(aGroupType, value);
                this.SetFieldModif(aGroupType, true);
            }
        }


        #region Childs


        /// <summary>
        /// Cache for Employees; null means not yet loaded.
        /// </summary>
        [NonSerialized]
        System.Collections.Generic.List<Employee> _Emp = null;
        public System.Collections.Generic.List<Employee> Employees
        {
            get
            {
                if (_Emp == null)
                {
                    // A list preloaded into the aEmployee field is used first, and the field is
                    // removed so the list is consumed only once and afterwards lives only in _Emp.
                    if (this[EmployeeGroup.aEmployee] != null)
                    {
                        var lst = this[EmployeeGroup.aEmployee] as BaseObjectList;
                        this.RemoveField(EmployeeGroup.aEmployee);
                        _Emp = new System.Collections.Generic.List<Employee>();
                        if (lst != null)
                        {
                            foreach (BaseObject obj in lst)
                                _Emp.Add(obj as Employee);
                        }
                    }
                    else
                    {
                        _Emp = new System.Collections.Generic.List<Employee>();

                        // Unsaved groups (ID -1) get an empty list and no query.
                        if (this.ID >= 0)
                        {
                            var q = new Query(Employee.TypeObject);

                            q.Attributes.Add(Employee._AllAttributes);

                            // The criterion text is Employee.aParentID with the numeric ID
                            // appended; for ID 7 that is aParentID followed by "7".
                            q.Criterion = Employee.aParentID + this.ID;

                            q.OrderBy.Add(Employee.aLastName);

                            BaseObjectList list = q.Run();

                            foreach (BaseObject obj in list)
                                _Emp.Add((Employee)obj);
                        }
                    }
                }
                return _Emp;
            }
        }

        /// <summary>
        /// Empty accounts are ignored. The account is lowercased into both DisplayName and
        /// AccountsStr, and the employee is only added to the in-memory list; AfterSave links and
        /// saves it later.
        /// </summary>
        public void AddByAccount(string account)
        {
            if (account == null || account.Length == 0)
                return;

            Employee emp = Employee.CreateInstance();
            emp.DisplayName = account.ToLower();
            emp.AccountsStr = account.ToLower();

            this.Employees.Add(emp);

            this.WasModified = true;
        }

        /// <summary>
        /// FirstName is required. DisplayName is "First Last" with no middle name; for example,
        /// "Ann", "Lee" and "M" give "Ann Lee".
        /// </summary>
        public void AddByFullName(string FirstName, string LastName, string MiddleName)
        {
            if (FirstName == null || FirstName.Length == 0)
                return;

            Employee emp = Employee.CreateInstance();
            emp.DisplayName = FirstName + " " + LastName;
            emp.FirstName = FirstName;
            emp.LastName = LastName;
            emp.MiddleName = MiddleName;

            this.Employees.Add(emp);

            this.WasModified = true;
        }

        /// <summary>
        /// Takes the first employee whose ToString equals emp_name. A stored employee is detached
        /// at once by setting its group to 0 and saving it, and it is not deleted. A new employee
        /// is simply dropped from the list.
        /// </summary>
        public void Remove(string emp_name)
        {
            if (emp_name == null || emp_name.Length == 0)
                return;

            Employee emp = this.GetEmployeeByName(emp_name);

            if (emp == null)
                return;

            this.Employees.Remove(emp);
            if (!emp.IsNew)
            {
                emp.EmployeeGroupID = 0;
                emp.Save();
            }
        }

        /// <summary>
        /// Reading Employees here can trigger the lazy load, and the comparison uses each
        /// employee's ToString rather than a field.
        /// </summary>
        public Employee GetEmployeeByName(string name)
        {
            if (name == null || name.Length == 0)
                return null;

            for (int i = 0; i < Employees.Count; ++i)
                if (Employees[i].ToString() == name)
                    return Employees[i];

            return null;

        }

        /// <summary>
        /// Cache for ChildEmployeeGroups; null means not yet loaded.
        /// </summary>
        [NonSerialized]
        System.Collections.Generic.List<EmployeeGroup> _Group = null;
        public System.Collections.Generic.List<EmployeeGroup> ChildEmployeeGroups
        {
            get
            {
                if (_Group == null)
                {
                    // Same preload-then-query pattern as Employees, using the aEmployeeGroup
                    // field.
                    if (this[EmployeeGroup.aEmployeeGroup] != null)
                    {
                        var lst = this[EmployeeGroup.aEmployeeGroup] as BaseObjectList;
                        this.RemoveField(EmployeeGroup.aEmployeeGroup);
                        _Group = new System.Collections.Generic.List<EmployeeGroup>();
                        if (lst != null)
                        {
                            foreach (BaseObject obj in lst)
                                _Group.Add(obj as EmployeeGroup);
                        }
                    }
                    else
                    {
                        _Group = new System.Collections.Generic.List<EmployeeGroup>();

                        if (this.ID >= 0)
                        {
                            var q = new Query(TypeObject);

                            q.Attributes.Add(_AllAttributes);

                            // Children are the groups whose Parent equals this ID, passed as a
                            // parameter and sorted by Name.
                            q.Condition.Add(
                                Criteria.Operator((Column)EmployeeGroup.aParent, CriterionOperator.Equal,
                                    new ParameterValue(this.ID))
                                );

                            q.OrderBy.Add(EmployeeGroup.aName);

                            BaseObjectList list = q.Run();

                            foreach (BaseObject obj in list)
                                _Group.Add((EmployeeGroup)obj);
                        }
                    }
                }
                return _Group;
            }
        }

        /// <summary>
        /// The three AD values are kept in plain fields rather than in Fields and are absent from
        /// _AllAttributes, so they are not among the columns the shared queries select.
        /// </summary>
        private string _ADName;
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


        private string _ADOUName;
        public string ADOUName
        {
            get
            {
                return _ADOUName;
            }
            set
            {
                _ADOUName = value;
            }
        }


        private string _ADDentryName;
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
        /// Only child lists that have been loaded (non-null) are processed, so unloaded children
        /// are never touched.
        /// </summary>
        internal override void AfterSave(BaseObjectList save_list)
        {


            if (this._Emp != null)
            {
                foreach (Employee ge in this._Emp)
                {
                    // The group ID is assigned before the save check, so a new or reparented child
                    // is saved with the link to this group.
                    if (ge.IsNew || ge.EmployeeGroupID != this.ID)
                        ge.EmployeeGroupID = this.ID;
                    if (ge.WasModified)
                        ge.Save();
                }
            }

            if (this._Group != null)
            {
                foreach (EmployeeGroup g in this._Group)
                {
                    if (g.IsNew || g.Parent != this.ID)
                        g.Parent = this.ID;
                    if (g.WasModified)
                        g.Save();
                }
            }
        }

        /// <summary>
        /// Groups with ID 0 or -1 skip all child handling.
        /// </summary>
        protected internal override void BeforeDelete()
        {
            if (this.ID <= 0)
                return;

            // Clearing the cache forces Employees to reload, from a preloaded field or from the
            // database, so any unsaved in-memory additions are discarded rather than saved.
            _Emp = null;

            if (Employees != null)
            {
                // Employees are detached (group 0) and saved, not deleted.
                foreach (Employee g in Employees)
                {
                    g.EmployeeGroupID = 0;
                    g.Save();
                }
                this.Employees.Clear();
            }

            // Child groups, by contrast, are reloaded and each is deleted through Delete.
            _Group = null;

            if (ChildEmployeeGroups != null && ChildEmployeeGroups.Count > 0)
            {
                foreach (EmployeeGroup g in ChildEmployeeGroups)
                {
                    g.Delete();
                }
                this.ChildEmployeeGroups.Clear();
            }
        }
        #endregion Childs

        /// <summary>
        /// Columns selected by FetchByName and the ChildEmployeeGroups query; they match the first
        /// five key constants.
        /// </summary>
        public static AttributesCollection _AllAttributes = AttributesCollection.Create(new String[] 
            {"ID", "Parent", "Name", "Description", "GroupType"});
    }
}
