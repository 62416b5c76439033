/*
 * Each test creates and activates a new module and sets the game data path to a temp folder. It
 * installs a service manager holding the message service and a plugin service that runs a
 * DialogPlugin, then loads the speaker manager. WriteDialog saves dialogs with one spoken line
 * into the plugin's dialog folder. Click presses a SpeakerForm toolbar button while a timer fills
 * in and confirms each modal dialog it opens. The recording sheet and Wwise project are exported
 * from that state and checked. Dispose closes open speaker forms, removes the plugin and deletes
 * the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using AlnoTix;
using AlreRio;
using DortaLor;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The speaker manager ("Tools/Speaker Manager...") over the active mod's speakers and voices,
    /// and the recording sheet and Wwise project of the spoken lines of the mod's dialogs.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class SpeakerTests : IDisposable
    {
        private readonly string m_Root;
        /// <summary>
        /// Kept as a field so Dispose can remove the same DialogPlugin from the same plugin
        /// service.
        /// </summary>
        private readonly PluginService m_Plugins = new PluginService();
        private readonly DialogPlugin m_DialogPlugin;

        public unsafe SpeakerTests()
        {
            FrameworkPlugin framework = new FrameworkPlugin();
            Assert.True(framework.Init());
            string guid = Guid.NewGuid().ToString();
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Speakers" + Guid.NewGuid().ToString("N"), "Adventure", guid);
            ((ToolFramework.Instance.Game as EoCPlugin.EoCPluginClass) ?? new EoCPlugin.EoCPluginClass()).LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());
            m_Root = Path.Combine(Path.GetTempPath(), "eoc-speakers-" + Guid.NewGuid().ToString("N"));
            // The separator is appended here, while m_Root stays bare for Path.Combine in the
            // tests.
            ToolFramework.Instance.GameDataPath = m_Root + Path.DirectorySeparatorChar;

            // A new service manager replaces the framework's, holding only the message service and
            // the plugin service.
            ServiceManager services = new ServiceManager();
            services.AddService(ToolFramework.Instance.MessageService);
            services.AddService(m_Plugins);
            ToolFramework.Instance.ServiceManagerInstance = services;
            // Game imports are set before the plugin is created and started, and WriteDialog later
            // asks them for the dialog folder.
            DialogPlugin.SetGameImports(EoCPluginClass.GetDialogGameImports());
            m_DialogPlugin = new DialogPlugin();
            m_Plugins.AddPlugin(m_DialogPlugin);
            m_Plugins.Start();
            // Load runs last, once the active mod, the data path and the dialog plugin are in
            // place.
            MSpeakerManager.Instance.Load();
        }

        public void Dispose()
        {
            // ToList takes a copy first, because disposing a form removes it from
            // Application.OpenForms while it would still be enumerated.
            foreach (SpeakerForm form in Application.OpenForms.OfType<SpeakerForm>().ToList())
                form.Dispose();
            m_Plugins.RemovePlugin(m_DialogPlugin);
            // An IOException during cleanup is ignored so teardown never fails the test.
            try { Directory.Delete(m_Root, true); } catch (IOException) { }
        }

        /// <summary>Saves a dialog with one spoken line in the mod's dialog folder.</summary>
        private void WriteDialog(string name, string textID, string text, params string[] speakers)
        {
            IDialog dialog = m_DialogPlugin.GetDialogPluginInterface().CreateDialogInstance();
            // One slot, index 0, with one speaker per name, each with a new GUID id; for example
            // "guard", "GROUP_Town", "Stranger" give three speakers, in that order.
            AlreRio.MSpeakerList slot = new AlreRio.MSpeakerList { m_SpeakerSlotIndex = 0, m_Speakers = speakers.Select(s => new MSpeaker { m_ID = Guid.NewGuid().ToString(), m_DisplayName = s }).ToList() };
            dialog.SpeakerList = new List<AlreRio.MSpeakerList> { slot };
            MDialogNode node = MDialogNodeFactory.GetInstance().GetRegisteredNodeInfo("TagAnswer").CreateInstance(dialog, false);
            dialog.AddNode(node);
            MBaseTaggedNodeProperties properties = (MBaseTaggedNodeProperties)node.Properties;
            // Points the node at slot 0 built above.
            properties.Speaker = 0;
            // One tagged text with one line; textID becomes its string handle, which the sheet and
            // the Wwise project show, for example "h1".
            properties.TaggedTexts = new List<MTaggedText> { new MTaggedText { TextLines = new List<MTaggedTextLine> { new MTaggedTextLine { Text = text, StringHandle = textID } } } };
            // Backslashes in the default directory become the platform separator before the path
            // is combined.
            string folder = DialogPlugin.GetGameImports().GetDefaultDialogDirectory().Replace('\\', Path.DirectorySeparatorChar);
            // The file name is the dialog name plus ".lsj"; "Gate" becomes Gate.lsj, and "Gate" is
            // the first cell of its sheet row.
            Assert.True(dialog.SaveToFile(Path.Combine(folder, name + ".lsj"), false, false));
        }

        /// <summary>Clicks a button of the form while answering each dialog it opens.</summary>
        private static void Click(SpeakerForm form, string button, string name)
        {
            // PerformClick blocks while the button shows a modal dialog, and a Windows Forms timer
            // still ticks in that modal loop, so every 50 ms it can answer the dialog.
            Timer answer = new Timer { Interval = 50 };
            answer.Tick += (s, e) =>
            {
                // Takes the most recently opened modal form; before the dialog is shown there is
                // none, so the tick does nothing and tries again.
                Form open = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (open == null)
                    return;
                // Only the form's top-level controls are visited, not controls nested in
                // containers.
                foreach (Control control in open.Controls)
                {
                    // Every top-level text box gets the name; the save click passes null.
                    if (control is TextBox)
                        control.Text = name;
                    // Every item of each checked list box is checked.
                    if (control is CheckedListBox)
                        for (int i = 0; i < ((CheckedListBox)control).Items.Count; i++)
                            ((CheckedListBox)control).SetItemChecked(i, true);
                }
                // Setting DialogResult closes the modal form and its ShowDialog returns OK.
                open.DialogResult = DialogResult.OK;
            };
            answer.Start();
            ((ToolStripButton)typeof(SpeakerForm).GetField(button, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
            // Disposing the timer after the click has returned stops further ticks.
            answer.Dispose();
        }

        [Fact]
        public void SpeakerManagerAddsASpeakerAndItsVoiceAndExportsTheDialogLines()
        {
            WriteDialog("Gate", "h1", "Halt!", "Guard");
            // As "Tools/Speaker Manager..." does (the menu bar's shortcut binding needs WPF).
            SpeakerForm form = new SpeakerForm();
            form.Display();

            Click(form, "tsbAddSpeaker", "Guard");
            Click(form, "tsbAddVoice", "GuardVoice");
            Click(form, "tsbSave", null);
            string sheet = Path.Combine(m_Root, "sheet.xml");
            // Both exports are static and read the state saved above.
            SpeakerForm.ExportRecordingSheet(sheet);
            SpeakerForm.ExportWwiseProject(Path.Combine(m_Root, "wwise"));

            // The saved speaker file names the voice created through the form.
            Assert.Contains("Name=\"GuardVoice\"", File.ReadAllText(MSpeakerManager.Instance.FilePath));
            XmlDocument doc = new XmlDocument();
            doc.Load(sheet);
            // Index 0 is skipped; the asserted cells hold the dialog name, handle h1, the voice,
            // the speaker, the line text, an empty cell and "New".
            XmlNode row = doc.GetElementsByTagName("Row")[1];
            Assert.Equal(new[] { "Gate", "N1", "h1", "GuardVoice", "Guard", "Halt!", "", "New" }, row.ChildNodes.Cast<XmlNode>().Select(c => c.InnerText).ToArray());
            XmlDocument audio = new XmlDocument();
            // The work unit is named after the speaker, and its first Sound carries the line's
            // handle.
            audio.Load(Path.Combine(m_Root, "wwise", "AudioMixer", "DIALOGUES", "Guard.wwu"));
            Assert.Equal("h1", audio.GetElementsByTagName("Sound")[0].Attributes["Name"].Value);
        }

        [Fact]
        public void TheSpeakerFilterListsTheSpeakersWhileABracketIsTyped()
        {
            SpeakerForm form = new SpeakerForm();
            form.Display();
            Click(form, "tsbAddSpeaker", "Guard");

            // The filter text holds an unclosed bracket, and the list still shows Guard; Find with
            // true also searches nested controls.
            form.Controls.Find("txtFilter", true)[0].Text = "Guard [";
            ListView speakers = (ListView)form.Controls.Find("lvSpeakers", true)[0];
            Assert.Equal(new[] { "Guard" }, speakers.Items.Cast<ListViewItem>().Select(item => item.Text));
        }

        [Fact]
        public void DialogSpeakersAreCheckedAndVoicedThroughTheirGroups()
        {
            MSpeakerManager speakers = MSpeakerManager.Instance;
            speakers.AddSpeaker("Guard");
            speakers.AddSpeaker("Smith");
            speakers.AddSpeakerGroup(new SpeakerGroup { Name = "GROUP_Town", Speakers = { "Smith", "Guard" } });
            speakers.AddVoice(new Voice { Name = "V1", Speakers = { "Guard" } });
            speakers.AddVoice(new Voice { Name = "V2", Speakers = { "Smith" } });
            WriteDialog("Square", "h2", "Welcome.", "guard", "GROUP_Town", "Stranger");

            // "guard" counts as unknown although Guard exists, so speaker names are matched
            // case-sensitively; the known group is not reported, and order follows the dialog.
            Assert.Equal(new[] { "guard", "Stranger" }, SpeakerForm.GetUnknownDialogSpeakers());

            string sheet = Path.Combine(m_Root, "sheet.xml");
            SpeakerForm.ExportRecordingSheet(sheet);
            XmlDocument doc = new XmlDocument();
            doc.Load(sheet);
            XmlNodeList cells = doc.GetElementsByTagName("Row")[1].ChildNodes;
            // Through GROUP_Town, Smith gives V2 and then Guard gives V1, while the lower-case
            // "guard" adds nothing.
            Assert.Equal("V2;V1", cells[3].InnerText);
            // The speaker cell lists the dialog's speaker names as written, joined by ";".
            Assert.Equal("guard;GROUP_Town;Stranger", cells[4].InnerText);
        }
    }
}
