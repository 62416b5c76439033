/*
 * Each test makes a temp folder the game data root and makes sure a file event service exists.
 * LoadTexture writes zero-filled .dds files of set sizes and passes each one to the engine's
 * resource manager call. The textures view model then refreshes its Items, and each SearchString
 * assignment refilters them and recomputes the memory total.
 */
using System;
using System.IO;
using System.Linq;
using AlnoTix;
using GalroTec.ResourceUsagePanel.MVVM.ViewModels;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The Textures tab of View > Resource usage lists what the engine holds and filters it by
    /// the words of the search text.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class ResourceUsageTests : IDisposable
    {
        private readonly string m_Directory = Path.Combine(Path.GetTempPath(), "usage-" + Guid.NewGuid().ToString("N"));

        public ResourceUsageTests()
        {
            Directory.CreateDirectory(m_Directory);
            // The resource manager listens to texture files under the game data through the file
            // event service.
            ToolFramework.Instance.GameDataPath = m_Directory + Path.DirectorySeparatorChar;
            // Added only when absent, because the service manager is shared by every test in the
            // collection.
            if (ToolFramework.Instance.ServiceManagerInstance.GetService<FileEventService>() == null)
                ToolFramework.Instance.ServiceManagerInstance.AddService(new FileEventService());
        }

        public void Dispose()
        {
            Directory.Delete(m_Directory, true);
        }

        /// <summary>
        /// The file's size equals bytes, which is what FileSize reports; the returned path is the
        /// one Items show as Path.
        /// </summary>
        private unsafe string LoadTexture(string name, int bytes)
        {
            string source = Path.Combine(m_Directory, name + ".dds");
            File.WriteAllBytes(source, new byte[bytes]);
            ls.Globals.ResourceManager_AddResource(ls.Globals.GetResourceManager(), ls.EResourceType.TEXTURE, source, "Textures", name, false);
            return source;
        }

        [Fact]
        public void TexturesAreListedAndFilteredByEveryWord()
        {
            string rock = LoadTexture("Rock_Diffuse", 1000);
            string moss = LoadTexture("Moss_Rock_Normal", 2500);
            LoadTexture("Sand_Diffuse", 700);

            var textures = new TexturesUsageViewModel();
            textures.RefreshData(null);
            Assert.Contains(textures.Items, item => item.Path == rock && item.Name == "Rock_Diffuse" && item.FileSize == 1000);

            // Every word must match: the folder name limits the list to this test's files, and
            // upper-case ROCK still matches Rock_Diffuse and Moss_Rock_Normal but not
            // Sand_Diffuse.
            textures.SearchString = Path.GetFileName(m_Directory) + " ROCK";
            Assert.Equal(new[] { moss, rock }, textures.Items.Select(item => item.Path).OrderBy(p => p).ToArray());
            // 1000 + 2500 = 3500, as an unsigned total.
            Assert.Equal(3500u, textures.TotalMemoryBytes);

            // Both words must match, so only Moss_Rock_Normal is left.
            textures.SearchString = Path.GetFileName(m_Directory) + " rock normal";
            Assert.Equal(new[] { moss }, textures.Items.Select(item => item.Path).ToArray());
        }
    }
}
