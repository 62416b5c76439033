namespace AlnoTix
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    /// <summary>
    /// This is the interface for a plugin.
    /// A plugin is a service module which receives input
    /// via the link to the service manager.
    /// This interface provides standard service
    /// implementations.
    /// </summary>
    public abstract class IPlugin
    {
        /// <summary>
        /// Returns are marshalled as one byte for native callers.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Init();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Start();

        [return: MarshalAs(UnmanagedType.U1)]
        public abstract bool Stop();

        /// <summary>
        /// Default reports no save; PluginService combines results with AND, so one plugin keeping
        /// this default makes the total false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AutoSave(string path, AutoSavePlugin plugin)
        {
            return false;
        }

        #region Event Methods
        public virtual void OnGameStarted(object sender, EventArgs e)
        {
        }

        public virtual void OnGameExits(object sender, EventArgs e)
        {
        }

        public virtual void OnGamePaused(object sender, EventArgs e)
        {
        }

        public virtual void OnGameUnPaused(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Newer name of OnGameUnPaused; plugins that override the older name still get the call.
        /// </summary>
        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
            OnGameUnPaused(sender, e);
        }

        public virtual void OnClientGamePaused(object sender, EventArgs e)
        {
        }

        public virtual void OnClientGameUnpaused(object sender, EventArgs e)
        {
        }

        public virtual void OnLevelStarted(object sender, EventArgs e)
        {
        }

        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
        }

        public virtual void OnLevelLoaded(object sender, EventArgs e)
        {
        }

        public virtual void OnLevelUnloaded(object sender, EventArgs e)
        {
        }

        public virtual void OnModuleLoaded(object sender, EventArgs e)
        {
        }

        public virtual void OnModuleUnloaded(object sender, EventArgs e)
        {
        }

        public virtual void OnDrawDebug(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Handle mouse button release.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseUp(object sender, MouseEventArgs eventArgs)
        {
            return false;
        }

        /// <summary>
        /// Handle mouse drag.
        /// </summary>
        public virtual void MouseDrag(object sender, DragEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Handle mouse move.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseMove(object sender, MouseEventArgs eventArgs)
        {
            return false;
        }

        /// <summary>
        /// Handle mouse button press.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseDown(object sender, MouseEventArgs eventArgs)
        {
            return false;
        }

        /// <summary>
        /// Handle mouse wheel.
        /// </summary>
        public virtual void MouseWheel(object sender, MouseEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Handle mouse drag and drop.
        /// </summary>
        public virtual void DragDrop(object sender, DragEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Handle key down presses.
        /// </summary>
        public virtual void KeyDown(object sender, KeyEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Handle key up presses.
        /// </summary>
        public virtual void KeyUp(object sender, KeyEventArgs eventArgs)
        {
        }

        /// <summary>
        /// Handle key presses that generate one or more characters.
        /// </summary>
        public virtual void KeyPress(object sender, KeyPressEventArgs eventArgs)
        {
        }

        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
        }

        #endregion

        #region Layout Methods

        /// <summary>
        /// These take no arguments, and PluginService's layout methods do not call them.
        /// </summary>
        public virtual void SaveLayout()
        {
        }

        public virtual void LoadLayout()
        {
        }

        #endregion

        public virtual void FindReferences(IResource resource, List<string> out_Feedback)
        {
        }

        public virtual void FindResourceReferences(IResource resource, ref List<IReference> out_Feedback)
        {
        }

        public virtual void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> out_Feedback)
        {
        }

        /// <summary>
        /// A plugin may refuse to let the level unload, e.g. while it holds unsaved changes.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool CanLevelUnload()
        {
            return true;
        }

        public virtual void EnableUI()
        {
        }

        public virtual void DisableUI()
        {
        }

        public virtual void Dispose()
        {
        }
    }
}
