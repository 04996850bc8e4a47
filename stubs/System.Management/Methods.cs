// STAND-IN for System.Management (WMI): the methods the program invokes, doing their work on the
// host's data in memory and answering with the uint codes that WMI gives:
//   Win32_Service, Win32_SystemDriver  StartService, StopService, PauseService, ResumeService,
//                                      InterrogateService, UserControlService (change State),
//                                      ChangeStartMode, Change (change the properties), Delete
//   Win32_Printer                      Pause, Resume, PrintTestPage, CancelAllJobs,
//                                      SetDefaultPrinter, DeletePrinterConnection (instance);
//                                      AddPrinterConnection (class)
//   Win32_OperatingSystem              Win32Shutdown: recorded in the host's log file (Host.Record)
//   StdRegProv                         EnumKey, EnumValues, Get/Set String, ExpandedString,
//                                      MultiString, DWORD, QWORD, Binary values, CreateKey,
//                                      DeleteKey, DeleteValue, on the file's registry section

namespace System.Management
{
    using System;
    using System.Collections.Generic;

    internal static class Methods
    {
        private static readonly string[] hKey = { "hDefKey", "sSubKeyName" };
        private static readonly string[] hValue = { "hDefKey", "sSubKeyName", "sValueName" };

        private static readonly Dictionary<string, string[]> parameters = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "StartService", new string[0] }, { "StopService", new string[0] }, { "PauseService", new string[0] },
            { "ResumeService", new string[0] }, { "InterrogateService", new string[0] }, { "Delete", new string[0] },
            { "UserControlService", new[] { "ControlCode" } }, { "ChangeStartMode", new[] { "StartMode" } },
            { "Change", new[] { "DisplayName", "PathName", "ServiceType", "ErrorControl", "StartMode", "DesktopInteract",
                "StartName", "StartPassword", "LoadOrderGroup", "LoadOrderGroupDependencies", "ServiceDependencies" } },
            { "Pause", new string[0] }, { "Resume", new string[0] }, { "PrintTestPage", new string[0] },
            { "CancelAllJobs", new string[0] }, { "SetDefaultPrinter", new string[0] }, { "DeletePrinterConnection", new string[0] },
            { "AddPrinterConnection", new[] { "Name" } }, { "Win32Shutdown", new[] { "Flags", "Reserved" } },
            { "EnumKey", hKey }, { "EnumValues", hKey }, { "CreateKey", hKey }, { "DeleteKey", hKey },
            { "DeleteValue", hValue }, { "GetStringValue", hValue }, { "GetExpandedStringValue", hValue },
            { "GetMultiStringValue", hValue }, { "GetDWORDValue", hValue }, { "GetQWORDValue", hValue }, { "GetBinaryValue", hValue },
            { "SetStringValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "sValue" } },
            { "SetExpandedStringValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "sValue" } },
            { "SetMultiStringValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "sValue" } },
            { "SetDWORDValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "uValue" } },
            { "SetQWORDValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "uValue" } },
            { "SetBinaryValue", new[] { "hDefKey", "sSubKeyName", "sValueName", "uValue" } },
        };

        /// <summary>
        /// The names of the method's in-parameters, in order; an unknown method throws.
        /// </summary>
        public static List<string> Parameters(string className, string method)
        {
            string[] names;
            if (method == null || !parameters.TryGetValue(method, out names))
            {
                throw new InvalidOperationException("Method not found: " + className + "." + method);
            }
            return new List<string>(names);
        }

        public static ManagementBaseObject Invoke(Host host, string ns, string className, Instance instance, string method, ManagementBaseObject inParams)
        {
            Parameters(className, method);
            Dictionary<string, object> args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyData p in inParams.Properties)
            {
                args[p.Name] = p.Value;
            }
            List<PropertyData> output = new List<PropertyData>();
            uint result;
            if (string.Equals(className, "StdRegProv", StringComparison.OrdinalIgnoreCase))
            {
                result = Registry(host, method, args, output);
            }
            else if (method.Equals("Win32Shutdown", StringComparison.OrdinalIgnoreCase))
            {
                host.Record("Win32Shutdown Flags=" + args["Flags"] + " Reserved=" + args["Reserved"]);
                result = 0;
            }
            else if (method.Equals("AddPrinterConnection", StringComparison.OrdinalIgnoreCase))
            {
                result = AddPrinterConnection(host.Instances(ns, "Win32_Printer", true), args["Name"] as string);
            }
            else if (instance == null)
            {
                throw new InvalidOperationException("Method " + method + " needs an instance of " + className);
            }
            else if (className.Equals("Win32_Printer", StringComparison.OrdinalIgnoreCase))
            {
                result = Printer(host, ns, instance, method);
            }
            else
            {
                result = Service(host.Instances(ns, className, false), instance, method, args);
            }
            output.Insert(0, new PropertyData("ReturnValue", result, "uint32"));
            return new ManagementBaseObject(output);
        }

        private static uint Service(List<Instance> all, Instance service, string method, Dictionary<string, object> args)
        {
            string state = service.Get("State") as string;
            bool running = state == "Running";
            switch (method)
            {
                case "StartService":
                    if (running || state == "Paused")
                    {
                        return 10;
                    }
                    if ((service.Get("StartMode") as string) == "Disabled")
                    {
                        return 14;
                    }
                    return SetState(service, "Running");
                case "StopService":
                    if (state == "Stopped")
                    {
                        return 5;
                    }
                    if (Equals(service.Get("AcceptStop"), false))
                    {
                        return 5;
                    }
                    return SetState(service, "Stopped");
                case "PauseService":
                    if (state == "Paused")
                    {
                        return 24;
                    }
                    if (!running)
                    {
                        return 6;
                    }
                    return Equals(service.Get("AcceptPause"), true) ? SetState(service, "Paused") : 1u;
                case "ResumeService":
                    return state == "Paused" ? SetState(service, "Running") : 6u;
                case "InterrogateService":
                case "UserControlService":
                    return running ? 0u : 6u;
                case "ChangeStartMode":
                    string mode = StartMode(args["StartMode"] as string);
                    if (mode == null)
                    {
                        return 21;
                    }
                    service.Set("StartMode", mode);
                    return 0;
                case "Change":
                    return Change(service, args);
                case "Delete":
                    all.Remove(service);
                    return 0;
            }
            throw new InvalidOperationException("Method not found: " + service.ClassName + "." + method);
        }

        private static uint SetState(Instance service, string state)
        {
            service.Set("State", state);
            service.Set("Started", state != "Stopped");
            return 0;
        }

        private static string StartMode(string mode)
        {
            foreach (string m in new[] { "Boot", "System", "Manual", "Disabled" })
            {
                if (string.Equals(mode, m, StringComparison.OrdinalIgnoreCase))
                {
                    return m;
                }
            }
            return string.Equals(mode, "Automatic", StringComparison.OrdinalIgnoreCase) || string.Equals(mode, "Auto", StringComparison.OrdinalIgnoreCase) ? "Auto" : null;
        }

        /// <summary>
        /// Win32_BaseService.Change: each argument that is given replaces its property (the
        /// password is not kept); the type and error control codes become their names.
        /// </summary>
        private static uint Change(Instance service, Dictionary<string, object> args)
        {
            if (args["StartMode"] != null && StartMode(args["StartMode"] as string) == null)
            {
                return 21;
            }
            foreach (KeyValuePair<string, object> arg in args)
            {
                if (arg.Value == null || arg.Key == "StartPassword")
                {
                    continue;
                }
                object value = arg.Value;
                if (arg.Key == "ServiceType")
                {
                    uint type = Convert.ToUInt32(value);
                    uint[] codes = { 1, 2, 4, 8, 16, 32, 256 };
                    string[] names = { "Kernel Driver", "File System Driver", "Adapter", "Recognizer Driver", "Own Process", "Share Process", "Interactive Process" };
                    int i = Array.IndexOf(codes, type & ~256u);
                    value = i < 0 ? "Unknown" : names[i];
                }
                else if (arg.Key == "ErrorControl")
                {
                    uint code = Convert.ToUInt32(value);
                    value = code < 4 ? new[] { "Ignore", "Normal", "Severe", "Critical" }[code] : "Unknown";
                }
                else if (arg.Key == "StartMode")
                {
                    value = StartMode((string)value);
                }
                service.Set(arg.Key, value);
            }
            return 0;
        }

        private static uint Printer(Host host, string ns, Instance printer, string method)
        {
            List<Instance> jobs = host.Instances(ns, "Win32_PrintJob", true);
            string name = printer.Get("Name") as string;
            switch (method)
            {
                case "Pause":
                    printer.Set("PrinterStatus", (ushort)1);
                    printer.Set("ExtendedPrinterStatus", (ushort)8);
                    printer.Set("Status", "Degraded");
                    return 0;
                case "Resume":
                    printer.Set("PrinterStatus", (ushort)3);
                    printer.Set("ExtendedPrinterStatus", (ushort)2);
                    printer.Set("Status", "OK");
                    return 0;
                case "PrintTestPage":
                    Instance job = new Instance { ClassName = "Win32_PrintJob" };
                    uint id = (uint)jobs.Count + 1;
                    job.Set("Name", name + ", " + id);
                    job.Set("JobId", id);
                    job.Set("Document", "Test Page");
                    jobs.Add(job);
                    return 0;
                case "CancelAllJobs":
                    jobs.RemoveAll(j => ((j.Get("Name") as string) ?? "").StartsWith(name + ",", StringComparison.OrdinalIgnoreCase));
                    return 0;
                case "SetDefaultPrinter":
                    foreach (Instance p in host.Instances(ns, "Win32_Printer", false))
                    {
                        p.Set("Default", p == printer);
                    }
                    return 0;
                case "DeletePrinterConnection":
                    if (!Equals(printer.Get("Network"), true))
                    {
                        return 1801;
                    }
                    host.Instances(ns, "Win32_Printer", false).Remove(printer);
                    return 0;
            }
            throw new InvalidOperationException("Method not found: Win32_Printer." + method);
        }

        /// <summary>
        /// Adds a network printer \\server\share, unless the host has it already.
        /// </summary>
        private static uint AddPrinterConnection(List<Instance> printers, string path)
        {
            string[] parts = (path ?? "").Split('\\');
            if (parts.Length != 4 || parts[0].Length != 0 || parts[1].Length != 0 || parts[2].Length == 0 || parts[3].Length == 0)
            {
                return 1801;
            }
            if (printers.Exists(p => string.Equals(p.Get("Name") as string, path, StringComparison.OrdinalIgnoreCase)))
            {
                return 0;
            }
            Instance printer = new Instance { ClassName = "Win32_Printer" };
            printer.Set("Name", path);
            printer.Set("Caption", path);
            printer.Set("DeviceID", path);
            printer.Set("ServerName", @"\\" + parts[2]);
            printer.Set("ShareName", parts[3]);
            printer.Set("Network", true);
            printer.Set("Local", false);
            printer.Set("Default", false);
            printer.Set("Attributes", 16u);
            printer.Set("PrinterStatus", (ushort)3);
            printer.Set("Status", "OK");
            printers.Add(printer);
            return 0;
        }

        /// <summary>
        /// StdRegProv: 0 done, 2 no such key or value, 1 a value of another type, 5 a key that
        /// still holds keys.
        /// </summary>
        private static uint Registry(Host host, string method, Dictionary<string, object> args, List<PropertyData> output)
        {
            if (method.StartsWith("Enum"))
            {
                output.Add(new PropertyData("sNames", null, "string[]"));
                if (method == "EnumValues")
                {
                    output.Add(new PropertyData("Types", null, "sint32[]"));
                }
            }
            else if (method.StartsWith("Get"))
            {
                bool numeric = method == "GetDWORDValue" || method == "GetQWORDValue" || method == "GetBinaryValue";
                output.Add(new PropertyData(numeric ? "uValue" : "sValue", null, "string"));
            }
            string path = Host.KeyPath(args["hDefKey"], args["sSubKeyName"]);
            if (path == null)
            {
                return 6;
            }
            if (method == "CreateKey")
            {
                host.Key(path, true);
                return 0;
            }
            List<RegValue> values = host.Key(path, false);
            if (values == null)
            {
                return 2;
            }
            switch (method)
            {
                case "EnumKey":
                    List<string> keys = host.SubKeys(path);
                    output[0].Value = keys.Count == 0 ? null : keys.ToArray();
                    return 0;
                case "EnumValues":
                    output[0].Value = values.Count == 0 ? null : values.ConvertAll(v => v.Name).ToArray();
                    output[1].Value = values.Count == 0 ? null : values.ConvertAll(v => v.Type).ToArray();
                    return 0;
                case "DeleteKey":
                    if (host.SubKeys(path).Count > 0)
                    {
                        return 5;
                    }
                    host.DeleteKey(path);
                    return 0;
            }
            string name = (args["sValueName"] as string) ?? "";
            RegValue value = values.Find(v => string.Equals(v.Name, name, StringComparison.OrdinalIgnoreCase));
            int type = Array.IndexOf(new[] { "", "String", "ExpandedString", "Binary", "DWORD", "", "", "MultiString", "", "", "", "QWORD" },
                method.Substring(3, method.Length - 8));
            if (method.StartsWith("Set"))
            {
                if (value == null)
                {
                    values.Add(value = new RegValue { Name = name });
                }
                value.Type = type;
                value.Data = type == Host.REG_DWORD ? Convert.ToUInt32(args["uValue"]) : type == Host.REG_QWORD ? Convert.ToUInt64(args["uValue"])
                    : type == Host.REG_BINARY ? args["uValue"] : args["sValue"];
                return 0;
            }
            if (value == null)
            {
                return 2;
            }
            if (method == "DeleteValue")
            {
                values.Remove(value);
                return 0;
            }
            if (value.Type != type)
            {
                return 1;
            }
            output[0].Value = value.Data;
            return 0;
        }
    }
}
