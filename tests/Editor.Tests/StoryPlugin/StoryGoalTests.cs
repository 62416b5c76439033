/*
 * The tests point the story plugin at a temporary folder through a stub that returns the header,
 * goals and objects paths, then read and write goals through the process-wide StoryEditorBackend.
 * The first test writes every file before calling SetComponents, after which the backend already
 * lists the goals and the header's types. Dispose clears the backend and deletes the folder, so
 * the next test sees only its own files.
 */
using System;
using System.IO;
using System.Linq;
using StoryPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The story editor reads the goal files of the mod's story, and writes an edited goal back
    /// with its sections and its parent.
    /// </summary>
    [Collection("AlnoTix framework")]
    public class StoryGoalTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets a new folder name, so tests never share goal files.
        /// </summary>
        private readonly string m_Directory = Path.Combine(Path.GetTempPath(), "story-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// One stub serves both interfaces; every path it returns is built from Folder.
        /// </summary>
        private class Story : IOsirisManager, IAutoCompleteSupplier
        {
            public string Folder;
            public string GetStoryHeaderFile() => Path.Combine(Folder, "story_header.div");
            public string GetGoalsPath() => Path.Combine(Folder, "Goals");
            public string GetObjectFile() => Path.Combine(Folder, "objects.txt");
        }

        public StoryGoalTests()
        {
            Directory.CreateDirectory(Path.Combine(m_Directory, "Goals"));
        }

        public void Dispose()
        {
            StoryEditorBackend.Instance.Clear();
            Directory.Delete(m_Directory, true);
        }

        [Fact]
        public void EditedGoalIsWrittenWithItsSectionsAndParent()
        {
            File.WriteAllLines(Path.Combine(m_Directory, "story_header.div"), new[] { "type INTEGER", "type STRING", "call Print((STRING)_Text)" });
            File.WriteAllText(Path.Combine(m_Directory, "objects.txt"), "");
            File.WriteAllText(Path.Combine(m_Directory, "Goals", "Start.txt"),
                "Version 1\r\nSubGoalCombiner SGC_AND\r\nINITSECTION\r\nPrint(\"a\");\r\nKBSECTION\r\nEXITSECTION\r\nENDEXITSECTION\r\n");
            // Act1 names Start as its parent through ParentTargetEdge, and its KB section holds
            // the single line PROC Go().
            File.WriteAllText(Path.Combine(m_Directory, "Goals", "Act1.txt"),
                "Version 1\r\nSubGoalCombiner SGC_AND\r\nINITSECTION\r\nKBSECTION\r\nPROC Go()\r\nEXITSECTION\r\nENDEXITSECTION\r\nParentTargetEdge \"Start\"\r\n");

            StoryEditorPlugin.SetComponents(new Story { Folder = m_Directory }, new Story { Folder = m_Directory });

            // STRING is the second type the header declares and gets id 1.
            Assert.Equal(1, StoryEditorPlugin.GetTypeID("STRING"));
            StoryEditorBackend backend = StoryEditorBackend.Instance;
            // The script items come back in name order, Act1 before Start.
            Assert.Equal(new[] { "Act1", "Start" }, backend.ScriptItems.Select(item => item.Name).ToArray());
            StoryEditorScriptItem act = backend.GetScriptItemByName("Act1");
            Assert.Same(backend.GetScriptItemByName("Start"), act.Parent);
            Assert.Equal("PROC Go()", act.GetKB());

            act.SetKB("PROC Go()\r\nTHEN\r\nPrint(\"b\");");
            // Marking the item changed is what queues the save task; DoSave writes the goal and
            // removes the task.
            act.SetChanged(true);
            Assert.True(backend.HasSaveTask);
            Assert.True(backend.DoSave());
            Assert.False(backend.HasSaveTask);

            string[] written = File.ReadAllLines(Path.Combine(m_Directory, "Goals", "Act1.txt"));
            // Only the KB section up to its EXITSECTION marker is compared, and the parent edge
            // must still be the file's last line.
            Assert.Equal(new[] { "KBSECTION", "PROC Go()", "THEN", "Print(\"b\");", "EXITSECTION" }, written.SkipWhile(line => line != "KBSECTION").Take(5).ToArray());
            Assert.Equal("ParentTargetEdge \"Start\"", written.Last());
        }

        [Fact]
        public void StringTypeIsKnownWithoutAHeader()
        {
            StoryEditorPlugin.SetComponents(new Story { Folder = m_Directory }, new Story { Folder = m_Directory });

            int type = StoryEditorPlugin.GetTypeID("STRING");
            // Without a story header, STRING still resolves, to id 0, and that id can still
            // register an autocomplete menu action.
            Assert.Equal(0, type);
            StoryPanel.RegisterCustomAutoCompleteMenuAction(type, "Insert", (sender, args) => { });
        }
    }
}
