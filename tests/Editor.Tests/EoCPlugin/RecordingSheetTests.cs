/*
 * Checks that RecordingSheetGenerator sets each row's status by comparing it with the sheet
 * already at the output path. A first export of four lines is written, then the status cells are
 * cleared the way a studio would clear them. A second export then covers changed text, changed
 * speakers, an unchanged line, a new line and a line whose id starts with "*". Statuses reads the
 * status cell of every row after the header.
 */
using System;
using System.IO;
using System.Xml;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// The recording sheet flags each spoken line against the sheet of the last export.
    /// </summary>
    public class RecordingSheetTests
    {
        /// <summary>
        /// Skips row 0, the header, and reads the text of the eighth cell (index 7) of each later
        /// row. For the first export this gives "New", "New", "New", "".
        /// </summary>
        private static string[] Statuses(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            XmlNodeList rows = doc.GetElementsByTagName("Row");
            string[] result = new string[rows.Count - 1];
            for (int i = 1; i < rows.Count; ++i)
            {
                result[i - 1] = rows[i].ChildNodes[7].FirstChild.InnerText;
            }
            return result;
        }

        [Fact]
        public void SecondExportFlagsNewAndChangedLines()
        {
            string path = Path.Combine(Path.GetTempPath(), "recording-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                using (RecordingSheetGenerator generator = new RecordingSheetGenerator())
                {
                    generator.AddLine("Guard", "1", "a1", "Guard", "Guard", "Halt!", "");
                    generator.AddLine("Guard", "2", "a2", "Guard", "Guard", "Who goes there?", "");
                    generator.AddLine("Guard", "3", "a3", "Guard", "Guard", "Move along.", "");
                    // A line whose id starts with "*" gets an empty status in both exports.
                    generator.AddLine("Guard", "4", "*a4", "Guard", "Guard", "(placeholder)", "");
                    generator.Generate(path);
                }
                Assert.Equal(new[] { "New", "New", "New", "" }, Statuses(path));

                // The studio marks the lines it recorded by clearing their status.
                XmlDocument sheet = new XmlDocument();
                sheet.Load(path);
                XmlNodeList rows = sheet.GetElementsByTagName("Row");
                for (int i = 1; i < rows.Count; ++i)
                {
                    // Clears every status cell in the saved file, so the next export starts from
                    // lines already marked as done.
                    rows[i].ChildNodes[7].FirstChild.InnerText = "";
                }
                sheet.Save(path);

                using (RecordingSheetGenerator generator = new RecordingSheetGenerator())
                {
                    generator.AddLine("Guard", "1", "a1", "Guard", "Guard", "Halt, stranger!", "");
                    generator.AddLine("Guard", "2", "a2", "Guard", "Guard, Captain", "Who goes there?", "");
                    generator.AddLine("Guard", "3", "a3", "Guard", "Guard", "Move along.", "");
                    generator.AddLine("Guard", "5", "a5", "Guard", "Guard", "Back again?", "");
                    generator.AddLine("Guard", "4", "*a4", "Guard", "Guard", "(placeholder)", "");
                    generator.Generate(path);
                }
                Assert.Equal(new[] { "Text changed", "Speakers changed", "", "New", "" }, Statuses(path));
            }
            finally
            {
                // Runs even when an assertion fails, so the sheet file does not stay in the temp
                // folder.
                File.Delete(path);
            }
        }
    }
}
