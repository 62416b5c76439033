/*
 * Gathers settings objects and presents them in a preferences dialog reached from an Options menu
 * item. Initialize must run before Start or Add, because it creates the list that both use. Start
 * adds the framework's Configuration and CurrentControlScheme unless they were already added.
 * SaveAll calls Save on each object in the order it was added. The remaining IService input and
 * game hooks do nothing, and the mouse hooks return false.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlnoTix
{
    public class OptionService : IService
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        #region IService Members

        public virtual String Name
        {
            get { return "OptionService"; }
        }

        public virtual bool Initialize()
        {
            // A second call replaces the list and drops every object added so far.
            m_PropertyGridObjects = new List<ISettingsObject>();
            return true;
        }

        public virtual bool Start()
        {
            // The framework's own settings are always offered in the preferences dialog.
            foreach (ISettingsObject settings in new ISettingsObject[] { ToolFramework.Instance.Configuration, ToolFramework.Instance.CurrentControlScheme })
            {
                // Skips objects that were already added before Start, since Add itself does not
                // check for duplicates. A null setting fails Contains, and Add then ignores it.
                if (!m_PropertyGridObjects.Contains(settings))
                {
                    Add(settings);
                }
            }
            return true;
        }

        public virtual bool Stop()
        {
            return true;
        }

        public virtual void AddMenuItem()
        {
            ToolStripMenuItem l_subMenu = null;
            MenuBarService l_menuBarService = null;

            l_subMenu = null;
            
            // If no MenuBarService is registered, no Preferences item is created and no error is
            // raised.
            l_menuBarService = (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null) ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MenuBarService)) as MenuBarService : null;
            if (l_menuBarService != null)
            {
                l_subMenu = new ToolStripMenuItem();

                l_subMenu.Name = "Preferences";
                l_subMenu.ShortcutKeys = Keys.Control | Keys.P;
                l_subMenu.ShowShortcutKeys = true;
                l_subMenu.Text = "Preferences";
                l_subMenu.Click += new System.EventHandler(OnMenuItemClicked);

                // Places the item under the menu named "Options", where Ctrl+P also triggers it.
                l_menuBarService.AddSubMenuItem("Options", l_subMenu);
            }
        }

        public void SaveAll()
        {
            ISettingsObject l_isettingsObject;

            l_isettingsObject = null;

            // An exception from one Save stops the loop, so later objects are not saved and the
            // exception reaches the caller.
            foreach (ISettingsObject l_propObj in m_PropertyGridObjects)
            {
                l_isettingsObject = l_propObj;
                l_isettingsObject.Save();
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// The game, level and module lifecycle hooks in this region are empty; the service keeps
        /// no state tied to them.
        /// </summary>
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

        /// <summary>
        /// Each mouse hook in this region returns false and performs no work.
        /// </summary>
        public virtual bool MouseUp(object sender, MouseEventArgs e)
        {
            return false;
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

        public virtual void MouseDrag(object sender, DragEventArgs e)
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

        public virtual void EnableUI()
        {
              
        }

        public virtual void DisableUI()
        {

        }

        /// <summary>
        /// Null is ignored and duplicates are allowed. Calling this before Initialize throws,
        /// because the list is still null.
        /// </summary>
        public void Add(ISettingsObject @object)
        {
            if (@object != null)
            {
                m_PropertyGridObjects.Add(@object);
            }
        }
        #endregion

        #region EventHandler
        private void OnMenuItemClicked(object sender, EventArgs e)
        {
            // Opens the dialog non-modally, so repeated clicks can open several preferences
            // windows at once.
            OpenPreferences(false);
        }

        /// <summary>
        /// Opens the preferences dialog over the settings objects; modal holds the caller until it
        /// is closed.
        /// </summary>
        public void OpenPreferences(bool modal)
        {
            OptionForm l_settingForm = null;
            // Each call creates a new dialog. The dialog is given the live list, not a copy of it.
            l_settingForm = new OptionForm(this);
            l_settingForm.UpdateProperties(m_PropertyGridObjects);
            // ShowDialog blocks until the dialog is closed; Show returns at once.
            if (modal)
                l_settingForm.ShowDialog();
            else
                l_settingForm.Show();
        }
        #endregion

        #region Members
        /// <summary>
        /// Null until Initialize runs; it holds the settings objects in the order they were added.
        /// </summary>
        private List<ISettingsObject> m_PropertyGridObjects;
        #endregion
    }
}
