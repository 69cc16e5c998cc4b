using System;
using System.Reflection;
using System.Reflection.Emit;

using Drarafen.Utils.Defines;


namespace Drarafen.Utils
{
	/// <summary>
	/// Emits the creation delegates that Instancer keeps for its type.
	/// </summary>
	public static class MethodCompiler
	{
		#region Interface

		/// <summary>
		/// Builds a handler that calls the parameterless constructor of classType, public or not,
		/// and returns the new object; null when the type has no such constructor or is abstract.
		/// </summary>
		public static CreateHandler CreateNewHandler( Type classType )
		{
			ConstructorInfo ctor = classType.GetConstructor( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
															 null, Type.EmptyTypes, null );

			if ( ctor == null || classType.IsAbstract )
			{
				return null;
			}

			DynamicMethod method = new DynamicMethod( "CreateNew", typeof( object ), Type.EmptyTypes, true );

			ILGenerator il = method.GetILGenerator();
			il.Emit( OpCodes.Newobj, ctor );
			il.Emit( OpCodes.Ret );

			return (CreateHandler)method.CreateDelegate( typeof( CreateHandler ) );
		}

		#endregion
	}
}
