/*
 * The abstract base for animation text keys, which read and write themselves as XML elements. Load
 * takes the name and event type from attributes, and Save writes them back as a text_key element
 * that derived keys can extend. The protected helpers read single attributes for derived classes.
 * Each helper falls back to a default or keeps the caller's value when the attribute is missing or
 * will not parse, so incomplete XML does not stop a load.
 */
using System;

namespace DortaLor
{
    using System.Xml.Linq;

    public abstract class TextKeyBase
    {
        private string name;
        private MAnimationTextkeyEventType type;

        /// <summary>
        /// A missing attribute gives an empty string; a present but empty attribute also gives an
        /// empty string.
        /// </summary>
        protected string GetStringValue(XElement element, string tag)
        {
            if (element.Attribute(tag) != null)
            {
                return element.Attribute(tag).Value;
            }
            return string.Empty;
        }

        /// <summary>
        /// Both a missing attribute and text that bool.TryParse rejects give false, so "yes" reads
        /// as false while "True" reads as true.
        /// </summary>
        protected bool GetBoolValue(XElement element, string tag)
        {
            bool value;
            if ((element.Attribute(tag) != null) && bool.TryParse(element.Attribute(tag).Value, out value))
            {
                return value;
            }
            return false;
        }

        /// <summary>
        /// Any failure yields 0, so a caller cannot tell a missing value from a stored 0.
        /// </summary>
        protected int GetIntegerValue(XElement element, string tag)
        {
            int value;
            if ((element.Attribute(tag) != null) && int.TryParse(element.Attribute(tag).Value, out value))
            {
                return value;
            }
            return 0;
        }

        /// <summary>
        /// float.TryParse uses the current culture, so whether "1.5" or "1,5" parses depends on the
        /// machine's regional settings; a failure yields 0.
        /// </summary>
        protected float GetFloatValue(XElement element, string tag)
        {
            float value;
            if ((element.Attribute(tag) != null) && float.TryParse(element.Attribute(tag).Value, out value))
            {
                return value;
            }
            return 0f;
        }

        /// <summary>
        /// Reads an enum value by its name; a missing or unknown name yields the default.
        /// </summary>
        protected T GetAlignmentValue<T>(XElement element, string tag, T defaultValue) where T : struct
        {
            // This Enum.TryParse overload is case-sensitive, so "left" does not match a member
            // named Left; numeric text such as "2" is also accepted.
            T value;
            if ((element.Attribute(tag) != null) && Enum.TryParse(element.Attribute(tag).Value, out value))
            {
                return value;
            }
            return defaultValue;
        }

        /// <summary>
        /// Reads an enum value stored as its number; a missing or unparsable one leaves the value
        /// as it was.
        /// </summary>
        protected void GetIntValue<T>(XElement element, string tag, ref T value) where T : struct
        {
            int number;
            if ((element.Attribute(tag) != null) && int.TryParse(element.Attribute(tag).Value, out number))
            {
                // Enum.ToObject accepts any number, including one with no named member, so a
                // stored 7 becomes (T)7 rather than being rejected.
                value = (T)Enum.ToObject(typeof(T), number);
            }
        }

        public const string NameTag = "name";
        public const string TypeTag = "type";
        public const string TextKeyTag = "text_key";

        /// <summary>
        /// The name defaults to empty when missing. The type attribute must be present, because its
        /// value is read without a null check. Its name is matched case-insensitively, and an
        /// unknown name leaves Type unchanged. Returns this so a new instance can be loaded and
        /// used in one expression.
        /// </summary>
        public virtual TextKeyBase Load(XElement item)
        {
            Name = GetStringValue(item, NameTag);
            MAnimationTextkeyEventType newType = MAnimationTextkeyEventType.Default;
            if (Enum.TryParse(item.Attribute(TypeTag).Value, true, out newType))
            {
                Type = newType;
            }
            return this;
        }

        public virtual XElement Save()
        {
            // Name must be set before saving, because XAttribute rejects a null value; Type is
            // written as its enum name, which Load reads back.
            XElement item = new XElement(TextKeyTag, new XAttribute(NameTag, Name), new XAttribute(TypeTag, Type.ToString()));
            return item;
        }

        /// <summary>
        /// Virtual so a derived key can add work when its name or type changes.
        /// </summary>
        public virtual string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        public virtual MAnimationTextkeyEventType Type
        {
            get
            {
                return this.type;
            }
            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// This helper and the three below share one behavior. A missing attribute leaves value
        /// untouched and returns false. A present but unparsable one returns false and resets value
        /// to the enum's zero value, because Enum.TryParse writes default to its out argument on
        /// failure.
        /// </summary>
        protected bool  GetAttackDirection(XElement element, string tag, ref AnimationAttackEventProperties.MAttackDirection value)
        {
            if (element.Attribute(tag) != null && Enum.TryParse<AnimationAttackEventProperties.MAttackDirection>(element.Attribute(tag).Value, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as GetAttackDirection, applied to visual cull flags.
        /// </summary>
        protected bool GetCullFlags(XElement element, string tag, ref AnimationVisualCullFlagEventProperties.MVisualFlag value)
        {
            if (element.Attribute(tag) != null && Enum.TryParse<AnimationVisualCullFlagEventProperties.MVisualFlag>(element.Attribute(tag).Value, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as GetAttackDirection, applied to the weapon kind.
        /// </summary>
        protected bool GetWeaponType(XElement element, string tag, ref AnimationWeaponEffectEventProperties.MWeapon value)
        {
            if (element.Attribute(tag) != null && Enum.TryParse<AnimationWeaponEffectEventProperties.MWeapon>(element.Attribute(tag).Value, out value))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same rules as GetAttackDirection, applied to the weapon effect type.
        /// </summary>
        protected bool GetWeaponEffectType(XElement element, string tag, ref AnimationWeaponEffectEventProperties.MEffectType value)
        {
            if (element.Attribute(tag) != null && Enum.TryParse<AnimationWeaponEffectEventProperties.MEffectType>(element.Attribute(tag).Value, out value))
            {
                return true;
            }
            return false;
        }
    }
}
