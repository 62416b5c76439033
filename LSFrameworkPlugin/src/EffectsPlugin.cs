/*
 * Registers a plugin whose Start hooks a View submenu item to the gizmo manager's particle toggle;
 * Init and Stop only report success.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Shows or hides the particle effect gizmos of the level from the View menu.
    /// </summary>
    public class EffectsPlugin : IPlugin
    {
        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            // Without the menu bar service no item is added, yet Start still reports success.
            if (menuBarService != null)
            {
                ToolStripMenuItem toggle = new ToolStripMenuItem();
                toggle.Name = "Toggle effect gizmos";
                toggle.Text = "Toggle effect gizmos";
                // Each click flips whether the particle gizmos are shown, so the same item both
                // shows and hides them.
                toggle.Click += (sender, e) => MGizmoManager.Instance.ToggleGizmos(EGizmoType.eGizmoType_Particle);
                menuBarService.AddSubMenuItem("View", toggle);
            }
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            // Nothing is written on auto-save; the call answers false.
            return false;
        }
    }
}
