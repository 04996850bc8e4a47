namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The logical disks of a host (Win32_LogicalDisk), one record of "name=value" lines each.
    /// </summary>
    public class WMIDisk
    {
        public static bool GetDisks(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_LogicalDisk", out list, out error, progress, obj);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "DeviceID"
                   }, src, merg, isCaseSe, "DeviceID", Tools.getNameSpaceOfClass("Win32_LogicalDisk"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
