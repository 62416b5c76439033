/*
 * Shows an error message in a message box, or, when Enabled is false, posts it to the framework's
 * MessageService as an error message so nothing waits for a click. Other code sets Enabled, which
 * starts as true, and Msg reads it on every call. Initialize, Start and Stop hold no state and
 * just report success. The game, input and layout hooks do no work, and the bool-returning mouse
 * hooks return false.
 */
using System;
using System.Windows.Forms;

namespace AlnoTix
{
    public class ErrorService : IService
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        /// <summary>
        /// The path is chosen by Enabled at the moment of the call, so flipping the property
        /// affects the next message, not earlier ones.
        /// </summary>
        public void Msg(string message)
        {
            if (!Enabled)
            {
                // Unattended runs (build mode) must not wait for a user: the message is logged.
                ToolFramework.Instance.MessageService.PostErrorMessage(message);
                return;
            }
            // MessageBox.Show is modal: the calling thread stops here until the user closes the
            // box, which is why the disabled path posts instead.
            MessageBox.Show(message);
        }

        /// <summary>
        /// False while no user is there to answer message boxes, e.g. in build mode.
        /// </summary>
        public bool Enabled { get; set; } = true;

        #region ---------IService Members ---------

        public virtual string Name
        {
            get
            {
                return "ErrorService";
            }
        }

        /// <summary>
        /// There is nothing to set up or tear down, so Initialize, Start and Stop each return true
        /// unconditionally.
        /// </summary>
        public virtual bool Initialize()
        {
            return true;
        }

        public virtual bool Start()
        {
            return true;
        }

        public virtual bool Stop()
        {
            return true;
        }


        public virtual void AddMenuItem()
        { }

        public virtual void OnGameStarted(object sender, EventArgs e)
        {
        }
        public virtual void OnGameExits(object sender, EventArgs e)
        {
        }
        public virtual void OnGamePaused(object sender, EventArgs e)
        {
        }
        public virtual void OnGameUnpaused(object sender, EventArgs e)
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

        // mouse input
        public virtual bool MouseUp(object sender, MouseEventArgs e)
        {
            // The mouse hooks return false and do nothing else, so this service never acts on
            // mouse input.
            return false;
        }
        public virtual void MouseDrag(object sender, DragEventArgs e)
        {
        }
        public virtual bool MouseMove(object sender, MouseEventArgs e)
        {
            return false;
        }
        public virtual bool MouseDown(object sender, MouseEventArgs e)
        {
            return false;
        }
        public virtual void MouseWheel(object sender, MouseEventArgs e)
        {
        }
        public virtual void DragDrop(object sender, DragEventArgs e)
        {
        }
        public virtual void KeyDown(object sender, KeyEventArgs e)
        {
        }
        public virtual void KeyUp(object sender, KeyEventArgs e)
        {
        }
        public virtual void KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        public virtual void SaveLayout(object sender, EventArgs e)
        {
        }
        public virtual void LoadLayout(object sender, EventArgs e)
        {
        }
        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// EnableUI and DisableUI leave the Enabled property untouched, so the message path changes
        /// only through that property.
        /// </summary>
        public virtual void EnableUI()
        {
        }

        public virtual void DisableUI()
        {
        }
        #endregion
    }
}
