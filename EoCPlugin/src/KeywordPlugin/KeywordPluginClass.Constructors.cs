/*
 * Adds a toolbar button that opens keyword editor windows, each built around the keyword manager
 * given through SetKeywordManager. Open windows are kept in m_Dialogs until they close. The game's
 * pause events enable these windows while paused and disable them while running, and game exit
 * closes them all. Start must run before any button click or game event, because it creates the
 * list those handlers use.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Resources;
using ResourceManager = System.Resources.ResourceManager;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using EoCPluginCSharp;

namespace KeywordPlugin
{
    public class KeywordPluginClass : IEoCPlugin, IUpdateable
    {
        /// <summary>
        /// Holds each open KeywordMainForm; the foreach loops cast every entry to that type.
        /// </summary>
        private ArrayList m_Dialogs;
        private IKeywordManager m_KeywordManager;

        public KeywordPluginClass()
        {

        }

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            ToolStripButton button = new ToolStripButton();
            Assembly assembly = Assembly.GetAssembly(typeof(KeywordPluginClass));
            ResourceManager resources = new ResourceManager("EoCPlugin.Icons", assembly);
            // The icon comes from the "EoCPlugin.Icons" resource set in this assembly under the
            // name "Mouth".
            button.Image = (Bitmap)resources.GetObject("Mouth");
            button.Click += new EventHandler(CreateKeywordPanel);
            button.ToolTipText = "Keyword editor";
            // This service is looked up by name and cast directly, while the tick service below is
            // looked up by type and null-checked.
            ToolBarService toolBarService = (ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService("ToolBarService");
            toolBarService.AddItem(button, "Tools");
            TickService tickService = (TickService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(TickService));
            if (tickService != null)
            {
                // Registration makes the tick service call Update, which currently does nothing.
                tickService.AddUpdateableObject(this);
            }
            // This list is created last in Start, so clicks and game events handled before Start
            // would find it null.
            m_Dialogs = new ArrayList();
            return true;
        }

        public override bool Stop()
        {
            return true;
        }

        public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
        {
            return false;
        }

        public override void OnGamePaused(object sender, EventArgs e)
        {
            foreach (KeywordMainForm form in m_Dialogs)
            {
                if (form != null && !form.IsDisposed)
                {
                    form.Enabled = true;
                }
            }
        }

        public override void OnGameUnPaused(object sender, EventArgs e)
        {
            foreach (KeywordMainForm form in m_Dialogs)
            {
                if (form != null && !form.IsDisposed)
                {
                    form.Enabled = false;
                }
            }
        }

        public override void OnGameExits(object sender, EventArgs e)
        {
            // Close raises FormClosed, and its handler removes the form from m_Dialogs. Looping
            // over a copy prevents the ArrayList enumerator from throwing when the list changes
            // mid-loop.
            ArrayList dialogs = new ArrayList(m_Dialogs);
            foreach (KeywordMainForm form in dialogs)
            {
                if (form != null && !form.IsDisposed)
                {
                    form.Close();
                }
            }
        }

        public virtual void Update(double time, float deltaTime)
        {
        }

        public void SetKeywordManager(IKeywordManager manager)
        {
            m_KeywordManager = manager;
        }

        private void CreateKeywordPanel(object sender, EventArgs e)
        {
            // Each click opens a separate window with whatever manager is set at that moment, so
            // several editors can be open together.
            KeywordMainForm form = new KeywordMainForm(m_KeywordManager);
            form.Show(ToolFramework.Instance.MainForm);
            // The handler is attached after Show, so the form is tracked in m_Dialogs only once it
            // is already on screen.
            form.FormClosed += new FormClosedEventHandler(KeywordMainForm_FormClosed);
            m_Dialogs.Add(form);
        }

        private void KeywordMainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Remove does nothing if the sender is not in the list.
            m_Dialogs.Remove(sender);
        }
    }
}
