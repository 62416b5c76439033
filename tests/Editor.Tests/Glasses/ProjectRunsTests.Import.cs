using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using LSFrameworkPluginCSharp;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The content browser's Add... over the runs of ProjectRunsTests: its file dialog (Mono's,
    /// answered through its file type and file name boxes and its Open button) and a wizard per
    /// file, confirmed with Ok.
    /// </summary>
    public partial class ProjectRunsTests
    {
        // The number of wizards shown, each confirmed with the button.
        int AddThroughBrowser(ResourceDialog dialog, int fileType, string button, params string[] files)
        {
            int wizards = 0;
            foreach (string file in files)
                File.WriteAllText(System.IO.Path.Combine(m_Root, file), "");
            ProjectPluginTests.Answering(form =>
            {
                if (form is ImportResourceWizard)
                {
                    ++wizards;
                    // Mono's drop-down list raises no TextChanged for the package that the browser
                    // chose, so the offered name is typed again, which enables Ok.
                    Control name = form.Controls.Find("txtName", true).Single();
                    string offered = name.Text;
                    name.Text = "";
                    name.Text = offered;
                    FindAll<Button>(form).Single(b => b.Text == button).PerformClick();
                    return;
                }
                ComboBox[] boxes = FindAll<ComboBox>(form).Where(box => box.GetType() == typeof(ComboBox)).ToArray();
                boxes.Single(box => box.DropDownStyle == ComboBoxStyle.DropDownList).SelectedIndex = fileType;
                boxes.Single(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = string.Join(" ", files.Select(file => "\"" + System.IO.Path.Combine(m_Root, file) + "\""));
                FindAll<Button>(form).Single(b => b.Text == "Open").PerformClick();
            }, () => FindAll<ToolStrip>(dialog.Browser).Single().Items.Cast<ToolStripItem>().Single(item => item.Text == "Add...").PerformClick());
            return wizards;
        }

        static string[] ListedKinds(ResourceDialog dialog)
        {
            return FindAll<ListView>(dialog.Browser).Single().Items.Cast<ListViewItem>().Select(item => item.SubItems[1].Text + " " + item.Text).OrderBy(s => s).ToArray();
        }

        [Fact]
        public void TheBrowsersAdd_ImportsSoundsScriptsAndAnimations_AGr2AsAVisualUnlessAnimationsArePicked_NotOtherFiles_AndTheSoundIsTheMusic_InThisRunAndTheNext()
        {
            FirstRun();
            StartLevelRun();
            ResourceManagerPlugin resources = m_Plugins.GetPlugin<ResourceManagerPlugin>();
            ResourceDialog dialog = OpenProjectPackage(resources);
            Assert.Equal(3, AddThroughBrowser(dialog, 0, "Ok", "Rock.gr2", "Footstep.wav", "Guard.charScript", "Notes.txt"));
            // Ok For All in the first wizard imports the other files too.
            Assert.Equal(1, AddThroughBrowser(dialog, 1, "Ok For All", "Walk.gr2", "Run.gr2"));
            string[] kinds = { "AnimationResource Run", "AnimationResource Walk", "ScriptResource Guard", "SoundResource Footstep", "VisualResource Rock" };
            Assert.Equal(kinds, ListedKinds(dialog));

            // The sound chosen in the browser is what the atmosphere panel's Set Music takes.
            ListViewItem footstep = FindAll<ListView>(dialog.Browser).Single().Items.Cast<ListViewItem>().Single(item => item.Text == "Footstep");
            footstep.Selected = true;
            AtmospherePanel panel = OpenVaria();
            ((Button)panel.Controls.Find("btnSetMusic", true).Single()).PerformClick();
            Assert.Equal(((SoundResource)footstep.Tag).GUID.ToString(), MAtmosphereManager.Instance.Music);
            dialog.Close();
            panel.Dispose();
            NewProcess();

            dialog = ReopenKeepPackage();
            Assert.Equal(kinds, ListedKinds(dialog));
            dialog.Close();
        }
    }
}
