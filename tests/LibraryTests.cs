/*
 * Checks with xUnit the EnumBase constant classes EColor and EShape and the two local classes
 * below. It covers casts in and out, flag arithmetic and equality, MarkAll and Invert, the ordered
 * lists, byte and DataContract round trips, the ColorEnum attribute and Factory caching.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Runtime.Serialization;

using Drarafen.Utils.Defines;

using Xunit;


namespace Drarafen.Utils.Tests
{
	/// <summary>
	/// One class, so that the tests share the static constant tables and the Factory cache one at
	/// a time.
	/// </summary>
	public class LibraryTests
	{
		#region Helpers

		/// <summary>
		/// Joins with a bare comma, so expected strings are written as "A,B" without spaces.
		/// </summary>
		private static string Names<T>( List<T> list )
		{
			return string.Join( ",", list );
		}

		#endregion


		#region EnumBase

		[Fact]
		public void ConstantsCarryTheirValues()
		{
			Assert.Equal( 1, EColor.eBackGround.DecValue );
			Assert.Equal( "BackGround", EColor.eBackGround.EnumName );
			Assert.Equal( "BackGround", EColor.eBackGround.ToString() );
			Assert.Equal( Color.AliceBlue, EColor.eBackGround.EnumValue );
			Assert.Equal( "use Background Color", EColor.eBackGround.Description );
			Assert.Equal( "Rectangle", EShape.eRectangle.EnumName );
			Assert.Equal( 3, EShape.eRectangle.DecValue );

			// A class without the flag size attribute registers its constants as plain values
			Assert.Equal( "two", ( (EnumBase<PlainNumber, string>)2 ).EnumValue );
		}

		[Fact]
		public void CastsIntoEColorLookUpTheConstant()
		{
			// Each cast looks up a different key: 3 matches by decimal value and gives
			// InnerBorder, Tomato matches by colour and gives OuterBorder, and the string matches
			// by name.
			EColor byInt = 3;
			EColor byColor = Color.Tomato;
			EColor byName = "TextNormal";
			EColor none = 0;

			Assert.Equal( "InnerBorder", byInt.EnumName );
			Assert.Equal( "OuterBorder", byColor.EnumName );
			Assert.Equal( "TextNormal", byName.EnumName );
			Assert.Equal( 0, none.DecValue );
		}

		[Fact]
		public void FirstCastOfAFreshLibraryFindsTheConstants()
		{
			// A copy of its own loaded anew, so that no constant of it has been read before
			AssemblyLoadContext context = new AssemblyLoadContext( "fresh", true );
			// The collectible context gives this copy its own static fields, so the cast below is
			// the first touch of EColor there and must still find the constant for 3.
			Assembly fresh = context.LoadFromAssemblyPath( typeof( EColor ).Assembly.Location );

			Type colorType = fresh.GetType( "Drarafen.Utils.Defines.EColor" );
			// Called by reflection, since EColor from the fresh context is a different type from
			// the compiled one.
			object inner = colorType.GetMethod( "op_Implicit", new[] { typeof( int ) } ).Invoke( null, new object[] { 3 } );

			Assert.Equal( "InnerBorder", colorType.GetProperty( "EnumName" ).GetValue( inner ) );
			context.Unload();
		}

		[Fact]
		public void CastsOutOfEColorGiveEachForm()
		{
			int dec = EColor.eTextHighlite;
			Color color = EColor.eTextHighlite;
			string name = EColor.eTextHighlite;
			bool[] flags = EColor.eTextHighlite;
			byte[] raw = EColor.eTextHighlite;

			// DecValue 6 maps to flag index 5, one below the value; the last byte, 0x20, is 1 <<
			// 5, the same index.
			Assert.Equal( 6, dec );
			Assert.Equal( Color.RosyBrown, color );
			Assert.Equal( "TextHighlite", name );
			Assert.Equal( 32, flags.Length );
			Assert.Equal( new[] { 5 }, Enumerable.Range( 0, 32 ).Where( i => flags[i] ) );
			Assert.Equal( "02-01-00-20", BitConverter.ToString( raw ) );
		}

		[Fact]
		public void PlusAndMinusSetAndRemoveFlags()
		{
			EColor both = EColor.eBackGround + EColor.eInnerBorder;
			bool[] flags = both;

			// BackGround (1) and InnerBorder (3) set indices 0 and 2, while the pair's DecValue is
			// expected to be 4, the sum 1 + 3.
			Assert.Equal( new[] { 0, 2 }, Enumerable.Range( 0, 32 ).Where( i => flags[i] ) );
			Assert.Equal( 4, both.DecValue );
			Assert.True( both.Contains( EColor.eInnerBorder ) );
			Assert.False( both.Contains( EColor.eForeGround ) );
			Assert.False( both.Contains( EColor.eNone ) );
			Assert.Equal( string.Empty, both.ToString() );

			EColor less = both - EColor.eInnerBorder;
			Assert.Equal( "BackGround", Names( less.ListFlagged ) );

			// Operands of each castable kind mix in one chain: Bisque gives ForeGround, 3 gives
			// InnerBorder and the name gives TextNormal, while eNone adds nothing.
			EColor mixed = EColor.eNone + Color.Bisque + 3 + "TextNormal";
			Assert.Equal( "ForeGround,InnerBorder,TextNormal", Names( mixed.ListFlagged ) );
		}

		[Fact]
		public void EqualityComparesTheFlags()
		{
			// Equality goes by the set flags, so a cast equals its constant and the order of +
			// does not matter; null compares as unequal.
			Assert.True( EColor.eBackGround == (EColor)1 );
			Assert.False( EColor.eBackGround == EColor.eForeGround );
			Assert.True( EColor.eBackGround != EColor.eForeGround );
			Assert.True( EColor.eBackGround + EColor.eInnerBorder == EColor.eInnerBorder + EColor.eBackGround );
			Assert.False( EColor.eBackGround == null );
			Assert.True( EColor.eBackGround != null );
		}

		[Fact]
		public void MarkAllAndInvertFlipTheConstantsFlags()
		{
			// A wider class with the same value type marks its own flags and leaves EColor's alone
			EnumBase<WideColor, Color> wide = 0;
			// WideColor shares the Color value type with EColor, yet MarkAll sets only its own 12
			// and 40, so the constant tables are kept per class.
			wide.MarkAll();
			Assert.Equal( new[] { 12, 40 }, wide.ListFlaggedDecValues );

			EColor all = 0;
			all.MarkAll();
			Assert.Equal( new[] { 1, 2, 3, 4, 5, 6 }, all.ListFlaggedDecValues );

			EColor some = EColor.eBackGround + EColor.eTextNormal;
			// Invert flips only among the six constants: {1, 5} becomes {2, 3, 4, 6}, not the rest
			// of all 32 flags.
			some.Invert();
			Assert.Equal( new[] { 2, 3, 4, 6 }, some.ListFlaggedDecValues );

			EColor one = 1;
			one.Invert();
			Assert.Equal( new[] { 2, 3, 4, 5, 6 }, one.ListFlaggedDecValues );
			// The cast gave an object apart from eBackGround, so inverting it leaves the static
			// constant at {1}.
			Assert.Equal( new[] { 1 }, EColor.eBackGround.ListFlaggedDecValues );
		}

		[Fact]
		public void ListsGiveTheConstantsInOrder()
		{
			// ListConst read from eNone still lists every constant, so it comes from the class
			// table rather than from the object's flags.
			Assert.Equal( "BackGround,ForeGround,InnerBorder,OuterBorder,TextNormal,TextHighlite",
						  Names( EColor.eNone.ListConst ) );
			Assert.Equal( "Circle,Ellipse,Rectangle", Names( EShape.eNone.ListConst ) );
			Assert.Equal( new[] { 1, 2, 3, 4, 5, 6 }, EColor.eNone.ListConstDecValues );
			Assert.Equal( new[] { Color.AliceBlue, Color.Bisque, Color.DodgerBlue, Color.Tomato, Color.Yellow, Color.RosyBrown },
						  EColor.eNone.ListConstEnumValues );

			EColor combo = EColor.eForeGround + EColor.eTextHighlite;
			Assert.Equal( "ForeGround,TextHighlite", Names( combo.ListFlagged ) );
			Assert.Equal( new[] { Color.Bisque, Color.RosyBrown }, combo.ListFlaggedEnumValues );
		}

		[Fact]
		public void BytesAndSerialisationKeepTheFlags()
		{
			EColor combo = EColor.eBackGround + EColor.eOuterBorder + EColor.eTextHighlite;

			byte[] raw = combo;
			EColor fromBytes = raw;
			Assert.Equal( new[] { 1, 4, 6 }, fromBytes.ListFlaggedDecValues );

			DataContractSerializer serializer = new DataContractSerializer( typeof( EColor ) );
			MemoryStream stream = new MemoryStream();
			serializer.WriteObject( stream, combo );
			stream.Position = 0;

			EColor read = (EColor)serializer.ReadObject( stream );
			Assert.Equal( new[] { 1, 4, 6 }, read.ListFlaggedDecValues );

			// Flags in the second and fifth byte only
			byte[] wideRaw = WideColor.eTwelve + 40;
			// Read back into the wide class, flag indices beyond EColor's 32 come back intact.
			EnumBase<WideColor, Color> wideRead = wideRaw;
			Assert.Equal( new[] { 12, 40 }, wideRead.ListFlaggedDecValues );
		}

		#endregion


		#region ColorEnum & Factory

		[Fact]
		public void ColorEnumAttributeTakesOnlyAnEColor()
		{
			// Color hands back the very instance given, while an int is refused with
			// InvalidCastException even though EColor accepts int casts.
			Assert.Same( EColor.eTextNormal, new ColorEnumAttribute( EColor.eTextNormal ).Color );
			Assert.Throws<InvalidCastException>( () => new ColorEnumAttribute( 3 ) );
		}

		[Fact]
		public void FactoryCachesInstancersAndCreates()
		{
			// The true argument selects an Instancer whose CreateNew gives an empty List<EColor>,
			// and repeating the same type and argument returns the cached Instancer, which can
			// also be found by its HashKey.
			Instancer listInst = Factory.GetInstancer( typeof( EColor ), true );

			Assert.Same( listInst, Factory.GetInstancer( typeof( EColor ), true ) );
			Assert.Empty( Assert.IsType<List<EColor>>( listInst.CreateNew() ) );
			Assert.Same( listInst, Factory.GetInstancerByHash( listInst.HashKey ) );
			Assert.Null( Factory.GetInstancerByHash( "unknown" ) );
			// MethodCompiler builds no handler for a type without a parameterless constructor,
			// such as string, or for an abstract one, such as Stream; an Instancer is still
			// returned, and its CreateNew gives null.
			Assert.Null( Factory.GetInstancer( typeof( string ) ).CreateNew() );
			Assert.Null( Factory.GetInstancer( typeof( Stream ) ).CreateNew() );
		}

		#endregion
	}


	#region Test classes

	/// <summary>
	/// A value enum without the flag size attribute.
	/// </summary>
	public class PlainNumber : EnumBase<PlainNumber, string>
	{
		public enum E
		{
			None = 0,
			One,
			Two,
		};

		private PlainNumber( E decValue, string enumValue )
			: base( (int)decValue, enumValue, typeof( E ), string.Empty ) { }

		public static readonly PlainNumber eOne = new PlainNumber( E.One, "one" );
		public static readonly PlainNumber eTwo = new PlainNumber( E.Two, "two" );
	}

	/// <summary>
	/// A flag enum wider than EColor, with the same value type and flags beyond the first byte.
	/// </summary>
	[EFlags( EFlagSize.b64 )]
	public class WideColor : EnumBase<WideColor, Color>
	{
		public enum E
		{
			None = 0,
			Twelve = 12,
			Forty = 40,
		};

		private WideColor( E decValue, Color enumValue )
			: base( (int)decValue, enumValue, typeof( E ), string.Empty ) { }

		public static readonly WideColor eNone = new WideColor( E.None, Color.Empty );
		public static readonly WideColor eTwelve = new WideColor( E.Twelve, Color.Teal );
		public static readonly WideColor eForty = new WideColor( E.Forty, Color.Olive );
	}

	#endregion
}
