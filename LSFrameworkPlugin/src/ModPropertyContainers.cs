/*
 * Holds the small data types the tools edit or pass around: an attachment pair of visual UUID and
 * bone name, and three kinds of animation event properties for sound, effect and footstep events.
 * Each event class reports its event type. Callers such as VisualResource.ListDependencies check
 * that type before casting to read the sound. Copy builds a new object of the same class with
 * every field carried over. The attributes hook the properties to the property grid's editors,
 * converters and labels.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Permissions;
using VisualHint;
using VisualHint.SmartPropertyGrid;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// A read-only pair built by VisualResource.Attachments from native attachment data; both
    /// values are fixed at construction.
    /// </summary>
    public class Attachment
    {
        public Attachment(String visualUUID, String boneName)
        {
            m_VisualUUID = visualUUID;
            m_BoneName = boneName;
        }

        public String VisualUUID
        {
            get { return m_VisualUUID; }
        }

        public String BoneName
        {
            get { return m_BoneName; }
        }
        
        private String m_VisualUUID;
        private String m_BoneName;
    }

    /// <summary>
    /// Sound event; the type returned by GetEventType is what lets callers cast the properties back
    /// to this class.
    /// </summary>
    public class AnimationSoundEventProperties : MAnimationEventProperties
    {
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Sound;
        }

        public override MAnimationEventProperties Copy()
        {
            // Strings are immutable, so sharing the value with the original is enough to give an
            // independent copy.
            AnimationSoundEventProperties copy = new AnimationSoundEventProperties();
            copy.SoundResource = this.SoundResource;

            return copy;
        }

        /// <summary>
        /// ListDependencies reads this text as a GUID; text that doesn't parse as one, or that is
        /// null or empty, adds no dependency.
        /// </summary>
        [TypeConverter(typeof(SoundResourceTypeConverter))]
        [Editor(typeof(MGameObjectPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Sound to play on event")]
        public virtual String SoundResource
        {
            get
            {
                return m_SoundEvent;
            }
            set
            {
                m_SoundEvent = value;
            }
        }

        private String m_SoundEvent;
    }

    public class AnimationEffectEventProperties : MAnimationEventProperties
    {
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Effect;
        }

        /// <summary>
        /// Copies the effect, the bone and the attach flag, which are all three fields of this
        /// class.
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationEffectEventProperties copy = new AnimationEffectEventProperties();
            copy.Effect = Effect;
            copy.Bone = Bone;
            copy.HardAttach = HardAttach;
            return copy;
        }

        [Editor(typeof(AnimationTextKeyPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Effect to play on event")]
        public virtual string Effect
        {
            get
            {
                return m_Effect;
            }
            set
            {
                m_Effect = value;
            }
        }

        [Editor(typeof(AnimationTextKeyPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Bone to attach effect on")]
        public virtual string Bone
        {
            get
            {
                return m_Bone;
            }
            set
            {
                m_Bone = value;
            }
        }

        [Description("Effect will follow bone if checked, else fired from bone position")]
        public virtual bool HardAttach
        {
            get
            {
                return m_HardAttach;
            }
            set
            {
                m_HardAttach = value;
            }
        }

        private string m_Effect;
        private string m_Bone;
        private bool m_HardAttach;
    }

    public class AnimationFootStepEventProperties : MAnimationEventProperties
    {
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.FootStep;
        }

        public override MAnimationEventProperties Copy()
        {
            // All five fields are carried over; a field added to this class needs its own line
            // here, or copies will lose it.
            AnimationFootStepEventProperties copy = new AnimationFootStepEventProperties();
            copy.Bone = Bone;
            copy.IsFootSlide = IsFootSlide;
            copy.SoundResource = SoundResource;
            copy.Effect = Effect;
            copy.HearingEffect = HearingEffect;
            return copy;
        }

        [Editor(typeof(AnimationTextKeyPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [Description("Bone to attach effect on")]
        public String Bone
        {
            get
            {
                return m_Bone;
            }
            set
            {
                m_Bone = value;
            }
        }

        /// <summary>
        /// As with the sound event, ListDependencies parses this as a GUID to find a sound resource
        /// dependency.
        /// </summary>
        [TypeConverter(typeof(SoundResourceTypeConverter))]
        [Editor(typeof(MGameObjectPropertyEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Sound Event")]
        [Description("Sound event to play")]
        public String SoundResource
        {
            get
            {
                return m_SoundResource;
            }
            set
            {
                m_SoundResource = value;
            }
        }

        [DisplayName("Effect")]
        [Description("Effect to play when character is visible")]
        public String Effect
        {
            get
            {
                return m_Effect;
            }
            set
            {
                m_Effect = value;
            }
        }

        [DisplayName("Hearing Effect")]
        [Description("Effect to play when character is not visible")]
        public String HearingEffect
        {
            get
            {
                return m_HearingEffect;
            }
            set
            {
                m_HearingEffect = value;
            }
        }

        [DisplayName("Is foot slide")]
        [Description("Is this a foot slide or foot step")]
        public bool IsFootSlide
        {
            get
            {
                return m_IsFootSlide;
            }
            set
            {
                m_IsFootSlide = value;
            }
        }

        private String m_Bone;
        private String m_SoundResource;
        private String m_Effect;
        private String m_HearingEffect;
        private bool m_IsFootSlide;
    }

    /// <summary>
    /// Extra data passed along with an imported resource; RenderTargetDesc extends it with a size.
    /// </summary>
    public class ImportResourceExtraData
    {
        public bool Localized { get; set; }
    }
}
