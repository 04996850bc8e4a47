/*
 * Represents one user-to-role link, stored in the UserRoles table with the user as parent key,
 * plus an optional expiry flag and time. The Role property resolves the linked Role lazily: it
 * takes a preloaded "@Role" field once, otherwise fetches by RoleID. The result is cached in a
 * non-serialized field, which the RoleID setter clears whenever the ID changes.
 */
using System;
using System.Runtime.Serialization;
using System.Data;


namespace CyraTia.DataBase
{
	#region ╤√уырэшх ъырёёр
	
	[Serializable]
	public class UserRole : BaseObject
	{
		#region ╩ьистхёўр яюыхщ

		public const string aID			     = "ID";
		public const string aUser    	     = "User";
		public const string aRole			 = "Role";
		public const string aExpireEnable    = "ExpireEnable";
		public const string aExpireDateTime = "ExpireDateTime";


		#endregion


		#region ╚эшЎшрышчрЎш ўэ√х ъртщ√ юс хъЄр


		public UserRole()
		{
		}

		public UserRole( SerializationInfo info, StreamingContext context ) : base( info, context ) {}
		
	
		#endregion


		#region яхЁхўшёых эшщ BaseObject юс етЁрч№эр  Ёєэ√х юс хъЄ√


		public override string ObjectType { get { return "UserRole"; } }
		public override string TableName { get { return ObjectType + "s"; } }	
		
		/// <summary>
		/// User and Role are integer keys, ExpireEnable is a bit and ExpireDateTime a datetime; any
		/// other name falls back to VarChar.
		/// </summary>
		public override SqlDbType GetFiledType( string name )
		{
			if( name == "ID" )
				return SqlDbType.Int;
			else
			if( name == "User" )
				return SqlDbType.Int;
			else
			if( name == "Role" )
				return SqlDbType.Int;
			else
			if( name == "ExpireEnable" )
				return SqlDbType.Bit;
			else
			if( name == "ExpireDateTime" )
				return SqlDbType.DateTime;

			return SqlDbType.VarChar;
		}

		public override string PrimaryKeyName { get { return "ID"; } }

		/// <summary>
		/// The User column is the parent key, tying each link to its user.
		/// </summary>
		public override string ParentKeyName { get { return "User"; } }

		public override AttributesCollection AllAttributes { get { return _AllAttributes; } }

	
		#endregion
	

		#region шэЄхЁЄХщёэюх яЁхфёЄртыхэшх ъырёёр


		public static Type TypeObject
		{
			get { return typeof( UserRole ); } 
		}


		public static UserRole CreateInstance()
		{
			UserRole ret = new UserRole();
			return ret;
		}
		
		public static UserRole Fetch( object primaryKey )
		{
			return ( UserRole ) BaseObject.Fetch( typeof( UserRole ), primaryKey );
		}

		public static UserRole Fetch( object primaryKey, AttributesCollection returnAttributes )
		{
			return ( UserRole ) BaseObject.Fetch( typeof( UserRole ), primaryKey, returnAttributes );
		}



		#endregion


		#region Яшёрю  яюыхщ ъырёёр


		
		public int ID
		{ 	
			get 
			{   
				if( !Fields.ContainsKey( "ID" ) )
					return -1; 
				else
					return ( int ) Fields[ "ID" ];
			} 
		}



		/// <summary>
		/// Returns 0 when no User field is present, whereas ID returns -1.
		/// </summary>
		public int UserID
		{ 	set { SetField( "User", value ); SetFieldModif("User", true); } 
			get 
			{   if( !Fields.ContainsKey( "User" ) )
				return 0; 

				return ( int ) this.Fields[ "User" ];
			}
		}
		

		public int RoleID
        {
            set
            {
                // Reading RoleID first lets the cached Role survive when the same ID is assigned
                // again.
                if (value != this.RoleID)
                {
                    _Udmin = null;
                }
                SetField("Role", value); SetFieldModif("Role", true);
            }
            get
            {
                if (!Fields.ContainsKey("Role"))
                    return 0;
                return (int)Fields["Role"];
            }
        }
		

		/// <summary>
		/// Not serialized, so a deserialized UserRole starts with no cached Role and reloads it in
		/// the getter.
		/// </summary>
		[NonSerialized]
		private Role _Udmin; 
		public Role Role
		{
			set
			{
			    // RoleID is set before caching value because the RoleID setter may null _Udmin; in
			    // the reverse order the object just assigned would be discarded. A null value
			    // stores RoleID 0.
			    if (value != null)
			        RoleID = value.ID;
			    else
			        RoleID = 0;

				_Udmin = value;
			}

			get
			{
				if( _Udmin == null )
				{
					if( this[ "@Role" ] != null )
					{
						_Udmin = this[ "@Role" ] as Role;
						// The preloaded field is removed once it has been moved into the cache.
						RemoveField( "@Role" );
					}
					else
					{
						// RoleID 0 means no role, so null is returned without calling Fetch.
						if( this.RoleID == 0 )
							return  null;

						_Udmin = Role.Fetch( RoleID );
					}
				}

				return _Udmin;
			}
		}
		
		

		public bool ExpireEnable
		{		
			set { this[ "ExpireEnable" ] = value; } 
			get 
			{   
				if( !Fields.ContainsKey( "ExpireEnable" ) )
					return false; 

				return ( bool ) Fields[ "ExpireEnable" ];
			}
		}
		
		public DateTime ExpireDateTime
		{		
			set { this[ "ExpireDateTime" ] = value; } 
			get 
			{   
				// With no stored value the getter reports DateTime.MaxValue, the latest
				// representable time.
				if( !Fields.ContainsKey( "ExpireDateTime" ) )
					return DateTime.MaxValue; 

				return ( DateTime ) Fields[ "ExpireDateTime" ];
			}
		}
		

		
		#endregion



		#region ЁшсєҐ ётющёҐтр ─яр-ърёёр

		
		public static AttributesCollection _AllAttributes = AttributesCollection.Create( 
			new string[] 
			{
			"ID",
			"User",
			"Role",
			"ExpireEnable",
			"ExpireDateTime"
			}
		); 

		#endregion

	}



	#endregion

}
