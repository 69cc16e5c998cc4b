/*
 Class EColor - Statischer Zugriff auf einen private Constuctor,
                zugehörig der Klasse EnumBase
*/

using System;
using Drarafen.Utils.Defines;
using System.Drawing; 

namespace Drarafen.Utils.Defines
{
    /// <summary>
    /// Each public static field pairs an E value with a System.Drawing Color and an optional
    /// description, and hands them to EnumBase together with typeof(E). EFlags(b32) records a
    /// 32-bit flag width for the class. The implicit casts and the + and - operators all build new
    /// EColor instances through the private constructors, which only forward to the base.
    /// </summary>
    [Serializable]
    [EFlags(EFlagSize.b32)]
    public class EColor : EnumBase<EColor, Color>
    {
        #region public static fields
        /// <summary>
        /// eNone pairs E.None (0) with Color.Empty and gets an empty description from the
        /// two-argument constructor.
        /// </summary>
        public static readonly EColor eNone =
            new EColor(EColor.E.None, Color.Empty);

        public static readonly EColor eBackGround =
            new EColor(EColor.E.BackGround, Color.AliceBlue, "use Background Color");

        public static readonly EColor eForeGround =
            new EColor(EColor.E.ForeGround, Color.Bisque, "use Foreground Color");

        public static readonly EColor eInnerBorder =
            new EColor(EColor.E.InnerBorder, Color.DodgerBlue);

        public static readonly EColor eOuterBorder =
            new EColor(EColor.E.OuterBorder, Color.Tomato);

        public static readonly EColor eTextNormal =
            new EColor(EColor.E.TextNormal, Color.Yellow);

        public static readonly EColor eTextHighlite =
            new EColor(EColor.E.TextHighlite, Color.RosyBrown);
        #endregion public static fields

        #region constructors
        /// <summary>
        /// For internal use only. 
        /// </summary>
        internal EColor()
        {
        }

        /// <summary>
        /// Casts E to int, so the base receives the numeric value. It supplies string.Empty when no
        /// description is given.
        /// </summary>
        private EColor(E decValue, Color eValue) :
            base((int)decValue, eValue, typeof(E), string.Empty)
        {
        }

        private EColor(E decValue, Color eValue, string description) :
            base((int)decValue, eValue, typeof(E), description)
        {
        }

        //Deserialsation constructor
        public EColor(System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        #endregion constructors

        #region static c'tors 4 implicite calls
        /// <summary>
        /// These single-argument constructors are reachable only through the implicit casts and
        /// operators below. How each input is resolved is left to the base.
        /// </summary>
        private EColor(int decValue) :
            base(decValue)
        {
        }

        private EColor(Color eValue) :
            base(eValue)
        {
        }

        private EColor(string eName) :
            base(eName)
        {
        }

        private EColor(byte[] rawValue) :
            base(rawValue)
        {
        }

        private EColor(bool[] bitFlags) :
            base(bitFlags)
        {
        }

        /// <summary>
        /// addFlags is true for + and false for -. value1 and value2 are the CmpValue of the two
        /// operands.
        /// </summary>
        private EColor(bool addFlags, object value1, object value2) :
            base(addFlags, value1, value2)
        {
        }
        #endregion static c'tors 4 implicite calls

        #region implicit cast operators
        /// <summary>
        /// Lets code write EColor c = 3; which passes 3 to the int base constructor.
        /// </summary>
        public static implicit operator EColor(int operatorValue)
        {
            return new EColor(operatorValue);
        }

        public static implicit operator EColor(Color operatorValue)
        {
            return new EColor(operatorValue);
        }

        public static implicit operator EColor(string operatorValue)
        {
            return new EColor(operatorValue);
        }

        public static implicit operator EColor(byte[] operatorValue)
        {
            return new EColor(operatorValue);
        }

        public static implicit operator EColor(bool[] operatorValue)
        {
            return new EColor(operatorValue);
        }
        #endregion implicit cast operators

        #region operator overflow
        /// <summary>
        /// Add EColors
        /// </summary>
        /// <param name="value1">EColor</param>
        /// <param name="value2">EColor</param>
        /// <returns>EColor</returns>
        public static EColor operator +(EColor value1, EColor value2)
        {
            // Combines the CmpValue of both operands into a new instance through the
            // three-argument constructor.
            return new EColor(true, value1.CmpValue, value2.CmpValue);
        }

        public static EColor operator +(EColor value1, Color value2)
        {
            // The Color operand is first wrapped in an EColor, so both sides are passed as a
            // CmpValue.
            return new EColor(true, value1.CmpValue, new EColor(value2).CmpValue);
        }

        public static EColor operator +(EColor value1, int value2)
        {
            return new EColor(true, value1.CmpValue, new EColor(value2).CmpValue);
        }

        public static EColor operator +(EColor value1, string value2)
        {
            return new EColor(true, value1.CmpValue, new EColor(value2).CmpValue);
        }

        public static EColor operator -(EColor value1, EColor value2)
        {
            // Same as + but with addFlags false.
            return new EColor(false, value1.CmpValue, value2.CmpValue);
        }

        public static EColor operator -(EColor value1, Color value2)
        {
            return new EColor(false, value1.CmpValue, new EColor(value2).CmpValue);
        }

        public static EColor operator -(EColor value1, int value2)
        {
            return new EColor(false, value1.CmpValue, new EColor(value2).CmpValue);
        }

        public static EColor operator -(EColor value1, string value2)
        {
            return new EColor(false, value1.CmpValue, new EColor(value2).CmpValue);
        }
        #endregion operator overflow

        #region enum EValue
        /// <summary>
        /// Members count up from None = 0, so BackGround is 1 and TextHighlite is 6. For example,
        /// eInnerBorder passes (int)E.InnerBorder = 3 to the base.
        /// </summary>
        public enum E
        {
            None = 0x0000,
            BackGround,
            ForeGround,
            InnerBorder,
            OuterBorder,
            TextNormal,
            TextHighlite
        }
        #endregion enum EValue
    }
}
