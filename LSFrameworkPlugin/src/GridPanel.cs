/*
 * Builds a docked panel with a button-styled check box and a distance label. It also owns one
 * ruler interaction mode, made against the render form with this panel passed in. Clicking the
 * button either hands that mode to the interaction-mode service or steps back to the previous
 * mode. Two public hooks set the button's checked state, and ShowDistance rewrites the label.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The grid and measuring panel: a button that switches the ruler mode on and off, and the
    /// distance the ruler measures.
    /// </summary>
    public class GridPanel : AlnoTix.DockContent
    {
        private readonly CheckBox m_RulerButton = new CheckBox();
        private readonly Label m_Distance = new Label();
        private readonly RulerInteractionMode m_Ruler;

        public GridPanel()
        {
            Name = "GridPanel";
            Text = "Grid and ruler";
            HideOnClose = true;
            // The render form must already exist when this panel is constructed, because the ruler
            // is made against it here.
            m_Ruler = new RulerInteractionMode(this, ToolFramework.Instance.RenderForm);
            m_RulerButton.Text = "Ruler";
            m_RulerButton.Appearance = Appearance.Button;
            m_RulerButton.Click += new EventHandler(OnRulerButtonClick);
            m_Distance.AutoSize = true;
            FlowLayoutPanel layout = new FlowLayoutPanel { Dock = DockStyle.Fill };
            layout.Controls.Add(m_RulerButton);
            layout.Controls.Add(m_Distance);
            Controls.Add(layout);
            ShowDistance(0.0f);
        }

        public RulerInteractionMode Ruler
        {
            get { return m_Ruler; }
        }

        public string DistanceText
        {
            get { return m_Distance.Text; }
        }

        private void OnRulerButtonClick(object sender, EventArgs e)
        {
            InteractionModeService modes = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
            if (modes == null)
                return;
            // A click while the ruler is current goes back to whatever mode was active before it,
            // rather than leaving no mode active.
            if (modes.CurrentInteractionMode == m_Ruler)
                modes.ActivatePreviousInteractionMode();
            else
            {
                modes.Register(m_Ruler);
                modes.Activate(m_Ruler);
            }
        }

        public void OnInteractionModeActivated()
        {
            m_RulerButton.Checked = true;
        }

        public void OnInteractionModeDeactivated()
        {
            m_RulerButton.Checked = false;
        }

        public void ShowDistance(float distance)
        {
            // The invariant culture keeps a dot as the decimal separator; for example, 1.5f shows
            // as "Distance: 1.50 m".
            m_Distance.Text = string.Format(System.Globalization.CultureInfo.InvariantCulture, "Distance: {0:0.00} m", distance);
        }
    }
}
