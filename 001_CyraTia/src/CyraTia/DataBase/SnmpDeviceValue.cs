using System;
using System.Data;
using System.Data.SqlClient;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Summary description for SnmpDeviceValue.
	/// </summary>
	[Serializable()]
	public class SnmpDeviceValue:BaseObject
	{
			public const string aID="ID";
			public const string aName="Name";
			public const string aValue="Value";
			public const string aDateTime="DateTime";
			
			public const string aSnmpDevice="SnmpDevice";
					
		private static AttributesCollection _allAttributes=null;
		public static AttributesCollection _NameAttributes;
			

		private static object _syncRoot;
		public SnmpDeviceValue():base()
		{
		}

		public SnmpDeviceValue(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		static SnmpDeviceValue()
		{
			_NameAttributes=AttributesCollection.Create(new string[]{"ID","Name","Value","DateTime"});	
			_syncRoot=new Object();
		}
	
		public override string ObjectType
		{
			get
			{
				return "SnmpDeviceValue";
			}
		}
		public override string TableName
		{
			get
			{
				return ObjectType+"s";
			}
		}

		
		public override SqlDbType GetFiledType(string name)
		{
			
			if(name=="ID") return SqlDbType.Int;
		
			if(name=="SnmpDevice") return SqlDbType.Int;
		
			if(name=="DateTime") return SqlDbType.DateTime;
		
			if(name=="Name") return SqlDbType.NVarChar;
		
			if(name=="Value") return SqlDbType.NText;
		
			return SqlDbType.VarChar;
		}

		public override string PrimaryKeyName
		{
			get
			{
				return "ID";
			}
		}

		
		public override string ParentKeyName
		{
			get
			{
				return "SnmpDevice";
			}
		}

		
		public static AttributesCollection _AllAttributes
		{
			get
			{
				if(_allAttributes==null)
				{
					_allAttributes=AttributesCollection.Create(new string[]{"ID","Name","Value","DateTime" ,"SnmpDevice"});
				}
				return _allAttributes;
			}
		}
		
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
					return typeof(SnmpDeviceValue);
			}
		}
				/// <summary>
		/// Create a non-persistant SnmpDeviceValue object
		/// </summary>
		public static SnmpDeviceValue CreateInstance()
		{
			SnmpDeviceValue obj=new SnmpDeviceValue();

			return obj;
		}

		/// <summary>
		/// Get a persistant SnmpDeviceValue object stored in database
		/// </summary>
		/// <param name="primaryKey">If it's an integer then it's the automatic id.  To use another type of primary key, store the identifier in the objectPrimaryKeys atrribute.</param>		
		public static SnmpDeviceValue Fetch(object primaryKey)
		{
			return (SnmpDeviceValue) BaseObject.Fetch(typeof(SnmpDeviceValue),primaryKey);
		}

		/// <summary>
		/// Get a persistant SnmpDeviceValue object stored in database
		/// </summary>
		/// <param name="primaryKey">If it's an integer then it's the automatic id.  To use another type of primary key, store the identifier in the objectPrimaryKeys atrribute.</param>		
		public static SnmpDeviceValue Fetch(object primaryKey,AttributesCollection returnAttributes)
		{
			return (SnmpDeviceValue)BaseObject.Fetch(typeof(SnmpDeviceValue), primaryKey,returnAttributes);
		}
    
		/// <summary>
		/// Get ID property
		/// </summary>
		
		public int ID
		{
			get
			{
				if(!Fields.ContainsKey("ID")) return -1;

				return(int)Fields["ID"];
			}
		}
		/// <summary>
		/// Get/Set Name property
		/// </summary>
		public string Name
		{
			get
			{
				if(!Fields.ContainsKey("Name")) return null;

				return(string)Fields["Name"];
			}

			set{ this["Name"]=value; }
		}
		/// <summary>
		/// Get/Set Value property
		/// </summary>
		public string Value
		{
			get
			{
				if(!Fields.ContainsKey("Value")) return null;

				return(string)Fields["Value"];
			}

			set
			{
				SetField("Value",value);
				SetFieldModif("Value",true);
			}
		}
		/// <summary>
		/// Get/Set DateTime property
		/// </summary>
		public DateTime DateTime
		{
			get
			{
				if(!Fields.ContainsKey("DateTime")) return EmptyDateTime;

				return(DateTime)Fields["DateTime"];
			}

			set
			{
				SetField("DateTime",value);
				SetFieldModif("DateTime",true);
			}
		}
		/// <summary>
		/// Get/Set SnmpDevice property
		/// </summary>
		
		public int SnmpDeviceID
		{
			get
			{
				if(!Fields.ContainsKey("SnmpDevice")) return 0;

				return(int)Fields["SnmpDevice"];
			}

			set{ this["SnmpDevice"]=value; }
		}
		internal override BaseObject SaveLocal(bool checkExisting, bool getObject)
		{
			lock(_syncRoot)
			{
				return base.SaveLocal(checkExisting,getObject);
			}
		}
	}
}
