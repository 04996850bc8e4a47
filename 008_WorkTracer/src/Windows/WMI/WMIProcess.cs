namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The running processes of a host (Win32_Process), one record each.
    /// </summary>
    public class WMIProcess
    {
        public static bool GetProcesses(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_Process", out list, out error, progress, obj);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "ProcessId"
                   }, src, merg, isCaseSe, "ProcessId", Tools.getNameSpaceOfClass("Win32_Process"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
