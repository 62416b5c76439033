/*
 * Pairs an animation name with a resource id and orders such pairs by the name text, so lists of
 * them sort alphabetically by animation; ToString shows the name.
 */
namespace DortaLor
{
    using System;
    using System.Xml.Serialization;
    
    
    public class MAnimationDesc : IComparable
    {
        
        private TAnimationName m_AnimationName;
        
        private string m_ResourceID;
        
        public virtual int CompareTo(object obj)
        {
            // A null argument sorts before any instance.
            if (obj == null)
            {
                return 1;
            }
            // The exact type test means a subclass instance is rejected with ArgumentException
            // even though it is an MAnimationDesc.
            if (obj.GetType() == typeof(MAnimationDesc))
            {
                TAnimationName otherName = ((MAnimationDesc)(obj)).m_AnimationName;
                return string.Compare(this.m_AnimationName.GetValue(), otherName.GetValue());
            }
            throw new ArgumentException("object is not a CompactAnimationData");
        }
        
        public override string ToString()
        {
            return this.m_AnimationName.GetValue();
        }

        public MAnimationDesc(TAnimationName name, string resourceID)
        {
            this.m_AnimationName = name;
            this.m_ResourceID = resourceID;
        }
        
        /// <summary>
        /// Leaves both fields null, so AnimationName has to be set before CompareTo or ToString is
        /// called.
        /// </summary>
        public MAnimationDesc()
        {
        }
        
        public TAnimationName AnimationName
        {
            get
            {
                return this.m_AnimationName;
            }
            set
            {
                this.m_AnimationName = value;
            }
        }
        
        public string ResourceID
        {
            get
            {
                return this.m_ResourceID;
            }
            set
            {
                this.m_ResourceID = value;
            }
        }
    }
}
