/*
 * Creates named WinForms tool strips and keeps them in a name-to-strip dictionary, so other code
 * can add buttons and separators to a bar by its name. Initialize first wraps the main form's dock
 * panel in a ToolStripContainer when a main form exists, then registers five bars. Without a main
 * form the strips are created and recorded but placed in no container. AddItem and AddSeperator
 * look a bar up by name and do nothing for unknown names. Pausing the game calls EnableUI and
 * unpausing calls DisableUI; the other hooks are empty.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using System.Windows.Forms;

#endregion

namespace AlnoTix
{
    public partial class ToolBarService : IService, IToolStrip
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        #region ---------IService Members ---------

        /// <summary>
        /// Null until SetupControlComponent runs; AddBar checks it to decide whether a new strip is
        /// hosted in the form or only recorded.
        /// </summary>
        private ToolStripContainer m_ToolStripContainer;
        /// <summary>
        /// Keys are the bar names exactly as passed, compared case-sensitively by the default
        /// comparer; adding a name a second time replaces its earlier strip.
        /// </summary>
        private readonly Dictionary<string, ToolStrip> m_ToolStrips = new Dictionary<string, ToolStrip>();

        public ToolBarService()
        {
        }

        /// <summary>
        /// Get the Name of the ToolBar Service
        /// </summary>
        public virtual string Name
        {
            get
            {
                return "ToolBarService";
            }
        }

        /// <summary>
        /// Initialize the service.
        /// <para>
        /// We set up the toolstrip container and add our toolbars to it
        /// </para>
        /// </summary>
        public virtual bool Initialize()
        {
            // The container must exist before AddBar, which dereferences it; calling AddBar before
            // Initialize throws. The WPF editor window has no main form: there the bars are hosted
            // in the window's toolbar tray (AddToolBarsToDictionary).
            if (ToolFramework.Instance.MainForm != null)
            {
                // This must run before the AddBar calls below so they find the container and place
                // their strips in it.
                SetupControlComponent();
            }
            
            // After these calls exactly five bars exist, and callers must use these names, e.g.
            // AddItem(button, "Tools") lands on the third bar added here.
            AddBar("ViewModes", DockStyle.Top);
            AddBar("Lists", DockStyle.Left);
            AddBar("Tools", DockStyle.Left);
            AddBar("General", DockStyle.Top);
            AddBar("Game", DockStyle.Top);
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
            // The toolbar UI is enabled while the game is paused and disabled again when it
            // resumes.
            EnableUI();
        }

        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
         
            DisableUI();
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

        #endregion

        #region ---------IToolStrip ---------

        /// <summary>
        /// Add a separator to a particular toolbar
        /// </summary>
        public void AddSeperator(string toolBarName)
        {
            // An unknown bar name is ignored rather than creating a bar, so a misspelled name
            // drops the separator without any error.
            if (m_ToolStrips.ContainsKey(toolBarName))
            {
                m_ToolStrips[toolBarName].Items.Add(new ToolStripSeparator());
            }
        }

        /// <summary>
        /// Add a ToolBar to the toolstrip
        /// </summary>
        public void AddBar(string name, DockStyle dockstyle)
        {
            ToolStrip toolStrip = null;
            // With no container the strip keeps the requested dock style but belongs to no
            // control; AddItem and AddSeperator still work on it through the dictionary.
            if (m_ToolStripContainer == null)
            {
                m_ToolStrips[name] = new ToolStrip { Name = "ToolStrip", Dock = dockstyle };
                return;
            }
            // Suspending layout on both the container and the strip batches the property changes,
            // so layout runs once in the PerformLayout calls below.
            m_ToolStripContainer.SuspendLayout();
            toolStrip = new ToolStrip();
            toolStrip.SuspendLayout();
            toolStrip.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            toolStrip.Name = "ToolStrip";
            toolStrip.Text = "Interaction Modes Toolstrip"; //Meaningful text for tooltip
            toolStrip.LayoutStyle = ToolStripLayoutStyle.StackWithOverflow;
            toolStrip.Dock = dockstyle;
            // Every bar goes into the top panel whatever dockstyle is passed; the dock style is
            // set only on the strip itself.
            m_ToolStripContainer.TopToolStripPanel.Controls.Add(toolStrip);
            toolStrip.ResumeLayout(false);
            toolStrip.PerformLayout();
            m_ToolStripContainer.ResumeLayout(false);
            m_ToolStripContainer.PerformLayout();
            // The name is registered only after the strip is hosted. With a repeated name the
            // older strip stays in the panel but can no longer be reached through the dictionary.
            m_ToolStrips[name] = toolStrip;
        }

        public virtual void AddItem(ToolStripItem item, string toolBarName)
        {
            // This uses the same lookup rule as AddSeperator: an item for an unknown bar name is
            // dropped and is not added anywhere.
            if (m_ToolStrips.ContainsKey(toolBarName))
            {
                m_ToolStrips[toolBarName].Items.Add(item);
            }
        }

        /// <summary>
        /// Moves the framework's main dock panel into the container's content panel and puts the
        /// container on the main form, so the tool strip panels surround the docked content.
        /// </summary>
        private void SetupControlComponent()
        {
            // 
            // m_ToolStripContainer
            // 
            m_ToolStripContainer = new ToolStripContainer();
            ToolFramework.Instance.MainForm.SuspendLayout();
            m_ToolStripContainer.ContentPanel.Controls.Add(ToolFramework.Instance.MainDockPanel);
            // With Fill docking, the form's layout sizes and places the container, so the fixed
            // sizes and location below serve only as starting bounds.
            m_ToolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            m_ToolStripContainer.ContentPanel.Size = new System.Drawing.Size(1192, 624);
            m_ToolStripContainer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            m_ToolStripContainer.Location = new System.Drawing.Point(0, 24);
            m_ToolStripContainer.Name = "toolStripContainer";
            m_ToolStripContainer.Size = new System.Drawing.Size(1192, 649);
            ToolFramework.Instance.MainForm.Controls.Add(m_ToolStripContainer);
            // Layout of the main form was suspended above, so the reparented dock panel and the
            // new container are laid out together here.
            ToolFramework.Instance.MainForm.ResumeLayout(false);
            ToolFramework.Instance.MainForm.PerformLayout();
        }
        #endregion
    }
}
