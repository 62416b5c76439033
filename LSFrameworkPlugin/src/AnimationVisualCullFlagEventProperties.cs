/*
 * Holds a visual cull-flag event from an animation text key: one MVisualFlag value and whether it
 * is switched on. Initialize fills both from a VisualCullFlagTextKey, and Copy duplicates them.
 * Equals compares them after matching the event type, which it treats as proof that the other
 * object is this class.
 */
namespace DortaLor
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    
    
    public class AnimationVisualCullFlagEventProperties : AnimationDefaultEventProperties
    {
        
        private AnimationVisualCullFlagEventProperties.MVisualFlag m_VisualFlag;

        private bool m_Enabled;
        
        public override void Initialize(TextKeyBase textkey)
        {
            if (textkey == null)
            {
                throw new ArgumentNullException("textKey");
            }
            // Any TextKeyBase of another kind gives null here and ends in ArgumentException before
            // either field changes.
            VisualCullFlagTextKey cullFlagTextKey = (object)textkey as VisualCullFlagTextKey;
            if (cullFlagTextKey == null)
            {
                throw new ArgumentException("textKey");
            }
            this.m_VisualFlag = cullFlagTextKey.VisualFlag;
            this.m_Enabled = cullFlagTextKey.Enabled;
        }
        
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.VisualCullFlag;
        }
        
        public override MAnimationEventProperties Copy()
        {
            AnimationVisualCullFlagEventProperties copy = new AnimationVisualCullFlagEventProperties();
            copy.m_VisualFlag = this.m_VisualFlag;
            copy.m_Enabled = this.m_Enabled;
            return copy;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            if (this.GetEventType() == obj.GetEventType())
            {
                AnimationVisualCullFlagEventProperties other = (AnimationVisualCullFlagEventProperties)(obj);
                // The flag is compared as a whole enum value, so CastShadow enabled and
                // ReceiveDecal enabled are different events.
                return (other.m_VisualFlag == this.m_VisualFlag) 
                            && (other.m_Enabled == this.m_Enabled);
            }
            return false;
        }
        
        /// <summary>
        /// A new instance holds 0 for VisualFlag, which matches no named member, until Initialize
        /// or the setter runs; the DefaultValue attribute does not change that.
        /// </summary>
        [DefaultValue(AnimationVisualCullFlagEventProperties.MVisualFlag.CastShadow)]
        public AnimationVisualCullFlagEventProperties.MVisualFlag VisualFlag
        {
            get
            {
                return this.m_VisualFlag;
            }
            set
            {
                this.m_VisualFlag = value;
            }
        }
        
        [DefaultValue(true)]
        public bool Enabled
        {
            // U1 marshals the bool as a single byte at the native boundary.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_Enabled;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_Enabled = value;
            }
        }
        
        /// <summary>
        /// Members are distinct single bits, 1, 2, 4, 8 and 64, with no member for 16 or 32.
        /// </summary>
        public enum MVisualFlag
        {
            
            [Description("Cast Shadows.")]
            CastShadow = 1,
            
            [Description("Receive Decals.")]
            ReceiveDecal = 2,
            
            [Description("Reflecting.")]
            Reflecting = 4,

            [Description("Primary dismemberment.")]
            DismembermentPrimary = 8,
            
            [Description("Shadow Proxy.")]
            ShadowProxy = 64,
        }
    }
}
