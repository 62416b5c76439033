using System;
using System.Windows.Forms;
using AlnoTix;

namespace StoryPlugin
{
    /// <summary>
    /// The story editor: View > Story editor shows the goal explorer, the goal editor and the
    /// error list of the loaded mod's story. The game plugin hands in the story system on module
    /// load (SetComponents).
    /// </summary>
    public class StoryEditorPlugin : IPlugin
    {
        /// <summary>
        /// Reloads the completion data and the goals from the game's story system.
        /// </summary>
        public static void SetComponents(IOsirisManager osirisManager, IAutoCompleteSupplier autoCompleteSupplier)
        {
            StoryEditorBackend.Instance.SetComponents(osirisManager, autoCompleteSupplier);
        }

        /// <summary>
        /// The id of a parameter type of the story header (-1 when unknown), as custom completion
        /// actions are registered under.
        /// </summary>
        public static int GetTypeID(string typeName)
        {
            return StoryEditorBackend.Instance.GetIntelliSense().GetTypeID(typeName);
        }

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            MenuBarService bar = ToolFramework.Instance.ServiceManagerInstance.GetService<MenuBarService>();
            if (bar != null)
            {
                ToolStripMenuItem item = new ToolStripMenuItem("Story editor");
                item.Name = "Story editor";
                item.Click += (sender, args) => ShowEditor();
                bar.AddSubMenuItem("View", item);
            }
            return true;
        }

        public override bool Stop()
        {
            StoryEditorBackend.Instance.Clear();
            return true;
        }

        private void ShowEditor()
        {
            StoryEditorBackend backend = StoryEditorBackend.Instance;
            PanelService panelService = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            if (panelService == null)
                return;
            WeifenLuo.WinFormsUI.Docking.DockContent[] panels = { backend.FileExplorer, backend.TextEditor, backend.ErrorWindow };
            // In the main dock panel: the goals on the left, the goal editor among the documents,
            // the errors at the bottom.
            WeifenLuo.WinFormsUI.Docking.DockState[] states = { WeifenLuo.WinFormsUI.Docking.DockState.DockLeft, WeifenLuo.WinFormsUI.Docking.DockState.Document, WeifenLuo.WinFormsUI.Docking.DockState.DockBottom };
            for (int i = 0; i < panels.Length; ++i)
            {
                if (panelService.GetPanel(panels[i].Name) == null)
                    panelService.AddPanel(panels[i]);
                panels[i].Show(ToolFramework.Instance.MainDockPanel, states[i]);
            }
            backend.FillFileExplorer(backend.FileExplorer.FilterText);
        }

        public override void OnModuleUnloaded(object sender, EventArgs args)
        {
            StoryEditorBackend.Instance.Clear();
        }
    }
}
