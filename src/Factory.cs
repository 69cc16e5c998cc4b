/*
 Class Factory   - Fabrik-Klasse zur Erstellung Getter und Setter - Methoden
                   sowie anderer Funktionen -
*/
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace Drarafen.Utils.Defines
{    
    /// <summary>
    /// Fabrik-Klasse
    /// </summary>
    public static class Factory
    {
        #region private member
        /// <summary>
        /// Static cache shared by every caller, keyed by the string built in GetInstancer. Entries
        /// are only ever added, so each key keeps one Instancer for the lifetime of the process.
        /// </summary>
        private static ConcurrentDictionary<string, Instancer> _dictDiaInstancers = 
            new ConcurrentDictionary<string, Instancer>();
        #endregion

        #region public methods
        /// <summary>
        /// Liefert eine Instanz der übergebene Klasse.
        /// </summary>
        /// <param name="classType">Eine Klasse</param>
        /// <returns>Instanc der Klasse classType</returns>
        public static Instancer GetInstancer(Type classType)
        {
            // Passes listType false, so the key for this overload always ends in 0.
            return GetInstancer(classType, false);
        }

        /// <summary>
        /// Liefert eine Instanz der übergebene Klasse.
        /// </summary>
        /// <param name="classType">Eine Klasse</param>
        /// <returns>Instanc der Klasse classType</returns>
        public static Instancer GetInstancer(Type classType, bool listType)
        {
            Instancer diaInstancer = null;
            // The key is the type's hash code followed by 1 or 0 for listType. For example, hash
            // 4711 with listType true gives "47111", and with false gives "47110".
            // GetInstancerByHash expects this same string.
            string strKey = string.Format("{0}{1}",
                classType.GetHashCode(), listType ? 1 : 0);

            // An Instancer is stored only on the first request for a key; of two threads asking at
            // once, the first one added is kept. Later calls with the same type and flag reuse it.
            if(!_dictDiaInstancers.ContainsKey(strKey))
            {
                diaInstancer = new Instancer(strKey, classType, listType);
                _dictDiaInstancers.TryAdd(strKey, diaInstancer);
            }

            // Both branches read back from the dictionary, so every caller asking for a key gets
            // the cached instance.
            diaInstancer = _dictDiaInstancers[strKey];
            return diaInstancer;
        }

        /// <summary>
        /// Liefert eine Instanz der zuvor übergebene Klasse.
        /// </summary>
        /// <param name="hashKey">Das Factorie-Hash</param>
        /// <returns>Instanc der Klasse classType</returns>
        public static Instancer GetInstancerByHash(string hashKey)
        {
            Instancer diaInstancer = null;

            // An unknown key returns null instead of throwing. Only keys produced earlier by
            // GetInstancer are found.
            if(_dictDiaInstancers.ContainsKey(hashKey))
            {
                diaInstancer = _dictDiaInstancers[hashKey];
            }

            return diaInstancer;
        }
        #endregion
    }
}
