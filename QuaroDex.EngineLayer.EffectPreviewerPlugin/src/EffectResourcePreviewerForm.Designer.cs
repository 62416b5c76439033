using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using WeifenLuo.WinFormsUI.Docking;
using UiLibrary.Controls;
using UiLibrary.Styles;
using UiLibrary.Views;

using QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Properties;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin
{
    internal partial class EffectResourcePreviewerForm
    {
        private System.ComponentModel.IContainer components;
        private DocumentViewManager mainDockPanel;
        private MenuStrip mainMenuStrip;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private ToolStripMenuItem saveToolStripMenuItem;
        private ToolStripMenuItem saveAsToolStripMenuItem;
        private ToolStripMenuItem closeToolStripMenuItem;
        private ToolStripMenuItem undoToolStripMenuItem;
        private ToolStripMenuItem redoToolStripMenuItem;
        private ToolStripMenuItem copyToolStripMenuItem;
        private ToolStripMenuItem pasteToolStripMenuItem;
        private ToolStripMenuItem effectParametersToolStripMenuItem;
        private ToolStripMenuItem aboutToolStripMenuItem;
        private ToolStrip toolStrip;
        private Slider effectSlider;
        private ToolStripControlHost effectSliderHost;
        private ToolStripButton stopButton;
        private ToolStripButton playPauseButton;
        private ToolStripButton nextPhaseButton;
        private ToolStripButton centerEffectButton;
        private ToolStripButton showGridButton;
        private ToolStripButton defaultButton;
        private ToolStripButton wireframeButton;
        private ToolStripButton textureDensityButton;
        private ToolStripButton textureDensityNoAlphaButton;
        private ToolStripButton shaderComplexityButton;
        private ToolStripButton shaderComplexityNoAlphaButton;

        private void InitializeComponent()
        {
            DockPanelSkin dockPanelSkin = new DockPanelSkin();
            AutoHideStripSkin autoHideStripSkin = new AutoHideStripSkin();
            DockPanelGradient autoHideDockStripGradient = new DockPanelGradient();
            TabGradient autoHideTabGradient = new TabGradient();
            DockPaneStripSkin dockPaneStripSkin = new DockPaneStripSkin();
            DockPaneStripGradient documentGradient = new DockPaneStripGradient();
            TabGradient documentActiveTabGradient = new TabGradient();
            DockPanelGradient documentDockStripGradient = new DockPanelGradient();
            TabGradient documentInactiveTabGradient = new TabGradient();
            DockPaneStripToolWindowGradient toolWindowGradient = new DockPaneStripToolWindowGradient();
            TabGradient toolWindowActiveCaptionGradient = new TabGradient();
            TabGradient toolWindowActiveTabGradient = new TabGradient();
            DockPanelGradient toolWindowDockStripGradient = new DockPanelGradient();
            TabGradient toolWindowInactiveCaptionGradient = new TabGradient();
            TabGradient toolWindowInactiveTabGradient = new TabGradient();

            this.mainDockPanel = new DocumentViewManager(EffectPreviewerDocumentManager.Instance);
            this.mainMenuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new ToolStripMenuItem();
            this.saveToolStripMenuItem = new ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new ToolStripMenuItem();
            this.closeToolStripMenuItem = new ToolStripMenuItem();
            this.editToolStripMenuItem = new ToolStripMenuItem();
            this.undoToolStripMenuItem = new ToolStripMenuItem();
            this.redoToolStripMenuItem = new ToolStripMenuItem();
            this.copyToolStripMenuItem = new ToolStripMenuItem();
            this.pasteToolStripMenuItem = new ToolStripMenuItem();
            this.viewToolStripMenuItem = new ToolStripMenuItem();
            this.effectParametersToolStripMenuItem = new ToolStripMenuItem();
            this.helpToolStripMenuItem = new ToolStripMenuItem();
            this.aboutToolStripMenuItem = new ToolStripMenuItem();

            this.toolStrip = new ToolStrip();
            this.toolStrip.AutoSize = false;
            this.toolStrip.Height = 25;

            this.effectSlider = new Slider(14, new float[] { 0f, 0.5f, 1f, 1.5f, 2f }, 0.1f, false)
            {
                Width = 268,
                BackColor = StyleManager.CurrentStyle.ToolStripBackColor
            };
            this.effectSlider.ValueChanged += OnEffectSliderValueChanged;
            this.effectSliderHost = new ToolStripControlHost(this.effectSlider);

            this.stopButton = new ToolStripImageButton(Resources.StopButton);
            this.stopButton.AutoSize = false;
            this.stopButton.Width = 22;
            this.stopButton.Height = 22;
            this.stopButton.Margin = new Padding(3, 0, 2, 0);
            this.stopButton.Click += OnStopButtonClick;
            this.stopButton.ToolTipText = "Stop playing effect";

            this.playPauseButton = new ToolStripImageButton(Resources.PlayButton);
            this.playPauseButton.AutoSize = false;
            this.playPauseButton.Width = 44;
            this.playPauseButton.Height = 22;
            this.playPauseButton.Margin = new Padding(1, 0, 2, 0);
            this.playPauseButton.Click += OnPlayPauseButtonClick;
            this.playPauseButton.ToolTipText = "Start or continue playing effect";

            this.nextPhaseButton = new ToolStripImageButton(Resources.NextPhaseButton);
            this.nextPhaseButton.AutoSize = false;
            this.nextPhaseButton.Width = 22;
            this.nextPhaseButton.Height = 22;
            this.nextPhaseButton.Margin = new Padding(1, 0, 2, 0);
            this.nextPhaseButton.Click += OnNextPhaseButtonClick;
            this.nextPhaseButton.ToolTipText = "Goto to the next phase";

            this.centerEffectButton = new ToolStripButton();
            this.centerEffectButton.Image = UiLibrary.Properties.Resources.Center_Effect;
            this.centerEffectButton.Click += OnCenterEffectClick;
            this.centerEffectButton.ToolTipText = "Centers the playing effect";

            this.showGridButton = new ToolStripButton();
            this.showGridButton.Image = UiLibrary.Properties.Resources.Show_Grid;
            this.showGridButton.Click += OnShowGridClick;
            this.showGridButton.ToolTipText = "Shows or hides the grid";

            this.defaultButton = new ToolStripButton();
            this.defaultButton.Image = UiLibrary.Properties.Resources.Cube_Shade;
            this.defaultButton.Click += OnSwitchToDefaultClick;
            this.defaultButton.ToolTipText = "Switch to Default view mode";

            this.wireframeButton = new ToolStripButton();
            this.wireframeButton.Image = UiLibrary.Properties.Resources.Cube_Wireframe;
            this.wireframeButton.Click += OnSwitchToWireframeClick;
            this.wireframeButton.ToolTipText = "Switch to Wireframe view mode";

            this.textureDensityButton = new ToolStripButton();
            this.textureDensityButton.Image = UiLibrary.Properties.Resources.Cube_CheckersA;
            this.textureDensityButton.Click += OnSwitchToTextureDensityClick;
            this.textureDensityButton.ToolTipText = "Switch to Texture Density view mode";

            this.textureDensityNoAlphaButton = new ToolStripButton();
            this.textureDensityNoAlphaButton.Image = UiLibrary.Properties.Resources.Cube_Checkers;
            this.textureDensityNoAlphaButton.Click += OnSwitchToTextureDensityNoAlphaClick;
            this.textureDensityNoAlphaButton.ToolTipText = "Switch to Texture Density view mode without alpha blending or additive objects";

            this.shaderComplexityButton = new ToolStripButton();
            this.shaderComplexityButton.Image = UiLibrary.Properties.Resources.Cube_NormalShadeA;
            this.shaderComplexityButton.Click += OnSwitchToShaderComplexityClick;
            this.shaderComplexityButton.ToolTipText = "Switch to Shader Complexity view mode";

            this.shaderComplexityNoAlphaButton = new ToolStripButton();
            this.shaderComplexityNoAlphaButton.Image = UiLibrary.Properties.Resources.Cube_NormalShade;
            this.shaderComplexityNoAlphaButton.Click += OnSwitchToShaderComplexityNoAlphaClick;
            this.shaderComplexityNoAlphaButton.ToolTipText = "Switch to Shader Complexity view mode without alpha blending or additive objects";

            this.mainMenuStrip.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();

            // mainMenuStrip
            this.mainMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.fileToolStripMenuItem,
                this.editToolStripMenuItem,
                this.viewToolStripMenuItem,
                this.helpToolStripMenuItem});
            this.mainMenuStrip.Location = new Point(0, 0);
            this.mainMenuStrip.Name = "mainMenuStrip";
            this.mainMenuStrip.Size = new Size(1264, 24);
            this.mainMenuStrip.TabIndex = 2;
            this.mainMenuStrip.Text = "mainMenuStrip";

            // fileToolStripMenuItem
            this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.saveToolStripMenuItem,
                this.saveAsToolStripMenuItem,
                this.closeToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new Size(37, 20);
            this.fileToolStripMenuItem.Text = "&File";

            // saveToolStripMenuItem
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.S;
            this.saveToolStripMenuItem.Size = new Size(193, 22);
            this.saveToolStripMenuItem.Text = "&Save";
            this.saveToolStripMenuItem.Click += SaveToolStripMenuItemClick;

            // saveAsToolStripMenuItem
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            this.saveAsToolStripMenuItem.Size = new Size(193, 22);
            this.saveAsToolStripMenuItem.Text = "Save &As";
            this.saveAsToolStripMenuItem.Click += SaveAsToolStripMenuItemClick;

            // closeToolStripMenuItem
            this.closeToolStripMenuItem.Name = "closeToolStripMenuItem";
            this.closeToolStripMenuItem.ShortcutKeys = Keys.Alt | Keys.F4;
            this.closeToolStripMenuItem.Size = new Size(193, 22);
            this.closeToolStripMenuItem.Text = "&Close";
            this.closeToolStripMenuItem.Click += CloseToolStripMenuItemClick;

            // editToolStripMenuItem
            this.editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.undoToolStripMenuItem,
                this.redoToolStripMenuItem,
                this.copyToolStripMenuItem,
                this.pasteToolStripMenuItem});
            this.editToolStripMenuItem.Name = "editToolStripMenuItem";
            this.editToolStripMenuItem.Size = new Size(39, 20);
            this.editToolStripMenuItem.Text = "&Edit";
            this.editToolStripMenuItem.DropDownOpening += EditToolStripMenuItemDropDownOpening;

            // undoToolStripMenuItem
            this.undoToolStripMenuItem.Name = "undoToolStripMenuItem";
            this.undoToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Z;
            this.undoToolStripMenuItem.Size = new Size(144, 22);
            this.undoToolStripMenuItem.Text = "&Undo";
            this.undoToolStripMenuItem.Click += UndoToolStripMenuItemClick;

            // redoToolStripMenuItem
            this.redoToolStripMenuItem.Name = "redoToolStripMenuItem";
            this.redoToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.Y;
            this.redoToolStripMenuItem.Size = new Size(144, 22);
            this.redoToolStripMenuItem.Text = "&Redo";
            this.redoToolStripMenuItem.Click += RedoToolStripMenuItemClick;

            // copyToolStripMenuItem
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.C;
            this.copyToolStripMenuItem.Size = new Size(144, 22);
            this.copyToolStripMenuItem.Text = "&Copy";
            this.copyToolStripMenuItem.Click += CopyToolStripMenuItemClick;

            // pasteToolStripMenuItem
            this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
            this.pasteToolStripMenuItem.ShortcutKeys = Keys.Control | Keys.V;
            this.pasteToolStripMenuItem.Size = new Size(144, 22);
            this.pasteToolStripMenuItem.Text = "&Paste";
            this.pasteToolStripMenuItem.Click += PasteToolStripMenuItemClick;

            // viewToolStripMenuItem
            this.viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.effectParametersToolStripMenuItem});
            this.viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            this.viewToolStripMenuItem.Size = new Size(44, 20);
            this.viewToolStripMenuItem.Text = "&View";

            // effectParametersToolStripMenuItem
            this.effectParametersToolStripMenuItem.CheckOnClick = true;
            this.effectParametersToolStripMenuItem.Name = "effectParametersToolStripMenuItem";
            this.effectParametersToolStripMenuItem.Size = new Size(143, 22);
            this.effectParametersToolStripMenuItem.Text = "&Effect parameters";
            this.effectParametersToolStripMenuItem.Click += EffectParametersToolStripMenuItemClick;

            // helpToolStripMenuItem
            this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new Size(44, 20);
            this.helpToolStripMenuItem.Text = "&Help";

            // aboutToolStripMenuItem
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new Size(116, 22);
            this.aboutToolStripMenuItem.Text = "&About...";
            this.aboutToolStripMenuItem.Click += AboutToolStripMenuItemClick;

            // toolStrip
            this.toolStrip.Items.Add(this.stopButton);
            this.toolStrip.Items.Add(this.playPauseButton);
            this.toolStrip.Items.Add(this.nextPhaseButton);
            this.toolStrip.Items.Add(new ToolStripSeparator());
            this.toolStrip.Items.Add(this.effectSliderHost);
            this.toolStrip.Items.Add(new ToolStripSeparator());
            this.toolStrip.Items.Add(this.centerEffectButton);
            this.toolStrip.Items.Add(this.showGridButton);
            this.toolStrip.Items.Add(new ToolStripSeparator());
            this.toolStrip.Items.Add(this.defaultButton);
            this.toolStrip.Items.Add(this.wireframeButton);
            this.toolStrip.Items.Add(this.textureDensityButton);
            this.toolStrip.Items.Add(this.textureDensityNoAlphaButton);
            this.toolStrip.Items.Add(this.shaderComplexityButton);
            this.toolStrip.Items.Add(this.shaderComplexityNoAlphaButton);

            // mainDockPanel
            this.mainDockPanel.ActiveAutoHideContent = null;
            this.mainDockPanel.Dock = DockStyle.Fill;
            this.mainDockPanel.DockBackColor = SystemColors.Control;
            this.mainDockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            this.mainDockPanel.Location = new Point(0, 0);
            this.mainDockPanel.Margin = new Padding(5);
            this.mainDockPanel.Name = "mainDockPanel";
            this.mainDockPanel.Size = new Size(694, 456);
            autoHideDockStripGradient.EndColor = SystemColors.ControlLight;
            autoHideDockStripGradient.StartColor = SystemColors.ControlLight;
            autoHideStripSkin.DockStripGradient = autoHideDockStripGradient;
            autoHideTabGradient.EndColor = SystemColors.Control;
            autoHideTabGradient.StartColor = SystemColors.Control;
            autoHideTabGradient.TextColor = SystemColors.ControlDarkDark;
            autoHideStripSkin.TabGradient = autoHideTabGradient;
            autoHideStripSkin.TextFont = new Font("Segoe UI", 9F);
            dockPanelSkin.AutoHideStripSkin = autoHideStripSkin;
            documentActiveTabGradient.EndColor = SystemColors.ControlLightLight;
            documentActiveTabGradient.StartColor = SystemColors.ControlLightLight;
            documentActiveTabGradient.TextColor = SystemColors.ControlText;
            documentGradient.ActiveTabGradient = documentActiveTabGradient;
            documentDockStripGradient.EndColor = SystemColors.Control;
            documentDockStripGradient.StartColor = SystemColors.Control;
            documentGradient.DockStripGradient = documentDockStripGradient;
            documentInactiveTabGradient.EndColor = SystemColors.ControlLight;
            documentInactiveTabGradient.StartColor = SystemColors.ControlLight;
            documentInactiveTabGradient.TextColor = SystemColors.ControlText;
            documentGradient.InactiveTabGradient = documentInactiveTabGradient;
            dockPaneStripSkin.DocumentGradient = documentGradient;
            dockPaneStripSkin.TextFont = new Font("Segoe UI", 9F);
            toolWindowActiveCaptionGradient.EndColor = SystemColors.ActiveCaption;
            toolWindowActiveCaptionGradient.LinearGradientMode = LinearGradientMode.Vertical;
            toolWindowActiveCaptionGradient.StartColor = SystemColors.GradientActiveCaption;
            toolWindowActiveCaptionGradient.TextColor = SystemColors.ActiveCaptionText;
            toolWindowGradient.ActiveCaptionGradient = toolWindowActiveCaptionGradient;
            toolWindowActiveTabGradient.EndColor = SystemColors.Control;
            toolWindowActiveTabGradient.StartColor = SystemColors.Control;
            toolWindowActiveTabGradient.TextColor = SystemColors.ControlText;
            toolWindowGradient.ActiveTabGradient = toolWindowActiveTabGradient;
            toolWindowDockStripGradient.EndColor = SystemColors.ControlLight;
            toolWindowDockStripGradient.StartColor = SystemColors.ControlLight;
            toolWindowGradient.DockStripGradient = toolWindowDockStripGradient;
            toolWindowInactiveCaptionGradient.EndColor = SystemColors.InactiveCaption;
            toolWindowInactiveCaptionGradient.LinearGradientMode = LinearGradientMode.Vertical;
            toolWindowInactiveCaptionGradient.StartColor = SystemColors.GradientInactiveCaption;
            toolWindowInactiveCaptionGradient.TextColor = SystemColors.InactiveCaptionText;
            toolWindowGradient.InactiveCaptionGradient = toolWindowInactiveCaptionGradient;
            toolWindowInactiveTabGradient.EndColor = Color.Transparent;
            toolWindowInactiveTabGradient.StartColor = Color.Transparent;
            toolWindowInactiveTabGradient.TextColor = SystemColors.ControlDarkDark;
            toolWindowGradient.InactiveTabGradient = toolWindowInactiveTabGradient;
            dockPaneStripSkin.ToolWindowGradient = toolWindowGradient;
            dockPanelSkin.DockPaneStripSkin = dockPaneStripSkin;
            this.mainDockPanel.TabIndex = 0;

            // EffectResourcePreviewerForm
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(694, 456);
            this.Controls.Add(this.mainDockPanel);
            this.Controls.Add(this.toolStrip);
            this.Controls.Add(this.mainMenuStrip);
            this.MainMenuStrip = this.mainMenuStrip;
            this.Name = "EffectResourcePreviewerForm";
            this.Text = "EffectResourcePreviewerForm";
            this.mainMenuStrip.ResumeLayout(false);
            this.mainMenuStrip.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
