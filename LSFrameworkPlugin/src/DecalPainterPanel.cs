/*
 * A docked tool window that passes control events from the inherited Panel to the painted-decal
 * manager singleton and to a painting interaction mode it owns, and shows polygon counts and
 * memory use back on the Panel. The constructor builds the interaction mode, subscribes every
 * handler and starts hidden. Showing or hiding the window registers or unregisters that mode with
 * the InteractionModeService, and the toggle-paint handler switches between it and the previous
 * mode. Level start and unload enable or disable the controls depending on whether the decal data
 * is open for edit. The three material-import handlers act only when exactly one resource is
 * selected.
 */
using System;

using EditorFramework.Interfaces;
using EditorFramework.MVVM.ViewModels;

using AlnoTix;
using System.Collections.Generic;

using LSFrameworkPluginCSharp;
using WeifenLuo.WinFormsUI.Docking;
using BelraLor;
using MaterialDesc = LSFrameworkPluginCSharp.MaterialDesc;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;

using ls;

namespace DortaLor
{
    #pragma warning disable 1591
    public partial class DecalPainterPanel : LSFrameworkPluginCSharp.DecalPainterPanel, IToolPanel
    {
        #region public

        /// <summary>
        /// If any step below throws, bSuccess stays false and the finally block disposes the
        /// half-built control before the exception propagates, so no partly subscribed window is
        /// left behind.
        /// </summary>
        public DecalPainterPanel()
        {
            bool bSuccess = false;
            try
            {
                Name = "DecalPainterPanel";
                Text = "Decal Painter Panel";

                object windowHwnd = ToolFramework.Instance.RenderForm;
                // The interaction mode is created once here and kept for the panel's lifetime; the
                // step-size handlers, the toggle and the visibility handler all use this same
                // instance.
                m_PaintInteractionMode = new DecalPainterInteractionMode(windowHwnd);

                // Each Panel request is routed to a handler below. The handlers read the current
                // value back from Panel rather than from the event arguments.
                Panel.SaveAllRequested += OnSaveAllRequested;
                Panel.CheckoutRequested += OnCheckoutRequested;
                Panel.ToggleDecalsRequested += OnToggleDecalsRequested;
                Panel.TogglePaintRequested += OnTogglePaintRequested;

                Panel.OpenResourceRequested += OnOpenResourceRequested;
                Panel.ImportRequested += OnImportRequested;
                Panel.ImportReplaceOldRequested += OnImportReplaceOldRequested;
                Panel.ImportReplaceNewRequested += OnImportReplaceNewRequested;
                Panel.ImportSetRequested += OnImportSetRequested;
                Panel.SaveSetRequested += OnSaveSetRequested;
                Panel.ChangeProjectionRequested += OnChangeProjectionRequested;
                Panel.SetMaterialRequested += OnSetMaterialRequested;
                Panel.SetRandomSizeRequested += OnSetRandomSizeRequested;
                Panel.SetRandomRotationRequested += OnSetRandomRotationRequested;
                Panel.SetRandomSizeMinRequested += OnSetRandomSizeMinRequested;
                Panel.SetRandomSizeMaxRequested += OnSetRandomSizeMaxRequested;
                Panel.SetRandomRotationMinRequested += OnSetRandomRotationMinRequested;
                Panel.SetRandomRotationMaxRequested += OnSetRandomRotationMaxRequested;
                Panel.SetSizeStepSizeRequested += OnSetSizeStepSizeRequested;
                Panel.SetRotationStepSizeRequested += OnSetRotationStepSizeRequested;
                Panel.ReplaceRequested += OnReplaceRequested;

                // Subscribing to the painted-decal singleton makes every placed decal refresh the
                // counts shown on the Panel.
                MPaintedDecalManager.Instance.DecalPlaced += OnDecalPlaced;

                // Hide runs before the VisibleChanged subscription, so this first hide does not
                // trigger an Unregister call. HideOnClose keeps the same instance alive when the
                // user closes the window.
                Hide();
                HideOnClose = true;
                this.VisibleChanged += DecalPainterPanelVisibleChanged;

                bSuccess = true;
            }
            finally
            {
                if(!bSuccess)
                    Dispose(true);
            }
        }

        /// <summary>
        /// No image is supplied here; the plugin sets the toolbar button image itself from its icon
        /// resources.
        /// </summary>
        public virtual System.Drawing.Image ButtonImage
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Each read returns a new delegate around OnEditorModeActivated, which currently has an
        /// empty body.
        /// </summary>
        public virtual EventHandler EditorStartedHandler
        {
            get
            {
                return new EventHandler(OnEditorModeActivated);
            }
        }

        public virtual EventHandler EditorStoppedHandler
        {
            get
            {
                return new EventHandler(OnEditorModeDeactivated);
            }
        }

        /// <summary>
        /// Null tells the caller there is no client-editor start handler, and the same holds for
        /// the stop handler below.
        /// </summary>
        public virtual EventHandler ClientEditorStartedHandler
        {
            get
            {
                return null;
            }
        }

        public virtual EventHandler ClientEditorStoppedHandler
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Pushes the mode's on/off state to the Panel, then refreshes the counts so they match the
        /// state.
        /// </summary>
        public void DecalPainterInteractionModeActive(bool enabled)
        {
            Panel.SetInteractionModeActive(enabled);
            UpdateMemoryInfo();
        }

        /// <summary>
        /// Disables the controls and deactivates the painting mode, so painting cannot continue
        /// after the level is gone. The null check covers a call that comes before construction has
        /// finished.
        /// </summary>
        public void OnLevelUnloaded()
        {
            Panel.SetEnabled(false);

            if(m_PaintInteractionMode != null)
                m_PaintInteractionMode.Deactivate();
        }

        public void OnLevelStarted()
        {
            var painter = MPaintedDecalManager.Instance;
            // Controls are enabled only if the decal data is already open for edit; otherwise they
            // stay disabled until a successful checkout in OnCheckoutRequested.
            Panel.SetEnabled(painter.IsOpenForEdit());

            UpdateMemoryInfo();
        }

        /// <summary>
        /// The total count is read once and used both for the display and for DecalMemoryUsage, so
        /// the memory figure always matches the total shown.
        /// </summary>
        public void UpdateMemoryInfo()
        {
            int allGeneratedNow = MPaintedDecalManager.Instance.GetTotalPolygonCount();
            Panel.SetTotalPolygonCount(allGeneratedNow);
            Panel.SetPainterPolygonCount(MPaintedDecalManager.Instance.GetPreviewPolygonCount());
            Panel.SetMemoryUsage(DecalMemoryUsage(allGeneratedNow));
        }

        public DecalPainterInteractionMode GetInteractionMode()
        {
            return m_PaintInteractionMode;
        }

        #endregion

        #region protected

        protected void Destroy()
        {
        }

        protected void OnEditorModeDeactivated(object sender, EventArgs e)
        {

        }

        protected void OnEditorModeActivated(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Saves the plain decal manager first and then the painted-decal manager.
        /// </summary>
        protected void OnSaveAllRequested(object sender, EventArgs e)
        {
            MDecalManager.Instance.Save();
            MPaintedDecalManager.Instance.Save();
        }

        protected void OnCheckoutRequested(object sender, EventArgs e)
        {
            // The enabled state follows the result of OpenForEdit, so a failed checkout leaves the
            // controls disabled.
            Panel.SetEnabled(MPaintedDecalManager.Instance.OpenForEdit());
        }

        protected void OnToggleDecalsRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.ToggleDecalVisibility();
        }

        protected void OnTogglePaintRequested(object sender, EventArgs e)
        {
            // Does nothing while the PanelService is stopping, so mode switches cannot start
            // during teardown.
            if(ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().Stopping)
                return;

            var interactionModeManager = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();

            if(interactionModeManager != null)
            {
                // Works as a toggle. If painting is the current mode, the previous mode comes
                // back; otherwise painting is activated. If the service is missing, nothing
                // happens.
                if (interactionModeManager.CurrentInteractionMode == m_PaintInteractionMode)
                    interactionModeManager.ActivatePreviousInteractionMode();
                else
                    interactionModeManager.Activate(m_PaintInteractionMode);
            }
        }

        protected void OnOpenResourceRequested(object sender, EventArgs e)
        {
            var plugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<ResourceManagerPlugin>();
            if (plugin != null)
            {
                // Opens the resource manager's panel through the plugin's own CreatePanel, with no
                // sender.
                plugin.CreatePanel(null, EventArgs.Empty);
            }
        }

        protected void OnImportRequested(object sender, EventArgs e)
        {
            // Acts only when exactly one resource is selected. Zero or several selections are
            // ignored without any message; a single selection that is not a Material shows a
            // prompt.
            var selectedResources = ResourceManager.Instance.SelectedResources;

            if (selectedResources.Count == 1 && selectedResources[0] != null)
            {
                if(selectedResources[0].GetResourceType() == EResourceType.MATERIAL)
                {
                    // The GUID text is rebuilt as a new string instance and then used as both the
                    // list entry and the preview material. Importing a material therefore selects
                    // it for painting right away.
                    string strGUID = new string(selectedResources[0].GUID.ToString().ToCharArray());
                    Panel.AddMaterial(new MaterialDesc(selectedResources[0].Name, strGUID));
                    MPaintedDecalManager.Instance.PreviewDecalMaterial = strGUID;
                }
                else
                {
                    MessageBox.Show("Please Select a resource of type Material.");
                }
            }
        }

        protected void OnImportReplaceOldRequested(object sender, EventArgs e)
        {
            // Follows the same selection rules as OnImportRequested, but fills only the
            // replace-old slot and leaves the preview material unchanged.
            var selectedResources = ResourceManager.Instance.SelectedResources;
            if (selectedResources.Count == 1 && selectedResources[0] != null)
            {
                if (selectedResources[0].GetResourceType() == EResourceType.MATERIAL)
                {
                    string strGUID = new string(selectedResources[0].GUID.ToString().ToCharArray());
                    Panel.SetReplaceOldMaterial(new MaterialDesc(selectedResources[0].Name, strGUID));
                }
                else
                {
                    MessageBox.Show("Please Select a resource of type Material.");
                }
            }
        }

        protected void OnImportReplaceNewRequested(object sender, EventArgs e)
        {
            // Follows the same selection rules, but fills only the replace-new slot.
            var selectedResources = ResourceManager.Instance.SelectedResources;
            if (selectedResources.Count == 1 && selectedResources[0] != null)
            {
                if (selectedResources[0].GetResourceType() == EResourceType.MATERIAL)
                {
                    string strGUID = new string(selectedResources[0].GUID.ToString().ToCharArray());
                    Panel.SetReplaceNewMaterial(new MaterialDesc(selectedResources[0].Name, strGUID));
                }
                else
                {
                    MessageBox.Show("Please Select a resource of type Material.");
                }
            }
        }

        protected void OnSaveSetRequested(object sender, EventArgs e)
        {
            // Builds a material-set resource from the GUIDs now listed on the Panel and offers it
            // through the import wizard.
            List<string> materialGUIDs = Panel.MaterialGUIDs;

            // Create Extra data
            MaterialSetResourceExtraData cExtraData = new MaterialSetResourceExtraData();
            cExtraData.GUIDs = materialGUIDs;

            // Create Dialog
            ImportResourceWizard cDialog = new ImportResourceWizard(EResourceType.MATERIALSET, "", cExtraData);

            // If no package was selected, choose the last active package
            if (string.IsNullOrEmpty(cDialog.SelectedPackage))
            {
                // Fallback for an empty package: use the content browser's first active package,
                // if that browser exists and has one.
                ContentBrowser cContentBrowser = ToolFramework.Instance.ServiceManagerInstance
                    .GetService<PanelService>().GetPanel<ContentBrowser>();
                  if (cContentBrowser != null && !string.IsNullOrEmpty(cContentBrowser.FirstActivePackage))
                    cDialog.SelectedPackage = cContentBrowser.FirstActivePackage;
            }

            // Any dialog result other than Cancel saves the resource manager.
            if (cDialog.ShowDialog() != DialogResult.Cancel)
            {
                ResourceManager.Instance.Save();
            }
        }

        protected void OnChangeProjectionRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalProjectionType = Panel.ProjectionType;
        }

        protected void OnSetMaterialRequested(object sender, EventArgs e)
        {
            // If no material is selected, the preview material becomes null.
            string materialGUID = (Panel.SelectedMaterial != null) ? Panel.SelectedMaterial.GUID : null;
            MPaintedDecalManager.Instance.PreviewDecalMaterial = materialGUID;
        }

        protected void OnSetRandomSizeRequested(object sender, EventArgs e)
        {
            // This handler and the five below copy one Panel value each to the manager's preview
            // settings. The values pass through unchanged.
            MPaintedDecalManager.Instance.PreviewDecalRandomSizeEnabled = Panel.RandomSizeEnabled;
        }

        protected void OnSetRandomRotationRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalRandomRotationEnabled = Panel.RandomRotationEnabled;
        }

        protected void OnSetRandomSizeMinRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalRandomSizeMin = Panel.RandomSizeMin;
        }

        protected void OnSetRandomSizeMaxRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalRandomSizeMax = Panel.RandomSizeMax;
        }

        protected void OnSetRandomRotationMinRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalRandomRotationMin = Panel.RandomRotationMin;
        }

        protected void OnSetRandomRotationMaxRequested(object sender, EventArgs e)
        {
            MPaintedDecalManager.Instance.PreviewDecalRandomRotationMax = Panel.RandomRotationMax;
        }

        protected void OnSetSizeStepSizeRequested(object sender, EventArgs e)
        {
            // The step sizes go to the interaction mode rather than to the manager.
            m_PaintInteractionMode.ScaleStepSize = Panel.SizeStepSize;
        }

        protected void OnSetRotationStepSizeRequested(object sender, EventArgs e)
        {
            m_PaintInteractionMode.RotationStepSize = Panel.RotationStepSize;
        }

        protected void OnDecalPlaced(object sender, EventArgs e)
        {
            // renew memory info
            UpdateMemoryInfo();
        }

        protected void DecalPainterPanelVisibleChanged(object sender, EventArgs e)
        {
            // The painting mode is available only while the window is visible: showing it
            // registers the mode and hiding it unregisters the mode. Nothing happens while the
            // PanelService is stopping.
            if(ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().Stopping)
                return;

            var interactionModeManager = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();

            if (Visible)
                interactionModeManager.Register(m_PaintInteractionMode);
            else
                interactionModeManager.Unregister(m_PaintInteractionMode);
        }

        #endregion

        #region private

        /// <summary>
        /// Created in the constructor and never replaced afterwards.
        /// </summary>
        private DecalPainterInteractionMode m_PaintInteractionMode;

        #endregion
    }
}
