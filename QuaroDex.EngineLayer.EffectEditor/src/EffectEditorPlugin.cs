/*
 * Connects the effect editor to the host editor. Start loads the shared component definitions,
 * hooks content-browser open requests, adds a toolbar button and listens for project loading.
 * DeInit reverses the subscriptions, closes the form and empties the preview folder. The toolbar
 * command and open requests both go through TryCreateEffectEditorDialog, which keeps a single
 * EffectEditorForm in effectEditor. The isInitialized flag guards setup and teardown, and it stays
 * set after DeInit if the content browser could not be reached for unsubscribing.
 */
using System;
using System.Windows.Forms;

using System.Runtime.CompilerServices;

using QuaroDex.EngineLayer.EffectEditor.Documents;
using QuaroDex.EngineLayer.EffectEditor.Helpers;
using QuaroDex.EngineLayer.EffectEditor.Properties;

using DortaLor;
using AlnoTix;

using WeifenLuo.WinFormsUI.Docking;

using LSCore = BelraLor;
using UI = UiLibrary;

namespace QuaroDex.EngineLayer.EffectEditor
{
    public class EffectEditorPlugin : AlnoTix.IPlugin
    {
        #region Initialization

        /// <summary>
        /// All setup happens in Start, so Init only reports success.
        /// </summary>
        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            try
            {
                // Setup runs only while the flag is clear, so repeated Start calls never subscribe
                // twice or add a second button.
                if (isInitialized == false)
                {
                    // Definitions are loaded only when both paths are set and access is granted.
                    // Otherwise they stay as constructed.
                    InitializeDefinitions();

                    PanelService panelService = UI.MacrosHelper.GetService<PanelService>();
                    if (panelService != null)
                    {
                        ContentBrowser contentBrowser = panelService.GetPanel<ContentBrowser>();
                        if (contentBrowser != null)
                        {
                            contentBrowser.OpenInEditorRequested += ContentBrowserOpenInEditorRequested;
                        }
                        else
                        {
                            // Leaving without a content browser returns false with the flag still
                            // clear, so a later Start retries the whole setup.
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }

                    EditorFramework.MVVM.ViewModels.ToolButtonViewModel toolButton = new EditorFramework.MVVM.ViewModels.ToolButtonViewModel();
                    toolButton.SetImageSource(Properties.Resources.FXToolImage);
                    toolButton.ToolTipText = "Effect Editor";
                    // The command ignores its parameter and discards the bool returned by the
                    // dialog helper.
                    toolButton.Command = new LSCore.Commands.DelegateCommand((parameter) => TryCreateEffectEditorDialog());

                    UI.MacrosHelper.GetService<ToolBarService>().AddItem(toolButton, "Editors");

                    ProjectPlugin projectPlugin = UI.MacrosHelper.GetPlugin<ProjectPlugin>();
                    // The project plugin is optional, and its absence does not fail Start.
                    if (projectPlugin != null)
                    {
                        projectPlugin.ProjectLoading += OnProjectLoading;
                    }
                }
            }
            catch (Exception e)
            {
                // Any exception during setup is reported and returns false, leaving isInitialized
                // false.
                IMessageService service = UI.MacrosHelper.GetMessageService();
                if (service != null)
                {
                    service.PostErrorMessage("Can't create effect editor form: " + e.Message);
                }
                return false;
            }

            // Only the successful path marks the plugin initialized.
            isInitialized = true;
            return true;
        }

        public override bool Stop()
        {
            DeInit();
            // Stop reports success only when DeInit cleared the flag, or when the plugin was never
            // initialized.
            return !isInitialized;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            DeInit();
        }

        public override void OnModuleLoaded(object sender, EventArgs e)
        {
            // Users with developer permissions start browsing in the default source path, and
            // everyone else starts in the regular source path.
            if (FileAccess.Instance.HasDeveloperPermissions() == true)
            {
                EffectEditorDocumentManager.Instance.InitialDirectory = FrameworkPlugin.EffectEditorEffectsDefaultSourcePath;
            }
            else
            {
                EffectEditorDocumentManager.Instance.InitialDirectory = FrameworkPlugin.EffectEditorEffectsSourcePath;
            }

            // An open form is refreshed so it reflects the newly loaded module.
            if (effectEditor != null)
            {
                effectEditor.RefreshData();
            }
        }

        public override void EnableUI()
        {
            if (effectEditor != null)
                effectEditor.Enabled = true;
        }

        public override void DisableUI()
        {
            if (effectEditor != null)
                effectEditor.Enabled = false;
        }

        private void DeInit()
        {
            if (isInitialized == true)
            {
                // This stays true when the content-browser handler could not be removed, and it
                // keeps isInitialized set, so a later DeInit tries again and Start will not redo
                // setup.
                bool needReSubscribe = false;

                PanelService panelService = UI.MacrosHelper.GetService<PanelService>();
                if (panelService != null)
                {
                    ContentBrowser contentBrowser = panelService.GetPanel<ContentBrowser>();
                    if (contentBrowser != null)
                    {
                        contentBrowser.OpenInEditorRequested -= ContentBrowserOpenInEditorRequested;
                    }
                    else
                    {
                        needReSubscribe = true;
                    }
                }
                else
                {
                    needReSubscribe = true;
                }

                // The reference is cleared so the next TryCreateEffectEditorDialog builds a new
                // form.
                if ((effectEditor != null) && (effectEditor.IsDisposed == false))
                {
                    effectEditor.Close();
                    effectEditor = null;
                }

                if (needReSubscribe == false)
                {
                    isInitialized = false;
                }

                ProjectPlugin projectPlugin = UI.MacrosHelper.GetPlugin<ProjectPlugin>();
                if (projectPlugin != null)
                {
                    // This runs even when needReSubscribe is true, so a repeated DeInit removes
                    // the handler again, which is a no-op for C# events.
                    projectPlugin.ProjectLoading -= OnProjectLoading;
                }

                // Every file that EnumerateFiles returns for the preview folder is deleted on each
                // teardown.
                if (LSCore.IO.Directory.Exists(EffectFileNameHelper.PreviewFolder))
                {
                    var files = LSCore.IO.Directory.EnumerateFiles(EffectFileNameHelper.PreviewFolder);

                    foreach (var fileName in files)
                    {
                        LSCore.IO.File.Delete(fileName);
                    }
                }
            }
        }

        private void ContentBrowserOpenInEditorRequested(object sender, OpenInEditorRequestedEventArgs e)
        {
            var effectResource = e.Resource as EffectResource;
            // Non-effect resources are ignored, and the form is created or shown before the source
            // file is checked.
            if ((effectResource != null) && TryCreateEffectEditorDialog())
            {
                string sourceFile = effectResource.EditorSourceFile;
                // A null source file skips straight to the parameterless OpenEffectDocument below.
                if (sourceFile != null)
                {
                    try
                    {
                        EFileRights result = FileAccess.Instance.OpenFile(sourceFile);
                        // Only Write rights open the file. Any other result shows an error box and
                        // returns without the fallback.
                        if (result == EFileRights.Write)
                        {
                            effectEditor.OpenEffectDocument(sourceFile);
                        }
                        else
                        {
                            MessageBox.Show("Can not open file! See message panel for details", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        // This return means the fallback runs only when the source file is null or
                        // opening it threw.
                        return;
                    }
                    catch (Exception exception)
                    {
                        IMessageService service = UI.MacrosHelper.GetMessageService();
                        if (null != service)
                        {
                            service.PostWarningMessage("Can't open effect for edit: " + exception.Message);
                        }
                    }
                }

                try
                {
                    effectEditor.OpenEffectDocument();
                }
                catch (Exception exception)
                {
                    IMessageService service = UI.MacrosHelper.GetMessageService();
                    if (null != service)
                    {
                        service.PostWarningMessage("Can't open effect for edit: " + exception.Message);
                    }
                }
            }
        }

        #endregion

        #region Inner Logic

        [MethodImpl(MethodImplOptions.NoOptimization)]
        private bool TryCreateEffectEditorDialog()
        {
            try
            {
                // Definitions are reloaded whenever the form is missing, disposed or hidden, so
                // each reopening picks up current files, while a visible form is reused without a
                // reload.
                if ( ( effectEditor == null) || (effectEditor.IsDisposed == true) || (effectEditor.Visible == false))
                {
                    // InitializeEffectEditorParameters returns only true in its shown body, so a
                    // failed load arrives as an exception handled in the catch below.
                    if (InitializeEffectEditorParameters() == false)
                    {
                        return false;
                    }
                }

                if ((effectEditor == null) || (effectEditor.IsDisposed == true))
                {
                    PreviewService previewService = UI.MacrosHelper.GetService<PreviewService>();
                    if (previewService != null)
                    {
                        PreviewPanel previewPanel = previewService.PreviewPanel;
                    }

                    // A form that is hidden but not disposed is shown again rather than recreated.
                    effectEditor = new EffectEditorForm();
                }

                if (effectEditor.Visible == false)
                {
                    effectEditor.Show();
                }

                if (effectEditor.WindowState == FormWindowState.Minimized)
                {
                    // A minimized form is restored to the state stored in LastState.
                    effectEditor.WindowState = effectEditor.LastState;
                }

                effectEditor.BringToFront();

                return true;
            }
            catch (Exception ex)
            {
                IMessageService service = UI.MacrosHelper.GetMessageService();
                if (service != null)
                {
                    service.PostErrorMessage("Can't create effect editor form: " + ex.Message);
                }
                return false;
            }
        }

        private void InitializeDefinitions()
        {
            string moduleDefinitionPath = FrameworkPlugin.EffectEditorModuleDefinitionPath;
            string componentDefinitionPath = FrameworkPlugin.EffectEditorComponentDefinitionPath;

            // Unlike InitializeEffectEditorParameters, this load is skipped for empty paths or
            // denied access instead of being attempted.
            if (string.IsNullOrEmpty(moduleDefinitionPath) == false &&
                string.IsNullOrEmpty(componentDefinitionPath) == false &&
                FileAccess.Instance.IsAccessGranted(moduleDefinitionPath) &&
                FileAccess.Instance.IsAccessGranted(componentDefinitionPath))
            {
                ComponentInstance.Definition.ModuleDefinition.Load(moduleDefinitionPath);
                ComponentInstance.Definition.Load(componentDefinitionPath);
            }
        }

        public bool InitializeEffectEditorParameters()
        {
            string moduleDefinitionPath = FrameworkPlugin.EffectEditorModuleDefinitionPath;
            string componentDefinitionPath = FrameworkPlugin.EffectEditorComponentDefinitionPath;

            // Both loads run without checking paths or access, so any failure propagates to the
            // caller.
            ComponentInstance.Definition.ModuleDefinition.Load(moduleDefinitionPath);
            ComponentInstance.Definition.Load(componentDefinitionPath);

            return true;
        }

        #endregion

        #region Event Handlers methods

        private void OnProjectLoading(object sender, EventArgs args)
        {
            // When no form exists, a project load does nothing.
            effectEditor?.UnloadPreviewEffect();
        }

        #endregion

        #region Member variables

        /// <summary>
        /// This holds the single editor form, and it is null before the first open and after
        /// DeInit.
        /// </summary>
        private EffectEditorForm effectEditor = null;
        /// <summary>
        /// This is set only by a successful Start and cleared only by DeInit when the
        /// content-browser handler was removed.
        /// </summary>
        private bool isInitialized = false;

        #endregion
    }
}
