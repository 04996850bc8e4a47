/*
 * Maps one employee record onto the BaseObject field dictionary: the string constants name the
 * keys of Fields, typed properties read a key with a default when it is absent and write through
 * the base indexer, and static attribute lists plus GetFiledType tell the query layer which
 * columns to load and their SQL types. The accounts column is held as one lowercase delimited
 * string, from which cached arrays and strings are derived and which its setter resets. Child
 * EmployeeValue rows are loaded lazily into a list, written back in AfterSave and removed in
 * BeforeDelete, while Photo keeps image bytes that Image decodes and rescales.
 */
using System;
using WorkTracer;
using System.Data;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using Torbetra.Web;

using WorkTracer.Data;

namespace CyraTia.DataBase
{
	[Serializable]
	public class Employee : BaseObject, IEmployee
	{
		#region Метаданные

		/// <summary>
		/// Built on the first read of _AllAttributes or _AllAttributesWithSub and then reused for
		/// the life of the process; the getters take no lock.
		/// </summary>
		private static AttributesCollection __AllAttributes = null;
		private static AttributesCollection __AllAttributesWithSub = null;

		// Поля
		public const String aID = "ID";
		public const String aEmployeeGroup = "EmployeeGroup";
		public const String aDisplayName = "DisplayName";
		public const String aFirstName = "FirstName";
		public const String aLastName = "LastName";
		public const String aMiddleName = "MiddleName";
		public const String aGender = "Gender";
		public const String aEmployeeState = "EmployeeState";
		public const String aDescription = "Description";
		public const String aPost = "Post";
		public const String aCompany = "Company";
		public const String aDepartment = "Department";
		public const String aOffice = "Office";
		public const String aAccounts = "Accounts";
		public const String aGuids = "Guids";
		public const String aSids = "Sids";
		public const String aICQ = "ICQ";
		public const String aMail = "Mail";
		public const String aWorkstationID = "WorkstationID";
		public const String aView3DStyles = "View3DStyles";
		public const String aLocation = "Location";
		public const String aPhoto = "Photo";
		public const String aEmployeeValue = "EmployeeValue";
		/// <summary>
		/// Evaluates to the group attribute name followed by an equals sign, that is
		/// EmployeeGroup=.
		/// </summary>
		public const String aParentID = aEmployeeGroup + "=";

		// Для списка заполняемых полей при старте
		public static AttributesCollection _NameAttributes = AttributesCollection.Create(
			new string[] { aID, aEmployeeState, aDisplayName, aAccounts, aGuids, aWorkstationID, aEmployeeGroup }
			);

		/// <summary>
		/// Получить значения всех полей
		/// </summary>
		public static AttributesCollection _AllAttributes
		{
			get
			{
				if (__AllAttributes == null)
				{
					// Lists 21 columns; Photo and the EmployeeValue child are left out, so a fetch
					// with this list carries no image bytes and no child rows.
					__AllAttributes = AttributesCollection.Create(
						new string[] 
						{ aID, aEmployeeState, aDisplayName, aAccounts, aDescription, aPost, aDepartment, aCompany, aOffice, aMail,
						  aICQ, aGuids, aSids, aWorkstationID, aView3DStyles, aLocation, aFirstName, aLastName, aMiddleName, aGender, aEmployeeGroup }
						);
				}

				return __AllAttributes;
			}
		}

		/// <summary>
		/// Получить значения всех полей
		/// </summary>
		public static AttributesCollection _AllAttributesWithSub
		{
			get
			{
				if (__AllAttributesWithSub == null)
				{
					__AllAttributesWithSub = AttributesCollection.Create(
						new string[] 
						{ aID, aEmployeeState, aDisplayName, aAccounts, aDescription, aPost, aDepartment, aCompany, aOffice, aMail,
						  aICQ, aGuids, aSids, aWorkstationID, aView3DStyles, aLocation, aFirstName, aLastName, aMiddleName, aGender, aEmployeeGroup }
						);
					// Appends a child attribute that brings the related EmployeeValue rows, with
					// their own full attribute list, into this[aEmployeeValue], where the
					// EmployeeValues getter picks them up.
					__AllAttributesWithSub.Add(new Attribute[] { new AttributeChild(aEmployeeValue, EmployeeValue.TypeObject, EmployeeValue._AllAttributes)});
				}

				return __AllAttributesWithSub;
			}
		}

		/// <summary>
		/// Получить значения всех полей
		/// </summary>
		public override AttributesCollection AllAttributes
		{
			get
			{
				// Instances report the list without Photo and without child rows.
				return _AllAttributes;
			}
		}
		/// <summary>
		/// Used as the type key for queries, such as the one in FetchByAccount.
		/// </summary>
		public static Type TypeObject
		{
			get
			{
				return typeof(Employee);
			}
		}

		#endregion

		#region Дополнительные методы

		/// <summary>
		/// Compares the name against each constant with case-sensitive string equality; any other
		/// name, including EmployeeValue or a differently cased id, falls through to VarChar. Photo
		/// maps to Image, the identifiers and the two enum columns to Int, and text columns to
		/// NVarChar.
		/// </summary>
		public override System.Data.SqlDbType GetFiledType(string name)
		{
			if (name == aID) return System.Data.SqlDbType.Int;
			if (name == aPhoto) return System.Data.SqlDbType.Image;
			if (name == aEmployeeGroup) return System.Data.SqlDbType.Int;
			if (name == aDisplayName) return System.Data.SqlDbType.NVarChar;
			if (name == aFirstName) return System.Data.SqlDbType.NVarChar;
			if (name == aLastName) return System.Data.SqlDbType.NVarChar;
			if (name == aMiddleName) return System.Data.SqlDbType.NVarChar;
			if (name == aGender) return System.Data.SqlDbType.Int;
			if (name == aEmployeeState) return System.Data.SqlDbType.Int;
			if (name == aDescription) return System.Data.SqlDbType.NVarChar;
			if (name == aPost) return System.Data.SqlDbType.NVarChar;
			if (name == aCompany) return System.Data.SqlDbType.NVarChar;
			if (name == aDepartment) return System.Data.SqlDbType.NVarChar;
			if (name == aOffice) return System.Data.SqlDbType.NVarChar;
			if (name == aAccounts) return System.Data.SqlDbType.NVarChar;
			if (name == aGuids) return System.Data.SqlDbType.NVarChar;
			if (name == aSids) return System.Data.SqlDbType.NVarChar;
			if (name == aICQ) return System.Data.SqlDbType.NVarChar;
			if (name == aMail) return System.Data.SqlDbType.NVarChar;
			if (name == aWorkstationID) return System.Data.SqlDbType.Int;
			if (name == aView3DStyles) return System.Data.SqlDbType.NVarChar;
			if (name == aLocation) return System.Data.SqlDbType.NVarChar;

			return System.Data.SqlDbType.VarChar;
		}

		public override string PrimaryKeyName
		{
			get
			{
				return Employee.aID;
			}
		}
			
		public override string ParentKeyName
		{
			get
			{
				// Returns an empty name, so no column is declared as the parent key, although
				// EmployeeGroup holds a group identifier.
				return "";
			}
		}

        /// <summary>
        /// Получение объекта по учетной записи
        /// </summary>
        /// <param name="account">Учетная запись</param>
        public static Employee FetchByAccount(string account)
        {
            string account_orig = account;
            string account_change = account;

            // Loads only the short _NameAttributes list for the match, so the returned object
            // lacks description, mail and the other columns not in that list.
            Query query = new Query(Employee.TypeObject);
            query.Attributes.Add(Employee._NameAttributes);
            query.Condition = CriteriaCollection.OR;

            query.Condition.Add(Criteria.Operator(Employee.aAccounts, CriterionOperator.Like, new ParameterValue("%" + account_orig + "%")));
            if (account_change != account_orig)
                query.Condition.Add(Criteria.Operator(Employee.aAccounts, CriterionOperator.Like, new ParameterValue("%" + account_change + "%")));

            // Asking for two rows is enough to tell a unique match from an ambiguous one: the
            // check below returns the employee only when exactly one row came back, and null for
            // none or for two.
            query.Top = 2;

            BaseObjectList list = query.Run();

            if (list != null && list.Count == 1)
            {
                Employee res = (Employee)list[0];
                return res;
            }

            return null;
        }

		#endregion

		#region Поля класса

		/// <summary>
		/// Идентификатор
		/// </summary>
		public int ID
		{
			get
			{

				// Returns -1 when the field is absent, a non-positive ID that EmployeeValues and
				// BeforeDelete treat as having no stored child rows. The cast requires the field
				// to hold a boxed int.
				if (!Fields.ContainsKey(aID))
					return -1;
				else
					return (int)Fields[aID];
			}
		} 
		/// <summary>
		/// Отображаемое имя
		/// </summary>
		public string DisplayName
		{
			get
			{
				if (!Fields.ContainsKey(aDisplayName))
					return null;
				else
					return (string)Fields[aDisplayName];
			}
			set
			{
				this[aDisplayName] = value;
			}
		}
		/// <summary>
		/// Имя
		/// </summary>
		public string FirstName
		{
			get
			{
				if (!Fields.ContainsKey(aFirstName))
					return null;
				else
					return (string)Fields[aFirstName];
			}
			set
			{
				this[aFirstName] = value;
			}
		}
		/// <summary>
		/// Фамилия
		/// </summary>
		public string LastName
		{
			get
			{
				if (!Fields.ContainsKey(aLastName))
					return null;
				else
					return (string)Fields[aLastName];
			}
			set
			{
				this[aLastName] = value;
			}
		}
		/// <summary>
		/// Отчество
		/// </summary>
		public string MiddleName
		{
			get
			{
				if (!Fields.ContainsKey(aMiddleName))
					return null;
				else
					return (string)Fields[aMiddleName];
			}
			set
			{
				this[aMiddleName] = value;
			}
		}
		/// <summary>
		/// Пол
		/// </summary>
		public GenderEnum Gender
		{
			get
			{
				// An absent field reads as Male; the setter stores the enum as its int value,
				// which this getter casts back.
				if (!Fields.ContainsKey(aGender))
					return GenderEnum.Male;
				else
					return (GenderEnum)Fields[aGender];
			}
			set
			{
				this[aGender] = (int)value;
			}
		}
		/// <summary>
		/// Статус
		/// </summary>
		public EmployeeStateEnum EmployeeState
		{
			get
			{
				// An absent state reads as Enabled.
				if (!Fields.ContainsKey(aEmployeeState))
					return WorkTracer.Data.EmployeeStateEnum.Enabled;
				else
					return (EmployeeStateEnum)Fields[aEmployeeState];
			}
			set
			{
				this[aEmployeeState] = (int)value;
			}
		}
		/// <summary>
		/// Описание
		/// </summary>
		public string Description
		{
			get
			{
				if (!Fields.ContainsKey(aDescription))
					return null;
				else
					return (string)Fields[aDescription];
			}
			set
			{
				this[aDescription] = value;
			}
		}
		/// <summary>
		/// Должность
		/// </summary>
		public string Post
		{
			get
			{
				if (!Fields.ContainsKey(aPost))
					return null;
				else
					return (string)Fields[aPost];
			}
			set
			{
				this[aPost] = value;
			}
		}
		/// <summary>
		/// Компания
		/// </summary>
		public string Company
		{
			get
			{
				if (!Fields.ContainsKey(aCompany))
					return null;
				else
					return (string)Fields[aCompany];
			}
			set
			{
				this[aCompany] = value;
			}
		}
		/// <summary>
		/// Подразделение
		/// </summary>
		public string Department
		{
			get
			{
				if (!Fields.ContainsKey(aDepartment))
					return null;
				else
					return (string)Fields[aDepartment];
			}
			set
			{
				this[aDepartment] = value;
			}
		}
		/// <summary>
		/// Офис
		/// </summary>
		public string Office
		{
			get
			{
				if (!Fields.ContainsKey(aOffice))
					return null;
				else
					return (string)Fields[aOffice];
			}
			set
			{
				this[aOffice] = value;
			}
		}
		/// <summary>
		/// Учетные записи
		/// </summary>
		public string AccountsStr
		{
			get
			{
				if (!Fields.ContainsKey(aAccounts))
					return null;
				else
					return (string)Fields[aAccounts];
			}
			set
			{
                // Stores the text lowercased, so Accounts, AccountsLower and AccountsLowerOld
                // derive from lowercase data; the three caches are then cleared so the next read
                // rebuilds them from the new value.
                if (value != null)
                    this[aAccounts] = value.ToLower();
                else
                    this[aAccounts] = value;

                _Accounts = null;
                _AccountsLower = null;
                _AccountsLowerOld = null;
			}
		}
        /// <summary>
        /// Учетные записи (поиск) (нижний регистр)
        /// </summary>
        public string[] _Accounts = null;
        /// <summary>
        /// Учетные записи (поиск) (нижний регистр)
        /// </summary>
        public string[] Accounts
        {
            get
            {
                // The parsed array stays cached in the public _Accounts field until AccountsStr or
                // this setter clears it.
                if (_Accounts != null)
                    return _Accounts;

                if (AccountsStr == null)
                {
                    _Accounts = new string[] { };
                    return _Accounts;
                }

                _Accounts = AccountsStr.Replace(" ", "").Trim(@";,".ToCharArray()).Split(@";,".ToCharArray());

                return _Accounts;
            }
            set
            {
                // A null or empty array stores null rather than an empty string; otherwise the
                // entries are joined with ; and go through the AccountsStr setter, which
                // lowercases them and clears the caches.
                _Accounts = null;
                if (value == null || value.Length == 0)
                    AccountsStr = null;
                else
                    AccountsStr = string.Join(";", value);
            }
        }
		/// <summary>
		/// Учетные записи (поиск)
		/// </summary>
        private string _AccountsLower = null;
		/// <summary>
		/// Учетные записи (поиск)
		/// </summary>
		public string AccountsLower
        {
            get
            {
                // A null AccountsStr gives null without caching anything; otherwise the lowercase
                // copy is cached until AccountsStr is set again.
                if (_AccountsLower != null || AccountsStr == null)
                    return _AccountsLower;

                _AccountsLower = AccountsStr.ToLower();

                return _AccountsLower;
            }
        }
		/// <summary>
		/// Учетные записи (поиск) (старый)
		/// </summary>
        private string _AccountsLowerOld = null;
		/// <summary>
		/// Учетные записи (поиск) (старый)
		/// </summary>
		public string AccountsLowerOld
        {
            get
            {
                // Reads the _AccountsLower field, not the AccountsLower property, so this returns
                // null until AccountsLower has been read at least once since the last AccountsStr
                // assignment.
                if (_AccountsLowerOld != null || _AccountsLower == null)
                    return _AccountsLowerOld;

                string[] accounts = _AccountsLower.Split(";,".ToCharArray());

                _AccountsLowerOld = "";

                foreach (string account in accounts)
                {
                    if (!string.IsNullOrEmpty(account))
                    {
                        string account_r = account;
                        int ind = account_r.IndexOf('@');
                        if (ind > 0)
                        {
                            int ind2 = account_r.IndexOf('.', ind);
                            if (ind2 >= 0)
                                account_r = account_r.Substring(0, ind2);
                            account_r = account_r.Substring(ind + 1) + "\\" + account_r.Substring(0, ind);
                        }

                        _AccountsLowerOld += account_r + ";";
                    }
                }

                return _AccountsLowerOld;
            }
        }
		/// <summary>
		/// Проверка, что у сотрудника есть указанная учетная запись
		/// </summary>
		/// <param name="account">Учетная запись</param>
        public bool IsAccountContains(string account)
        {
            // A null AccountsLower means AccountsStr is null, so there is nothing to match; a null
            // or empty query also returns false.
            if (AccountsLower == null || string.IsNullOrEmpty(account))
                return false;

            // Lowercased to line up with the stored lowercase entries before each one is handed to
            // FastString.IsEqualAccounts.
            account = account.ToLower();
            string[] accounts = this.Accounts;
            if (accounts == null)
                return false;

            foreach (string acc in accounts)
            {
                if (!string.IsNullOrEmpty(acc) && FastString.IsEqualAccounts(account, acc))
                    return true;
            }

            return false;
        }
		/// <summary>
		/// LDAP UID(guid)
		/// </summary>
		public string Guids
		{
			get
			{
				if (!Fields.ContainsKey(aGuids))
					return null;
				else
					return (string)Fields[aGuids];
			}
			set
			{
				this[aGuids] = value;
			}
		}
		/// <summary>
		/// SID(ы) через ";"
		/// </summary>
		public string Sids
		{
			get
			{
				if (!Fields.ContainsKey(aSids))
					return null;
				else
					return (string)Fields[aSids];
			}
			set
			{
				this[aSids] = value;
			}
		}
		/// <summary>
		/// ICQ
		/// </summary>
		public string ICQ
		{
			get
			{
				if (!Fields.ContainsKey(aICQ))
					return null;
				else
					return (string)Fields[aICQ];
			}
			set
			{
				this[aICQ] = value;
			}
		}
		/// <summary>
		/// Email
		/// </summary>
		public string Mail
		{
			get
			{
				if (!Fields.ContainsKey(aMail))
					return null;
				else
					return (string)Fields[aMail];
			}
			set
			{
				this[aMail] = value;
			}
		}
		/// <summary>
		/// Идентификатор рабочей станции привязки
		/// </summary>
		public int WorkstationID
		{
			get
			{
				if (!Fields.ContainsKey(aWorkstationID))
					return 0;
				else
					return (int)Fields[aWorkstationID];
			}
			set
			{
				this[aWorkstationID] = value;
			}
		}
		/// <summary>
		/// Стиль отображения 3D
		/// </summary>
		public string View3DStyles
		{
			get
			{
				if (!Fields.ContainsKey(aView3DStyles))
					return null;
				else
					return (string)Fields[aView3DStyles];
			}
			set
			{
				this[aView3DStyles] = value;
			}
		}
		/// <summary>
		/// Местонахождение в пространстве
		/// </summary>
		public string Location
		{
			get
			{
				if (!Fields.ContainsKey(aLocation))
					return null;
				else
					return (string)Fields[aLocation];
			}
			set
			{
				this[aLocation] = value;
			}
		}
		/// <summary>
		/// Фотография
		/// </summary>
		public byte[] Photo
		{
			get
			{
				if (!Fields.ContainsKey(aPhoto))
					return null;
				else
					return (byte[])Fields[aPhoto];
			}
			set
			{
				this.SetField(aPhoto, value);
				this.SetFieldModif(aPhoto, true);
			}
		}
		/// <summary>
		/// Фотография
		/// </summary>
		public System.Drawing.Image Image
		{
			get
			{
				try
				{
					// Any failure to decode the bytes is swallowed and the getter returns null, as
					// it does when Photo is absent. Each read decodes again and returns a new
					// Bitmap that the caller owns.
					if (Photo != null)
					{
						MemoryStream ms = new MemoryStream(this.Photo);
						System.Drawing.Image read = System.Drawing.Image.FromStream(ms);
						// a copy that no longer reads from the stream
						System.Drawing.Image i = new System.Drawing.Bitmap(read);
						read.Dispose();
						ms.Close();

						return i;
					}
				}
				catch { }

				return null;
			}
			set
			{
				if (value == null)
				{
					this.Photo = null;
					return;
				}

				try
				{
					MemoryStream ms = new MemoryStream();

					int PHOTO_WIDTH = 196;
					int PHOTO_HEIGHT = 183;

					int width = PHOTO_WIDTH;
					int height = PHOTO_HEIGHT;

					// Images larger than 196x183 in either dimension are scaled to fit that box,
					// keeping the aspect ratio with integer division: 400x300 becomes 196x147 and
					// 300x600 becomes 91x183. The scaled thumbnail is saved as PNG, while an image
					// already within the box keeps its own RawFormat and size.
					if (value.Height > PHOTO_HEIGHT || value.Width > PHOTO_WIDTH)
					{
						if (value.Height > value.Width)
						{
							height = PHOTO_HEIGHT;
							width = PHOTO_HEIGHT * value.Width / value.Height;
						}
						else
						{
							width = PHOTO_WIDTH;
							height = PHOTO_WIDTH * value.Height / value.Width;
						}

						System.Drawing.Image img = value.GetThumbnailImage(width, height, null, System.IntPtr.Zero);
						img.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
					}
					else
						value.Save(ms, value.RawFormat);

					byte[] buf = new byte[ms.Length];
					ms.Seek(0, SeekOrigin.Begin);
					ms.Read(buf, 0, (int)ms.Length);
					ms.Close();

					// Photo is assigned only after the bytes are fully copied, so any exception in
					// this block leaves the previous Photo in place.
					this.Photo = buf;
				}
				catch {}
			}
		}

        [NonSerialized]
        private HtmlContentBox _PhotoImage = null;
        public HtmlContentBox PhotoImage
        {
            get 
            {
                // Built once from the Photo bytes present at the first read, under a fresh random
                // GUID name; later Photo changes do not rebuild it. Being NonSerialized, the field
                // is null after deserialization and is rebuilt on the next read.
                if (_PhotoImage == null)
                {
                    string guid = Guid.NewGuid().ToString();
                    _PhotoImage = new HtmlContentBox(this.Photo, guid);
                }

                return _PhotoImage;
            }
        }
		/// <summary>
		/// Идентификатор группы сотрудников
		/// </summary>
		public int EmployeeGroupID
		{
			get
			{
				// An absent group reads as 0.
				if (!Fields.ContainsKey(aEmployeeGroup))
					return 0;
				else
					return (int)Fields[aEmployeeGroup];
			}
			set
			{
				this[aEmployeeGroup] = value;
			}
		}
		/// <summary>
		/// Доп. параметры
		/// </summary>
		[NonSerialized] private List<EmployeeValue> _EmployeeValues;
		/// <summary>
		/// Доп. параметры
		/// </summary>
		public List<EmployeeValue> EmployeeValues
		{
			get
			{
				if (_EmployeeValues == null)
				{
					// Child rows already fetched through the _AllAttributesWithSub child attribute
					// are moved into the list and the field is removed; otherwise, for an employee
					// with a positive ID, they are queried by EmployeeID. The list is
					// NonSerialized, so a deserialized object loads it again.
					if (this[aEmployeeValue] != null)
					{
						// Сделано для синхронизации, когда один объект добавляется дважды
						BaseObjectList list = this[aEmployeeValue] as BaseObjectList;
						RemoveField(aEmployeeValue);

						_EmployeeValues = new List<EmployeeValue>();

						if (list != null)
							foreach (BaseObject o in list)
								_EmployeeValues.Add(o as EmployeeValue);
					}
					else
					{
						_EmployeeValues = new List<EmployeeValue>();

						// An employee with no positive ID has no stored children, so it starts
						// with an empty list.
						if (ID > 0)
						{
							Query query = new Query(EmployeeValue.TypeObject);
							query.Attributes.Add(EmployeeValue._NameAttributes);
							query.Condition.Add(new Criteria(EmployeeValue.aEmployeeID, ID));

							BaseObjectList list = query.Run();
							foreach (BaseObject o in list)
								_EmployeeValues.Add(o as EmployeeValue);
						}
					}
				}

				return _EmployeeValues;
			}
		}

		#endregion

		#region Вспомогательные методы

		internal override void AfterSave(BaseObjectList save_list)
		{
			// A null save_list marks the outermost call: modified children are collected into a
			// fresh list and written by one SaveQuery at the end. When a caller passes its own
			// list, the children are only appended to it and the caller does the saving.
			bool isRootCall = (save_list == null);
			if (save_list == null)
				save_list = new BaseObjectList();

			// Children are visited only if EmployeeValues was read, so a list that was never
			// loaded triggers no child saves.
			if (_EmployeeValues != null)
				foreach (EmployeeValue o in _EmployeeValues)
				{
					// Links new children, and any that point at another employee, to the current
					// ID before they are saved.
					if (o.IsNew || o.EmployeeID != ID)
						o.EmployeeID = ID;

					if (o.WasModified)
						save_list.Add(o);
				}

			if (isRootCall)
			{
				SaveQuery query = new SaveQuery(EmployeeValue.TypeObject);
				query.SaveRows(save_list);
				// Cleared after saving so the collected objects are not held.
				save_list.Clear();
			}
		}

		protected internal override void BeforeDelete()
		{
            // An employee without a positive ID has no stored children, so nothing is deleted.
            if (ID <= 0)
                return;

			// The cache is dropped so a later read queries again instead of returning the deleted
			// rows; then every EmployeeValue row with this EmployeeID is deleted.
			_EmployeeValues = null;
			DeleteQuery query = new DeleteQuery(EmployeeValue.TypeObject);
			query.Condition.Add(new Criteria(EmployeeValue.aEmployeeID, ID));
			query.Delete();
		}

		/// <summary>
		/// Kept in plain fields rather than in Fields, so they are not among the attribute lists
		/// and have no column type in GetFiledType.
		/// </summary>
		private string _ADName = null;
		private string _ADDentryName = null;
		/// <summary>
		/// Имя пользователя в Active Directory
		/// </summary>
		public string ADName
		{
			get
			{
				return _ADName;
			}
			set
			{
				_ADName = value;
			}
		}
		/// <summary>
		/// Имя контейнера пользователя в Active Directory
		/// </summary>
		public string ADDentryName
		{
			get
			{
				return _ADDentryName;
			}
			set
			{
				_ADDentryName = value;
			}
		}
		/// <summary>
		/// Временные настройки
		/// </summary>
		private Hashtable _TempSettings = null;
		/// <summary>
		/// Получить временные значения настроек
		/// </summary>
		/// <param name="name">Имя настройки</param>
		public object GetTempSettings(string name)
		{
			try
			{
				// No table yet, a null or empty name, or a missing key all give null; a missing
				// key in a Hashtable reads as null without throwing.
				if (_TempSettings == null || name == null || name.Length == 0)
					return null;

				return _TempSettings[name];
			}
			catch
			{
				return null;
			}
		}
		/// <summary>
		/// Сохранение временных значений настроек
		/// </summary>
		/// <param name="name">Имя настройки</param>
		public void SetTempSettings(string name, object settings_value)
		{
			// Created on the first write. A null name throws from Hashtable here, whereas
			// GetTempSettings returns null for it.
			if (_TempSettings == null)
				_TempSettings = new Hashtable();

			if (_TempSettings.Contains(name))
				_TempSettings[name] = settings_value;
			else
				_TempSettings.Add(name, settings_value);
		}
		/// <summary>
		/// Конструктор по умолчанию
		/// </summary>
		public Employee()
			: base()
		{
		}

		/// <summary>
		/// Конструктор сериализации
		/// </summary>
		public Employee(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			:
			base(info, context)
		{
		}

		static object _SaveLocalLock = new object();
		/// <summary>
		/// Сохранение классов
		/// </summary>
		/// <param name="checkExisting">Обновлять существующий</param>
		/// <param name="getObject">Возвращать новый объект</param>
		/// <returns>Созраненный объект</returns>
		internal override BaseObject SaveLocal(bool checkExisting, bool getObject)
		{
			BaseObject res;
			// The lock is static, so saves of all Employee instances in the process run one at a
			// time through base.SaveLocal.
			lock (_SaveLocalLock)
			{
				res = base.SaveLocal(checkExisting, getObject);
			}
			return res;
		}

		/// <summary>
		/// Создание экземпляра класса по умолчанию
		/// </summary>
		public static Employee CreateInstance()
		{
			Employee res = new Employee();
			return res;
		}

		/// <summary>
		/// Выборка объекта по идентификатору
		/// </summary>
		/// <param name="primaryKey">Идентификатор</param>
		public static Employee Fetch(object primaryKey)
		{
			// The cast lets a null result through; a non-Employee object would throw
			// InvalidCastException.
			return (Employee)BaseObject.Fetch(Employee.TypeObject, primaryKey);
		}
		/// <summary>
		/// Выборка объекта по идентификатору
		/// </summary>
		/// <param name="primaryKey">Идентификатор</param>
		/// <param name="returnAttributes">Возвращаемые поля</param>
		public static Employee Fetch(object primaryKey, AttributesCollection returnAttributes)
		{
			return (Employee)BaseObject.Fetch(Employee.TypeObject, primaryKey, returnAttributes);
		}

		#endregion

		#region Свойства объекта

		/// <summary>
		/// Наименование объекта
		/// </summary>
		public override string ObjectType
		{
			get
			{
				return "TORBETRAEmployee";
			}
		}
		/// <summary>
		/// Наименование таблицы SQL
		/// </summary>
		public override string TableName
		{
			get
			{
				// Gives the ObjectType string with s appended as the SQL table name.
				return ObjectType + this.ObjectTableNameSuffix;
			}
		}

		string ObjectTableNameSuffix
		{
			get { return "s"; }
		}

		#endregion


		public override string ToString()
		{
			// Returns null when DisplayName is absent.
			return DisplayName;
		}

	}
}
