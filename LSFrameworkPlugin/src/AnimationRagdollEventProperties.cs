/*
 * Holds the ragdoll settings carried by an animation text key. Initialize copies six float values
 * out of a RagdollTextKey, and the properties expose them for editing. Copy clones them into a new
 * instance, and Equals compares them field by field. GetEventType reports Ragdoll, and Equals
 * relies on that tag to know the other object can be cast to this class. The System.ComponentModel
 * attributes on the properties supply labels, help text and default markers for a property grid;
 * they do not set the fields.
 */
namespace DortaLor
{
    using System;
    using System.ComponentModel;
    using System.Runtime.InteropServices;
    
    
    public class AnimationRagdollEventProperties : AnimationDefaultEventProperties
    {
        
        /// <summary>
        /// These six floats are the whole state, and Initialize, Copy and Equals each list every
        /// one, so a new field must be added to all three or copies and comparisons will ignore it.
        /// </summary>
        private float m_AngularVelocityModifier;
        
        private float m_LinearVelocityModifier;
        
        private float m_LeashSoftness;
        
        private float m_DurationHardLimit;
        
        private float m_DurationSoftLimit;
        
        private float m_HitImpulseThreshold;
        
        public override void Initialize(TextKeyBase textkey)
        {
            // Null is rejected before the type test, so callers get ArgumentNullException rather
            // than the ArgumentException thrown for a text key of another kind.
            if (textkey == null)
            {
                throw new ArgumentNullException("textKey");
            }
            // The as-cast yields null for any TextKeyBase that is not a RagdollTextKey, such as a
            // cull-flag key, and the next check turns that into an ArgumentException before any
            // field changes.
            RagdollTextKey ragdollTextKey = (object)textkey as RagdollTextKey;
            if (ragdollTextKey == null)
            {
                throw new ArgumentException("textKey");
            }
            // Values are stored exactly as the text key holds them, with no range check or
            // clamping.
            this.m_AngularVelocityModifier = ragdollTextKey.AngularVelocityModifier;
            this.m_LinearVelocityModifier = ragdollTextKey.LinearVelocityModifier;
            this.m_LeashSoftness = ragdollTextKey.LeashSoftness;
            this.m_DurationHardLimit = ragdollTextKey.DurationHardLimit;
            this.m_DurationSoftLimit = ragdollTextKey.DurationSoftLimit;
            this.m_HitImpulseThreshold = ragdollTextKey.HitImpulseThreshold;
        }
        
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Ragdoll;
        }
        
        public override MAnimationEventProperties Copy()
        {
            // A new instance starts with every field at 0, so each value is assigned explicitly;
            // the floats are copied by value, so the copy is independent of this object.
            AnimationRagdollEventProperties copy = new AnimationRagdollEventProperties();
            copy.m_AngularVelocityModifier = this.m_AngularVelocityModifier;
            copy.m_LinearVelocityModifier = this.m_LinearVelocityModifier;
            copy.m_LeashSoftness = this.m_LeashSoftness;
            copy.m_DurationHardLimit = this.m_DurationHardLimit;
            copy.m_DurationSoftLimit = this.m_DurationSoftLimit;
            copy.m_HitImpulseThreshold = this.m_HitImpulseThreshold;
            return copy;
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            // Matching event types are taken to mean the same class; any other class reporting
            // Ragdoll would make the cast below throw InvalidCastException.
            if (this.GetEventType() == obj.GetEventType())
            {
                AnimationRagdollEventProperties other = (AnimationRagdollEventProperties)(obj);
                // Floats are compared exactly with ==, so 1.0 and 1.0000001 count as different,
                // and a field holding NaN makes the result false even against its own copy.
                return other.m_AngularVelocityModifier == this.m_AngularVelocityModifier
                    && other.m_LinearVelocityModifier == this.m_LinearVelocityModifier
                    && other.m_LeashSoftness == this.m_LeashSoftness
                    && other.m_DurationHardLimit == this.m_DurationHardLimit
                    && other.m_DurationSoftLimit == this.m_DurationSoftLimit
                    && other.m_HitImpulseThreshold == this.m_HitImpulseThreshold;
            }
            // Any other event type, such as VisualCullFlag, is simply unequal.
            return false;
        }
        
        /// <summary>
        /// DefaultValue(1f) only tells the grid which value to treat as default and offer for
        /// reset; a freshly constructed object still holds 0 here.
        /// </summary>
        [Description("Multiplicator for angular velocity calculated from the animation\'s last and textkey-defined " +
            "frames.")]
        [DefaultValue(1f)]
        [DisplayName("Angular velocity Modifier")]
        public float AngularVelocityModifier
        {
            get
            {
                return this.m_AngularVelocityModifier;
            }
            set
            {
                this.m_AngularVelocityModifier = value;
            }
        }
        
        [DisplayName("Linear velocity Modifier")]
        [Description("Multiplicator for linear velocity calculated from the animation\'s last and textkey-de" +
            "fined frames.")]
        [DefaultValue(1f)]
        public float LinearVelocityModifier
        {
            get
            {
                return this.m_LinearVelocityModifier;
            }
            set
            {
                this.m_LinearVelocityModifier = value;
            }
        }
        
        [DefaultValue(1f)]
        [DisplayName("Leash Softness")]
        [Description(@"Sets a portion of leash limit value within which a body is allowed to move completely free. Once outside of that volume leash constraints will linearly increase their counter-force to stop body advancement towards outside of limits up to full-strength at limit value. At 1.0 constraint will work full-force after limit is breached. At 0.5 it will start to act half-way and will strengthen up linearly")]
        public float LeashSoftness
        {
            get
            {
                return this.m_LeashSoftness;
            }
            set
            {
                this.m_LeashSoftness = value;
            }
        }
        
        [Description("Absolute maximum of time since animation end that ragdoll is allowed to run.")]
        [DefaultValue(8f)]
        [DisplayName("Duration Hard Limit")]
        public float DurationHardLimit
        {
            get
            {
                return this.m_DurationHardLimit;
            }
            set
            {
                this.m_DurationHardLimit = value;
            }
        }
        
        /// <summary>
        /// The default soft limit of 5 sits below the default hard limit of 8, but the setters do
        /// not enforce that order.
        /// </summary>
        [DisplayName("Duration Soft Limit")]
        [DefaultValue(5f)]
        [Description(@"Time since animation end that ragdoll is allowed to simulate freely. After that we will linearly restrict it until hard limit")]
        public float DurationSoftLimit
        {
            get
            {
                return this.m_DurationSoftLimit;
            }
            set
            {
                this.m_DurationSoftLimit = value;
            }
        }
        
        [DisplayName("Hit Impulse Threshold")]
        [DefaultValue(30f)]
        [Description(@"Minimum hit impulse that will trigger game events. Hit impulse of a ragdoll is a sum of collision impulses of colliding ragdoll bodies")]
        public float HitImpulseThreshold
        {
            get
            {
                return this.m_HitImpulseThreshold;
            }
            set
            {
                this.m_HitImpulseThreshold = value;
            }
        }
    }
}
