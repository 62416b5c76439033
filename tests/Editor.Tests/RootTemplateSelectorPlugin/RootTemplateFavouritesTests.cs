/*
 * Checks that the quick-access root template favourites and recents are kept per project, and that
 * a config holding bad ids still loads. Each test moves the process's current directory into a
 * fresh temp folder; Dispose moves it back, clears the provider singleton and deletes the folder.
 * The first test builds the framework and creates two projects. It makes one project active by
 * setting the project plugin's private manager directly, then calls the selector plugin's
 * level-started and module-unloaded handlers in the order a session would.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AlnoTix;
using DortaLor;
using RootTemplateSelectorPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Favourite and recent root templates are saved per project when the module unloads and come
    /// back when a level of that project starts.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class RootTemplateFavouritesTests : IDisposable
    {
        /// <summary>
        /// The current directory is process-wide, so the old value is kept here and restored in
        /// Dispose.
        /// </summary>
        private readonly string m_OldDirectory = Environment.CurrentDirectory;
        private readonly string m_Directory = Path.Combine(Path.GetTempPath(), "rts-" + Guid.NewGuid().ToString("N"));

        private class Template : Entity
        {
            /// <summary>
            /// A fresh Guid for each template lets the config refer to it by id.
            /// </summary>
            public Template(EntityController controller, string name) : base(controller, Guid.NewGuid())
            {
                Name = name;
            }
        }

        public RootTemplateFavouritesTests()
        {
            // The plugin names its config file without a folder.
            Directory.CreateDirectory(m_Directory);
            Environment.CurrentDirectory = m_Directory;
        }

        public void Dispose()
        {
            QuickAccessPanelRootTemplatesProvider.Instance.Clear();
            Environment.CurrentDirectory = m_OldDirectory;
            Directory.Delete(m_Directory, true);
        }

        private static unsafe string NewProject()
        {
            // A new random name on each call keeps these projects from clashing with projects that
            // earlier tests created in the same process.
            string name = "Proj" + Guid.NewGuid().ToString("N");
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, name, "Add-on", Guid.NewGuid().ToString());
            return name;
        }

        /// <summary>
        /// What opening the project does to the plugin's state (the engine's module load is not run).
        /// </summary>
        private static void Activate(ProjectPlugin projects, string name)
        {
            // This reads a private field by name; if the field is renamed, GetField returns null
            // and GetValue throws NullReferenceException.
            var manager = (MProjectManager)typeof(ProjectPlugin).GetField("m_ProjectManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(projects);
            manager.SetActiveProject(projects.GetAvailableProjectWithName(name));
        }

        [Fact]
        public void FavouritesAndRecentsComeBackForTheirProjectOnly()
        {
            ServiceManager serviceManager = new ServiceManager();
            ToolFramework.Instance.ServiceManagerInstance = serviceManager;
            serviceManager.AddService(ToolFramework.Instance.MessageService);
            PluginService pluginService = new PluginService();
            // ProjectPlugin is registered with the plugin service before the selector plugin is
            // created.
            serviceManager.AddService(pluginService);

            Assert.True(new FrameworkPlugin().Init());
            string first = NewProject();
            string second = NewProject();
            ProjectPlugin projects = new ProjectPlugin(new ProjectPluginCallbackWrapper());
            Assert.True(projects.Init());
            pluginService.AddPlugin(projects);
            var plugin = new RootTemplateSelectorPlugin.RootTemplateSelectorPlugin();

            ITemplateManager templates = FrameworkPlugin.TemplateManager;
            var barrel = new Template(templates, "Barrel");
            var chest = new Template(templates, "Chest");
            var door = new Template(templates, "Door");
            foreach (var template in new[] { barrel, chest, door })
                templates.AddObject(template, false);

            var provider = QuickAccessPanelRootTemplatesProvider.Instance;

            Activate(projects, first);
            plugin.OnLevelStarted(null, EventArgs.Empty);
            provider.MakeFavourite(chest);
            provider.MakeFavourite(barrel);
            provider.RegisterUsage(door);
            provider.RegisterUsage(chest);
            // Unloading stores chest and barrel as favourites and door and chest as used, then
            // empties the provider.
            plugin.OnModuleUnloaded(null, EventArgs.Empty);

            Assert.Empty(provider.FavouriteRootTemplates.ToList());
            string firstGuid = projects.GetAvailableProjectWithName(first).GetGUID();
            // The file name carries the active project's GUID, which keeps the projects' lists
            // apart.
            Assert.True(File.Exists($"RootTemplateSelectorConfig_{firstGuid}.xml"));

            Activate(projects, second);
            plugin.OnLevelStarted(null, EventArgs.Empty);
            Assert.Empty(provider.FavouriteRootTemplates.ToList());
            // The second project starts with both lists empty, so nothing from the first project
            // carried over.
            Assert.Empty(provider.LastUsedRootTemplated.ToList());
            provider.MakeFavourite(door);
            plugin.OnModuleUnloaded(null, EventArgs.Empty);

            Activate(projects, first);
            plugin.OnLevelStarted(null, EventArgs.Empty);
            Assert.Equal(new Entity[] { barrel, chest }, provider.FavouriteRootTemplates.ToList());
            // Only the first project's templates come back, and in an order different from the
            // order they were marked or used, so these assertions also pin the restored order.
            Assert.Equal(new Entity[] { chest, door }, provider.LastUsedRootTemplated.ToList());
        }

        [Fact]
        public void ConfigNamingUnknownOrBrokenIdsKeepsTheKnownTemplates()
        {
            ITemplateManager templates = FrameworkPlugin.TemplateManager;
            var lamp = new Template(templates, "Lamp");
            templates.AddObject(lamp, false);
            // The config holds one random GUID that no template has, one id that is not a GUID and
            // the lamp's real id, and it has no favourites.
            File.WriteAllText("config.xml",
                $"<Root><LastUsed><RootTemplate Id=\"{Guid.NewGuid()}\" /><RootTemplate Id=\"not-a-guid\" /><RootTemplate Id=\"{lamp.GUID}\" /></LastUsed><Favourite /></Root>");

            var provider = QuickAccessPanelRootTemplatesProvider.Instance;
            // The provider is cleared first because it is a singleton that may still hold another
            // test's lists.
            provider.Clear();
            provider.SetConfigPath("config.xml");
            provider.Load();

            // Both bad ids are dropped without an exception, and the known lamp is kept.
            Assert.Equal(new Entity[] { lamp }, provider.LastUsedRootTemplated.ToList());
            Assert.Empty(provider.FavouriteRootTemplates.ToList());
        }
    }
}
