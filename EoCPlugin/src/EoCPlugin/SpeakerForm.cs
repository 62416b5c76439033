using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using AlreRio;

namespace EoCPlugin
{
    /// <summary>
    /// The speaker manager's dialog tools: the recording sheet and Wwise project of the spoken
    /// lines of the active mod's dialogs, and the checks of the dialogs' speakers.
    /// </summary>
    public partial class SpeakerForm
    {
        /// <summary>A text line of a dialog node, with the speakers of the node's speaker slot.</summary>
        public class DialogLine
        {
            public string Dialog;
            public string Node;
            public string TextID;
            public string Text;
            public string Notes;
            public List<string> Speakers;
        }

        /// <summary>Runs over the dialog files of the active mod's dialog folder.</summary>
        private static void ForEachDialog(Action<string, IDialog> action)
        {
            IDialogGameImports imports = DialogPlugin.GetGameImports();
            // Editor paths use '\\' (the dialog loader reads them that way); the file system may not.
            string folder = imports != null ? imports.GetDefaultDialogDirectory().Replace('\\', Path.DirectorySeparatorChar) : "";
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                return;
            MDialogPluginInterface dialogs = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<DialogPlugin>().GetDialogPluginInterface();
            foreach (string file in Directory.GetFiles(folder, "*.lsj", SearchOption.AllDirectories))
            {
                IDialog dialog = dialogs.CreateDialogInstanceFrom(file, true);
                if (dialog == null)
                    continue;
                action(file, dialog);
                dialogs.DestroyDialogInstance(dialog);
            }
        }

        /// <summary>The text lines of the dialogs' nodes that have speakers.</summary>
        public static List<DialogLine> CollectDialogLines()
        {
            List<DialogLine> lines = new List<DialogLine>();
            ForEachDialog((file, dialog) =>
            {
                List<MDialogNode> nodes = new List<MDialogNode>();
                dialog.GetNodes(nodes);
                foreach (MDialogNode node in nodes)
                {
                    MBaseTaggedNodeProperties properties = node.Properties as MBaseTaggedNodeProperties;
                    if (properties == null || properties.Speaker < 0 || properties.Speaker >= dialog.SpeakerList.Count)
                        continue;
                    List<MSpeaker> speakers = dialog.SpeakerList[properties.Speaker].m_Speakers;
                    if (speakers == null || speakers.Count == 0)
                        continue;
                    foreach (MTaggedText text in properties.TaggedTexts)
                        foreach (MTaggedTextLine line in text.TextLines)
                            lines.Add(new DialogLine { Dialog = Path.GetFileNameWithoutExtension(file), Node = properties.ID, TextID = line.StringHandle ?? "", Text = line.Text, Notes = properties.NodeContext, Speakers = speakers.Select(s => s.m_DisplayName).ToList() });
                }
            });
            return lines;
        }

        /// <summary>Writes the recording sheet of the dialog lines, with the voices of their speakers.</summary>
        public static void ExportRecordingSheet(string path)
        {
            using (RecordingSheetGenerator generator = new RecordingSheetGenerator())
            {
                List<string> voices = new List<string>();
                foreach (DialogLine line in CollectDialogLines())
                {
                    string speakers = string.Join(";", line.Speakers);
                    Module1.GetVoices(speakers, voices);
                    generator.AddLine(line.Dialog, line.Node, line.TextID, string.Join(";", voices), speakers, line.Text, line.Notes);
                }
                generator.Generate(path);
            }
        }

        /// <summary>Writes the dialogue work units of the dialog lines that have a text ID, under their first speaker.</summary>
        public static void ExportWwiseProject(string folder)
        {
            DialogWwiseFileGeneratorDesc desc = new DialogWwiseFileGeneratorDesc();
            desc.m_WwiseProjectFolder = folder;
            desc.m_RemoveCurrentProject = true;
            wxml.ESoundPriority priority = new WwiseProjectStateConstants().m_DefaultPriority;
            foreach (DialogLine line in CollectDialogLines())
            {
                if (line.TextID.Length > 0)
                    desc.m_VoicedLines.Add(new DialogWwiseLine(line.Speakers[0], string.Join(";", line.Speakers), line.TextID, line.Text, line.TextID + ".wav", priority));
            }
            DialogWwiseFileGenerator.GenerateWwiseFiles(desc);
        }

        /// <summary>The dialogs' speakers that are neither a speaker nor a group of the manager.</summary>
        public static List<string> GetUnknownDialogSpeakers()
        {
            SortedSet<string> unknown = new SortedSet<string>();
            ForEachDialog((file, dialog) =>
            {
                foreach (MSpeakerList slot in dialog.SpeakerList)
                    foreach (MSpeaker speaker in slot.m_Speakers ?? new List<MSpeaker>())
                        if (!MSpeakerManager.Instance.IsValidSpeaker(speaker.m_DisplayName) && MSpeakerManager.Instance.GetSpeakerGroup(speaker.m_DisplayName) == null)
                            unknown.Add(speaker.m_DisplayName);
            });
            return unknown.ToList();
        }

        /// <summary>
        /// Gives the dialogs' speakers the case of the manager's speaker of the same name and saves
        /// the dialogs that changed; returns how many were saved.
        /// </summary>
        public static int FixDialogCase()
        {
            int saved = 0;
            ForEachDialog((file, dialog) =>
            {
                bool changed = false;
                foreach (MSpeakerList slot in dialog.SpeakerList)
                {
                    for (int i = 0; slot.m_Speakers != null && i < slot.m_Speakers.Count; i++)
                    {
                        MSpeaker speaker = slot.m_Speakers[i];
                        string known = MSpeakerManager.Instance.Speakers.Find(s => s != speaker.m_DisplayName && string.Equals(s, speaker.m_DisplayName, StringComparison.OrdinalIgnoreCase));
                        if (known != null)
                        {
                            speaker.m_DisplayName = known;
                            slot.m_Speakers[i] = speaker;
                            changed = true;
                        }
                    }
                }
                if (changed && dialog.SaveToFile(file, false, false))
                    saved++;
            });
            return saved;
        }

        private void ExportRecordingSheetToolStripMenuItemClick(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { Filter = "XML spreadsheet (*.xml)|*.xml" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ExportRecordingSheet(dlg.FileName);
            }
        }

        private void OnExportWwiseProjectToolStripMenuItemClick(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dlg = new FolderBrowserDialog { Description = "Wwise project folder" })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                    ExportWwiseProject(dlg.SelectedPath);
            }
        }

        private void OnCheckDialogSpeakersToolStripMenuItemClick(object sender, EventArgs e)
        {
            List<string> unknown = GetUnknownDialogSpeakers();
            MessageBox.Show(this, unknown.Count == 0 ? "All dialog speakers are known." : "Unknown dialog speakers:\n" + string.Join("\n", unknown), "Validate speakers");
        }

        private void OnFixDialogCaseToolStripMenuItemClick(object sender, EventArgs e)
        {
            MessageBox.Show(this, FixDialogCase() + " dialog(s) fixed.", "Fix dialog case");
        }

        /// <summary>Templates hold no speakers in this editor, so there is nothing to copy to.</summary>
        private void OnCopySpeakersFromDialogToTemplateClick(object sender, EventArgs e)
        {
        }
    }
}
