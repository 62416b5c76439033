using System;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// The plugin that prepares the scene before the light probes render and restores it after
    /// (hiding and showing the editor-only objects). The game plugin registers its own as the
    /// instance.
    /// </summary>
    public class PreAndPostRenderPlugin : IPlugin
    {
        private static PreAndPostRenderPlugin s_Instance = new PreAndPostRenderPlugin();

        public static PreAndPostRenderPlugin Instance
        {
            get { return s_Instance; }
            set { s_Instance = value; }
        }

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Hides the gizmos so they do not show in the captured cubemaps.
        /// </summary>
        public virtual void OnPreRender()
        {
            MGizmoManager.Instance.HideAllGizmos();
        }

        public virtual void OnPostRender()
        {
            MGizmoManager.Instance.ShowAllGizmos();
        }
    }
}
