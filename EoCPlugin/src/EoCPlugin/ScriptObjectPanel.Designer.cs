using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    public partial class ScriptObjectPanel
    {
        private void DisposeManaged()
        {
            MScriptManager.ScriptEditor.RemoveScriptObjectPanel(m_ObjectName);
            MScriptManager.ScriptDebugger.RemoveBreakpoints(ObjectHandle);
            
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            DockPanelSkin dockPanelSkin1 = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin1 = new AutoHideStripSkin();
            DockPanelGradient dockPanelGradient1 = new DockPanelGradient();
            TabGradient tabGradient1 = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin1 = new DockPaneStripSkin();
            DockPaneStripGradient dockPaneStripGradient1 = new DockPaneStripGradient();
            TabGradient tabGradient2 = new TabGradient();
            DockPanelGradient dockPanelGradient2 = new DockPanelGradient();
            TabGradient tabGradient3 = new TabGradient();
            DockPaneStripToolWindowGradient dockPaneStripToolWindowGradient1 = new DockPaneStripToolWindowGradient();
            TabGradient tabGradient4 = new TabGradient();
            TabGradient tabGradient5 = new TabGradient();
            DockPanelGradient dockPanelGradient3 = new DockPanelGradient();
            TabGradient tabGradient6 = new TabGradient();
            TabGradient tabGradient7 = new TabGradient();
            m_DockPanel = new DockPanel();
            m_DockPanel.Theme = new VS2015LightTheme();
            m_StatusStrip = new StatusStrip();
            m_IsActiveToolStripStatusLabel = new ToolStripStatusLabel();
            m_StatusStrip.SuspendLayout();
            SuspendLayout();

            // 
            // m_DockPanel
            // 
            m_DockPanel.ActiveAutoHideContent = null;
            m_DockPanel.Dock = DockStyle.Fill;
            m_DockPanel.DockBackColor = SystemColors.Control;
            m_DockPanel.DockBottomPortion = 0.375;
            m_DockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            m_DockPanel.Location = new Point(0, 22);
            m_DockPanel.Name = "m_DockPanel";
            m_DockPanel.Size = new Size(750, 688);
            dockPanelGradient1.EndColor = SystemColors.ControlLight;
            dockPanelGradient1.StartColor = SystemColors.ControlLight;
            autoHideStripSkin1.DockStripGradient = dockPanelGradient1;
            tabGradient1.EndColor = SystemColors.Control;
            tabGradient1.StartColor = SystemColors.Control;
            tabGradient1.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin1.TabGradient = tabGradient1;
            autoHideStripSkin1.TextFont = new Font("Segoe UI", 9F);
            dockPanelSkin1.AutoHideStripSkin = autoHideStripSkin1;
            tabGradient2.EndColor = SystemColors.ControlLightLight;
            tabGradient2.StartColor = SystemColors.ControlLightLight;
            tabGradient2.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.ActiveTabGradient = tabGradient2;
            dockPanelGradient2.EndColor = SystemColors.Control;
            dockPanelGradient2.StartColor = SystemColors.Control;
            dockPaneStripGradient1.DockStripGradient = dockPanelGradient2;
            tabGradient3.EndColor = SystemColors.ControlLight;
            tabGradient3.StartColor = SystemColors.ControlLight;
            tabGradient3.TextColor = SystemColors.ControlText;
            dockPaneStripGradient1.InactiveTabGradient = tabGradient3;
            dockPaneStripSkin1.DocumentGradient = dockPaneStripGradient1;
            dockPaneStripSkin1.TextFont = new Font("Segoe UI", 9F);
            tabGradient4.EndColor = SystemColors.ActiveCaption;
            tabGradient4.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient4.StartColor = SystemColors.GradientActiveCaption;
            tabGradient4.TextColor = SystemColors.ActiveCaptionText;
            dockPaneStripToolWindowGradient1.ActiveCaptionGradient = tabGradient4;
            tabGradient5.EndColor = SystemColors.Control;
            tabGradient5.StartColor = SystemColors.Control;
            tabGradient5.TextColor = SystemColors.ControlText;
            dockPaneStripToolWindowGradient1.ActiveTabGradient = tabGradient5;
            dockPanelGradient3.EndColor = SystemColors.ControlLight;
            dockPanelGradient3.StartColor = SystemColors.ControlLight;
            dockPaneStripToolWindowGradient1.DockStripGradient = dockPanelGradient3;
            tabGradient6.EndColor = SystemColors.InactiveCaption;
            tabGradient6.LinearGradientMode = System.Drawing.Drawing2D.LinearGradientMode.Vertical;
            tabGradient6.StartColor = SystemColors.GradientInactiveCaption;
            tabGradient6.TextColor = SystemColors.InactiveCaptionText;
            dockPaneStripToolWindowGradient1.InactiveCaptionGradient = tabGradient6;
            tabGradient7.EndColor = System.Drawing.Color.Transparent;
            tabGradient7.StartColor = System.Drawing.Color.Transparent;
            tabGradient7.TextColor = SystemColors.ControlDarkDark;
            dockPaneStripToolWindowGradient1.InactiveTabGradient = tabGradient7;
            dockPaneStripSkin1.ToolWindowGradient = dockPaneStripToolWindowGradient1;
            dockPanelSkin1.DockPaneStripSkin = dockPaneStripSkin1;
            m_DockPanel.TabIndex = 5;

            // 
            // m_StatusStrip
            // 
            m_StatusStrip.BackColor = System.Drawing.Color.DarkGreen;
            m_StatusStrip.Dock = DockStyle.Top;
            m_StatusStrip.Items.AddRange(new ToolStripItem[] { m_IsActiveToolStripStatusLabel });
            m_StatusStrip.Location = new Point(0, 0);
            m_StatusStrip.Name = "m_StatusStrip";
            m_StatusStrip.Size = new Size(750, 22);
            m_StatusStrip.TabIndex = 7;
            m_StatusStrip.Text = "statusStrip1";
            // 
            // m_IsActiveToolStripStatusLabel
            // 
            m_IsActiveToolStripStatusLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            m_IsActiveToolStripStatusLabel.ForeColor = SystemColors.Window;
            m_IsActiveToolStripStatusLabel.Name = "m_IsActiveToolStripStatusLabel";
            m_IsActiveToolStripStatusLabel.Size = new Size(169, 17);
            m_IsActiveToolStripStatusLabel.Text = "This object is currently active";

            // 
            // ScriptObjectPanel
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(750, 710);
            Controls.Add(m_DockPanel);
            Controls.Add(m_StatusStrip);
            Name = "ScriptObjectPanel";
            ShowIcon = false;
            Text = "ScriptObjectPanel";
            VisibleChanged += new System.EventHandler(this.OnVisibleChanged);
            m_StatusStrip.ResumeLayout(false);
            m_StatusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private void OnVisibleChanged(object sender, EventArgs e)
        {
            if (Visible)
            {
                MScriptManager.ScriptEditor.SetCurrentScriptObjectPanel(this);
            }
            else if (MScriptManager.ScriptEditor.GetCurrentScriptObjectPanel() == this)
            {
                MScriptManager.ScriptEditor.SetCurrentScriptObjectPanel(null);
            }
        }

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
