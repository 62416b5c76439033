/*
 * Wraps an animation name string so it can be compared, ordered and printed; the parameterless
 * constructor leaves the value null.
 */
namespace DortaLor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    public class TAnimationName : IComparable<TAnimationName>
    {
        
        private string m_Value;
        
        public TAnimationName(string str)
        {
            this.m_Value = str;
        }
        
        public unsafe TAnimationName(sbyte* str)
        {
            // Reads bytes up to the first zero byte and decodes them with the platform's default
            // encoding.
            this.m_Value = new string(str);
        }
        
        public TAnimationName()
        {
        }
        
        public string GetValue()
        {
            return this.m_Value;
        }
        
        [SpecialName()]
        [return: MarshalAs(UnmanagedType.U1)]
        public bool op_Equality(TAnimationName other)
        {
            return (other.m_Value == this.m_Value);
        }
        
        public override string ToString()
        {
            return this.m_Value;
        }
        
        public virtual int CompareTo(TAnimationName other)
        {
            return this.m_Value.CompareTo(other.m_Value);
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object other)
        {
            // Comparison is against other.ToString(), so the plain string "run" or a
            // TAnimationSimpleName holding "run" counts as equal to a name holding "run".
            return other != null && string.Equals(this.m_Value, other.ToString());
        }
    }
}
