/*
 * Keeps one database record in memory as a dictionary of column values keyed by attribute alias,
 * plus a second dictionary of per-field modification flags that the string indexer sets on real
 * changes. Save passes changed objects to SaveQuery and then drops the flags, while SaveLocal and
 * SaveLocals build INSERT or UPDATE text themselves for SQL Server, OleDb, ODBC or SQLite through
 * Configuration. Load fills a fresh instance from a data reader, and PostLoad then resolves
 * reference and child attributes through Query and the static FetchCache, whose entries are shared
 * across threads and subclasses. Write and Read define a compact binary format of a state byte,
 * typed fields and flags, which the ISerializable members wrap in a zip stream. Tables are dropped
 * and recreated from embedded SQL scripts split on GO lines.
 */
using System;
using Torbetra;
using System.Collections.Generic;
using System.Text;
using System.Threading;

using System.Data;
using System.Data.Common; 
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Data.SQLite;

namespace CyraTia.DataBase
{
    /// <summary>
    /// Абстрактный предок для объетов, с БД.
    /// </summary>
    [System.Serializable()]
    public class BaseObject : System.Runtime.Serialization.ISerializable
    {

        ///ISerializable. Сериализация 
        ///**************************************************************************************

        #region ISerializable Members



        private const byte type_null = 0 + 255;
        /// <summary>
        /// Marker bytes written in the type slot of Write's per-field record in place of a
        /// SqlDbType code: 255 for a null value (type_null above), 254 for a nested object, 253 for
        /// a nested list. They sit above the SqlDbType codes that the same slot carries, which is
        /// how Read tells a marker from a column type.
        /// </summary>
        private const byte type_BaseObject = 0 + 254;
        private const byte type_BaseObjectList = 0 + 253;

        /// <summary>
        /// Признак пустого объекта. Работает, когда данные берутся из кэша. Т.е. данные в кэше есть, но объект пустой
        /// </summary>
        private bool _IsEmpty = false;


        /// <summary>
        /// Current column values keyed by attribute alias, created on first use through Fields and
        /// set back to null by Read so it is rebuilt. Keys beginning with '@' are added by PostLoad
        /// to hold resolved reference objects next to their foreign key.
        /// </summary>
        private Dictionary<string, object> _Fields = null;
        /// <summary>
        /// Per-field modification flags, alias to boxed bool. A key holding false differs from a
        /// missing key only for CloneOnlyModifed, which copies any present key. Save, SaveLocal and
        /// Read reset it to null, and FieldsModif recreates it empty on the next access.
        /// </summary>
        private Dictionary<string, object> _FieldsModif = null;


        /// <summary>
        /// Raw new-record flag; it starts true so a freshly constructed object saves as an insert.
        /// Several methods assign it directly instead of going through the IsNew setter, which with
        /// true would drop the primary key.
        /// </summary>
        protected bool _IsNew = true;
        /// <summary>
        /// Process-wide cache used by FetchCache, shared by all subclasses and keyed by the text of
        /// the lookup query; a null value records that the lookup found no row. Every access takes
        /// a lock on the dictionary itself.
        /// </summary>
        private static Dictionary<string, BaseObject> _FetchCache = new Dictionary<string, BaseObject>();

        /// <summary>
        /// Maps type names met in Read to resolved types so Type.GetType runs once per name. Only
        /// names that resolve to BaseObject subclasses are stored, and access is locked because
        /// Read can run on several threads.
        /// </summary>
        private static Dictionary<string, Type> TypeCache = new Dictionary<string, Type>();


        /// <summary>
        /// Custom deserialization constructor
        /// </summary>
        protected BaseObject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Counterpart of GetObjectData: the whole state travels as one byte array under the
            // name Data, so only that entry is read.
            byte[] bytes = (byte[])info.GetValue("Data", typeof(byte[]));
            using (System.IO.MemoryStream f = new System.IO.MemoryStream(bytes))
            {
                // The bytes were produced through a ZipOutputStream, so they are inflated before
                // the binary reader sees them; Read then consumes the stream in exactly the order
                // Write produced it.
                using (ZipLib.Zip.ZipInputStream zis = new ZipLib.Zip.ZipInputStream(f))
                {
                    using (System.IO.BinaryReader r = new System.IO.BinaryReader(zis))
                    {
                        this.Read(r);
                    }
                }

            }
        }

        /// <summary>
        /// Populates a System.Runtime.Serialization.SerializationInfo with the data needed to serialize the object.
        /// </summary>
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // The using blocks close innermost first: the writer, then the zip stream, which
            // pushes its compressed tail into f. ToArray is called only after that, and a
            // MemoryStream still yields its contents once closed.
            using (System.IO.MemoryStream f = new System.IO.MemoryStream())
            {
                using (ZipLib.Zip.ZipOutputStream zos = new ZipLib.Zip.ZipOutputStream(f))
                {
                    using (System.IO.BinaryWriter w = new System.IO.BinaryWriter(zos))
                    {
                        this.Write(w);
                    }
                }
                // Only one entry is stored; the protected deserialization constructor reads it
                // back under the same name.
                info.AddValue("Data", f.ToArray());
            }
        }







        /// <summary>
        /// Сериализация, объекта для передачи его по сети
        /// </summary>
        /// <param name="writer"></param>
        public void Write(System.IO.BinaryWriter writer)
        {
            // The first byte packs two flags, bit value 1 for new and 2 for empty. The IsNew
            // getter returns false for an empty object, so an empty object writes 2, a new one 1
            // and a loaded one 0; Read decodes the same bits.
            byte state = 0;
            if (IsNew) state = (byte)(state | 1);
            if (IsEmpty) state = (byte)(state | 2);
            writer.Write(state);

            // An empty object is only the state byte, with no field or flag sections; Read returns
            // at the same point.
            if (IsEmpty) return;
            // The field count is a single byte, so the format holds at most 255 fields per object;
            // each field then follows as name, type code and payload.
            writer.Write((byte)(Fields.Count));
            int index = 0;
            foreach (object key in Fields.Keys)
            {
                string sKey = key.ToString();
                string sKeyIndex = key.ToString();
                object val = this.GetField(sKey);

                // DBNull and null are written the same way, as the null marker with no payload
                // after it.
                if (val == DBNull.Value)
                    val = null;

                writer.Write(sKeyIndex);
                index++;

                if (val == null)
                {
                    writer.Write(type_null);
                }
                else if (val is BaseObjectList)
                {
                    // Nested lists and objects write their runtime FullName before their own body.
                    // Read passes that name to Type.GetType, which resolves a name without
                    // assembly qualification only within the calling assembly or the core library,
                    // so nested values must be of such types.
                    writer.Write(type_BaseObjectList);
                    writer.Write(val.GetType().FullName);
                    ((BaseObjectList)val).Write(writer);
                }
                else if (val is BaseObject)
                {
                    writer.Write(type_BaseObject);
                    writer.Write(val.GetType().FullName);
                    ((BaseObject)val).Write(writer);
                }
                else
                {

                    // The declared column type is kept unless it is VarChar or the unknown value
                    // -1 from the base GetFiledType; then the runtime type picks the code. For
                    // example an int held under an undeclared field becomes Int and is written as
                    // four bytes, a double becomes Money and is written as eight.
                    SqlDbType tp = this.GetFiledType(sKey);
                    Type tval = null;
                    tval = val.GetType();

                    if (tp == SqlDbType.VarChar || tp == (SqlDbType)(-1))
                    {
                        if (tval == typeof(int) || tval == typeof(uint))
                            tp = SqlDbType.Int;
                        if (tval == typeof(long) || tval == typeof(ulong))
                            tp = SqlDbType.BigInt;
                        if (tval == typeof(string))
                            tp = SqlDbType.VarChar;
                        if (tval == typeof(bool))
                            tp = SqlDbType.Bit;
                        if (tval == typeof(decimal))
                            tp = SqlDbType.Decimal;
                        if (tval == typeof(double))
                            tp = SqlDbType.Money;
                        if (tval == typeof(long))
                            tp = SqlDbType.BigInt;
                        if (tval == typeof(DateTime))
                            tp = SqlDbType.DateTime;
                        if (tval == typeof(byte[]))
                            tp = SqlDbType.Binary;
                    }

                    // The code goes before the payload so Read knows what follows. Every case
                    // below has a matching case in Read; a code with no case here writes no
                    // payload and Read reads none for it either.
                    writer.Write((byte)tp);

                    try
                    {
                        // The casts assume the runtime type matches the code: a field declared Int
                        // that holds a long throws InvalidCastException, which is caught below and
                        // rethrown with context.
                        switch (tp)
                        {
                            case SqlDbType.Int:
                                writer.Write((int)val);
                                break;
                            case SqlDbType.BigInt:
                                writer.Write((long)val);
                                break;
                            case SqlDbType.Char:
                            case SqlDbType.NChar:
                            case SqlDbType.NText:
                            case SqlDbType.NVarChar:
                            case SqlDbType.Text:
                            case SqlDbType.VarChar:
                                writer.Write((string)val);
                                break;
                            case SqlDbType.Bit:
                                writer.Write((bool)val);
                                break;
                            // A date is written as year in two bytes, then month, day, hour,
                            // minute and second in one byte each, seven bytes in all. Milliseconds
                            // and DateTimeKind are not carried, so the value read back has a zero
                            // millisecond part.
                            case SqlDbType.DateTime:
                                writer.Write((short)((DateTime)val).Year);
                                writer.Write((byte)((DateTime)val).Month);
                                writer.Write((byte)((DateTime)val).Day);
                                writer.Write((byte)((DateTime)val).Hour);
                                writer.Write((byte)((DateTime)val).Minute);
                                writer.Write((byte)((DateTime)val).Second);
                                break;
                            case SqlDbType.Money:
                                writer.Write((double)val);
                                break;
                            case SqlDbType.Decimal:
                                writer.Write((decimal)val);
                                break;
                            // Byte arrays are prefixed with their length as a four-byte int so
                            // Read knows how many bytes to take; Image uses the same layout.
                            case SqlDbType.Binary:
                                writer.Write(val == null ? 0 : ((byte[])val).Length);
                                if (val != null)
                                    writer.Write((byte[])val);
                                break;
                            case SqlDbType.Image:
                                writer.Write(val == null ? 0 : ((byte[])val).Length);
                                if (val != null)
                                    writer.Write((byte[])val);
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        // The rethrown message puts the class name, field name and chosen code
                        // ahead of the original exception text, separated by semicolons, so the
                        // failing field can be found from the message alone.
                        throw new Exception(GetType().Name + ";" + key.ToString() + ";" + tp.ToString() + ";" + e.ToString());
                    }
                }

            }
            // After the values comes the flag section: a one-byte count, then each flag's name and
            // bool. Flags are kept apart from values, so a field can have a flag without a value
            // and the reverse.
            writer.Write((byte)(FieldsModif.Count));
            foreach (string key in FieldsModif.Keys)
            {
                string sKey = key.ToString();
                bool modif = GetFieldModif(sKey);

                writer.Write(sKey);
                writer.Write(modif);

            }
        }


        /// <summary>
        /// Десериализация, объекта, полученного по сети
        /// </summary>
        /// <param name="reader"></param>
        public void Read(System.IO.BinaryReader reader)
        {
            // Everything is consumed in the order Write emitted it; any difference in that order
            // shifts every later read.
            byte state = reader.ReadByte();
            // The IsNew setter runs before the fields are rebuilt; with true it removes the
            // primary key from the previous fields, which are discarded just below anyway unless
            // the object is empty.
            this.IsNew = ((state & 1) != 0);
            this.IsEmpty = ((state & 2) != 0);

            // For an empty object, whatever fields and flags the instance already held stay in
            // place.
            if (IsEmpty) return;

            // Reset so SetField below builds a fresh dictionary instead of merging into existing
            // values.
            _Fields = null;

            byte Count = reader.ReadByte();
            for (int j = 0; j < Count; j++)
            {
                string key = reader.ReadString();
                // An empty name falls back to the alias of the attribute at the same position in
                // AllAttributes, so a stream may carry fields by position; past the end of that
                // collection the empty name itself is used as the key.
                if (String.IsNullOrEmpty(key) && j < AllAttributes.Count)
                    key = AllAttributes[j].AttributeAlias;
                byte tp = reader.ReadByte();

                object val = null;
                if (tp == type_null)
                {
                    val = null;
                }
                else if (tp == type_BaseObjectList)
                {
                    string type_name = reader.ReadString();
                    // Lists are resolved with Type.GetType on every read, without TypeCache, and
                    // must derive from BaseObjectList; the type also needs a parameterless
                    // constructor for Activator.CreateInstance.
                    Type type = Type.GetType(type_name);
                    if (type == null || !typeof(BaseObjectList).IsAssignableFrom(type))
                        throw new InvalidCastException(type_name);

                    BaseObjectList lst = (BaseObjectList)Activator.CreateInstance(type);
                    lst.Read(reader);

                    val = lst;
                }
                else if (tp == type_BaseObject)
                {
                    string type_name = reader.ReadString();
                    Type type = null;
                    // An empty type name leaves the value null and reads nothing more for this
                    // field.
                    if (!String.IsNullOrEmpty(type_name))
                    {
                        // Lookup and insert happen under one lock, so two readers cannot both add
                        // the same name, which Dictionary.Add would reject.
                        lock (TypeCache)
                        {
                            if (TypeCache.ContainsKey(type_name))
                                type = TypeCache[type_name];
                            else
                            {
                                type = Type.GetType(type_name);
                                if (type != null && typeof(BaseObject).IsAssignableFrom(type))
                                    TypeCache.Add(type_name, type);
                            }
                        }
                        try
                        {
                            if (type == null || !typeof(BaseObject).IsAssignableFrom(type))
                                throw new InvalidCastException(type_name);

                            BaseObject baseObject = (BaseObject)Activator.CreateInstance(type);
                            baseObject.Read(reader);

                            val = baseObject;
                        }
                        catch (Exception e)
                        {
                            // The failing type name leads the message and the original exception
                            // is kept as the inner one.
                            throw new Exception(type_name + ";", e);
                        }
                    }
                }
                else
                {
                    // Any other byte is taken as the SqlDbType code that Write chose for the
                    // value.
                    SqlDbType type = (SqlDbType)tp;

                    switch (type)
                    {
                        case SqlDbType.Int:
                            val = reader.ReadInt32();
                            break;
                        case SqlDbType.BigInt:
                            val = reader.ReadInt64();
                            break;
                        case SqlDbType.Char:
                        case SqlDbType.NChar:
                        case SqlDbType.NText:
                        case SqlDbType.NVarChar:
                        case SqlDbType.Text:
                        case SqlDbType.VarChar:
                            val = reader.ReadString();
                            break;
                        case SqlDbType.Bit:
                            val = reader.ReadBoolean();
                            break;
                        case SqlDbType.DateTime:
                            // Rebuilds the date from the seven bytes Write emits: year as Int16,
                            // then five single bytes in month-to-second order. The result has
                            // Unspecified kind.
                            val = new DateTime((int)reader.ReadInt16(), (int)reader.ReadByte(), (int)reader.ReadByte(), (int)reader.ReadByte(), (int)reader.ReadByte(), (int)reader.ReadByte());
                            break;
                        case SqlDbType.Money:
                            val = reader.ReadDouble();
                            break;
                        case SqlDbType.Decimal:
                            val = reader.ReadDecimal();
                            break;
                        case SqlDbType.Binary:
                            // Reads the four-byte length prefix, then that many bytes; ReadBytes
                            // returns fewer only if the stream ends early.
                            int nLen = reader.ReadInt32();
                            val = reader.ReadBytes(nLen);
                            break;
                        case SqlDbType.Image:
                            int nLen2 = reader.ReadInt32();
                            val = reader.ReadBytes(nLen2);
                            break;
                    }

                }

                // SetField applies the declared-type conversion for string values and does not
                // touch modification flags; those come from the section that follows.
                this.SetField(key, val);
            }


            // Flags are replaced as a whole, just as the values were.
            _FieldsModif = null;

            byte CountModif = reader.ReadByte();
            for (int j = 0; j < CountModif; j++)
            {
                string key = reader.ReadString();
                bool modif = reader.ReadBoolean();

                this.SetFieldModif(key, modif);
            }

        }


        /// <summary>
        /// Дата по умолчанию для полей типа DateTime.
        /// </summary>
        public static DateTime EmptyDateTime = new DateTime();


        #endregion


        /// <summary>
        /// Activator.CreateInstance relies on a parameterless constructor throughout this class;
        /// the object starts new, not empty, and without fields.
        /// </summary>
        public BaseObject()
        {
        }




        /// <summary>
        /// The type of the current business object.
        /// </summary>
        public virtual string ObjectType
        {
            // A base object reports an empty type, so TableName becomes just the suffix;
            // subclasses override this to name their table.
            get { return String.Empty; }
        }

        /// <summary>
        /// Имя таблицы. Должно быть стандартным. Можно переписать в потомках.
        /// </summary>
        public virtual string TableName
        {
            // Example: an ObjectType of Client yields Client_vw, and CreateTable looks up scripts
            // by this same name.
            get { return ObjectType + "_vw"; }
        }

        /// <summary>
        /// Такая таблица существует в БД, или нет.
        /// </summary>
        public virtual bool IsTableExist
        {
            get
            {
                bool b = false;
                // Built from the runtime type, so the check concerns the table of the actual
                // subclass.
                DataBaseQuery query = new DataBaseQuery(this.GetType());
                b = query.IsTableExist();
                return b;
            }
        }




        /// <summary>
        /// Runs every embedded script whose name ends with the table name. It returns true whenever
        /// ProcessScript does not throw, and ProcessScript throws when no batch ran.
        /// </summary>
        public virtual bool CreateTable()
        {
            ProcessScript(TableName);
            return true;
        }


        /// <summary>
        /// Returns whatever DataBaseQuery.DeleteTable reports for the runtime type.
        /// </summary>
        public virtual bool DeleteTable()
        {
            bool b = false;
            DataBaseQuery query = new DataBaseQuery(this.GetType());
            b = query.DeleteTable();
            return b;
        }





        /// <summary>
        /// Объект пуст
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return _IsEmpty;
            }
            set
            {
                _IsEmpty = value;
            }
        }



        /// <summary>
        /// Создание в базе данных всех объектов.
        /// </summary>
        /// <returns></returns>
        public static bool CreateAllObjects()
        {
            // Only types in this assembly whose direct base is BaseObject are included; classes
            // deriving through another subclass are skipped. Each needs a parameterless
            // constructor.
            List<BaseObject> objs = new List<BaseObject>();
            System.Reflection.Assembly assembly = typeof(BaseObject).Assembly;

            Type[] types = assembly.GetTypes();
            foreach (Type t in types)
            {
                if (t.Name != typeof(BaseObject).Name && t.BaseType == typeof(BaseObject))
                {
                    objs.Add((BaseObject)Activator.CreateInstance(t));
                }
            }
            for (int i = 0; i < objs.Count; i++)
            {
                BaseObject obj = objs[i];


                // Dropping first makes creation start from nothing. A failure there, such as a
                // table that does not yet exist, is ignored, while a failure in CreateTable
                // propagates and stops the loop.
                try
                {
                    obj.DeleteTable();
                }
                catch
                {
                }

                obj.CreateTable();

            }
            // Returns true whenever the loop completes; any failure leaves by exception.
            return true;
        }

        /// <summary>
        /// Тип колонки в базе данных для этого атрибута. Если нестандартное имя, или до типа - данный метод должен быть перегружен.
        /// </summary>
        public virtual SqlDbType GetFiledType(string name)
        {

            // -1 is not a SqlDbType member and serves here as unknown. Write, GetSize and Load
            // treat it like VarChar and pick a code from the value's runtime type, and SetField
            // leaves string values as strings for it.
            SqlDbType tp = (SqlDbType)(-1);

            return tp;
        }

        public virtual OleDbType GetFiledOleDbType(string name)
        {
            // Unknown and unlisted codes fall to VarChar; Money and Float both become Double.
            OleDbType tp = OleDbType.VarChar;
            switch (GetFiledType(name))
            {
                case SqlDbType.DateTime:
                    tp = OleDbType.Date;
                    break;
                case SqlDbType.Image:
                    tp = OleDbType.Binary;
                    break;
                case SqlDbType.Binary:
                    tp = OleDbType.Binary;
                    break;
                case SqlDbType.Int:
                    tp = OleDbType.Integer;
                    break;
                case SqlDbType.BigInt:
                    tp = OleDbType.BigInt;
                    break;
                case SqlDbType.Text:
                    tp = OleDbType.LongVarChar;
                    break;
                case SqlDbType.NText:
                    tp = OleDbType.LongVarWChar;
                    break;
                case SqlDbType.VarChar:
                    tp = OleDbType.VarChar;
                    break;
                case SqlDbType.NVarChar:
                    tp = OleDbType.VarWChar;
                    break;
                case SqlDbType.Char:
                    tp = OleDbType.Char;
                    break;
                case SqlDbType.NChar:
                    tp = OleDbType.WChar;
                    break;
                case SqlDbType.Decimal:
                    tp = OleDbType.Decimal;
                    break;
                case SqlDbType.Money:
                    tp = OleDbType.Double;
                    break;
                case SqlDbType.Float:
                    tp = OleDbType.Double;
                    break;
                case SqlDbType.Bit:
                    tp = OleDbType.Boolean;
                    break;
            }

            return tp;
        }

        public virtual DbType GetFiledDbType(string name)
        {
            // Unknown codes fall to String; DateTime maps to DbType.Date rather than
            // DbType.DateTime, and Money and Float both map to Double.
            DbType tp = DbType.String;
            switch (GetFiledType(name))
            {
                case SqlDbType.DateTime:
                    tp = DbType.Date;
                    break;
                case SqlDbType.VarChar:
                    tp = DbType.String;
                    break;
                case SqlDbType.NVarChar:
                    tp = DbType.String;
                    break;
                case SqlDbType.Text:
                    tp = DbType.String;
                    break;
                case SqlDbType.NText:
                    tp = DbType.String;
                    break;
                case SqlDbType.Char:
                    tp = DbType.String;
                    break;
                case SqlDbType.NChar:
                    tp = DbType.String;
                    break;
                case SqlDbType.Image:
                    tp = DbType.Binary;
                    break;
                case SqlDbType.Binary:
                    tp = DbType.Binary;
                    break;
                case SqlDbType.Int:
                    tp = DbType.Int32;
                    break;
                case SqlDbType.BigInt:
                    tp = DbType.Int64;
                    break;
                case SqlDbType.Decimal:
                    tp = DbType.Decimal;
                    break;
                case SqlDbType.Money:
                    tp = DbType.Double;
                    break;
                case SqlDbType.Float:
                    tp = DbType.Double;
                    break;
                case SqlDbType.Bit:
                    tp = DbType.Boolean;
                    break;
            }

            return tp;
        }

        public virtual AttributesCollection AllAttributes
        {
            get
            {
                // Evaluated on every access and not stored, so loops in Read, SaveLocal and
                // SaveLocals that read it per iteration call AttributesCollection.Create each
                // time. Subclasses override it to list their columns.
                AttributesCollection col = AttributesCollection.Create(this.PrimaryKeyName);
                return col;
            }
        }

        /// <summary>
        /// Первичный ключ. Может быть перегружен в потомках.
        /// </summary>
        public virtual string PrimaryKeyName
        {
            // Default key column; every key lookup, save and delete in this class reaches the key
            // through this name.
            get { return "ID"; }
        }

        /// <summary>
        /// Признак идентифицируемого номера записи.
        /// </summary>
        public virtual bool PrimaryKeyIsIdentity
        {
            // When true, SaveLocal reads the generated key back after an insert; SaveLocals never
            // reads keys back.
            get { return true; }
        }

        /// <summary>
        /// Ключ родителя. Может быть перегружен в потомках. Вообще говоря, семантики в нем никакой не заложено, просто по иерархии мы находим поcледовательность объектов клиента, какого то главного и т.д.
        /// </summary>
        public virtual string ParentKeyName
        {
            // Null means no parent link; PostLoad loads a child list only for types that return a
            // name here.
            get { return null; }
        }

        /// <summary>
        /// Значение первичного ключа.
        /// </summary>
        public virtual object PrimaryKey
        {
            get
            {
                // A missing key yields null, the same as a stored null; Delete and the SQL
                // builders treat both as no key.
                if (!Fields.ContainsKey(this.PrimaryKeyName)) return null;
                return Fields[this.PrimaryKeyName];
            }
            // Goes through SetField, so a string key for an Int column is parsed to an int; no
            // modification flag is set.
            internal set { this.SetField(this.PrimaryKeyName, value); }
        }

        ///*********************************************************************
        /// <summary>
        /// Объектовая модель для хранения значений атрибутов объекта.
        /// </summary>
        protected Dictionary<string, object> Fields
        {
            get
            {
                // Created on first access; Read and the save paths may null the backing field, and
                // this getter then recreates it empty.
                if (_Fields == null)
                    _Fields = new Dictionary<string, object>();
                return _Fields;
            }
        }

        protected void SetField(string name, object value)
        {
            // Locks the object itself; Clone, Copy and the other writers lock the same monitor,
            // while GetField reads without it.
            lock (this)
            {
                if (value == DBNull.Value)
                    value = null;

                // Strings are converted to the declared column type with the current culture's
                // parsing: for an Int field "42" becomes 42, for Bit "True" becomes true. Text
                // that does not parse throws FormatException and the field keeps its old value.
                if (value != null && value.GetType() == typeof(string))
                {
                    SqlDbType sqlType = this.GetFiledType(name);
                    if (sqlType == SqlDbType.Int)
                        value = Int32.Parse(value.ToString());
                    if (sqlType == SqlDbType.Decimal)
                        value = Decimal.Parse(value.ToString());
                    if (sqlType == SqlDbType.Bit)
                        value = Boolean.Parse(value.ToString());
                    if (sqlType == SqlDbType.DateTime)
                        value = DateTime.Parse(value.ToString());
                }

                // Overwrites an existing key or adds a new one.
                if (Fields.ContainsKey(name))
                    Fields[name] = value;
                else
                    Fields.Add(name, value);

            }
        }

        protected object GetField(string name)
        {
            // A missing name and a stored null both come back as null.
            if (Fields.ContainsKey(name))
                return Fields[name];
            return null;
        }

        protected void RemoveField(string name)
        {
            lock (this)
            {
                if (Fields.ContainsKey(name))
                    Fields.Remove(name);
            }
        }



        ///*********************************************************************
        /// <summary>
        /// Объектовая модель для хранения модифицированных (modif) значений атрибутов объекта. Если атрибут изменен, в модели есть соответствующий ключ
        /// </summary>
        protected Dictionary<string, object> FieldsModif
        {
            get
            {
                if (_FieldsModif == null)
                    _FieldsModif = new Dictionary<string, object>();
                return _FieldsModif;
            }
        }

        protected void SetFieldModif(string name, bool value)
        {
            lock (this)
            {
                if (FieldsModif.ContainsKey(name))
                    FieldsModif[name] = value;
                else
                    FieldsModif.Add(name, value);
            }
        }

        protected bool GetFieldModif(string name)
        {
            // A missing flag counts as unmodified; the stored value is a boxed bool and is unboxed
            // here.
            return FieldsModif.ContainsKey(name) && ((bool)FieldsModif[name]);
        }

        protected void RemoveFieldModif(string name)
        {
            lock (this)
            {
                if (FieldsModif.ContainsKey(name))
                    FieldsModif.Remove(name);
            }
        }

        /// <summary>
        /// Установка\чтение атрибута по имени. Великолепно подходит для динамического создания объектов.
        /// </summary>
        public object this[string name]
        {
            get
            {
                return GetField(name);
            }
            set
            {
                // The value is stored and flagged only on a real change: both non-null and unequal
                // by Equals, or exactly one of them null. Setting 5 over 5 or null over null does
                // nothing; setting 5 over null flags the field. Equals also compares boxed types,
                // so a long 5 over an int 5 counts as a change.
                if (GetField(name) != null && value != null && !value.Equals(GetField(name)) || (GetField(name) == null && value != null) || (GetField(name) != null && value == null))
                {
                    SetField(name, value);
                    SetFieldModif(name, true);
                }
            }
        }







        /// <summary>
        /// Если объект новый. Если объект поставлен в хранилище, он начинает считаться не новым. Это флаг
        /// определяет необходимость записи объекта в хранилище.
        /// </summary>
        public virtual bool IsNew
        {
            get
            {
                // An empty object never reports new, so Save, Write and SaveLocal paths treat it
                // as existing.
                if (this.IsEmpty) return false;
                return _IsNew;
            }
            set
            {
                _IsNew = value;
                // Marking as new drops the key value and its flag so the next save inserts without
                // an explicit key; IsNewWithPrimaryKey sets the same flag and keeps the key.
                if (value)
                {
                    this.RemoveField(this.PrimaryKeyName);
                    this.RemoveFieldModif(this.PrimaryKeyName);
                }
            }
        }

        /// <summary>
        /// Если объект новый. Если объект поставлен в хранилище, он начинает считаться не новым. Это флаг
        /// определяет необходимость записи объекта в хранилище. Данный метод сохраняет первичный ключ.
        /// </summary>
        public virtual bool IsNewWithPrimaryKey
        {
            get
            {
                if (this.IsEmpty) return false;
                return _IsNew;
            }
            set
            {
                // Changes only the flag; the primary key field stays in place.
                _IsNew = value;
            }
        }



        public virtual bool WasModified
        {
            get
            {
                // A new object always counts as modified; otherwise any flag set to true does.
                if (IsNew) return true;
                foreach (string s in FieldsModif.Keys)
                {
                    if (GetFieldModif(s.ToString()))
                    {
                        return true;
                    }
                }
                return false;
            }
            set
            {
                // Setting false clears the new flag through the IsNew setter, which with false
                // keeps the key, and drops all flags. Setting true flags every current field, the
                // primary key included, so a later update would write it too.
                if (!value)
                {
                    this.IsNew = false;
                    FieldsModif.Clear();
                }
                else
                {
                    FieldsModif.Clear();
                    foreach (string s in Fields.Keys)
                    {
                        FieldsModif.Add(s, true);
                    }
                }
            }
        }

        public string ModifiedFields
        {
            get
            {
                string s = "";
                if (IsNew)
                {
                    // Example: a new object with Name flagged gives the creation note followed by
                    // "Name; "; a loaded object with no flags set gives an empty string.
                    s += "Создание нового объекта;";
                }

                foreach (string key in FieldsModif.Keys)
                {
                    if (GetFieldModif(key.ToString()))
                    {
                        s += key.ToString() + "; ";
                    }
                }

                return s;
            }
        }


        /// <summary>
        /// Добавляет объект в серверное хранилище или записывает новое состояние объекта, если
        /// объект был загружен и изменен.
        /// </summary>
        /// <returns></returns>
        public BaseObject Save()
        {
            // Plain save: no existence check and no reread of the stored row.
            return Save(false, false);
        }



        /// <summary>
        /// Асинхронное сохранение объекта.
        /// </summary>
        public void SaveAsync()
        {
            // Queues Save on the thread pool and returns at once; nothing here waits for it or
            // passes its result or exception back to the caller.
            ThreadPool.QueueUserWorkItem(new WaitCallback(OnSave), null);
        }

        /// <summary>
        /// Добавляет объект в серверное хранилище или записывает новое состояние объекта, если
        /// объект был загружен и изменен.
        /// </summary>
        /// <param name="checkExisting">Проверить наличие записи в базе и подгрузить primary key.</param>
        /// <returns></returns>
        public BaseObject Save(bool checkExisting)
        {
            return Save(checkExisting, false);
        }


        /// <summary>
        /// Добавляет объект в серверное хранилище или записывает новое состояние объекта, если
        /// объект был загружен и изменен.
        /// </summary>
        /// <param name="checkExisting">Проверить наличие записи в базе и подгрузить primary key.</param>
        /// <param name="getObject">Вернуть копию объекта, как он записан в базу данных</param>
        /// <returns></returns>
        public virtual BaseObject Save(bool checkExisting, bool getObject)
        {
            // Empty objects are returned untouched, and neither BeforeSave nor AfterSave runs for
            // them.
            if (IsEmpty) return this;

            // BeforeSave runs before the modification check, so an override can still change
            // fields and so affect whether and how the row is written.
            BeforeSave(null);

            if (WasModified)
            {
                // With getObject, the object returned by SaveRow supplies this object's field
                // dictionary, assigned by reference so both objects hold the same dictionary, and
                // its new flag, so values set by the store appear here.
                if (getObject)
                {
                    SaveQuery sq = new SaveQuery(this.GetType());
                    BaseObject newValue = sq.SaveRow(this);
                    this._Fields = newValue._Fields;
                    this._IsNew = newValue._IsNew;
                }
                else if (IsNew)
                {
                    // Insert path: the returned id becomes the key and the raw flag is cleared
                    // directly, so the key just stored stays in place.
                    SaveQuery sq = new SaveQuery(this.GetType());
                    object id = sq.SaveRowGetID(this);
                    this.PrimaryKey = id;
                    this._IsNew = false;
                }
                else
                {
                    // Update path: only fields with flag entries plus the key are sent, through
                    // CloneOnlyModifed, wrapped in a one-item list.
                    SaveQuery sq = new SaveQuery(this.GetType());
                    BaseObjectList lst = new BaseObjectList();
                    lst.Add(CloneOnlyModifed());
                    sq.SaveRows(lst);
                }
            }

            // Flags are dropped whether or not anything was written, so WasModified is false
            // afterwards unless the object is still new.
            _FieldsModif = null;

            AfterSave(null);
            // The same instance is returned in every branch, never a copy.
            return this;
        }

        /// <summary>
        /// Добавляет объект в локальное хранилище или записывает новое состояние объекта, если
        /// объект был загружен и изменен.
        /// </summary>
        /// <returns></returns>
        internal virtual BaseObject SaveLocal(bool checkExisting, bool getObject)
        {
            // Builds and runs the SQL itself against Configuration's connection instead of going
            // through SaveQuery; it returns this only when getObject is true and a statement ran,
            // null otherwise.
            if (IsEmpty) return this;

            // One command collects all parameters while the text is built; it gets its connection
            // only once the text is ready.
            DbCommand command = Configuration.CreateCommand(null, null);

            DbConnection connection = null;

            string insertStr = null;
            string valuesStr = null;
            string updateStr = null;
            // An existing object writes only fields with flag entries; a new one writes every
            // field, since all of them belong in the insert.
            Dictionary<string, object> fs = this.FieldsModif;
            if (IsNew)
                fs = this.Fields;

            // Empty here because one object is saved per command; SaveLocals numbers the suffix
            // per object.
            string param_suffix = "";
            foreach (object key in fs.Keys)
            {
                string sKey = key.ToString();
                object val = this.GetField(sKey);
                bool bExist = false;
                // Only keys that match an attribute alias are columns; other entries, such as the
                // '@'-prefixed references added by PostLoad, are skipped unless an alias carries
                // that exact name.
                for (int ke = 0; ke < this.AllAttributes.Count; ke++)
                    if (this.AllAttributes[ke].AttributeAlias == sKey)
                    {
                        bExist = true;
                        break;
                    }

                if (bExist)
                {
                    if (val == DBNull.Value)
                        val = null;

                    if (this.GetFieldModif(sKey) || IsNew)
                    {
                        // Dates equal to EmptyDateTime or with a year outside 1900 to 3000 are
                        // written as SQL null; the default DateTime, with year 1, is one such
                        // value.
                        if (val != null && GetFiledType(sKey) == SqlDbType.DateTime && (((DateTime)val) == EmptyDateTime || ((DateTime)val).Year < 1900 || ((DateTime)val).Year>3000))
                            val = null;

                        // Three fragments grow side by side: the insert column list, the matching
                        // values list and the update set list. For Name holding x and Note holding
                        // null they end as [Name], [Note] then @Name, null then [Name] = @Name,
                        // [Note] = null.
                        if (insertStr == null)
                            insertStr = "[" + sKey + "]";
                        else
                            insertStr += ", [" + sKey + "]";

                        if (valuesStr != null)
                            valuesStr += ", ";
                        // Null values go in as the null literal, so no parameter is created for
                        // them.
                        if (val == null)
                        {
                            valuesStr += "null";
                        }
                        else valuesStr += "@" + sKey + param_suffix;



                        if (updateStr != null)
                            updateStr += ", ";
                        if (val == null)
                        {
                            updateStr += "[" + sKey + "] = null";
                        }
                        else
                            updateStr += "[" + sKey + "] = @" + sKey + param_suffix;

                        if (val != null)
                        {
                            DbParameter param = null;
                            // SQL Server and OleDb parameters are typed from the declared column
                            // type; ODBC and SQLite parameters are created untyped and the
                            // provider works from the value. The checks are separate ifs, so the
                            // last matching provider flag decides.
                            if (Configuration.IsSqlServer)
                                param = new SqlParameter("@" + sKey + param_suffix, GetFiledType(sKey));
                            if (Configuration.IsOleDb)
                                param = new OleDbParameter("@" + sKey + param_suffix, GetFiledOleDbType(sKey));
                            if (Configuration.IsODBC)
                                param = new OdbcParameter();
                            if (Configuration.IsSQLite)
                                param = new SQLiteParameter();

                            // The name is set again for every provider, the untyped ones included,
                            // and must match the placeholder written into the text.
                            param.ParameterName = "@" + sKey + param_suffix;
                            param.Value = val;
                            command.Parameters.Add(param);
                        }


                    }
                }
            }

            // An existing object with nothing to update returns null without opening a connection,
            // and its flags stay as they were.
            if (updateStr == null && !IsNew)
                return null;

            // sql starts as null; C# string concatenation treats null as empty, so the += steps
            // below build the text from nothing.
            string sql = null;

            try
            {
                if (IsNew)
                {

                    // With an explicit key the insert is guarded: on providers other than SQLite
                    // it is wrapped in if not exists ... begin ... end, looking the key up through
                    // its own parameter, and on SQLite insert or ignore plays that part. Either
                    // way an existing row with that key is left unchanged.
                    if (this.PrimaryKey != null && !Configuration.IsSQLite)
                        sql += "if not exists(select * from [" + this.TableName + "] where [" + this.PrimaryKeyName + "] = @" + this.PrimaryKeyName + param_suffix + ") begin ";

                    // SQL Server rejects explicit values for an identity column unless
                    // IDENTITY_INSERT is on for the table, so it is switched on before the insert
                    // and off after it.
                    if (Configuration.IsSqlServer && this.PrimaryKey != null)
                        sql += "set IDENTITY_INSERT [" + this.TableName + "] on ";

                    sql += (this.PrimaryKey != null && Configuration.IsSQLite ? "insert or ignore into [" : "insert into [") + this.TableName + "] (" + insertStr + ") values (" + valuesStr + ") ";

                    // For identity keys the generated value is selected in the same batch:
                    // @@identity on SQL Server, last_insert_rowid() on SQLite.
                    if (this.PrimaryKeyIsIdentity)
                    {
                        if (Configuration.IsSqlServer)
                            sql += "select @@identity ";
                        if (Configuration.IsSQLite)
                            sql += "; select last_insert_rowid() ";
                    }

                    if (Configuration.IsSqlServer && this.PrimaryKey != null)
                        sql += "set IDENTITY_INSERT [" + this.TableName + "] off ";

                    if (this.PrimaryKey != null && !Configuration.IsSQLite)
                        sql += "end ";


                    // Only the insert text passes through BaseQuery.ConvertCommandText; the
                    // command joins whatever transaction Configuration reports for this
                    // connection.
                    connection = Configuration.OpenConnection();
                    command.CommandText = BaseQuery.ConvertCommandText(sql);
                    command.Connection = connection;
                    command.Transaction = Configuration.GetTransactionForConnection(connection);


                    int newid = 0;
                    if (this.PrimaryKeyIsIdentity)
                    {
                        if (Configuration.IsSqlServer)
                        {
                            // ExecuteScalar returns the first column of the first row, here the id
                            // selected at the end of the batch. It is parsed through its string
                            // form, so the key is stored as an int whatever numeric type the
                            // provider returned.
                            newid = Int32.Parse(command.ExecuteScalar().ToString());
                            this.SetField(this.PrimaryKeyName, newid);
                        }
                        else if (Configuration.IsSQLite)
                        {
                            newid = Int32.Parse(command.ExecuteScalar().ToString());
                            this.SetField(this.PrimaryKeyName, newid);
                        }
                        else if (Configuration.IsOleDb || Configuration.IsODBC)
                        {
                            // OleDb and ODBC run the insert on its own, then a second select of
                            // @@identity over the same command, which still carries the insert's
                            // parameters.
                            command.ExecuteNonQuery();

                            command.CommandText = BaseQuery.ConvertCommandText("select @@identity from [" + this.TableName + "]");
                            newid = Int32.Parse(command.ExecuteScalar().ToString());
                            this.SetField(this.PrimaryKeyName, newid);
                        }
                    }
                    else
                        command.ExecuteNonQuery();
                }
                else
                {
                    // The key value is placed into the text with ToString rather than bound as a
                    // parameter: a key of 42 gives where [ID] = 42. This text is not passed
                    // through ConvertCommandText.
                    sql = "update [" + this.TableName + "] ";
                    sql += "set " + updateStr + " ";
                    sql += "where [" + PrimaryKeyName + "] = " + PrimaryKey.ToString();


                    connection = Configuration.OpenConnection();
                    command.CommandText = sql;
                    command.Connection = connection;
                    command.Transaction = Configuration.GetTransactionForConnection(connection);
                    command.ExecuteNonQuery();

                }



                // On success the object becomes existing with no flags; IsNew = false keeps the
                // key, and WasModified = false clears the flags before the backing field is
                // nulled.
                IsNew = false;
                WasModified = false;
                _FieldsModif = null;

                BaseObject obj = null;

                if (getObject)
                    obj = this;

                // Null comes back both here without getObject and from the early no-change exit,
                // so callers cannot tell those apart by the result.
                return obj;


            }
            catch (Exception e)
            {
                // Failures are logged and rethrown with the SQL text as the message and the
                // original as the inner exception.
                Log.LogException(new Exception(sql, e));
                throw new Exception(sql, e);
            }
            finally
            {
                // The connection is closed whatever the outcome.
                Configuration.CloseConnection(connection);
                connection = null;
            }

        }


        /// <summary>
        /// Batches inserts and updates for list items from index up to index + count, stopping at
        /// the list end, into one command run once. No generated keys are read back, and each
        /// object's flags and new state are left as they were.
        /// </summary>
        internal static void SaveLocals(BaseObjectList list, int index, int count)
        {
            if (list == null) return;

            DbCommand command = Configuration.CreateCommand(null, null);

            DbConnection connection = null;

            string sql = null;
            try
            {
                int com = 0;
                // Example: a list of 5 with index 3 and count 10 processes items 3 and 4 only.
                for (int i2 = index; i2 < index + count && i2 < list.Count; i2++)
                {
                    BaseObject obj = list[i2];


                    string insertStr = null;
                    string valuesStr = null;
                    string updateStr = null;
                    Dictionary<string, object> fs = obj.FieldsModif;
                    if (obj.IsNew)
                        fs = obj.Fields;

                    // Each object gets its own suffix, _0, _1 and so on, so equal field names in
                    // different objects become distinct parameters such as @Name_0 and @Name_1.
                    // The counter advances even for objects that contribute no statement.
                    string param_suffix = "_" + com++;
                    foreach (object key in fs.Keys)
                    {
                        string sKey = key.ToString();
                        object val = obj.GetField(sKey);
                        bool bExist = false;
                        for (int ke = 0; ke < obj.AllAttributes.Count; ke++)
                            if (obj.AllAttributes[ke].AttributeAlias == sKey)
                            {
                                bExist = true;
                                break;
                            }

                        if (bExist)
                        {
                            if (val == DBNull.Value)
                                val = null;

                            if (obj.GetFieldModif(sKey) || obj.IsNew)
                            {
                                if (val != null && obj.GetFiledType(sKey) == SqlDbType.DateTime && ((DateTime)val == EmptyDateTime || ((DateTime)val).Year < 1900 || ((DateTime)val).Year > 3000))
                                    val = null;

                                if (insertStr == null)
                                    insertStr = "[" + sKey + "]";
                                else
                                    insertStr += ", [" + sKey + "]";

                                if (valuesStr != null)
                                    valuesStr += ", ";
                                if (val == null)
                                {
                                    valuesStr += "null";
                                }
                                else valuesStr += "@" + sKey + param_suffix;



                                if (updateStr != null)
                                    updateStr += ", ";
                                if (val == null)
                                {
                                    updateStr += "[" + sKey + "] = null";
                                }
                                else
                                    updateStr += "[" + sKey + "] = @" + sKey + param_suffix;

                                if (val != null)
                                {
                                    DbParameter param = null;
                                    if (Configuration.IsSqlServer)
                                        param = new SqlParameter("@" + sKey + param_suffix, obj.GetFiledType(sKey));
                                    if (Configuration.IsOleDb)
                                        param = new OleDbParameter("@" + sKey + param_suffix, obj.GetFiledOleDbType(sKey));
                                    if (Configuration.IsODBC)
                                        param = new OdbcParameter();
                                    if (Configuration.IsSQLite)
                                        param = new SQLiteParameter();

                                    param.ParameterName = "@" + sKey + param_suffix;
                                    param.Value = val;
                                    command.Parameters.Add(param);
                                }


                            }
                        }
                    }

                    // An object contributes SQL only if it is new or has a flagged column; the
                    // same guards as in SaveLocal apply, without the identity select.
                    if (updateStr != null || obj.IsNew)
                    {
                        #region SQL формирование строк запросов

                        string updatePart = null;
                        if (obj.IsNew)
                        {
                            if (obj.PrimaryKey != null && !Configuration.IsSQLite)
                                updatePart += "if not exists(select * from [" + obj.TableName + "] where [" + obj.PrimaryKeyName + "] = @" + obj.PrimaryKeyName + param_suffix + ") begin ";

                            if (Configuration.IsSqlServer && obj.PrimaryKey != null)
                                updatePart += "set IDENTITY_INSERT [" + obj.TableName + "] on ";

                            updatePart += (obj.PrimaryKey != null && Configuration.IsSQLite ? "insert or ignore into [" : "insert into [") + obj.TableName + "] (" + insertStr + ") values (" + valuesStr + ") ";


                            if (Configuration.IsSqlServer && obj.PrimaryKey != null)
                                updatePart += "set IDENTITY_INSERT [" + obj.TableName + "] off ";

                            if (obj.PrimaryKey != null && !Configuration.IsSQLite)
                                updatePart += "end ";
                        }
                        else
                        {
                            updatePart = "update [" + obj.TableName + "] ";
                            updatePart += "set " + updateStr + " ";
                            // The update carries its own semicolon and another is added below, so
                            // update statements end with two.
                            updatePart += "where [" + obj.PrimaryKeyName + "] = " + obj.PrimaryKey.ToString()+";";
                        }


                        // Statements are appended in list order, each followed by a semicolon.
                        sql += updatePart + ";";
                        #endregion
                    }
                }


                connection = Configuration.OpenConnection();
                command.CommandText = sql;
                command.Connection = connection;
                command.Transaction = Configuration.GetTransactionForConnection(connection);
                // All collected statements run in a single ExecuteNonQuery.
                command.ExecuteNonQuery();



            }
            catch (Exception e)
            {
                // The message is the SQL followed by the original exception's full text; no inner
                // exception is attached.
                throw new Exception(sql + ";" + e.ToString());
            }
            finally
            {
                Configuration.CloseConnection(connection);
                connection = null;
            }

        }

        /// <summary>
        /// Empty hooks for subclasses: Save calls both with null, BeforeSave before the
        /// modification check and AfterSave after the flags are dropped.
        /// </summary>
        internal virtual void BeforeSave(BaseObjectList save_list)
        { }
        internal virtual void AfterSave(BaseObjectList save_list)
        { }






        /// <summary>
        /// Удаление из базы данных запись с таким идентификатором.
        /// </summary>
        public virtual void Delete()
        {

            // Empty objects are already considered gone.
            if (IsEmpty) return;

            BaseObject obj_del = this;
            // A keyless object has no row to remove, so it is only marked empty and the delete
            // hooks do not run.
            if (obj_del.PrimaryKey == null)
            {
                IsEmpty = true;
                return;
            }

            // The row is removed through DeleteQuery on the runtime type with an equality
            // condition on the key, between the two delete hooks.
            obj_del.BeforeDelete();
            DeleteQuery dq = new DeleteQuery(obj_del.GetType());
            dq.Condition.Add(Criteria.Operator(obj_del.PrimaryKeyName, obj_del.PrimaryKey));
            int nDel = dq.Delete();
            obj_del.AfterDelete();
            // Afterwards values and flags are cleared and the object is marked empty; IsNew then
            // reports false because of the empty check.
            obj_del.FieldsModif.Clear();
            obj_del.Fields.Clear();
            IsEmpty = true;

        }


        /// <summary>
        /// Удаление из базы данных запись с таким идентификатором.
        /// </summary>
        public virtual void DeleteLocal()
        {

            // Runs the hooks and the direct delete only when there is a key; unlike Delete it
            // leaves fields, flags and the empty state as they were.
            if (this.PrimaryKey != null)
            {
                this.BeforeDelete();
                DeleteLocal(this.TableName, this.PrimaryKeyName, this.PrimaryKey);
                this.AfterDelete();
            }
        }

        protected internal virtual void BeforeDelete()
        { }
        protected internal virtual void AfterDelete()
        { }


        /// <summary>
        /// Удаление из базы данных запись с таким идентификатором.
        /// </summary>
        /// <param name="table_name">Имя таблицы.</param>
        /// <param name="primaryKey_name">Имя первичного жлюча.</param>
        /// <param name="primaryKey">Значение первичного жлюча.</param>
        /// <returns></returns>
        public static bool DeleteLocal(string table_name, string primaryKey_name, object primaryKey)
        {
            // A null key returns false before any connection is opened.
            if (primaryKey == null) return false;

            DbConnection connection = Configuration.OpenConnection();
            DbCommand command = Configuration.CreateCommand(null, connection);

            string sql = null;
            // Table and column names are bracketed into the text, while the key itself is bound as
            // @key_value.
            sql = "delete from [" + table_name + "] " + "where [" + primaryKey_name + "] = @key_value";

            try
            {
                command.CommandText = sql;
                command.Connection = connection;
                DbParameter param = command.CreateParameter();
                param.ParameterName = "@key_value";
                param.Value = primaryKey;
                command.Parameters.Add(param);
                int i = command.ExecuteNonQuery();
                // True for any nonzero count from ExecuteNonQuery.
                return (i != 0);
            }
            finally
            {
                Configuration.CloseConnection(connection);
                connection = null;
            }
        }




        /// <summary>
        /// Создам пустой объект.
        /// </summary>
        /// <returns></returns>
        public static BaseObject CreateInstance()
        {
            // A plain BaseObject: new, not empty, with no fields.
            return new BaseObject();
        }

        public static BaseObject CreateInstance(Type type, object primary_key)
        {
            // The type needs a parameterless constructor; the key goes through SetField, and the
            // result still counts as new, so a save treats it as an insert carrying that key.
            BaseObject ret = (BaseObject)Activator.CreateInstance(type);
            ret.PrimaryKey = primary_key;
            return ret;
        }

        /// <summary>
        /// Загружает объект по заначению первичного ключа. 
        /// </summary>
        /// <param name="primaryKey">Значение первичного ключа.</param>
        /// <returns></returns>
        public static BaseObject Fetch(Type type, object primaryKey)
        {
            // This instance only supplies AllAttributes and is then dropped.
            BaseObject ret = (BaseObject)Activator.CreateInstance(type);
            return Fetch(type, primaryKey, ret.AllAttributes);
        }

        public static BaseObject Fetch(Type type, object primaryKey, AttributesCollection returnAttributes)
        {
            // A throwaway instance provides the key column name for the condition.
            BaseObject ret = Activator.CreateInstance(type) as BaseObject;

            Query q = new Query(type);
            q.Attributes.AddRange(returnAttributes);
            // At most one row is requested; a missing row gives null here, not an empty object as
            // FetchCache returns.
            q.Top = 1;
            q.Condition = new CriteriaCollection(CriterionMode.AND);
            q.Condition.Add(new Criteria(ret.PrimaryKeyName, primaryKey));
            BaseObjectList lst = q.Run();
            if (lst == null || lst.Count == 0) return null;

            return lst[0];
        }

        /// <summary>
        /// Empties the shared cache, remembered misses included, for every type.
        /// </summary>
        public static void FetchCacheClear()
        {
            lock (_FetchCache)
            {
                _FetchCache.Clear();
            }
        }

        public static BaseObject FetchCache(Type type, object primaryKey)
        {
            // Null attributes mean the type's AllAttributes, substituted in the overload.
            return BaseObject.FetchCache(type, primaryKey, null);
        }

        public static BaseObject FetchCache(Type type, object primaryKey, AttributesCollection returnAttributes)
        {
            BaseObject ret = (BaseObject)Activator.CreateInstance(type);

            Query q = new Query(type);
            // The query's ToString text is the cache key, so two calls share an entry exactly when
            // their queries render the same text.
            q.Attributes.AddRange(returnAttributes != null ? returnAttributes : ret.AllAttributes);
            q.Top = 1;
            q.Condition = new CriteriaCollection(CriterionMode.AND);
            q.Condition.Add(new Criteria(ret.PrimaryKeyName, primaryKey));

            lock (_FetchCache)
            {
                // A cached null is a remembered miss and yields a new empty instance rather than
                // null, so callers test IsEmpty. A cached object is returned as the same shared
                // instance, so changes made to it are seen by later callers.
                if (_FetchCache.ContainsKey(q.ToString()))
                {
                    if (_FetchCache[q.ToString()] == null)
                    {
                        ret.IsEmpty = true;
                        return ret;
                    }

                    return _FetchCache[q.ToString()];
                }
            }

            // The query runs outside the lock, so two threads can run it at once; the first to add
            // wins and the other returns its own result without caching it.
            BaseObjectList lst = q.Run();
            if (lst == null || lst.Count == 0)
            {
                lock (_FetchCache)
                {
                    // Misses are cached too, so a key that was not found is not queried again
                    // until the entry is replaced or the cache cleared.
                    if (!_FetchCache.ContainsKey(q.ToString()))
                        _FetchCache.Add(q.ToString(), null);
                }

                ret.IsEmpty = true;
                return ret;
            }

            lock (_FetchCache)
            {
                if (!_FetchCache.ContainsKey(q.ToString()))
                    _FetchCache.Add(q.ToString(), lst[0]);
            }

            return lst[0];
        }

        /// <summary>
        /// Builds the query the same way FetchCache does and stores value under its text, so it
        /// replaces an entry only when that text matches; a null value records a miss.
        /// returnAttributes is added as given, without FetchCache's fallback to AllAttributes.
        /// </summary>
        public static void FetchCacheSet(Type type, object primaryKey, AttributesCollection returnAttributes, BaseObject value)
        {
            BaseObject ret = Activator.CreateInstance(type) as BaseObject;

            Query q = new Query(type);
            q.Attributes.AddRange(returnAttributes);
            q.Top = 1;
            q.Condition = new CriteriaCollection(CriterionMode.AND);
            q.Condition.Add(new Criteria(ret.PrimaryKeyName, primaryKey));

            lock (_FetchCache)
            {
                if (_FetchCache.ContainsKey(q.ToString()))
                    _FetchCache[q.ToString()] = value;
                else
                    _FetchCache.Add(q.ToString(), value);
            }
        }

        /// <summary>
        /// Загружает объект по заначению первичного ключа. 
        /// </summary>
        /// <param name="field_name">имя поля по которому загружать объект</param>
        /// <param name="key">значение ключа</param>
        /// <returns></returns>
        public static BaseObject FetchByField(Type type, string field_name, object key)
        {
            return BaseObject.FetchByField(type, field_name, key, false);
        }

        /// <summary>
        /// Загружает объект по заначению первичного ключа. 
        /// </summary>
        /// <param name="field_name">имя поля по которому загружать объект</param>
        /// <param name="key">значение ключа</param>
        /// <param name="create_if_not_exist">создавать объект, если не найден в базе данных?</param>
        /// <returns></returns>
        public static BaseObject FetchByField(Type type, string field_name, object key, bool create_if_not_exist)
        {
            // Searches on any column with an Equal condition and returns the first match with all
            // attributes. With create_if_not_exist a fresh, unsaved object is returned with the
            // field set through the indexer, so that field is flagged as modified.
            BaseObject ret = Activator.CreateInstance(type) as BaseObject;

            Query query = new Query(type);
            query.Condition.Add(Criteria.Operator(field_name, CriterionOperator.Equal, key));
            query.Top = 1;
            query.Attributes.Add(ret.AllAttributes);
            BaseObjectList lst = query.Run();
            if (lst != null && lst.Count > 0)
                return lst[0];

            if (!create_if_not_exist) return null;
            // Example: a lookup of Code equal to A1 with creation enabled and no match gives a new
            // object whose Code is A1 and flagged; saving it inserts the row.
            ret[field_name] = key;

            return ret;
        }

        /// <summary>
        /// Загрузка ряда объектов, по массиву возвращаемых полей. Можно задавать так же и вычислемые поля, ссылки, и т.п.
        /// </summary>
        /// <param name="returnAttributes">Возвращаемые поля. Можно задавать так же и вычислемые поля, ссылки, и т.п.</param>
        /// <param name="rd">Объект, для доступа к данным.</param>
        /// <returns></returns>
        public static BaseObject Load(Type type, AttributesCollection returnAttributes, DbDataReader rd)
        {
            // str holds the ordinal, alias and reader type of the column being read, so the
            // wrapped exception names it.
            string str = "";
            try
            {
                BaseObject ret = Activator.CreateInstance(type) as BaseObject;
                // Rows read from the database are existing records, so the raw flag is cleared
                // without touching the key.
                ret._IsNew = false;
                int ind = 0;

                for (int i = 0; i < returnAttributes.Count; i++)
                {
                    if (returnAttributes[i] != null && returnAttributes[i].IsDataBaseColumn)
                    {
                        // col_i is the reader ordinal: it advances only for attributes that are
                        // database columns, so the select list is expected to hold exactly those
                        // columns in this order.
                        int col_i = ind++;
                        // A DBNull column leaves the field absent, which GetField reports as null.
                        if (!rd.IsDBNull(col_i))
                        {
                            Type rec_type = rd.GetFieldType(col_i);

                            str = col_i.ToString() + " " + returnAttributes[col_i].AttributeAlias + " " + rec_type.FullName;

                            SqlDbType colType = ret.GetFiledType(returnAttributes[col_i].AttributeAlias);

                            // Same rule as in Write: an unknown or VarChar declaration is replaced
                            // by a code from the reader's column type. bool is not inferred here,
                            // so an undeclared bool column goes to the default branch and is
                            // stored as GetValue returns it.
                            if (colType == SqlDbType.VarChar || colType == (SqlDbType)(-1))
                            {
                                if (rec_type == typeof(Int32) || rec_type == typeof(UInt32))
                                    colType = SqlDbType.Int;
                                if (rec_type == typeof(Int64) || rec_type == typeof(UInt64))
                                    colType = SqlDbType.BigInt;
                                if (rec_type == typeof(String))
                                    colType = SqlDbType.VarChar;
                                if (rec_type == typeof(decimal))
                                    colType = SqlDbType.Decimal;
                                if (rec_type == typeof(double))
                                    colType = SqlDbType.Money;
                                if (rec_type == typeof(DateTime))
                                    colType = SqlDbType.DateTime;
                                if (rec_type == typeof(byte[]))
                                    colType = SqlDbType.Binary;
                            }

                            switch (colType)
                            {
                                case SqlDbType.Char:
                                case SqlDbType.NChar:
                                case SqlDbType.NText:
                                case SqlDbType.NVarChar:
                                case SqlDbType.Text:
                                case SqlDbType.VarChar:
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetString(col_i));
                                    break;
                                case SqlDbType.BigInt:
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetInt64(col_i));
                                    break;
                                case SqlDbType.Int:
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetInt32(col_i));
                                    break;
                                case SqlDbType.Bit:
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetBoolean(col_i));
                                    break;
                                case SqlDbType.DateTime:
                                    // A date the reader cannot return as DateTime is skipped
                                    // without error and the field stays absent.
                                    try
                                    {
                                        ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetDateTime(col_i));
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                case SqlDbType.Money:
                                    // Money is read through the value's string form and
                                    // Double.Parse, so any numeric column type ends up as a
                                    // double.
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, Double.Parse(rd.GetValue(col_i).ToString()));
                                    break;
                                case SqlDbType.Decimal:
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetDecimal(col_i));
                                    break;
                                case SqlDbType.Float:
                                    // Float is read with GetFloat, a single-precision value.
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, rd.GetFloat(col_i));
                                    break;
                                case SqlDbType.Binary:
                                    byte[] bytes1 = (byte[])rd.GetValue(col_i);
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, bytes1);
                                    break;
                                case SqlDbType.Image:
                                    byte[] bytes = (byte[])rd.GetValue(col_i);
                                    ret.SetField(returnAttributes[col_i].AttributeAlias, bytes);
                                    break;
                                default:
                                    {
                                        // Unrecognised codes keep the provider's own value type.
                                        object o = rd.GetValue(col_i);
                                        ret.SetField(returnAttributes[col_i].AttributeAlias, o);
                                    }
                                    break;
                            }
                        }
                    }
                }

                return ret;
            }
            catch (Exception e)
            {
                // Wraps with the column description gathered in str, keeping the original as inner
                // exception.
                throw new Exception(str, e); ;
            }
        }

        /// <summary>
        /// Second pass after Load: resolves attributes that carry a TypeObject into nested objects
        /// or child lists, then calls AfterLoad if any attribute is not a database column.
        /// </summary>
        internal void PostLoad(AttributesCollection returnAttributes)
        {
            string str = "";

            bool bAfterLoad = false;
            try
            {
                BaseObject ret = this;
                for (int i = 0; i < returnAttributes.Count; i++)
                {
                    if (returnAttributes[i] != null)
                    {
                        // AfterLoad runs only when at least one attribute is computed; loads made
                        // purely of columns skip it.
                        if (!returnAttributes[i].IsDataBaseColumn)
                            bAfterLoad = true;

                        Type typeObj = returnAttributes[i].TypeObject;
                        if (typeObj != null)
                        {
                            BaseObject obj2 = (BaseObject)Activator.CreateInstance(typeObj);


                            // A child list needs both a parent key name on the referenced type and
                            // an attribute of exactly type AttributeChild; anything else with a
                            // TypeObject is handled as a single reference.
                            if (!String.IsNullOrEmpty(obj2.ParentKeyName) && returnAttributes[i].GetType() == typeof(AttributeChild))
                            {
                                Query query = new Query(typeObj);
                                if (returnAttributes[i].AttributesCollection != null)
                                    query.Attributes.Add(returnAttributes[i].AttributesCollection.Clone());
                                else
                                    query.Attributes.Add(obj2.AllAttributes);
                                // The child filter takes this object's value of the field named by
                                // the child type's primary key name and matches it against the
                                // children's parent key column.
                                object key = ret.GetField(obj2.PrimaryKeyName);
                                query.Condition = CriteriaCollection.AND;
                                query.Condition.Add(new Criteria(obj2.ParentKeyName, key));

                                BaseObjectList lst = query.Run();

                                // The child list is stored under the attribute's own alias.
                                ret.SetField(returnAttributes[i].AttributeAlias, lst);
                            }
                            else
                            {
                                // For a reference, the field named by the alias holds the foreign
                                // key, and the loaded object goes into a separate field named '@'
                                // plus the alias, so the key stays in place for saving; a null key
                                // stores null there.
                                object key = ret.GetField(returnAttributes[i].AttributeAlias);
                                if (key != null)
                                {
                                    str = typeObj.FullName + ";" + key.ToString() + ";";
                                    // FetchCache serves repeated references from the shared cache,
                                    // and a missing row comes back as an empty object, not null.
                                    // The attribute list is cloned before it is passed on.
                                    BaseObject obj3 = BaseObject.FetchCache(typeObj, key, returnAttributes[i].AttributesCollection == null ? null : returnAttributes[i].AttributesCollection.Clone());
                                    ret.SetField("@" + returnAttributes[i].AttributeAlias, obj3);
                                }
                                else
                                {
                                    ret.SetField("@" + returnAttributes[i].AttributeAlias, null);
                                }
                            }
                        }
                    }
                }

                if (bAfterLoad)
                    ret.AfterLoad(returnAttributes);
            }
            catch (Exception e)
            {
                throw new Exception(str, e);
            }

        }

        /// <summary>
        /// Hook for computed attributes, called by PostLoad; empty here.
        /// </summary>
        protected internal virtual void AfterLoad(AttributesCollection returnAttributes) { }


        /// <summary>
        /// Клонирование объекта, без индексов
        /// </summary>
        /// <returns></returns>
        public virtual BaseObject Clone()
        {
            // Shallow copy under the lock: the same value objects, nested ones included, end up in
            // both. The new flag is copied raw; the empty flag is not.
            lock (this)
            {
                BaseObject co = (BaseObject)Activator.CreateInstance(this.GetType());
                co._IsNew = this._IsNew;
                foreach (string key in this.Fields.Keys)
                {
                    if (this.Fields.ContainsKey(key))
                        co.Fields.Add(key, this.Fields[key]);
                }

                foreach (string key in this.FieldsModif.Keys)
                {
                    if (this.FieldsModif.ContainsKey(key))
                        co.FieldsModif.Add(key, this.FieldsModif[key]);
                }

                return co;
            }
        }

        /// <summary>
        /// Клонирование объекта, без индексов, только измененные поля
        /// </summary>
        /// <returns></returns>
        public virtual BaseObject CloneOnlyModifed()
        {
            lock (this)
            {
                BaseObject co = (BaseObject)Activator.CreateInstance(this.GetType());
                co._IsNew = this._IsNew;
                if (this._IsNew) //если объект новый - то все поля копируем
                {
                    foreach (string key in this.Fields.Keys)
                    {
                        if (this.Fields.ContainsKey(key))
                        {
                            // Every field of a new object is flagged, so an insert receives all
                            // columns.
                            co.FieldsModif.Add(key, true);
                            co.Fields.Add(key, this.Fields[key]);
                        }
                    }
                }
                else
                {
                    foreach (string key in this.Fields.Keys) //во всех остальных - только измененные
                    {
                        // For an existing object any field with a flag entry is copied, whatever
                        // the flag's value.
                        if (this.Fields.ContainsKey(key) && this.FieldsModif.ContainsKey(key))
                        {
                            co.FieldsModif.Add(key, this.FieldsModif[key]);
                            co.Fields.Add(key, this.Fields[key]);
                        }
                    }
                }

                // The key is added when it was not among the copied fields, so the update can
                // still find its row.
                if (!_IsNew && co.GetField(this.PrimaryKeyName) == null && this.Fields.ContainsKey(this.PrimaryKeyName) && this.Fields[this.PrimaryKeyName] != null)
                    co.Fields.Add(this.PrimaryKeyName, this.Fields[this.PrimaryKeyName]);

                return co;
            }
        }

        /// <summary>
        /// Клонирование объекта, без индексов, только первичный ключ.
        /// </summary>
        /// <returns></returns>
        public virtual BaseObject CloneOnlyID()
        {
            lock (this)
            {
                BaseObject co = (BaseObject)Activator.CreateInstance(this.GetType());
                co._IsNew = this._IsNew;

                // Only a non-null key is copied; the result carries no flags.
                if (this.Fields.ContainsKey(this.PrimaryKeyName) && this.Fields[this.PrimaryKeyName] != null)
                    co.Fields.Add(this.PrimaryKeyName, this.Fields[this.PrimaryKeyName]);

                return co;
            }
        }

        /// <summary>
        /// Копирвоание объекта.
        /// </summary>
        /// <returns></returns>
        public virtual BaseObject Copy()
        {
            lock (this)
            {
                // The new flag is not copied, so the copy keeps a fresh instance's default, which
                // in BaseObject is new. Every field except the key goes through SetField and is
                // flagged, so saving the copy inserts another row.
                BaseObject co = (BaseObject)Activator.CreateInstance(this.GetType());


                foreach (string key in this.Fields.Keys)
                {
                    if (key == PrimaryKeyName) continue;

                    co.SetField(key, this.Fields[key]);
                    co.SetFieldModif(key, true);
                }

                return co;
            }
        }

        public virtual void CopyTo(BaseObject obj_copy)
        {
            lock (this)
            {
                // Overwrites and flags matching fields on the target; the target's key, its new
                // state and any fields this object lacks stay as they were. Only this object is
                // locked.
                foreach (string key in this.Fields.Keys)
                {
                    if (key == PrimaryKeyName) continue;

                    obj_copy.SetField(key, this.Fields[key]);
                    obj_copy.SetFieldModif(key, true);
                }
            }
        }


        /// <summary>
        /// Формирование "снимка" данных объекта в массив строк.
        /// </summary>
        /// <returns></returns>
        public string[] ToStringArray()
        {
            lock (this)
            {

                // One entry per field in the dictionary's enumeration order; a null value leaves a
                // null entry.
                string[] arr = new string[_Fields.Count];
                int i = 0;
                foreach (string key in _Fields.Keys)
                {
                    if (_Fields[key] != null)
                    {
                        arr[i] = _Fields[key].ToString();

                    }
                    i++;
                }

                return arr;
            }
        }

        /// <summary>
        /// Truncates to nLength characters: abcdef with 4 gives abcd, while shorter strings and
        /// null come back unchanged.
        /// </summary>
        public static string VerifyStringLength(string strText, int nLength)
        {
            if (strText == null) return null;
            return (strText.Length <= nLength) ? strText : strText.Substring(0, nLength);
        }



        /// <summary>
        /// Процессинг скрипта. Загружаются СКРИПТЫ ИЗ РЕСУРСОВ, И выпоняются.
        /// </summary>
        private void ProcessScript(string name)
        {
            System.Reflection.Assembly assembly = typeof(BaseObject).Assembly;

            List<string> scriptfile = new List<string>();
            foreach (string s in assembly.GetManifestResourceNames())
            {
                // Matches embedded resource names ending in a dot, the given name and .sql;
                // several matches run in sorted name order.
                if (s.Contains(".sql") && s.EndsWith("." + name + ".sql"))
                    scriptfile.Add(s);
            }
            scriptfile.Sort();

            bool bFind = false;
            foreach (string scriptPath in scriptfile)
            {
                

                using (System.IO.StreamReader stateFileStream = new System.IO.StreamReader(assembly.GetManifestResourceStream(scriptPath) , Encoding.Default))
                {
                    StringBuilder sb = new StringBuilder();
                    String line = String.Empty;
                    while (line != null)
                    {
                        line = stateFileStream.ReadLine();
                        // A line that is exactly GO in any letter case, or the end of the script,
                        // closes the current batch; that line itself is not sent as SQL.
                        if (line == null || line.ToUpper() == "GO")
                        {
                            if (sb.Length > 0)
                            {
                                string scripts = sb.ToString();
                                // The [dbo]. schema prefix is stripped from each batch before it
                                // runs.
                                scripts = scripts.Replace("[dbo].", "");

                                DataBaseQuery q = new DataBaseQuery();
                                q.ExecuteSql(scripts);
                                bFind = true;

                                sb.Remove(0, sb.Length);
                                continue;
                            }
                        }

                        sb.Append(line).Append(Environment.NewLine);
                    }
                }
            }

            // Throws when no batch ran at all, including when matching resources exist but are
            // empty.
            if (!bFind)
                throw new Exception("Ресурс " + name + " не найден. Добавление атрибута Build Action в Embedded resourece проекта Common не произошло. Необходимо добавить вручную.");
        }





        /// <summary>
        /// По-байтное количество, занимаемое объектом в памяти.
        /// </summary>
        /// <returns></returns>
        public int GetSize()
        {
            // Walks the same field layout as Write and adds fixed byte counts for each part;
            // nothing is serialized.
            int nRet = 0;
            foreach (object key in Fields.Keys)
            {
                string sKey = key.ToString();
                object val = this.GetField(sKey);

                if (val == DBNull.Value)
                    val = null;







                // Each key counts two bytes per character, and a null value counts one byte.
                nRet += sKey.Length * 2;
                if (val == null)
                {
                    nRet += 1;
                }
                else if (val is BaseObjectList)
                {
                    nRet += ((BaseObjectList)val).GetSize();
                }
                else if (val is BaseObject)
                {

                    nRet += ((BaseObject)val).GetSize();
                }
                else
                {

                    SqlDbType tp = this.GetFiledType(sKey);
                    Type tval = null;
                    tval = val.GetType();

                    if (tp == SqlDbType.VarChar || tp == (SqlDbType)(-1))
                    {
                        if (tval == typeof(int) || tval == typeof(uint))
                            tp = SqlDbType.Int;
                        if (tval == typeof(long) || tval == typeof(ulong))
                            tp = SqlDbType.BigInt;
                        if (tval == typeof(string))
                            tp = SqlDbType.VarChar;
                        if (tval == typeof(bool))
                            tp = SqlDbType.Bit;
                        if (tval == typeof(decimal))
                            tp = SqlDbType.Decimal;
                        if (tval == typeof(double))
                            tp = SqlDbType.Money;
                        if (tval == typeof(long))
                            tp = SqlDbType.BigInt;
                        if (tval == typeof(DateTime))
                            tp = SqlDbType.DateTime;
                        if (tval == typeof(byte[]))
                            tp = SqlDbType.Binary;
                    }

                    // One byte for the type code, then the payload: Int 4, BigInt and Money 8,
                    // Decimal 8, Bit 1, DateTime 7, strings one per character, byte arrays their
                    // length. Example: an int field named ID counts 4 + 1 + 4 = 9.
                    nRet += 1;
                    try
                    {
                        switch (tp)
                        {
                            case SqlDbType.Int:
                                nRet += 4;
                                break;
                            case SqlDbType.BigInt:
                                nRet += 8;
                                break;
                            case SqlDbType.Char:
                            case SqlDbType.NChar:
                            case SqlDbType.NText:
                            case SqlDbType.NVarChar:
                            case SqlDbType.Text:
                            case SqlDbType.VarChar:
                                nRet += ((string)val).Length;
                                break;
                            case SqlDbType.Bit:
                                nRet += 1;
                                break;
                            case SqlDbType.DateTime:
                                nRet += 2;
                                nRet += 1;
                                nRet += 1;
                                nRet += 1;
                                nRet += 1;
                                nRet += 1;
                                break;
                            case SqlDbType.Money:
                                nRet += 8;
                                break;
                            case SqlDbType.Decimal:
                                nRet += 8;
                                break;
                            case SqlDbType.Binary:
                                nRet += ((byte[])val).Length;
                                break;
                            case SqlDbType.Image:
                                nRet += ((byte[])val).Length;
                                break;
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception(GetType().Name + ";" + key.ToString() + ";" + tp.ToString() + ";" + e.ToString());
                    }
                }

            }
            return nRet;
        }

        private void OnSave(object in_value)
        {
            // WaitCallback adapter for SaveAsync; the state argument is ignored.
            Save();
        }

    }
}
