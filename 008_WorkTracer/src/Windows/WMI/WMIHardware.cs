namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The devices of a host (Win32_PnPEntity), one record each.
    /// </summary>
    public class WMIHardware
    {
        public static bool GetHardwares(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            return WMICommon.GetObjectList(scope, "SELECT * FROM Win32_PnPEntity", out list, out error, progress, obj);
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "DeviceID"
                   }, src, merg, isCaseSe, "DeviceID", Tools.getNameSpaceOfClass("Win32_PnPEntity"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
