namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;

    /// <summary>
    /// The operating system of a host (Win32_OperatingSystem) as one record of "name=value" lines, with the
    /// names the workstation and its reports read: OS (the caption), OS_Version, ProductID (the serial number),
    /// DnsName (the computer name) and IP (the adapters' addresses, ";" after each, as the workstation keeps them).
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
            string[] names = { "OS", "Caption", "OS_Version", "Version", "ProductID", "SerialNumber", "DnsName", "CSName" };
            for (int i = 0; i < names.Length; i += 2)
            {
                string value = Tools.GetValueFromSprList(list[0], names[i + 1]);
                if (value != null)
                {
                    info += names[i] + "=" + value + "\n";
                }
            }
            string ip = null;
            string ipError;
            if (WMICommon.GetObjectList(scope, "SELECT IPAddress FROM Win32_NetworkAdapterConfiguration", out list, out ipError, null, null))
            {
                foreach (string adapter in list)
                {
                    string addresses = Tools.GetValueFromSprList(adapter, "IPAddress");
                    if (addresses != null)
                    {
                        ip += addresses.Replace(',', ';') + ";";
                    }
                }
            }
            if (ip != null)
            {
                info += "IP=" + ip + "\n";
            }
            return true;
        }
    }
}
