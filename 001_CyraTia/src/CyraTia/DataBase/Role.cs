/*
 * Maps roles onto BaseObject. Role supplies the table name, primary key, column list and SQL
 * column types that the base class works from, and exposes typed accessors over its Fields
 * dictionary. Static Fetch helpers cast the base lookup to Role. Its BeforeDelete override removes
 * the UserRole records whose usr_RoleID matches this role.
 */
using System;
using System.Runtime.Serialization;
using System.Data;

namespace CyraTia.DataBase
{
    #region яхЁхўхэ№ ёЁюъ шуЁ

    [Serializable]
    public class Role : BaseObject
    {
        #region ╩ьистхёўр яюыхщ

        /// <summary>
        /// Role identifiers are numbered 1 through 24 with no gaps; they are plain int constants,
        /// and nothing here checks them against stored IDs.
        /// </summary>
        public const int iАдминистратор = 1;
        public const int iАдминистратор_контента = 2;
        public const int iУдостоверяющий_центр = 3;
        public const int iТорговая_площадка = 4;
        public const int iВход_на_сайт = 5;
        public const int iКлиент = 6;
        public const int iЦентр = 7;
        public const int iМенеджер_LORBEMEX = 8;
        public const int iКлиент_технической_поддержки = 9;
        public const int iКлиент_консалтинга = 10;
        public const int iКлиент_страхования = 11;
        public const int iКлиент_логистики = 12;
        public const int iРегистратор = 13;
        public const int iМенеджер_технической_поддержки = 14;
        public const int iСотрудник_технической_поддержки = 15;
        public const int iМенеджер_Консалтинга = 16;
        public const int iСотрудник_Консалтинга = 17;
        public const int iМенеджер_Страхования = 18;
        public const int iСотрудник_Страхования = 19;
        public const int iМенеджер_Логистики = 20;
        public const int iСотрудник_Логистики = 21;
        public const int iКлиент_аналитики = 22;
        public const int iМенеджер_Аналитики = 23;
        public const int iСотрудник_Аналитики = 24;


        #endregion

        #region ╩ьистхёўр яюыхщ

        /// <summary>
        /// These attribute names match the keys used by the accessors, GetFiledType and
        /// _AllAttributes.
        /// </summary>
        public const string aID = "ID";
        public const string aName = "Name";
        public const string aComment = "Comment";

        #endregion

        #region ╚эшЎшрышчрЎш ўэ√х ъртщ√ юс хъЄр


        public Role()
        {
        }

        /// <summary>
        /// Deserialization constructor; passes info and context straight to BaseObject's
        /// constructor.
        /// </summary>
        public Role(SerializationInfo info, StreamingContext context) : base(info, context) {
        }


        #endregion

        #region яхЁхўшёых эшщ BaseObject юс етЁрч№эр  Ёєэ√х юс хъЄ√


        public override string ObjectType { get { return "Role"; } }
        /// <summary>
        /// Derived from ObjectType, so the table name is "Roles".
        /// </summary>
        public override string TableName { get { return ObjectType + "s"; } }

        /// <summary>
        /// Unknown names fall through to VarChar, so only ID differs from the default; Name and
        /// Comment return VarChar either way.
        /// </summary>
        public override SqlDbType GetFiledType(string name)
        {
            if (name == "ID")
                return SqlDbType.Int;
            else
                if (name == "Name")
                return SqlDbType.VarChar;
            else
                if (name == "Comment")
                return SqlDbType.VarChar;
            return SqlDbType.VarChar;
        }

        public override string PrimaryKeyName { get { return "ID"; } }
        public override AttributesCollection AllAttributes { get { return _AllAttributes; } }


        #endregion


        #region шэЄхЁЄХщёэюх яЁхфёЄртыхэшх ъырёёр


        public static Type TypeObject
        {
            get { return typeof(Role); }
        }


        public static Role CreateInstance()
        {
            Role ret = new Role();
            return ret;
        }

        /// <summary>
        /// Casts whatever BaseObject.Fetch returns for the Role type to Role.
        /// </summary>
        public static Role Fetch(object primaryKey)
        {
            return (Role)BaseObject.Fetch(typeof(Role), primaryKey);
        }

        public static Role Fetch(object primaryKey, AttributesCollection returnAttributes)
        {
            return (Role)BaseObject.Fetch(typeof(Role), primaryKey, returnAttributes);
        }



        #endregion


        #region Яшёрю  яюыхщ ъырёёр


        /// <summary>
        /// Read-only; returns -1 when Fields has no ID entry, which BeforeDelete's ID &gt; 0 test
        /// treats as nothing to delete.
        /// </summary>
        public int ID
        {
            get
            {
                if (!Fields.ContainsKey("ID"))
                    return -1;
                else
                    return (int)Fields["ID"];
            }
        }

        public string Name
        {
            set { SetField("Name", value); SetFieldModif("Name", true); }
            get
            {
                // A missing field yields null rather than a dictionary lookup failure.
                if (!Fields.ContainsKey("Name"))
                    return null;

                return (string)Fields["Name"];
            }
        }

        public string Comment
        {
            set { SetField("Comment", value); SetFieldModif("Comment", true); }
            get
            {
                if (!Fields.ContainsKey("Comment"))
                    return null;

                return (string)Fields["Comment"];
            }
        }


        #endregion

        #region пТТ§ИдщХвщ хЗхфЖдищ

        /// <summary>
        /// Deletes the UserRole records whose usr_RoleID equals this ID, building the criterion by
        /// string concatenation; for ID 7 the criterion is "usr_RoleID = 7". Nothing is deleted
        /// when ID is zero or negative.
        /// </summary>
        protected internal override void BeforeDelete()
        {
            if ((this.ID > 0))
            {
                DeleteQuery Query;
                Query = new DeleteQuery(UserRole.TypeObject);
                Query.Criterion = ("usr_RoleID = " + this.ID);
                Query.Delete();
            }
        }


        #endregion 



        #region ЁшсєҐ ётющёҐтр ─яр-ърёёр


        /// <summary>
        /// Column list returned by AllAttributes, shared by all Role instances.
        /// </summary>
        public static AttributesCollection _AllAttributes = AttributesCollection.Create(
            new string[]
            {
            "ID",
            "Name",
            "Comment",
            }
        );

        #endregion

    }



    #endregion

}
