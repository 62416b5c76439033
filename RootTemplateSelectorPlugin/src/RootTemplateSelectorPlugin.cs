using System;

namespace RootTemplateSelectorPlugin
{
    using System;
    using DortaLor;
    using AlnoTix;
    using MVVM.Controls;

    /// <summary>
    /// Plug-in entry point. Start subscribes the preview image provider to ticks and builds the
    /// shared preview panel; Stop undoes both; level and module events load and save the
    /// per-project quick-access lists.
    /// </summary>
    public sealed class RootTemplateSelectorPlugin : IPlugin
    {
        // Public methods declared from IPlugin interface
        public override bool Init()
        {
            return true;
        }

        /// <summary>
        /// Start must run before any RootTemplateSelectorPreviewer is constructed, because each
        /// instance hosts the static dock panel created here.
        /// </summary>
        public override bool Start()
        {
            // The ticker will call IUpdateable::Update() methods for each subscribed IUpdateable.
            ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>()?.AddUpdateableObject(RootTemplatePreviewImageProvider.Instance);

            // Initialize the Previewer's static fields.
            RootTemplateSelectorPreviewer.Start();

            // Template properties open the selector in a dialog; the picked template's name is the
            // property value; a cancelled dialog keeps the edited template's current root template.
            ITemplateManager.TemplateIDHandler = context => ShowSelectorDialog()?.Name ?? (context as MGameObjectTemplate)?.RootTemplate;

            return true;
        }

        /// <summary>
        /// Unsubscribe from ticks before disposing the provider, so no Update call reaches a
        /// disposed instance.
        /// </summary>
        public override bool Stop()
        {
            // Unsubscribe from the ticker service.
            ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>()?.RemoveUpdateableObject(RootTemplatePreviewImageProvider.Instance);

            // Release the preview image provider.
            RootTemplatePreviewImageProvider.Instance.Dispose();

            // Dispose the DockPanel and PreviewPanel.
            RootTemplateSelectorPreviewer.PreviewerDockPanel?.Dispose();
            // Both disposals are null-conditional so Stop does not throw if Start never ran.
            RootTemplateSelectorPreviewer.PreviewPanel?.Dispose();

            return true;
        }

        /// <summary>
        /// The list is cleared first, so when no active project is found the lists stay empty and
        /// nothing from the previous project is kept.
        /// </summary>
        public override void OnLevelStarted(object sender, EventArgs e)
        {
            // Project reload detected => clean up.
            QuickAccessPanelRootTemplatesProvider.Instance.Clear();

            // (Re)acquire project via service API.
            MProject project = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>()?.GetPlugin<ProjectPlugin>()?.GetActiveProject();

            // Configuration file name must include a project name since different projects can contain different sets of entity templates.
            if (project != null)
            {
                // The GUID keeps each project's favourites and recents in a separate file.
                // SetConfigPath must come before Load, which reads from that path.
                QuickAccessPanelRootTemplatesProvider.Instance.SetConfigPath($"RootTemplateSelectorConfig_{project.GetGUID()}.xml");

                // Load the config file associated with the provided project.
                QuickAccessPanelRootTemplatesProvider.Instance.Load();
            }
        }

        /// <summary>
        /// Save must run before Clear, otherwise the emptied lists would be written.
        /// </summary>
        public override void OnModuleUnloaded(object sender, EventArgs args)
        {
            // Manual save is required here since Level is not being saved when Module unloaded.
            QuickAccessPanelRootTemplatesProvider.Instance.Save();

            // Clean up the provider.
            QuickAccessPanelRootTemplatesProvider.Instance.Clear();
        }
        /// <summary>
        /// Only rendering resources are released here; the panel object itself stays alive until
        /// Stop disposes it.
        /// </summary>
        public override void OnGameExits(object sender, EventArgs args)
        {
            RootTemplatePreviewImageProvider.Instance.Dispose();

            // Clean up the preview panel.
            RootTemplateSelectorPreviewer.PreviewPanel?.DestroyResources();
        }

        //~END of public methods declared from IPlugin interface

        /// <summary>
        /// Shows the selector modally; Return, double click or a quick-access pick confirm, Escape
        /// cancels.
        /// </summary>
        private static Entity ShowSelectorDialog()
        {
            var selector = new MVVM.Views.RootTemplateSelector();
            var window = new System.Windows.Window { Title = "Select Root Template", Content = selector, Width = 640, Height = 560 };
            selector.SelectionCompleted += (sender, args) => window.DialogResult = true;
            selector.SelectionCanceled += (sender, args) => window.DialogResult = false;
            return window.ShowDialog() == true ? selector.SelectedRootTemplate : null;
        }
    }
}
