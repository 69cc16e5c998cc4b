/*
 * Runs EColor through the ways a caller reaches it and writes each result to the console: implicit
 * casts from int, Color and name, a constant's properties, + and - on flags, a byte array round
 * trip, and creation through Factory.
 */
using System;
using System.Drawing;

using Drarafen.Utils.Defines;


namespace Drarafen.Utils.Example
{
	/// <summary>
	/// Uses the library as a caller would and prints each result.
	/// </summary>
	public static class Program
	{
		#region Main

		public static void Main()
		{
			EColor byInt = 3;
			EColor byColor = Color.Tomato;
			EColor byName = "TextNormal";
			Console.WriteLine( "casts: 3 -> {0}, Tomato -> {1}, \"TextNormal\" -> {2}", byInt, byColor, byName );

			EColor back = EColor.eBackGround;
			Console.WriteLine( "constant: {0} = {1}, {2}, \"{3}\"", back, back.DecValue, back.EnumValue, back.Description );

			EColor combined = EColor.eBackGround + EColor.eInnerBorder + "TextHighlite";
			Console.WriteLine( "combined: {0}", string.Join( ", ", combined.ListFlagged ) );

			combined = combined - EColor.eInnerBorder;
			Console.WriteLine( "InnerBorder removed: {0}", string.Join( ", ", combined.ListFlagged ) );
			Console.WriteLine( "all constants: {0}", string.Join( ", ", combined.ListConst ) );

			byte[] raw = combined;
			EColor restored = raw;
			Console.WriteLine( "bytes {0} -> {1}", BitConverter.ToString( raw ), string.Join( ", ", restored.ListFlagged ) );

			// With true as the second argument the tests expect CreateNew to return a
			// List<EColor>, so the printed type is that list type.
			object created = Factory.GetInstancer( typeof( EColor ), true ).CreateNew();
			Console.WriteLine( "Factory created: {0}", created.GetType() );
		}

		#endregion
	}
}
