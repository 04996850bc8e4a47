/*
 * Value is a persisted object that maps to the "Values" table, and BaseObject handles loading and
 * saving through the overrides below. Each typed property reads its own entry from the inherited
 * Fields dictionary and falls back to a default when that entry is absent. Each setter stores the
 * value and flags the field as modified. The static Fetch overloads hide the base methods and cast
 * the BaseObject result to Value. The integer constants at the end come in blocks of ten
 * consecutive numbers from 1 to 40, plus a bound pair spanning 1000 to 1999.
 */
using System;
using System.Data;
using System.Security.Cryptography;

namespace CyraTia.DataBase
{
	[Serializable]
	public class Value : BaseObject
	{

		#region consructors
		
		public Value()
		{}
	
		/// <summary>
		/// Deserialization constructor; it passes the stream state to BaseObject and adds nothing
		/// of its own.
		/// </summary>
		public Value(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{}
		#endregion
		
		#region database points
		
		/// <summary>
		/// Для хранения новых глобальных свойств 
		/// </summary>
		public override string ObjectType
		{
			get
			{
				return "Value"; 
			}
		}
		
		public override string TableName 
		{ 
			get 
			{
				// The table name is built from ObjectType plus "s", so it resolves to "Values";
				// changing ObjectType renames the table as well.
				return ObjectType + "s";
			}
		}


		/// <summary>
		/// Checks the column name against each known attribute in turn. A name that matches none,
		/// including a misspelled one, falls through to VarChar and raises no error.
		/// </summary>
		public override SqlDbType GetFiledType(string name)
		{
			if (name == aID) return SqlDbType.Int;
			if (name == aValueName) return SqlDbType.VarChar;
			if (name == aUpdatedTime) return SqlDbType.DateTime;
			if (name == aValueInt) return SqlDbType.Int;
			if (name == aValueText) return SqlDbType.Text;
			if (name == aValueBit) return SqlDbType.Bit;
			if (name == aValueDateTime) return SqlDbType.DateTime;
			if (name == aValueMoney) return SqlDbType.Money;
			if (name == aValueImage) return SqlDbType.Image;
			
			return SqlDbType.VarChar;
		}


		public override string PrimaryKeyName 				// Название поля в таблице БД, 
		{																// используемое в качестве первичного ключа
			get
			{
				return aID;
			}
		}

		/// <summary>
		/// Returns false, so the ID key is not declared as an identity column.
		/// </summary>
		public override bool PrimaryKeyIsIdentity				// Тип первичного ключа -
		{																// идентификационный или уникальный
			get
			{
				return false;
			}
		}
		
		/// <summary>
		/// Returns the single static collection, so every Value instance shares the same attribute
		/// list object.
		/// </summary>
		public override AttributesCollection AllAttributes
		{
			get
			{
				return _AllAttributes;
			}
		}

		public static Type TypeObject
		{
			get
			{
				return typeof(Value);
			}
		}


		public static Value CreateInstance()
		{
			Value  obj = new  Value();
			return obj;
		}
		
		
		/// <summary>
		/// The new modifier hides BaseObject.Fetch. A null result passes through the cast
		/// unchanged, while a non-Value result makes the cast throw.
		/// </summary>
		public static new Value Fetch(object primaryKey)		// fetch by primary key and return all attribures
		{
			return (Value) BaseObject.Fetch(typeof(Value), primaryKey);
		}


		/// <summary>
		/// Same as the overload above, but only the attributes in returnAttributes are requested;
		/// properties for the others keep their defaults.
		/// </summary>
		public static new Value Fetch(object primaryKey,		// fetch by primary key and return defined attribures
							AttributesCollection returnAttributes)
		{
			return (Value) BaseObject.Fetch(typeof(Value), primaryKey, returnAttributes);
		}


		#endregion
		// named attribures for this object type 
		// -------------------------------------------
		public const string aID = "ID";
		public const string aUpdatedTime = "UpdatedTime";
		public const string aValueName = "ValueName";
		public const string aValueInt = "ValueInt";
		public const string aValueText = "ValueText";
		public const string aValueBit = "ValueBit";
		public const string aValueDateTime = "ValueDateTime";
		public const string aValueMoney = "ValueMoney";
		public const string aValueImage = "ValueImage";

		/// <summary>
		/// The order here differs from the constant declarations (ValueName comes before
		/// UpdatedTime), and it lists all nine names that GetFiledType maps.
		/// </summary>
		public static AttributesCollection  _AllAttributes = AttributesCollection.Create(
									aID,
									aValueName,
									aUpdatedTime,
									aValueInt,
									aValueText,
									aValueBit,
									aValueDateTime,
									aValueMoney,
									aValueImage);

		/// <summary>
		/// The getter returns 0 when the key has not been loaded. The setter writes the field and
		/// marks it modified in two separate steps; skipping SetFieldModif would leave the change
		/// flagged as untouched.
		/// </summary>
		public int ID
		{
			get { return Fields.ContainsKey(aID)? (int)Fields[aID] : 0;}
			set { SetField(aID, value); SetFieldModif(aID, true);}
		}

		public string ValueName
		{
			get { return Fields.ContainsKey(aValueName)? (string)Fields[aValueName] : null;}
			set { SetField(aValueName, value); SetFieldModif(aValueName, true);}
		}

		public DateTime UpdatedTime
		{
			// A missing entry yields new DateTime(), which equals DateTime.MinValue, rather than
			// null.
			get { return Fields.ContainsKey(aUpdatedTime)? (DateTime)Fields[aUpdatedTime] : new DateTime();}
			set { SetField(aUpdatedTime, value); SetFieldModif(aUpdatedTime, true);}
		}

		public int ValueInt
		{
			get { return Fields.ContainsKey(aValueInt)? (int)Fields[aValueInt] : 0;}
			set { SetField(aValueInt, value); SetFieldModif(aValueInt, true);}
		}

		public string ValueText
		{
			get { return Fields.ContainsKey(aValueText)? (string)Fields[aValueText] : null;}
			set { SetField(aValueText, value); SetFieldModif(aValueText, true);}
		}

		public bool ValueBit
		{
			get { return Fields.ContainsKey(aValueBit)? (bool)Fields[aValueBit] : false;}
			set { SetField(aValueBit, value); SetFieldModif(aValueBit, true);}
		}

		public DateTime ValueDateTime
		{
			get { return Fields.ContainsKey(aValueDateTime)? (DateTime)Fields[aValueDateTime] : new DateTime();}
			set { SetField(aValueDateTime, value); SetFieldModif(aValueDateTime, true);}
		}

		public double ValueMoney
		{
			get { return Fields.ContainsKey(aValueMoney)? (double)Fields[aValueMoney] : 0;}
			set { SetField(aValueMoney, value); SetFieldModif(aValueMoney, true);}
		}

		public byte[] ValueImage
		{
			// Returns the stored array itself, not a copy, so changing its bytes in place does not
			// call SetFieldModif.
			get { return Fields.ContainsKey(aValueImage)? (byte[])Fields[aValueImage] : null;}
			set { SetField(aValueImage, value); SetFieldModif(aValueImage, true);}
		}

		/// <summary>
		/// Общее количество размещенных новых заказов в цвакице за несколько периодов времени
		/// </summary>
		public const int iРазмещено_новых_заказов_0 = 1;			public const int iРазмещено_новых_заказов_1 = 2;
		public const int iРазмещено_новых_заказов_2 = 3;			public const int iРазмещено_новых_заказов_3 = 4;
		public const int iРазмещено_новых_заказов_4 = 5;			public const int iРазмещено_новых_заказов_5 = 6;
		public const int iРазмещено_новых_заказов_6 = 7;			public const int iРазмещено_новых_заказов_7 = 8;
		public const int iРазмещено_новых_заказов_8 = 9;			public const int iРазмещено_новых_заказов_9 = 10;
		/// <summary>
		/// Общее количество повторно размещенных заказов в цвакице за несколько периодов времени
		/// </summary>
		public const int iОбновлено_заказов_0 = 11;					public const int iОбновлено_заказов_1 = 12;
		public const int iОбновлено_заказов_2 = 13;					public const int iОбновлено_заказов_3 = 14;
		public const int iОбновлено_заказов_4 = 15;					public const int iОбновлено_заказов_5 = 16;
		public const int iОбновлено_заказов_6 = 17;					public const int iОбновлено_заказов_7 = 18;
		public const int iОбновлено_заказов_8 = 19;					public const int iОбновлено_заказов_9 = 20;
		/// <summary>
		/// Общее количество заказчиков, регистрировавшихся в системе за несколько периодов времени
		/// </summary>
		public const int iНовых_заказчиков_0 = 21;					public const int iНовых_заказчиков_1 = 22;
		public const int iНовых_заказчиков_2 = 23;					public const int iНовых_заказчиков_3 = 24;
		public const int iНовых_заказчиков_4 = 25;					public const int iНовых_заказчиков_5 = 26;
		public const int iНовых_заказчиков_6 = 27;					public const int iНовых_заказчиков_7 = 28;
		public const int iНовых_заказчиков_8 = 29;					public const int iНовых_заказчиков_9 = 30;
		/// <summary>
		/// Общее количество поставщиков, регистрировавшихся в системе за несколько периодов времени
		/// </summary>
		public const int iНовых_поставщиков_0 = 31;					public const int iНовых_поставщиков_1 = 32;
		public const int iНовых_поставщиков_2 = 33;					public const int iНовых_поставщиков_3 = 34;
		public const int iНовых_поставщиков_4 = 35;					public const int iНовых_поставщиков_5 = 36;
		public const int iНовых_поставщиков_6 = 37;					public const int iНовых_поставщиков_7 = 38;
		public const int iНовых_поставщиков_8 = 39;					public const int iНовых_поставщиков_9 = 40;

		/* Статистика КОСОЛИ */
		public const int iСтатистика_косоли_от = 1000;				public const int iСтатистика_косоли_до = 1999;

	}
}
