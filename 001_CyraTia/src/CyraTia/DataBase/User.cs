/*
 * Represents a user account stored as a database row through BaseObject's field dictionary, and
 * also serves as the .NET IPrincipal and IIdentity for that user. Column names, SQL types and
 * attribute sets tell the base persistence layer how to read and write the row, and one Fetch
 * overload can load the user and its UserRole rows in a single batched query package. Role
 * membership lives in a lazily filled UserRoles list: the Add and Remove methods edit it,
 * AfterSave writes changed entries back with the user's ID, and BeforeDelete clears it. Logon and
 * LogonWithCertificate set the authentication state in memory, and CurrentPrincipal exposes the
 * active user through a static field and the thread principal.
 */
using System;
using WorkTracer;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Security.Principal;
using System.Web;
using System.Data;
using System.Timers;
using Torbetra.Web;

using 儹;
namespace CyraTia.DataBase
{
    /// <summary>
    /// Serializable user row that also acts as its own principal and identity, so one object
    /// carries the stored account data, the role list and the logon state.
    /// </summary>
    [Serializable]
    public class User : BaseObject, IPrincipal, IIdentity
    {
        /// <summary>
        /// Creates an empty user with no fields set, so ID reads as -1 until a row is loaded or
        /// saved.
        /// </summary>
        public User()
            : base()
        { }


        /// <summary>
        /// Serialization constructor that hands the field data to BaseObject; the fields marked
        /// NonSerialized (photo box and role list) come back null and are rebuilt lazily.
        /// </summary>
        public User(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }

        /// <summary>
        /// Field and column names used as keys into the Fields dictionary and in queries; FieldName
        /// is an alias of aName.
        /// </summary>
        public const string aID = "ID";
        public const string aName = "Name";
        public const string FieldName = aName;
        public const string aFullName = "FullName";
        public const string aCompany = "Company";
        public const string aPost = "Post";
        public const string aMail = "Mail";
        public const string aComment = "Comment";
        public const string aPhoto = "Photo";
        public const string aEnable = "Enable";
        public const string aIsAdmin = "IsAdmin";
        public const string aIsExportClient = "IsExportClient";
        public const string aCertificate = "Certificate";
        public const string aPasswordHash = "PasswordHash";
        public const string aUserGroup = "UserGroup";
        public const string aRoleRequest = "RoleRequest";
        public const string aUserRole = "UserRole";
        public const string aClient = "Client";
        public const string aIsAuthenticated = "IsAuthenticated";
        public const string aAuthenticatedID = "AuthenticatedID";

        public override string ObjectType
        {
            // The object type name is taken from UserRole.aUser, so the user-link column in
            // UserRole and this type share one constant.
            get { return UserRole.aUser; }
        }

        public override string TableName
        {
            // Table name is the object type followed by a suffix returned by 兰.壠.
            get { return ObjectType + 兰.壠(""); }
        }

        // Объявить поля содержимого и их тип
        public override System.Data.SqlDbType GetFiledType(string name)
        {
            // Maps a field name to its SQL column type by testing each known name in turn; for
            // example aPhoto gives Image and aEnable gives Bit.
            if (name == aID)
                return System.Data.SqlDbType.Int;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == aPhoto)
                return System.Data.SqlDbType.Image;

            if (name == aEnable)
                return System.Data.SqlDbType.Bit;

            if (name == aIsAdmin)
                return System.Data.SqlDbType.Bit;

            if (name == aIsExportClient)
                return System.Data.SqlDbType.Bit;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            if (name == aUserGroup)
                return System.Data.SqlDbType.Int;

            if (name == aIsAuthenticated)
                return System.Data.SqlDbType.Bit;

            if (name == 兰.壠(""))
                return System.Data.SqlDbType.VarChar;

            // Any name not matched above, including unknown ones, falls back to VarChar.
            return System.Data.SqlDbType.VarChar;
        }

        // Объявить первичный ключ таблицы
        public override string PrimaryKeyName
        {
            // The ID column is the key that Fetch, UserRoles and BeforeDelete use to find this row
            // and its roles.
            get { return aID; }
        }

        // Объявить первичный ключ родительской таблицы
        public override string ParentKeyName
        {
            get { return 兰.壠(""); }
        }

        // Объявить множество всех возможных полей таблицы
        public static AttributesCollection _AllAttributes
        {
            get
            {
                // Built once on first access and cached in _aAllAttributes for every later caller.
                if (_aAllAttributes == null)
                {
                    // The user's own columns; aUserGroup, aIsAuthenticated and aAuthenticatedID
                    // are not in this set.
                    _aAllAttributes = AttributesCollection.Create(new string[] { aID, aName, aFullName, aCompany, 
                        aPost, aMail, aComment, aPhoto, aEnable, aIsAdmin, aIsExportClient, aCertificate, aPasswordHash });

                    // The child role set holds every UserRole attribute plus one extra attribute
                    // of type Role, so each loaded UserRole can carry its Role object.
                    AttributesCollection all_attributes = AttributesCollection.Create(new string[0]);
                    all_attributes.AddRange(UserRole._AllAttributes);
                    all_attributes.Add(new Attribute(兰.壠(""), Role.TypeObject));

                    // The UserRole rows are attached as a child collection under the aUserRole
                    // key, which the UserRoles getter later reads and removes.
                    _aAllAttributes.Add(
                        new AttributeChild(aUserRole, UserRole.TypeObject, all_attributes) 
                    );
                }
                return _aAllAttributes;
            }
        }

        // Объявить множество всех возможных полей таблицы
        public static AttributesCollection _AllAuthAttributes
        {
            get
            {
                if (_aAllAuthAttributes == null)
                {
                    // A smaller set for authentication: identity, password hash, enable flag,
                    // certificate, full name and the two flags, without profile fields such as
                    // mail or photo.
                    _aAllAuthAttributes = AttributesCollection.Create(new string[] { aID, aName, aPasswordHash, aEnable, aCertificate, aFullName, aIsAdmin, aIsExportClient });

                    // The child UserRole entry is given no attribute list here.
                    _aAllAuthAttributes.Add(
                        new AttributeChild(aUserRole, UserRole.TypeObject) // все поля UserRole
                    );
                }
                return _aAllAuthAttributes;
            }
        }

        // Переопределить - отдавать множество всех возможных полей таблицы
        public override AttributesCollection AllAttributes
        {
            // The instance-level override returns the same cached static set as _AllAttributes.
            get { return _AllAttributes; }
        }

        // Переопределить - указывать декларацию реального класса
        public static System.Type TypeObject
        {
            get { return typeof(User); }
        }

        // Создать чистый экземпляр класса
        public static User CreateInstance()
        {
            // Returns a fresh unsaved user; it is the same as calling the default constructor.
            User newobject = new User();
            return newobject;
        }

        // Извлечь экземпляр класса из таблицы по значению первичного ключа
        public static User Fetch(object primaryKey)
        {
            // Loads the user by primary key through the generic BaseObject fetch and casts the
            // result to User.
            return (User)BaseObject.Fetch(typeof(User), primaryKey);
        }

        // Извлечь экземпляр класса из таблицы по значению первичного ключа
        public static User Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            // Same as the overload above, but only the listed attributes are read.
            return (User)BaseObject.Fetch(typeof(User), primaryKey, returnAttributes);
        }
        // Извлечь экземпляр класса из таблицы по значению первичного ключа
        public static User Fetch(object primaryKey, AttributesCollection returnAttributes, AttributesCollection include_roles)
        {
            // Builds up to two queries (user, then optionally its roles) and runs them together,
            // so the result array is read in that same order.
            List<Query> query_list = new List<Query>();

            Query user_query = new Query(TypeObject );
            user_query.Attributes.AddRange(returnAttributes);
            // Only one user row is wanted; the criterion is a prefix from 兰.壠 followed by the
            // key's text.
            user_query.Top = 1;
            user_query.Criterion = 兰.壠("")+primaryKey.ToString();
            query_list.Add(user_query);

            // задеать найти список прав доступа
            Query user_role_query=null;
            // When include_roles is null the role query is skipped and the user's UserRoles list
            // is left to load lazily later.
            if(include_roles!=null)
            {
                user_role_query = new Query(UserRole.TypeObject);

                user_role_query.Attributes.AddRange(include_roles);

                user_role_query.Criterion = 兰.壠("") + primaryKey.ToString();

                query_list.Add(user_role_query);
            }


            // RunPackage returns one result list per query, in the order the queries were added.
            BaseObjectList[] nb_packet_rets = Query.RunPackage(query_list);

            // No result lists at all, or no matching user row, both give null rather than an empty
            // User.
            if (nb_packet_rets == null || nb_packet_rets.Length==0)
                return null;

            int i_ret = 0;

            if (nb_packet_rets[0].Count == 0)
                return null;

            // i_ret walks the result array: index 0 is the user, index 1 (only present when roles
            // were requested) is the role list.
            User ret_user = (User)nb_packet_rets[i_ret++][0];

            if (include_roles != null)
            {
                // The roles are stored straight into the cached list, so a later UserRoles call
                // won't run its own query.
                BaseObjectList nb_roles = nb_packet_rets[i_ret++];
                ret_user._lstUserRoles = new List<UserRole>();

                foreach (BaseObject nb_role in nb_roles)
                {
                    ret_user._lstUserRoles.Add((UserRole)nb_role);
                }
            }
            
            return ret_user;

           
        }

        public static User Unknown
        {
            // Each call builds a new unsaved User whose only field is Name; its ID reads -1, so it
            // has no stored roles.
            get { User u = new User(); u.Name = 兰.壠(""); return u; }
        }

        //********************************************************

        public static User CurrentPrincipal
        {
            get
            {
                // An explicitly assigned user takes precedence; otherwise the thread principal is
                // used, and it gives null when that principal is not a User.
                if (_CurrentPrincipal != null)
                    return _CurrentPrincipal;
 
                return System.Threading.Thread.CurrentPrincipal as User;
               
            }
            set
            {
                // The setter writes both the static field and the current thread's principal, so
                // both lookups return the same user.
                _CurrentPrincipal = value;
                System.Threading.Thread.CurrentPrincipal = value;
            }
        }



        //********************************************************

        public int ID { get { return Fields.ContainsKey(aID) ? (int)Fields[aID] : -1; } }
        public string Name
        {
            // Like most properties here, reading a field that was never loaded returns a default
            // (null here) instead of throwing; each setter also marks the field as modified so it
            // gets saved.
            get { return Fields.ContainsKey(aName) ? (string)Fields[aName] : null; }
            set { SetField(aName, value); SetFieldModif(aName, true); }
        }

        public string FullName
        {
            get { return Fields.ContainsKey(aFullName) ? (string)Fields[aFullName] : null; }
            set { SetField(aFullName, value); SetFieldModif(aFullName, true); }
        }

        public string Company
        {
            get { return Fields.ContainsKey(aCompany) ? (string)Fields[aCompany] : null; }
            set { SetField(aCompany, value); SetFieldModif(aCompany, true); }
        }

        public string Post
        {
            get { return Fields.ContainsKey(aPost) ? (string)Fields[aPost] : null; }
            set { SetField(aPost, value); SetFieldModif(aPost, true); }
        }

        public string Mail
        {
            // Unlike its neighbours, Mail goes through the BaseObject indexer for both get and
            // set.
            get { return (string)this[aMail]; }
            set { this[aMail] = value; }
        }
        public string Comment
        {
            get { return Fields.ContainsKey(aComment) ? (string)Fields[aComment] : null; }
            set { SetField(aComment, value); SetFieldModif(aComment, true); }
        }
        public byte[] Photo
        {
            get { return Fields.ContainsKey(aPhoto) ? (byte[])Fields[aPhoto] : null; }
            set { SetField(aPhoto, value); SetFieldModif(aPhoto, true); }
        }

        [NonSerialized]
        private HtmlContentBox _bxPhotoImgage;
        /// <summary>
        /// Built on first access from the Photo bytes as they are then, with a new GUID as its
        /// second argument; later Photo assignments do not rebuild the cached box.
        /// </summary>
        public HtmlContentBox PhotoImage
        {
            get
            {
                if (_bxPhotoImgage == null)
                {
                    string sguid = Guid.NewGuid().ToString();
                    _bxPhotoImgage = new HtmlContentBox(this.Photo, sguid);
                }
                return _bxPhotoImgage;
            }
        }

        public bool Enable
        {
            // A user whose Enable field was never loaded counts as enabled, so Logon does not
            // reject it on that ground.
            get { return Fields.ContainsKey(aEnable) ? (bool)Fields[aEnable] : true; }
            set { SetField(aEnable, value); SetFieldModif(aEnable, true); }
        }

        public bool IsAdmin
        {
            // Missing admin flag reads as false.
            get { return Fields.ContainsKey(aIsAdmin) ? (bool)Fields[aIsAdmin] : false; }
            set { SetField(aIsAdmin, value); SetFieldModif(aIsAdmin, true); }
        }

        //********************************************************

        public bool IsExportClient
        {
            get { return Fields.ContainsKey(aIsExportClient) ? (bool)Fields[aIsExportClient] : false; }
            set { SetField(aIsExportClient, value); SetFieldModif(aIsExportClient, true); }
        }

        //********************************************************

        public string Certificate
        {
            get { return Fields.ContainsKey(aCertificate) ? (string)Fields[aCertificate] : null; }
            set { SetField(aCertificate, value); SetFieldModif(aCertificate, true); }
        }

        public string PasswordHash
        {
            get { return Fields.ContainsKey(aPasswordHash) ? (string)Fields[aPasswordHash] : null; }
            set { SetField(aPasswordHash, value); SetFieldModif(aPasswordHash, true); }
        }

        public string Password
        {
            // Write-only: the plain text is hashed with FastString.GetStringHashAsString and only
            // the hash is stored, in the PasswordHash field.
            set { SetField(aPasswordHash, FastString.GetStringHashAsString(value)); SetFieldModif(aPasswordHash, true); }
        }

        //********************************************************
        // Для упрощения групповых операций - группы должны быть всегда.
        // Это не значит, что пользователь будет состоять хоть в какой-то группе.
        //********************************************************

        public int UserGroupID
        {
            // Missing group reads as 0; the setter uses the indexer rather than SetField.
            get { return Fields.ContainsKey(aUserGroup) ? (int)Fields[aUserGroup] : 0; }
            set { this[aUserGroup] = value; }
        }

        /// <summary>
        /// Cached role list, not serialized; filled either by Fetch, from a child collection, or by
        /// a query in UserRoles.
        /// </summary>
        [NonSerialized]
        private List<UserRole> _lstUserRoles;
            
        public List<UserRole> UserRoles
        {
            get
            {
                if (_lstUserRoles == null)
                {
                    // First choice: a UserRole child collection loaded with the user row through
                    // the aUserRole attribute.
                    if (this[aUserRole] != null)
                    {
                        BaseObjectList li = this[aUserRole] as BaseObjectList;
                        // The child field is removed once copied into the list, so the list
                        // becomes the one copy that AfterSave and the role methods work on.
                        RemoveField(aUserRole);
                        _lstUserRoles = new List<UserRole>();
                        if (li != null)
                        {
                            foreach (BaseObject bo in li)
                            { _lstUserRoles.Add(bo as UserRole); }
                        }
                    }
                    else
                    {
                        if (_lstUserRoles == null)
                        {
                            _lstUserRoles = new List<UserRole>();
                            // ID is -1 when the field is absent, so an unsaved user starts with an
                            // empty list and no query runs.
                            if (ID > 0)
                            {
                                Query ug_query=new Query(UserRole.TypeObject);
                                ug_query.Attributes.Add(UserRole._AllAttributes);
                                // Loads every UserRole row whose user column equals this ID.
                                ug_query.AddCriterion("AND", UserRole.aUser, CriterionOperator.Equal, ID);

                                BaseObjectList li=ug_query.Run();
                                if (li != null)
                                {
                                    foreach (BaseObject bo in li)
                                    {
                                        UserRole ug = (UserRole)bo;
                                        _lstUserRoles.Add(ug);
                                    }
                                }
                            }
                        }

                    }
                }

                // Every path above assigns the list, so callers get an empty list rather than
                // null.
                return _lstUserRoles;
            }
        }

        public string AuthenticationType
        {
            get
            {
                // The authentication type is one of two strings, chosen by whether a certificate
                // is stored.
                if (!string.IsNullOrEmpty(Certificate))
                    return 兰.壠("");
                else
                    return 兰.壠("");
            }
        }

        public bool IsAuthenticated
        {
            get { return Fields.ContainsKey(aIsAuthenticated) ? (bool)Fields[aIsAuthenticated] : false; }
            // Set without marking the field modified, unlike the public property setters.
            internal set { SetField(aIsAuthenticated, value); }
        }

        public string AuthenticatedID
        {
            get { return Fields.ContainsKey(aAuthenticatedID) ? (string)Fields[aAuthenticatedID] : null; }
            internal set { SetField(aAuthenticatedID, value); }
        }

        /// <summary>
        /// The user is its own identity, so Identity.Name and IsAuthenticated come from this
        /// object.
        /// </summary>
        public IIdentity Identity { get { return this; } }

        /// <summary>
        /// Matches by the role's Name; the first entry whose name matches decides the answer, which
        /// is false if that entry has ExpireEnable set and its ExpireDateTime is earlier than
        /// DateTime.Now.
        /// </summary>
        public bool IsInRole(string role)
        {
            if (string.IsNullOrEmpty(role) || UserRoles == null || UserRoles.Count == 0)
                return false;

            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].Role != null && !string.IsNullOrEmpty(UserRoles[i].Role.Name) &&
                    UserRoles[i].Role.Name == role)
                {
                    // Example: an entry with an expiry one hour ago makes this return false.
                    if (UserRoles[i].ExpireEnable && UserRoles[i].ExpireDateTime < DateTime.Now)
                        return false;

                    return true;
                }
            }

            return false;
        }

        public bool IsInRole(Role role)
        {
            if (role == null)
                return false;

            // Delegates to the ID overload, so a role whose ID is 0 or less is never found.
            return IsInRole(role.ID);
        }

        public bool IsInRole(int role_id)
        {
            // Same expiry rule as the name overload, but matches on RoleID.
            if (role_id <= 0 || UserRoles == null || UserRoles.Count == 0)
                return false;

            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].RoleID == role_id)
                {
                    if (UserRoles[i].ExpireEnable && UserRoles[i].ExpireDateTime < DateTime.Now)
                        return false;

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first entry with this RoleID, whatever its expiry, or null when none
        /// matches.
        /// </summary>
        public UserRole GetUserRole(int role_id)
        {
            if (role_id <= 0 || UserRoles == null || UserRoles.Count == 0)
                return null;

            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].RoleID == role_id)
                {
                    return UserRoles[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Removes the first entry whose Role name matches, deleting its row and dropping it from
        /// the cached list.
        /// </summary>
        public bool RemoveRole(string role)
        {
            if (string.IsNullOrEmpty(role) || UserRoles == null || UserRoles.Count == 0)
                return false;

            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].Role != null && !string.IsNullOrEmpty(UserRoles[i].Role.Name) &&
                    UserRoles[i].Role.Name == role)
                {
                    // Delete runs before RemoveAt so the entry is still reachable at index i.
                    UserRoles[i].Delete();
                    UserRoles.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool RemoveRole(Role role)
        {
            if (role == null)
                return false;

            return RemoveRole(role.ID);
        }

        /// <summary>
        /// ID-based version of the removal above; only the first matching entry is deleted.
        /// </summary>
        public bool RemoveRole(int role_id)
        {
            if (role_id <= 0 || UserRoles == null || UserRoles.Count == 0)
                return false;

            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].RoleID == role_id)
                {
                    UserRoles[i].Delete();
                    UserRoles.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Null role gives false; otherwise the role's ID goes to AddRole(int).
        /// </summary>
        public bool AddRole(Role role)
        {
            if (role == null)
                return false;

            return AddRole(role.ID);
        }


        /// <summary>
        /// Adds a permanent membership, or makes an existing one permanent by clearing its expiry
        /// flag; it returns true in both cases.
        /// </summary>
        public bool AddRole(int role_id)
        {
            if (role_id <= 0)
            { return false; }

            // The UserRoles getter may run a query here on first use.
            for (int i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].RoleID == role_id)
                {
                    UserRoles[i].ExpireEnable=false;
                    return true;
                }
            }

            // The new entry has no user ID yet; AfterSave fills it in when the user is saved.
            UserRole nb_user_role = UserRole.CreateInstance();
            nb_user_role.RoleID = role_id;
            nb_user_role.ExpireEnable = false;

            UserRoles.Add(nb_user_role);

            return true;
        }


        /// <summary>
        /// Like AddRole(int) but sets an expiry; an existing entry for the role has its expiry
        /// replaced, e.g. moved from next week to tomorrow.
        /// </summary>
        public bool AddExpireRole(int role_id, DateTime expired_date)
        {
            if (role_id <= 0)
                return false;

            int i;
            for (i = 0; i < UserRoles.Count; i++)
            {
                if (UserRoles[i].RoleID == role_id)
                {
                    UserRoles[i].ExpireEnable = true;
                    UserRoles[i].ExpireDateTime = expired_date;
                    return true;
                }
            }

            UserRole nb_user_role = UserRole.CreateInstance();
            nb_user_role.RoleID = role_id;
            nb_user_role.ExpireEnable = true;
            nb_user_role.ExpireDateTime = expired_date;

            UserRoles.Add(nb_user_role);

            return true;
        }

        public bool Logon(string password)
        {
            // Cleared first so a failed attempt also drops any earlier authenticated state on this
            // object.
            IsAuthenticated = false;

            // Disabled users are refused before the password is looked at.
            if (!Enable)
                return false;

            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(PasswordHash))
                return false;

            // Compares the stored hash with the hash of the supplied text; an empty password or
            // empty stored hash was already rejected above.
            if (PasswordHash == FastString.GetStringHashAsString(password))
            {
                IsAuthenticated = true;
                // Each successful logon gets a new GUID as its authentication ID.
                AuthenticatedID = Guid.NewGuid().ToString();
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same hash comparison as Logon, but without checking Enable or touching IsAuthenticated
        /// or AuthenticatedID.
        /// </summary>
        public bool CheckPassword(string password)
        {
            if (string.IsNullOrEmpty(password) || string.IsNullOrEmpty(PasswordHash))
                return false;

            if (PasswordHash == FastString.GetStringHashAsString(password))
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Certificate logon: the supplied string must equal the stored Certificate exactly, and
        /// the account must be enabled.
        /// </summary>
        public bool LogonWithCertificate(string s_certificate)
        {
            IsAuthenticated = false;

            if (!Enable)
                return false;

            if (string.IsNullOrEmpty(Certificate) || string.IsNullOrEmpty(s_certificate))
                return false;

            if (Certificate == s_certificate)
            {
                IsAuthenticated = true;
                AuthenticatedID = Guid.NewGuid().ToString();
                return true;
            }
            return false;
        }

        //********************************************************

        internal override void AfterSave(BaseObjectList save_list)
        {
            // The save list starts empty here and gathers only role entries from this user.
            save_list = new BaseObjectList();

            if (_lstUserRoles != null)
            {
                foreach (UserRole ug in _lstUserRoles)
                {
                    // Each cached entry is given this user's ID, which for a new user is first
                    // known after its own row is saved.
                    if (ug.IsNew)
                    {
                        ug.UserID = this.ID;
                    }
                    else
                    {
                        if (ug.UserID != this.ID)
                            ug.UserID = this.ID;
                    }
                    // Only entries reporting WasModified are written back.
                    if (ug.WasModified) save_list.Add(ug);
                }
            }
            // All modified role entries are saved in one SaveQuery call; when none changed nothing
            // is sent.
            if (save_list.Count > 0) { SaveQuery save_query = new SaveQuery(); save_query.SaveRows(save_list); }
        }

        protected internal override void BeforeDelete()
        {
            // An unsaved user has no role rows to delete.
            if (ID <= 0)
                return;

            // The cached list is emptied and then the rows are deleted in the database by a
            // criterion built from this ID.
            UserRoles.Clear();

            new DeleteQuery(UserRole.TypeObject) { Criterion = 兰.壠("") + ID }.Delete();
        }

        internal override BaseObject SaveLocal(bool checkExisting, bool getObject)
        {
            // The static lock makes the duplicate-name check and the save run one at a time within
            // this process.
            lock (_oLocker)
            {

                // Only new users are checked; renaming an existing user does not repeat the check.
                if (this.IsNew)
                {
                    // не должно быть одинаковых имен
                    if (new Query(TypeObject)
                    {
                        Attributes = { new string[] { 兰.壠(""), 兰.壠("") } },
                        Condition = { new Criteria(aName, this[aName] as string) }
                    }.QueryRowsCount() > 0)
                    {
                        // The message is built from strings from 兰.壠 around the clashing name.
                        throw new Exception(兰.壠("") + this[aName] + 兰.壠(""));
                    }
                }
                // After the check passes, saving goes to the base class and its result is returned
                // unchanged.
                BaseObject ret = base.SaveLocal(checkExisting, getObject);

                return ret;
            }
        }

        #region Set & Get

        /// <summary>
        /// Public attribute set for user info reads: no FullName or Company, but it includes the
        /// password hash and group.
        /// </summary>
        public static AttributesCollection _InfoAttributes = AttributesCollection.Create(new string[] { aID, aName, aPost, aMail, aComment,
            aPhoto, aEnable, aIsAdmin, aIsExportClient, aCertificate, aPasswordHash, aUserGroup });
        /// <summary>
        /// Minimal set for lists of users: ID, name and post.
        /// </summary>
        public static AttributesCollection _NameAttributes = AttributesCollection.Create(new string[] { aID, aName, aPost });

        #endregion

        #region Поля-не-таблицы
        /// <summary>
        /// Lazy caches behind _AllAttributes and _AllAuthAttributes; null means not built yet.
        /// </summary>
        private static AttributesCollection _aAllAttributes = null;
        private static AttributesCollection _aAllAuthAttributes = null;

        /// <summary>
        /// Shared by every User instance, so saves of different users also wait for each other.
        /// </summary>
        private static object _oLocker = new object();
        /// <summary>
        /// Backing field for CurrentPrincipal; when it is null, the thread principal is used
        /// instead.
        /// </summary>
        private static User _CurrentPrincipal = null;



        #endregion


    }
}
