using WeifenLuo.WinFormsUI.Docking;

namespace BelraLor.Controls
{
    /// <summary>
    /// A dockable editor panel. A panel made with an id is one of several panels of its type
    /// (e.g. one per edited resource); a panel without an id is unique.
    /// </summary>
    public class DockContentControl : DockContent
    {
        public DockContentControl()
        {
        }

        public DockContentControl(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Tells panels of the same type apart; null for a unique panel.
        /// </summary>
        public string Id { get; protected set; }

        /// <summary>
        /// Called when the user closes the panel; closes it when <see cref="CanClose"/> allows.
        /// </summary>
        public virtual void OnClose()
        {
            if (CanClose())
                Close();
        }

        /// <summary>
        /// Whether the panel may close now, e.g. false while it holds unsaved changes the user
        /// wants to keep.
        /// </summary>
        public virtual bool CanClose()
        {
            return true;
        }
    }
}
