/*
 * Builds tree views of Active Directory users and containers and of a list of network domain
 * names, and provides the entry points for background threads that refresh data and export, import
 * or delete the data history. AddActiveDirectoryTreeLdapEntry walks a DirectoryEntry recursively.
 * Containers become group nodes that carry an EmployeeGroup, and user entries become leaf nodes
 * that carry an Employee filled from LDAP attributes. Each call returns the number of users
 * beneath it, so containers with no users get their own icon. The thread methods take an object
 * argument and cast it, and NavigationHistory keeps up to 20 paths with a cursor for back and
 * forward moves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using WorkTracer;
using WorkTracer.Windows.WMI;
using WorkTracer.Windows.Forms;
using CyraTia.DataBase;
using Torbetra.Windows.Forms;
using c;

namespace WorkTracerConsole
{
    internal partial class MainForm : Form
    {
        /// <summary>
        /// Returns 0 for computer entries and for users whose node could not be added, 1 for each
        /// user added, and for a container the sum returned by its children. At depth 0 the entry
        /// is the root: it gets no node of its own, its children attach directly to node, and its
        /// name is not appended to ou_path. For example, with ou_path "" at the root, a container A
        /// at depth 1 stores ADOUName "" and passes "A" down, and a container B under A stores "A"
        /// and passes "A\B" to its children.
        /// </summary>
        private int AddActiveDirectoryTreeLdapEntry(int depth, System.DirectoryServices.DirectoryEntry dentry, TreeNodeEx node, string domain, string ou_path)
        {
            // Computer accounts add no node and count for nothing.
            if (dentry.SchemaClassName == @"computer") {
                // Exit if current node is a computer account
                return 0;
            }

            // Only "user" entries become leaves; every other schema class, including domains and
            // OUs, is treated as a container and recursed into.
            if (dentry.SchemaClassName == @"user") {
                // If object is an user...
                TreeNodeEx node_add = node.AddToNodes(get_name_string(dentry.Name));
                // If AddToNodes returns null, the user is skipped and not counted.
                if (node_add == null) {
                    return 0;
                }

                node_add.Type = (int)TreeNodeType.UsersDomainUser;
                node_add.ImageIndex = imageIndex_Dirs;
                node_add.SelectedImageIndex = imageIndex_Dirs;

                // Get account name
                var acc_name = get_name_string(dentry.Name);
                // The account name defaults to get_name_string(dentry.Name). It is replaced only
                // by the first value of "name", and only when that value is non-empty, because the
                // loop stops after one value either way.
                if (dentry.Properties[@"name"] != null) {
                    foreach (object p in dentry.Properties[@"name"]) {
                        if (p.ToString().Length <= 0) { break; }
                        acc_name = p.ToString();
                        break;
                    }
                }

                // Collects "key value|" pairs for this entry; the whole string is stored as the
                // last element of the ADProperties temp setting.
                var debug_print = @"account " + acc_name + @"|";
                debug_print = debug_print + @"domain " + domain + @"|";

                // - Search/Update Employee
                //
                var emp = CyraTia.DataBase.Employee.FetchByAccount(acc_name);
                // If no employee matches the account, a new instance is built with IsEmpty set and
                // this account as its only account; otherwise the fetched employee is updated in
                // place by the steps below.
                if (emp == null) {
                    emp = CyraTia.DataBase.Employee.CreateInstance();
                    emp.IsEmpty = true;
                    emp.DisplayName = get_name_string(dentry.Name);

                    emp.Accounts = new string[] { acc_name };
                }
                else {
                    node_add.ImageIndex = imageIndex_Dirs;
                    node_add.SelectedImageIndex = imageIndex_Dirs;
                }

                // SetValue
                //
                node_add.Value = emp;

                // The directory entry name and domain are recorded on both new and existing
                // employees.
                emp.ADDentryName = dentry.Name;
                emp.ADName = domain;

                // Each attribute block below takes only the first value and stops if it is empty,
                // so the employee field keeps its previous content when the directory has no
                // usable value. The node text changes only here, to the display name.
                if (dentry.Properties[@"name"] != null) {
                    foreach (object p in dentry.Properties[@"name"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.DisplayName = p.ToString();

                        node_add.Text = emp.DisplayName;

                        debug_print = debug_print + @"name " + emp.DisplayName + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"givenName"] != null) {
                    foreach (object p in dentry.Properties[@"givenName"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.FirstName = p.ToString();

                        debug_print = debug_print + @"firstname " + emp.FirstName + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"sn"] != null) {
                    foreach (object p in dentry.Properties[@"sn"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.LastName = p.ToString();

                        debug_print = debug_print + @"lastname " + emp.LastName + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"company"] != null) {
                    foreach (object p in dentry.Properties[@"company"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.Company = p.ToString();

                        debug_print = debug_print + @"company " + emp.Company + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"department"] != null) {
                    foreach (object p in dentry.Properties[@"department"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.Department = p.ToString();

                        debug_print = debug_print + @"department " + emp.Department + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"physicalDeliveryOfficeName"] != null) {
                    foreach (object p in dentry.Properties[@"physicalDeliveryOfficeName"]) {
                        if (p.ToString().Length <= 0) { break; }
                        emp.Office = p.ToString();

                        debug_print = debug_print + @"office " + emp.Office + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"mail"] != null) {
                    // mails stays null unless the first value is non-empty, so Mail is overwritten
                    // only when there is an address, and the stored value ends with a newline.
                    string mails = null;
                    foreach (object p in dentry.Properties[@"mail"]) {
                        if (p.ToString().Length <= 0) { break; }
                        mails += p.ToString() + "\n";
                        break;
                    }
                    if (mails != null) {
                        emp.Mail = mails;

                        debug_print = debug_print + @"mail " + emp.Mail + @"|";
                    }
                }

                if (dentry.Properties[@"description"] != null) {
                    foreach (object p in dentry.Properties[@"description"]) {
                        // Exit if Employee already has a description
                        if (emp.Description != null && emp.Description.Length != 0) { break; }
                        if (p.ToString().Length <= 0) { break; }

                        emp.Description = p.ToString();

                        debug_print = debug_print + @"desc " + emp.Description + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"objectGUID"] != null) {
                    foreach (object p in dentry.Properties[@"objectGUID"]) {
                        // Guid(byte[]) throws unless the array has exactly 16 bytes. Guids is
                        // replaced by this single value followed by a newline.
                        var bytes = (byte[])p;
                        if (bytes == null) { break; }
                        var guid = new Guid(bytes);
                        emp.Guids = guid.ToString() + "\n";

                        debug_print = debug_print + @"guid " + guid.ToString() + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"objectSID"] != null) {
                    foreach (object p in dentry.Properties[@"objectSID"]) {
                        var bytes = (byte[])p;
                        if (bytes == null) { break; }
                        // The SID is kept as Base64 of its raw bytes, not in its textual S- form.
                        emp.Sids = Convert.ToBase64String(bytes) + "\n";

                        break;
                    }
                }

                // The timestamp attributes and operatingSystem only go into debug_print; no
                // employee field is set from them.
                if (dentry.Properties[@"lastLogonTimestamp"] != null) {
                    foreach (object p in dentry.Properties[@"lastLogonTimestamp"]) {
                        debug_print = debug_print + @"logonTime " + LDAPDomain.GetTimeFromComLongtime(p) + @"|";

                        break;
                    }
                }

                if (dentry.Properties[@"accountExpires"] != null) {
                    foreach (object p in dentry.Properties[@"accountExpires"]) {
                        debug_print = debug_print + @"expire " + LDAPDomain.GetTimeFromComLongtime(p) + @"|";
                        break;
                    }
                }

                if (dentry.Properties[@"pwdLastSet"] != null) {
                    foreach (object p in dentry.Properties[@"pwdLastSet"]) {
                        debug_print = debug_print + @"pwdmod " + LDAPDomain.GetTimeFromComLongtime(p) + @"|";
                        break;
                    }
                }

                if (dentry.Properties[@"operatingSystem"] != null) {
                    foreach (object p in dentry.Properties[@"operatingSystem"]) {
                        debug_print = debug_print + @"os " + p.ToString() + @"|";
                        break;
                    }
                }

                // Add account name
                {
                    // Rebuilds the account list. Existing non-empty accounts that
                    // FastString.IsEqualAccounts finds different from acc_name are kept in order,
                    // and acc_name is appended last so it appears once. accounts_new runs in
                    // parallel: "name X" for each kept account, and debug_print as the last
                    // element. Example: Accounts {"a","b"} with acc_name "b" gives Accounts
                    // {"a","b"} and ADProperties {"name a", debug_print}.
                    var accounts_new = new ArrayList();
                    var accounts_curr = new ArrayList();

                    if (emp.Accounts != null) {
                        for (var i = 0; i < emp.Accounts.Length; i++) {
                            if (!string.IsNullOrEmpty(emp.Accounts[i]) && !FastString.IsEqualAccounts(emp.Accounts[i], acc_name)) {
                                accounts_curr.Add(emp.Accounts[i]);
                                accounts_new.Add(@"name " + emp.Accounts[i]);
                            }
                        }
                    }
                    accounts_curr.Add(acc_name);
                    accounts_new.Add(debug_print);

                    string[] prize_accounts = null;
                    string[] prize_accounts_new = null;
                    // acc_name has always been added at this point, so Count is at least 1 and
                    // both arrays are created.
                    if (accounts_curr.Count > 0) {
                        prize_accounts = new string[accounts_curr.Count];
                        prize_accounts_new = new string[accounts_curr.Count];

                        for (var i = 0; i < accounts_curr.Count; i++) {
                            prize_accounts[i] = (string)accounts_curr[i];
                            prize_accounts_new[i] = (string)accounts_new[i];
                        }
                    }
                    emp.Accounts = prize_accounts;
                    emp.SetTempSettings(@"ADProperties", prize_accounts_new);
                }

                // A user counts as one toward its parent's total.
                return 1;
            }
            else {
                // If object is a general object... (OU|Domain)
                TreeNodeEx node_add = node;
                {
                    // At depth 0, node_add stays the caller's node, which receives no Type, image
                    // or Value here.
                    if (depth > 0) {
                        // Add current general node to treeview
                        node_add = node.AddToNodes(get_name_string(dentry.Name));
                        // Every container, domain or not, gets type UsersDomainOU; only the image
                        // tells domains apart.
                        node_add.Type = (int)TreeNodeType.UsersDomainOU;

                        // Set node image index
                        //
                        if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName, @"domain")) {
                            node_add.ImageIndex = imageIndex_Failure;
                            node_add.SelectedImageIndex = imageIndex_Failure;
                        }
                        else {
                            node_add.ImageIndex = imageIndex_Transfer;
                            node_add.SelectedImageIndex = imageIndex_Transfer;
                        }

                        // SetValue
                        //
                        var mix = CyraTia.DataBase.EmployeeGroup.CreateInstance();

                        mix.IsEmpty = true;

                        mix.ADName = domain;
                        mix.ADOUName = ou_path;
                        mix.ADDentryName = dentry.Name;

                        node_add.Value = mix;
                    }

                    var node_add_children_count = 0;

                    // Add descendant nodes into node_add
                    //
                    if (depth > 0) {
                        // The path is extended only after ADOUName has been set, so a container
                        // stores its parent's path and passes its own path down, joined with a
                        // backslash.
                        ou_path += (!string.IsNullOrEmpty(ou_path)) ? @"\" : "";
                        ou_path += dentry.Name;
                    }

                    // The children's return values are summed. Child containers return their own
                    // user totals, so the sum counts users anywhere below, not direct children.
                    foreach (System.DirectoryServices.DirectoryEntry dentry_child in dentry.Children) {
                        node_add_children_count += AddActiveDirectoryTreeLdapEntry(depth + 1, dentry_child, node_add, domain, ou_path);
                    }

                    // Mark node without children
                    //
                    if (depth > 0 && node_add_children_count == 0) {
                        if (FastString.IsEqualCaseUnsensitive(dentry.SchemaClassName, @"domain")) {
                            node_add.ImageIndex = imageIndex_Warning;
                            node_add.SelectedImageIndex = imageIndex_Warning;
                        }
                        else {
                            node_add.ImageIndex = imageIndex_Ok;
                            node_add.SelectedImageIndex = imageIndex_Ok;
                        }
                    }

                    return node_add_children_count;
                }
            }
        }

        /// <summary>
        /// The argument must be an ArrayList. Any exception is discarded, and the AsyncCallsCache
        /// entry keyed by this type name and "engine" is removed whether or not the refresh
        /// succeeded.
        /// </summary>
        private void RefreshActiveDirectoriesThread(object in_value)
        {
            try { RefreshActiveDirectories((ArrayList)in_value); }
            catch { }
            AsyncCallsCache.Remove(this.GetType().ToString(), @"engine");
        }

        /// <summary>
        /// Shows a notification box and deletes it at once when SHOW_INTERNET_SEND_NOTIFY is false.
        /// Exceptions are passed to MessagesStream.
        /// </summary>
        private void SendAsyncMessageThread(object in_value)
        {
            try {
                notifyIcon.AddNotifyBox(ImageResources.GetImageIndex(@"", 16), Messages.MSG_INTERNET_SEND_TEXT1 + @" - " + Messages.MSG_INTERNET_SEND_TEXT2);
                if (!SHOW_INTERNET_SEND_NOTIFY) { notifyIcon.DeleteNotifyBox(); }
            }
            catch (Exception e) { MessagesStream.Exception(e); }
        }

        private void RefreshSnmpDevicesThread()
        {
            StartSnmpDevicesUpdate();
        }

        /// <summary>
        /// Same pattern as RefreshActiveDirectoriesThread: the cast or update may fail silently,
        /// and the "engine" cache entry is always removed afterward.
        /// </summary>
        private void RefreshWorkstationsThread(object in_value)
        {
            try { _UpdateWSState((ArrayList)in_value); }
            catch { }
            AsyncCallsCache.Remove(this.GetType().ToString(), @"engine");
        }

        /// <summary>
        /// The argument is the target file path. One query with all attributes is built for each
        /// stored object type, and they are written to that file in the order listed. Errors go to
        /// ExceptionsHandler.
        /// </summary>
        private static void UploadDataHistoryToDatabasesThread(object in_value)
        {
            try {
                // Create a query
                //
                var queries = new List<Query>();
                queries.Add(new Query(Workstation.TypeObject, Workstation._AllAttributes));
                queries.Add(new Query(WorkstationGroup.TypeObject, WorkstationGroup._AllAttributes));
                queries.Add(new Query(WorkstationValue.TypeObject, WorkstationValue._AllAttributes));
                queries.Add(new Query(SnmpDevice.TypeObject, SnmpDevice._AllAttributes));
                queries.Add(new Query(SnmpDeviceGroup.TypeObject, SnmpDeviceGroup._AllAttributes));
                queries.Add(new Query(SnmpDeviceValue.TypeObject, SnmpDeviceValue._AllAttributes));
                queries.Add(new Query(Employee.TypeObject, Employee._AllAttributes));
                queries.Add(new Query(EmployeeGroup.TypeObject, EmployeeGroup._AllAttributes));
                queries.Add(new Query(EmployeeValue.TypeObject, EmployeeValue._AllAttributes));
                queries.Add(new Query(Value.TypeObject, Value._AllAttributes));

                BaseObjectList.WriteToFile((string)in_value, queries.ToArray(), 100);
            }
            catch (Exception e) {
                ExceptionsHandler.Exception(e);
            }
        }

        /// <summary>
        /// Reads the data back from the file path given as the argument. InitializeDataBase runs
        /// afterward even when reading threw.
        /// </summary>
        private void DownloadDataHistoryFromDatabasesThread(object in_value)
        {
            try {
                var dl = new BaseObjectList();

                dl.ReadFromFile((string)in_value, true, false);
            }
            catch (Exception e) {
                ExceptionsHandler.Exception(e);
            }
            InitializeDataBase();
        }

        /// <summary>
        /// The thread argument is ignored.
        /// </summary>
        private void DeleteDataHistoryFromDatabasesThread(object in_value)
        {
            DeleteDataHistoryFromDatabases();
        }

        /// <summary>
        /// Rebuilds the children of treeNodeEx5 with one node per string in 戬. If 戬 is null, the
        /// method returns with the node emptied and InitializeDataBase is not called.
        /// </summary>
        private void CreateMicrosoftWindowsNetworkTree()
        {
            // Remove all associated child nodes
            treeNodeEx5.Nodes.Clear();

            if (戬 == null) { return; }

            for (var i = 0; i < 戬.Length; i++) {
                // Each domain node gets a single ">" child, so the tree shows an expand marker
                // before any real children exist.
                TreeNodeEx net_bios_name = treeNodeEx5.AddToNodes(戬[i], (int)TreeNodeType.ComputersDomain);
                net_bios_name.ImageIndex = imageIndex_Calendar;
                net_bios_name.SelectedImageIndex = imageIndex_Calendar;

                // Add a fake child node
                net_bios_name.AddToNodes(">");
                net_bios_name.Collapse();
            }

            InitializeDataBase();
        }

        private static bool staticFlag = false;
        private static string staticText = "";

        /// <summary>
        /// Keeps visited paths in HistoryPath. HistoryPosition is the number of slots up to and
        /// including the current path, so HistoryPath[HistoryPosition - 1] is the current path and
        /// the slots from HistoryPosition on hold forward history.
        /// </summary>
        private class NavigationHistory
        {
            public int HistoryPosition;

            /// <summary>
            /// Ignores null or empty paths, a repeat of the current path and a path equal to the
            /// next forward entry. Otherwise it writes at HistoryPosition, advances, and clears all
            /// forward entries. Example: [A,B,C] at position 3, Back to position 2, then Add("D")
            /// gives [A,B,D] at position 3. When all 20 slots are used, the oldest entry is dropped
            /// and the new one goes in the last slot, with the position left at 20.
            /// </summary>
            public void Add(string path)
            {
                if (path == null || path.Length == 0) {
                    return;
                }
                if (HistoryPosition > 0 && HistoryPath[HistoryPosition - 1] != null && HistoryPath[HistoryPosition - 1] == path) {
                    return;
                }
                // After a Back, navigating to the path that Forward would return leaves the
                // history and position unchanged.
                if (HistoryPosition < HistoryMaxCount && HistoryPath[HistoryPosition] != null && HistoryPath[HistoryPosition] == path) {
                    return;
                }
                if (HistoryPosition < HistoryMaxCount) {
                    HistoryPath[HistoryPosition] = path;
                    HistoryPosition++;
                    for (int i = HistoryPosition; i < HistoryMaxCount; i++) {
                        HistoryPath[i] = null;
                    }
                    return;
                }
                // History is full: shift entries to the left
                for (int i = 1; i < HistoryMaxCount; i++) {
                    HistoryPath[i - 1] = HistoryPath[i];
                }
                HistoryPath[HistoryMaxCount - 1] = path;
            }

            /// <summary>
            /// The next path of the history at each call; null after the last one, then it starts again
            /// </summary>
            public string IteratePath()
            {
                // Resumes after the last returned slot and skips null slots. At the end it resets
                // to -1, so the next call starts again from slot 0.
                for (IteratePosition++; IteratePosition < HistoryMaxCount; IteratePosition++) {
                    if (HistoryPath[IteratePosition] != null) {
                        return HistoryPath[IteratePosition];
                    }
                }
                IteratePosition = -1;
                return null;
            }

            private int IteratePosition = -1;

            /// <summary>
            /// From position 3 with [A,B,C], it returns B and moves to 2. From position 1 it
            /// returns A and moves to 0, and from 0 it returns null.
            /// </summary>
            public string Back()
            {
                string path = null;
                if (HistoryPosition > 1) {
                    path = HistoryPath[HistoryPosition - 2];
                    HistoryPosition--;
                }
                else if (HistoryPosition > 0) {
                    path = HistoryPath[HistoryPosition - 1];
                    HistoryPosition--;
                }
                return path;
            }

            /// <summary>
            /// At position 0, when slot 0 is set, it returns slot 1 and moves to 2. For example,
            /// [A,B,C] at position 0 returns B with position 2. Otherwise it returns the slot at
            /// the position and advances by one, giving null at 20 or when no forward entry exists.
            /// </summary>
            public string Forward()
            {
                string path = null;
                if (HistoryPosition == 0) {
                    if (HistoryPath[HistoryPosition] != null) {
                        path = HistoryPath[HistoryPosition + 1];
                        HistoryPosition++;
                        HistoryPosition++;
                    }
                }
                else if (HistoryPosition < HistoryMaxCount && HistoryPath[HistoryPosition] != null) {
                    path = HistoryPath[HistoryPosition];
                    HistoryPosition++;
                }
                return path;
            }

            /// <summary>
            /// Every loop and bound uses HistoryMaxCount, so it must not exceed the array length.
            /// </summary>
            public string[] HistoryPath = new string[20];
            public int HistoryMaxCount = 20;
        }

        /// <summary>
        /// Query for ActvieDirectory domains
        /// </summary>
        public delegate void RefreshActiveDirectoryesHandle();

        public delegate void RefreshExpandDomainTreeHandle(TreeNodeEx node_root, TreeNodeEx node_add);

        /// <summary>
        /// Values are stored in TreeNodeEx.Type as int and numbered in order from 0, so inserting a
        /// member shifts the number of every member after it.
        /// </summary>
        public enum TreeNodeType
        {
            Unknown = 0,
            Root,
            WorkstationRoot,
            EmployeeRoot,

            WorkstationGroup,
            EmployeeGroup,

            Workstation,
            Employee,
            MicrosoftWindowsNetwork,
            ActiveDirectoryUsers,
            ComputersDomain,
            ComputersDomainOU,
            ComputersDomainWorkstation,
            UsersDomain,
            UsersDomainOU,
            UsersDomainUser,
            SnmpDeviceRoot,
            SnmpDevice,
            SnmpDeviceGroup,
            NetworkUtils,
            NetworkUtilsPlugin,
            Events,
            Reports,
            Report,
            Finds,
            Find,
            Configure,
            About
        }

        private delegate void ShowProgressPercantegeHandle();

        private delegate bool ExpandDomainTreeNodeHandle(TreeNodeEx domainNode);
    }
}
