using System;
using System.Drawing;
using System.Windows;
using AlnoTix;
using BelraLor.Commands;
using EditorFramework.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.Views;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor
{
    /// <summary>
    /// The journal editor plugin: a toolbar button opens the editor window on the journal projects
    /// of the loaded mods (quests, objectives, mysteries, markers, categories, recipes, secrets).
    /// </summary>
    public sealed class JournalEditorPlugin : IPlugin
    {
        private JournalEditorWindow m_EditorWindow;

        public override bool Init()
        {
            return true;
        }

        public override bool Start()
        {
            ToolButtonViewModel editorButton = new ToolButtonViewModel();
            // No icon ships with this part: a blank placeholder image.
            editorButton.SetImageSource(new Bitmap(16, 16));
            editorButton.ToolTipText = "Journal Editor";
            editorButton.Command = new DelegateCommand(a => ShowEditor());
            ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().AddItem(editorButton, "Editors");
            return true;
        }

        public override bool Stop()
        {
            CloseEditor();
            return true;
        }

        public override void OnGameExits(object sender, EventArgs args)
        {
            CloseEditor();
        }

        /// <summary>
        /// The projects follow the loaded mods, so an open editor is closed (asking to save its
        /// pages) when another module loads; it reopens on the new journal.
        /// </summary>
        public override void OnModuleLoaded(object sender, EventArgs e)
        {
            CloseEditor();
        }

        public override void EnableUI()
        {
            if (m_EditorWindow != null)
            {
                m_EditorWindow.IsEnabled = true;
            }
        }

        public override void DisableUI()
        {
            if (m_EditorWindow != null)
            {
                m_EditorWindow.IsEnabled = false;
            }
        }

        public override bool CanLevelUnload()
        {
            return true;
        }

        /// <summary>
        /// Builds the editor on the journal projects on first use (a closed WPF window cannot be
        /// shown again, so a closed one is rebuilt) and brings it to the front.
        /// </summary>
        private void ShowEditor()
        {
            if (m_EditorWindow == null)
            {
                try
                {
                    var editor = new MVVM.ViewModels.Editor.JournalEditor(new JournalDataModel.JournalProjectContainer());
                    editor.Projects.Initialize();
                    editor.Browser.IsLoading = false;
                    m_EditorWindow = new JournalEditorWindow(editor);
                    m_EditorWindow.Closed += (sender, args) => m_EditorWindow = null;
                }
                catch (Exception exc)
                {
                    ToolFramework.Instance.MessageService?.PostErrorMessage($"[JournalEditor] Error happened during editor's creation: {exc.Message}");
                    m_EditorWindow = null;
                    return;
                }
            }

            if (m_EditorWindow.WindowState == WindowState.Minimized)
            {
                m_EditorWindow.WindowState = WindowState.Normal;
            }

            m_EditorWindow.Show();
            m_EditorWindow.Activate();
        }

        private void CloseEditor()
        {
            m_EditorWindow?.Close();
        }
    }
}
