namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;

    /// <summary>
    /// A WMI class (StdRegProv) on one host that also tells how the host's registry is reached
    /// and with which user name and password.
    /// </summary>
    public class ManagementClassEx : ManagementClass
    {
        public ManagementClassEx(ManagementPath path)
            : base(path)
        {
        }

        public ManagementClassEx(ManagementScope scope, ManagementPath path, ObjectGetOptions options)
            : base(scope, path, options)
        {
        }

        /// <summary>
        /// How the registry is reached; 0 while it is not known.
        /// </summary>
        public TypeConnect TypeConnection;
        public string WSName;
        public string DnsName;
        public string UserName;
        public string Password;

        public enum TypeConnect
        {
            Local = 1,
            RemoteReg = 2,
            RemoteWMI = 3,
        }
    }
}
