namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Collections;
    using System.Management;
    using WorkTracer.Data;

    /// <summary>
    /// The installed programs of a host, read from the uninstall list of its registry: one record
    /// "Product=...\tVersion=...\tVendor=...\tInstallDate=..." each.
    /// </summary>
    public class WMISoftwares
    {
        private const string UninstallKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        public static bool GetSoftwares(ManagementScopeEx scope, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            list = null;
            if (scope == null)
            {
                error = null;
                return false;
            }
            ManagementClassEx registry = WMIRegistry.ConnectToRegistry(null, scope.WSName, out error);
            if (registry == null)
            {
                return false;
            }
            return GetSoftwares(registry, out list, out error, progress, obj, workstation);
        }

        public static bool GetSoftwares(ManagementClassEx registry, out string[] list, out string error, WMICommon.ProgressHandle progress, object obj, IWorkstation workstation)
        {
            list = null;
            error = null;
            if (registry == null)
            {
                return false;
            }
            try
            {
                string[] keys = WMIRegistry.GetRegistrySubKeys(registry, UninstallKey);
                if (keys == null)
                {
                    return false;
                }
                ArrayList records = new ArrayList();
                for (int i = 0; i < keys.Length; i++)
                {
                    string key = UninstallKey + @"\" + keys[i];
                    string product = GetString(registry, key, "DisplayName");
                    if (!FastString.IsEmpty(product))
                    {
                        records.Add("Product=" + product
                            + "\tVersion=" + GetString(registry, key, "DisplayVersion")
                            + "\tVendor=" + GetString(registry, key, "Publisher")
                            + "\tInstallDate=" + GetString(registry, key, "InstallDate"));
                    }
                    if (progress != null)
                    {
                        bool cancel = false;
                        progress(registry.Scope, (float)(i + 1) / keys.Length, out cancel, obj);
                        if (cancel)
                        {
                            break;
                        }
                    }
                    if (Process.IsRequiredExit)
                    {
                        return false;
                    }
                }
                list = (string[])records.ToArray(typeof(string));
                return true;
            }
            catch (Exception ex)
            {
                error = (ex.InnerException != null) ? ex.InnerException.Message : ex.Message;
                return false;
            }
        }

        private static string GetString(ManagementClassEx registry, string key, string name)
        {
            int type;
            object value;
            string text;
            if (!WMIRegistry.GetValue(registry, key, name, out type, out value, out text))
            {
                return "";
            }
            return (text ?? "").Replace('\t', ' ').Replace('\n', ' ');
        }

        public static string[] MergeList(string[] src, string[] merg, bool isCaseSe)
        {
            return WMICommon.MergeList(new string[]
                   {
                       "Product",
                       "Version"
                   }, src, merg, isCaseSe, "Product", Tools.getNameSpaceOfClass("Win32_Product"), Tools.getNameSpaceOfClass("CLSID"));
        }
    }
}
