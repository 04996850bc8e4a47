namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The logon sessions of a host (Win32_LogonSession), one record each, named by its logon ID where WMI
    /// gives it no name, with the account that logged on (Win32_LoggedOnUser) as "User=domain\name".
    /// </summary>
    public class WMISession
    {
        public static bool GetSessions(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            if (!WMICommon.GetObjectList(scope, "SELECT * FROM Win32_LogonSession", out list, out error, progress, obj))
            {
                return false;
            }
            string[] links;
            string linkError;
            if (WMICommon.GetObjectList(scope, "SELECT * FROM Win32_LoggedOnUser", out links, out linkError, null, null))
            {
                for (int i = 0; i < list.Length; i++)
                {
                    string id = Tools.GetValueFromSprList(list[i], "LogonId", '\n');
                    if (Tools.GetValueFromSprList(list[i], "Name", '\n') == null)
                    {
                        list[i] += "Name=" + id + "\n";
                    }
                    foreach (string link in links)
                    {
                        string account = Tools.GetValueFromSprList(link, "Antecedent", '\n');
                        if (id != null && account != null && RefKey(Tools.GetValueFromSprList(link, "Dependent", '\n'), "LogonId") == id)
                        {
                            list[i] += "User=" + RefKey(account, "Domain") + "\\" + RefKey(account, "Name") + "\n";
                            break;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// A key's value in an object path such as \\HOST\root\cimv2:Win32_Account.Domain="D",Name="N".
        /// </summary>
        private static string RefKey(string path, string key)
        {
            int start = path == null ? -1 : path.IndexOf(key + "=\"");
            if (start < 0)
            {
                return null;
            }
            start += key.Length + 2;
            int end = path.IndexOf('"', start);
            return end < 0 ? null : path.Substring(start, end - start);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "LogonId"
                   }, src, merg, isCaseSe, "LogonId", Tools.getNameSpaceOfClass("Win32_LogonSession"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
