/*
 * Implements class-based enumerations: a subclass declares its constants as static fields, and
 * each constant's state lives in an EnumContext. The generic EnumBase keeps a registry of these
 * constants for each subclass, so a value can be looked up by number, name or stored value.
 * Classes marked with the flags attribute keep one bool per bit, where a number n means bit n-1.
 * For those classes + and - set or clear bits, and the number is then recomputed as a sum of bit
 * positions. Values serialize to a tagged byte form that also decides ==. Defining DEBUG keeps the
 * Debug.Assert call compiled in.
 */
#define DEBUG

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Diagnostics;

using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Resources;

using Drarafen.Utils;


namespace Drarafen.Utils.Defines
{
	#region EnumContext

	/// <summary>
	/// Holds one value: its number, its TT value, its name and description, and for flag classes
	/// one bool per bit. The look-ups by number, name or value in EnumBase hand out a registered
	/// constant's own context by reference, so changing such a context in place changes the
	/// constant too.
	/// </summary>
	public class EnumContext<T>
	{
		/// <summary>
		/// A flagSize of 0 makes a plain value with no bit array. For flag classes decValue n sets
		/// bit n-1, so 3 sets _bitFlags[2]. bitFlags is OR'ed in only when its length is between 1
		/// and flagSize; a longer array is ignored as a whole.
		/// </summary>
		public EnumContext(int flagSize, int decValue, bool[] bitFlags, StrongBox<int> bitHighest)
		{
			this._bitHighest = bitHighest;

			this._bitCount = flagSize;
			this.DecValue = decValue;

			int i, j;

			if ( flagSize > 0 )
			{
				// Counts whole bytes only, so the packed form covers flagSize / 8 segments.
				this._segCount = flagSize / 8;
				this._bitFlags = new bool[flagSize];

				if ( decValue > 0 )
				{
					// The highest bit seen is shared by every context of one constant class, so it
					// bounds later byte packing, inversion and value recalculation for all its
					// instances.
					if ( decValue > _bitHighest.Value )
					{
						_bitHighest.Value = decValue;
					}

					// Turns the 1-based number into the array index.
					decValue--;
					this._bitFlags[decValue] = true;
				}
				else
				{
					for ( i = 0; i < this._bitCount; i++ )
					{
						this._bitFlags[i] = false;
					}
				}

				if ( bitFlags != null )
				{
					j = bitFlags.Length;
					
					if ( j > 0 && j <= this._bitCount )
					{
						for ( i = 0; i < j; i++ )
						{
							if ( bitFlags[i] )
							{
								this._bitFlags[i] = true;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// _bitCount is the flag size, 0 for plain values; _bitHighest is the box that every
		/// context of one class shares.
		/// </summary>
		private StrongBox<int> _bitHighest;
		private int _bitCount;
		private int _segCount;
		private bool[] _bitFlags;

		private int _decValue;
		public int DecValue
		{
			get { return _decValue; }
			set { _decValue = value; }
		}

		private T _enumValue;
		public T EnumValue
		{
			get { return _enumValue; }
			set { _enumValue = value; }
		}

		private string _enumName;
		public string EnumName
		{
			get { return _enumName; }
			set { _enumName = value; }
		}

		private string _description;
		public string Description
		{
			get { return _description; }
			set { _description = value; }
		}

		/// <summary>
		/// Gives the bool array for flag classes and the boxed number otherwise; + and - pass it on
		/// as the operand to combine.
		/// </summary>
		internal object CmpValue
		{
			get
			{
				if ( this._bitCount > 0 )
				{
					return this._bitFlags;
				}
				else
				{
					return this.DecValue;
				}
			}
		}

		internal bool[] BitFlags
		{
			get { return this._bitFlags; }
		}

		/// <summary>
		/// Packs flag i*8+j into bit j of byte i and stops once the shared highest bit is reached,
		/// leaving later bytes 0. With highest 3 and flags 0 and 2 set, byte 0 becomes 0b101 = 5.
		/// Plain values give null.
		/// </summary>
		internal byte[] ByteValue
		{
			get
			{
				if ( this._bitCount > 0 )
				{
					int i, j;

					byte[] bArray = new byte[this._segCount];

					byte b;

					int k = 0;

					for ( i = 0; i < this._segCount; i++ )
					{
						b = 0;

						for ( j = 0; j < 8; j++ )
						{
							if ( this._bitFlags[k] )
							{
								b |= (byte)( 1 << j );
							}

							if ( k >= this._bitHighest.Value )
							{
								break;
							}

							k++;
						}

						bArray[i] = b;

						if ( k >= this._bitHighest.Value )
						{
							break;
						}
					}

					return bArray;
				}
				else
				{
					return null;
				}
			}

			// Unpacks each byte into eight flags in the same order. A zero byte skips its eight
			// flags without touching them, which leaves them false on the fresh context made by
			// the Bytes look-up.
			set
			{
				if ( value != null )
				{
					int i, k;

					byte[] bArray = value;
					byte b;

					int l = 0;

					for ( i = 0; i < bArray.Length; i++ )
					{
						b = bArray[i];

						if ( b != 0 )
						{
							for ( k = 0; k < 8; k++ )
							{
								this._bitFlags[l] = ( b & ( 1 << k ) ) != 0;

								l++;
							}
						}
						else
						{
							l += 8;
						}
					}
				}
				else
				{
					this._bitFlags = null;
				}
			}
		}

		/// <summary>
		/// ORs in the given flags under the constructor's length rule. It also raises the shared
		/// highest bit, so later packing, inversion and number recalculation for every value of the
		/// class reach the new bit.
		/// </summary>
		internal void AddBitFlag( bool[] bitFlags )
		{
			if ( this._bitCount == 0 )
			{
				return;
			}

			if ( bitFlags != null )
			{
				int i = bitFlags.Length;

				if ( i > 0 && i <= this._bitCount )
				{
					int j;

					for ( j = 0; j < i; j++ )
					{
						if ( bitFlags[j] )
						{
							this._bitFlags[j] = true;

							if ( this._bitHighest.Value < j + 1 )
							{
								this._bitHighest.Value = j + 1;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears each flag that is set in the argument; the shared highest bit stays as it is.
		/// </summary>
		internal void SubBitFlag( bool[] bitFlags )
		{
			if ( this._bitCount == 0 )
			{
				return;
			}

			if ( bitFlags != null )
			{
				int i = bitFlags.Length;

				if ( i > 0 && i <= this._bitCount )
				{
					int j;

					for ( j = 0; j < i; j++ )
					{
						if ( bitFlags[j] )
						{
							this._bitFlags[j] = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// The number of a flag combination is the sum of the 1-based positions of its set flags,
		/// not a bit mask: bits 0 and 2 give 1 + 3 = 4. Only flags below the shared highest bit
		/// count.
		/// </summary>
		internal void CalcDecValue()
		{
			this.DecValue = 0;

			for ( int j = 0; j < this._bitHighest.Value; j++ )
			{
				if ( this._bitFlags[j] )
				{
					this.DecValue += j + 1;
				}
			}
		}

		/// <summary>
		/// bitValue is 1-based; 0 gives false, a value beyond the bit count throws on a flag enum.
		/// </summary>
		public bool IsFlagSet( int bitValue )
		{
			if ( this._bitCount == 0 || bitValue < 1 )
			{
				return false;
			}

			return this._bitFlags[bitValue - 1];
		}

		/// <summary>
		/// Only flags below the shared highest bit flip, so bits above the highest one seen stay
		/// false.
		/// </summary>
		internal void InvertFlags()
		{
			for ( int j = 0; j < this._bitHighest.Value; j++ )
			{
				this._bitFlags[j] = !this._bitFlags[j];
			}
		}

		public override string ToString()
		{
			return this.EnumName ?? string.Empty;
		}
	}

	#endregion

	#region EnumBase

	/// <summary>
	/// TC is the concrete constant class and TT is the type stored as EnumValue. Every static field
	/// exists once per closed generic type, so each constant class has its own registry, flag size
	/// and highest bit.
	/// </summary>
	public class EnumBase<TC, TT> : System.Runtime.Serialization.ISerializable,
									IEnumBase
	{
		#region Member & Properties

		private EnumContext<TT> _innerValue = null;
		internal EnumContext<TT> Value
		{
			get { return this._innerValue; }
			set { this._innerValue = value; }
		}

		public List<TC> ListConst
		{
			get { return GetInnerList( false ); }
		}

		public List<TC> ListFlagged
		{
			get { return GetInnerList( true ); }
		}

		/// <summary>
		/// Builds a fresh TC through the class's Instancer for each bit, or for each set bit when
		/// flaggedOnly is true. An item is kept only if InitValue finds a registered constant with
		/// a positive number. Plain classes give an empty list.
		/// </summary>
		private List<TC> GetInnerList( bool flaggedOnly )
		{
			Instancer inst = Factory.GetInstancer( EnumBase<TC, TT>.s_classType );

			List<TC> lList = new List<TC>();

			if ( s_flagEnumSize > 0 )
			{
				bool[] bitFlags = this.Value.BitFlags;

				int bCount = bitFlags.Length;

				for ( int i = 0; i < bCount; i++ )
				{
					if ( flaggedOnly && !bitFlags[i] )
					{
						continue;
					}

					TC tConst = (TC)inst.CreateNew();

					IEnumBase ieb = tConst as IEnumBase;
					// InitValue points the new object at the registered constant's context, so
					// each list item shares its context with that constant.
					if ( ieb.InitValue( i + 1 ) )
					{
						lList.Add( tConst );
					}
				}
			}

			return lList;
		}

		/// <summary>
		/// The four number and value lists below read the same contexts that GetContextValues
		/// returns; plain classes give empty lists.
		/// </summary>
		public List<int> ListConstDecValues
		{
			get
			{
				List<int> dVals = new List<int>();

				List<EnumContext<TT>> lctx = this.GetContextValues( false );

				foreach ( EnumContext<TT> ctx in lctx )
				{
					dVals.Add( ctx.DecValue );
				}

				return dVals;
			}
		}

		public List<int> ListFlaggedDecValues
		{
			get
			{
				List<int> dVals = new List<int>();

				List<EnumContext<TT>> lctx = this.GetContextValues( true );

				foreach ( EnumContext<TT> ctx in lctx )
				{
					dVals.Add( ctx.DecValue );
				}

				return dVals;
			}
		}

		public List<TT> ListConstEnumValues
		{
			get
			{
				List<TT> dVals = new List<TT>();

				List<EnumContext<TT>> lctx = this.GetContextValues( false );

				foreach ( EnumContext<TT> ctx in lctx )
				{
					dVals.Add( ctx.EnumValue );
				}

				return dVals;
			}
		}

		public List<TT> ListFlaggedEnumValues
		{
			get
			{
				List<TT> dVals = new List<TT>();

				List<EnumContext<TT>> lctx = this.GetContextValues( true );

				foreach ( EnumContext<TT> ctx in lctx )
				{
					dVals.Add( ctx.EnumValue );
				}

				return dVals;
			}
		}

		/// <summary>
		/// Walks the bits like GetInnerList but returns the registered constants' contexts
		/// directly. A bit with no registered constant reads slot value 0, which means the first
		/// constant registered; for EShape that is eNone with number 0, so the DecValue &gt; 0 test
		/// drops it.
		/// </summary>
		private List<EnumContext<TT>> GetContextValues( bool flaggedOnly )
		{
			List<EnumContext<TT>> dVals = new List<EnumContext<TT>>();

			if ( s_flagEnumSize > 0 )
			{
				bool[] bitFlags = this.Value.BitFlags;

				int bCount = bitFlags.Length;

				EnumContext<TT> enumContext;

				for ( int i = 0; i < bCount; i++ )
				{
					if ( flaggedOnly && !bitFlags[i] )
					{
						continue;
					}

					enumContext = InitEnumContext( EnumBase<TC, TT>.EnumOperator.DecValue, ( i + 1 ) );

					if ( enumContext.DecValue > 0 )
					{
						dVals.Add( enumContext );
					}
				}
			}

			return dVals;
		}

		#endregion

		#region Construction

		/// <summary>
		/// Runs TC's static field initialisers, so its constants are registered before the first
		/// cast, look-up or list of TC.
		/// </summary>
		static EnumBase()
		{
			RuntimeHelpers.RunClassConstructor( typeof( TC ).TypeHandle );
		}

		/// <summary>
		/// Reads the flag size if no constant is registered yet, then holds an empty value with no
		/// flags set and number 0.
		/// </summary>
		internal EnumBase()
		{
			InitFlags();

			this.Value = new EnumContext<TT>( s_flagEnumSize, 0, null, s_bitHighest );
		}

		/// <summary>
		/// Registers one constant and runs from TC's static field initialisers. The name comes from
		/// the plain enum enumType, so 2 on EShape.E gives "Ellipse". InitFlags has to run before
		/// the context is built, so that the first constant already gets a bit array of the right
		/// size.
		/// </summary>
		internal EnumBase( int decValue, TT enumValue, Type enumType, string description )
		{
			s_decType = enumType;

			string ename = Enum.GetName( enumType, decValue );

			InitFlags();

			EnumContext<TT> enumContext = new EnumContext<TT>( s_flagEnumSize, decValue, null, s_bitHighest );
			enumContext.EnumValue = enumValue;
			enumContext.EnumName = ename;
			enumContext.Description = description;

			this.Value = enumContext;

			// s_constantArray stores positions in this list, so the list has to keep its
			// registration order.
			s_constantEnums.Add( this );

			// Number n goes in slot n-1. A duplicate number overwrites the slot, so a look-up by
			// number finds the later constant, while a look-up by name or value scans the list and
			// finds the earlier one.
			if ( decValue > 0 )
			{
				decValue--;

				// Without the flag size attribute the table grows to the highest registered value
				if ( s_constantArray == null || s_constantArray.Length <= decValue )
				{
					Array.Resize( ref s_constantArray, decValue + 1 );
				}

				s_constantArray[decValue] = s_constantEnums.Count - 1;
			}
		}

		/// <summary>
		/// Reads the flags attribute only while the registry is empty, that is, on the first
		/// construction. Its size fixes, for the whole class, the bit array length, the count of
		/// whole-byte segments and the table from number to constant.
		/// </summary>
		private void InitFlags()
		{
			if ( s_constantEnums.Count == 0 )
			{
				EFlagsAttribute[] attribs = (EFlagsAttribute[])GetType().GetCustomAttributes( typeof( EFlagsAttribute ), true );

				if ( attribs.Length > 0 )
				{
					s_flagEnumSize = (int)attribs[0].FlagSize;

					s_SegmentCount = s_flagEnumSize / 8;
				}

				if ( s_flagEnumSize > 0 )
				{
					s_constantArray = new int[s_flagEnumSize];
				}
			}
		}

		internal EnumBase( TT enumValue )
		{
			this.Value = InitEnumContext( EnumBase<TC, TT>.EnumOperator.EnumValue, enumValue );
		}

		internal EnumBase( int decValue )
		{
			this.Value = InitEnumContext( EnumBase<TC, TT>.EnumOperator.DecValue, decValue );
		}

		internal EnumBase( string enumName )
		{
			this.Value = InitEnumContext( EnumBase<TC, TT>.EnumOperator.EnumName, enumName );
		}

		internal EnumBase( byte[] serBytes )
		{
			this.RawData = serBytes;
		}

		internal EnumBase( bool[] bitFlags )
		{
			this.Value = InitEnumContext( EnumBase<TC, TT>.EnumOperator.BitFlags, bitFlags );
		}

		/// <summary>
		/// Combines two CmpValue arrays: when addFlags is true, value2's flags are OR'ed into a
		/// copy of value1's; when it is false, they are cleared from that copy. Plain classes have
		/// no bits to combine, so they only reach the assertion.
		/// </summary>
		internal EnumBase( bool addFlags, object value1, object value2 )
		{
			if ( s_flagEnumSize == 0 )
			{
				Debug.Assert( false );
			}
			else
			{
				EnumOperator eOp;

				if ( addFlags )
				{
					eOp = EnumBase<TC, TT>.EnumOperator.BitFlagsAdd;
				}
				else
				{
					eOp = EnumBase<TC, TT>.EnumOperator.BitFlagsSub;
				}

				this.Value = InitEnumContext( eOp, (bool[])value1, (bool[])value2 );
			}
		}

		/// <summary>
		/// Serialization stores only RawData under the key "b", and this constructor rebuilds the
		/// value from those bytes.
		/// </summary>
		public EnumBase( SerializationInfo info, StreamingContext context )
		{
			RawData = (byte[])info.GetValue( "b", typeof( byte[] ) );
		}

		public void GetObjectData( SerializationInfo info, StreamingContext context )
		{
			info.AddValue( "b", RawData );
		}

		/// <summary>
		/// A plain value writes tag 1 and then its number as four little-endian bytes, so 258 gives
		/// 1,2,1,0,0. A flag value writes tag 2, the count of non-zero packed bytes, their indexes,
		/// and then those bytes in the same order, so packed bytes 5,0,0,128 give 2,2,0,3,5,128.
		/// </summary>
		public byte[] RawData
		{
			get
			{
				List<byte> bList = new List<byte>();

				int val;

				if ( s_flagEnumSize == 0 )
				{
					bList.Add( 1 );

					val = this.Value.DecValue;

					bList.Add( (byte)( val ) );
					val >>= 8;
					bList.Add( (byte)( val ) );
					val >>= 8;
					bList.Add( (byte)( val ) );
					val >>= 8;
					bList.Add( (byte)( val ) );
				}
				else
				{
					bList.Add( 2 );

					byte[] flagBytes = this.Value.ByteValue;

					List<byte> sList = new List<byte>();

					for ( int i = 0; i < flagBytes.Length; i++ )
					{
						if ( flagBytes[i] != 0 )
						{
							sList.Add( (byte)i );
						}
					}

					bList.Add( (byte)sList.Count );

					for ( int i = 0; i < sList.Count; i++ )
					{
						bList.Add( sList[i] );
					}

					for ( int i = 0; i < flagBytes.Length; i++ )
					{
						if ( flagBytes[i] != 0 )
						{
							bList.Add( flagBytes[i] );
						}
					}
				}

				return bList.ToArray();
			}

			// Tag 1 rebuilds the 32-bit value from bytes 1..4. Other tags read the data of the
			// listed segments in the order of their indexes, as written by the getter.
			set
			{
				byte[] bytes = value;

				if ( bytes[0] == 1 )
				{
					int val = 0;
					val += bytes[4];
					val <<= 8;
					val += bytes[3];
					val <<= 8;
					val += bytes[2];
					val <<= 8;
					val += bytes[1];

					this.Value = InitEnumContext( EnumOperator.DecValue, val );
				}
				else
				{
					// One slot per whole-byte segment; segments not listed in the stream stay
					// zero.
					List<bool> sList = new List<bool>( new bool[s_SegmentCount] );
					List<byte> segments = new List<byte>( new byte[s_SegmentCount] );

					// bytes[1] is the count of segments, followed by that many indexes and then
					// the data bytes, through which data steps.
					int segCount = bytes[1];

					byte seg = 0;
					int data = 2 + segCount;

					for ( int i = 0; i < segCount; i++ )
					{
						seg = bytes[i + 2];
						sList[seg] = true;
					}

					for ( int i = 0; i < s_SegmentCount; i++ )
					{
						segments[i] = 0;

						if ( sList[i] )
						{
							segments[i] = bytes[data++];
						}
					}

					this.Value = InitEnumContext( EnumOperator.Bytes, segments.ToArray() );
				}
			}
		}

		#endregion

		#region internal statics

		/// <summary>
		/// A flag size of 0 marks a plain class. Slot n-1 of s_constantArray holds the registry
		/// index of the constant numbered n. s_bitHighest is the box shared with every context of
		/// this class.
		/// </summary>
		private static int s_flagEnumSize = 0;
		private static int s_SegmentCount = 0;
		private static List<object> s_constantEnums = new List<object>();
		private static int[] s_constantArray = null;
		private static StrongBox<int> s_bitHighest = new StrongBox<int>( 0 );

		private static Type s_classType = typeof( TC );
		private static Type s_enumType = typeof( TT );
		private static Type s_decType = null;

		internal enum EnumOperator
		{
			DecValue = 1,
			EnumValue,
			EnumName,
			Bytes,
			BitFlags,
			BitFlagsAdd,
			BitFlagsSub,
		};

		internal static EnumContext<TT> InitEnumContext( EnumBase<TC, TT>.EnumOperator searchMode, object searchValue )
		{
			return InitEnumContext( searchMode, searchValue, null );
		}

		/// <summary>
		/// Resolves a value by mode. DecValue with a positive number, EnumValue and EnumName return
		/// a registered constant's own context, not a copy; the other modes build a fresh context.
		/// A null first argument, or a name or value with no match, gives null.
		/// </summary>
		internal static EnumContext<TT> InitEnumContext( EnumBase<TC, TT>.EnumOperator searchMode, object searchValue1, object searchValue2 )
		{
			bool found = false;

			if ( searchValue1 != null )
			{
				EnumContext<TT> enumContext = null;

				switch ( searchMode )
				{
					case EnumBase<TC, TT>.EnumOperator.DecValue:
						int val = (int)searchValue1;

						if ( val > 0 )
						{
							val--;

							// For a flag class a slot that was never registered reads 0, so it
							// returns the first registered constant. A number larger than the
							// table throws IndexOutOfRangeException.
							int vPos = s_constantArray[val];

							enumContext = ( (EnumBase<TC, TT>)s_constantEnums[vPos] ).Value;
						}
						else
						{
							enumContext = new EnumContext<TT>( s_flagEnumSize, 0, null, s_bitHighest );
						}

						break;

					case EnumBase<TC, TT>.EnumOperator.BitFlags:
						enumContext = new EnumContext<TT>( s_flagEnumSize, 0, (bool[])searchValue1, s_bitHighest );
						break;

					// Copies value1's flags, ORs in value2's and recomputes the number: eCircle +
					// eRectangle sets bits 0 and 2, which gives 1 + 3 = 4.
					case EnumBase<TC, TT>.EnumOperator.BitFlagsAdd:
						enumContext = new EnumContext<TT>( s_flagEnumSize, 0, (bool[])searchValue1, s_bitHighest );
						enumContext.AddBitFlag( (bool[])searchValue2 );

						enumContext.CalcDecValue();

						break;

					case EnumBase<TC, TT>.EnumOperator.BitFlagsSub:
						enumContext = new EnumContext<TT>( s_flagEnumSize, 0, (bool[])searchValue1, s_bitHighest );
						enumContext.SubBitFlag( (bool[])searchValue2 );

						enumContext.CalcDecValue();

						break;

					// An argument that is not a byte[] leaves the context empty with number 0.
					case EnumBase<TC, TT>.EnumOperator.Bytes:
						enumContext = new EnumContext<TT>( s_flagEnumSize, 0, null, s_bitHighest );

						if ( typeof( byte[] ).IsAssignableFrom( searchValue1.GetType() ) )
						{
							enumContext.ByteValue = (byte[])searchValue1;
						}

						enumContext.CalcDecValue();

						break;

					case EnumBase<TC, TT>.EnumOperator.EnumValue:
					case EnumBase<TC, TT>.EnumOperator.EnumName:
						// Scans the registry in registration order, and the first match wins.
						foreach ( EnumBase<TC, TT> constVal in s_constantEnums )
						{
							enumContext = constVal.Value;

							if ( searchMode == EnumBase<TC, TT>.EnumOperator.EnumValue )
							{
								found = Object.Equals( enumContext.EnumValue, (TT)searchValue1 );
							}

							if ( searchMode == EnumBase<TC, TT>.EnumOperator.EnumName )
							{
								found = Object.Equals( enumContext.EnumName, (string)searchValue1 );
							}

							if ( found )
							{
								break;
							}
							else
							{
								enumContext = null;
							}
						}

						break;
				}

				return enumContext;
			}

			return null;
		}

		/// <summary>
		/// Returns false when the number resolves to a constant numbered 0, such as eNone, so the
		/// list builders can drop it.
		/// </summary>
		bool IEnumBase.InitValue( int decValue )
		{
			this.Value = InitEnumContext( EnumOperator.DecValue, decValue );

			return ( this.Value.DecValue > 0 );
		}

		#endregion

		#region Interface

		internal object CmpValue
		{
			get { return this.Value.CmpValue; }
		}

		public int DecValue
		{
			get { return this.Value.DecValue; }
		}

		public TT EnumValue
		{
			get { return this.Value.EnumValue; }
		}

		public string EnumName
		{
			get { return this.Value.EnumName; }
		}

		public string Description
		{
			get { return this.Value.Description; }
		}

		#endregion

		#region operators

		public static implicit operator TT( EnumBase<TC, TT> operatorValue )
		{
			return operatorValue.Value.EnumValue;
		}

		public static implicit operator int( EnumBase<TC, TT> operatorValue )
		{
			return operatorValue.Value.DecValue;
		}

		public static implicit operator string( EnumBase<TC, TT> operatorValue )
		{
			return operatorValue.Value.EnumName;
		}

		public static implicit operator byte[]( EnumBase<TC, TT> operatorValue )
		{
			return operatorValue.RawData;
		}

		public static implicit operator bool[]( EnumBase<TC, TT> operatorValue )
		{
			return operatorValue.Value.BitFlags;
		}

		/// <summary>
		/// Conversions into EnumBase resolve through InitEnumContext. An unknown name or TT value
		/// leaves Value null, so later member access on the result throws NullReferenceException.
		/// </summary>
		public static implicit operator EnumBase<TC, TT>( TT operatorValue )
		{
			return new EnumBase<TC, TT>( operatorValue );
		}

		public static implicit operator EnumBase<TC, TT>( int operatorValue )
		{
			return new EnumBase<TC, TT>( operatorValue );
		}

		public static implicit operator EnumBase<TC, TT>( string operatorValue )
		{
			return new EnumBase<TC, TT>( operatorValue );
		}

		public static implicit operator EnumBase<TC, TT>( byte[] operatorValue )
		{
			return new EnumBase<TC, TT>( operatorValue );
		}

		public static implicit operator EnumBase<TC, TT>( bool[] operatorValue )
		{
			return new EnumBase<TC, TT>( operatorValue );
		}

		/// <summary>
		/// Every + and - returns a new value with its own context, so the operands, registered
		/// constants included, stay unchanged.
		/// </summary>
		public static EnumBase<TC, TT> operator +( EnumBase<TC, TT> value1, EnumBase<TC, TT> value2 )
		{
            return new EnumBase<TC, TT>( true, value1.CmpValue, value2.CmpValue );
		}

		public static EnumBase<TC, TT> operator +( EnumBase<TC, TT> value1, TT value2 )
		{
			return new EnumBase<TC, TT>( true, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		public static EnumBase<TC, TT> operator +( EnumBase<TC, TT> value1, int value2 )
		{
			return new EnumBase<TC, TT>( true, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		public static EnumBase<TC, TT> operator +( EnumBase<TC, TT> value1, string value2 )
		{
			return new EnumBase<TC, TT>( true, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		public static EnumBase<TC, TT> operator -( EnumBase<TC, TT> value1, EnumBase<TC, TT> value2 )
		{
            return new EnumBase<TC, TT>( false, value1.CmpValue, value2.CmpValue );
		}

		public static EnumBase<TC, TT> operator -( EnumBase<TC, TT> value1, TT value2 )
		{
			return new EnumBase<TC, TT>( false, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		public static EnumBase<TC, TT> operator -( EnumBase<TC, TT> value1, int value2 )
		{
			return new EnumBase<TC, TT>( false, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		public static EnumBase<TC, TT> operator -( EnumBase<TC, TT> value1, string value2 )
		{
			return new EnumBase<TC, TT>( false, value1.CmpValue, new EnumBase<TC, TT>( value2 ).CmpValue );
		}

		/// <summary>
		/// Equality compares RawData, so flag values by their flags and others by their decimal value.
		/// Two nulls are equal; one null is unequal.
		/// </summary>
		public static bool operator ==( EnumBase<TC, TT> a, EnumBase<TC, TT> b )
		{
            if ( ( !Object.Equals( a, null ) ) || ( !Object.Equals( b, null ) ) )
            {
                if ( ( Object.Equals( a, null ) ) || ( Object.Equals( b, null ) ) )
                {
                    return false;
                }
                else
                {
                    return a.RawData.SequenceEqual( b.RawData );
                }
            }
            else
            {
                return true;
            }
		}

		public static bool operator !=( EnumBase<TC, TT> a, EnumBase<TC, TT> b )
		{
            if ( ( !Object.Equals( a, null ) ) || ( !Object.Equals( b, null ) ) )
            {
                if ( ( Object.Equals( a, null ) ) || ( Object.Equals( b, null ) ) )
                {
                    return true;
                }
                else
                {
                    return !a.RawData.SequenceEqual( b.RawData );
                }
            }
            else
            {
                return false;
            }
		}

		#endregion

		#region Extentions

		public override int GetHashCode()
		{
			return this.Value.CmpValue.GetHashCode();
		}

		public override string ToString()
		{
			return this.EnumName ?? string.Empty;
		}

		public override bool Equals( object obj )
		{
			if ( obj is EnumBase<TC, TT> )
			{
				return Object.Equals( this.Value.CmpValue, ( (EnumBase<TC, TT>)obj ).CmpValue );
			}

			return false;
		}

		/// <summary>
		/// Tests the bit named by the constant's number: eEllipse has number 2, so bit 1 is
		/// checked.
		/// </summary>
		public bool Contains( EnumBase<TC, TT> enumConst )
		{
			return this.Value.IsFlagSet( enumConst.DecValue );
		}

		/// <summary>
		/// Starts from a fresh empty context, which leaves the constant it pointed to untouched,
		/// then sets every bit up to the shared highest. With Circle, Ellipse and Rectangle
		/// registered on EShape, that sets bits 0 to 2 and gives number 1 + 2 + 3 = 6.
		/// </summary>
		public void MarkAll()
		{
			this.Value = InitEnumContext( EnumOperator.DecValue, 0 );

			this.Value.InvertFlags();
			this.Value.CalcDecValue();
		}

		/// <summary>
		/// Inverts a copy of this instance's flags, so a context shared with a registered constant
		/// stays as it is.
		/// </summary>
		public void Invert()
		{
			this.Value = new EnumContext<TT>( s_flagEnumSize, 0, this.Value.BitFlags, s_bitHighest );
			this.Value.InvertFlags();
			this.Value.CalcDecValue();
		}

		#endregion
	}

	#endregion

	#region ColorEnum

	[AttributeUsage( AttributeTargets.Property, AllowMultiple = true )]
	[Serializable]
    public sealed class ColorEnumAttribute : Attribute
	{
        private object _color = EColor.eNone;

		public ColorEnumAttribute( object color )
		{
            _color = (EColor)color;
		}

		[DefaultValue( EColor.E.None )]
		public object Color
		{
			get { return _color; }
			set { _color = (EColor)value; }
		}
	}

	/// <summary>
	/// A flag class whose attribute sets the bit array length. Its static fields register the
	/// constants in declaration order, so eNone, numbered 0, is registry index 0, which is where
	/// unregistered number slots resolve.
	/// </summary>
	[EFlags( EFlagSize.b32 )]
	[Serializable]
	public class EShape : EnumBase<EShape, object>
	{
        #region intern

		internal EShape() { }

		#region intern

		public enum E
		{
			None = 0,
			Circle,
			Ellipse,
			Rectangle,
		};

		/// <summary>
		/// Registering constructors: EnumValue is null for every constant, because null is passed
		/// as the TT value.
		/// </summary>
		private EShape( E decValue )
			: base( (int)decValue, null, typeof( E ), string.Empty ) { }

		private EShape( E decValue, string description )
			: base( (int)decValue, null, typeof( E ), description ) { }

		#endregion

		#region Serialize

		public EShape( SerializationInfo info, StreamingContext context )
			: base( info, context ) { }

		#endregion

		#region Cast

		/// <summary>
		/// Constructors that do not register anything, used by the casts and operators below; they
		/// resolve or combine through EnumBase.
		/// </summary>
		private EShape( int decValue )
			: base( decValue ) { }

		private EShape( string eName )
			: base( eName ) { }

		private EShape( byte[] rawValue )
			: base( rawValue ) { }

		private EShape( bool[] bitFlags )
			: base( bitFlags ) { }

		private EShape( bool addFlags, object value1, object value2 )
			: base( addFlags, value1, value2 ) { }

		#endregion

        #endregion

		#region Interface

        public static readonly EShape eNone = new EShape( EShape.E.None );
        public static readonly EShape eCircle = new EShape( EShape.E.Circle );
        public static readonly EShape eEllipse = new EShape( EShape.E.Ellipse );
		public static readonly EShape eRectangle = new EShape( EShape.E.Rectangle );

        #region cast fallbacks

		/// <summary>
		/// These declare the conversions and operators again so they return EShape. The inherited
		/// ones return EnumBase&lt;EShape, object&gt;, which cannot be assigned to an EShape
		/// variable.
		/// </summary>
		public static implicit operator EShape( int operatorValue )
		{
			return new EShape( operatorValue );
		}

		public static implicit operator EShape( string operatorValue )
		{
			return new EShape( operatorValue );
		}

		public static implicit operator EShape( byte[] operatorValue )
		{
			return new EShape( operatorValue );
		}

		public static implicit operator EShape( bool[] operatorValue )
		{
			return new EShape( operatorValue );
		}

		#endregion

		#region plus/minus fallbacks

		public static EShape operator +( EShape value1, EShape value2 )
		{
            return new EShape( true, value1.CmpValue, value2.CmpValue );
		}

		/// <summary>
		/// An int or string operand is first resolved to its registered constant, and then its
		/// flags are combined.
		/// </summary>
		public static EShape operator +( EShape value1, int value2 )
		{
            return new EShape( true, value1.CmpValue, new EShape( value2 ).CmpValue );
		}

		public static EShape operator +( EShape value1, string value2 )
		{
            return new EShape( true, value1.CmpValue, new EShape( value2 ).CmpValue );
		}

		public static EShape operator -( EShape value1, EShape value2 )
		{
            return new EShape( false, value1.CmpValue, value2.CmpValue );
		}

		public static EShape operator -( EShape value1, int value2 )
		{
            return new EShape( false, value1.CmpValue, new EShape( value2 ).CmpValue );
		}

		public static EShape operator -( EShape value1, string value2 )
		{
            return new EShape( false, value1.CmpValue, new EShape( value2 ).CmpValue );
		}

		#endregion

        #endregion
	}

	#endregion
}
