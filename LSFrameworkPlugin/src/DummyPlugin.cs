/*
 * Plugin for the level's dummies. Init fetches the dummy manager singleton, and Start adds two
 * View menu entries that toggle the dummies and their overhead names. The manager is cleared when
 * the game exits or the level unloads, and nothing is auto-saved.
 */
using System;
using System.Windows.Forms;
using AlnoTix;

namespace DortaLor
{
    /// <summary>
    /// Keeps the level's dummies: the View menu shows or hides them, and the manager is cleared
    /// when a level or game session ends.
    /// </summary>
    public class DummyPlugin : IPlugin
    {
        private MDummyManager m_DummyManager;

        public override bool Init()
        {
            m_DummyManager = MDummyManager.Instance;
            return true;
        }

        public override bool Start()
        {
            MenuBarService menuBarService = (MenuBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));
            // The menu entries are added only when a menu bar service exists.
            if (menuBarService != null)
            {
                ToolStripMenuItem toggle = new ToolStripMenuItem();
                toggle.Name = "Toggle dummies";
                toggle.Text = "Toggle dummies";
                // The handlers read m_DummyManager when clicked, so Init must have run before the
                // first click.
                toggle.Click += (sender, e) => m_DummyManager.ToggleDummies();
                menuBarService.AddSubMenuItem("View", toggle);

                ToolStripMenuItem toggleOverhead = new ToolStripMenuItem();
                toggleOverhead.Name = "Toggle dummy names";
                toggleOverhead.Text = "Toggle dummy names";
                toggleOverhead.Click += (sender, e) => m_DummyManager.ToggleDummiesOverhead();
                menuBarService.AddSubMenuItem("View", toggleOverhead);
            }
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Returns false: the plugin writes no auto-save data.
        /// </summary>
        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            m_DummyManager.Clear();
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            m_DummyManager.Clear();
        }
    }
}
