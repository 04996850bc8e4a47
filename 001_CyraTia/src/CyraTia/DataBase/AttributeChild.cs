/*
 * Describes a child-object attribute that is not a database column; the constructors record an
 * alias, the child type as an assembly-qualified name, and optionally an attribute collection.
 */
using System;

namespace CyraTia.DataBase
{
	#region ╩Ы√ЁтшЄхы№ фы  фюіхЁэшє ъырёёют


	[Serializable]
	public class AttributeChild : Attribute
	{
		public AttributeChild()
		{
		}


		public AttributeChild( string alias, Type type_object )
		{
			// A null or empty alias leaves every field unset, including the type.
			if( string.IsNullOrEmpty( alias ) )
				return;

			_AttributeAlias = alias;

			if( type_object != null )
				_TypeObject = type_object.AssemblyQualifiedName;
		}


		public AttributeChild( string alias, Type type_object, AttributesCollection attr_coll )
		{
			if( string.IsNullOrEmpty( alias ) )
				return;

			_AttributeAlias = alias;

			if( type_object != null )
				_TypeObject = type_object.AssemblyQualifiedName;

			_AttributesCollection =  attr_coll;
		}


		public override bool IsDataBaseColumn { get { return false; } }
	}

	#endregion
}
