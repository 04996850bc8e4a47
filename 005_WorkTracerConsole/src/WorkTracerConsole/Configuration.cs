using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.Remoting.Channels;
using System.Security.Cryptography.X509Certificates;
using CyraTia.DataBase;

namespace WorkTracerConsole
{
	public static class Configuration
	{
		public static Settings Settings;
		public static object RemoteProcessor;
        private static bool _isLocal;
        private static bool _isInitialized;
        private static WebProxy _proxyObj;
        private static int _checkProcessorResult = -1;

		static Configuration()
		{
            Settings = new Settings();
		}

        public static string ServerUrl
        {
            get
            {
                return Settings.ServerUrl;
            }
        }

        public static string ServerHttpBaseUrl
        {
            get
            {
                try
                {
                    var uri =
                        new Uri(ServerUrl);
                    string url = uri.AbsoluteUri;
                    if (url.IndexOf('/') > 0)
                    {
                        url = url.Substring(0, url.LastIndexOf('/'));
                    }
                    url = url.Replace("net.ipc://", "");
                    url = url.Replace("net.tcp://", "");
                    url = "http://" + url;
                    return url;
                }
                catch
                {
                    return "http://localhost:8048/dataserver";
                }
            }
        }

        /// <summary>
        /// The folder of the console's own files (language, window state), created when missing.
        /// </summary>
        public static string ConfigureDirectory
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WorkTracer") + Path.DirectorySeparatorChar;
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                return path;
            }
        }

        public static bool InitializeProcessor()
        {
            if (Settings.UseLocalDateBaseConnection)
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\WorkTracer\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                Torbetra.Configuration.ConnectionString = @"Data Source=" + path + CONST.DATA_BASE_FILE_NAME + @";Version=3;FailIfMissing=False;UseUTF16Encoding=True;";
            }else if (ServerUrl == "")
            {
                string path = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\WorkTracer\";
                if (!Directory.Exists(path))
                {
                    Directory.CreateDirectory(path);
                }
                Torbetra.Configuration.ConnectionString = @"Data Source=" + path + @"\";
            }
            else
            {
                Torbetra.Configuration.ConnectionString = @"Server=" + Settings.DateBaseServer + ";" + (string.IsNullOrEmpty(Settings.DateBaseName) ? "" : ("Database=" + Settings.DateBaseName + ";")) + (Settings.UseDateBaseAuth ? ("UID=" + Settings.DateBaseUser + ";" + "Pwd=" + Settings.DateBasePassword + ";") : "");
            }
            string loggedConnectionString = Torbetra.Configuration.ConnectionString;
            if (Settings.UseDateBaseAuth && !string.IsNullOrEmpty(Settings.DateBasePassword) && loggedConnectionString != null)
            {
                loggedConnectionString = loggedConnectionString.Replace("Pwd=" + Settings.DateBasePassword, "Pwd=***");
            }
            Console.WriteLine(loggedConnectionString);
            Processor.Default = new Processor();
            return true;
        }

        public static bool SetGlobalProxy()
        {
            if (Settings.UseProxy)
            {
                _proxyObj = new WebProxy(Settings.ProxyUrl, int.Parse(Settings.ProxyPort));
                if (Settings.UseProxyAuth)
                {
                    _proxyObj.Credentials = new NetworkCredential(Settings.ProxyUser, Settings.ProxyPassword);
                }
                WebRequest.DefaultWebProxy = _proxyObj;
                WebRequest.DefaultWebProxy = _proxyObj;
                WebRequest.DefaultWebProxy = _proxyObj;
                WebRequest.DefaultWebProxy = _proxyObj;
                GlobalProxySelection.Select = _proxyObj;
            }
            return true;
        }

        public static bool SetSertificate(X509Certificate2 certificate)
        {
            if (certificate == null)
                return false;

            if (RemoteProcessor != null)
            {
                IDictionary customChannelSinkProperties = ChannelServices.GetChannelSinkProperties(RemoteProcessor);
                var certificates = new X509Certificate2Collection();
                certificates.Add(certificate);
                customChannelSinkProperties["client_certificates"] = certificates;
                return true;
            }
            return false;
        }

        public static bool RemoteIsAccessible()
        {
            try
            {
                if (string.IsNullOrEmpty(ServerUrl) || ServerUrl == "build:" || ServerUrl == "local" || Settings.UseDateBaseConnection)
                    return true;

                if (_checkProcessorResult == 0)
                    return false;
                if (_checkProcessorResult == 1)
                    return true;

                if(RemoteProcessor == null || !Processor.Default.IsAccessible())
                {
                    _checkProcessorResult = 0;
                    return false;
                }
                _checkProcessorResult = 1;
                return true;

            }
            catch
            {
                _checkProcessorResult = 0;
                return false;
            }
        }
	}
}
