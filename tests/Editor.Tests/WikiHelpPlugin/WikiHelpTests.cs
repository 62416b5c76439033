/*
 * Checks that pointing ToolFramework's wiki address at an XML file fills HelpManager's map, keyed
 * by each entry's Location, and that a bad entry stops the load part way. ToolFramework.Instance
 * and HelpManager.Instance are shared, so each test keeps the old address and restores it in
 * Dispose, then deletes its temp file.
 */
using System;
using System.IO;
using AlnoTix;
using WikiHelpPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The help buttons read HelpManager's map, which the framework loads when its wiki address is
    /// set.
    /// </summary>
    public class WikiHelpTests : IDisposable
    {
        readonly string m_File = Path.Combine(Path.GetTempPath(), "wikihelp-" + Guid.NewGuid().ToString("N") + ".xml");
        /// <summary>
        /// Read at construction, before the test changes it.
        /// </summary>
        readonly string m_OldUrl = ToolFramework.Instance.WikiURL;

        public void Dispose()
        {
            ToolFramework.Instance.WikiURL = m_OldUrl;
            File.Delete(m_File);
        }

        [Fact]
        public void SettingTheWikiUrlLoadsTheHelpPages()
        {
            File.WriteAllText(m_File,
                "<root><children>" +
                "<WikiHelpInfo Location=\"StatsEditor\" Url=\"https://wiki.example/stats\"/>" +
                "<WikiHelpInfo Url=\"https://wiki.example/unplaced\"/>" +
                "<WikiHelpInfo Location=\"Dialog\" Url=\"dialog/editor\"/>" +
                "</children></root>");

            ToolFramework.Instance.WikiURL = m_File;

            var items = HelpManager.Instance.Container.Items;
            // The entry without a Location is skipped, so two of the three are kept; a relative
            // Url is stored as written.
            Assert.Equal(2, items.Count);
            Assert.Equal("https://wiki.example/stats", items["StatsEditor"].Url);
            Assert.Equal("dialog/editor", items["Dialog"].Url);
        }

        [Fact]
        public void ABadEntryStopsTheLoad()
        {
            File.WriteAllText(m_File,
                "<root><children>" +
                "<WikiHelpInfo Location=\"A\" Url=\"https://wiki.example/a\"/>" +
                "<WikiHelpInfo Location=\"B\"/>" +
                "</children></root>");

            // The second entry has no Url, so Load throws InvalidDataException after the first
            // entry is already in the map, and that entry stays.
            Assert.Throws<InvalidDataException>(() => HelpManager.Instance.Load(m_File));
            Assert.Single(HelpManager.Instance.Container.Items);
            // A missing file surfaces as NullReferenceException rather than as a file error.
            Assert.Throws<NullReferenceException>(() => HelpManager.Instance.Load(m_File + ".missing"));
        }
    }
}
