namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The network adapters of a host and their settings (Win32_NetworkAdapterConfiguration), one record each.
    /// </summary>
    public class WMINetwork
    {
        public static bool GetNetworks(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_NetworkAdapterConfiguration", out list, out error, progress, obj);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "Index"
                   }, src, merg, isCaseSe, "Index", Tools.getNameSpaceOfClass("Win32_NetworkAdapterConfiguration"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
