/*
 * A text key holding one visual flag and an on/off switch. Both are stored as XML attributes
 * alongside the base key data.
 */
using System.Xml.Linq;

namespace DortaLor
{
    public class VisualCullFlagTextKey : TextKeyBase
    {
        public const string VisualFlagTag = "visual_flag";
        public const string EnabledTag = "enabled";

        AnimationVisualCullFlagEventProperties.MVisualFlag visualFlag;
        bool enabled;

        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
            // GetAlignmentValue receives DismembermentPrimary as its default argument; the bool is
            // read through GetBoolValue, which takes no default.
            visualFlag = GetAlignmentValue(item, VisualFlagTag, AnimationVisualCullFlagEventProperties.MVisualFlag.DismembermentPrimary);
            enabled = GetBoolValue(item, EnabledTag);
           return this;
        }

        public override XElement Save()
        {
            XElement item = base.Save();
            // XAttribute stores the enum by its name and the bool as "true" or "false", under the
            // same tags that Load reads.
            item.Add(new XAttribute(VisualFlagTag, visualFlag));
            item.Add(new XAttribute(EnabledTag, enabled));
            return item;
        }

        public AnimationVisualCullFlagEventProperties.MVisualFlag VisualFlag
        {
            get { return visualFlag; }
            set { visualFlag = value; }
        }

        public bool Enabled
        {
            get { return enabled; }
            set { enabled = value; }
        }
    }
}
