/*
 * Reads and writes a footstep text key as XML: a foot number plus four on/off flags for hearing,
 * slide, sound and step effects. Load and Save each run the base class step first and then handle
 * the five extra attributes on the same element. Both use the same tag constants, so an element
 * written by Save carries the attribute names that Load looks for.
 */
using System.Xml.Linq;
using AlnoTix;

namespace DortaLor
{
    public class FootStepTextKey : TextKeyBase
    {
        #region Members

        /// <summary>
        /// Attribute names shared by Load and Save; renaming one changes the XML format on both
        /// sides, and files written under the old name would no longer fill that property.
        /// </summary>
        public const string FootIdTag         = "foot_id";
        public const string PlayHearingFxTag  = "play_hearing_fx";
        public const string PlaySlideFxTag    = "play_slide_fx";
        public const string PlaySoundFxTag    = "play_sound_fx";
        public const string PlayStepFxTag     = "play_step_fx";

        private int footId;
        public virtual int FootId
        {
            get { return this.footId; }
            set { this.footId = value; }
        }

        private bool playHearingFx;
        public virtual bool PlayHearingFx
        {
            get { return this.playHearingFx; }
            set { this.playHearingFx = value; }
        }

        private bool playSlideFx;
        public virtual bool PlaySlideFx
        {
            get { return this.playSlideFx; }
            set { this.playSlideFx = value; }
        }

        private bool playSoundFx;
        public virtual bool PlaySoundFx
        {
            get { return this.playSoundFx; }
            set { this.playSoundFx = value; }
        }

        private bool playStepFx;
        public virtual bool PlayStepFx
        {
            get { return this.playStepFx; }
            set { this.playStepFx = value; }
        }

        #endregion

        #region Functions

        public override TextKeyBase Load(XElement item)
        {
            // The base fields are read from this same element before the footstep attributes.
            base.Load(item);
            this.FootId = this.GetIntegerValue(item, FootIdTag);
            this.PlayHearingFx = this.GetBoolValue(item, PlayHearingFxTag);
            this.PlaySlideFx = this.GetBoolValue(item, PlaySlideFxTag);
            this.PlaySoundFx = this.GetBoolValue(item, PlaySoundFxTag);
            this.PlayStepFx = this.GetBoolValue(item, PlayStepFxTag);

            return this;
        }

        public override XElement Save()
        {
            XElement element = base.Save();

            // XAttribute writes values through XmlConvert, so booleans come out as lowercase text;
            // e.g. FootId 2 with only PlayStepFx set gives foot_id="2", play_step_fx="true" and
            // the other three flags "false".
            element.Add(new XAttribute(FootIdTag, this.FootId));
            element.Add(new XAttribute(PlayHearingFxTag, this.PlayHearingFx));
            element.Add(new XAttribute(PlaySlideFxTag, this.PlaySlideFx));
            element.Add(new XAttribute(PlaySoundFxTag, this.PlaySoundFx));
            element.Add(new XAttribute(PlayStepFxTag, this.PlayStepFx));

            return element;
        }

        #endregion
    }
}
