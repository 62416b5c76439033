/*
 * Extends the base text key with a bone name, an effect name and a hard-attach flag, which are
 * read from and written to XML attributes alongside the base key's own data.
 */
using System.Windows.Controls;
using System.Xml.Linq;

namespace DortaLor
{
    public class EffectTextKey : TextKeyBase
    {
        public const string BoneTag = "bone";
        public const string EffectTag = "effect";
        public const string HardAttachTag = "hard_attach";

        private string bone;
        private string effect;
        private bool hardAttach;
        #region IXmlSerializable Members
        public override TextKeyBase Load(System.Xml.Linq.XElement item)
        {
            // The base fields are loaded from the same element before these three attributes, and
            // Load then returns this same instance.
            base.Load(item);

            Bone = GetStringValue(item, BoneTag);
            Effect = GetStringValue(item, EffectTag);
            HardAttach = GetBoolValue(item, HardAttachTag);

            return this;
        }
        public override System.Xml.Linq.XElement Save()
        {
            XElement elem = base.Save();

            // A null bone or effect name is left out of the element.
            if (Bone != null) elem.Add(new XAttribute(BoneTag, Bone));
            if (Effect != null) elem.Add(new XAttribute(EffectTag, Effect));
            // The hard-attach flag is always written, even when it is false.
            elem.Add(new XAttribute(HardAttachTag, HardAttach));

            return elem;
        }
        #endregion

        public virtual string Bone { get { return bone; } set { bone = value; } }
        public virtual string Effect { get { return effect; } set { effect = value; } }
        public virtual bool HardAttach { get { return hardAttach; } set { hardAttach = value; } }
    }
}
