/*
 * Hosts one effect preview in a window with a docking panel, a menu bar and a playback toolbar,
 * and sends menu and toolbar actions to the active effect view. The constructor builds the
 * controls and then opens a single effect document, its view and a right-docked parameters pane.
 * Most handlers look up the active document as an EffectInstanceView, change it, and then call
 * UpdateToolStripButtons so the buttons show that view's state again. The title is rebuilt from
 * the first view's document, cut down to fit the caption bar, whenever the size, the modified flag
 * or the parameters change. Mouse-wheel input is routed to the parameters pane first, then the
 * speed slider, then the active view.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using WeifenLuo.WinFormsUI.Docking;
using DortaLor;
using AlnoTix;
using UiLibrary;
using UiLibrary.Controls;
using UiLibrary.Documents;
using UiLibrary.Styles;
using UiLibrary.Views;

using QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Documents;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Properties;
using QuaroDex.EngineLayer.EffectPreviewerPlugin.Views;


using DockContent = QuaroDex.EngineLayer.EffectPreviewerPlugin.Controls.EffectParameters.DockContent;

namespace QuaroDex.EngineLayer.EffectPreviewerPlugin
{
    internal partial class EffectResourcePreviewerForm : Form, IUpdateable
    {
        /// <summary>
        /// Side pane with the effect's parameters; it is created only in Initialize, and only when
        /// a document could be created, so members that use it assume that happened.
        /// </summary>
        private DockContent effectParameters;

        public EffectResourcePreviewerForm(EffectResource resource)
        {
            // Controls must exist before Initialize, because Initialize styles them and docks the
            // document and parameter panes into mainDockPanel.
            InitializeComponent();
            this.Initialize(resource);
        }

        /// <summary>
        /// Per-frame tick: passes the time values on to every docked EffectInstanceView and skips
        /// views of any other type.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            if (mainDockPanel != null)
            {
                mainDockPanel.Views.ForEach(v =>
                {
                    EffectInstanceView view = v as EffectInstanceView;
                    if (view != null)
                    {
                        view.Update(currentTime, deltaTime);
                    }
                });
            }
        }

        /// <summary>
        /// Re-applies parameter edits: each document rebuilds its effect, the parameter pane
        /// redraws, and the title and Edit menu are brought up to date, since a parameter change
        /// can alter the modified flag and the undo list.
        /// </summary>
        public void RefreshEffectParameters()
        {
            // Every docked view's working document must be an EffectInstanceDocument, because Cast
            // throws on any other type.
            this.mainDockPanel.Views.Select(v => v.WorkingDocument).Cast<EffectInstanceDocument>().ToList().ForEach(doc =>
            {
                doc.RefreshEffect();
            });

            this.effectParameters.UpdateControl();

            // Name is kept equal to the caption text, so both always show the same shortened
            // title.
            Text = Name = GetTitleName();

            this.UpdateEditMenuItems();
            this.UpdateToolStripButtons();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                components = null;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets up theme, icon and events, then opens the given resource in a new document view
        /// with the parameter pane docked at its right.
        /// </summary>
        void Initialize(EffectResource resource)
        {
            this.InitColorTheme();
            
            this.Icon = Resources.FXTool_Icon;

            MainMenuStrip.Click += (s, args) => { MainMenuStrip.Focus(); };

            FormClosing += OnEffectResourcePreviewerFormFormClosing;

            // The "fxi" key selects which kind of document the manager creates; the result is cast
            // to EffectInstanceDocument, and a null result leaves the form with no view and no
            // parameter pane.
            EffectInstanceDocument document = (EffectInstanceDocument)EffectPreviewerDocumentManager.Instance.NewDocument("fxi");
            if (document != null)
            {
                document.EffectResourceInstance = resource;
                DocumentView docView = document.CreateView();
                docView.Show(mainDockPanel, DockState.Document);
                // The view has to be in Views before GetTitleName runs, because GetTitleName
                // throws when the list is empty.
                mainDockPanel.Views.Add(docView);

                this.Text = Name = GetTitleName();

                // The title gains or loses its " *" marker and the undo/redo entries change
                // whenever the document's modified state flips.
                document.ModifiedStatusChanged += DocOnModifiedStatusChanged;

                // change form title if form size is changed
                this.SizeChanged += (sender, args) => { Text = Name = GetTitleName(); };

                this.UpdateToolStripButtons();

                effectParameters = new DockContent();
                // Keeps the View menu check mark matching the pane, including when the pane is
                // hidden from its own close button rather than from the menu.
                effectParameters.VisibleChanged += (sender, args) =>
                    {
                        effectParametersToolStripMenuItem.Checked = !effectParameters.IsHidden;
                    };
                // Wheel events are forwarded only while the pane floats in its own window; the
                // client point is turned into a screen point so the plugin's handler can hit-test
                // it.
                effectParameters.MouseWheel += (sender, args) =>
                    {
                        if (effectParameters.DockState == DockState.Float)
                        {
                            EffectPreviewerPlugin plugin = MacrosHelper.GetPlugin<EffectPreviewerPlugin>();
                            if (plugin != null)
                            {
                                plugin.MouseWheelHandler(effectParameters.PointToScreen(args.Location), args.Delta);
                            }
                        }
                    };
                // Docked only after the document view is shown, so it sits to the right of the
                // document area.
                effectParameters.Show(mainDockPanel, DockState.DockRight);
            }
        }

        private void DocOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
        {
            this.Text = this.Name = GetTitleName();

            this.UpdateEditMenuItems();
        }

        /// <summary>
        /// Replaces the designer's system-colour skin with the current style's colours; it runs
        /// before any document is docked.
        /// </summary>
        private void InitColorTheme()
        {
            this.MainMenuStrip.Renderer = DarkThemeRenderer.Instance;
            this.toolStrip.Renderer = DarkThemeRenderer.Instance;
            this.toolStrip.GripStyle = ToolStripGripStyle.Hidden;

            this.BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;

            // dock panel gradients
            this.mainDockPanel.DockBackColor = StyleManager.CurrentStyle.EffectEditorBackColor;

            // The chained assignment gives both gradient ends the same colour, so document tabs
            // draw as one flat colour and not as a gradient.
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.StartColor =
                mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.EndColor =
                StyleManager.CurrentStyle.EffectTabBackColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.ActiveTabGradient.TextColor =
                StyleManager.CurrentStyle.SelectedTextForeColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.StartColor =
                mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.EndColor =
                StyleManager.CurrentStyle.EffectTabBackColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.InactiveTabGradient.TextColor =
                StyleManager.CurrentStyle.TextForeColor;
            
            // Only the strip behind the document tabs keeps a real gradient, going top to bottom
            // from the begin colour to the end colour.
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.LinearGradientMode = LinearGradientMode.Vertical;
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.StartColor =
                StyleManager.CurrentStyle.EffectTabsPanelGradientBeginColor;
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.DocumentGradient.DockStripGradient.EndColor =
                StyleManager.CurrentStyle.EffectTabsPanelGradientEndColor;


            // tool window gradients
            var toolWindowActiveCaptionGradient = this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient;
            var toolWindowInactiveCaptionGradient = this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient;

            // Caption bars of tool windows such as the parameter pane fade vertically; active and
            // inactive captions share an end colour and differ only in their begin colour.
            toolWindowActiveCaptionGradient.LinearGradientMode = toolWindowInactiveCaptionGradient.LinearGradientMode = LinearGradientMode.Vertical;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.StartColor = 
                StyleManager.CurrentStyle.InactiveSubWindowHeaderGradientBeginColor;
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.StartColor =
                StyleManager.CurrentStyle.ActiveSubWindowHeaderGradientBeginColor;
            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.EndColor =
                this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.EndColor =
                StyleManager.CurrentStyle.SubWindowHeaderGradientEndColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveCaptionGradient.TextColor =
                this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveCaptionGradient.TextColor =
                StyleManager.CurrentStyle.SelectedTextForeColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.StartColor =
                this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.DockStripGradient.EndColor =
                StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;

            var activeTabGradient = this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient;
            var inactiveTabGradient = this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient;
            // Both locals refer to the ActiveTabGradient object, so this chain gives
            // SubWindowTabBackColor to its start and end and to both ends of InactiveTabGradient.
            activeTabGradient.StartColor = inactiveTabGradient.EndColor =
                this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.StartColor =
                    this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.EndColor =
                    StyleManager.CurrentStyle.SubWindowTabBackColor;

            this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.ActiveTabGradient.TextColor =
                this.mainDockPanel.Theme.Skin.DockPaneStripSkin.ToolWindowGradient.InactiveTabGradient.TextColor =
                    StyleManager.CurrentStyle.TextForeColor;

            this.mainDockPanel.Theme.Skin.AutoHideStripSkin.DockStripGradient.StartColor =
                this.mainDockPanel.Theme.Skin.AutoHideStripSkin.DockStripGradient.EndColor =
                StyleManager.CurrentStyle.SubWindowTabsPanelBackColor;

            this.mainDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.StartColor = this.mainDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.EndColor =
                StyleManager.CurrentStyle.SubWindowTabBackColor;
            this.mainDockPanel.Theme.Skin.AutoHideStripSkin.TabGradient.TextColor = StyleManager.CurrentStyle.TextForeColor;
        }
        
        /// <summary>
        /// When the user closes the form, every view is asked to close, and the close is cancelled
        /// if any view is still listed afterwards; a close caused by the owner form closing skips
        /// this step.
        /// </summary>
        private void OnEffectResourcePreviewerFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.FormOwnerClosing)
            {
                this.mainDockPanel.Views.ForEach(v =>
                {
                    v.Close();
                });

                // A view that stays in Views, for example one whose close was refused, keeps the
                // whole form open.
                e.Cancel = this.mainDockPanel.Views.Count != 0;
            }
        }

        /// <summary>
        /// Builds the caption from the first view's document name plus " *" when modified, dropping
        /// characters from the end until it fits the width left between the icon and the caption
        /// buttons.
        /// </summary>
        private string GetTitleName()
        {
            if (this.mainDockPanel.Views.Count == 0 || this.mainDockPanel.Views[0] == null)
            {
                // Callers must only ask for a title once a view has been added; an empty list or a
                // null first entry ends in an exception, not in a default title.
                throw new NullReferenceException("There is no EffectInstanceView");
            }
            Document document = this.mainDockPanel.Views[0].WorkingDocument;
            string counterText = document.Name;
            if (document.IsModified)
            {
                counterText += " *";
            }

            // Before the form has a size, 400 pixels is used as the caption width.
            int width = (!ClientSize.IsEmpty ? ClientSize.Width - GetElementsSize() : 400);
            // Worked example: a 694-pixel client width minus 140 pixels of buttons and icon gives
            // width 554, and taking off the 3 + 8 pixel margins leaves 543 pixels for the text.
            int w = width - 3 /*left margin*/ - 8 /*right margin*/;

            System.Drawing.Size size = TextRenderer.MeasureText(counterText, System.Drawing.SystemFonts.CaptionFont);
            if (size.Width > w)
            {
                int counter = 1;
                do
                {
                    // Each pass takes one more character off the end of the name: for "Blast",
                    // pass 1 tries "Blas…", pass 2 "Bla…", and so on.
                    counterText = document.Name.Substring(0, document.Name.Length - (counter)); 
                    // The ellipsis is added only when the caption area is wider than 40 pixels;
                    // below that the cut name is shown bare.
                    if (width > 40)
                    {
                        counterText += "…";
                    }
                    if (document.IsModified)
                    {
                        counterText += " *";
                    }
                    counter++;

                    size = TextRenderer.MeasureText(counterText, System.Drawing.SystemFonts.CaptionFont);
                }
                while (size.Width > w && counter <= document.Name.Length);
            }

            return counterText;
        }

        /// <summary>
        /// Adds up the caption-bar width taken by the close, minimise and maximise buttons the
        /// current visual style defines, plus the form icon when it is shown; for example three
        /// 36-pixel buttons and a 32-pixel icon give 140.
        /// </summary>
        private int GetElementsSize()
        {
            double s = 0;
            if (VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.CloseButton.Normal))
            {
                // WindowCaptionButtonWidth comes from the WPF SystemParameters class, which is why
                // the sum is kept as a double and truncated at the end.
                s += SystemParameters.WindowCaptionButtonWidth;
            }

            if (MinimizeBox && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.MinButton.Normal))
            {
                s += SystemParameters.WindowCaptionButtonWidth;
            }

            if (MaximizeBox && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Window.MaxButton.Normal))
            {
                s += SystemParameters.WindowCaptionButtonWidth;
            }

            if (ShowIcon)
            {
                s += Icon.Width;
            }

            return (int)s;
        }

        /// <summary>
        /// Rebuilds the Undo/Redo entries from the active document's command history; both start
        /// disabled with bare labels, so nothing from an earlier document is left over.
        /// </summary>
        private void UpdateEditMenuItems()
        {
            undoToolStripMenuItem.Text = "&Undo";
            undoToolStripMenuItem.Enabled = false;
            redoToolStripMenuItem.Text = "&Redo";
            redoToolStripMenuItem.Enabled = false;

            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                string undoCommandName = view.WorkingDocument.Commands.UndoCommandName;
                string redoCommandName = view.WorkingDocument.Commands.RedoCommandName;
                if (!String.IsNullOrEmpty(undoCommandName))
                {
                    undoToolStripMenuItem.Enabled = true;
                    // The label shows the command to be undone, e.g. "&Undo" becomes "&Undo Move"
                    // when UndoCommandName is "Move".
                    undoToolStripMenuItem.Text += " " + undoCommandName;
                }
                if (!String.IsNullOrEmpty(redoCommandName))
                {
                    redoToolStripMenuItem.Enabled = true;
                    redoToolStripMenuItem.Text += " " + redoCommandName;
                }

                EffectInstanceDocument document = view.WorkingDocument as EffectInstanceDocument;
                // Copy and Paste are only updated for effect documents; for other document types
                // they keep whatever state they had before.
                if (document != null)
                {
                    this.copyToolStripMenuItem.Enabled = document.CanCopy;
                    this.pasteToolStripMenuItem.Enabled = document.CanPaste;
                }
            }
        }

        /// <summary>
        /// Hit-tests a screen point and gives the wheel step to the first match, in the order
        /// parameter pane, speed slider, active effect view; only one target gets each event.
        /// </summary>
        public void MouseWheelHandler(System.Drawing.Point screenPoint, int delta)
        {
            bool wasHandled = false;
            if (effectParameters != null)
            {
                // The test uses the pane's display rectangle with the point turned into the pane's
                // client coordinates.
                if (effectParameters.Pane.DisplayRectangle.Contains(this.effectParameters.PointToClient(screenPoint)))
                {
                    this.effectParameters.MouseWheelHandler(this.effectParameters.PointToClient(screenPoint), delta);
                    wasHandled = true;
                }
            }

            if (wasHandled == false)
            {
                if (this.effectSlider.DisplayRectangle.Contains(this.effectSlider.PointToClient(screenPoint)))
                {
                    this.effectSlider.OnMouseWheel(this.effectSlider.PointToClient(screenPoint), delta);
                    wasHandled = true;
                }
            }

            if (wasHandled == false)
            {
                // The fallback needs no hit test: any wheel event not taken above goes to the
                // active effect view, which gets the screen point unchanged.
                EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
                if (activeInstance != null)
                {
                    activeInstance.MouseWheelHandler(screenPoint, delta);
                }
            }
        }

        #region Menu/Toolbar Event Handlers

        private void SaveToolStripMenuItemClick(object sender, EventArgs e)
        {
            mainDockPanel.SaveDocument();
        }

        private void SaveAsToolStripMenuItemClick(object sender, EventArgs e)
        {
            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                EffectInstanceDocument document = (EffectInstanceDocument)view.WorkingDocument;
                // The dialog is seeded with the current name and a suggested new name made by
                // adding "_000", e.g. "Blast" suggests "Blast_000"; the document is saved only
                // when the dialog returns OK.
                using (CreateNewFromSelectedResourcePanel dlg = new CreateNewFromSelectedResourcePanel(document.Name, document.Name + "_000"))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        document.SaveAs(dlg.NewResourceName);
                    }
                }
            }
        }

        private void CloseToolStripMenuItemClick(object sender, EventArgs e)
        {
            Close();
        }

        private void EditToolStripMenuItemDropDownOpening(object sender, EventArgs e)
        {
            // Labels and enabled states are recomputed each time the menu opens, so they follow
            // the document that is active at that moment.
            UpdateEditMenuItems();
        }

        private void UndoToolStripMenuItemClick(object sender, EventArgs e)
        {
            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                view.WorkingDocument.Commands.Undo();
            }
        }

        private void RedoToolStripMenuItemClick(object sender, EventArgs e)
        {
            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                view.WorkingDocument.Commands.Redo();
            }
        }

        private void CopyToolStripMenuItemClick(object sender, EventArgs e)
        {
            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                ((EffectInstanceDocument)view.WorkingDocument).Copy();
            }
        }

        private void PasteToolStripMenuItemClick(object sender, EventArgs e)
        {
            DocumentView view = this.mainDockPanel.ActiveDocument as DocumentView;
            if (view != null && view.WorkingDocument != null)
            {
                ((EffectInstanceDocument)view.WorkingDocument).Paste();
            }
        }

        /// <summary>
        /// The item's CheckOnClick has already flipped its check mark; the pane's VisibleChanged
        /// handler then sets it again from the pane's real hidden state.
        /// </summary>
        private void EffectParametersToolStripMenuItemClick(object sender, EventArgs e)
        {
            if (effectParameters.IsHidden)
            {
                effectParameters.Show();
                // Showing the pane can take the focus, so the active document view is activated
                // again after it.
                if (mainDockPanel.ActiveDocument != null && mainDockPanel.ActiveDocument.DockHandler != null)
                {
                    mainDockPanel.ActiveDocument.DockHandler.Activate();
                }
            }
            else
            {
                effectParameters.Hide();
            }
        }

        private void AboutToolStripMenuItemClick(object sender, EventArgs e)
        {
            using (AboutBox dlg = new AboutBox())
            {
                dlg.ShowDialog();
            }
        }

        /// <summary>
        /// Each view-mode handler only sets its flag on the active view and then reads every mode
        /// flag back through UpdateToolStripButtons, so the checked buttons show what the view
        /// reports.
        /// </summary>
        private void OnSwitchToDefaultClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsDefaultViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        private void OnSwitchToWireframeClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsWireframeViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        private void OnSwitchToTextureDensityClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsTextureDensityViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        private void OnSwitchToTextureDensityNoAlphaClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsTextureDensityNoAlphaViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        private void OnSwitchToShaderComplexityClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsShaderComplexityViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        private void OnSwitchToShaderComplexityNoAlphaClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.IsShaderComplexityNoAlphaViewMode = true;
                this.UpdateToolStripButtons();
            }
        }

        /// <summary>
        /// Copies the active view's playback, grid, view-mode and speed state onto the toolbar; it
        /// does nothing when the active document is not an effect view.
        /// </summary>
        private void UpdateToolStripButtons()
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                toolStrip.SuspendLayout();
                // Stop works in both the playing and paused states; Next Phase only while playing.
                stopButton.Enabled = activeInstance.IsPlaying || activeInstance.IsPaused;
                // One button does play and pause, so its image and tooltip show the action the
                // next click will take.
                playPauseButton.Image = activeInstance.IsPlaying ? Resources.PauseButton : Resources.PlayButton;
                playPauseButton.ToolTipText = activeInstance.IsPlaying ? "Pause playing effect" :
                    "Start or continue playing effect";
                playPauseButton.Invalidate();
                nextPhaseButton.Enabled = activeInstance.IsPlaying;
                showGridButton.Checked = activeInstance.IsGridVisible;

                defaultButton.Checked = activeInstance.IsDefaultViewMode;
                wireframeButton.Checked = activeInstance.IsWireframeViewMode;
                textureDensityButton.Checked = activeInstance.IsTextureDensityViewMode;
                textureDensityNoAlphaButton.Checked = activeInstance.IsTextureDensityNoAlphaViewMode;
                shaderComplexityButton.Checked = activeInstance.IsShaderComplexityViewMode;
                shaderComplexityNoAlphaButton.Checked = activeInstance.IsShaderComplexityNoAlphaViewMode;

                // The slider is set from the view's time scale so that switching between views
                // shows that view's speed.
                this.effectSlider.Value = activeInstance.TimeScaleFactor;
                toolStrip.ResumeLayout(true);
            }
        }

        private void OnCenterEffectClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.SetupInitialCameraLocation();
            }
        }

        private void OnShowGridClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                // Toggles the grid on the view, then the button's checked state is read back from
                // the view.
                activeInstance.IsGridVisible = !activeInstance.IsGridVisible;
                this.UpdateToolStripButtons();
            }
        }

        private void OnStopButtonClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.Stop();
                this.UpdateToolStripButtons();
            }
        }

        private void OnPlayPauseButtonClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                // Starts or resumes from paused or stopped; in any other state the click pauses.
                if (activeInstance.IsPaused || activeInstance.IsStopped)
                {
                    activeInstance.Play();
                }
                else
                {
                    activeInstance.Pause();
                }
                this.UpdateToolStripButtons();
            }
        }

        private void OnNextPhaseButtonClick(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                // Advance moves the effect to its next phase; the buttons are refreshed afterwards
                // because the play state may have changed.
                activeInstance.Advance();
                this.UpdateToolStripButtons();
            }
        }

        /// <summary>
        /// Slider moves are written straight to the active view's TimeScaleFactor; the slider is
        /// set up in InitializeComponent with marks at 0, 0.5, 1, 1.5 and 2.
        /// </summary>
        private void OnEffectSliderValueChanged(object sender, EventArgs e)
        {
            EffectInstanceView activeInstance = this.mainDockPanel.ActiveDocument as EffectInstanceView;
            if (activeInstance != null)
            {
                activeInstance.TimeScaleFactor = this.effectSlider.Value;
            }
        }

        #endregion
    }
}
