/*
 * Describes one animation inside an animation set. The constructor fixes its simple name, full
 * name, resource id and subset number, all read-only afterwards, while the SubSet object link
 * stays null until a caller assigns it through the setter.
 */
namespace DortaLor
{
    using VisualHint.SmartPropertyGrid;
    
    
    public class AnimationSetAnimationDesc
    {
        
        private AnimationSubSetDesc m_SubSet;
        
        private TAnimationSimpleName m_SimpleName;

        private TAnimationName m_Name;
        
        private string m_AnimationResourceID;
        
        private sbyte m_SubSetID;
        
        public AnimationSetAnimationDesc(TAnimationSimpleName simpleName, TAnimationName name, string complexName, int subset)
        {
            this.m_SimpleName = simpleName;
            this.m_Name = name;
            this.m_AnimationResourceID = complexName;
            // The subset number is narrowed to sbyte, so only values from -128 to 127 keep their
            // value when read back through SubSetID.
            this.m_SubSetID = ((sbyte)(subset));
        }
        
        public TAnimationName Name
        {
            get
            {
                return this.m_Name;
            }
        }

        public TAnimationSimpleName SimpleName
        {
            get
            {
                return this.m_SimpleName;
            }
        }
        
        public string AnimationResourceID
        {
            get
            {
                return this.m_AnimationResourceID;
            }
        }
        
        public int SubSetID
        {
            get
            {
                return this.m_SubSetID;
            }
        }
        
        /// <summary>
        /// PropertyHide keeps this back-reference out of the SmartPropertyGrid view.
        /// </summary>
        [PropertyHide()]
        public AnimationSubSetDesc SubSet
        {
            get
            {
                return this.m_SubSet;
            }
            set
            {
                this.m_SubSet = value;
            }
        }
    }
}
