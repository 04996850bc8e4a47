namespace WorkTracer.Windows.WMI
{
    using System;
    using System.Management;

    /// <summary>
    /// A WMI scope on one host (\\host\ROOT\...) that keeps the host it was opened on and the
    /// user name and password it connects with.
    /// </summary>
    public class ManagementScopeEx : ManagementScope
    {
        private string wsName;
        private string password;

        public ManagementScopeEx(string path)
            : base(path)
        {
        }

        public ManagementScopeEx(string path, string userName, string password)
            : base(path, CreateOptions(userName, password))
        {
            this.password = password;
        }

        private static ConnectionOptions CreateOptions(string userName, string password)
        {
            ConnectionOptions options = new ConnectionOptions();
            options.Username = userName;
            options.Password = password;
            return options;
        }

        /// <summary>
        /// The host part of the path: the name or address the scope connects to.
        /// </summary>
        public string DnsName
        {
            get
            {
                return GetHost(this.Path.Path);
            }
        }

        public string Username
        {
            get
            {
                return this.Options.Username;
            }
        }

        public string Password
        {
            get
            {
                return password;
            }
        }

        /// <summary>
        /// The workstation name the caller asked for (the path may hold its address instead).
        /// </summary>
        public string WSName
        {
            get
            {
                return (wsName != null) ? wsName : DnsName;
            }
            set
            {
                wsName = value;
            }
        }

        internal static string GetHost(string path)
        {
            if ((path == null) || !path.StartsWith(@"\\"))
            {
                return null;
            }
            int end = path.IndexOf('\\', 2);
            return (end < 0) ? path.Substring(2) : path.Substring(2, end - 2);
        }
    }
}
