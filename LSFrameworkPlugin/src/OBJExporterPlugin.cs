using System;
using System.Windows.Forms;
using AlnoTix;
using System.Runtime.InteropServices;

namespace DortaLor
{
    /// <summary>
    /// Plugin to export selected objects as OBJ.
    /// </summary>
    public class OBJExporterPlugin : IPlugin
    {
        /// <summary>
        /// Dialog for user interface.
        /// </summary>
        OBJExportDialog m_Dialog;

        /// <summary>
        /// Called when plugin loaded.
        /// </summary>
        /// <returns>True if plugin successfully loaded.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            // Nothing to set up at load; the menu item is added in Start.
            return true;
        }

        /// <summary>
        /// Called when engine has been started, so plugin can initialize menu items.
        /// </summary>
        /// <returns>True if plugin successfully started.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            // Each RegisterMenu call adds another menu item, so Start running more than once per
            // load would duplicate the entry.
            RegisterMenu();
            return true;
        }

        /// <summary>
        /// Called when engine will be stopped so plugin can cleanup.
        /// </summary>
        /// <returns>True if plugin successfully stopped.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        /// <summary>
        /// Auto save is happening right now.
        /// </summary>
        /// <param name="autoSavePath">Folder path of this auto save.</param>
        /// <param name="autoSavePlugin">Plugin which called auto save function.</param>
        /// <returns>False if this plugin currently can't use auto save.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool AutoSave(String autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        /// <summary>
        /// Called when game exits.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnGameExits(object sender, EventArgs e)
        {
            // After the user closes the dialog it is disposed, and the check keeps Close from
            // being called on it again.
            if (m_Dialog != null && !m_Dialog.IsDisposed)
            {
                m_Dialog.Close();
            }
        }

        /// <summary>
        /// Called when level is unloaded.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void OnLevelUnloaded(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Registers plugin's menu items.
        /// </summary>
        protected void RegisterMenu()
        {
            // Assumes the menu bar service is registered by the time Start runs.
            MenuBarService menu = (MenuBarService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService));

            ToolStripMenuItem item = new ToolStripMenuItem();
            item.Name = "Export selected objects(.obj)...";
            item.Text = "Export selected objects(.obj)...";
            item.Click += new EventHandler(CreateExportDialog);
            menu.AddSubMenuItem("Tools", item);
        }
        
        /// <summary>
        /// Function called when user clicks on export menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void CreateExportDialog(object sender, EventArgs e)
        {
            //Prevent multiple instances of export form
            if (m_Dialog != null && !m_Dialog.IsDisposed)
            {
                // Only a hidden dialog is shown again; a visible one is just brought to front, so
                // at most one export dialog exists.
                if (m_Dialog.Visible == false)
                    m_Dialog.Show(AlnoTix.ToolFramework.Instance.MainForm);

                m_Dialog.BringToFront();
            }
            else
            {
                // Reached on first use or after the previous dialog was closed and disposed.
                m_Dialog = new OBJExportDialog();
                // With the main form as owner, the dialog stays above it and minimizes with it.
                m_Dialog.Show(AlnoTix.ToolFramework.Instance.MainForm);
            }
        }
    } //OBJExporterPlugin
}
