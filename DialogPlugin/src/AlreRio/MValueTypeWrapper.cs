/*
 * Holds a single value of any type T in a serializable, cloneable struct field.
 */
using System;


namespace AlreRio
{
    [Serializable]
    public partial struct MValueTypeWrapper<T> : ICloneable
    {
        public T m_Val;

        public MValueTypeWrapper(T val)
        {            
            m_Val = val;
        }
    }    
}
