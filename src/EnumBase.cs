/*
 * Declares delegate signatures for parameterless creation, for reading a value from a source
 * object and for writing a value into it. It also declares IEnumBase, whose single member
 * initialises from an int. Only signatures are here; implementations come from elsewhere.
 */
using System;

namespace Drarafen.Utils.Defines
{
    #region public delegates
    /// <summary>
    /// Creates a new instance through the parameterless constructor.
    /// </summary>
    public delegate object CreateHandler();

    /// <summary>
    /// Delegate, für Getter-Methoden.
    /// </summary>
    /// <param name="source">Quell-Instanz</param>
    /// <returns>Wert als Object</returns>
    public delegate object GetHandler(object source);

    /// <summary>
    /// Delegate, für Setter-Methoden.
    /// </summary>
    /// <param name="source">Quell-Instanz</param>
    /// <param name="value">Wert als Object</param>
    public delegate void SetHandler(object source, object value);
    #endregion public delegates

    #region interface IEnumBase
    /// <summary>
    /// Lets a constant class be initialised from its decimal value.
    /// </summary>
    public interface IEnumBase
    {
        /// <summary>
        /// Takes the numeric value as an int and reports the outcome as a bool.
        /// </summary>
        bool InitValue(int decValue);
    }
    #endregion interface IEnumBase
}
