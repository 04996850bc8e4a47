// STAND-IN for System.Management (WMI): paths, connection options, queries and the scope that
// connects to a host. A host is one XML data file (see Host.cs); Connect() fails as an unreachable
// RPC server does when the host has no file, and as a refused login when the file names another
// user or password. Only the members the program calls.

namespace System.Management
{
    using System;

    public class ManagementPath
    {
        private string path;

        public ManagementPath()
        {
        }

        public ManagementPath(string path)
        {
            this.path = path;
        }

        /// <summary>\\server\namespace, \\server\namespace:class or a bare class name.</summary>
        public string Path
        {
            get { return path ?? ""; }
            set { path = value; }
        }

        /// <summary>The server part of the path; "." where the path names none.</summary>
        public string Server
        {
            get
            {
                string p = Path;
                if (!p.StartsWith(@"\\"))
                {
                    return ".";
                }
                int end = p.IndexOf('\\', 2);
                return end < 0 ? p.Substring(2) : p.Substring(2, end - 2);
            }
        }

        /// <summary>The namespace part of the path (without server and class).</summary>
        public string NamespacePath
        {
            get
            {
                string p = Path;
                int colon = p.IndexOf(':');
                if (colon >= 0)
                {
                    p = p.Substring(0, colon);
                }
                if (p.StartsWith(@"\\"))
                {
                    int end = p.IndexOf('\\', 2);
                    return end < 0 ? "" : p.Substring(end + 1);
                }
                return p.IndexOf('\\') >= 0 || colon >= 0 ? p : "";
            }
        }

        /// <summary>The class part of the path: after the colon, or the whole path when it is a bare name.</summary>
        public string ClassName
        {
            get
            {
                string p = Path;
                int colon = p.IndexOf(':');
                if (colon >= 0)
                {
                    return p.Substring(colon + 1);
                }
                return p.IndexOf('\\') >= 0 ? "" : p;
            }
        }

        public override string ToString()
        {
            return Path;
        }
    }

    public class ConnectionOptions
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }

    public class ObjectGetOptions
    {
    }

    public class InvokeMethodOptions
    {
    }

    public class ObjectQuery
    {
        public ObjectQuery()
        {
        }

        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public virtual string QueryString { get; set; }
    }

    public class SelectQuery : ObjectQuery
    {
        public SelectQuery(string query) : base(query)
        {
        }
    }

    public class ManagementScope
    {
        private ManagementPath path;
        private ConnectionOptions options;
        internal Host host;

        public ManagementScope() : this(new ManagementPath(@"\\.\root\cimv2"), null)
        {
        }

        public ManagementScope(string path) : this(new ManagementPath(path), null)
        {
        }

        public ManagementScope(string path, ConnectionOptions options) : this(new ManagementPath(path), options)
        {
        }

        public ManagementScope(ManagementPath path, ConnectionOptions options)
        {
            this.path = path ?? new ManagementPath(@"\\.\root\cimv2");
            this.options = options ?? new ConnectionOptions();
        }

        public ManagementPath Path
        {
            get { return path; }
            set { path = value; host = null; }
        }

        public ConnectionOptions Options
        {
            get { return options; }
            set { options = value ?? new ConnectionOptions(); host = null; }
        }

        public bool IsConnected
        {
            get { return host != null; }
        }

        /// <summary>
        /// Opens the host's data file and checks the user and password against it.
        /// </summary>
        public void Connect()
        {
            Host h = Host.Open(path.Server);
            h.Login(options.Username, options.Password);
            host = h;
        }

        /// <summary>
        /// The host's data as it is now: connects first where needed, and takes the file again
        /// (with the same login) when it has changed since.
        /// </summary>
        internal Host Connected()
        {
            if (host == null || Host.Open(path.Server) != host)
            {
                Connect();
            }
            return host;
        }

        internal string Namespace
        {
            get { return path.NamespacePath; }
        }
    }
}
