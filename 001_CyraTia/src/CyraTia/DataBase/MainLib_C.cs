using CyraTia.DataBase;
// Class: CyraTia.DataBase.EmployeeValue
// Table: EmployeeValue30
// Primary Key Type: Int32

namespace CyraTia.DataBase
{
	#region EmployeeValue

	[System.Serializable]
	public class EmployeeValue : BaseObject
	{
		public const string aID = "ID";
		public const string aName = "Name";
		public const string aValue = "Value";
		public const string aDateTime = "DateTime";
		public const string aEmployee = "Employee";
		public const string aEmployeeID = "EmployeeID";

		// Advanced attributes collection
		static private AttributesCollection _AllAttributesCache = null;

		#region Constructors

		public EmployeeValue() 
		{

		}
		public EmployeeValue(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{

		}
		#endregion

		#region Abstract propertys implementation

		// ***********************************************************************
		// Property: ObjectType
		// Descri: Return Business object type string ("User", "Order","ProductHomeWarrantry", ...)
		// ***********************************************************************
		public override string ObjectType
		{
			get	{ return "EmployeeValue"; }
		}
		// ***********************************************************************
		// Property: TableName
		// Descri: Return name of database table
		// ***********************************************************************
		public override string TableName
		{
			get	{ return ObjectType + "30"; } // Version number
		}
		// ***********************************************************************
		// Method: GetFiledType
		// Descri: Return type of field
		// ***********************************************************************
		public override System.Data.SqlDbType GetFiledType(string name)
		{
			if( name == "ID" )
				return System.Data.SqlDbType.Int;
			else if( name == "EmployeeID" )
				return System.Data.SqlDbType.Int;
			else if( name == "DateTime" )
				return System.Data.SqlDbType.DateTime;
			else if( name == "Name" )
				return System.Data.SqlDbType.NVarChar;
			else if( name == "Value" )
				return System.Data.SqlDbType.NText;
			else
				return System.Data.SqlDbType.NVarChar;
		}
		// ***********************************************************************
		// Property: PrimaryKeyName
		// Descri: Return name of field with primary key
		// ***********************************************************************
		public override string PrimaryKeyName
		{
			get	{ return "ID"; }
		}
		// ***********************************************************************
		// Property: ParentKeyName
		// Descri: Return name of field with primary key of parent record
		// ***********************************************************************
		public override string ParentKeyName
		{
			get	{ return "EmployeeID"; }
		}
		// ***********************************************************************
		// Property: AllAttributes
		// Descri: Return collection with all attributes
		// Note: It create static object only once and after that return link to it
		// ***********************************************************************
		static public AttributesCollection _AllAttributes
		{
			get
			{
				if( EmployeeValue._AllAttributesCache == null )
				{
					EmployeeValue._AllAttributesCache = AttributesCollection.Create( new string[] { "ID", "Name","Value","DateTime","EmployeeID" } );
				}
		    	return EmployeeValue._AllAttributesCache;
			}
		}
		// ***********************************************************************
		// Property: AllAttributes
		// Descri: Return collection with all attributes
		// ***********************************************************************
		public override AttributesCollection AllAttributes
		{
			get { return _AllAttributes; }
		}
		// ***********************************************************************
		// Property: TypeObject
		// Descri: Return type of current object
		// ***********************************************************************
		public static System.Type TypeObject 
		{ 
			get	{ return typeof(EmployeeValue); } 
		}
	    // ***********************************************************************
	    // Method: CreateInstance
	    // Descri: Create instance with correct type
	    // ***********************************************************************
	    public static EmployeeValue CreateInstance()
	    {
		    EmployeeValue obj = new EmployeeValue();
		    return obj;
	    }
		// ***********************************************************************
		// Method: Fetch
		// Descri: Load object from database
		// ***********************************************************************
		public static new EmployeeValue Fetch( object primaryKey )
		{
			return (EmployeeValue)(BaseObject.Fetch( typeof( EmployeeValue ), primaryKey ));
		}
		// ***********************************************************************
		// Method: Fetch
		// Descri: Load object from database
		// ***********************************************************************
		public new static EmployeeValue Fetch( object primaryKey, AttributesCollection returnAttributes )
		{
			return (EmployeeValue)(BaseObject.Fetch( typeof( EmployeeValue ), primaryKey, returnAttributes ));
		}
		#endregion

		#region Fields and Viewers

		// ====================================================================== 
		// Name  : ID
		// Descri: ID
		// ======================================================================
		public int ID
		{
			get
			{
				if (!Fields.ContainsKey("ID"))
					return -1;
				return( (int)Fields["ID"] );
			}
		}
		// ====================================================================== 
		// Name  : Name
		// Descri: Name
		// ======================================================================
		public string Name
		{
			get
			{
				if (!Fields.ContainsKey("Name"))
					return null;
				return( (string)Fields["Name"] );
			}
			set	{ this["Name"] = value; }
		}
		// ====================================================================== 
		// Name  : Value
		// Descri: Value
		// ======================================================================
		public string Value
		{
			get
			{
				if (!Fields.ContainsKey("Value"))
					return null;
				return( (string)Fields["Value"] );
			}
			set
			{
				SetField("Value",value);
				SetFieldModif("Value", true);
			}
		}
		// ====================================================================== 
		// Name  : DateTime
		// Descri: DateTime
		// ======================================================================
		public System.DateTime DateTime
		{
			get
			{
				if( !Fields.ContainsKey("DateTime") )
					return( EmptyDateTime );
				return( (System.DateTime)Fields["DateTime"] );
			}
			set
			{
				SetField("DateTime",value);
				SetFieldModif("DateTime", true);
			}
		}
		// ====================================================================== 
		// Name  : EmployeeID
		// Descri: EmployeeID
		// ======================================================================
		public int EmployeeID
		{
			get
			{
				if (!Fields.ContainsKey("EmployeeID"))
					return( 0 );
				return( (int)Fields["EmployeeID"] );
			}
			set	{ this["EmployeeID"] = value; }
		}

		#endregion

		static public AttributesCollection _NameAttributes = AttributesCollection.Create( new string[] { "ID" , "Name", "Value","DateTime" } );

		// ***********************************************************************
		// Method: SaveLocal
		// ***********************************************************************
		static object objLockSaveLocal = new object();
		internal override CyraTia.DataBase.BaseObject SaveLocal( bool checkExisting, bool getObject )
		{
			lock( objLockSaveLocal )
			{
				return( base.SaveLocal( checkExisting, getObject ) );
			}
		}
	}
    #endregion
}
// Class: CyraTia.DataBase.WorkstationValue
// Table: WorkstationValue30
// Primary Key Type: Int32

namespace CyraTia.DataBase
{
	#region WorkstationValue

	[System.Serializable]
	public class WorkstationValue : BaseObject
	{
		public const string aID = "ID";
		public const string aName = "Name";
		public const string aValue = "Value";
		public const string aDateTime = "DateTime";
		public const string aWorkstation = "Workstation";

		// Advanced attributes collection
		static private AttributesCollection _AllAttributesCache = null;

		#region Constructors

		public WorkstationValue() 
		{

		}
		public WorkstationValue(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{

		}
		#endregion

		#region Abstract propertys implementation

		// ***********************************************************************
		// Property: ObjectType
		// Descri: Return Business object type string ("User", "Order","ProductHomeWarrantry", ...)
		// ***********************************************************************
		public override string ObjectType
		{
			get	{ return "WorkstationValue"; }
		}
		// ***********************************************************************
		// Property: TableName
		// Descri: Return name of database table
		// ***********************************************************************
		public override string TableName
		{
			get	{ return ObjectType + "30"; } // Version number
		}
		// ***********************************************************************
		// Method: GetFiledType
		// Descri: Return type of field
		// ***********************************************************************
		public override System.Data.SqlDbType GetFiledType(string name)
		{
			if( name == "ID" )
				return System.Data.SqlDbType.Int;
			else if( name == "WorkstationID" )
				return System.Data.SqlDbType.Int;
			else if( name == "DateTime" )
				return System.Data.SqlDbType.DateTime;
			else if( name == "Name" )
				return System.Data.SqlDbType.NVarChar;
			else if( name == "Value" )
				return System.Data.SqlDbType.NText;
			else return System.Data.SqlDbType.VarChar;
		}
		// ***********************************************************************
		// Property: PrimaryKeyName
		// Descri: Return name of field with primary key
		// ***********************************************************************
		public override string PrimaryKeyName
		{
			get	{ return "ID"; }
		}
		// ***********************************************************************
		// Property: ParentKeyName
		// Descri: Return name of field with primary key of parent record
		// ***********************************************************************
		public override string ParentKeyName
		{
			get	{ return "WorkstationID"; }
		}
		// ***********************************************************************
		// Property: AllAttributes
		// Descri: Return collection with all attributes
		// Note: It create static object only once and after that return link to it
		// ***********************************************************************
		static public AttributesCollection _AllAttributes
		{
			get
			{
				if( WorkstationValue._AllAttributesCache == null )
				{
					WorkstationValue._AllAttributesCache = AttributesCollection.Create( new string[] { "ID", "Name","Value","DateTime","WorkstationID" } );
				}
		    	return WorkstationValue._AllAttributesCache;
			}
		}
		// ***********************************************************************
		// Property: AllAttributes
		// Descri: Return collection with all attributes
		// ***********************************************************************
		public override AttributesCollection AllAttributes
		{
			get { return _AllAttributes; }
		}
		// ***********************************************************************
		// Property: TypeObject
		// Descri: Return type of current object
		// ***********************************************************************
		public static System.Type TypeObject 
		{ 
			get	{ return typeof(WorkstationValue); } 
		}
	    // ***********************************************************************
	    // Method: CreateInstance
	    // Descri: Create instance with correct type
	    // ***********************************************************************
	    public static WorkstationValue CreateInstance()
	    {
		    WorkstationValue obj = new WorkstationValue();
		    return obj;
	    }
		// ***********************************************************************
		// Method: Fetch
		// Descri: Load object from database
		// ***********************************************************************
		public new static WorkstationValue Fetch( object primaryKey )
		{
			return (WorkstationValue)(BaseObject.Fetch( typeof( WorkstationValue ), primaryKey ));
		}
		// ***********************************************************************
		// Method: Fetch
		// Descri: Load object from database
		// ***********************************************************************
		public new static WorkstationValue Fetch( object primaryKey, AttributesCollection returnAttributes )
		{
			return (WorkstationValue)(BaseObject.Fetch( typeof( WorkstationValue ), primaryKey, returnAttributes ));
		}
		#endregion

		#region Fields and Viewers

		// ====================================================================== 
		// Name  : ID
		// Descri: ID
		// ======================================================================
		public int ID
		{
			get
			{
				if (!Fields.ContainsKey("ID"))
					return -1;
				return( (int)Fields["ID"] );
			}
		}
		// ====================================================================== 
		// Name  : Name
		// Descri: Name
		// ======================================================================
		public string Name
		{
			get
			{
				if (!Fields.ContainsKey("Name"))
					return null;
				return( (string)Fields["Name"] );
			}
			set	{ this["Name"] = value; }
		}
		// ====================================================================== 
		// Name  : Value
		// Descri: Value
		// ======================================================================
		public string Value
		{
			get
			{
				if (!Fields.ContainsKey("Value"))
				{   // Читаем поле из базы, прежде чем его возвращать, если его нет в коллекции
					WorkstationValue obj = Fetch(this.PrimaryKey, new CyraTia.DataBase.AttributesCollection(new string[] { "Value" }) );
					if( obj.Value == null )		obj.Value = "";
					Fields.Add("Value", obj.Value);
				}
				return( (string)Fields["Value"] );
			}
			set
			{
				SetField("Value", value);
				SetFieldModif("Value", true);
			}
		}
		// ====================================================================== 
		// Name  : DateTime
		// Descri: DateTime
		// ======================================================================
		public System.DateTime DateTime
		{
			get
			{
				if( !Fields.ContainsKey("DateTime") )
					return( EmptyDateTime );
				return( (System.DateTime)Fields["DateTime"] );
			}
			set
			{
				SetField("DateTime",value);
				SetFieldModif("DateTime", true);
			}
		}
		// ====================================================================== 
		// Name  : WorkstationID
		// Descri: WorkstationID
		// ======================================================================
		public int WorkstationID
		{
			get
			{
				if (!Fields.ContainsKey("WorkstationID"))
					return( 0 );
				return( (int)Fields["WorkstationID"] );
			}
			set	{ this["WorkstationID"] = value; }
		}

		#endregion

		static public AttributesCollection _NameAttributes = AttributesCollection.Create( new string[] { "ID" , "Name", "Value","DateTime" } );

		// ***********************************************************************
		// Method: SaveLocal
		// ***********************************************************************
		static object objLockSaveLocal = new object();
		internal override CyraTia.DataBase.BaseObject SaveLocal( bool checkExisting, bool getObject )
		{
			lock( objLockSaveLocal )
			{
				return( base.SaveLocal( checkExisting, getObject ) );
			}
		}
	}
    #endregion
}
