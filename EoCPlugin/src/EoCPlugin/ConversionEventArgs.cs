/*
 * Carries the result of converting entities from one type to another. It holds the entities before
 * and after the conversion, keyed by Guid, along with both types. The constructor stores the
 * references it is given, and the properties only return them.
 */
using System;
using System.Collections.Generic;
using AlnoTix;

namespace EoCPlugin
{
    public class ConversionEventArgs : EventArgs
    {
        Type m_PreviousType;
        Type m_NewType;
        /// <summary>
        /// The caller fills these maps, and nothing here checks that they have matching keys.
        /// </summary>
        Dictionary<Guid, Entity> m_PreConversionEntities;
        Dictionary<Guid, Entity> m_PostConversionEntities;

        public ConversionEventArgs(Dictionary<Guid, Entity> preConversionEntities, Dictionary<Guid, Entity> postConversionEntities, Type previousType, Type newType)
        {
            m_PreviousType = previousType;
            m_NewType = newType;
            m_PreConversionEntities = preConversionEntities;
            m_PostConversionEntities = postConversionEntities;
        }

        public Dictionary<Guid, Entity> PreConversionEntities { get { return m_PreConversionEntities; } }
        public Dictionary<Guid, Entity> PostConversionEntities { get { return m_PostConversionEntities; } }
        public Type PreviousType { get { return m_PreviousType; } }
        public Type NewType { get { return m_NewType; } }

    }
}
