/*
 * Builds a throwaway game data folder under the temp directory, points the framework at it and
 * checks which package folders a ResourceBank picks up. Each test gets a fresh module made active
 * and a fresh folder. MakePackage lays out the folder shape the bank is expected to recognise.
 * Being in the "AlnoTix framework" collection keeps xUnit from running these tests in parallel
 * with other tests of that collection, which change the same framework singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using AlnoTix;
using DortaLor;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The resource bank finds the packages of a module folder made for the test.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ResourcePackageTests : IDisposable
    {
        private readonly string m_DataPath;

        public unsafe ResourcePackageTests()
        {
            // The main module is the one loaded, whatever an earlier test loaded.
            Assert.True(new FrameworkPlugin().Init());
            string guid = Guid.NewGuid().ToString();
            // A new GUID each time gives a module that no earlier test has created. LoadModule
            // then makes it the active module, as the assert below checks.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, "Main", "Adventure", guid);
            ((ToolFramework.Instance.Game as EoCPlugin.EoCPluginClass) ?? new EoCPlugin.EoCPluginClass()).LoadModule(guid);
            Assert.Equal(guid, FrameworkPlugin.MModManager.ActiveMod.GUID.ToString());
            m_DataPath = Path.Combine(Path.GetTempPath(), "dortalor-" + Guid.NewGuid().ToString("N"));
            // Set after the module is loaded, with a trailing separator, so the bank looks under
            // m_DataPath/Public/<module>/Content. The constructor does not create this folder;
            // MakePackage does.
            ToolFramework.Instance.GameDataPath = m_DataPath + Path.DirectorySeparatorChar;
        }

        public void Dispose()
        {
            // Directory.Delete throws if the folder does not exist, and every test here creates it
            // through MakePackage. The recursive flag removes all packages the test wrote.
            Directory.Delete(m_DataPath, true);
        }

        private string MakePackage(string module, string relativeFolder, string name)
        {
            // The layout is
            // <data>/Public/<module>/Content/<relativeFolder>/[PAK]_<name>/<name>.lsb, e.g.
            // ("Main", "Assets", "Models") gives
            // .../Public/Main/Content/Assets/[PAK]_Models/Models.lsb. Path.Combine skips an empty
            // relativeFolder, so the package sits straight under Content.
            string dir = Path.Combine(m_DataPath, "Public", module, "Content", relativeFolder, "[PAK]_" + name);
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name + ".lsb");
            // Any bytes will do: only the file's existence matters, and the returned path is
            // compared with GetXMLFile.
            File.WriteAllBytes(file, new byte[] { 1, 2, 3 });
            return file;
        }

        [Fact]
        public void LoadListsThePackagesOfTheMainModule()
        {
            string textures = MakePackage("Main", "", "Textures");
            string models = MakePackage("Main", "Assets", "Models");
            // A package folder without its bank, and a bank outside a package folder, are no packages.
            Directory.CreateDirectory(Path.Combine(m_DataPath, "Public", "Main", "Content", "[PAK]_Empty"));
            File.WriteAllBytes(Path.Combine(m_DataPath, "Public", "Main", "Content", "Loose.lsb"), new byte[0]);
            // This package belongs to a module that is not the active one, so the bank must not
            // list it.
            MakePackage("Other", "", "NotLoaded");

            ResourceBank bank = new ResourceBank();
            bank.Load();

            Dictionary<string, ResourcePackage> packages = bank.GetPackageList();
            // Keys are sorted before comparing, so dictionary order doesn't matter. Textures at
            // the Content root and Models in a subfolder are both found.
            Assert.Equal(new[] { "Models", "Textures" }, packages.Keys.OrderBy(k => k).ToArray());
            Assert.Equal(textures, packages["Textures"].GetXMLFile());
            Assert.Equal(models, bank.GetPackage("Models").GetXMLFile());
            // The name of a [PAK]_ folder that holds no bank file gives null.
            Assert.Null(bank.GetPackage("Empty"));
            // A package that has just been loaded is not marked as changed.
            Assert.False(packages["Models"].Dirty);
        }

        [Fact]
        public void LoadingAgainForgetsPackagesThatAreGone()
        {
            string file = MakePackage("Main", "", "Sounds");
            ResourceBank bank = new ResourceBank();
            bank.Load();
            Assert.NotNull(bank.GetPackage("Sounds"));

            File.Delete(file);
            // Load rescans the folders, so the deleted bank leaves an empty list rather than a
            // stale entry.
            bank.Load();

            Assert.Empty(bank.GetPackageList());
        }
    }
}
