/*
 * Keeps one sound string for each music instrument. MusicInstrumentManager turns an instrument
 * enum into its display name through GetNativeEnum. MMusicInstrumentSoundCollection starts with
 * every EMusicInstrument value mapped to an empty string and compares collections by content.
 * MMusicInstrumentSoundPanel shows one instrument's name beside an editable sound box and raises
 * ContentsUpdated on each text change.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion

namespace EoCPlugin
{
    internal partial class MusicInstrumentManager
    {
        public static string GetMusicInstrumentNameFromEnum(EMusicInstrument instrEnum)
        {
            // The display name is the ToString of whatever GetNativeEnum returns for the
            // instrument.
            return GetNativeEnum(instrEnum).ToString();
        }
    }

    public class MMusicInstrumentSoundCollection
    {
        private readonly Dictionary<EMusicInstrument, string> m_InstrumentSounds = new Dictionary<EMusicInstrument, string>();
        /// <summary>
        /// Pre-filling every enum value means SetAt only overwrites an entry and Equals can index
        /// any key of the other collection without a missing-key error.
        /// </summary>
        public MMusicInstrumentSoundCollection()
        {
            foreach (EMusicInstrument musicInstrument in Enum.GetValues(typeof(EMusicInstrument)))
            {
                m_InstrumentSounds.Add(musicInstrument, "");
            }
        }

        public void SetAt(EMusicInstrument musicInstrument, string sound)
        {
            m_InstrumentSounds[musicInstrument] = sound;
        }

        /// <summary>
        /// Returns the live dictionary, so any edits a caller makes change this collection
        /// directly.
        /// </summary>
        public Dictionary<EMusicInstrument, string>
        GetInstrumentSounds()
        {
            return m_InstrumentSounds;
        }

        /// <summary>
        /// Equal only to another object of exactly this type whose entries hold the same strings
        /// for every instrument. A subclass instance is never equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj.GetType() == typeof(MMusicInstrumentSoundCollection))
            {
                // The count check ensures that the per-key loop below also covers every key of the
                // other collection.
                if (m_InstrumentSounds.Count != ((MMusicInstrumentSoundCollection) obj).m_InstrumentSounds.Count)
                {
                    return false;
                }
                foreach (KeyValuePair<EMusicInstrument, string> pair in m_InstrumentSounds)
                {
                    if (!((MMusicInstrumentSoundCollection) obj).m_InstrumentSounds[pair.Key]
                        .Equals(pair.Value))
                        return false;
                }
                return true;
            }
            return false;
        }
    }

    public class MMusicInstrumentSoundPanel : UserControl
    {
        #region Public Events

        public event EventHandler ContentsUpdated;

        #endregion

        #region Public Methods

        /// <summary>
        /// Reads the text box on every call, so it reflects any unsaved typing.
        /// </summary>
        public String GetSound()
        {
            return m_Sound.Text;
        }

        public EMusicInstrument GetMusicInstrument()
        {
            return m_Instrument;
        }

        /// <summary>
        /// Assigning m_Sound.Text raises TextChanged, but no handler can be attached to
        /// ContentsUpdated yet inside the constructor.
        /// </summary>
        public MMusicInstrumentSoundPanel(EMusicInstrument musicInstrument, string sound)
        {
            try
            {
                InitializeComponent();

                m_Sound.Text = sound;
                m_Instrument = musicInstrument;
                m_MusicInstrument.Text = MusicInstrumentManager.GetMusicInstrumentNameFromEnum(musicInstrument);
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        #endregion

        #region Protected Methods

        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region Private Methods

        private void Dispose()
        {
            Container lcomponents = components;

            if (lcomponents != null)
            {
                lcomponents.Dispose();
            }
        }

        private void InitializeComponent()
        {
            this.m_MusicInstrument = new System.Windows.Forms.Label();
            this.m_Sound = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // m_MusicInstrument
            // 
            this.m_MusicInstrument.AutoSize = true;
            this.m_MusicInstrument.Location = new System.Drawing.Point(3, 5);
            this.m_MusicInstrument.Name = "m_MusicInstrument";
            this.m_MusicInstrument.Size = new System.Drawing.Size(35, 13);
            this.m_MusicInstrument.TabIndex = 0;
            this.m_MusicInstrument.Text = "label1";
            // 
            // m_Sound
            // 
            this.m_Sound.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Sound.Location = new System.Drawing.Point(115, 2);
            this.m_Sound.Name = "m_Sound";
            this.m_Sound.Size = new System.Drawing.Size(288, 20);
            this.m_Sound.TabIndex = 1;
            this.m_Sound.TextChanged += new System.EventHandler(this.OnSoundTextChanged);
            // 
            // MMusicInstrumentSoundPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_Sound);
            this.Controls.Add(this.m_MusicInstrument);
            this.Name = "MMusicInstrumentSoundPanel";
            this.Size = new System.Drawing.Size(403, 25);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fires on every keystroke, not only when editing finishes.
        /// </summary>
        private void OnSoundTextChanged(object sender, EventArgs e)
        {
            if (ContentsUpdated != null)
            {
                ContentsUpdated(this, new EventArgs());
            }
        }

        #endregion

        #region Private Fields

        private Container components;
        private EMusicInstrument m_Instrument;
        private System.Windows.Forms.Label m_MusicInstrument;
        private System.Windows.Forms.TextBox m_Sound;

        #endregion
    }
}
