using System;
using System.Collections.Generic;
using System.Windows.Forms;
namespace AlnoTix
{
    /// <summary>
    /// Service that maps a key combination to a handler and runs it on KeyDown; the other IService
    /// members are no-ops.
    /// </summary>
    public class ShortcutService : IService
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        public delegate void ShortcutHandler();
        /// <summary>
        /// Each key holds the key code and modifier flags combined, one handler per combination.
        /// </summary>
        private readonly Dictionary<Keys,ShortcutHandler> m_Shortcuts = new Dictionary<Keys, ShortcutHandler>();

        public virtual string Name => "ShortcutService";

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
        {
        }

        public virtual void OnGameStarted(object a, EventArgs b)
        {
        }

        public virtual void OnGameExits(object a, EventArgs b)
        {
        }

        public virtual void OnGamePaused(object a, EventArgs b)
        {
        }

        public virtual void OnGameUnpaused(object a, EventArgs b)
        {
        }

        public virtual void OnLevelLoaded(object a, EventArgs b)
        {
        }

        public virtual void OnLevelUnloaded(object a, EventArgs b)
        {
        }

        public virtual void OnModuleLoaded(object a, EventArgs b)
        {
        }

        public virtual void OnModuleUnloaded(object a, EventArgs b)
        {
        }

        public virtual bool MouseUp(object a, MouseEventArgs b)
        {
            return false;
        }

        public virtual void MouseDrag(object a, DragEventArgs b)
        {
        }

        public virtual bool MouseMove(object a, MouseEventArgs b)
        {
            return false;
        }

        public virtual bool MouseDown(object a, MouseEventArgs b)
        {
            return false;
        }

        public virtual void MouseWheel(object a, MouseEventArgs b)
        {
        }

        public virtual void DragDrop(object a, DragEventArgs b)
        {
        }

        public virtual void KeyDown(object a, KeyEventArgs b)
        {
            foreach(var shortcut in m_Shortcuts)
            {
                // Splits the stored key into code and modifiers so Ctrl+S matches only with
                // exactly Ctrl held, not Ctrl+Shift+S.
                if ( b.KeyCode == (shortcut.Key & Keys.KeyCode) && b.Modifiers == (shortcut.Key & Keys.Modifiers))
                    shortcut.Value();
            }
        }

        public virtual void KeyUp(object a, KeyEventArgs b)
        {
        }

        public virtual void KeyPress(object a, KeyPressEventArgs b)
        {
        }

        public virtual void SaveLayout(object a, EventArgs b)
        {
        }

        public virtual void LoadLayout(object a, EventArgs b)
        {
        }

        public virtual void DoubleClick(object a, MouseEventArgs b)
        {
        }

        public virtual void EnableUI()
        {
        }

        public virtual void DisableUI()
        {
        }
          
        public void RegisterShortcut(Keys key, ShortcutHandler handler)
        {
            ErrorService errorService = null;
            // A second registration for the same combination is reported and ignored; the first
            // handler is kept.
            if (m_Shortcuts.ContainsKey(key))
            {
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                
                errorService.Msg("Shortcut '" + (Keys)key + "' already registered");
            }
            else
            {
                m_Shortcuts.Add(key, handler);
            }
        }
    }
}
