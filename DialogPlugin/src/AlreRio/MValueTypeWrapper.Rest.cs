/*
 * Builds a new wrapper from the held value and prints that value, or an empty string when it is
 * null.
 */
using System;

namespace AlreRio
{
    public partial struct MValueTypeWrapper<T>
    {
        public object Clone()
        {
            return new MValueTypeWrapper<T>(m_Val);
        }

        public override string ToString()
        {
            return m_Val != null ? m_Val.ToString() : "";
        }
    }
}
