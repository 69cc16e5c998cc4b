/*
 * Creates objects of one type, or a List of it, on demand. The type is fixed at construction, when
 * a creation delegate is built once. CreateNew calls that delegate and falls back to
 * Activator.CreateInstance when the delegate is null.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Reflection.Emit;

using System.Resources;

using Drarafen.Utils;


namespace Drarafen.Utils.Defines
{
	public class Instancer
	{
		#region Member & Properties

		private CreateHandler _createHandler;


		private string _hashKey;
		public string HashKey
		{
			get { return _hashKey; }
			set { _hashKey = value; }
		}

		private Type _classType;
		public Type ClassType
		{
			get { return _classType; }
			set { _classType = value; }
		}

		#endregion


		#region Construction & Destruction

		public Instancer( string hashKey, Type cType )
		{
			_hashKey = hashKey;

			RegisterType( cType, false );
		}

		public Instancer( string hashKey, Type cType, bool listType )
		{
			_hashKey = hashKey;

			RegisterType( cType, listType );
		}

		private void RegisterType( Type cType, bool buildListType )
		{
			if ( buildListType )
			{
				_classType = typeof( List<> ).MakeGenericType( cType );
			}
			else
			{
				_classType = cType;
			}

			_createHandler = MethodCompiler.CreateNewHandler( _classType );
		}

		#endregion


		#region Interface

		/// <summary>
		/// Any exception during creation is swallowed, so a failure shows only as a null result.
		/// </summary>
		public object CreateNew()
		{
			object newObject = null;
			
			try
			{
				if ( _createHandler != null )
				{
					newObject = _createHandler();
				}
				else if ( _classType != null )
				{
					newObject = System.Activator.CreateInstance( _classType );
				}
			}
			catch {}

			return newObject;
		}

		#endregion
	}
}
