using System;
using System.Data;
using System.Runtime.Serialization;
using WorkTracer;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Class Event mapped to database object Events 
	/// </summary>
	[Serializable]
	public class Event : CyraTia.DataBase.BaseObject
	{
		#region Static names
		
		public const string aID = "ID";
		public const string aSources = "Sources";
		public const string aDateTime = "DateTime";
		public const string aType = "Type";
		public const string aMessage = "Message";
		public const string aWorkstation = "Workstation";
		#endregion
		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public Event()
		{
		}
        public Event(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
		#endregion
		
		#region BaseObject inteface implementation
		/// <summary>
		/// Overrides base implementation and returns ObjectType required by base class
		/// </summary>
		public override string ObjectType
		{ 
			get { return "Event";}
		}
		/// <summary>
		/// Overrides base implementation and returns TableName required by base class
		/// </summary>
		public override string TableName
		{ 
			get { return  ObjectType+"s";}
		}
		public override SqlDbType GetFiledType(string name)
		{
			if(name == "ID") return SqlDbType.Int ;
			if(name == "WorkstationID") return SqlDbType.Int ;
			if(name == "DateTime") return SqlDbType.DateTime ;
			if(name == "Sources") return SqlDbType.NVarChar ;
			if(name == "Type") return SqlDbType.NVarChar ;
			if(name == "Message") return SqlDbType.NText ;
			return SqlDbType.VarChar;
		}
		public override string PrimaryKeyName
		{
			get { return "ID";}
		}
		/// <summary>
		/// Contains all attributes for this object and for all base classes
		/// </summary>
		static public AttributesCollection _AllAttributes
		{
			get{
				if(_all_attributes == null)
					_all_attributes = AttributesCollection.Create(new string []
					{aID, aSources, aDateTime, aType, aMessage, "WorkstationID"}
					);
				return _all_attributes;
			}
		}
		public override AttributesCollection AllAttributes
		{
			get{ return _AllAttributes;}
		}

		#endregion

		#region Factory methods
		static private AttributesCollection _all_attributes = null;
		static public AttributesCollection _NameAttributes = AttributesCollection.Create(new string []
					{aID, aSources, aDateTime, aType, aMessage}
			);
		/// <summary>
		/// Returns Type for this object
		/// </summary>
		static public Type TypeObject
		{
			get
			{
				return typeof(CyraTia.DataBase.Event);
			}
		}
		public static Event CreateInstance()
		{
			
			Event m_obj = new Event();
		
			return m_obj;
		}
		/// <summary>
		/// Create instance and fetch object with specified primary key
		/// </summary>
		/// <param name="primaryKey">value of primary key</param>
		/// <returns>fetched object</returns>
		/// <exception cref="System.ArgumentNullException">if primaryKey is null</exception>
		static public Event Fetch(object primaryKey)
		{ 
			return (Event)BaseObject.Fetch(typeof(CyraTia.DataBase.Event),primaryKey);
		}
		/// <summary>
		/// Create instance and fetches values from database
		/// </summary>
		/// <param name="primaryKey">value of primary key</param>
		/// <param name="returnAttributes">collection of attributes available in returned object</param>
		/// <returns>fetched object</returns>
		/// <exception cref="System.ArgumentNullException">if primaryKey is null</exception>
		static public Event Fetch(object primaryKey, AttributesCollection returnAttributes)
		{
			return (Event)BaseObject.Fetch(typeof(Event), primaryKey, returnAttributes);
		}
		#endregion
		#region Properties
		/// <summary>
		/// Gets ID
		/// </summary>
		public int ID 
		{ 
			get { if(!Fields.ContainsKey("ID")) return -1; else return (int)(Fields["ID"]); }
		}
		/// <summary>
		/// Get or Set Sources
		/// </summary>
		public string Sources
		{
			get { if(!Fields.ContainsKey("Sources")) return null; else return (string)(Fields["Sources"]); }
			set { this["Sources"] = value; }
		}
		/// <summary>
		/// Get or Set DateTime
		/// </summary>
		public DateTime DateTime
		{
			get { if(!Fields.ContainsKey("DateTime")) return BaseObject.EmptyDateTime; else return (DateTime)(Fields["DateTime"]); }
			set
			{
				this.SetField("DateTime", value); 
				this.SetFieldModif("DateTime", true);
			}
		}
		/// <summary>
		/// Get or Set Type
		/// </summary>
		public string Type
		{
			get { if(!Fields.ContainsKey("Type")) return null; else return (string)(Fields["Type"]); }
			set { this["Type"] = value; }
		}
		/// <summary>
		/// Get or Set Message
		/// </summary>
		public string Message
		{
			get { if(!Fields.ContainsKey("Message")) return null; else return (string)(Fields["Message"]); }
			set { this["Message"] = value; }
		}
		/// <summary>
		/// Get or Set WorkstationID
		/// </summary>
		public int WorkstationID
		{
			get { if(!Fields.ContainsKey("WorkstationID")) return 0; else return (int)(Fields["WorkstationID"]); }
			set
			{
				if(value != this.WorkstationID) _workstation = null;
				this.SetField("WorkstationID", value); 
				this.SetFieldModif("WorkstationID", true);
			}
		}
		[NonSerialized]
		private CyraTia.DataBase.Workstation _workstation;
		/// <summary>
		/// Get or Set Workstation
		/// </summary>
		public CyraTia.DataBase.Workstation Workstation
		{
			get
			{
				if(_workstation == null)
				{
					if(this["Workstation"] != null)
					{
						_workstation = this["Workstation"] as Workstation;
						RemoveField("Workstation");
					}
					else
					{
						if(this.WorkstationID == 0)
							return null;
						else
							_workstation = Workstation.Fetch(this.WorkstationID);
					}
				}

				return _workstation;
			}
			set
			{ 
				if(value == null)
					WorkstationID = 0;
				else
					WorkstationID = value.ID;
				_workstation = value;
			}
		}
	#endregion

	}
}
