using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace CyraTia.DataBase
{
	/// <summary>
	/// Represents a record from the UserGroup table.
	/// </summary>
	[Serializable]
	public class UserGroup : BaseObject
	{
		#region Attribute names

		public const string aID = "ID";
		public const string aParent = "Parent";
		public const string aName = "Name";
		public const string aComment = "Comment";
		public const string aEnable = "Enable";
		public const string aUser = "User";
		public const string aUserGroup = "UserGroup";

		#endregion

		#region Constructors

		/// <summary>
		/// Instantiates a new instance of UserGroup.
		/// </summary>
		public UserGroup() {}

		/// <summary>
		/// Deserializer constructor. This constructor is used to materialize the 
		/// object from its serialized state (i.e., a Session).
		/// </summary>
		public UserGroup( SerializationInfo info, StreamingContext context ): base( info, context ){ }
		#endregion

		#region BaseObject Interface Implementation
		
		/// <summary>
		/// Returns the java type of the object: torbetra.common.database.用戶組UserGroup
		/// </summary>
		public override string ObjectType { 
			get { return "torbetra.common.database.用戶組"+"UserGroup"; }
		}
		
		/// <summary>
		/// Returns the name of the database table to which this object is mapped.
		/// </summary>
		public override string TableName { 
			get { return ObjectType+"_"+"UserGroup"; }
		}
		
		/// <summary>
		/// Returns the SQLDataType corresponding to the field specified by <code>name</code> param.
		/// </summary>
		/// <param name="name">The name of the field to be checked.</param>
		/// <returns>An <code>SqlDbType</code> corresponding to the column of the field.</returns>
		public override SqlDbType GetFiledType(string name) {
			if (name ==  aID) return SqlDbType.Int;
			if (name ==  "上層用戶組") return SqlDbType.Int;
			if (name ==  "用戶組名稱") return SqlDbType.VarChar;
			if (name ==  "註釋") return SqlDbType.VarChar;
			if (name ==  "啟用狀態") return SqlDbType.Bit;
			return SqlDbType.VarChar;
		}
		
		/// <summary>
		/// Returns the name of the primary key column of the table. 
		/// The primary key is used for finding records.
		/// </summary>
		public override string PrimaryKeyName { 
			get { return aID; }
		}
		
		/// <summary>
		/// Returns the name of the parent key column of the table.
		/// A table can have a self-relationship among rows (using PrimaryKey and ParentKey).
		/// This is useful for Hierarchy stuctures
		/// </summary>
		public override string ParentKeyName { 
			get { return "上層用戶組"; }
		}
		
		/// <summary>
		/// Returns all columns of the table. The columns are used in default Save and Select operations.
		/// </summary>
		/// 
		public override AttributesCollection AllAttributes { 
			get { return _AllAttributes; }
		}
		
		/// <summary>
		/// Gets the <code>Type</code> object corresponding to this entity. Used in Reflection operations.
		/// </summary>
		public static Type TypeObject { 
			get { return typeof(UserGroup); }
		}
		 
		#endregion

		#region Create/Fetch methods


		/// <summary>
		/// Prepares an instance with default what should be initiales 
		/// upon creating a new entity.
		/// Not to be used lightly because it has a fixed signature, 
		/// but I can't think of a better way at this moment.
		/// </summary>
		/// <returns>UserGroup instance</returns>
		public static UserGroup CreateInstance()
		{
			UserGroup user = new UserGroup();
			user.Enable = user.Enable;
			return user;
		}
		
		/// <summary>
		/// Retrieves a record that has matching primary key with <code>primaryKey</code> parameter.
		/// </summary>
		/// <param name="primaryKey">The primary key value.</param>
		/// <returns>A UserGroup instance or null if the key not found.</returns>
		public static UserGroup Fetch(Object primaryKey)
		{
			return (UserGroup)BaseObject.Fetch(typeof(UserGroup),primaryKey);
		}

		/// <summary>
		/// Retrieves a record that has matching primary key with <code>primaryKey</code> parameter.
		/// Only the attributes supplied in the <code>returnAttributes</code> will be returned.
		/// All other attributes will be empty/null
		/// </summary>
		/// <param name="primaryKey">The primary key value.</param>
		/// <param name="returnAttributes">The list containing the attributes that will be populated by the select command.</param>
		/// <returns>A UserGroup instance or null if the key not found.</returns>
		public static UserGroup Fetch(Object primaryKey, AttributesCollection returnAttributes)
		{
			return (UserGroup)BaseObject.Fetch(typeof(UserGroup),primaryKey,returnAttributes);
		}

		#endregion

		#region Properties

		#region Attribute properties

		/// <summary>
		/// Returns the ID attribute. 
		/// </summary>
		public int ID { 
			get {
				if(!this.Fields.ContainsKey( aID ))
					return -1;
				return (int)Fields[ aID ]; }
		}

		/// <summary>
		/// Gets or sets the Parent attribute. 
		/// </summary>
		public int Parent{ 
			get { 
				if(!this.Fields.ContainsKey( "上層用戶組" ))
					return 0;
				return (int)Fields[ "上層用戶組" ]; }
			set {
				SetField( "上層用戶組", value ); 
				SetFieldModif( "上層用戶組", true );
			}
		}

		/// <summary>
		/// Gets or sets the Name attribute. 
		/// </summary>
		public string Name{ 
			get { 
				if(!this.Fields.ContainsKey( "用戶組名稱" ))
					return null;
				return (string)Fields[ "用戶組名稱" ]; }
			set {
				SetField( "用戶組名稱", value ); 
				SetFieldModif( "用戶組名稱", true );
			}
		}

		/// <summary>
		/// Gets or sets the Comment attribute. 
		/// </summary>
		public string Comment{ 
			get { 
				if(!this.Fields.ContainsKey( "註釋" ))
					return null;
				return (string)Fields[ "註釋" ]; }
			set {
				SetField( "註釋", value ); 
				SetFieldModif( "註釋", true );
			}
		}

		/// <summary>
		/// Gets or sets the Enable attribute. 
		/// </summary>
		public bool Enable{ 
			get { 
				if(!this.Fields.ContainsKey( "啟用狀態" ))
					return true;
				return (bool)Fields[ "啟用狀態" ]; }
			set {
				SetField( "啟用狀態", value ); 
				SetFieldModif( "啟用狀態", true );
			}
		}

		#endregion
		#region Aggregation properties

		#region Users

		[NonSerialized] private List<User> _Users;
		
		/// <summary>
		/// Gets the collection of User records related to this UserGroup item in a one-to-many relation.
		/// </summary>
		/// <returns>A collection of User instances. If no records are related an empty collection is returned.</returns>
		public List<User> Users {
			get {
				if ( _Users == null ) 
				{
					if(this["Users"] !=null) //inner join
					{
						BaseObjectList objs=this["Users"] as BaseObjectList;
						this.RemoveField("Users");
						_Users=new List<User>();
						if(objs!=null)
							foreach(BaseObject o in objs)
								_Users.Add(o as User);
					}
					else
					{
						_Users=new List<User>();
						if(ID>0)				
						{
							Query q=new Query(User.TypeObject);
							q.Attributes.Add(User._InfoAttributes);
							q.Criterion="用戶"+".用戶組ＩＤ="+ID;//[User].[用戶組ＩＤ]
							BaseObjectList vals=q.Run();
							foreach(BaseObject o in vals)
								_Users.Add((User)o);
						}
					}
				}
				return _Users;
			}
		}

		#endregion

		#region ChildUserGroups

		[NonSerialized] private List<UserGroup> _ChildUserGroups;
		
		/// <summary>
		/// Gets the collection of UserGroup records related to this UserGroup item in an independent one-to-many relation within the same table.
		/// </summary>
		/// <returns>A collection of UserGroup instances. If no records are related an empty collection is returned.</returns>
		public List<UserGroup> ChildUserGroups {
			get {
				if ( _ChildUserGroups == null ) 
				{
					if(this["ChildUserGroups"] !=null) //inner join
					{
						BaseObjectList objs=this["ChildUserGroups"] as BaseObjectList;
						this.RemoveField("ChildUserGroups");
						_ChildUserGroups=new List<UserGroup>();
						if(objs!=null)
							foreach(BaseObject o in objs)
								_ChildUserGroups.Add(o as UserGroup);
					}
					else
					{
						_ChildUserGroups=new List<UserGroup>();
						if(ID>0)				
						{
							Query q=new Query(UserGroup.TypeObject);
							q.Attributes.Add(_AllAttributes);
							q.Criterion="用戶組"+".上層用戶組="+ID;//[UserGroup].[上層用戶組]
							BaseObjectList vals=q.Run();
							foreach(BaseObject o in vals)
								_ChildUserGroups.Add((UserGroup)o);
						}
					}
				}
				return _ChildUserGroups;
			}
		}

		#endregion

		#endregion
		#endregion

		#region Aggregation implementation

		/// <summary>
		/// Implementation of the AfterSave method, used to Save all the aggregated items.
		/// Everytime the UserGroup is saved, all the aggregated items in the properties will be saved afterwards.
		/// </summary>
		internal override void AfterSave(BaseObjectList save_list)
		{
			if(_Users!=null)
				foreach(User o in _Users)
				{
					if(o.IsNew)
						o.UserGroupID=this.ID;
					if(o.WasModified)
						o.Save();
				}
			if(_ChildUserGroups!=null)
				foreach(UserGroup o in _ChildUserGroups)
				{
					if(o.IsNew)
						o.Parent=this.ID;
					if(o.WasModified)
						o.Save();
				}
		}

		/// <summary>
		/// Implementation of the BeforeDelete method, used to Delete all the aggregated items.
		/// If a UserGroup is deleted, all the aggregated items in the properties are deleted beforehand.
		/// </summary>
		protected internal override void BeforeDelete()
		{
			if(ID<=0)return;

			_Users=null;
			if(this.Users!=null)
			{
				foreach(User item in _Users)
				{
					item.UserGroupID=0;
					item.Save();
				}
				_Users.Clear();
			}
			_ChildUserGroups=null;
			if(this.ChildUserGroups!=null && this.ChildUserGroups.Count>0)
			{
				foreach(BaseObject o in ChildUserGroups)
					o.Delete();
				ChildUserGroups.Clear();
			}
		}
		#endregion

		#region Attribute collection

		/// <summary>
		/// Returns all columns of the UserGroup table. The columns are used in default Save and Select operations.
		/// </summary>
		public static AttributesCollection _AllAttributes=AttributesCollection.Create(
			"ID"
			,"Parent"
			,"Name"
			,"Comment"
			,"Enable"
			); 
		#endregion 

	}

}
