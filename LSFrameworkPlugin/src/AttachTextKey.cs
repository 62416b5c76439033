/*
 * Reads and writes a text key holding two bone names and a detach flag as attributes of an XML
 * element. Load fills the properties after the base class reads its part, and Save adds them to
 * the element the base class builds, so both rely on the same three attribute names.
 */
using System.Windows.Interop;
using System.Xml.Linq;

namespace DortaLor
{
    public class AttachTextKey : TextKeyBase
    {
        /// <summary>
        /// The Bone property round-trips under "attach_bone", while AttachBone uses "bone";
        /// renaming either constant stops earlier saved elements from loading into the same
        /// property.
        /// </summary>
        public const string BoneTag = "attach_bone";
        private string bone;

        public const string AttachBoneTag = "bone";
        private string attachBone;

        public const string DetachBoneTag = "detach_bone";
        private bool detachBone;

        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
            AttachBone = GetStringValue(item, AttachBoneTag);
            Bone = GetStringValue(item, BoneTag);
            DetachBone = GetBoolValue(item, DetachBoneTag);

            return this;
        }

        public override XElement Save()
        {
            var itemNode = base.Save();
            // XAttribute rejects a null value, so a bone that was never set is left out.
            if (AttachBone != null) itemNode.Add(new XAttribute(AttachBoneTag, AttachBone));
            if (Bone != null) itemNode.Add(new XAttribute(BoneTag, Bone));
            // The detach flag is written on every save, as "true" or "false", even when both bone
            // names are left out.
            itemNode.Add(new XAttribute(DetachBoneTag, DetachBone));
            return itemNode;
        }

        public virtual string Bone
        {
            get
            {
                return bone;
            }
            set
            {

                bone = value;
            }
        }

        public virtual string AttachBone
        {
            get
            {
                return attachBone;
            }
            set
            {
                attachBone = value;

            }
        }

        public virtual bool DetachBone
        {
            get
            {
                return detachBone;
            }
            set
            {
                detachBone = value;

            }
        }

    }
}
