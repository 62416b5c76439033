/*
 * Keeps a dictionary from a combined key value to a handler. RegisterShortcut adds entries, and
 * KeyDown checks each incoming key event against every entry, calling each handler whose key code
 * and modifiers match. The dictionary is created with the object, so shortcuts can be registered
 * before Initialize or Start runs. No member removes a shortcut.
 */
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

        /// <summary>
        /// Handlers get no arguments, so they cannot see the key event or mark it handled; KeyDown
        /// never sets e.Handled.
        /// </summary>
        public delegate void ShortcutHandler();
        /// <summary>
        /// Each key holds the key code and modifier flags combined, one handler per combination.
        /// </summary>
        private readonly Dictionary<Keys,ShortcutHandler> m_Shortcuts = new Dictionary<Keys, ShortcutHandler>();

        public virtual string Name => "ShortcutService";

        /// <summary>
        /// Initialize, Start and Stop do no work and always report success.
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
        {
        }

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

        public virtual bool MouseUp(object sender, MouseEventArgs e)
        {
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

        /// <summary>
        /// Every entry is scanned rather than looked up, because the incoming event splits code and
        /// modifiers while the stored key holds them together. A handler that calls
        /// RegisterShortcut with a new key changes m_Shortcuts during this foreach, and the
        /// enumeration then throws. For a stored Keys.Control | Keys.S, masking with Keys.KeyCode
        /// gives Keys.S and masking with Keys.Modifiers gives Keys.Control, matching a Ctrl+S
        /// press.
        /// </summary>
        public virtual void KeyDown(object sender, KeyEventArgs e)
        {
            foreach(var shortcut in m_Shortcuts)
            {
                // Splits the stored key into code and modifiers so Ctrl+S matches only with
                // exactly Ctrl held, not Ctrl+Shift+S.
                if ( e.KeyCode == (shortcut.Key & Keys.KeyCode) && e.Modifiers == (shortcut.Key & Keys.Modifiers))
                    shortcut.Value();
            }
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

        public virtual void EnableUI()
        {
        }

        public virtual void DisableUI()
        {
        }
          
        /// <summary>
        /// The key should combine one key code with any modifier flags. Because OR is order-free,
        /// Keys.Control | Keys.S and Keys.S | Keys.Control are the same entry. A key registered
        /// with no modifiers fires only when no modifier is held.
        /// </summary>
        public void RegisterShortcut(Keys key, ShortcutHandler handler)
        {
            ErrorService errorService = null;
            // A second registration for the same combination is reported and ignored; the first
            // handler is kept.
            if (m_Shortcuts.ContainsKey(key))
            {
                // The error service is looked up only when a duplicate is found, not when the
                // shortcut is stored.
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                
                errorService.Msg("Shortcut '" + key + "' already registered");
            }
            else
            {
                // The handler is stored as given, and KeyDown calls it for every matching key
                // press.
                m_Shortcuts.Add(key, handler);
            }
        }
    }
}
