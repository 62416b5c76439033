using System.Xml.Linq;

namespace DortaLor
{
    public class SoundTextKey : TextKeyBase
    {
        private string soundResource = "";
        public const string SoundResourceTag = "sound_resource";
        
        /// <summary>
        /// The base fields are read first so the shared attributes are populated before the sound
        /// resource is added on top.
        /// </summary>
        public override TextKeyBase Load(XElement item)
        {
            base.Load(item);
            SoundResource = GetStringValue(item, SoundResourceTag);
            return this;
        }

        public override XElement Save()
        {
            XElement item = base.Save();
            // The attribute name must match the one Load reads, or saved keys lose their sound on
            // reload.
            item.Add(new XAttribute(SoundResourceTag, SoundResource));    
            return item;
        }

        public virtual string SoundResource
        {
            get { return soundResource; }
            set { soundResource = value; }
        }
    }

    /// <summary>
    /// A text key with no event of its own: only the name and type the base reads.
    /// </summary>
    public class DefaultTextKey : TextKeyBase
    {
    }
}
