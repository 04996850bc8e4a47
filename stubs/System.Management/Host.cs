// STAND-IN for System.Management (WMI): the hosts it serves. Each host is one XML file, named after
// the host as the scope's path gives it (e.g. 127.0.0.2.xml; "." is localhost.xml), in the folder
// that the environment variable WORKTRACER_WMI names (default: the console's data folder,
// LocalApplicationData/WorkTracer/WMI). The file holds namespaces, classes, instances and typed
// properties, the user and password the host accepts, and the registry that StdRegProv serves:
//
//   <host user="admin" password="secret">
//     <namespace name="root\cimv2">
//       <class name="Win32_Service">
//         <instance>
//           <p name="Name">Spooler</p>                         (type: string, the default)
//           <p name="AcceptPause" type="boolean">true</p>      (uint8/16/32/64, sint8/16/32/64,
//           <p name="InstallDate" type="datetime">20240102030405.000000+000</p>   real32/64, datetime)
//           <p name="Capabilities" type="uint16[]"><v>4</v><v>7</v></p>           (arrays: type[])
//         </instance>
//       </class>
//     </namespace>
//     <registry>
//       <key path="HKEY_LOCAL_MACHINE\SOFTWARE\Vendor">
//         <value name="Version" type="REG_SZ">1.0</value>   (REG_EXPAND_SZ, REG_DWORD, REG_QWORD,
//         <value name="Paths" type="REG_MULTI_SZ"><v>a</v><v>b</v></value>   REG_BINARY: "0a ff")
//       </key>
//     </registry>
//   </host>
//
// A file is read once and kept in memory, where the methods change it; it is read again when it
// changes on disk.

namespace System.Management
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Xml;

    internal class Instance
    {
        public string ClassName;
        public List<PropertyData> Properties = new List<PropertyData>();

        public PropertyData Find(string name)
        {
            return Properties.Find(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        public object Get(string name)
        {
            PropertyData p = Find(name);
            return p == null ? null : p.Value;
        }

        public void Set(string name, object value)
        {
            PropertyData p = Find(name);
            if (p == null)
            {
                Properties.Add(new PropertyData(name, value, Host.CimTypeOf(value)));
            }
            else
            {
                p.Value = value;
            }
        }

        public List<PropertyData> Copy()
        {
            return Properties.ConvertAll(p => new PropertyData(p.Name, p.Value is Array ? ((Array)p.Value).Clone() : p.Value, p.CimType));
        }
    }

    internal class RegValue
    {
        public string Name;
        public int Type;
        public object Data;
    }

    internal class Host
    {
        public const int REG_SZ = 1, REG_EXPAND_SZ = 2, REG_BINARY = 3, REG_DWORD = 4, REG_MULTI_SZ = 7, REG_QWORD = 11;

        private static readonly Dictionary<string, Host> hosts = new Dictionary<string, Host>(StringComparer.OrdinalIgnoreCase);
        private static readonly string[] hives = { "HKEY_CLASSES_ROOT", "HKEY_CURRENT_USER", "HKEY_LOCAL_MACHINE", "HKEY_USERS", null, "HKEY_CURRENT_CONFIG" };

        public readonly string Name;
        public readonly string FilePath;
        private DateTime stamp;
        private string user;
        private string password;
        private readonly Dictionary<string, Dictionary<string, List<Instance>>> namespaces = new Dictionary<string, Dictionary<string, List<Instance>>>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, List<RegValue>> keys = new Dictionary<string, List<RegValue>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<string> keyNames = new List<string>();

        public static string DataFolder
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("WORKTRACER_WMI");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorkTracer"), "WMI");
                }
                return folder;
            }
        }

        /// <summary>
        /// The host's data, read from its file where it is new or has changed; a host without a file
        /// is not reachable.
        /// </summary>
        public static Host Open(string server)
        {
            string name = (server == null || server == "." || server.Length == 0) ? "localhost" : server;
            string file = Path.Combine(DataFolder, name + ".xml");
            lock (hosts)
            {
                Host host;
                if (!File.Exists(file))
                {
                    hosts.Remove(file);
                    throw new COMException("The RPC server is unavailable. (Exception from HRESULT: 0x800706BA)", unchecked((int)0x800706BA));
                }
                if (!hosts.TryGetValue(file, out host) || host.stamp != File.GetLastWriteTimeUtc(file))
                {
                    host = new Host(name, file);
                    hosts[file] = host;
                }
                return host;
            }
        }

        private Host(string name, string file)
        {
            Name = name;
            FilePath = file;
            stamp = File.GetLastWriteTimeUtc(file);
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            user = root.HasAttribute("user") ? root.GetAttribute("user") : null;
            password = root.GetAttribute("password");
            foreach (XmlElement ns in root.SelectNodes("namespace"))
            {
                foreach (XmlElement cls in ns.SelectNodes("class"))
                {
                    List<Instance> list = Instances(ns.GetAttribute("name"), cls.GetAttribute("name"), true);
                    foreach (XmlElement node in cls.SelectNodes("instance"))
                    {
                        Instance instance = new Instance { ClassName = cls.GetAttribute("name") };
                        foreach (XmlElement p in node.SelectNodes("p"))
                        {
                            string type = p.HasAttribute("type") ? p.GetAttribute("type") : "string";
                            instance.Properties.Add(new PropertyData(p.GetAttribute("name"), ParseProperty(p, type), type));
                        }
                        list.Add(instance);
                    }
                }
            }
            foreach (XmlElement key in root.SelectNodes("registry/key"))
            {
                List<RegValue> values = Key(key.GetAttribute("path").Trim('\\'), true);
                foreach (XmlElement v in key.SelectNodes("value"))
                {
                    RegValue value = new RegValue { Name = v.GetAttribute("name") };
                    value.Type = Array.IndexOf(new[] { "", "REG_SZ", "REG_EXPAND_SZ", "REG_BINARY", "REG_DWORD", "", "", "REG_MULTI_SZ", "", "", "", "REG_QWORD" }, v.GetAttribute("type"));
                    value.Data = ParseRegValue(v, value.Type);
                    values.Add(value);
                }
            }
        }

        /// <summary>
        /// Refuses a login that the file does not name; a file without a user takes any login.
        /// </summary>
        public void Login(string userName, string pass)
        {
            if (user == null)
            {
                return;
            }
            if (userName == null || !string.Equals(ShortUser(userName), ShortUser(user), StringComparison.OrdinalIgnoreCase) || pass != password)
            {
                throw new UnauthorizedAccessException("Access is denied. (Exception from HRESULT: 0x80070005 (E_ACCESSDENIED))");
            }
        }

        private static string ShortUser(string name)
        {
            return name.Substring(name.LastIndexOf('\\') + 1);
        }

        public List<Instance> Instances(string ns, string cls, bool create)
        {
            Dictionary<string, List<Instance>> classes;
            if (!namespaces.TryGetValue(ns ?? "", out classes))
            {
                if (!create)
                {
                    return new List<Instance>();
                }
                namespaces[ns] = classes = new Dictionary<string, List<Instance>>(StringComparer.OrdinalIgnoreCase);
            }
            List<Instance> list;
            if (!classes.TryGetValue(cls, out list))
            {
                list = new List<Instance>();
                if (create)
                {
                    classes[cls] = list;
                }
            }
            return list;
        }

        /// <summary>
        /// Appends a line to the host's log file (HOST.log beside its data file).
        /// </summary>
        public void Record(string line)
        {
            File.AppendAllText(Path.ChangeExtension(FilePath, ".log"), DateTime.Now.ToString("s") + " " + line + Environment.NewLine);
        }

        private static object ParseProperty(XmlElement p, string type)
        {
            if (type.EndsWith("[]"))
            {
                string itemType = type.Substring(0, type.Length - 2);
                XmlNodeList items = p.SelectNodes("v");
                Array array = Array.CreateInstance(ClrType(itemType), items.Count);
                for (int i = 0; i < items.Count; i++)
                {
                    array.SetValue(Parse(items[i].InnerText, itemType), i);
                }
                return array;
            }
            return Parse(p.InnerText, type);
        }

        private static Type ClrType(string type)
        {
            return Parse(type == "string" || type == "datetime" ? "" : "0", type).GetType();
        }

        private static object Parse(string text, string type)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            switch (type)
            {
                case "boolean": return text == "0" ? false : text == "1" ? true : bool.Parse(text);
                case "uint8": return byte.Parse(text, c);
                case "sint8": return sbyte.Parse(text, c);
                case "uint16": return ushort.Parse(text, c);
                case "sint16": return short.Parse(text, c);
                case "uint32": return uint.Parse(text, c);
                case "sint32": return int.Parse(text, c);
                case "uint64": return ulong.Parse(text, c);
                case "sint64": return long.Parse(text, c);
                case "real32": return float.Parse(text, c);
                case "real64": return double.Parse(text, c);
                case "string":
                case "datetime": return text;
            }
            throw new FormatException("Unknown type " + type);
        }

        public static string CimTypeOf(object value)
        {
            Type t = value == null ? typeof(string) : value.GetType();
            string suffix = "";
            if (t.IsArray)
            {
                t = t.GetElementType();
                suffix = "[]";
            }
            string[] names = { "boolean", "uint8", "sint8", "uint16", "sint16", "uint32", "sint32", "uint64", "sint64", "real32", "real64" };
            Type[] types = { typeof(bool), typeof(byte), typeof(sbyte), typeof(ushort), typeof(short), typeof(uint), typeof(int), typeof(ulong), typeof(long), typeof(float), typeof(double) };
            int i = Array.IndexOf(types, t);
            return (i < 0 ? "string" : names[i]) + suffix;
        }

        private static object ParseRegValue(XmlElement v, int type)
        {
            string text = v.InnerText.Trim();
            switch (type)
            {
                case REG_SZ:
                case REG_EXPAND_SZ:
                    return v.InnerText;
                case REG_DWORD:
                    return text.StartsWith("0x") ? uint.Parse(text.Substring(2), NumberStyles.HexNumber) : uint.Parse(text);
                case REG_QWORD:
                    return text.StartsWith("0x") ? ulong.Parse(text.Substring(2), NumberStyles.HexNumber) : ulong.Parse(text);
                case REG_MULTI_SZ:
                    List<string> list = new List<string>();
                    foreach (XmlElement item in v.SelectNodes("v"))
                    {
                        list.Add(item.InnerText);
                    }
                    return list.ToArray();
                case REG_BINARY:
                    string[] parts = text.Split(new[] { ' ', ',', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    return Array.ConvertAll(parts, b => byte.Parse(b, NumberStyles.HexNumber));
            }
            throw new FormatException("Unknown registry type " + v.GetAttribute("type"));
        }

        // ---- registry (StdRegProv) ----

        /// <summary>
        /// The full path of a key: the hive's name, then the subkey; null for an unknown hive.
        /// </summary>
        public static string KeyPath(object hDefKey, object subKey)
        {
            uint hive = hDefKey == null ? 0x80000002 : Convert.ToUInt32(hDefKey);
            if (hive < 0x80000000 || hive - 0x80000000 >= hives.Length || hives[hive - 0x80000000] == null)
            {
                return null;
            }
            string sub = ((string)subKey ?? "").Trim('\\');
            return sub.Length == 0 ? hives[hive - 0x80000000] : hives[hive - 0x80000000] + "\\" + sub;
        }

        /// <summary>
        /// The values of a key; the key and its parents are made where create is set, otherwise a
        /// missing key gives null. A hive, or a key that only holds other keys, has no values.
        /// </summary>
        public List<RegValue> Key(string path, bool create)
        {
            List<RegValue> values;
            if (keys.TryGetValue(path, out values))
            {
                return values;
            }
            if (create)
            {
                keys[path] = values = new List<RegValue>();
                keyNames.Add(path);
                return values;
            }
            if (path.IndexOf('\\') < 0 || SubKeys(path).Count > 0)
            {
                return new List<RegValue>();
            }
            return null;
        }

        /// <summary>
        /// The names of the keys right under a key, in name order.
        /// </summary>
        public List<string> SubKeys(string path)
        {
            List<string> names = new List<string>();
            string prefix = path + "\\";
            foreach (string key in keyNames)
            {
                if (key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                {
                    string rest = key.Substring(prefix.Length);
                    int end = rest.IndexOf('\\');
                    string name = end < 0 ? rest : rest.Substring(0, end);
                    if (name.Length > 0 && !names.Exists(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)))
                    {
                        names.Add(name);
                    }
                }
            }
            names.Sort(StringComparer.OrdinalIgnoreCase);
            return names;
        }

        public void DeleteKey(string path)
        {
            keys.Remove(path);
            keyNames.RemoveAll(k => string.Equals(k, path, StringComparison.OrdinalIgnoreCase));
            string parent = path.Substring(0, Math.Max(path.LastIndexOf('\\'), 0));
            if (parent.IndexOf('\\') > 0 && Key(parent, false) == null)
            {
                Key(parent, true);
            }
        }
    }
}
