/*
 * Wraps a simple animation name string with the same comparing and printing members as
 * TAnimationName; the two types are distinct, but Equals matches either one by text.
 */
namespace DortaLor
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    public class TAnimationSimpleName : IComparable<TAnimationSimpleName>
    {
        
        private string m_Value;
        
        public TAnimationSimpleName(string str)
        {
            this.m_Value = str;
        }
        
        public unsafe TAnimationSimpleName(sbyte* str)
        {
            this.m_Value = new string(str);
        }
        
        public TAnimationSimpleName()
        {
        }
        
        public string GetValue()
        {
            return this.m_Value;
        }
        
        [SpecialName()]
        [return: MarshalAs(UnmanagedType.U1)]
        public bool op_Equality(TAnimationSimpleName other)
        {
            // Uses string ==, an ordinal match, so "Run" and "run" differ; unlike CompareTo, this
            // ignores culture.
            return (other.m_Value == this.m_Value);
        }
        
        public override string ToString()
        {
            return this.m_Value;
        }
        
        public virtual int CompareTo(TAnimationSimpleName other)
        {
            // String.CompareTo orders by the current culture, so the sort order can differ between
            // machines.
            return this.m_Value.CompareTo(other.m_Value);
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(object other)
        {
            return other != null && string.Equals(this.m_Value, other.ToString());
        }
    }
}
