/*
 * Adds a Fix-o-matic entry to the editor's Tools menu that opens a FixomaticWindow, and keeps the
 * physics tab of the last opened window in step with the game. Level and pause events all route
 * through HidePhysics, which finds the window's FixomaticViewModel and its MovablePhysicsViewModel
 * child. Stop disposes that view model if a window was ever opened.
 */
using EoCPlugin;
using EoCUI.FixPlugin.Forms;
using EoCUI.FixPlugin.MVVM.ViewModels;
using EoCUI.FixPlugin.Windows;
using AlnoTix;
using System;
using System.Linq;
using System.Windows.Forms;
using UiLibrary;

namespace EoCUI.FixPlugin
{
    public class FixomaticPlugin : IPlugin
    {
        /// <summary>
        /// Only the most recent window is kept. Each menu click creates a new window and replaces
        /// this reference. It stays null until the first click, and every handler checks for that.
        /// </summary>
        FixomaticWindow m_Fixer;

        public override bool Init()
        {
            // Nothing to initialize
            return true;
        }

        public override bool Start()
        {
            // Add controls to the toolbar menu
            ToolStripMenuItem item = new ToolStripMenuItem
            {
                ToolTipText = "Fix-o-matic...",
                Text = "Fix-o-matic..."
            };
            item.Name = item.Text;
            item.Click += (a, e) =>
            {
                m_Fixer = new FixomaticWindow();
                m_Fixer.Show();
            };
            MacrosHelper.GetService<MenuBarService>().AddSubMenuItem("Tools", item);

            return true;
        }

        public override bool Stop()
        {
            if (m_Fixer != null)
            {
                if (m_Fixer.DataContext is FixomaticViewModel vm)
                    vm.Dispose();
            }
            return true;
        }

        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
            HidePhysics(true);
        }

        public override void OnLevelStarted(object sender, EventArgs e)
        {
            HidePhysics(false);
        }

        public override void OnGameUnpaused(object sender, EventArgs e)
        {
            HidePhysics(true);
        }

        public override void OnGamePaused(object sender, EventArgs e)
        {
            HidePhysics(false);
        }

        public override bool AutoSave(string source, AutoSavePlugin plugin)
        {
            // Nothing to save
            return false;
        }

        /// <summary>
        /// hide true disables physics (on level unload and unpause), and false enables it (on level
        /// start and pause). The visuals are hidden in both cases before the flag is set. Nothing
        /// happens unless a window exists, its DataContext is a FixomaticViewModel, and that view
        /// model holds a MovablePhysicsViewModel.
        /// </summary>
        void HidePhysics(bool hide)
        {
            if (m_Fixer != null)
            {
                var vm = m_Fixer.DataContext as FixomaticViewModel;
                if (vm != null)
                {
                    var physics = vm.Items.FirstOrDefault(item => item is MovablePhysicsViewModel) as MovablePhysicsViewModel;
                    if (physics != null)
                    {
                        physics.HidePhysicsVisuals();
                        physics.PhysicsEnabled = !hide;
                    }
                }
            }
        }
    }
}
