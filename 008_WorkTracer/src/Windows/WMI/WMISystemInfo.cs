namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;

    /// <summary>
    /// The operating system of a host (Win32_OperatingSystem) as one record of "name=value" lines.
    /// </summary>
    public class WMISystemInfo
    {
        public static bool GetSystemInfo(ManagementScopeEx scope, out string info, out string error, WMICommon.ProgressHandle progress, object obj)
        {
            info = null;
            string[] list;
            if (!WMICommon.GetObjectList(scope, "SELECT * FROM Win32_OperatingSystem", out list, out error, progress, obj) || (list.Length == 0))
            {
                return false;
            }
            info = list[0];
            return true;
        }
    }
}
