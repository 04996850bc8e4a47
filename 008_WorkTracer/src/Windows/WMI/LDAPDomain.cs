/*
 * Wraps System.DirectoryServices calls for an Active Directory domain reached over LDAP. It binds
 * with stored or prompted credentials, finds and removes computer and user accounts, reads a
 * user's attributes as one text line, writes one attribute or a password, and creates, deletes or
 * moves OUs and containers. ConnectToDomain yields the DirectoryEntry that the search, edit and
 * tree methods take as their starting node. Each of those finds its target either with a
 * DirectorySearcher filter or by walking child names level by level from that node. No state is
 * kept between calls, and failures come back as a false or null return, in most cases with an
 * errorMessage built from resource text or from the caught exception.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.Management;
using System.Windows.Forms;
using WorkTracer.Windows.Forms;
using System.Security.Principal;

namespace WorkTracer.Windows.WMI
{
    public class LDAPDomain
    {
        /// <summary>
        /// Bit values of the userAccountControl attribute as ADSI defines them. A value such as
        /// 0x0202 (514) combines ADS_UF_NORMAL_ACCOUNT with ADS_UF_ACCOUNTDISABLE, and
        /// DecodeUserFlags tests a flags word against these members.
        /// </summary>
        public enum ADS_USER_FLAG_ENUM : int
        {
            ADS_UF_SCRIPT = 0x0001,
            ADS_UF_ACCOUNTDISABLE = 0x0002,
            ADS_UF_HOMEDIR_REQUIRED = 0x0008,
            ADS_UF_LOCKOUT = 0x0010,
            ADS_UF_PASSWD_NOTREQD = 0x0020,
            ADS_UF_PASSWD_CANT_CHANGE = 0x0040,
            ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED = 0x0080,
            ADS_UF_TEMP_DUPLICATE_ACCOUNT = 0x0100,
            ADS_UF_NORMAL_ACCOUNT = 0x0200,
            ADS_UF_INTERDOMAIN_TRUST_ACCOUNT = 0x0800,
            ADS_UF_WORKSTATION_TRUST_ACCOUNT = 0x1000,
            ADS_UF_SERVER_TRUST_ACCOUNT = 0x2000,
            ADS_UF_DONT_EXPIRE_PASSWD = 0x10000,
            ADS_UF_MNS_LOGON_ACCOUNT = 0x20000,
            ADS_UF_SMARTCARD_REQUIRED = 0x40000,
            ADS_UF_TRUSTED_FOR_DELEGATION = 0x80000,
            ADS_UF_NOT_DELEGATED = 0x100000,
            ADS_UF_USE_DES_KEY_ONLY = 0x200000,
            ADS_UF_DONT_REQUIRE_PREAUTH = 0x400000,
            ADS_UF_PASSWORD_EXPIRED = 0x800000,
            ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION = 0x1000000
        }

        public static DirectoryEntry ConnectToDomain(String domain, Control owner, out string errorMessage)
        {
            errorMessage = null;

            DirectoryEntry entry = null;

            try
            {
                string userName;
                string password;

                // Any exception from this lookup or from showing the dialog lands in the outermost
                // catch, which returns null without a message.
                Kernel.GetUserPassword(domain, out userName, out password);

                try
                {
                    // DirectoryEntry binds lazily, so reading Name below is what makes the server
                    // check the credentials; a bad login surfaces as an exception there rather
                    // than in the constructor.
                    entry = new DirectoryEntry("LDAP://" + domain, userName, password);
                    string test = entry.Name;
                    if (test != null && entry != null)
                        return entry;
                }
                catch (Exception exp)
                {
                    // A message containing "access", "denied" or the resource text, compared in
                    // lower case, is taken as a credential failure and falls through to the
                    // prompt. Any other error is shown to the owner and ends the call with null. A
                    // bind that throws nothing but yields a null Name also reaches the prompt.
                    if (exp.Message.ToLower().IndexOf("access") < 0 &&
                        exp.Message.ToLower().IndexOf("denied") < 0 &&
                        exp.Message.ToLower().IndexOf(Tools.GetResString("LabelOneWord").ToLower()) < 0)
                    {
                        errorMessage = exp.Message;

                        if (owner != null)
                            MessagesStream.ShowMessageError(owner,
                                exp.Message,
                                Tools.GetResString("LabelOneWord") + " LDAP://" + domain);
                        return null;
                    }
                }

                // Without an owner window there is nobody to prompt, so a credential failure
                // returns null with errorMessage still null.
                if (owner == null)
                    return null;

                DlgUserPassword dlg = new DlgUserPassword();
                dlg.StartPosition = FormStartPosition.CenterParent;
                // Cancelling the dialog returns null without another bind attempt.
                if (dlg.ShowDialog(owner) != DialogResult.OK)
                    return null;

                try
                {
                    entry = new DirectoryEntry("LDAP://" + domain, dlg.UserName, dlg.Password);
                    string test = entry.Name;
                    if (test != null && entry != null)
                    {
                        // The stored pair is replaced only after the typed credentials have bound,
                        // so a mistyped password never overwrites the saved one.
                        userName = dlg.UserName;
                        password = dlg.Password;
                        Kernel.SetUserPassword(domain, userName, password);
                        return entry;
                    }
                }
                catch (Exception exp)
                {
                    // A failure with the typed credentials is final; no second prompt is shown.
                    errorMessage = exp.Message;

                    if (owner != null)
                        MessagesStream.ShowMessageError(owner,
                            exp.Message,
                            Tools.GetResString("LabelOneWord") + " LDAP://" + domain);
                    return null;
                }

                return null;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Remove a workstation from the domain
        /// </summary>
        /// <param name="domainEntry"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool RemoveWorkstation(DirectoryEntry domainEntry, string name, out string errorMessage)
        {
            // Deletes the first object the search finds, provided its schema class is computer.
            // name is passed unchanged as the whole DirectorySearcher filter, so it must already
            // be filter text such as (cn=PC01), and only the single result of FindOne is
            // considered. A null domainEntry returns false with no message.
            errorMessage = null;

            if (domainEntry == null)
                return false;

            try
            {
                DirectoryEntry entry = null;

                DirectorySearcher srch = new DirectorySearcher(domainEntry, name);
                SearchResult result = srch.FindOne();
                if (result != null)
                    entry = result.GetDirectoryEntry();

                // Check that entry type is computer
                if (entry != null)
                {
                    // The class comparison ignores case. Removal goes through the parent's
                    // Children collection, which deletes the object on the server; a match of any
                    // other class is left in place and reported as not found, exactly like no
                    // match.
                    if (FastString.IsEqualCaseUnsensitive(entry.SchemaClassName, "computer"))
                        entry.Parent.Children.Remove(entry);
                    else
                        entry = null;
                }

                if (entry == null)
                {
                    // The not-found text places the name between two resource strings; the other
                    // lookups in this class build their message the same way.
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + name + " " + Tools.GetResString("LabelNotFound");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                // Errors raised through COM interop often arrive wrapped, so the inner exception's
                // message, when present, is the more specific one.
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Remove a user from the domain
        /// </summary>
        /// <param name="domainEntry"></param>
        /// <param name="name"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool RemoveUser(DirectoryEntry domainEntry, string name, out string errorMessage)
        {
            // Same search, check and delete sequence as RemoveWorkstation, except that the found
            // object must have schema class user; name is likewise the raw search filter.
            errorMessage = null;

            if (domainEntry == null)
                return false;

            try
            {
                DirectoryEntry entry = null;

                DirectorySearcher srch = new DirectorySearcher(domainEntry, name);
                SearchResult result = srch.FindOne();
                if (result != null)
                    entry = result.GetDirectoryEntry();

                // Check that entry type is user
                if (entry != null)
                {
                    if (FastString.IsEqualCaseUnsensitive(entry.SchemaClassName, "user"))
                        entry.Parent.Children.Remove(entry);
                    else
                        entry = null;
                }

                if (entry == null)
                {
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + name + " " + Tools.GetResString("LabelNotFound");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Get time from the 64-bit format
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string GetTimeFromComLongtime(object obj)
        {
            // Public wrapper that turns any exception during conversion, such as a file time
            // outside the DateTime range, into null.
            try
            {
                return GetTimeFromComLongtime1(obj);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Converts an ADSI large-integer COM object to text; any other object type, for example a
        /// plain long or a DateTime, gives null.
        /// </summary>
        static string GetTimeFromComLongtime1(object obj)
        {
            Interop.ActiveDs.IADsLargeInteger iDsLargeInteger = obj as Interop.ActiveDs.IADsLargeInteger;
            if (iDsLargeInteger != null)
            {
                // Zero in both halves means no time is set and gives null. LowPart is a signed
                // 32-bit value, so it is cast to uint before adding. Without the cast, HighPart 1
                // with LowPart -1 would give 0xFFFFFFFF instead of 0x1FFFFFFFF. The sum counts
                // 100-nanosecond intervals since 1601 UTC, which FromFileTime turns into local
                // time, formatted with the full date and long time pattern F.
                if (iDsLargeInteger.HighPart != 0 || iDsLargeInteger.LowPart != 0)
                    return DateTime.FromFileTime(iDsLargeInteger.HighPart * 0x100000000L +
                        (uint)iDsLargeInteger.LowPart).ToString("F");
            }

            return null;
        }

        /// <summary>
        /// Decode user flags
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        public static string DecodeUserFlags(uint flags)
        {
            // Appends the resource text followed by "; " once for each tested bit that is set, in
            // ascending bit order, and returns null when none is set. The script and
            // normal-account bits are not tested, so 0x0200 alone yields null and 0x0202 yields
            // one segment.
            string value = null;

            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_ACCOUNTDISABLE) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_HOMEDIR_REQUIRED) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_LOCKOUT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_PASSWD_NOTREQD) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_PASSWD_CANT_CHANGE) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_ENCRYPTED_TEXT_PASSWORD_ALLOWED) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_TEMP_DUPLICATE_ACCOUNT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_INTERDOMAIN_TRUST_ACCOUNT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_WORKSTATION_TRUST_ACCOUNT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_SERVER_TRUST_ACCOUNT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_DONT_EXPIRE_PASSWD) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_MNS_LOGON_ACCOUNT) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_SMARTCARD_REQUIRED) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_TRUSTED_FOR_DELEGATION) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_NOT_DELEGATED) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_USE_DES_KEY_ONLY) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_DONT_REQUIRE_PREAUTH) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_PASSWORD_EXPIRED) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";
            if ((flags & (uint)ADS_USER_FLAG_ENUM.ADS_UF_TRUSTED_TO_AUTHENTICATE_FOR_DELEGATION) != 0)
                value += Tools.GetResString("LabelOneWord") + "; ";

            return value;
        }

        /// <summary>
        /// Escape a value for use inside an LDAP search filter
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        static string EscapeFilterValue(string value)
        {
            // Replaces the five characters that RFC 4515 reserves in filter values with a
            // backslash and two hex digits. For example, a*(b) becomes a\2a\28b\29, which matches
            // literally instead of acting as a wildcard or closing the filter. Each input
            // character is handled once, so the backslashes inserted here are never escaped again,
            // and null stays null.
            if (value == null)
                return null;

            StringBuilder sb = new StringBuilder();
            foreach (char ch in value)
            {
                switch (ch)
                {
                    case '\\': sb.Append("\\5c"); break;
                    case '*': sb.Append("\\2a"); break;
                    case '(': sb.Append("\\28"); break;
                    case ')': sb.Append("\\29"); break;
                    case '\0': sb.Append("\\00"); break;
                    default: sb.Append(ch); break;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// GetUserInfo
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="accountName"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static string GetUserInfo(DirectoryEntry parent, string accountName, out string errorMessage)
        {
            // Finds one account with up to four searches, each run only if the ones before found
            // nothing, then flattens its attributes into "name: value; " text. Returns null with
            // no message for a null parent or an empty name, and null with errorMessage set when
            // every search fails. It also returns null with no message when the account has no
            // printable values.
            errorMessage = null;
            if (parent == null || FastString.IsEmpty(accountName))
                return null;

            try
            {
                DirectoryEntry entry = null;

                // Both first-pass filters use the escaped account name as an exact value: first
                // against the logon name, then against the display name.
                string filter2 = "(" + "sAMAccountName" + "=" + EscapeFilterValue(accountName) + ")";
                string filter3 = "(" + "displayname" + "=" + EscapeFilterValue(accountName) + ")";

                DirectorySearcher srch = null;

                if (entry == null)
                {
                    srch = new DirectorySearcher(parent, filter2);
                    if (srch != null)
                    {
                        SearchResult result = srch.FindOne();
                        if (result != null)
                            entry = result.GetDirectoryEntry();
                    }
                }

                if (entry == null)
                {
                    srch = new DirectorySearcher(parent, filter3);
                    if (srch != null)
                    {
                        SearchResult result = srch.FindOne();
                        if (result != null)
                            entry = result.GetDirectoryEntry();
                    }
                }

                if (entry == null)
                {
                    string firstname = null;
                    string lastname = null;

                    int iscope = accountName.IndexOf('@');
                    if (iscope >= 0)
                    {
                        lastname = accountName.Substring(0, iscope);
                        firstname = accountName.Substring(iscope + 1);

                        iscope = firstname.IndexOf('.');
                        if (iscope >= 0)
                            firstname = firstname.Substring(0, iscope);

                        string newsamName = firstname + "." + lastname;
                        filter3 = "(" + "samaccountname" + "=" + EscapeFilterValue(newsamName) + ")";

                        srch = new DirectorySearcher(parent, filter3);
                        if (srch != null)
                        {
                            SearchResult result = srch.FindOne();
                            if (result != null)
                                entry = result.GetDirectoryEntry();
                        }
                    }
                }

                if (entry == null)
                {
                    string lastname = null;

                    int iscope = accountName.IndexOf('@');
                    if (iscope >= 0)
                    {
                        lastname = accountName.Substring(0, iscope);

                        string newsamName = lastname;
                        filter3 = "(" + "samaccountname" + "=" + EscapeFilterValue(newsamName) + ")";

                        srch = new DirectorySearcher(parent, filter3);
                        if (srch != null)
                        {
                            SearchResult result = srch.FindOne();
                            if (result != null)
                                entry = result.GetDirectoryEntry();
                        }
                    }
                }

                // value starts null and stays null if no attribute contributes text.
                string value = null;
                if (entry != null)
                {
                    // Each attribute is read only for its first non-null value because of the
                    // break below, so a multi-valued attribute shows just one entry.
                    foreach (object obj in entry.Properties.PropertyNames)
                    {
                        string name = obj.ToString();
                        string val = null;
                        try
                        {
                            if (entry.Properties[name] != null)
                                foreach (object v in entry.Properties[name])
                                {
                                    if (v != null)
                                    {
                                        val = v.ToString();

                                        // These attributes go through GetTimeFromComLongtime. A
                                        // value that is not an ADSI large integer, or that is
                                        // zero, becomes null, and the attribute is then left out
                                        // of the result.
                                        if (name == "pwdLastSet" ||
                                            name == "lastLogon" ||
                                            name == "lastLogoff" ||
                                            name == "accountExpires" ||
                                            name == "badPasswordTime" ||
                                            name == "lockoutTime" ||
                                            name == "whenChanged" ||
                                            name == "whenCreated" ||
                                            name == "dSCorePropagationData")
                                            val = GetTimeFromComLongtime(v);

                                        // The raw bytes of objectGUID are turned into the usual
                                        // hyphenated Guid text by the Guid(byte[]) constructor.
                                        if (name == "objectGUID")
                                        {
                                            byte[] guid = v as byte[];
                                            if (guid != null)
                                            {
                                                Guid g = new Guid(guid);
                                                val = g.ToString();
                                            }
                                        }

                                        // objectSid is shown byte by byte in decimal, joined with
                                        // colons; for example, bytes 1, 5, 0 give 1:5:0. A value
                                        // that is not a byte array leaves val null, so the
                                        // attribute is dropped.
                                        if (name == "objectSid")
                                        {
                                            byte[] guid = v as byte[];
                                            val = null;

                                            if (guid != null)
                                            {
                                                for (int t = 0; t < guid.Length; t++)
                                                    if (val == null)
                                                        val = guid[t].ToString();
                                                    else
                                                        val = val + ":" + guid[t].ToString();
                                            }
                                        }

                                        break;
                                    }
                                }
                        }
                        catch
                        { ;}

                        // Attributes whose reading threw, or whose value ended up null or empty,
                        // are skipped; the rest are concatenated in PropertyNames order.
                        if (!FastString.IsEmpty(val))
                            value += (name + ": " + val + "; ");
                    }
                }

                if (entry == null)
                {
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + accountName + " " + Tools.GetResString("LabelNotFound");
                    return null;
                }

                srch.Dispose();

                return value;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return null;
            }
        }

        /// <summary>
        /// Looks the account up by exact sAMAccountName, retrying with the part before @ when the
        /// first search fails and @ follows at least one character. It then replaces the named
        /// attribute with propertyValue and writes it with CommitChanges. Returns false with a
        /// not-found message when neither search matches.
        /// </summary>
        public static bool SetUserProperties(DirectoryEntry parent, string accountName, string propertyName, object propertyValue, out string errorMessage)
        {
            errorMessage = null;
            if (parent == null || FastString.IsEmpty(accountName))
                return false;

            try
            {
                DirectoryEntry entry = null;

                string filter = "(" + "sAMAccountName" + "=" + EscapeFilterValue(accountName) + ")";
                DirectorySearcher srch = new DirectorySearcher(parent, filter);
                SearchResult result = srch.FindOne();
                // an account given as name@domain is found by its name, as GetUserInfo finds it
                if (result == null && accountName.IndexOf('@') > 0)
                    result = new DirectorySearcher(parent, "(" + "sAMAccountName" + "=" + EscapeFilterValue(accountName.Substring(0, accountName.IndexOf('@'))) + ")").FindOne();
                if (result != null)
                    entry = result.GetDirectoryEntry();

                if (entry != null)
                {
                    // as text: Mono's DirectoryEntry writes string values only
                    entry.Properties[propertyName].Value = Convert.ToString(propertyValue);
                    // Nothing reaches the server until CommitChanges, and an error it raises goes
                    // to the catch below.
                    entry.CommitChanges();
                }

                srch.Dispose();

                if (entry == null)
                {
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + accountName + " " + Tools.GetResString("LabelNotFound");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Finds the account the same two ways as SetUserProperties and calls the ADSI SetPassword
        /// method on it. Returns false with a not-found message when no account matches; a rejected
        /// password surfaces as an exception whose message is returned.
        /// </summary>
        public static bool SetUserPassword(DirectoryEntry parent, string accountName, string password, out string errorMessage)
        {
            errorMessage = null;
            if (parent == null || FastString.IsEmpty(accountName))
                return false;

            try
            {
                DirectoryEntry entry = null;

                string filter = "(" + "sAMAccountName" + "=" + EscapeFilterValue(accountName) + ")";
                DirectorySearcher srch = new DirectorySearcher(parent, filter);
                SearchResult result = srch.FindOne();
                // an account given as name@domain is found by its name, as GetUserInfo finds it
                if (result == null && accountName.IndexOf('@') > 0)
                    result = new DirectorySearcher(parent, "(" + "sAMAccountName" + "=" + EscapeFilterValue(accountName.Substring(0, accountName.IndexOf('@'))) + ")").FindOne();
                if (result != null)
                    entry = result.GetDirectoryEntry();

                if (entry != null)
                {
                    // Invoke wraps failures of the COM method in a TargetInvocationException,
                    // which is why the catch prefers the inner exception's message.
                    entry.Invoke("SetPassword", new object[] { password });
                    entry.CommitChanges();
                }

                parent.Dispose();

                if (entry == null)
                {
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + accountName + " " + Tools.GetResString("LabelNotFound");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// AddWorkstation
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="path"></param>
        /// <param name="ws"></param>
        /// <param name="dept"></param>
        /// <param name="region"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool AddWorkstation(DirectoryEntry parent, string path, string ws, string dept, string region, out string errorMessage)
        {
            // Creates a computer object CN=ws inside the OU reached by path, optionally setting
            // its department and info attributes. path is split on backslashes, and each non-empty
            // segment is looked up as OU=segment under the previous one. So Sales\East means
            // OU=East inside OU=Sales under parent, and empty segments from a doubled backslash
            // are ignored. A null or empty path returns false with no message.
            errorMessage = null;

            if (parent == null)
                return false;

            if (path == null || path.Length == 0)
                return false;

            try
            {
                DirectoryEntry entry = null;

                string[] paths = path.Split('\\');

                int i;
                if (paths != null)
                {
                    entry = parent;
                    for (i = 0; i < paths.Length; i++)
                    {
                        if (paths[i] != null && paths[i].Length > 0)
                            entry = entry.Children.Find("OU=" + paths[i]);
                    }
                }

                // The new object exists only in memory until CommitChanges below.
                DirectoryEntry ou = entry.Children.Add("CN=" + ws, "computer");

                if (ou != null)
                {
                    // A null or empty dept or region leaves that attribute unset.
                    if (dept != null && dept.Length > 0)
                        ou.Properties["department"].Add(dept);
                    if (region != null && region.Length > 0)
                        ou.Properties["info"].Add(region);

                    ou.CommitChanges();
                }

                if (ou == null)
                {
                    errorMessage = Tools.GetResString("LabelFailedAddWorkstation") + " " + ws + " ";
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Add a new OU to domain
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="path"></param>
        /// <param name="ws"></param>
        /// <param name="dept"></param>
        /// <param name="region"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool AddOU(DirectoryEntry parent, string path, string ws, string dept, string region, out string errorMessage)
        {
            // Walks path from parent one backslash-separated segment at a time, trying OU=, CN=,
            // DC= and then the bare segment, and creates ws under the entry reached. If any
            // segment resolved as a CN= or DC= child, the new child is CN=ws with an empty class
            // name; otherwise it is an organizationalUnit named OU=ws. A null or empty path
            // creates OU=ws directly under parent.
            errorMessage = null;

            if (parent == null)
                return false;

            bool isou = false;

            try
            {
                DirectoryEntry entry = parent;

                string[] paths;
                if (path != null && path.Length > 0)
                {
                    paths = path.Split('\\');
                    if (paths != null)
                    {
                        // The loop stops once a segment cannot be found in any form. entry is then
                        // null, so nothing is created and the failure message is returned.
                        for (int i = 0; i < paths.Length && entry != null; i++)
                        {
                            if (paths[i] != null && paths[i].Length > 0)
                            {
                                DirectoryEntry entry2 = null;

                                try
                                {
                                    entry2 = entry.Children.Find("OU=" + paths[i]);
                                }
                                catch
                                { ;}

                                if (entry2 == null)
                                {
                                    try
                                    {
                                        entry2 = entry.Children.Find("CN=" + paths[i]);
                                        // isou is set only when Find succeeds, because Find throws
                                        // on a missing child; once set, it stays set for all
                                        // deeper segments.
                                        isou = true;
                                    }
                                    catch
                                    { ;}
                                }

                                if (entry2 == null)
                                {
                                    try
                                    {
                                        entry2 = entry.Children.Find("DC=" + paths[i]);
                                        isou = true;
                                    }
                                    catch
                                    { ;}
                                }

                                if (entry2 == null)
                                {
                                    try
                                    {
                                        // The bare form lets a segment carry its own prefix, such
                                        // as OU=Sales, which the prefixed attempts above would
                                        // have doubled.
                                        entry2 = entry.Children.Find(paths[i]);
                                    }
                                    catch
                                    { ;}
                                }

                                entry = entry2;
                            }
                        }
                    }
                }

                DirectoryEntry newEntry = null;

                if (entry != null)
                {
                    if (isou)
                        newEntry = entry.Children.Add("CN=" + ws, "");
                    else
                        newEntry = entry.Children.Add("OU=" + ws, "organizationalUnit");

                    if (newEntry != null)
                    {
                        if (dept != null && dept.Length > 0)
                            newEntry.Properties["department"].Add(dept);
                        if (region != null && region.Length > 0)
                            newEntry.Properties["info"].Add(region);

                        newEntry.CommitChanges();
                    }
                }

                if (newEntry == null)
                {
                    errorMessage = Tools.GetResString("LabelFailedAddWorkstation") + " " + ws + " ";
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Remove a OU
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="path"></param>
        /// <param name="OU"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool RemoveOU(DirectoryEntry parent, string path, string OU, out string errorMessage)
        {
            // Deletes the child named OU from the container reached by path. Unlike the other tree
            // methods, path is split on forward slashes. Each segment, and the OU name itself, is
            // tried first as given, then as OU=name, then as CN=name.
            errorMessage = null;

            if (parent == null)
                return false;

            try
            {
                DirectoryEntry entry = parent;

                string[] paths;
                if (path != null && path.Length > 0)
                {
                    paths = path.Split("/".ToCharArray());
                    if (paths != null)
                    {
                        for (int i = 0; i < paths.Length; i++)
                        {
                            if (paths[i] != null && paths[i].Length > 0)
                            {
                                try
                                {
                                    // Each fallback runs only when the previous Find threw. If the
                                    // CN= form also fails, its exception leaves through the outer
                                    // catch and the call returns false with that message.
                                    entry = entry.Children.Find(paths[i]);
                                }
                                catch
                                {
                                    try
                                    {
                                        entry = entry.Children.Find("OU=" + paths[i]);
                                    }
                                    catch
                                    {
                                        entry = entry.Children.Find("CN=" + paths[i]);
                                    }
                                }
                            }
                        }
                    }
                }

                DirectoryEntry OUEntry = null;

                try
                {
                    // The same three-form lookup is applied to the name being removed, within the
                    // last container reached.
                    OUEntry = entry.Children.Find(OU);
                }
                catch
                {
                    try
                    {
                        OUEntry = entry.Children.Find("OU=" + OU);
                    }
                    catch
                    {
                        OUEntry = entry.Children.Find("CN=" + OU);
                    }
                }

                if (OUEntry != null)
                    entry.Children.Remove(OUEntry);

                if (OUEntry == null)
                {
                    errorMessage = Tools.GetResString("LabelOneWord") + " " + OU + " " + Tools.GetResString("LabelNotFound");
                    return false;
                }

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }

        /// <summary>
        /// Move a OU to another OU
        /// </summary>
        /// <param name="parent"></param>
        /// <param name="sourcePath"></param>
        /// <param name="sourceName"></param>
        /// <param name="targetPath"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        public static bool MoveTo(DirectoryEntry parent, string sourcePath, string sourceName, string targetPath, out string errorMessage)
        {
            // Moves the child sourceName of the container at sourcePath into the container at
            // targetPath; both paths are backslash-separated and walked from parent. Path segments
            // are tried as OU= then CN=, and the source name as given, then OU=, then CN=. An
            // empty sourcePath or targetPath means parent itself.
            errorMessage = null;

            if (parent == null)
                return false;

            try
            {
                DirectoryEntry entry = parent;

                string[] paths;
                if (sourcePath != null && sourcePath.Length > 0)
                {
                    paths = sourcePath.Split('\\');
                    if (paths != null)
                    {
                        for (int i = 0; i < paths.Length; i++)
                        {
                            if (paths[i] != null && paths[i].Length > 0)
                            {
                                try
                                {
                                    entry = entry.Children.Find("OU=" + paths[i]);
                                }
                                catch
                                {
                                    // When neither form exists, the CN= lookup throws, and the
                                    // catch below returns false with the directory's message.
                                    entry = entry.Children.Find("CN=" + paths[i]);
                                }
                            }
                        }
                    }
                }

                // The target walk starts again from parent, not from the source container.
                DirectoryEntry TargetEntry = parent;

                string[] paths2;
                if (targetPath != null && targetPath.Length > 0)
                {
                    paths2 = targetPath.Split('\\');
                    if (paths2 != null)
                    {
                        for (int i = 0; i < paths2.Length; i++)
                        {
                            if (paths2[i] != null && paths2[i].Length > 0)
                            {
                                try
                                {
                                    TargetEntry = TargetEntry.Children.Find("OU=" + paths2[i]);
                                }
                                catch
                                {
                                    TargetEntry = TargetEntry.Children.Find("CN=" + paths2[i]);
                                }
                            }
                        }
                    }
                }

                DirectoryEntry OUEntry = null;

                try
                {
                    OUEntry = entry.Children.Find(sourceName);
                }
                catch
                {
                    try
                    {
                        OUEntry = entry.Children.Find("OU=" + sourceName);
                    }
                    catch
                    {
                        OUEntry = entry.Children.Find("CN=" + sourceName);
                    }
                }

                // DirectoryEntry.MoveTo with only a new parent keeps the object's relative name.
                // The false return just after this sets no errorMessage, unlike the exception
                // paths.
                if (OUEntry != null)
                    OUEntry.MoveTo(TargetEntry);

                if (OUEntry == null)
                    return false;

                return true;
            }
            catch (Exception exp)
            {
                if (exp.InnerException != null)
                    errorMessage = exp.InnerException.Message;
                else
                    errorMessage = exp.Message;

                return false;
            }
        }
    }
}
