/*
 * Serialization services: picks serializers by type or property, maps objects to integer IDs, and
 * records pending references by ID.
 */
using System;
using System.Collections;

namespace JalveVex.Olap.Serialization
{
	[ ExcludeDocumentation ]
	public interface IXSerializationManager
	{
		XSerializer GetSerializer( Type type, MetaProperty property );
		XSerializer GetSerializer( Type type );

		/// <summary>
		/// Links an object and property to an ID resolved later.
		/// </summary>
		void AddPendingReference( object obj, MetaProperty descriptor, int id );

		void RegisterObjectID( object obj, int id );
		object GetObjectByID( int id );
		int GetObjectID( object obj );

		Hashtable GetProperties( object target );
	}
}
