/*
 Class EFlags - Auszeichnung von Klassen bzw. den darin enthaltenden 
                EFlags nach sizeof(byte(8)..bit(1024)n).
*/

using System;

namespace Drarafen.Utils.Defines
{
    /// <summary>
    /// Größe der EFlags (32bit, 64bit, n).
    /// </summary>
    public enum EFlagSize
    {
        /// <summary>
        /// Each value equals the bit count in its name. For example, b96 is 0x60 = 96 and b1024 is
        /// 0x400 = 1024. None is 0.
        /// </summary>
        None = 0x00,
        b32 = 0x020,
        b64 = 0x040,
        b96 = 0x060,
        b128 = 0x080,
        b256 = 0x100,
        b512 = 0x200,
        b1024 = 0x400,
        b2048 = 0x800,
        b4096 = 0x1000,
        b8192 = 0x2000,
    }
    
    /// <summary>
    /// Attribut/Label einer EFlag-Klasse.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public sealed class EFlagsAttribute : Attribute
    {
        #region private member
        /// <summary>
        /// Starts as None, but the only constructor always overwrites it.
        /// </summary>
        private EFlagSize _flagSize = EFlagSize.None;
        #endregion private member

        #region constructor
        /// <summary>
        /// Set size of EFlags
        /// </summary>
        public EFlagsAttribute(EFlagSize flagSize)
        {
            FlagSize = flagSize;
        }
        #endregion constructor

        #region public properties
        /// <summary>
        /// Gets/Sets the Size of the EFlags.    
        /// </summary>
        public EFlagSize FlagSize
        {
            get { return _flagSize; }
            // The setter is private, so the size is fixed at construction. AllowMultiple = false
            // allows one size per class.
            private set { _flagSize = value; }
        }
        #endregion public properties
    }
}
