namespace WorkTracerConsole {
    
    
    public class Settings : global::System.Configuration.ApplicationSettingsBase {
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ServerUrl {
            get {
                if (((string)(this["ServerUrl"]) == null)) {
                    this["ServerUrl"] = "";
                }
                return ((string)(this["ServerUrl"]));
            }
            set {
                this["ServerUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ServerUrlList {
            get {
                return ((string)(this["ServerUrlList"]));
            }
            set {
                this["ServerUrlList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool UseProxy {
            get {
                try {
                    return ((bool)(this["UseProxy"]));
                }
                catch {
                    return false;
                }
            }
            set {
                this["UseProxy"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ProxyUrl {
            get {
                return ((string)(this["ProxyUrl"]));
            }
            set {
                this["ProxyUrl"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ProxyPort {
            get {
                return ((string)(this["ProxyPort"]));
            }
            set {
                this["ProxyPort"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool UseProxyAuth {
            get {
                try {
                    return ((bool)(this["UseProxyAuth"]));
                }
                catch {
                    return false;
                }
            }
            set {
                this["UseProxyAuth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ProxyUser {
            get {
                return ((string)(this["ProxyUser"]));
            }
            set {
                this["ProxyUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ProxyPassword {
            get {
                return ((string)(this["ProxyPassword"]));
            }
            set {
                this["ProxyPassword"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string Certificate {
            get {
                return ((string)(this["Certificate"]));
            }
            set {
                this["Certificate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LastCertificate {
            get {
                return ((string)(this["LastCertificate"]));
            }
            set {
                this["LastCertificate"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LastUser {
            get {
                return ((string)(this["LastUser"]));
            }
            set {
                this["LastUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string UserList {
            get {
                return ((string)(this["UserList"]));
            }
            set {
                this["UserList"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string ServerList {
            get {
                return ((string)(this["ServerList"]));
            }
            set {
                this["ServerList"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool StartPageDisable {
            get {
                try {
                    return ((bool)(this["StartPageDisable"]));
                } catch {
                    return false;
                }
            }
            set {
                this["StartPageDisable"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool UseDateBaseConnection {
            get {
                if (System.Deployment.Application.ApplicationDeployment.IsNetworkDeployed)
                    return false; 
                try {
                    return ((bool)(this["UseDateBaseConnection"]));
                } catch {
                    return true;
                }
            }
            set {
                this["UseDateBaseConnection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("True")]
        public bool UseLocalDateBaseConnection {
            get {
                try {
                    return ((bool)(this["UseLocalDateBaseConnection"]));
                }
                catch {
                    return true;
                }
            }
            set {
                this["UseLocalDateBaseConnection"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DateBaseServer {
            get {
                if(string.IsNullOrEmpty(((string)(this["DateBaseServer"]))))
                    return "";
                return ((string)(this["DateBaseServer"]));
            }
            set {
                this["DateBaseServer"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DateBaseName {
            get {
                if (((string)(this["DateBaseName"])) == null)
                    return "";
                return ((string)(this["DateBaseName"]));
            }
            set {
                this["DateBaseName"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public bool UseDateBaseAuth {
            get {
                try {
                    return ((bool)(this["UseDateBaseAuth"]));
                }
                catch {
                    return false;
                }
            }
            set {
                this["UseDateBaseAuth"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DateBaseUser {
            get {
                return ((string)(this["DateBaseUser"]));
            }
            set {
                this["DateBaseUser"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string DateBasePassword {
            get {
                return ((string)(this["DateBasePassword"]));
            }
            set {
                this["DateBasePassword"] = value;
            }
        }

        [global::System.Configuration.UserScopedSettingAttribute()]
        public string LicenseKey {
            get {
                return ((string)(this["LicenseKey"]));
            }
            set {
                this["LicenseKey"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public string OwnBindingID {
            get {
                return ((string)(this["OwnBindingID"]));
            }
            set {
                this["OwnBindingID"] = value;
            }
        }
        
        [global::System.Configuration.UserScopedSettingAttribute()]
        public System.DateTime InstallDate {
            get {
                try {
                    return ((System.DateTime)(this["InstallDate"]));
                } catch {
                    this["InstallDate"] = System.DateTime.Now;
                    this.Save();
                    return ((System.DateTime)(this["InstallDate"]));
                }
            }
        }



        [global::System.Configuration.UserScopedSettingAttribute()]
        public int ListPageSize {
            get {
                try {
                    return ((int)(this["ListPageSize"]));
                }
                catch {
                    return 100;
                }
            }
            set {
                this["ListPageSize"] = value;
            }
        }
    }
}
