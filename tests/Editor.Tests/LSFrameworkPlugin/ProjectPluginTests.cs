/*
 * Tests the project and module plug-ins against a fresh service manager and a temporary game data
 * folder, answering their modal dialogs from a timer. The constructor swaps new services into the
 * shared ToolFramework instance. Dispose puts the old service manager and data path back, so each
 * test starts from the same state. The xUnit collection keeps these tests from running in parallel
 * with others that share that instance. NewModule creates engine modules one at a time. Answering
 * pairs a blocking show call with a timer that finds the modal form the call opened and passes it
 * to the test's answer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using LSFrameworkPluginCSharp;
using ProjectPlugin = DortaLor.ProjectPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Projects and modules: opening a project makes its module the engine's current one, the
    /// module list shows the engine's modules, and the project browser imports through the plugin
    /// and opens the preferences through the option service.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ProjectPluginTests : IDisposable
    {
        /// <summary>
        /// A folder unique to each test instance, so one test's modules and imports never meet
        /// another's; Dispose deletes it.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "projects-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read while the field initializers run, before the constructor replaces it, so Dispose
        /// can restore it.
        /// </summary>
        private readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        private readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        /// <summary>
        /// Reuses the framework's game plug-in when it is an EoCPluginClass, else makes one; the
        /// constructor unloads its level so no test inherits an earlier level.
        /// </summary>
        private readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();
        private readonly PluginService m_Plugins = new PluginService();
        /// <summary>
        /// The plug-in under test, added in the constructor and removed again in Dispose.
        /// </summary>
        private readonly ProjectPlugin m_Projects = new ProjectPlugin(new BrowserPluginHelper());

        public ProjectPluginTests()
        {
            // The import test later expects copies under m_Root's Mods folder, so GameDataPath
            // must point at m_Root.
            ToolFramework.Instance.GameDataPath = m_Root + Path.DirectorySeparatorChar;
            ServiceManager services = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = services;
            services.AddService(m_Plugins);
            // Configuration and control scheme are kept if an earlier test set them; the settings
            // test expects the preferences to show two property grids for them.
            ToolFramework.Instance.Configuration = ToolFramework.Instance.Configuration ?? new Configuration();
            ToolFramework.Instance.CurrentControlScheme = ToolFramework.Instance.CurrentControlScheme ?? new ControlScheme();
            OptionService options = new OptionService();
            services.AddService(options);
            // The option service is started before the framework and project plug-ins are added.
            options.Start();
            services.AddService(new TickService());
            m_Plugins.AddPlugin(new FrameworkPlugin());
            m_Plugins.AddPlugin(m_Projects);
            // The game instance may be reused from earlier tests, so any level it still holds is
            // unloaded.
            m_Game.UnloadLevel();
        }

        public void Dispose()
        {
            m_Plugins.RemovePlugin(m_Projects);
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            // An IOException, such as one from a file still held open, is swallowed so cleanup
            // never fails a test.
            try { Directory.Delete(m_Root, true); } catch (IOException) { }
        }

        private static unsafe MModule NewModule(string type)
        {
            // Name and GUID are both fresh, so repeated calls never collide; the new module is
            // taken as the last entry of GetAvailableMods, which relies on that list keeping
            // creation order.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Proj" + Guid.NewGuid().ToString("N"), type, Guid.NewGuid().ToString());
            List<MModule> mods = FrameworkPlugin.MModManager.GetAvailableMods();
            return mods[mods.Count - 1];
        }

        /// <summary>
        /// Shows a dialog through show while each tick answers the modal form that it opened.
        /// </summary>
        internal static void Answering(Action<Form> answer, Action show)
        {
            // Uses up modal loops that would end at once, so the dialog that show opens stays up
            // until the answer closes it.
            ModalLoops.UseUpEnded();
            // Forms open before show are recorded, so a tick answers only forms that show opened.
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            using (Timer timer = new Timer { Interval = 50 })
            {
                // The answer runs on every tick while such a form is open, so it must close the
                // form or remember that it has already handled it.
                timer.Tick += (s, e) =>
                {
                    // The last matching form is taken, so a dialog opened from another dialog is
                    // answered before its parent.
                    Form open = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !before.Contains(f));
                    if (open != null)
                        answer(open);
                };
                // show blocks inside its modal loop, which keeps pumping messages, so the timer's
                // ticks run during it; the timer is disposed once show returns.
                timer.Start();
                show();
            }
        }

        [Fact]
        public void OpeningEitherOfTwoProjects_MakesItsModuleCurrent_AndAnUnknownModuleChangesNothing()
        {
            // Two modules of different types; only the second gets a level folder, Town_1, so the
            // level listing shows which module is active.
            MModule first = NewModule("Add-on"), second = NewModule("Adventure");
            // ProjectPath is built with backslashes, which are turned into the platform separator
            // before the folder is made.
            Directory.CreateDirectory(new LevelObject(second.Folder, "Town_1").ProjectPath.Replace('\\', Path.DirectorySeparatorChar));

            foreach (MModule module in new[] { first, second })
            {
                // The "project" start argument picks the project without the browser.
                ToolFramework.Instance.Arguments["project"] = module.Name;
                // OpenRequest(false) returns true and removes the argument, so it is used once;
                // HandleRequest then makes the module active.
                Assert.True(m_Projects.OpenRequest(false));
                Assert.False(ToolFramework.Instance.Arguments.ContainsKey("project"));
                m_Projects.HandleRequest();
                Assert.Equal(module.GUID, FrameworkPlugin.MModManager.ActiveMod.GUID);
                Assert.Equal(module.Name, m_Projects.GetActiveProject().GetName());
            }
            // The second module was opened last, so only its Town_1 level is listed.
            Assert.Equal(new[] { "Town_1" }, new LevelPlugin().GetAvailableLevels(false));

            // Loading a GUID that no module has leaves both the active module and the game's
            // CurrentModule on the second.
            m_Game.LoadModule(Guid.NewGuid().ToString());
            Assert.Equal(second.GUID, FrameworkPlugin.MModManager.ActiveMod.GUID);
            Assert.Equal(second.GUID.ToString(), m_Game.CurrentModule);
        }

        [Fact]
        public void LoadModule_ListsTheEnginesModules_AndLoadsTheChosenOne()
        {
            // Both modules share a type, so the dialog has to tell them apart by folder.
            MModule first = NewModule("Add-on"), second = NewModule("Add-on");
            List<string> listed = null;
            Answering(open =>
            {
                // The module list is found by control name anywhere in the dialog; Single fails if
                // it is missing or duplicated.
                ListBox modules = open.Controls.Find("list_ExistingModules", true).OfType<ListBox>().Single();
                listed = modules.Items.Cast<string>().ToList();
                // Items read as folder, space, parenthesis; the " (" suffix keeps a folder name
                // that prefixes another from matching both.
                modules.SelectedItem = listed.Single(item => item.StartsWith(second.Folder + " ("));
                open.DialogResult = DialogResult.OK;
            }, () => new ModulePlugin().LoadModule(null, EventArgs.Empty));

            // The first module is listed with its name inside the parentheses after its folder.
            Assert.Contains(listed, item => item.StartsWith(first.Folder + " (" + first.Name));
            Assert.Equal(second.GUID, FrameworkPlugin.MModManager.ActiveMod.GUID);
        }

        [Fact]
        public void TheBrowsersImport_CopiesTheProjectInThroughThePlugin()
        {
            // The source project lives in a second Mods tree under m_Root, away from the Mods
            // folder that GameDataPath points at.
            string other = Path.Combine(m_Root, "other");
            Directory.CreateDirectory(Path.Combine(other, "Mods", "Elsewhere", "Levels", "Arena"));
            // The file's text is compared after the import to show the file was copied.
            File.WriteAllText(Path.Combine(other, "Mods", "Elsewhere", "meta.txt"), "Elsewhere");
            string imported = null;
            // Records the folder the plug-in reports for the imported project.
            m_Projects.ProjectImported += (s, e) => imported = e.ProjectEditorModFolder;
            // The browser stays the top form across many ticks, so done keeps the imports from
            // being queued twice.
            bool done = false;
            List<bool> results = new List<bool>();

            Answering(open =>
            {
                EditorBrowser browser = open as EditorBrowser;
                if (browser == null)
                {
                    // The plugin's confirmation.
                    open.DialogResult = DialogResult.OK;
                }
                else if (!done)
                {
                    // Out of the tick, so that the next tick answers the confirmation.
                    done = true;
                    browser.BeginInvoke((Action)(() =>
                    {
                        // A folder that does not exist is expected to return false; the real one,
                        // given with a trailing separator, returns true.
                        results.Add(browser.ImportProject(Path.Combine(other, "Mods", "Missing")));
                        results.Add(browser.ImportProject(Path.Combine(other, "Mods", "Elsewhere") + Path.DirectorySeparatorChar));
                        // Cancelling the browser lets OpenProject return, which ends Answering.
                        browser.DialogResult = DialogResult.Cancel;
                    }));
                }
            }, () => m_Projects.OpenProject(null, EventArgs.Empty));

            // Worked through the two calls above: Missing fails, then Elsewhere succeeds.
            Assert.Equal(new[] { false, true }, results);
            // The copy lands under GameDataPath's Mods with the same folder name, keeping file
            // contents and subfolders.
            Assert.Equal("Elsewhere", File.ReadAllText(Path.Combine(m_Root, "Mods", "Elsewhere", "meta.txt")));
            Assert.True(Directory.Exists(Path.Combine(m_Root, "Mods", "Elsewhere", "Levels", "Arena")));
            Assert.EndsWith("Elsewhere", imported);
        }

        [Fact]
        public void TheBrowsersSettings_OpenThePreferencesOfTheOptionService_ThenTheBrowserAgain()
        {
            // Forms in the order they were first answered; each is handled once, because ticks
            // keep seeing a form until it closes.
            List<Form> seen = new List<Form>();
            int grids = 0;
            Answering(open =>
            {
                if (seen.Contains(open))
                    return;
                seen.Add(open);
                // The first form, the project browser, opens the preferences with its Settings
                // button and is left open.
                if (seen.Count == 1)
                {
                    FindButton(open, "Settings...").PerformClick();
                    return;
                }
                // Property grids are counted anywhere in the preferences form's control tree.
                if (open is OptionForm)
                    grids = FindAll<PropertyGrid>(open).Count;
                // Cancelling the preferences brings a browser back; seen shows it as a third
                // entry, so that browser is a different form instance.
                open.DialogResult = DialogResult.Cancel;
            }, () => Assert.False(m_Projects.OpenRequest(true)));

            Assert.Equal(new[] { "EditorBrowser", "OptionForm", "EditorBrowser" }, seen.Select(f => f.GetType().Name));
            // The framework's configuration and control scheme.
            Assert.Equal(2, grids);
        }

        private static Button FindButton(Control parent, string text)
        {
            // Single fails when no button, or more than one, has that text.
            return FindAll<Button>(parent).Single(b => b.Text == text);
        }

        /// <summary>
        /// Depth-first over the whole tree: each child comes before its descendants, and parent
        /// itself is never included.
        /// </summary>
        private static List<T> FindAll<T>(Control parent) where T : Control
        {
            List<T> found = new List<T>();
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                    found.Add((T)control);
                found.AddRange(FindAll<T>(control));
            }
            return found;
        }
    }

    /// <summary>
    /// Mono ends one modal loop at once for each exception that a window's message handler threw
    /// before (the list views of panels that earlier tests showed on their own): such loops are
    /// used up on a dialog of the test's own before the program's dialog shows.
    /// </summary>
    internal static class ModalLoops
    {
        /// <summary>
        /// Each probe is a dialog of the test's own whose timer closes it with OK after 20 ms.
        /// </summary>
        public static void UseUpEnded()
        {
            // At most 20 probes: a probe whose loop ends early does not give OK, so it is
            // discarded and the next one uses up another ended loop.
            for (int i = 0; i < 20; i++)
            {
                using (Form probe = new Form())
                using (Timer timer = new Timer { Interval = 20 })
                {
                    timer.Tick += (s, e) => probe.DialogResult = DialogResult.OK;
                    timer.Start();
                    // OK means the probe's loop lasted until its timer fired, so no ended loops
                    // are left.
                    if (probe.ShowDialog() == DialogResult.OK)
                        return;
                }
            }
        }
    }
}
