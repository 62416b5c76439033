/*
 * Runs DialogWwiseFileGenerator against a throwaway project folder seeded with old work units. It
 * then loads the written XML to check sound names, comments, and the event references that point
 * back at the sounds.
 */
using System;
using System.IO;
using System.Xml;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The dialog audio export writes the Wwise work units of the voiced lines, one per speaker.
    /// </summary>
    public class AudioExportTests
    {
        private static DialogWwiseLine Line(string speaker, string textID, string text)
        {
            // The speaker fills both of the first two arguments, and the .wem name comes from the
            // text id, so line "t1" yields sound "v_t1".
            return new DialogWwiseLine(speaker, speaker, textID, text, "v_" + textID + ".wem", wxml.ESoundPriority.DialogImportant);
        }

        [Fact]
        public void ExportWritesOneSoundAndEventPerLineAndReplacesOldUnits()
        {
            string folder = Path.Combine(Path.GetTempPath(), "wwise-" + Guid.NewGuid().ToString("N"));
            string events = Path.Combine(folder, "Events", "DIALOGUES");
            try
            {
                Directory.CreateDirectory(events);
                // With m_RemoveCurrentProject set, OldSpeaker.wwu is expected to be deleted, while
                // DIALOGUES_MAIN.wwu is expected to survive.
                File.WriteAllText(Path.Combine(events, "OldSpeaker.wwu"), "<WwiseDocument />");
                File.WriteAllText(Path.Combine(events, "DIALOGUES_MAIN.wwu"), "<WwiseDocument />");

                DialogWwiseFileGeneratorDesc desc = new DialogWwiseFileGeneratorDesc();
                desc.m_WwiseProjectFolder = folder;
                desc.m_RemoveCurrentProject = true;
                desc.m_VoicedLines.Add(Line("Guard", "t2", "Who goes there?"));
                desc.m_VoicedLines.Add(Line("Guard", "t1", "Halt!"));
                // The repeated t1 line leaves Guard with three lines but only two sounds. v_t1
                // still comes first, even though t2 was added first.
                desc.m_VoicedLines.Add(Line("Guard", "t1", "Halt!"));
                desc.m_VoicedLines.Add(Line("Merchant", "t3", "Wares!"));
                DialogWwiseFileGenerator.GenerateWwiseFiles(desc);

                Assert.False(File.Exists(Path.Combine(events, "OldSpeaker.wwu")));
                Assert.True(File.Exists(Path.Combine(events, "DIALOGUES_MAIN.wwu")));
                XmlDocument audio = new XmlDocument();
                audio.Load(Path.Combine(folder, "AudioMixer", "DIALOGUES", "Guard.wwu"));
                XmlNodeList sounds = audio.GetElementsByTagName("Sound");
                Assert.Equal(2, sounds.Count);
                Assert.Equal("v_t1", sounds[0].Attributes["Name"].Value);
                // Each sound's comment is the speaker and the text joined by ": ".
                Assert.Equal("Guard: Halt!", sounds[0]["Comment"].InnerText);

                XmlDocument evt = new XmlDocument();
                evt.Load(Path.Combine(events, "Guard.wwu"));
                XmlNodeList targets = evt.GetElementsByTagName("ObjectRef");
                Assert.Equal(2, targets.Count);
                // Event references match the sounds by ID in the same order, so the second
                // reference targets the second sound.
                Assert.Equal(sounds[1].Attributes["ID"].Value, targets[1].Attributes["ID"].Value);
                Assert.True(File.Exists(Path.Combine(folder, "SoundBanks", "DIALOGUES", "Merchant.wwu")));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }
    }
}
