namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The logon sessions of a host (Win32_LogonSession), one record each.
    /// </summary>
    public class WMISession
    {
        public static bool GetSessions(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_LogonSession", out list, out error, progress, obj);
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
