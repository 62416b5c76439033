/*
 * Checks that atmospheres and painted instances made on a level survive into the next run, are
 * kept per level folder, and show up in the save prompt at the right times. StartLevelRun rebuilds
 * a run at Keep's Town with the two managers cleared. Pending reads the save service's private
 * queue to see what the prompt would list. LevelFile finds a file in a level's folder, and Dusk
 * reads back the Dusk atmosphere's values. Each test edits and saves with m_Save, calls
 * NewProcess, then starts again and compares what was loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Glasses;
using LSFrameworkPluginCSharp;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// A level's atmospheres and painted instances over the runs of ProjectRunsTests. The
    /// atmosphere panel's handlers call the manager with their control's name; the painter calls
    /// the instance manager's Paint.
    /// </summary>
    public partial class ProjectRunsTests
    {
        /// <summary>
        /// A run with the resource, atmosphere and instance plugins (a new process has neither
        /// manager in memory), Keep opened at its startup level, Town.
        /// </summary>
        void StartLevelRun()
        {
            // The private static s_Instance fields are set to null by reflection, so the next
            // Instance access cannot return a manager left over from the run before NewProcess.
            foreach (Type manager in new[] { typeof(MAtmosphereManager), typeof(MInstanceManager) })
                manager.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            StartRun();
            StartResources();
            m_Plugins.AddPlugin(new AtmospherePlugin());
            m_Plugins.AddPlugin(new InstancePlugin());
            // Only the atmosphere plugin's Start is asserted; the instance plugin is just added.
            Assert.True(m_Plugins.GetPlugin<AtmospherePlugin>().Start());
            ToolFramework.Instance.Arguments["project"] = m_Keep;
            // Because the project argument names Keep, OpenProject opens it directly; if the
            // EditorBrowser picker appears, the test fails.
            Answering<EditorBrowser>(browser => Assert.Fail("The picker showed."), () => GlassesStart.OpenProject(m_Plugins));
        }

        /// <summary>
        /// What the save prompt lists.
        /// </summary>
        List<string> Pending()
        {
            // Each queued SaveTask's Info is the line the prompt shows, so an empty result means
            // nothing is waiting to be saved.
            return ((List<SaveTask>)typeof(SaveService).GetField("m_SaveTasks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(m_Save)).Select(task => task.Info).ToList();
        }

        static string LevelFile(string level, string file)
        {
            // A level's own files sit in the same directory as its template bank, so for example
            // Camp's Atmospheres.xml lands in Camp's folder, not Town's.
            return System.IO.Path.Combine(System.IO.Path.GetDirectoryName(MGameObjectController.GetLevelTemplateBank(level)), file);
        }

        static object[] Dusk(MAtmosphereManager atmospheres)
        {
            // Switching the target first makes every getter below read Dusk; the array's order
            // matches the expected values checked after the restart.
            atmospheres.SetTargetAtmosphere("Dusk");
            return new object[] { atmospheres.DistanceFogEnabled, atmospheres.SunYaw, atmospheres.DistanceFogNear, atmospheres.DistanceFogFar, atmospheres.HeightFogNear, atmospheres.HeightFogFar, atmospheres.HeightFogHeight, atmospheres.HeightFogFade, atmospheres.EnvironmentEffect };
        }

        [Fact]
        public void AtmospheresMadeOnALevel_OpenWithItNextRun_WithNothingToSave_ChangesAfterASaveAreSaved_AndAnotherLevelHasItsOwn()
        {
            FirstRun();
            StartLevelRun();
            MAtmosphereManager atmospheres = MAtmosphereManager.Instance;
            // A level without saved atmospheres starts with the single atmosphere default.
            Assert.Equal(new[] { "default" }, atmospheres.AtmosphereNames);
            atmospheres.AddNewAtmosphere("Dusk");
            atmospheres.SetProperty("DistanceFogEnabled", true);
            atmospheres.SetProperty("SunYaw", 45f);
            string[] fogBoxes = { "DistanceFogNear", "DistanceFogFar", "HeightFogNear", "HeightFogFar", "HeightFogHeight", "HeightFogFade" };
            // Each box gets i + 1.5, so the six boxes hold 1.5, 2.5, 3.5, 4.5, 5.5 and 6.5;
            // HeightFogFade's 6.5 is later replaced by 9.
            for (int i = 0; i < fogBoxes.Length; ++i)
                atmospheres.SetProperty(fogBoxes[i], i + 1.5f);
            atmospheres.SetProperty("EnvironmentEffect", "Rain");
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            // Two undos remove the Rain effect and HeightFogFade's 6.5, so the fade reads 0; the
            // two redos put both back before the save.
            commands.Undo();
            commands.Undo();
            Assert.Equal(0f, atmospheres.HeightFogFade);
            commands.Redo();
            commands.Redo();
            Assert.True(m_Save.PerformSaveTasks());
            // A change made after a save queues Atmospheres again, and it is the only pending
            // task.
            atmospheres.SetProperty("HeightFogFade", 9f);
            Assert.Equal(new[] { "Atmospheres" }, Pending());
            Assert.True(m_Save.PerformSaveTasks());
            // A change whose save is declined (No) is queued again at the next change.
            atmospheres.SetProperty("SunYaw", 50f);
            Assert.True(m_Save.CancelSaveTasks());
            // SunYaw goes back to 45 here, and that is the value checked in the next run.
            atmospheres.SetProperty("SunYaw", 45f);
            Assert.Equal(new[] { "Atmospheres" }, Pending());
            Assert.True(m_Save.PerformSaveTasks());
            // An undo after a save is saved too.
            commands.Undo();
            Assert.Equal(new[] { "Atmospheres" }, Pending());
            // The undo set SunYaw back to 50 and this redo restores 45 before the save.
            commands.Redo();
            Assert.True(m_Save.PerformSaveTasks());

            // Camp gets its own default, saved in its own folder.
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Camp"));
            Assert.Equal(new[] { "default" }, atmospheres.AtmosphereNames);
            Assert.True(m_Save.PerformSaveTasks());
            Assert.True(File.Exists(LevelFile("Camp", "Atmospheres.xml")));
            NewProcess();

            StartLevelRun();
            // Town reopens with Dusk as well, so the saves above were written to Town's folder.
            Assert.Equal(new[] { "default", "Dusk" }, MAtmosphereManager.Instance.AtmosphereNames);
            Assert.Empty(Pending());
            // Expected values traced from the edits: fog on, SunYaw 45, boxes 1.5 to 5.5,
            // HeightFogFade 9 from its last set, effect Rain.
            Assert.Equal(new object[] { true, 45f, 1.5f, 2.5f, 3.5f, 4.5f, 5.5f, 9f, "Rain" }, Dusk(MAtmosphereManager.Instance));
            // The panel shows Dusk's effect; without a level it takes no edit.
            AtmospherePanel panel = (AtmospherePanel)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("AtmospherePanel");
            // Dusk is current because Dusk() switched to it.
            Assert.Equal("Rain", panel.Controls.Find("EnvironmentEffectLabel", true)[0].Text);
            // Another project opened with a change pending asks first, and Yes saves it into Town.
            MAtmosphereManager.Instance.SetProperty("SunYaw", 60f);
            string town = LevelFile("Town", "Atmospheres.xml");
            // File > New project answered Cancel at the prompt makes no project.
            ProjectPluginTests.Answering(form =>
            {
                // The browser is answered with a new project named m_Handed, and every other form,
                // the save prompt among them, with Cancel.
                if (form is EditorBrowser)
                    Create((EditorBrowser)form, m_Handed);
                else
                    form.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            }, () => Projects.NewProject(null, EventArgs.Empty));
            // After Cancel, no mod folder exists for the new project.
            Assert.False(Directory.Exists(System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Mods", m_Handed)));
            ProjectPluginTests.Answering(form =>
            {
                // This time the browser opens m_Empty and the prompt is answered Yes, which must
                // write SunYaw 60 into Town's file before the switch.
                if (form is EditorBrowser)
                    Open((EditorBrowser)form, m_Empty);
                else
                    form.DialogResult = System.Windows.Forms.DialogResult.Yes;
            }, () => Projects.OpenProject(null, EventArgs.Empty));
            Assert.Empty(Pending());
            Assert.Contains("60", File.ReadAllText(town));
            // The panel is disabled because the empty project has no level open.
            Assert.False(panel.Enabled);
        }

        /// <summary>
        /// The toolbar's Atmosphere / light settings, at its Varia tab.
        /// </summary>
        AtmospherePanel OpenVaria()
        {
            // CreatePanel with no sender stands for the toolbar button; the panel is then fetched
            // from the panel service by name.
            m_Plugins.GetPlugin<AtmospherePlugin>().CreatePanel(null, EventArgs.Empty);
            AtmospherePanel panel = (AtmospherePanel)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("AtmospherePanel");
            System.Windows.Forms.TabControl tabs = (System.Windows.Forms.TabControl)panel.Controls.Find("AtmosphereTabs", true)[0];
            // Single fails the test unless exactly one tab is titled Varia.
            tabs.SelectedTab = tabs.TabPages.Cast<System.Windows.Forms.TabPage>().Single(page => page.Text == "Varia");
            return panel;
        }

        static string[] Sounds(AtmospherePanel panel)
        {
            // Returns the music label first and the ambient sound label second.
            return new[] { panel.Controls.Find("lblMusic", true)[0].Text, panel.Controls.Find("lblAmbientSound", true)[0].Text };
        }

        [Fact]
        public void TheAtmospherePanel_ShowsTheMusicAndAmbientSoundOfTheAtmosphereShown_OrThePlaceholder_AfterASwitchAnUndoAndInTheNextRun()
        {
            FirstRun();
            StartLevelRun();
            // Four .wem files under m_Root are added to Keep as sound resources, so the panel's
            // buttons can pick them up from the selection.
            foreach (string sound in new[] { "Theme", "Birds", "Storm", "Wind" })
                ResourceManager.Instance.AddSound(System.IO.Path.Combine(m_Root, sound + ".wem"), m_Keep, false);
            AtmospherePanel panel = OpenVaria();
            MAtmosphereManager atmospheres = MAtmosphereManager.Instance;
            // Set Music / Set Ambient Sound with the sound selected in the content browser.
            foreach (string[] sounds in new[] { new[] { "Dawn", "Theme", "Birds" }, new[] { "Night", "Storm", "Wind", "Birds" } })
            {
                // In each array the first entry names the new atmosphere, the second is set as
                // music, and every later one as ambient sound.
                atmospheres.AddNewAtmosphere(sounds[0]);
                for (int i = 1; i < sounds.Length; ++i)
                {
                    // Selecting a sound and clicking a button sets it on the current atmosphere;
                    // Night's ambient sound is set twice, Wind and then Birds.
                    SelectionManager.Instance.Select(ResourceManager.Instance.GetResources().Values.Single(resource => resource.Name == sounds[i]), true);
                    ((System.Windows.Forms.Button)panel.Controls.Find(i == 1 ? "btnSetMusic" : "btnSetAmbientSound", true)[0]).PerformClick();
                }
            }
            // Night is current and shows its second ambient pick, Birds.
            Assert.Equal(new[] { "Storm", "Birds" }, Sounds(panel));
            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            commands.Undo();
            // Undoing Night's last set brings back Wind.
            Assert.Equal(new[] { "Storm", "Wind" }, Sounds(panel));
            atmospheres.SetTargetAtmosphere("Dawn");
            Assert.Equal(new[] { "Theme", "Birds" }, Sounds(panel));
            // A redo and its undo while Dawn is shown change Night, which they show.
            foreach (string sound in new[] { "Birds", "Wind" })
            {
                // The redo or undo changes Night's ambient sound even though Dawn is shown, and it
                // makes Night current, so the labels follow it: Birds after the redo, Wind after
                // the undo.
                if (sound == "Birds") commands.Redo(); else commands.Undo();
                Assert.Equal(new[] { "Night", "Storm", sound }, new[] { atmospheres.CurrentAtmosphere }.Concat(Sounds(panel)));
                atmospheres.SetTargetAtmosphere("Dawn");
            }
            // None is shown as such, a sound that isn't there by its GUID.
            atmospheres.SetTargetAtmosphere("default");
            // Both labels show the placeholder when the atmosphere has no sound set.
            Assert.Equal(new[] { "[Please select sound]", "[Please select sound]" }, Sounds(panel));
            string missing = Guid.NewGuid().ToString();
            atmospheres.SetProperty("Music", missing);
            // A GUID that matches no resource is shown as is in the music label.
            Assert.Equal(missing, Sounds(panel)[0]);
            // Night is current at the save, which is why the next run opens at Night.
            atmospheres.SetTargetAtmosphere("Night");
            Assert.True(m_Save.PerformSaveTasks());
            // A redo of a change made before the panel's Load changes nothing, also where an atmosphere of
            // its name is read again.
            atmospheres.SetTargetAtmosphere("default");
            atmospheres.SetProperty("Music", ResourceManager.Instance.GetResources().Values.Single(resource => resource.Name == "Theme").GUID.ToString());
            commands.Undo();
            // The Load button is found among all tool strip items by name, because it is not a
            // plain control.
            FindAll<System.Windows.Forms.ToolStrip>(panel).SelectMany(bar => bar.Items.Cast<System.Windows.Forms.ToolStripItem>()).Single(item => item.Name == "btn_Load").PerformClick();
            // The state is taken after Load, so the redo is compared against what Load left, not
            // against the state before the undo.
            string[] shown = new[] { atmospheres.CurrentAtmosphere }.Concat(Sounds(panel)).ToArray();
            commands.Redo();
            Assert.Equal(shown, new[] { atmospheres.CurrentAtmosphere }.Concat(Sounds(panel)));
            // A shown panel left to Mono's finalizer reaches for the closed display.
            panel.Dispose();
            NewProcess();

            StartLevelRun();
            // This run has no OpenVaria call; the panel already exists when the project opens.
            panel = (AtmospherePanel)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("AtmospherePanel");
            Assert.Equal("Night", MAtmosphereManager.Instance.CurrentAtmosphere);
            // Night shows Wind because the undo in the loop above was the last change to its
            // ambient sound.
            Assert.Equal(new[] { "Storm", "Wind" }, Sounds(panel));
            MAtmosphereManager.Instance.SetTargetAtmosphere("Dawn");
            Assert.Equal(new[] { "Theme", "Birds" }, Sounds(panel));
            panel.Dispose();
        }

        /// <summary>
        /// The method is unsafe because the engine's resource manager is called through raw
        /// pointers.
        /// </summary>
        [Fact]
        public unsafe void InstancesPaintedOnALevel_AreListedToSave_AndSavedInItsFolder_APaintAfterASaveToo_AndOpenWithItNextRun()
        {
            FirstRun();
            StartLevelRun();
            MInstanceManager instances = MInstanceManager.Instance;
            // Opening a level queues no instance save of its own.
            Assert.DoesNotContain("Instances", Pending());
            // A visual named Bush is registered in the engine, and the wrapped VisualResource is
            // put into CurrentResources, which is what Paint places.
            ls.Resource* bush = ls.Globals.ResourceManager_AddResource(ls.Globals.GetResourceManager(), ls.EResourceType.VISUAL, "", "Visuals", "Bush", false);
            instances.CurrentResources.Add(new InstanceProperties { m_Visual = (VisualResource)DortaLor.Resource.Create(bush) });
            // Paint's result must not be zero, which shows something was placed at the point.
            Assert.NotEqual(0, instances.Paint(new Vector3(10, 0, 10)));
            Assert.Contains("Instances", Pending());
            Assert.True(m_Save.PerformSaveTasks());
            // A paint after a save queues Instances again.
            Assert.NotEqual(0, instances.Paint(new Vector3(50, 0, 50)));
            Assert.Contains("Instances", Pending());
            Assert.True(m_Save.PerformSaveTasks());
            // Town's count after both paints, used to check the reload.
            int town = instances.InstanceCount;

            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Camp"));
            // Camp starts with no instances, so Town's instances do not carry over on a level
            // switch.
            Assert.Empty(instances.Instances);
            Assert.NotEqual(0, instances.Paint(new Vector3(10, 0, 10)));
            Assert.True(m_Save.PerformSaveTasks());
            Assert.True(File.Exists(LevelFile("Camp", "Instances.txt")));
            NewProcess();

            StartLevelRun();
            // Town reloads with its own count, so Camp's paint, saved in Camp's folder, did not
            // land in Town.
            Assert.Equal(town, MInstanceManager.Instance.InstanceCount);
        }
    }
}
