/*
 * Reads and controls Windows kernel drivers through WMI: it fetches one driver's properties as
 * text, invokes a control method on a driver, or changes its start mode. The per-driver methods
 * each build a WQL select on Win32_SystemDriver by Name, escaping the name first, and run it
 * through a ManagementObjectSearcher on the given ManagementScopeEx. They act only on the first
 * object returned and dispose the searcher in a finally block. Each reports through a bool plus an
 * out string, which holds either the text for a nonzero WMI return code or the message of a caught
 * exception. Listing all drivers and merging driver lists are passed on to WMICommon.
 */
namespace WorkTracer.Windows.WMI
{
    using System;
    using System.ComponentModel;
    using System.Management;
    using System.Threading;
    /// <summary>
    /// Has no fields and every member is static, so calls share no state and need no set order;
    /// each call only needs a non-null scope.
    /// </summary>
    public class WMIDriver
    {
        /// <summary>
        /// Turns a StartMode into the text given to the WMI ChangeStartMode call in
        /// SetDriverStartMode. Automatic maps to "Auto", not to its member name. Any value outside
        /// the five named members, such as (StartMode)7, falls through the switch and returns null.
        /// </summary>
        internal static string getStartModeString(StartMode o)
        {
            switch (o)
            {
                case StartMode.Boot:
                    return "Boot";

                case StartMode.System:
                    return "System";

                case StartMode.Automatic:
                    return "Auto";

                case StartMode.Manual:
                    return "Manual";

                case StartMode.Disabled:
                    return "Disabled";
            }
            return null;
        }

        /// <summary>
        /// Gives the WMI method name that the enum overload of CommandToDriver invokes. Each
        /// returned string equals the member's own name, so the enum's numeric values play no part
        /// in which method is called. A value outside the ten named members returns null.
        /// </summary>
        internal static string getStringOfCommand(ServiceCommands o)
        {
            switch (o)
            {
                case ServiceCommands.StartService:
                    return "StartService";

                case ServiceCommands.StopService:
                    return "StopService";

                case ServiceCommands.PauseService:
                    return "PauseService";

                case ServiceCommands.ResumeService:
                    return "ResumeService";

                case ServiceCommands.InterrogateService:
                    return "InterrogateService";

                case ServiceCommands.UserControlService:
                    return "UserControlService";

                case ServiceCommands.Create:
                    return "Create";

                case ServiceCommands.Change:
                    return "Change";

                case ServiceCommands.ChangeStartMode:
                    return "ChangeStartMode";

                case ServiceCommands.Delete:
                    return "Delete";
            }
            return null;
        }

        /// <summary>
        /// Makes a driver name fit inside the single-quoted WQL literal built by the query methods.
        /// Backslashes are doubled before quotes are prefixed with a backslash. The order matters:
        /// escaping quotes first would let the second pass double the backslash just added, giving
        /// \\' and closing the literal early. Example: O'Brien\x becomes O\'Brien\\x. Null input
        /// returns null.
        /// </summary>
        private static string escapeWqlString(string s)
        {
            if (s == null)
            {
                return null;
            }
            return s.Replace("\\", "\\\\").Replace("'", "\\'");
        }

        /// <summary>
        /// Looks up one driver by name and returns its scalar properties as Name=Value lines in
        /// propStr. It returns true when a matching driver with at least one property was found,
        /// even if every property was filtered out, in which case propStr is empty. It returns
        /// false when context is null, when nothing matches, or when an exception is thrown; only
        /// the exception path fills StringOfError.
        /// </summary>
        public static bool GetDriverProperty(ManagementScopeEx context, string nameOfDriver, out string propStr, out string StringOfError)
        {
            // Both outs are cleared first, so each false return other than the catch path leaves
            // them null. A caller can then tell "not found" from "failed" by checking
            // StringOfError.
            StringOfError = null;
            propStr = null;
            if (context == null)
            {
                return false;
            }
            try
            {
                // The name goes into the literal only after escaping, so a quote or backslash in
                // nameOfDriver stays part of the value instead of ending the string.
                SelectQuery q = new SelectQuery("SELECT * FROM Win32_SystemDriver WHERE Name = '" + escapeWqlString(nameOfDriver) + "'");
                ManagementObjectSearcher managementObjectSearcher = null;
                managementObjectSearcher = new ManagementObjectSearcher(context, q);
                if (managementObjectSearcher == null)
                {
                    return false;
                }
                try
                {
                    string[] array = null;
                    // Only the first matching object is read. Both paths in the loop body end in
                    // break, so any further matches are ignored.
                    foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                    {
                        // A match with no properties leaves array null, which sends control to the
                        // false return after the finally block.
                        if (managementObject.Properties.Count <= 0)
                        {
                            break;
                        }
                        // The array is sized to the full property count, but only kept properties
                        // fill slots from the front. The slots past num stay null, and the joining
                        // loop below skips them.
                        array = new string[managementObject.Properties.Count];
                        int num = 0;
                        foreach (PropertyData propertyData in managementObject.Properties)
                        {
                            int length = propertyData.Name.Length;
                            // A property is kept only when it has a value, the value is not a
                            // byte, ushort, uint or string array, and its text is not empty.
                            // Example: State with value "Running" is kept as State=Running, while
                            // a null Description or a string[] property is dropped.
                            if ((propertyData.Value != null) && (propertyData.Value.GetType() != typeof(byte[])) && (propertyData.Value.GetType() != typeof(ushort[])) && (propertyData.Value.GetType() != typeof(uint[])) && (propertyData.Value.GetType() != typeof(string[])) && (propertyData.Value.ToString().Length > 0))
                            {
                                array[num] = propertyData.Name + "=" + propertyData.Value.ToString();
                                num++;
                            }
                        }
                        break;
                    }
                    // A non-null array means a driver with properties was found. The result string
                    // is built even if no slot was filled, so the method still returns true.
                    if (array != null)
                    {
                        propStr = "";
                        for (int i = 0; i < array.Length; i++)
                        {
                            if ((array[i] != null) && (array[i].Length > 0))
                            {
                                string str = array[i];
                                FastString.Replace(str, '\n', ' ');
                                FastString.Replace(str, '\r', ' ');
                                // Each kept entry becomes one line ending in "\n". A caller can
                                // split propStr on newlines and then split each line at the first
                                // '=' to get name and value.
                                propStr = propStr + str + "\n";
                            }
                        }
                        return true;
                    }
                }
                finally
                {
                    // Runs on every exit from the inner try, including the early true return and
                    // any exception from Get or from reading properties, so the searcher is always
                    // disposed.
                    managementObjectSearcher.Dispose();
                }
                // Reached when no driver has the given name or the first match had no properties.
                // StringOfError is still null here.
                return false;
            }
            catch (Exception ex)
            {
                // The inner exception's message is preferred when there is one, since it is
                // usually the more specific cause. Otherwise the outer message is used.
                if (ex.InnerException != null)
                {
                    StringOfError = ex.InnerException.Message;
                }
                else
                {
                    StringOfError = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Same as the overload with an argument array, passing null for the arguments. This suits
        /// WMI methods that take no input.
        /// </summary>
        public static bool CommandToDriver(ManagementScopeEx o, string nameOfDriver, ServiceCommands c, out string rcStr)
        {
            return CommandToDriver(o, nameOfDriver, c, null, out rcStr);
        }

        /// <summary>
        /// Invokes the WMI method named by c on the first driver whose Name matches. The op array
        /// is handed to InvokeMethod unchanged. The method returns true only when the WMI return
        /// code is 0. Any nonzero code sets rcStr to a text message and returns false. A null
        /// scope, or no matching driver, returns false with rcStr null, and an exception returns
        /// false with its message in rcStr.
        /// </summary>
        public static bool CommandToDriver(ManagementScopeEx o, string nameOfDriver, ServiceCommands c, object[] op, out string rcStr)
        {
            rcStr = null;
            if (o == null)
            {
                return false;
            }
            try
            {
                SelectQuery q = new SelectQuery("SELECT * FROM Win32_SystemDriver WHERE Name = '" + escapeWqlString(nameOfDriver) + "'");
                ManagementObjectSearcher managementObjectSearcher = null;
                managementObjectSearcher = new ManagementObjectSearcher(o, q);
                if (managementObjectSearcher == null)
                {
                    return false;
                }
                try
                {
                    // The foreach only ever runs its body once, because both outcomes inside it
                    // return.
                    foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                    {
                        // The boxed result of InvokeMethod is unboxed straight to uint and taken
                        // as the method's return code.
                        uint num = (uint)managementObject.InvokeMethod(getStringOfCommand(c), op);
                        // Zero is success. rcStr is set to null, so a caller can treat any
                        // non-null rcStr as an error message.
                        if (num == 0u)
                        {
                            rcStr = null;
                            return true;
                        }
                        rcStr = "ReturnValue=" + num;
                        // Codes 1 through 24 map to fixed phrases. Any other code takes its text
                        // from Win32Exception: for example, 30 is not in the table, so rcStr
                        // becomes new Win32Exception(30).Message.
                        switch (num)
                        {
                            case 0u:
                                {
                                    rcStr = "Successful Completion";
                                    break;
                                }
                            case 1u:
                                {
                                    rcStr = "Not Supported";
                                    break;
                                }
                            case 2u:
                                {
                                    rcStr = "Access Denied";
                                    break;
                                }
                            case 3u:
                                {
                                    rcStr = "Dependent Services Running";
                                    break;
                                }
                            case 4u:
                                {
                                    rcStr = "Invalid Service Control";
                                    break;
                                }
                            case 5u:
                                {
                                    rcStr = "Service Cannot Accept Control";
                                    break;
                                }
                            case 6u:
                                {
                                    rcStr = "Service Not Active";
                                    break;
                                }
                            case 7u:
                                {
                                    rcStr = "Service Request Timeout";
                                    break;
                                }
                            case 8u:
                                {
                                    rcStr = "Unknown Failure";
                                    break;
                                }
                            case 9u:
                                {
                                    rcStr = "Path Not Found";
                                    break;
                                }
                            case 10u:
                                {
                                    rcStr = "Service Already Running";
                                    break;
                                }
                            case 11u:
                                {
                                    rcStr = "Service Database Locked";
                                    break;
                                }
                            case 12u:
                                {
                                    rcStr = "Service Dependency Deleted";
                                    break;
                                }
                            case 13u:
                                {
                                    rcStr = "Service Dependency Failure";
                                    break;
                                }
                            case 14u:
                                {
                                    rcStr = "Service Disabled Service";
                                    break;
                                }
                            case 15u:
                                {
                                    rcStr = "Service Logon Failed";
                                    break;
                                }
                            case 16u:
                                {
                                    rcStr = "Service Marked For Deletion";
                                    break;
                                }
                            case 17u:
                                {
                                    rcStr = "Service No Thread";
                                    break;
                                }
                            case 18u:
                                {
                                    rcStr = "Status Circular Dependency";
                                    break;
                                }
                            case 19u:
                                {
                                    rcStr = "Status Duplicate Name";
                                    break;
                                }
                            case 20u:
                                {
                                    rcStr = "Status Invalid Name";
                                    break;
                                }
                            case 21u:
                                {
                                    rcStr = "Status Invalid Parameter";
                                    break;
                                }
                            case 22u:
                                {
                                    rcStr = "Status Invalid Service Account";
                                    break;
                                }
                            case 23u:
                                {
                                    rcStr = "Status Service Exists";
                                    break;
                                }
                            case 24u:
                                {
                                    rcStr = "Service Already Paused";
                                    break;
                                }
                            default:
                                {
                                    rcStr = new Win32Exception((int)num).Message;
                                    break;
                                }
                        }
                        // Each nonzero code ends the call as a failure after the first matched
                        // driver, whatever text was chosen above.
                        return false;
                    }
                }
                finally
                {
                    // Disposes the searcher on the return from inside the loop as well as on
                    // exceptions raised by the query or the invoke.
                    managementObjectSearcher.Dispose();
                }
                // Only reached when the query returned no objects, so false with rcStr still null
                // means no driver of that name was found.
                return false;
            }
            catch (Exception ex)
            {
                // Gives the same inner-exception-first message choice as GetDriverProperty, so
                // both kinds of caller see errors in the same form.
                if (ex.InnerException != null)
                {
                    rcStr = ex.InnerException.Message;
                }
                else
                {
                    rcStr = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Same as the string-named overload with an argument array, passing null for the
        /// arguments.
        /// </summary>
        public static bool CommandToDriver(ManagementScopeEx o, string nameOfDriver, string methodName, out string rcStr)
        {
            return CommandToDriver(o, nameOfDriver, methodName, null, out rcStr);
        }

        /// <summary>
        /// Works like the enum overload, but methodName is passed to InvokeMethod as given. This
        /// lets a caller call any method the driver class exposes, not only those listed in
        /// ServiceCommands. The same lookup, first-match and error-reporting rules apply.
        /// </summary>
        public static bool CommandToDriver(ManagementScopeEx o, string nameOfDriver, string methodName, object[] op, out string rcStr)
        {
            rcStr = null;
            if (o == null)
            {
                return false;
            }
            try
            {
                SelectQuery q = new SelectQuery("SELECT * FROM Win32_SystemDriver WHERE Name = '" + escapeWqlString(nameOfDriver) + "'");
                ManagementObjectSearcher managementObjectSearcher = null;
                managementObjectSearcher = new ManagementObjectSearcher(o, q);
                if (managementObjectSearcher == null)
                {
                    return false;
                }
                try
                {
                    foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                    {
                        // No lookup or check is done on methodName. A name the class does not have
                        // surfaces as an exception, which the catch block turns into rcStr.
                        uint num = (uint)managementObject.InvokeMethod(methodName, op);
                        if (num == 0u)
                        {
                            rcStr = null;
                            return true;
                        }
                        rcStr = "ReturnValue=" + num;
                        // This table is the same as in the enum overload. A change to one should
                        // be copied to both, and to SetDriverStartMode, to keep the messages
                        // consistent.
                        switch (num)
                        {
                            case 0u:
                                {
                                    rcStr = "Successful Completion";
                                    break;
                                }
                            case 1u:
                                {
                                    rcStr = "Not Supported";
                                    break;
                                }
                            case 2u:
                                {
                                    rcStr = "Access Denied";
                                    break;
                                }
                            case 3u:
                                {
                                    rcStr = "Dependent Services Running";
                                    break;
                                }
                            case 4u:
                                {
                                    rcStr = "Invalid Service Control";
                                    break;
                                }
                            case 5u:
                                {
                                    rcStr = "Service Cannot Accept Control";
                                    break;
                                }
                            case 6u:
                                {
                                    rcStr = "Service Not Active";
                                    break;
                                }
                            case 7u:
                                {
                                    rcStr = "Service Request Timeout";
                                    break;
                                }
                            case 8u:
                                {
                                    rcStr = "Unknown Failure";
                                    break;
                                }
                            case 9u:
                                {
                                    rcStr = "Path Not Found";
                                    break;
                                }
                            case 10u:
                                {
                                    rcStr = "Service Already Running";
                                    break;
                                }
                            case 11u:
                                {
                                    rcStr = "Service Database Locked";
                                    break;
                                }
                            case 12u:
                                {
                                    rcStr = "Service Dependency Deleted";
                                    break;
                                }
                            case 13u:
                                {
                                    rcStr = "Service Dependency Failure";
                                    break;
                                }
                            case 14u:
                                {
                                    rcStr = "Service Disabled Service";
                                    break;
                                }
                            case 15u:
                                {
                                    rcStr = "Service Logon Failed";
                                    break;
                                }
                            case 16u:
                                {
                                    rcStr = "Service Marked For Deletion";
                                    break;
                                }
                            case 17u:
                                {
                                    rcStr = "Service No Thread";
                                    break;
                                }
                            case 18u:
                                {
                                    rcStr = "Status Circular Dependency";
                                    break;
                                }
                            case 19u:
                                {
                                    rcStr = "Status Duplicate Name";
                                    break;
                                }
                            case 20u:
                                {
                                    rcStr = "Status Invalid Name";
                                    break;
                                }
                            case 21u:
                                {
                                    rcStr = "Status Invalid Parameter";
                                    break;
                                }
                            case 22u:
                                {
                                    rcStr = "Status Invalid Service Account";
                                    break;
                                }
                            case 23u:
                                {
                                    rcStr = "Status Service Exists";
                                    break;
                                }
                            case 24u:
                                {
                                    rcStr = "Service Already Paused";
                                    break;
                                }
                            default:
                                {
                                    rcStr = new Win32Exception((int)num).Message;
                                    break;
                                }
                        }
                        // Returns false for any nonzero code once rcStr has been set, so only the
                        // first matched driver is tried.
                        return false;
                    }
                }
                finally
                {
                    // Disposes the searcher on every exit path from the inner try.
                    managementObjectSearcher.Dispose();
                }
                // No matching driver: false with rcStr null.
                return false;
            }
            catch (Exception ex)
            {
                // Prefers the inner exception's message, the same as the other query methods.
                if (ex.InnerException != null)
                {
                    rcStr = ex.InnerException.Message;
                }
                else
                {
                    rcStr = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Changes a driver's start mode by calling ChangeStartMode on the first matching driver.
        /// The single argument is the text from getStartModeString. Return and error reporting
        /// follow CommandToDriver: true only for code 0, a text message for other codes, and null
        /// rcStr with false when the scope is null or no driver matches.
        /// </summary>
        public static bool SetDriverStartMode(ManagementScopeEx o, string nameOfDriver, StartMode m, out string rcStr)
        {
            // The mode text is computed before the scope check. An unnamed StartMode value gives
            // null here, and that null is what is passed as the argument.
            string startModeString = getStartModeString(m);
            rcStr = null;
            if (o == null)
            {
                return false;
            }
            try
            {
                SelectQuery q = new SelectQuery("SELECT * FROM Win32_SystemDriver WHERE Name = '" + escapeWqlString(nameOfDriver) + "'");
                ManagementObjectSearcher managementObjectSearcher = null;
                managementObjectSearcher = new ManagementObjectSearcher(o, q);
                if (managementObjectSearcher == null)
                {
                    return false;
                }
                try
                {
                    foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                    {
                        // ChangeStartMode is given a one-element argument array holding just the
                        // mode text.
                        uint num = (uint)managementObject.InvokeMethod("ChangeStartMode", new object[]
                        {
                            startModeString
                        });
                        // Zero is success, so rcStr is left null and true is returned.
                        if (num == 0u)
                        {
                            rcStr = null;
                            return true;
                        }
                        rcStr = "ReturnValue=" + num;
                        // This is the same code-to-text table as in CommandToDriver. Codes above
                        // 24 get their text from Win32Exception.
                        switch (num)
                        {
                            case 0u:
                                {
                                    rcStr = "Successful Completion";
                                    break;
                                }
                            case 1u:
                                {
                                    rcStr = "Not Supported";
                                    break;
                                }
                            case 2u:
                                {
                                    rcStr = "Access Denied";
                                    break;
                                }
                            case 3u:
                                {
                                    rcStr = "Dependent Services Running";
                                    break;
                                }
                            case 4u:
                                {
                                    rcStr = "Invalid Service Control";
                                    break;
                                }
                            case 5u:
                                {
                                    rcStr = "Service Cannot Accept Control";
                                    break;
                                }
                            case 6u:
                                {
                                    rcStr = "Service Not Active";
                                    break;
                                }
                            case 7u:
                                {
                                    rcStr = "Service Request Timeout";
                                    break;
                                }
                            case 8u:
                                {
                                    rcStr = "Unknown Failure";
                                    break;
                                }
                            case 9u:
                                {
                                    rcStr = "Path Not Found";
                                    break;
                                }
                            case 10u:
                                {
                                    rcStr = "Service Already Running";
                                    break;
                                }
                            case 11u:
                                {
                                    rcStr = "Service Database Locked";
                                    break;
                                }
                            case 12u:
                                {
                                    rcStr = "Service Dependency Deleted";
                                    break;
                                }
                            case 13u:
                                {
                                    rcStr = "Service Dependency Failure";
                                    break;
                                }
                            case 14u:
                                {
                                    rcStr = "Service Disabled Service";
                                    break;
                                }
                            case 15u:
                                {
                                    rcStr = "Service Logon Failed";
                                    break;
                                }
                            case 16u:
                                {
                                    rcStr = "Service Marked For Deletion";
                                    break;
                                }
                            case 17u:
                                {
                                    rcStr = "Service No Thread";
                                    break;
                                }
                            case 18u:
                                {
                                    rcStr = "Status Circular Dependency";
                                    break;
                                }
                            case 19u:
                                {
                                    rcStr = "Status Duplicate Name";
                                    break;
                                }
                            case 20u:
                                {
                                    rcStr = "Status Invalid Name";
                                    break;
                                }
                            case 21u:
                                {
                                    rcStr = "Status Invalid Parameter";
                                    break;
                                }
                            case 22u:
                                {
                                    rcStr = "Status Invalid Service Account";
                                    break;
                                }
                            case 23u:
                                {
                                    rcStr = "Status Service Exists";
                                    break;
                                }
                            case 24u:
                                {
                                    rcStr = "Service Already Paused";
                                    break;
                                }
                            default:
                                {
                                    rcStr = new Win32Exception((int)num).Message;
                                    break;
                                }
                        }
                        // Any nonzero code returns false once rcStr holds its text.
                        return false;
                    }
                }
                finally
                {
                    // The searcher is disposed whether the loop returns, finds nothing, or throws.
                    managementObjectSearcher.Dispose();
                }
                // The query matched no driver, so false is returned with rcStr null.
                return false;
            }
            catch (Exception ex)
            {
                // An exception's inner message is used when present, otherwise its own message.
                if (ex.InnerException != null)
                {
                    rcStr = ex.InnerException.Message;
                }
                else
                {
                    rcStr = ex.Message;
                }
                return false;
            }
        }

        /// <summary>
        /// Lists drivers by passing a select on every Win32_SystemDriver instance to
        /// WMICommon.GetObjectList. The list, error text, progress callback and obj argument go
        /// through unchanged, and that method's result is returned as is.
        /// </summary>
        public static bool GetDrivers(ManagementScopeEx context, out string[] list, out string StringOfError, WMICommon.ProgressHandle progress, object obj)
        {
            return WMICommon.GetObjectList(context, "SELECT * FROM Win32_SystemDriver", out list, out StringOfError, progress, obj);
        }

        /// <summary>
        /// Merges src and merg through WMICommon.MergeList. It passes the class name with two fixed
        /// identifier strings, the case-sensitivity flag, "Name" as the key property, and the
        /// namespaces that Tools.getNameSpaceOfClass returns for Win32_SystemDriver and CLSID. The
        /// merged array comes straight from that call.
        /// </summary>
        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
			       "Win32_SystemDriver",
			       "9D616C20-D0A3-11DA-B45A-0002A516ECE8",
			       "76A64158-CB41-11D1-8B02-00600806D9B6"
		}, src, merg, isCaseSe, "Name", Tools.getNameSpaceOfClass("Win32_SystemDriver"), Tools.getNameSpaceOfClass("CLSID"));
        }

        /// <summary>
        /// Picks a driver method for CommandToDriver. Only the member name matters, through
        /// getStringOfCommand, so renaming a member without updating that switch would make it map
        /// to null.
        /// </summary>
        public enum ServiceCommands
        {
            StartService = 0,
            StopService = 1,
            PauseService = 2,
            ResumeService = 3,
            InterrogateService = 4,
            UserControlService = 5,
            Create = 6,
            Change = 7,
            ChangeStartMode = 8,
            Delete = 9,
        }

        /// <summary>
        /// Picks a start mode for SetDriverStartMode. getStartModeString gives each member's text,
        /// so a new member also needs a case there, or it will be sent as null.
        /// </summary>
        public enum StartMode
        {
            Boot = 0,
            System = 1,
            Automatic = 2,
            Manual = 3,
            Disabled = 4,
        }
    }
}
