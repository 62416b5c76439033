/*
 * Edits an MMusicOriginSounds value through two combos, bound to the EMusicOriginTheme and
 * EMusicOrigin value arrays, and a checkbox. The OriginSound getter builds a new instance from the
 * current selections, and the setter selects the matching enum items. Each control change is
 * passed on as ContentsUpdated, with the changed control as the sender. MMusicOriginSounds
 * defaults to None, Any and false and compares by its three fields.
 */
using System.ComponentModel;
using System;
using System.Windows.Forms;

namespace EoCPlugin
{
    public class MMusicOriginSoundPanel : UserControl
    {
        public event EventHandler ContentsUpdated;

        public MMusicOriginSounds OriginSound
        {
            get
            {
                MMusicOriginSounds sounds = new MMusicOriginSounds();
                // The selected value is turned into a string and parsed back. If parsing fails,
                // TryParse leaves default(T) in the field.
                Enum.TryParse(m_cbOriginTheme.SelectedValue.ToString(), out sounds.m_Theme);
                Enum.TryParse(m_cbOrigin.SelectedValue.ToString(), out sounds.m_Origin);
                sounds.m_AddInstrument = m_cbOriginUseInstrument.Checked;
                return sounds;
            }

            set
            {
                // A null value is replaced by a default instance through a recursive call, so the
                // combos go to None and Any and the checkbox is cleared.
                if (value != null)
                {
                    // SelectedItem is matched by Equals against the boxed enum values in the
                    // DataSource array.
                    m_cbOrigin.SelectedItem = value.m_Origin;
                    m_cbOriginTheme.SelectedItem = value.m_Theme;
                    m_cbOriginUseInstrument.Checked = value.m_AddInstrument;
                }

                else OriginSound = new MMusicOriginSounds();
            }
        }

        public MMusicOriginSoundPanel()
        {
            try
            {
                InitializeComponent();
                // The bindings are set after InitializeComponent has created the combos, and the
                // SelectedIndexChanged they trigger reaches no subscriber inside the constructor.
                m_cbOriginTheme.DataSource = Enum.GetValues(typeof(EMusicOriginTheme));
                m_cbOrigin.DataSource = Enum.GetValues(typeof(EMusicOrigin));
            }
            catch
            {
                Dispose(true);
                throw;
            }
        }

        private void InitializeComponent()
        {
            m_lblOriginTheme = new System.Windows.Forms.Label();
            m_cbOriginTheme = new System.Windows.Forms.ComboBox();
            m_cbOrigin = new System.Windows.Forms.ComboBox();
            m_lblOrigin = new System.Windows.Forms.Label();
            m_cbOriginUseInstrument = new System.Windows.Forms.CheckBox();
            SuspendLayout();

            //
            // m_lblOriginTheme
            //
            m_lblOriginTheme.AutoSize = true;
            m_lblOriginTheme.Location = new System.Drawing.Point(4, 7);
            m_lblOriginTheme.Name = "m_lblOriginTheme";
            m_lblOriginTheme.Size = new System.Drawing.Size(73, 13);
            m_lblOriginTheme.TabIndex = 0;
            m_lblOriginTheme.Text = "Origin Theme:";
            // 
            // m_cbOriginTheme
            // 
            m_cbOriginTheme.FormattingEnabled = true;
            m_cbOriginTheme.Location = new System.Drawing.Point(93, 4);
            m_cbOriginTheme.Name = "m_cbOriginTheme";
            m_cbOriginTheme.Size = new System.Drawing.Size(148, 21);
            m_cbOriginTheme.TabIndex = 1;
            m_cbOriginTheme.SelectedIndexChanged += new System.EventHandler(ThemeChanged);
            //
            // m_cbOrigin
            //
            m_cbOrigin.FormattingEnabled = true;
            m_cbOrigin.Location = new System.Drawing.Point(93, 33);
            m_cbOrigin.Name = "m_cbOrigin";
            m_cbOrigin.Size = new System.Drawing.Size(148, 21);
            m_cbOrigin.TabIndex = 3;
            m_cbOrigin.SelectedIndexChanged += new System.EventHandler(OriginChanged);
            //
            // m_lblOrigin
            //
            m_lblOrigin.AutoSize = true;
            m_lblOrigin.Location = new System.Drawing.Point(40, 36);
            m_lblOrigin.Name = "m_lblOrigin";
            m_lblOrigin.Size = new System.Drawing.Size(37, 13);
            m_lblOrigin.TabIndex = 2;
            m_lblOrigin.Text = "Origin:";
            // 
            // m_cbOriginUseInstrument
            // 
            m_cbOriginUseInstrument.AutoSize = true;
            m_cbOriginUseInstrument.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            m_cbOriginUseInstrument.Location = new System.Drawing.Point(7, 60);
            m_cbOriginUseInstrument.Name = "m_cbOriginUseInstrument";
            m_cbOriginUseInstrument.Size = new System.Drawing.Size(100, 17);
            m_cbOriginUseInstrument.TabIndex = 4;
            m_cbOriginUseInstrument.Text = "Use Instrument:";
            m_cbOriginUseInstrument.UseVisualStyleBackColor = true;
            m_cbOriginUseInstrument.CheckedChanged += new System.EventHandler(OnUseInstrumentChanged);
            //
            // MMusicOriginSoundPanel
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(m_cbOriginUseInstrument);
            Controls.Add(m_cbOrigin);
            Controls.Add(m_lblOrigin);
            Controls.Add(m_cbOriginTheme);
            Controls.Add(m_lblOriginTheme);
            Name = "MMusicOriginSoundPanel";
            Size = new System.Drawing.Size(250, 84);
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Passes the combo, not the panel, as sender, and the same holds for the other two
        /// handlers.
        /// </summary>
        private void ThemeChanged(object sender, EventArgs e)
        {
            if (this.ContentsUpdated != null)
                this.ContentsUpdated(sender, e);
        }
        private void OriginChanged(object sender, EventArgs e)
        {
            if (this.ContentsUpdated != null)
                this.ContentsUpdated(sender, e);
        }

        private void OnUseInstrumentChanged(object sender, EventArgs e)
        {
            if (this.ContentsUpdated != null)
                this.ContentsUpdated(sender, e);
        }

        /// <summary>
        /// When disposing, the private overload disposes the components container, and the base
        /// dispose runs in every case.
        /// </summary>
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

        private void Dispose()
        {
            Container lcomponents = components;

            if (lcomponents != null)
            {
                lcomponents.Dispose();
            }
        }

        private Container components;
        private ComboBox m_cbOriginTheme;
        private ComboBox m_cbOrigin;
        private CheckBox m_cbOriginUseInstrument;
        private Label m_lblOrigin;
        private Label m_lblOriginTheme;
    }

    public class MMusicOriginSounds
    {
        public EMusicOriginTheme m_Theme;
        public EMusicOrigin m_Origin;
        public bool m_AddInstrument;

        public MMusicOriginSounds()
        {
            m_Theme = EMusicOriginTheme.None;
            m_Origin = EMusicOrigin.Any;
            m_AddInstrument = false;
        }

        /// <summary>
        /// Equal only for the exact same type with the same theme, origin and instrument flag.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && obj.GetType() == typeof(MMusicOriginSounds))
            {
                return (m_Theme.Equals(((MMusicOriginSounds)obj).m_Theme) &&
                        m_Origin.Equals(((MMusicOriginSounds)obj).m_Origin) &&
                        m_AddInstrument.Equals(((MMusicOriginSounds)obj).m_AddInstrument));
            }
            return false;
        }
    }
}
