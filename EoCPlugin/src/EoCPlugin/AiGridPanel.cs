/*
 * Runs a dockable editor panel that turns button clicks into load, save, checkout, clear and
 * generation requests on the AiGridManager and MaterialGridManager singletons, and keeps a checked
 * list of texture layers in step with the layers those managers report as visible. The Movement,
 * Vision and Projectiles radio buttons pick which set of merged, generated, painted and dynamic
 * layers the list and the Allow and Block tile types refer to. Generation runs on a
 * BackgroundWorker while RunTask blocks behind a modal progress dialog; visuals are cleared before
 * the worker starts and rebuilt after it ends. The read-only flag set by SetReadonly gates every
 * editing action and decides whether the paint interaction modes are registered.
 */
using System;
using EoCPlugin;
using AlnoTix;
using EditorFramework.Interfaces;

namespace EoCPlugin
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;
    using ETextureLayer = eoc.AiGridVisual.ETextureLayer;


    public partial class AiGridPanel : DockContent, IToolPanel
    {
        /// <summary>
        /// Bitmask tested with a bitwise AND against the current tile type in
        /// selectedTileType_Changed; any overlapping bit makes the shared surface layer visible.
        /// </summary>
        private static readonly ETileType SurfaceTileTypes = unchecked((ETileType)0xFE07F030);

        /// <summary>
        /// Picks which grid ShowCorrectGrid turns on; the Load handler also checks m_ShowAi, so
        /// both start on the AI grid.
        /// </summary>
        private EVisibleGrid m_VisibleGrid = EVisibleGrid.AiGrid;
        /// <summary>
        /// Assigned by RunTask before RunWorkerAsync and read by worker_DoWork on the worker
        /// thread, so it must be set before the worker starts.
        /// </summary>
        private EAiTask m_CurrentTask;
        /// <summary>
        /// Reset to null by RunTask and filled from RunWorkerCompleted; when it is non-null after a
        /// task, RunTask does not queue a save.
        /// </summary>
        private Exception m_TaskError;

        /// <summary>
        /// Registered and unregistered as one group with the interaction mode service; filled
        /// through AddAiIMode in the constructor.
        /// </summary>
        private List<IInteractionMode> m_AiIModes;

        private AiPaintInteractionMode m_AiPaintInteractionMode;
        private AiSelectRegenerateInteractionMode m_AiSelectRegenerateInteractionMode;

        /// <summary>
        /// One dialog is reused for every task; RunTask resets it each time.
        /// </summary>
        ProgressDialog progressDialog;

        /// <summary>
        /// True when the grid may not be edited; every editing click handler checks it, and
        /// VisibleChanged leaves the paint modes unregistered while it is set.
        /// </summary>
        private bool m_ReadOnly;
        private System.Windows.Forms.Button m_GenerateMaterialGridBtn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton m_HideGrids;
        private System.Windows.Forms.ComboBox AiTileTypeComboBox;
        private System.Windows.Forms.RadioButton m_ShowMaterialGrid;
        private System.Windows.Forms.RadioButton m_ShowAi;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btn_PartialGenerate;
        private System.Windows.Forms.RadioButton m_GridProjectiles;
        private System.Windows.Forms.RadioButton m_GridVision;
        private System.Windows.Forms.RadioButton m_GridMovement;
        private AlnoTix.GuiToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btn_Save;
        private System.Windows.Forms.ToolStripButton btn_Load;
        private System.Windows.Forms.Button btn_Generate;
        private System.Windows.Forms.CheckedListBox lstLayers;
        private Image m_Icon;
        private System.Windows.Forms.Button btn_ClearPainted;
        private System.Windows.Forms.Button btn_ClearSurfaces;
        private System.ComponentModel.BackgroundWorker worker;
        private System.Windows.Forms.ToolStripButton tsbCheckout;
        private System.Windows.Forms.Button btn_SeedFill;

        /// <summary>
        /// Builds the controls, the progress dialog and both interaction modes, which are bound to
        /// the framework's render form and added to m_AiIModes for later registration.
        /// </summary>
        public AiGridPanel()
        {
            this.Hide();

            InitializeComponent();
            progressDialog = new ProgressDialog();

            m_AiIModes = new List<IInteractionMode>();

            var renderForm = ToolFramework.Instance.RenderForm;
            m_AiPaintInteractionMode = new AiPaintInteractionMode(renderForm);
            this.AddAiIMode(m_AiPaintInteractionMode);

            m_AiSelectRegenerateInteractionMode = new AiSelectRegenerateInteractionMode(renderForm);
            this.AddAiIMode(m_AiSelectRegenerateInteractionMode);

            this.HideOnClose = true;
        }

        /// <summary>
        /// Enables or disables every editing button at once, then either registers the mode list
        /// under the "Tools" toolbar group and activates painting, or unregisters it and
        /// deactivates painting. Called with !CanEdit() after a load and with false after a
        /// successful checkout.
        /// </summary>
        public void SetReadonly(bool readOnly)
        {
            m_ReadOnly = readOnly;
            btn_ClearPainted.Enabled = !readOnly;
            btn_ClearSurfaces.Enabled = !readOnly;
            btn_Generate.Enabled = !readOnly;
            btn_PartialGenerate.Enabled = !readOnly;
            btn_SeedFill.Enabled = !readOnly;
            btn_Save.Enabled = !readOnly;
            m_GenerateMaterialGridBtn.Enabled = !readOnly;
            
            InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
            if (!readOnly)
            {
                ToolBarService toolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
                interactionModeService.Register(m_AiIModes, "Tools", toolBarService);
                interactionModeService.Activate(m_AiPaintInteractionMode);
            }
            else
            {
                interactionModeService.Unregister(m_AiIModes);
                m_AiPaintInteractionMode.Deactivate();
            }
        }

        /// <summary>
        /// Needs an item to be selected in the combo box; the Load handler selects index 0.
        /// </summary>
        public ETileType GetCurrentTileType()
        {
            ETileType type;
            // Allow and Block depend on the grid radio buttons: for example Block with Vision
            // checked gives BlockVision, and Block with neither Movement nor Vision checked gives
            // BlockProjectiles.
            if (AiTileTypeComboBox.SelectedItem.Equals("Allow"))
            {
                if (m_GridMovement.Checked)
                    type = ETileType.AllowWalk;
                else
                    type = m_GridVision.Checked ? ETileType.AllowVision : ETileType.AllowProjectiles;
            }
            else if(AiTileTypeComboBox.SelectedItem.Equals("Block"))
            {
                if (m_GridMovement.Checked)
                    type = ETileType.BlockWalk;
                else
                    type = m_GridVision.Checked ? ETileType.BlockVision : ETileType.BlockProjectiles;
            } 
            else
            {
                // Every other combo entry is parsed by name, so each must match an ETileType
                // member name exactly or Enum.Parse throws ArgumentException.
                type = (ETileType)Enum.Parse(typeof(ETileType), (string)AiTileTypeComboBox.SelectedItem);
            }
            return type;
        }

        /// <summary>
        /// Exposes the layer list and related controls to code outside the panel.
        /// </summary>
        public CheckedListBox Layers => lstLayers;

        public ComboBox TileTypeCombo => AiTileTypeComboBox;

        public Button ClearPaintedBtn => btn_ClearPainted;

        public Button ClearSurfacesBtn => btn_ClearSurfaces;

        public Label SurfacePaintLabel => label1;

        public Button PartialGenerateBtn => btn_PartialGenerate;

        #region Miscellaneous

        /// <summary>
        /// Reached through EditorStartedHandler; re-enables the panel, loads the AI grid and
        /// initializes the material grid.
        /// </summary>
        public void OnEditorModeActivated(object a, EventArgs b)
        {
            Enabled = true;
            AiGridManager.Instance.Load();
            MaterialGridManager.Instance.Initialize();
        }

        /// <summary>
        /// Reached through EditorStoppedHandler; switches both managers' visuals to None, the same
        /// step Dispose takes.
        /// </summary>
        public void OnEditorModeDeactivated(object a, EventArgs b)
        {
            AiGridManager.Instance.SetVisual(ETextureLayer.None);
            MaterialGridManager.Instance.SetVisual(ETextureLayer.None);
        }

        /// <summary>
        /// Only AiInteractionMode instances can be added, although the list holds the wider
        /// IInteractionMode type the service expects.
        /// </summary>
        public void AddAiIMode(AiInteractionMode aiIMode)
        {
            m_AiIModes.Add(aiIMode);
        }

        /// <summary>
        /// Does nothing while the panel is hidden, so a hidden panel never shows a grid; at most
        /// one grid is turned on, and None turns both off.
        /// </summary>
        private void ShowCorrectGrid()
        {
            if (Visible == true)
            {
                AiGridManager.Instance.SetVisible(m_VisibleGrid == EVisibleGrid.AiGrid);
                MaterialGridManager.Instance.SetVisible(m_VisibleGrid == EVisibleGrid.MaterialGrid);
            }
        }

        private void HideGrid()
        {
            AiGridManager.Instance.SetVisible(false);
            MaterialGridManager.Instance.SetVisible(false);
        }

        /// <summary>
        /// CheckedChanged fires for the button losing its check as well as the one gaining it, so
        /// only the newly checked button acts. The layer list is disabled for None and re-enabled
        /// for the AI grid; the material grid choice leaves it as it was.
        /// </summary>
        private void VisibilityRadioButtonChanged(object sender, System.EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                if (m_ShowAi == ((RadioButton)sender))
                {
                    m_VisibleGrid = EVisibleGrid.AiGrid;
                    this.lstLayers.Enabled = true;
                }
                else if (m_ShowMaterialGrid == ((RadioButton)sender))
                {
                    m_VisibleGrid = EVisibleGrid.MaterialGrid;
                }
                else
                {
                    m_VisibleGrid = EVisibleGrid.None;
                    this.lstLayers.Enabled = false;
                }
                ShowCorrectGrid();
                RefreshLayerCheckboxes();
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Checking m_ShowAi raises VisibilityRadioButtonChanged, and selecting index 0 raises
        /// selectedTileType_Changed, which sets the first painting tile type.
        /// </summary>
        private void AiGridPanel_Load(object sender, System.EventArgs e)
        {
            m_ShowAi.Checked = true;
            TileTypeCombo.SelectedIndex = 0;
            TileTypeCombo.Enabled = true;
        }

        private void AiGridPanel_Closed(object sender, System.EventArgs e)
        {
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (panelService != null)
            {
                panelService.RemovePanel("AiGridPanel");
            }
        }

        #endregion

        /// <summary>
        /// Does nothing while the panel service is stopping. Otherwise a visible, editable panel
        /// registers and activates its paint modes, any other state unregisters them, and the grid
        /// visuals and layer checkboxes follow the visibility.
        /// </summary>
        private void AiGridPanel_VisibleChanged(object sender, EventArgs e)
        {
            PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
            if (!panelService.Stopping)
            {
                InteractionModeService interactionModeService = (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                if (interactionModeService != null)
                {
                    if (Visible && !m_ReadOnly)
                    {
                        ToolBarService toolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService));
                        interactionModeService.Register(m_AiIModes, "Tools", toolBarService);
                        interactionModeService.Activate(m_AiPaintInteractionMode);
                    }
                    else
                    {
                        interactionModeService.Unregister(m_AiIModes);
                        m_AiPaintInteractionMode.Deactivate();
                    }
                }

                // Switch to correct visual
                if (Visible)
                {
                    ShowCorrectGrid();
                }
                else
                {
                    HideGrid();
                }
                RefreshLayerCheckboxes();
            }
        }

        /// <summary>
        /// Saves both grids together, and only when editing is allowed.
        /// </summary>
        private void btn_Save_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnly)
            {
                AiGridManager.Instance.ExecuteSaveTask();
                MaterialGridManager.Instance.ExecuteSaveTask();
            }
        }

        /// <summary>
        /// Reloads both grids, then derives the read-only state from whether the AI grid can be
        /// edited; a grid that cannot be edited disables the editing buttons and paint modes.
        /// </summary>
        private void btn_Load_Click(object sender, EventArgs e)
        {
            AiGridManager.Instance.Load();
            MaterialGridManager.Instance.Load();

            bool canEdit = AiGridManager.Instance.CanEdit();
            SetReadonly(!canEdit);
        }

        #region


        /// <summary>
        /// ItemCheck fires before the check state changes, so the new state comes from e.NewValue
        /// rather than from the list. Items map by index: 0 Merged, 1 Generated, 2 Painted, 3
        /// Surfaces, 4 Dynamics.
        /// </summary>
        private void lstLayers_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            bool isSet = e.NewValue == CheckState.Checked;

            ETextureLayer mergedLayer;
            ETextureLayer genLayer;
            ETextureLayer paintedLayer;
            ETextureLayer surfaceLayer;

            if (m_GridMovement.Checked)
            {
                mergedLayer = ETextureLayer.MergedMovementLayer;
                genLayer = ETextureLayer.GeneratedMovementLayer;
                paintedLayer = ETextureLayer.PaintedMovementLayer;
                // Despite its name, surfaceLayer holds the grid's dynamic layer and drives item 4;
                // item 3 uses the shared SurfaceLayer.
                surfaceLayer = ETextureLayer.DynamicMovementLayer;
            }
            else if (this.m_GridVision.Checked)
            {
                mergedLayer = ETextureLayer.MergedVisionLayer;
                genLayer = ETextureLayer.GeneratedVisionLayer;
                paintedLayer = ETextureLayer.PaintedVisionLayer;
                surfaceLayer = ETextureLayer.DynamicVisionLayer;
            }
            else
            {
                mergedLayer = ETextureLayer.MergedProjectilesLayer;
                genLayer = ETextureLayer.GeneratedProjectilesLayer;
                paintedLayer = ETextureLayer.PaintedProjectilesLayer;
                surfaceLayer = ETextureLayer.DynamicProjectilesLayer;
            }
            switch (e.Index)
            {
                // Merged and Generated are exclusive. Checking Generated while Merged is checked
                // hides the merged layer, then SetItemChecked(0, false) re-enters this handler as
                // case 0 with isSet false, and finally the generated layer is shown.
                case 0:
                    if(isSet)
                        this.lstLayers.SetItemChecked(1, false);
                    AiGridManager.Instance.SetLayerVisible(mergedLayer, isSet);
                    break;
                case 1:
                    AiGridManager.Instance.SetLayerVisible(mergedLayer, false);
                    if (e.NewValue == CheckState.Checked)
                        this.lstLayers.SetItemChecked(0, false);
                    AiGridManager.Instance.SetLayerVisible(genLayer, isSet);
                    break;
                case 2:
                    AiGridManager.Instance.SetLayerVisible(paintedLayer, isSet);
                    break;
                case 3:
                    AiGridManager.Instance.SetLayerVisible(ETextureLayer.SurfaceLayer, isSet);
                    break;
                case 4:
                    AiGridManager.Instance.SetLayerVisible(surfaceLayer, isSet);
                    break;
            }
        }


        /// <summary>
        /// Hides all twelve per-grid layers first so the previous grid's layers do not stay on
        /// screen, then applies the current checkbox states to the chosen grid's four layers. Item
        /// 3 is left alone because SurfaceLayer is shared by all grids.
        /// </summary>
        private void gridChanged(object sender, System.EventArgs e)
        {
            ETextureLayer mergedLayer;
            ETextureLayer genLayer;
            ETextureLayer paintedLayer;
            ETextureLayer surfaceLayer;

            if (m_GridMovement.Checked)
            {
                mergedLayer = ETextureLayer.MergedMovementLayer;
                genLayer = ETextureLayer.GeneratedMovementLayer;
                paintedLayer = ETextureLayer.PaintedMovementLayer;
                surfaceLayer = ETextureLayer.DynamicMovementLayer;
            }
            else if (this.m_GridVision.Checked)
            {
                mergedLayer = ETextureLayer.MergedVisionLayer;
                genLayer = ETextureLayer.GeneratedVisionLayer;
                paintedLayer = ETextureLayer.PaintedVisionLayer;
                surfaceLayer = ETextureLayer.DynamicVisionLayer;
            }
            else
            {
                mergedLayer = ETextureLayer.MergedProjectilesLayer;
                genLayer = ETextureLayer.GeneratedProjectilesLayer;
                paintedLayer = ETextureLayer.PaintedProjectilesLayer;
                surfaceLayer = ETextureLayer.DynamicProjectilesLayer;
            }
            // Turn off grids first
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.MergedMovementLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.GeneratedMovementLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedMovementLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.DynamicMovementLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.MergedVisionLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.GeneratedVisionLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedVisionLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.DynamicVisionLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.MergedProjectilesLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.GeneratedProjectilesLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedProjectilesLayer, false);
            AiGridManager.Instance.SetLayerVisible(ETextureLayer.DynamicProjectilesLayer, false);


            AiGridManager.Instance.SetLayerVisible(mergedLayer, lstLayers.GetItemChecked(0));
            AiGridManager.Instance.SetLayerVisible(genLayer, lstLayers.GetItemChecked(1));
            AiGridManager.Instance.SetLayerVisible(paintedLayer, lstLayers.GetItemChecked(2));
            AiGridManager.Instance.SetLayerVisible(surfaceLayer, lstLayers.GetItemChecked(4));


            // Allow and Block map to different tile types per grid, so the painting tile type is
            // recomputed after a grid change.
            ETileType currentTileType = GetCurrentTileType();
            AiGridManager.Instance.CurrentPaintingTileType = currentTileType;
        }

        #endregion

        #region Button events

        /// <summary>
        /// All generation buttons share RunTask and differ only in the task they pass.
        /// </summary>
        private void btn_Generate_Click(object sender, System.EventArgs e)
        {
            if (!m_ReadOnly)
                RunTask(EAiTask.GenerateFull);
        }

        private void btn_PartialGenerate_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnly)
                RunTask(EAiTask.GeneratePartial);
        }

        private void btn_SeedFill_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnly)
                RunTask(EAiTask.GenerateSeedFill);
        }

        private void btn_GenerateMaterialGrid_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnly)
                RunTask(EAiTask.GenerateMaterialGrid);
        }

        /// <summary>
        /// Clears the painted data of the selected grid by passing its Block tile type, for example
        /// BlockVision when Vision is checked, after a Yes/No confirmation.
        /// </summary>
        private void btn_ClearPainted_Click(object sender, System.EventArgs e)
        {
            if (!m_ReadOnly)
            {
                string msg;
                ETileType type;
                if (m_GridMovement.Checked)
                {
                    type = ETileType.BlockWalk;
                    msg = "This will clear all painted data of Movement, do you wish to proceed?";
                }
                else if (m_GridVision.Checked)
                {
                    type = ETileType.BlockVision;
                    msg = "This will clear all painted data of Vision, do you wish to proceed?";
                }
                else
                {
                    type = ETileType.BlockProjectiles;
                    msg = "This will clear all painted data of Projectiles, do you wish to proceed?";
                }

                DialogResult result = MessageBox.Show(msg, "Confirm", MessageBoxButtons.YesNo);
                // Only a Yes answer clears anything.
                if (result != DialogResult.No && result == DialogResult.Yes)
                    AiGridManager.Instance.ClearPainted(type);
            }
        }

        /// <summary>
        /// Clears every AI surface after a Yes/No confirmation.
        /// </summary>
        private void btn_ClearSurfaces_Click(object sender, EventArgs e)
        {
            if (!m_ReadOnly)
            {
                DialogResult result = MessageBox.Show("This will clear all AI surfaces, do you wish to proceed?", "Confirm", MessageBoxButtons.YesNo);
                if (result != DialogResult.No && result == DialogResult.Yes)
                    AiGridManager.Instance.ClearSurfaces();
            }
        }

        #endregion
        /// <summary>
        /// Stores the new painting tile type and makes the matching painted layer visible, so
        /// painted tiles show while painting; surface types, found through the bitmask, show the
        /// shared surface layer instead.
        /// </summary>
        private void selectedTileType_Changed(object sender, System.EventArgs e)
        {
            var tileType = GetCurrentTileType();

            AiGridManager.Instance.CurrentPaintingTileType = tileType;

            switch (tileType)
            {
                case ETileType.AllowWalk:
                case ETileType.BlockWalk:
                    AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedMovementLayer, true);
                    break;
                case ETileType.AllowVision:
                case ETileType.BlockVision:
                    AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedVisionLayer, true);
                    break;
                case ETileType.AllowProjectiles:
                case ETileType.BlockProjectiles:
                    AiGridManager.Instance.SetLayerVisible(ETextureLayer.PaintedProjectilesLayer, true);
                    break;
                default:
                    if ((tileType & SurfaceTileTypes) != 0)
                        AiGridManager.Instance.SetLayerVisible(ETextureLayer.SurfaceLayer, true);
                    break;
            }
            // Each SetItemChecked in the refresh that changes a state raises lstLayers_ItemCheck,
            // which writes the same visibility back to the manager.
            RefreshLayerCheckboxes();
        }

        /// <summary>
        /// Reads visibility back from the manager for the selected grid and sets each checkbox to
        /// match; item 3 always reflects the shared SurfaceLayer.
        /// </summary>
        private void RefreshLayerCheckboxes()
        {
            ETextureLayer mergedLayer;
            ETextureLayer genLayer;
            ETextureLayer paintedLayer;
            ETextureLayer surfaceLayer;

            if (m_GridMovement.Checked)
            {
                mergedLayer = ETextureLayer.MergedMovementLayer;
                genLayer = ETextureLayer.GeneratedMovementLayer;
                paintedLayer = ETextureLayer.PaintedMovementLayer;
                surfaceLayer = ETextureLayer.DynamicMovementLayer;
            }
            else if (this.m_GridVision.Checked)
            {
                mergedLayer = ETextureLayer.MergedVisionLayer;
                genLayer = ETextureLayer.GeneratedVisionLayer;
                paintedLayer = ETextureLayer.PaintedVisionLayer;
                surfaceLayer = ETextureLayer.DynamicVisionLayer;
            }
            else
            {
                mergedLayer = ETextureLayer.MergedProjectilesLayer;
                genLayer = ETextureLayer.GeneratedProjectilesLayer;
                paintedLayer = ETextureLayer.PaintedProjectilesLayer;
                surfaceLayer = ETextureLayer.DynamicProjectilesLayer;
            }

            this.lstLayers.SetItemChecked(0, AiGridManager.Instance.GetLayerVisible(mergedLayer));
            this.lstLayers.SetItemChecked(1, AiGridManager.Instance.GetLayerVisible(genLayer));
            this.lstLayers.SetItemChecked(2, AiGridManager.Instance.GetLayerVisible(paintedLayer));
            this.lstLayers.SetItemChecked(3, AiGridManager.Instance.GetLayerVisible(ETextureLayer.SurfaceLayer));
            this.lstLayers.SetItemChecked(4, AiGridManager.Instance.GetLayerVisible(surfaceLayer));
        }

        #region Checkout handler

        /// <summary>
        /// If OpenForEdit fails, a message is shown and the panel stays read-only. On success the
        /// level data is checked out as well when the level plugin and its data exist, and editing
        /// is then enabled.
        /// </summary>
        private void OnTsbCheckoutClick(object sender, EventArgs e)
        {
            if (!AiGridManager.Instance.OpenForEdit())
            {
                MessageBox.Show("Could not checkout AI grid!");
            }
            else
            {
                EoCPlugin.LevelPlugin levelPlugin = (EoCPlugin.LevelPlugin)((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(EoCPlugin.LevelPlugin));

                if (levelPlugin != null && levelPlugin.GetLevelData() != null)
                {
                    levelPlugin.GetLevelData().Checkout();
                }

                SetReadonly(false);

            }
        }

        #endregion

        #region Worker task

        /// <summary>
        /// RunTask shows the member name in the progress dialog title, so renaming a member changes
        /// that text.
        /// </summary>
        private enum EAiTask
        {
            GenerateFull,
            GenerateHeights,
            GenerateCollisions,
            GenerateFloodFill,
            GenerateMaterialGrid,
            GeneratePartial,
            GenerateSeedFill,
        }

        private enum EVisibleGrid
        {
            None,
            AiGrid,
            MaterialGrid,
        }


        /// <summary>
        /// Ticking is switched off and both visuals are cleared before the worker starts, so the
        /// tick loop and rendering stay stopped while the worker changes the grids. ShowDialog
        /// blocks the UI thread until the dialog closes, either through the user cancelling or
        /// after RunWorkerCompleted calls Finish.
        /// </summary>
        private void RunTask(EAiTask task)
        {
            m_CurrentTask = task;
            progressDialog.Reset();
            progressDialog.Title = "AiGrid - " + task.ToString();
            progressDialog.CancelEnabled = true;
            worker.WorkerSupportsCancellation = true;
            TickService tickService = (TickService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(TickService));
            tickService.EnableUpdate(false);
            AiGridManager.Instance.ClearVisual();
            MaterialGridManager.Instance.ClearVisual();
            m_TaskError = null;
            worker.RunWorkerAsync();
            if(progressDialog.ShowDialog() == DialogResult.Cancel)
            {
                // CancelAsync only asks the worker to stop. The UI thread then waits, still
                // pumping messages, until the worker has finished before the visuals are rebuilt.
                worker.CancelAsync();
                // IsBusy stays true until RunWorkerCompleted has been dispatched on the UI thread,
                // so DoEvents is what lets this loop end; it polls every 500 ms.
                while (worker.IsBusy)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(500);
                }
            }
            // The AI visual is rebuilt and its texture layers and surface changes pushed whether
            // the task succeeded, failed or was cancelled.
            AiGridManager.Instance.CreateVisual();
            AiGridManager.Instance.FillTextureLayers();
            AiGridManager.Instance.PushSurfaceChanges();
            // A save is queued only when the worker reported no error.
            if (m_TaskError == null)
                AiGridManager.Instance.AddSaveTask();
            MaterialGridManager.Instance.CreateVisual();
            tickService.EnableUpdate(true);
            // Level bounds are regenerated after every task, when the level plugin and its data
            // exist.
            EoCPlugin.LevelPlugin levelPlugin = (EoCPlugin.LevelPlugin)((PluginService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PluginService))).GetPlugin(typeof(EoCPlugin.LevelPlugin));

            if (levelPlugin != null && levelPlugin.GetLevelData() != null)
            {
                levelPlugin.GetLevelData().GenerateBounds();
            }
        }

        /// <summary>
        /// Runs on the worker thread. Both managers receive the worker before the task so they can
        /// report progress through it, and lose it afterwards; if the task throws, those reset
        /// lines are skipped and the exception reaches RunWorkerCompleted as e.Error.
        /// </summary>
        private void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            AiGridManager.Instance.SetBackgroundWorker(worker);
            MaterialGridManager.Instance.SetBackgroundWorker(worker);
            switch (m_CurrentTask)
            {
                case EAiTask.GenerateFull:
                    AiGridManager.Instance.GenerateFull();
                    break;
                case EAiTask.GenerateHeights:
                    AiGridManager.Instance.GenerateHeights();
                    break;
                case EAiTask.GenerateCollisions:
                    AiGridManager.Instance.GenerateCollisions();
                    break;
                case EAiTask.GenerateFloodFill:
                    AiGridManager.Instance.GenerateFloodFill();
                    break;
                case EAiTask.GenerateMaterialGrid:
                    MaterialGridManager.Instance.Generate();
                    break;
                case EAiTask.GeneratePartial:
                    AiGridManager.Instance.GeneratePartial();
                    break;
                case EAiTask.GenerateSeedFill:
                    // Seed fill calls BuildData with true.
                    AiGridManager.Instance.BuildData(true);
                    break;
            }
            AiGridManager.Instance.SetBackgroundWorker(null);
            MaterialGridManager.Instance.SetBackgroundWorker(null);

        }

        /// <summary>
        /// Raised on the UI thread; copies the reported percentage and the state object's text into
        /// the dialog.
        /// </summary>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            progressDialog.Progress = e.ProgressPercentage;
            progressDialog.Info = e.UserState.ToString();
        }

        /// <summary>
        /// Stores the error for RunTask, which reads it after ShowDialog returns. Finish is called
        /// before the message box, so the progress dialog ends before the error is shown.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            m_TaskError = e.Error;
            progressDialog.Finish();
            if (e.Error != null)
                MessageBox.Show(e.Error.Message, "AiGrid");
        }
        #endregion
    }
}
