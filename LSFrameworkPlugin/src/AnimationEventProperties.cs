/*
 * Property-grid objects for several kinds of animation text-key events, each built on an
 * event-properties base class. Each class reports its event kind through GetEventType and copies
 * its own fields into a new instance in Copy. The Equals overrides compare the event kind, or
 * defer to the base, before comparing the class's fields. The Initialize overrides read values
 * from the matching text-key subclass, throwing ArgumentNullException for null and
 * ArgumentException for any other text-key type. Attributes on the public properties supply the
 * display name, description, default value or editor shown when the object is edited.
 */
using System;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using BelraLor;
using System.ComponentModel;
using AlnoTix;
using ls;

namespace DortaLor
{
    /// <summary>
    /// Sound event tied to a hand; the constructor starts it on Mainhand, the same value its
    /// DefaultValue attribute names.
    /// </summary>
    public class AnimationHandSoundEventProperties : AnimationSoundEventProperties
    {
        private MHandIndex m_HandIndex;

        public AnimationHandSoundEventProperties()
        {
            m_HandIndex = MHandIndex.Mainhand;
        }

        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.HandSound;
        }

        /// <summary>
        /// Make a copy of this properties
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationHandSoundEventProperties theCopy = new AnimationHandSoundEventProperties();
            theCopy.SoundResource = SoundResource;
            // The sound resource goes through its property, while the hand index is copied
            // straight into the field.
            theCopy.m_HandIndex = m_HandIndex;
            return theCopy;
        }

        /// <summary>
        /// Check the equality of the two properties
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            // The cast to this type is only reached when base.Equals has returned true for obj.
            if (base.Equals(obj))
                return (m_HandIndex == ((AnimationHandSoundEventProperties)obj).m_HandIndex);
            return false;
        }

        [DisplayName("Hand Index")]
        [DefaultValue(MHandIndex.Mainhand)]
        [Description("The hand sound object which the event should be played on.")]
        public MHandIndex HandIndex
        {
            get
            {
                return m_HandIndex;
            }
            set
            {
                m_HandIndex = value;
            }
        }
    }

    /// <summary>
    /// Bone is edited through AnimationTextKeyPropertyEditor in the grid, while AttachBone and
    /// Detach use the default editors.
    /// </summary>
    public class AnimationAttachEventProperties : MAnimationEventProperties
    {
        private string m_Bone;
        private string m_AttachBone;
        private bool m_Detach;

        public override void Initialize(TextKeyBase textkey)
        {
            if (textkey == null)
            {
                throw new ArgumentNullException("textKey");
            }

            // 'as' turns a text key of another type into null, so it is reported as
            // ArgumentException rather than an invalid cast.
            AttachTextKey tk = textkey as AttachTextKey;
            if (tk == null)
            {
                throw new ArgumentException("textKey");
            }

            // Assigns through the virtual properties, so a subclass overriding them sees these
            // values; DetachBone on the text key maps to Detach here.
            Bone = tk.Bone;
            AttachBone = tk.AttachBone;
            Detach = tk.DetachBone;
        }

        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Attach;
        }

        /// <summary>
        /// Make a copy of this properties
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationAttachEventProperties theCopy = new AnimationAttachEventProperties();
            theCopy.Bone = Bone;
            theCopy.AttachBone = AttachBone;
            theCopy.Detach = Detach;
            return theCopy;
        }

        /// <summary>
        /// Check the equality of the two properties
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            // Event kinds are compared first so the casts run only when obj reports the attach
            // kind; a null obj throws at obj.GetEventType().
            if (GetEventType() == obj.GetEventType())
                return ((m_Bone == ((AnimationAttachEventProperties)obj).m_Bone) && (m_AttachBone == ((AnimationAttachEventProperties)obj).m_AttachBone) && (m_Detach == ((AnimationAttachEventProperties)obj).m_Detach));
            return false;
        }

        [Description("Bone to attach with")]
        [Editor(typeof(AnimationTextKeyPropertyEditor), typeof(UITypeEditor))]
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

        [DisplayName("Attach Bone")]
        [Description("Bone to attach to.")]
        public virtual string AttachBone
        {
            get
            {
                return m_AttachBone;
            }
            set
            {
                m_AttachBone = value;
            }
        }

        [DisplayName("Detach Bones")]
        [Description("Whether or not to detach bones")]
        public virtual bool Detach
        {
            get
            {
                return m_Detach;
            }
            set
            {
                m_Detach = value;
            }
        }
    }

    /// <summary>
    /// Unlike the attach class, Initialize and Copy write the fields directly instead of going
    /// through the properties.
    /// </summary>
    public class AnimationWeaponEffectEventProperties : MAnimationEventProperties
    {
        #region enums
        /// <summary>
        /// Mainhand and Slash are the first members, so both fields start at the values their
        /// DefaultValue attributes name.
        /// </summary>
        public enum MWeapon
        {
            Mainhand,
            Offhand
        }

        public enum MEffectType
        {
            Slash,
            ElementalAttack,
            Motion
        }
        #endregion

        private MWeapon m_Weapon;
        private MEffectType m_EffectType;

        public override void Initialize(TextKeyBase textkey)
        {
            if (textkey == null)
            {
                throw new ArgumentNullException("textKey");
            }

            WeaponEffectTextKey tk = textkey as WeaponEffectTextKey;
            if (tk == null)
            {
                throw new ArgumentException("textKey");
            }

            m_Weapon = tk.Weapon;
            m_EffectType = tk.EffectType;
        }

        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.WeaponEffect;
        }

        /// <summary>
        /// Make a copy of this properties
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationWeaponEffectEventProperties theCopy = new AnimationWeaponEffectEventProperties();
            theCopy.m_Weapon = m_Weapon;
            theCopy.m_EffectType = m_EffectType;
            return theCopy;
        }

        /// <summary>
        /// Check the equality of the two properties
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            // Both the weapon and the effect type must match; the cast runs only after the event
            // kinds agree.
            if (GetEventType() == obj.GetEventType())
                return ((m_Weapon == ((AnimationWeaponEffectEventProperties)obj).m_Weapon) && (m_EffectType == ((AnimationWeaponEffectEventProperties)obj).m_EffectType));
            return false;
        }

        [DefaultValue(MWeapon.Mainhand)]
        [Description("The weapon object which the effect should be played on")]
        public MWeapon Weapon
        {
            get
            {
                return m_Weapon;
            }
            set
            {
                m_Weapon = value;
            }
        }

        [DefaultValue(MEffectType.Slash)]
        [DisplayName("Effect Type")]
        [Description("The effect which should be played on the weapon")]
        public MEffectType EffectType
        {
            get
            {
                return m_EffectType;
            }
            set
            {
                m_EffectType = value;
            }
        }
    }

    /// <summary>
    /// Adds no fields, so Copy returns a fresh instance and equality is left to the base class.
    /// </summary>
    public class AnimationGenomeEventProperties : AnimationDefaultEventProperties
    {
        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Genome;
        }

        /// <summary>
        /// Make a copy of this properties
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationGenomeEventProperties theCopy = new AnimationGenomeEventProperties();
            return theCopy;
        }
    }
	
    public class AnimationAttackEventProperties : AnimationDefaultEventProperties
    {
		#region enums
		/// <summary>
		/// The explicit 0 on the first member gives the rest the values 1 through 7 in declaration
		/// order.
		/// </summary>
		public enum MAttackDirection
        {
            FrontToBackUpper = 0,
            FrontToBackLower,
            LeftToRightUpper,
            LeftToRightLower,
            RightToLeftUpper,
            RightToLeftLower,
            UpToDown,
            DownToUp
        }
		#endregion

        private MAttackDirection m_Direction;

        public override void Initialize(TextKeyBase textkey)
        {
            if (textkey == null)
            {
                throw new ArgumentNullException("textKey");
            }

            // A text key of any other type fails this 'as' cast and is rejected below.
            AttackTextKey tk = textkey as AttackTextKey;
            if (tk == null)
            {
                throw new ArgumentException("textKey");
            }

            // Assigns through the Direction property; Copy does the same for its new instance.
            Direction = tk.Direction;
        }

        public override MAnimationTextkeyEventType GetEventType()
        {
            return MAnimationTextkeyEventType.Attack;
        }

        /// <summary>
        /// Make a copy of this properties
        /// </summary>
        public override MAnimationEventProperties Copy()
        {
            AnimationAttackEventProperties theCopy = new AnimationAttackEventProperties();
            theCopy.Direction = m_Direction;
            return theCopy;
        }

        /// <summary>
        /// Check the equality of the two properties
        /// </summary>
        [return:MarshalAs(UnmanagedType.U1)]
        public override bool Equals(MAnimationEventProperties obj)
        {
            // Same pattern as the other overrides: matching event kind first, then the direction;
            // a null obj throws at obj.GetEventType().
            if (GetEventType() == obj.GetEventType())
                return (m_Direction == ((AnimationAttackEventProperties)obj).m_Direction);
            return false;
        }

        [Description("The direction of the attack; As if looking through the attackers eyes.")]
        [DefaultValue(MAttackDirection.FrontToBackLower)]
        public MAttackDirection Direction
        {
            get
            {
                return m_Direction;
            }
            set
            {
                m_Direction = value;
            }
        }
    }
}
