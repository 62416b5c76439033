/*
 * Wires the alignment model into the tool: a toolbar button and a hidden dockable panel bound to
 * the model, a reload when a session loads and a clear when one unloads. Every model change queues
 * one save task with the save service. When that task runs, only the active mod's entries are
 * written, although the files of the whole load order are read so inherited data shows too.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPluginCSharp;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
    /// <summary>
    /// The alignment editor: alignments, their entities and the relations between them, per mod.
    /// When a session loads, the alignment files of the active mod and the mods it builds on are
    /// read (Story/Alignments.xml in each mod folder); edits are saved to the active mod's file.
    /// </summary>
    public class AlignmentPlugin : IEoCPlugin
    {
        private const string PanelName = "AlignmentPanel";

        private readonly AlignmentService m_AlignmentService = new AlignmentService();
        /// <summary>
        /// Non-null while a save is queued; OnModelChanged adds at most one, and Save or a session
        /// unload resets it.
        /// </summary>
        private AlignmentSaveTask m_SaveTask;

        public AlignmentService AlignmentService
        {
            get { return m_AlignmentService; }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Init()
        {
            // Subscribed once here; Load and OnSessionUnloaded detach it only around their own
            // bulk changes.
            m_AlignmentService.ModelOnChanged += OnModelChanged;
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Start()
        {
            RegisterPanel();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public override bool Stop()
        {
            return true;
        }

        public override void OnSessionLoaded(object sender, EventArgs e)
        {
            Load();
        }

        public override void OnSessionUnloaded(object sender, EventArgs e)
        {
            // Dropping the task lets the next session queue saves again; the handler is detached
            // while clearing, so emptying the model queues no save.
            m_SaveTask = null;
            m_AlignmentService.ModelOnChanged -= OnModelChanged;
            m_AlignmentService.Clear();
            m_AlignmentService.ModelOnChanged += OnModelChanged;
        }

        /// <summary>
        /// The alignment file of a mod.
        /// </summary>
        public static string GetAlignmentFile(MModule mod)
        {
            return Path.Combine(ToolFramework.Instance.GameDataPath, LevelObject.s_ModIntermediatePath, mod.Folder, "Story", "Alignments.xml");
        }

        /// <summary>
        /// Reads the alignments of the active mod and of the mods it depends on.
        /// </summary>
        public void Load()
        {
            // Detached so that reading files does not count as an edit and queue a save of what
            // was just read.
            m_AlignmentService.ModelOnChanged -= OnModelChanged;
            m_AlignmentService.Clear();
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod != null)
            {
                List<MModule> mods = mod.GetLoadOrderedModules();
                // When the load order leaves the active mod out, it is added at the end and read
                // last.
                if (!mods.Contains(mod))
                    mods.Add(mod);
                foreach (MModule module in mods)
                    m_AlignmentService.Load(GetAlignmentFile(module), module.GUID);
            }
            m_AlignmentService.ModelOnChanged += OnModelChanged;
        }

        /// <summary>
        /// Writes the active mod's alignments.
        /// </summary>
        public bool Save()
        {
            // Cleared first so edits after this point queue a new save, even when this save fails.
            m_SaveTask = null;
            MModule mod = FrameworkPlugin.MModManager != null ? FrameworkPlugin.MModManager.ActiveMod : null;
            if (mod == null)
                return false;
            string file = GetAlignmentFile(mod);
            // An existing file must be opened with write rights; a missing one is created by the
            // service's Save.
            if (File.Exists(file) && AlnoTix.FileAccess.Instance.OpenFile(file, true) != EFileRights.Write)
                return false;
            m_AlignmentService.Save(file, mod.GUID);
            return true;
        }

        private void OnModelChanged()
        {
            if (m_SaveTask != null)
                return;
            m_SaveTask = new AlignmentSaveTask(this);
            SaveService saveService = ToolFramework.Instance.ServiceManagerInstance.GetService<SaveService>();
            if (saveService != null)
                saveService.AddSaveTask(m_SaveTask);
        }

        public void RegisterPanel()
        {
            ToolStripButton button = new ToolStripButton();
            // The icon comes from the assembly's embedded EoCPlugin.Icons resources.
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            button.Image = (Image)resources.GetObject("Alignment");
            button.Click += ShowPanel;
            button.ToolTipText = "Alignments";
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(button, "Tools");

            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService != null)
            {
                AlnoTix.DockContent host = new AlnoTix.DockContent();
                host.Name = PanelName;
                host.Text = "Alignments";
                host.HideOnClose = true;
                // The panel is bound to the model here; the host starts hidden and ShowPanel finds
                // it by PanelName.
                AlignmentPanel panel = new AlignmentPanel(host);
                panel.Initialize(m_AlignmentService);
                host.Hide();
                panelService.AddPanel(host);
            }
        }

        public void ShowPanel(object sender, EventArgs e)
        {
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // The panel exists only when a panel service was present at registration; otherwise
            // the button does nothing.
            WeifenLuo.WinFormsUI.Docking.DockContent host = panelService != null ? panelService.GetPanel(PanelName) : null;
            if (host != null)
            {
                host.Show(ToolFramework.Instance.MainDockPanel, DockState.Document);
                host.BringToFront();
            }
        }

        private class AlignmentSaveTask : SaveTask
        {
            private readonly AlignmentPlugin m_Owner;

            public AlignmentSaveTask(AlignmentPlugin owner)
                : base("Alignments")
            {
                m_Owner = owner;
            }

            protected override bool Execute()
            {
                // Returns Save's result: false when there is no active mod or the file can't be
                // opened for writing.
                return m_Owner.Save();
            }
        }
    }
}
