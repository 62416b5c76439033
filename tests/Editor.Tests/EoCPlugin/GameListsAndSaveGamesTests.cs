/*
 * Checks two parts of the game's editor lists: deleting and loading save-game folders from the
 * project browser, and the characters and items panels. The constructor replaces the framework's
 * service manager and game data path with fresh ones rooted in a unique temp folder. Dispose
 * restores both and removes the folder, so each test starts with an empty service set and its own
 * save folders. The browser test drives a dialog from a WinForms timer whose ticks run inside the
 * dialog's message loop. Two recursive helpers find the list and the button inside that dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using LSFrameworkPluginCSharp;
using ProjectPlugin = DortaLor.ProjectPlugin;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The game's parts of the editor's lists: its save games in the project browser, and the
    /// characters and items list panels.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class GameListsAndSaveGamesTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form gives 32 hex digits with no dashes, so every test instance gets
        /// its own folder and never sees save folders from another run.
        /// </summary>
        private readonly string m_Root = Path.Combine(Path.GetTempPath(), "game-lists-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so the framework's old service
        /// manager and data path are captured here before the constructor replaces them, and
        /// Dispose can put them back.
        /// </summary>
        private readonly ServiceManager m_OldServices = ToolFramework.Instance.ServiceManagerInstance;
        private readonly string m_OldGameDataPath = ToolFramework.Instance.GameDataPath;
        /// <summary>
        /// Reuses the framework's game when it is an EoCPluginClass; otherwise a new one is made.
        /// Either way, its LoadedSaveGame is read after the browser closes.
        /// </summary>
        private readonly EoCPluginClass m_Game = (ToolFramework.Instance.Game as EoCPluginClass) ?? new EoCPluginClass();

        public GameListsAndSaveGamesTests()
        {
            ToolFramework.Instance.GameDataPath = m_Root + Path.DirectorySeparatorChar;
            ServiceManager services = new ServiceManager();
            // The new manager is installed before any service is added, so the services below and
            // everything the tests create find this manager and not the one saved in
            // m_OldServices.
            ToolFramework.Instance.ServiceManagerInstance = services;
            services.AddService(new PluginService());
            services.AddService(new PanelService());
            services.AddService(new ToolBarService());
            // The items panel is later expected to dock in this main dock panel, so it must exist
            // before any test runs.
            Glasses.GlassesStart.CreateMainDockPanel();
        }

        public void Dispose()
        {
            ToolFramework.Instance.ServiceManagerInstance = m_OldServices;
            ToolFramework.Instance.GameDataPath = m_OldGameDataPath;
            // An IOException while removing the folder is swallowed so a leftover file cannot fail
            // the test run; the folder may then stay behind.
            try { Directory.Delete(m_Root, true); } catch (IOException) { }
        }

        [Fact]
        public void TheBrowserDeletesOneSaveGameFolder_AndLoadsTheOtherByItsPath()
        {
            // Two save folders under the helper's save-game root: Save1 is deleted through the
            // browser and Save2 is loaded.
            string save1 = Path.Combine(BrowserPluginHelper.SaveGameRoot, "Save1"), save2 = Path.Combine(BrowserPluginHelper.SaveGameRoot, "Save2");
            Directory.CreateDirectory(save1);
            Directory.CreateDirectory(save2);
            ProjectPlugin projects = new ProjectPlugin(new BrowserPluginHelper());
            // Init must succeed before OpenRequest is called.
            Assert.True(projects.Init());

            ModalLoops.UseUpEnded();
            // The timer only ticks while a message loop pumps, so the clicking happens inside the
            // browser dialog that OpenRequest shows below; every tick is 50 ms apart.
            using (Timer timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // The timer is never stopped. Until a browser shows, the tick does nothing;
                    // once OK has set DialogResult, later ticks return at once, so the steps run a
                    // single time.
                    EditorBrowser browser = Application.OpenForms.OfType<EditorBrowser>().LastOrDefault(f => f.Visible);
                    if (browser == null || browser.DialogResult != DialogResult.None)
                        return;
                    // The save-games tab is selected first so that FindSaveGames, which looks for
                    // items named "Save...", can find the list.
                    browser.SetSelectedBrowserTab(EditorBrowser.EBrowserTabType.EBROWSER_SAVEGAMES);
                    ListBox saveGames = FindSaveGames(browser);
                    saveGames.SelectedItem = saveGames.Items.Cast<EditorBrowserContentItem>().Single(i => i.ItemName == "Save1");
                    // OnKeyDown is protected on Control, so reflection raises it the way a real
                    // Delete key press would, without needing focus or real input; this removes
                    // the Save1 folder.
                    typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(saveGames, new object[] { new KeyEventArgs(Keys.Delete) });
                    saveGames.SelectedItem = saveGames.Items.Cast<EditorBrowserContentItem>().Single(i => i.ItemName == "Save2");
                    // OK is pressed with Save2 selected; that choice is what HandleRequest acts on
                    // after OpenRequest returns.
                    FindButton(browser, "OK").PerformClick();
                };
                timer.Start();
                Assert.True(projects.OpenRequest(false));
            }
            projects.HandleRequest();

            Assert.False(Directory.Exists(save1));
            Assert.True(Directory.Exists(save2));
            // The loaded save game is held as the full folder path, the same string that was built
            // for save2.
            Assert.Equal(save2, m_Game.LoadedSaveGame);
        }

        /// <summary>
        /// Searches the control tree depth first and returns the first ListBox holding any item
        /// whose name starts with "Save", or null. A ListBox without such items is skipped and its
        /// own children are searched.
        /// </summary>
        private static ListBox FindSaveGames(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                ListBox list = control as ListBox;
                if (list != null && list.Items.OfType<EditorBrowserContentItem>().Any(i => i.ItemName.StartsWith("Save")))
                    return list;
                list = FindSaveGames(control);
                if (list != null)
                    return list;
            }
            return null;
        }

        /// <summary>
        /// Searches depth first for a Button whose Text matches exactly and case-sensitively, for
        /// example "OK"; returns null when no button matches.
        /// </summary>
        private static Button FindButton(Control parent, string text)
        {
            foreach (Control control in parent.Controls)
            {
                Button button = control as Button;
                if (button != null && button.Text == text)
                    return button;
                button = FindButton(control, text);
                if (button != null)
                    return button;
            }
            return null;
        }

        [Fact]
        public void TheCharactersAndItemsButtons_ShowPanelsOfTheirOwn()
        {
            PluginService plugins = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
            CharactersPlugin characters = new CharactersPlugin();
            ItemsPlugin items = new ItemsPlugin();
            plugins.AddPlugin(characters);
            plugins.AddPlugin(items);
            // The plugins are started before any panel is created, and the test stops if Start
            // reports failure.
            Assert.True(plugins.Start());
            try
            {
                PanelService panels = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
                // CreatePanel has an event handler's signature, so it is called directly with a
                // null sender, as a toolbar click would call it.
                items.CreatePanel(null, EventArgs.Empty);
                characters.CreatePanel(null, EventArgs.Empty);

                // Panels are looked up by name; the cast throws if the registered panel is not an
                // EntityPanel.
                EntityPanel itemsPanel = (EntityPanel)panels.GetPanel("ItemsPanel");
                EntityPanel charactersPanel = (EntityPanel)panels.GetPanel("CharactersPanel");
                Assert.Same(MItemManager.Instance, itemsPanel.Controller);
                Assert.Same(MCharacterManager.Instance, charactersPanel.Controller);
                Assert.Same(ToolFramework.Instance.MainDockPanel, itemsPanel.DockPanel);
                Assert.Equal(DockState.DockLeft, itemsPanel.DockState);
                Assert.Equal(DockState.DockLeft, charactersPanel.DockState);
            }
            finally
            {
                // Runs even when an assertion fails, so both plugins are taken out of the plugin
                // service.
                plugins.RemovePlugin(characters);
                plugins.RemovePlugin(items);
            }
        }
    }
}
