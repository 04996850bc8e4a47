/*
 * Finds plugin types in its own assembly by reflection and hands them out by kind, and keeps an
 * in-memory store of user names and passwords that can be written to text and read back.
 * InitiaTypes fills one shared static type list once, and every plugin getter filters that list by
 * exact base type and creates instances of the matches. The two name-listing methods also fill
 * lookup tables that the matching Create methods read, so they must run first. Credentials live in
 * two parallel hashtables keyed by hash codes of lowercased names, plus one default pair.
 * SetUserPassword stores a pair under several names derived from a key, GetUserPassword tries the
 * same derivations in turn, and UsersSerialize and UsersDeSerialize turn the pairs into encrypted
 * Base64 text and back.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Collections;
using System.DirectoryServices;
using System.Security.Permissions;

using WorkTracer.Plugin;

namespace WorkTracer
{
    /// <summary>
    /// Link demand: code that links to Kernel's members must be signed with the strong name whose
    /// public key is given here, or the link is refused with a security exception.
    /// </summary>
    [StrongNameIdentityPermissionAttribute(SecurityAction.LinkDemand, PublicKey =
        "002400000480000094000000060200000024000052534131000400000100010033CBECC470683677A838D22ECF" +
        "0AE011584B03EB204AC8CAF741C92A0BD1200C1E8F2515EB406C63C7498F32BCEE884B56B67A1CB40AFB548D64" +
        "A1A65E951B23BB7A67BA900AE6C4D86934CDB09EA9DD277B1FDCC1C09F708F28F5FD3EC70DED957BF0FCF42DCF" +
        "81FBDF1BE1309917316D68FBE8D9D842D637AD56F71E9BD3E2")]

    public class Kernel
    {
        /// <summary>
        /// Backing field for ProjectName; it starts empty, so until it is set LocalAppDataDir
        /// resolves to the local application data folder itself followed by a trailing separator.
        /// </summary>
        private static String projectName = "";
        /// <summary>
        /// Set this before reading LocalAppDataDir, because that getter appends it as the last
        /// folder name and creates that folder.
        /// </summary>
        public static String ProjectName
		{
            get 
			{
                return projectName;
            }
			set
			{
                projectName = value;
            }
        }

        /// <summary>
        /// Report template keys that begin with this tag read the workstation's list of installed
        /// products (the IWorkstation property of that name).
        /// </summary>
        public const String ProductsTag = "Softwares";

        /// <summary>
        /// The tag of the patches in report template keys; no workstation property holds patches, so
        /// it names none.
        /// </summary>
        public const String PatchesTag = "";

        /// <summary>
        /// The characters that separate the numbers of a value summed for a report's QR code; none
        /// given, so the numbers are separated by white space.
        /// </summary>
        public const String QRCodeCharactersSeparator = "";

        /// <summary>
        /// Holds a directory assigned through the LocalAppDataDir setter; while it is null, the
        /// getter computes the path again on every read.
        /// </summary>
        private static String localAppDataDir = null;
        /// <summary>
        /// Resolves the per-project data folder: an assigned value wins, otherwise the local
        /// application data folder joined with ProjectName, created when missing.
        /// </summary>
        public static String LocalAppDataDir
        {
            get
            {
                // A value given through the setter is returned as is, with no check that the
                // folder exists.
                if (localAppDataDir != null)
                {
                    return localAppDataDir;
                }
                try
                {
                    String localAppDataDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData);
                    // Example: with ProjectName "Tracer" this yields the local application data
                    // folder, a separator and "Tracer".
                    localAppDataDir = localAppDataDir + System.IO.Path.DirectorySeparatorChar.ToString() + ProjectName;
                    // CreateDirectory runs only when the folder is missing; a failure here, such
                    // as denied access, falls to the catch below.
                    if (!Directory.Exists(localAppDataDir))
                    {
                        Directory.CreateDirectory(localAppDataDir);
                    }
                    return localAppDataDir;
                }
                catch
                {
                    // Any failure while resolving or creating the folder falls back to the
                    // environment variable whose name WorkTracerObjects.Parameters.WorkTracerLog
                    // holds; if that variable is not set, the result is null.
                    return System.Environment.GetEnvironmentVariable(WorkTracerObjects.Parameters.WorkTracerLog);
                }
            }
            set
            {
                // Setting null makes the getter compute the path again.
                localAppDataDir = value;
            }
        }



        private bool isSlowWorkstation = false;
        public bool IsSlowWorkstation
        {
            get
            {
                return this.isSlowWorkstation;
            }
        }


        /// <summary>
        /// Maps a workstation plugin's DisplayName to its Type; GetWorkstationPlugins clears and
        /// refills it and CreateWorkstationPlugin reads it, so it stays null until the first
        /// listing.
        /// </summary>
        private static Hashtable FIFOWorkstations = null;
        /// <summary>
        /// Same mapping for employee plugins, filled by GetEmployeePlugins and read by
        /// CreateEmployeePlugin.
        /// </summary>
        private static Hashtable FIFOEmployees = null;
        /// <summary>
        /// Every type found in the scanned assembly; null means not yet scanned, and once set, even
        /// to an empty list after a failed load, it is never scanned again.
        /// </summary>
        private static ArrayList workstationTypes = null;
        /// <summary>
        /// Fills workstationTypes once. It loads the assembly named by AssemblyName, which is this
        /// class's own assembly, so the plugins are types compiled alongside Kernel. The list is
        /// assigned before the load, so a failing load leaves it empty and every later call returns
        /// at once without retrying. Errors are swallowed here rather than passed to the callers.
        /// </summary>
        private static void InitiaTypes()
        {
            if (workstationTypes != null)
            {
                return;
            }
            workstationTypes = new ArrayList();
            try
            {
                Assembly assembly = Assembly.Load(Kernel.AssemblyName);
                // GetTypes throws if any type cannot be loaded, and in that case no type at all is
                // added.
                Type[] types = assembly.GetTypes();
                foreach (Type type in types)
                {
                    workstationTypes.Add(type);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Lists the workstation control plugins for display; names and icons come back in the same
        /// order, index for index. Each match is created only to read DisplayName and Image and is
        /// then disposed. Only its Type is kept in FIFOWorkstations, for CreateWorkstationPlugin.
        /// Returns false with two empty arrays when no plugin has a non-empty name.
        /// </summary>
        public static bool GetWorkstationPlugins(out string[] names, out Image[] icons)
        {
            // The out arrays start empty so callers get non-null arrays even on the false path.
            names = new string[0]; icons = new Image[0];
            try { InitiaTypes(); }
            catch (System.Exception exception) { MessagesStream.Exception(exception); }

            if (FIFOWorkstations == null)
            { FIFOWorkstations = new Hashtable(); }
            // Cleared on every call, so the table holds exactly the names of the most recent
            // listing.
            FIFOWorkstations.Clear();

            ArrayList names_tmp = new ArrayList();
            ArrayList icons_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                // Only public classes whose direct base type is exactly WorkstationControlPlugin
                // qualify; a class deriving from it through an intermediate class is skipped.
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(WorkstationControlPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    // Creates the instance through its public parameterless constructor, by full
                    // name; a type without one, or one whose constructor throws, is logged and
                    // skipped.
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                // CreateInstance gives null when the name does not resolve to a type in that
                // assembly.
                if (rootPlugin == null)
                {
                    continue;
                }
                WorkstationControlPlugin typePlugin = (rootPlugin as WorkstationControlPlugin);
                if (typePlugin != null)
                {
                    // A null or empty name, or one already taken by an earlier type, is not
                    // listed; with two plugins named "Desktop", only the first one met in the type
                    // list appears and can be created.
                    if (typePlugin.DisplayName != null && typePlugin.DisplayName.Length > 0 && !FIFOWorkstations.Contains(typePlugin.DisplayName))
                    {
                        names_tmp.Add(typePlugin.DisplayName);
                        icons_tmp.Add(typePlugin.Image);
                        FIFOWorkstations.Add(typePlugin.DisplayName, yamlType);
                    }
                    // The instance is disposed whether or not it was listed, because later use
                    // goes through CreateWorkstationPlugin, which builds a fresh one; a failing
                    // Dispose is only logged.
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                    }
                    catch (System.Exception exception)
                    {
                        MessagesStream.Exception(exception);
                    }
                    rootPlugin = null;
                }
            }
            // names_tmp and icons_tmp grow together, so their counts always match.
            if (names_tmp.Count == 0)
            {
                return false;
            }

            names = new String[names_tmp.Count];
            icons = new Image[names_tmp.Count];
            for (int i = 0; i < names_tmp.Count; i++)
            {
                names[i] = names_tmp[i].ToString();
                // A plugin may give a null Image; that null is kept in the icons array at the same
                // index as its name.
                icons[i] = (icons_tmp[i] as Image);
            }
            return true;
        }

        /// <summary>
        /// Creates a new instance of the workstation plugin listed under displayName. A prior
        /// GetWorkstationPlugins call is needed, since before it FIFOWorkstations is null and the
        /// lookup throws. That case, a null or unknown name, or a failing constructor all end in a
        /// null return. The caller owns the returned instance.
        /// </summary>
        public static WorkstationControlPlugin CreateWorkstationPlugin(string displayName)
        {
            try
            { 
                if (FIFOWorkstations.Contains(displayName))
                {
                    Type yamlType = FIFOWorkstations[displayName] as Type;
                    Object rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                    return (rootPlugin as WorkstationControlPlugin);
                }
            }
            catch
            {
            }
            return null;
        }



        /// <summary>
        /// Returns one live instance of each workstation menu plugin, in type-list order, with no
        /// name check or de-duplication. The instances are not disposed here, so the caller owns
        /// them. An empty array, never null, comes back when none is found.
        /// </summary>
        public static WorkstationMenuPlugin[] GetWorkstationActionPlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                // Same exact-base-type filter as the workstation listing, here for
                // WorkstationMenuPlugin.
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(WorkstationMenuPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                WorkstationMenuPlugin typePlugin = (rootPlugin as WorkstationMenuPlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            // An empty array is returned instead of null so callers can loop over the result
            // directly.
            if (result_tmp.Count == 0)
            {
                return new WorkstationMenuPlugin[] { };
            }

            WorkstationMenuPlugin[] result = new WorkstationMenuPlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as WorkstationMenuPlugin);
            }
            // Clearing the temporary list drops only its references; the instances live on in
            // result.
            result_tmp.Clear();
            return result;
        }




        /// <summary>
        /// Same pattern as GetWorkstationActionPlugins for SnmpDeviceMenuPlugin: one live,
        /// caller-owned instance per public class deriving directly from it, or an empty array.
        /// </summary>
        public static SnmpDeviceMenuPlugin[] GetSnmpDeviceActionPlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(SnmpDeviceMenuPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                SnmpDeviceMenuPlugin typePlugin = (rootPlugin as SnmpDeviceMenuPlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            if (result_tmp.Count == 0)
            {
                return new SnmpDeviceMenuPlugin[] { };
            }

            SnmpDeviceMenuPlugin[] result = new SnmpDeviceMenuPlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as SnmpDeviceMenuPlugin);
            }
            result_tmp.Clear();
            return result;
        }



        /// <summary>
        /// Same pattern for WSReportPlugin; each call creates new instances, so calling it twice
        /// gives two separate sets of report plugins.
        /// </summary>
        public static WSReportPlugin[] GetWSReportPlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(WSReportPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                WSReportPlugin typePlugin = (rootPlugin as WSReportPlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            if (result_tmp.Count == 0)
            {
                return new WSReportPlugin[] { };
            }

            WSReportPlugin[] result = new WSReportPlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as WSReportPlugin);
            }
            result_tmp.Clear();
            return result;
        }



        /// <summary>
        /// Employee counterpart of GetWorkstationPlugins. It fills FIFOEmployees with
        /// DisplayName-to-Type pairs for CreateEmployeePlugin and returns names and icons in
        /// matching order. Each probe instance is disposed, and the method returns false with empty
        /// arrays when nothing has a non-empty name.
        /// </summary>
        public static bool GetEmployeePlugins(out string[] names, out Image[] icons)
        {
            names = new string[0]; icons = new Image[0];
            try { InitiaTypes(); }
            catch (System.Exception exception) { MessagesStream.Exception(exception); }

            if (FIFOEmployees == null)
            { FIFOEmployees = new Hashtable(); }
            // Reset on each call, so the table holds exactly the names of this listing.
            FIFOEmployees.Clear();

            ArrayList names_tmp = new ArrayList();
            ArrayList icons_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(EmployeeControlPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                EmployeeControlPlugin typePlugin = (rootPlugin as EmployeeControlPlugin);
                if (typePlugin != null)
                {
                    // The first non-empty DisplayName wins; later types with the same name are
                    // created, disposed and not listed.
                    if (typePlugin.DisplayName != null && typePlugin.DisplayName.Length > 0 && !FIFOEmployees.Contains(typePlugin.DisplayName))
                    {
                        names_tmp.Add(typePlugin.DisplayName);
                        icons_tmp.Add(typePlugin.Image);
                        FIFOEmployees.Add(typePlugin.DisplayName, yamlType);
                    }
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                    }
                    catch (System.Exception exception)
                    {
                        MessagesStream.Exception(exception);
                    }
                    rootPlugin = null;
                }
            }
            if (names_tmp.Count == 0)
            {
                return false;
            }

            names = new String[names_tmp.Count];
            icons = new Image[names_tmp.Count];
            for (int i = 0; i < names_tmp.Count; i++)
            {
                names[i] = names_tmp[i].ToString();
                icons[i] = (icons_tmp[i] as Image);
            }
            return true;
        }

        /// <summary>
        /// Creates a fresh EmployeeControlPlugin for a name returned by GetEmployeePlugins. Before
        /// that call FIFOEmployees is null and the lookup fails, so the result is null, as it is
        /// for a null or unknown name.
        /// </summary>
        public static EmployeeControlPlugin CreateEmployeePlugin(string displayName)
        {
            try
            {
                if (FIFOEmployees.Contains(displayName))
                {
                    Type yamlType = FIFOEmployees[displayName] as Type;
                    Object rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                    return (rootPlugin as EmployeeControlPlugin);
                }
            }
            catch
            {
            }
            return null;
        }



        /// <summary>
        /// Returns new, caller-owned instances of every public class deriving directly from
        /// EmployeeMenuPlugin, or an empty array.
        /// </summary>
        public static EmployeeMenuPlugin[] GetEmployeeActionPlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(EmployeeMenuPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                EmployeeMenuPlugin typePlugin = (rootPlugin as EmployeeMenuPlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            if (result_tmp.Count == 0)
            {
                return new EmployeeMenuPlugin[] { };
            }

            EmployeeMenuPlugin[] result = new EmployeeMenuPlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as EmployeeMenuPlugin);
            }
            result_tmp.Clear();
            return result;
        }
    


        /// <summary>
        /// Same pattern for EmpReportPlugin: one new instance per qualifying class, or an empty
        /// array.
        /// </summary>
        public static EmpReportPlugin[] GetEmpReportPlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(EmpReportPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                EmpReportPlugin typePlugin = (rootPlugin as EmpReportPlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            if (result_tmp.Count == 0)
            {
                return new EmpReportPlugin[] { };
            }

            EmpReportPlugin[] result = new EmpReportPlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as EmpReportPlugin);
            }
            result_tmp.Clear();
            return result;
        }



        /// <summary>
        /// Same pattern for TreePlugin; each call builds a new set of instances.
        /// </summary>
        public static TreePlugin[] GetTreePlugins()
        {
            try { InitiaTypes(); }
            catch { }

            ArrayList result_tmp = new ArrayList();
            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(TreePlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                TreePlugin typePlugin = (rootPlugin as TreePlugin);
                if (typePlugin != null)
                {
                    result_tmp.Add(typePlugin);
                }
                else
                {
                    try
                    {
                        if (rootPlugin is System.IDisposable)
                        {
                            (rootPlugin as System.IDisposable).Dispose();
                        }
                        rootPlugin = null;
                    }
                    catch { }
                }
            }
            if (result_tmp.Count == 0)
            {
                return new TreePlugin[] { };
            }

            TreePlugin[] result = new TreePlugin[result_tmp.Count];
            for (int i = 0; i < result_tmp.Count; i++)
            {
                result[i] = (result_tmp[i] as TreePlugin);
            }
            result_tmp.Clear();
            return result;
        }
    
        /// <summary>
        /// Full display name of the assembly holding Kernel. InitiaTypes loads by this name, which
        /// resolves to that same assembly, so plugin scanning covers only the types compiled with
        /// Kernel.
        /// </summary>
        public static String AssemblyName
		{
            get { return typeof(Kernel).Assembly.FullName; }
        }

        /// <summary>
        /// Returns the NetBIOS name of this computer, as reported by Environment.MachineName.
        /// </summary>
        public static string GetLocalMachineName()
        {
            return Environment.MachineName;
        }

        /// <summary>
        /// Maps each QueryType string to one live QueryPlugin instance. Plugins with a null or
        /// empty QueryType, or with one already present, are left out of the map, so the first type
        /// met keeps the key. Returns an empty table, not null, when none qualify; the caller owns
        /// the instances in it.
        /// </summary>
        public static Hashtable GetQueryPlugins()
        {
            Hashtable result = new Hashtable();

            try { InitiaTypes(); }
            catch (System.Exception exception) { MessagesStream.Exception(exception); }

            foreach (Type yamlType in workstationTypes)
            {
                if (yamlType == null ||
                    !yamlType.IsClass || !yamlType.IsPublic ||
                    yamlType.BaseType == null ||
                    yamlType.BaseType != typeof(QueryPlugin))
                {
                    continue;
                }

                Object rootPlugin = null;
                try
                {
                    rootPlugin = yamlType.Assembly.CreateInstance(yamlType.FullName);
                }
                catch (System.Exception exception)
                {
                    MessagesStream.Exception(exception);
                    continue;
                }
                if (rootPlugin == null)
                {
                    continue;
                }
                QueryPlugin typePlugin = (rootPlugin as QueryPlugin);
                if (typePlugin != null)
                {
                    // Hashtable compares string keys by case, so "Sql" and "sql" would be two
                    // different query types.
                    if (typePlugin.QueryType != null && typePlugin.QueryType.Length > 0 &&
                        !result.Contains(typePlugin.QueryType))
                    {
                        result.Add(typePlugin.QueryType, typePlugin);
                    }
                }
                else
                {
                    if (rootPlugin is System.IDisposable)
                    {
                        (rootPlugin as System.IDisposable).Dispose();
                    }
                    rootPlugin = null;
                }
            }
            return result;
        }


        /// <summary>
        /// Key passed to Tools.EncryptPassword for user names in UsersSerialize and to
        /// Tools.DecryptPassword in UsersDeSerialize; it must hold the same value at both ends for
        /// stored text to read back.
        /// </summary>
        public static string PassswordUser = "";
        /// <summary>
        /// Same role as PassswordUser, for passwords.
        /// </summary>
        public static string PassswordPwd = "";

        /// <summary>
        /// User names keyed by the hash code of a lowercased name; userPwds uses the same keys, and
        /// an entry counts only when both tables hold its key.
        /// </summary>
        private static Hashtable userNames = new Hashtable();
        private static Hashtable userPwds = new Hashtable();

        /// <summary>
        /// Default user and password, set by any SetUserPassword call with both values non-null;
        /// GetUserPassword answers nothing at all while userName is null.
        /// </summary>
        private static String userName = null;
        private static String pwd = null;

        /// <summary>
        /// Finds the credentials for keyName, and a null or empty key returns the default pair.
        /// Otherwise it tries, in order, the lowercased key itself and then two shorter names cut
        /// from it by the rules SetUserPassword stores under. The first pair found is returned.
        /// Returns false with both outs null when nothing matches, when no default user has been
        /// set yet, or on any exception.
        /// </summary>
        public static bool GetUserPassword(String keyName, out String user, out String pwd)
        {
            user = null; pwd = null;
            try
            {
                // Keyed lookups also depend on a default user existing, even though they never
                // read it.
                if (Kernel.userName == null)
                {
                    return false;
                }
                if (keyName == null || keyName.Length == 0)
                {
                    if (Kernel.userName != null)
                    {
                        user = Kernel.userName.ToString();
                    }
                    if (Kernel.pwd != null)
                    {
                        pwd = Kernel.pwd.ToString();
                    }
                    return true;
                }
                // Lookups go through string hash codes, so the key is lowercased first to make
                // "PC1" and "pc1" reach the same entry.
                int keyHashCode = keyName.ToLower().GetHashCode();
                if (userNames.Contains(keyHashCode) && userPwds.Contains(keyHashCode))
                {
                    user = ((String)userNames[keyHashCode]).ToString();
                    pwd = ((String)userPwds[keyHashCode]).ToString();
                    return true;
                }

                {
                    String userName = keyName;
                    int indexOf = userName.IndexOf('@');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(indexOf + 1);
                        indexOf = userName.IndexOf('.');
                        if (indexOf >= 0)
                        {
                            userName = userName.Substring(0, indexOf);
                        }
                    }
                    else
                    {
                        indexOf = userName.IndexOf('.');
                        if (indexOf >= 0)
                        {
                            userName = userName.Substring(indexOf + 1);
                            indexOf = userName.IndexOf('.');
                            if (indexOf >= 0)
                            {
                                userName = userName.Substring(0, indexOf);
                            }
                        }
                        else
                        {
                            indexOf = userName.IndexOf('\\');
                            if (indexOf >= 0)
                            {
                                userName = userName.Substring(0, indexOf);
                            }
                        }
                    }
                    keyHashCode = userName.ToLower().GetHashCode();
                    if (userNames.Contains(keyHashCode) && userPwds.Contains(keyHashCode))
                    {
                        user = ((String)userNames[keyHashCode]).ToString();
                        pwd = ((String)userPwds[keyHashCode]).ToString();
                        return true;
                    }
                }
                {
                    String userName = keyName;
                    int indexOf = userName.IndexOf('.');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(0, indexOf);
                    }
                    else
                    {
                        indexOf = userName.IndexOf('\\');
                        if (indexOf >= 0)
                        {
                            userName = userName.Substring(indexOf + 1);
                        }
                    }
                    keyHashCode = userName.ToLower().GetHashCode();
                    if (userNames.Contains(keyHashCode) && userPwds.Contains(keyHashCode))
                    {
                        user = ((String)userNames[keyHashCode]).ToString();
                        pwd = ((String)userPwds[keyHashCode]).ToString();
                        return true;
                    }
                }
                // None of the three forms of the key matched.
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores user and pwd under keyName and under several names derived from it and from user,
        /// so GetUserPassword can find them by any of those forms. With both values non-null they
        /// also become the default pair. With user or pwd null, the derived entries are only
        /// removed, which clears a key. An empty key changes only the default.
        /// </summary>
        public static bool SetUserPassword(String keyName, String user, String pwd)
        {
            if (user != null && pwd != null)
            {
                Kernel.userName = user.ToString();
                Kernel.pwd = pwd.ToString();
            }
            if (keyName == null || keyName.Length == 0)
            {
                return true;
            }

            // Before storing, this drops every entry whose stored user name, lowercased, equals
            // keyName as passed or equals user lowercased, so a user stored again under a new key
            // leaves no stale copy. The foreach breaks after each removal and the while loop
            // starts a fresh pass, because removing from a Hashtable during enumeration makes the
            // enumerator throw on its next step.
            bool removed = true;
            while (removed)
            {
                removed = false;
                foreach (object key in userNames.Keys)
                {
                    try
                    {
                        string keyName_1 = userNames[key] as string;
                        if (keyName_1 != null)
                        {
                            if ((keyName != null && keyName == keyName_1.ToLower()) || (user != null && user.ToLower() == keyName_1.ToLower()))
                            {
                                userNames.Remove(key);
                                userPwds.Remove(key);
                                removed = true;
                                break;
                            }
                        }
                    }
                    catch { }
                }
            }

            {
                // Stores the entry under the whole key, lowercased. Each store first removes the
                // old key so Add never meets a duplicate, including when two derived names turn
                // out equal.
                int keyHashCode = keyName.ToLower().GetHashCode();
                if (userNames.Contains(keyHashCode)) { userNames.Remove(keyHashCode); }
                if (userPwds.Contains(keyHashCode)) { userPwds.Remove(keyHashCode); }
                if (user != null && pwd != null) { userNames.Add(keyHashCode, user.ToString()); userPwds.Add(keyHashCode, pwd.ToString()); }

                // Same first derivation as GetUserPassword, so "pc1.lab.local" is also stored as
                // "lab", and the last pair stored for any name under "lab" is what a lookup by
                // "lab" finds.
                String userName = keyName;
                int indexOf = userName.IndexOf('@');
                if (indexOf >= 0)
                {
                    userName = userName.Substring(indexOf + 1);
                    indexOf = userName.IndexOf('.');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(0, indexOf);
                    }
                }
                else
                {
                    indexOf = userName.IndexOf('.');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(indexOf + 1);
                        indexOf = userName.IndexOf('.');
                        if (indexOf >= 0)
                        {
                            userName = userName.Substring(0, indexOf);
                        }
                    }
                    else
                    {
                        indexOf = userName.IndexOf('\\');
                        if (indexOf >= 0)
                        {
                            userName = userName.Substring(0, indexOf);
                        }
                    }
                }
                int oldKeyHashCode = userName.ToLower().GetHashCode();
                if (userNames.Contains(oldKeyHashCode)) { userNames.Remove(oldKeyHashCode); }
                if (userPwds.Contains(oldKeyHashCode)) { userPwds.Remove(oldKeyHashCode); }
                if (user != null && pwd != null) { userNames.Add(oldKeyHashCode, user.ToString()); userPwds.Add(oldKeyHashCode, pwd.ToString()); }

                // Same second derivation, so "pc1.lab.local" is also stored as "pc1" and
                // "LAB\admin" as "admin".
                userName = keyName;
                indexOf = userName.IndexOf('.');
                if (indexOf >= 0)
                {
                    userName = userName.Substring(0, indexOf);
                }
                else
                {
                    indexOf = userName.IndexOf('\\');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(indexOf + 1);
                    }
                }
                oldKeyHashCode = userName.ToLower().GetHashCode();
                if (userNames.Contains(oldKeyHashCode)) { userNames.Remove(oldKeyHashCode); }
                if (userPwds.Contains(oldKeyHashCode)) { userPwds.Remove(oldKeyHashCode); }
                if (user != null && pwd != null) { userNames.Add(oldKeyHashCode, user.ToString()); userPwds.Add(oldKeyHashCode, pwd.ToString()); }

                // With no user there is nothing to derive from it, and the entries above were only
                // cleared.
                if (user == null)
                {
                    return true;
                }
                userName = user;
                indexOf = userName.IndexOf('@');
                if (indexOf >= 0)
                {
                    userName = userName.Substring(indexOf + 1);
                    indexOf = userName.IndexOf('.');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(0, indexOf);
                    }
                }
                else
                {
                    indexOf = userName.IndexOf('\\');
                    if (indexOf >= 0)
                    {
                        userName = userName.Substring(0, indexOf);
                    }
                }
                oldKeyHashCode = userName.ToLower().GetHashCode();
                if (userNames.Contains(oldKeyHashCode)) { userNames.Remove(oldKeyHashCode); }
                if (userPwds.Contains(oldKeyHashCode)) { userPwds.Remove(oldKeyHashCode); }
                if (user != null && pwd != null) { userNames.Add(oldKeyHashCode, user.ToString()); userPwds.Add(oldKeyHashCode, pwd.ToString()); }

                return true;
            }
        }




        /// <summary>
        /// Lists the distinct stored user names with their passwords, in parallel arrays. Returns
        /// false with null arrays when nothing is stored.
        /// </summary>
        public static bool GetUsers(out string[] names, out string[] pwds)
        {
            names = null;
            pwds = null;
            // Only the keys of userNames are counted; each password is read from userPwds by the
            // same key.
            if (userNames.Keys.Count == 0)
            {
                return false;
            }

            // Both arrays are sized to the number of table entries; since duplicates are dropped,
            // slots past the last kept entry remain null, so callers must skip nulls.
            names = new string[userNames.Keys.Count];
            pwds = new string[userNames.Keys.Count];
            int n = 0;
            foreach (object key in userNames.Keys)
            {
                try
                {
                    names[n] = userNames[key] as string;
                    pwds[n] = userPwds[key] as string;

                    // A name already in an earlier slot is cleared and n is not advanced, so the
                    // next entry overwrites this slot. Names are compared by case, so "Admin" and
                    // "admin" both stay. The password kept is the one met first in Hashtable
                    // order, which is unspecified.
                    for (int i = n - 1; i >= 0; i--)
                    {
                        if (names[n] != null && names[i] != null)
                        {
                            if (names[i] == names[n])
                            {
                                names[n] = null;
                                pwds[n] = null;
                                break;
                            }
                        }
                    }
                    if (names[n] != null)
                    {
                        n++;
                    }
                }
                catch { }
            }
            return true;
        }

        /// <summary>
        /// Turns the stored users into text: each pair gives one line for the user name and one for
        /// the password. Each value is encrypted by Tools.EncryptPassword with its key, taken as
        /// UTF-16 bytes and written as Base64. Returns null when nothing is stored.
        /// </summary>
        public static String UsersSerialize()
        {
            String[] names = null, pwds = null;
            string serialize = null;
            if (!GetUsers(out names, out pwds))
            {
                return serialize;
            }
            if (names == null || names.Length == 0)
            {
                return serialize;
            }
            for (int i = 0; i < names.Length; i++)
            {
                // Slots left null by the de-duplication in GetUsers are skipped; every line
                // written, the last one included, ends with a newline.
                if (names[i] != null && pwds[i] != null)
                {
                    serialize += Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Tools.EncryptPassword(names[i], PassswordUser))) + "\n";
                    serialize += Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(Tools.EncryptPassword(pwds[i], PassswordPwd))) + "\n";
                }
            }
            return serialize;
        }

        /// <summary>
        /// Reads text written by UsersSerialize and stores each pair through SetUserPassword, with
        /// the user name serving as both key and user. Because each such call sets the default
        /// pair, the last pair read becomes the default.
        /// </summary>
        public static void UsersDeSerialize(String serialize)
        {
            if (serialize == null || serialize.Length == 0)
            {
                return;
            }
            // The closing newline yields a final empty element: two pairs give five parts and
            // arrays of two, and the loop visits 0, 2 and 4, skipping the empty fifth part.
            String[] serializes = serialize.Split('\n');
            if (serializes == null || serializes.Length == 0)
            {
                return;
            }
            String[] names = new String[serializes.Length / 2];
            String[] pwds = new String[serializes.Length / 2];
            // Lines are taken in pairs, user then password, as UsersSerialize writes them; each is
            // decoded from Base64 and UTF-16 before Tools.DecryptPassword runs with the matching
            // key.
            for (int i = 0; i < serializes.Length; i += 2)
            {
                if (serializes[i] == null)
                {
                    continue;
                }

                if (serializes[i].Length == 0)
                {
                    continue;
                }

                names[i / 2] = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(serializes[i]));
                names[i / 2] = Tools.DecryptPassword(names[i / 2], PassswordUser);

                pwds[i / 2] = System.Text.Encoding.Unicode.GetString(Convert.FromBase64String(serializes[i + 1]));
                pwds[i / 2] = Tools.DecryptPassword(pwds[i / 2], PassswordPwd);

                // Storing under the user name means the usual derived keys apply: a user
                // "LAB\admin" is found later by "LAB\admin", by "admin" or by "LAB".
                bool success = SetUserPassword(names[i / 2], names[i / 2], pwds[i / 2]);
            }
        }
    }
}
