// STAND-IN for System.Management (WMI): the objects a query hands out, their properties, the
// searcher, and the class and instance methods (see Methods.cs for what each method does). An
// object from a query is a copy of the instance's properties as they were; its methods act on the
// host's instance itself. Only the members the program calls; constructors never throw.

namespace System.Management
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    public class PropertyData
    {
        internal readonly string CimType;

        internal PropertyData(string name, object value, string cimType)
        {
            Name = name;
            Value = value;
            CimType = cimType;
        }

        public string Name { get; private set; }

        public object Value { get; set; }
    }

    public class PropertyDataCollection : ICollection
    {
        internal readonly List<PropertyData> list;

        internal PropertyDataCollection(List<PropertyData> list)
        {
            this.list = list;
        }

        public int Count
        {
            get { return list.Count; }
        }

        public PropertyData this[string name]
        {
            get
            {
                PropertyData p = list.Find(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
                if (p == null)
                {
                    throw new ArgumentException("Not found: " + name);
                }
                return p;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return list.GetEnumerator();
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)list).CopyTo(array, index);
        }
    }

    public class ManagementBaseObject : IDisposable
    {
        internal readonly PropertyDataCollection properties;

        internal ManagementBaseObject(List<PropertyData> properties)
        {
            this.properties = new PropertyDataCollection(properties);
        }

        public PropertyDataCollection Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// A property's value; a property that the data file gives to no instance of the class reads as null.
        /// </summary>
        public object this[string name]
        {
            get
            {
                PropertyData p = properties.list.Find(d => string.Equals(d.Name, name, StringComparison.OrdinalIgnoreCase));
                return p == null ? null : p.Value;
            }
            set { properties[name].Value = value; }
        }

        public void SetPropertyValue(string name, object value)
        {
            properties[name].Value = value;
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal readonly Instance instance;
        internal string className;

        internal ManagementObject(ManagementScope scope, string className, Instance instance)
            : base(instance == null ? new List<PropertyData>() : instance.Copy())
        {
            Scope = scope;
            this.className = className;
            this.instance = instance;
        }

        public ManagementScope Scope { get; set; }

        /// <summary>
        /// The method's in-parameters, to be set and handed to InvokeMethod.
        /// </summary>
        public ManagementBaseObject GetMethodParameters(string methodName)
        {
            return new ManagementBaseObject(Methods.Parameters(className, methodName).ConvertAll(n => new PropertyData(n, null, "string")));
        }

        /// <summary>
        /// Runs the method with its arguments in order; out-parameters are written back into args.
        /// Gives the method's return value.
        /// </summary>
        public object InvokeMethod(string methodName, object[] args)
        {
            List<string> names = Methods.Parameters(className, methodName);
            ManagementBaseObject inParams = GetMethodParameters(methodName);
            for (int i = 0; args != null && i < args.Length && i < names.Count; i++)
            {
                inParams[names[i]] = args[i];
            }
            ManagementBaseObject outParams = InvokeMethod(methodName, inParams, null);
            for (int i = 0; args != null && i < args.Length && i < names.Count; i++)
            {
                PropertyData p = outParams.properties.list.Find(d => d.Name == names[i]);
                if (p != null)
                {
                    args[i] = p.Value;
                }
            }
            return outParams["ReturnValue"];
        }

        public ManagementBaseObject InvokeMethod(string methodName, ManagementBaseObject inParameters, InvokeMethodOptions options)
        {
            ManagementScope scope = Scope ?? new ManagementScope();
            Host host = scope.Connected();
            lock (host)
            {
                return Methods.Invoke(host, scope.Namespace, className, instance, methodName, inParameters ?? GetMethodParameters(methodName));
            }
        }
    }

    public class ManagementClass : ManagementObject
    {
        public ManagementClass() : this(null, null, null)
        {
        }

        public ManagementClass(ManagementPath path) : this(null, path, null)
        {
        }

        public ManagementClass(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
            : base(scope ?? new ManagementScope(), path == null ? "" : path.ClassName, null)
        {
        }
    }

    public class ManagementObjectCollection : ICollection, IDisposable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)objects).CopyTo(array, index);
        }

        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ManagementScope scope;
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ManagementScope scope, ObjectQuery query)
        {
            this.scope = scope ?? new ManagementScope();
            this.query = query;
        }

        /// <summary>
        /// Connects where needed and gives the instances that the query selects, with the selected
        /// properties (all for *). The class has the properties of all its instances; those an
        /// instance lacks are null.
        /// </summary>
        public ManagementObjectCollection Get()
        {
            Wql wql = new Wql(query == null ? null : query.QueryString);
            Host host = scope.Connected();
            List<ManagementObject> found = new List<ManagementObject>();
            lock (host)
            {
                List<Instance> instances = host.Instances(scope.Namespace, wql.ClassName, false);
                List<PropertyData> schema = new List<PropertyData>();
                foreach (Instance instance in instances)
                {
                    schema.AddRange(instance.Properties.FindAll(p => !schema.Exists(d => string.Equals(d.Name, p.Name, StringComparison.OrdinalIgnoreCase))));
                }
                foreach (Instance instance in instances)
                {
                    if (wql.Matches(instance))
                    {
                        ManagementObject mo = new ManagementObject(scope, instance.ClassName, instance);
                        foreach (PropertyData p in schema.FindAll(d => instance.Find(d.Name) == null))
                        {
                            mo.properties.list.Add(new PropertyData(p.Name, null, p.CimType));
                        }
                        if (wql.Names != null)
                        {
                            mo.properties.list.RemoveAll(p => !wql.Names.Exists(n => string.Equals(n, p.Name, StringComparison.OrdinalIgnoreCase)));
                        }
                        found.Add(mo);
                    }
                }
            }
            return new ManagementObjectCollection(found);
        }

        public void Dispose()
        {
        }
    }
}
