namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The shared folders and printers of a host (Win32_Share), one record each.
    /// </summary>
    public class WMIShare
    {
        public static bool GetShares(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_Share", out list, out error, progress, obj);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "Name"
                   }, src, merg, isCaseSe, "Name", Tools.getNameSpaceOfClass("Win32_Share"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
