/*
 * Adds a Project menu entry that opens a modal publish window for the active mod. When the window
 * raises its Publish event, the plugin collects the title, thumbnail, description, tags, target
 * and visibility and passes them to a PublishBackend it creates on first use. The plugin is also
 * that backend's progress hook, so backend messages come back through OnProgress, OnNewPublishTask
 * and SetCurrentProgress and are shown in the window. m_Window is set only while the dialog is
 * open, and the hook methods do nothing without it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPluginCSharp;

namespace EoCPlugin
{
    /// <summary>
    /// Publishing: "Project/Publish..." opens the publish window for the active project; Publish
    /// packs the project and, for the workshop target, uploads it, reporting progress in the
    /// window.
    /// </summary>
    public class PublishPlugin : IPlugin, IPublishProgressHook
    {
        /// <summary>
        /// Non-null only from window creation until ShowDialog returns; the progress callbacks
        /// check it before touching the window.
        /// </summary>
        private PublishWindow m_Window;
        /// <summary>
        /// Created on the first publish and reused afterwards; Stop disposes it if it exists.
        /// </summary>
        private PublishBackend m_Backend;

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            MenuBarService menu = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (menu != null)
                menu.AddSubMenuItem("Project", new ToolStripMenuItem("Publish...", null, ShowPublishWindow));
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            if (m_Backend != null)
                m_Backend.Dispose();
            return true;
        }

        public void ShowPublishWindow(object sender, EventArgs e)
        {
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
            {
                MessageBox.Show("Load a project before publishing it.", "Publish");
                return;
            }
            m_Window = new PublishWindow();
            m_Window.ProjectTitle = mod.Name;
            // The workshop target is offered only if the service reports itself available when the
            // window opens.
            m_Window.CanPublishToSteamWorkshop = net.UGCService.IsAvailable;
            // The handler runs while the dialog is modal, so m_Window is set for the whole
            // publish.
            m_Window.PublishClicked += Publish;
            m_Window.ShowDialog();
            // Cleared after the window closes, so any later progress callback is ignored by
            // OnProgress.
            m_Window = null;
        }

        private void Publish()
        {
            if (m_Backend == null)
                m_Backend = new PublishBackend();
            // Marks the window busy for the run. OnProgress clears the flag on a Finished or Error
            // message, and it is cleared again once StartToPublish returns.
            m_Window.IsPublishing = true;
            // Project tags come first, as strings from PublishingUtility, followed by the selected
            // feature tags under their enum identifiers.
            List<string> tags = new List<string>();
            foreach (EPublishTag tag in m_Window.ProjectTags)
                tags.Add(PublishingUtility.PublishTagToString(tag));
            foreach (EWorkshopFeatureTags tag in m_Window.GetSelectedWorkshopFeatureTags())
                tags.Add(tag.ToString());
            // Any target other than the workshop gives false.
            bool toWorkshop = m_Window.GetSelectedPublishTarget() == EPublishTarget.EPublishTarget_SteamWorkshop;
            m_Backend.StartToPublish(m_Window.ProjectTitle, m_Window.ProjectThumbnailPath, m_Window.ProjectDescription, toWorkshop, tags,
                ToVisibility(m_Window.GetSelectedWorkshopVisibility()), true, this);
            m_Window.IsPublishing = false;
        }

        private static net.EUGCVisibility ToVisibility(EWorkshopVisibility visibility)
        {
            // Friends-only and private map across; any other value, including public, becomes
            // Public.
            switch (visibility)
            {
                case EWorkshopVisibility.EWorkshopVisibility_FriendsOnly:
                    return net.EUGCVisibility.FriendsOnly;
                case EWorkshopVisibility.EWorkshopVisibility_Private:
                    return net.EUGCVisibility.Private;
                default:
                    return net.EUGCVisibility.Public;
            }
        }

        #region IPublishProgressHook

        /// <summary>
        /// Each message replaces the task text. Errors are also posted to the message service, and
        /// any type other than Progress ends the busy state.
        /// </summary>
        public void OnProgress(EProgressType type, string message)
        {
            if (m_Window == null)
                return;
            m_Window.TaskDescription = message;
            if (type == EProgressType.eProgressType_Error)
                ToolFramework.Instance.MessageService.PostErrorMessage(message);
            if (type != EProgressType.eProgressType_Progress)
                m_Window.IsPublishing = false;
        }

        public void OnNewPublishTask(int maxProgress, int files)
        {
            if (m_Window != null)
            {
                m_Window.TaskName = "Publishing";
                // A maximum of 0 or 1 leaves no steps to show, so the bar becomes indeterminate.
                m_Window.IsIndeterminate = maxProgress <= 1;
                m_Window.TaskProgress = 0.0;
            }
        }

        public void SetCurrentProgress(int currentProgress, int secLeft, int files)
        {
            if (m_Window != null)
                m_Window.TaskProgress = currentProgress;
        }

        #endregion
    }
}
