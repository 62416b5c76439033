/*
 * Puts a library control in a shown form, reaches its private search box by reflection, selects
 * part of the box's text and checks that the box's context menu deletes only that part. The form
 * is shown and the box focused before the menu opens, as they would be for a right click.
 */
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Genome.AnimEditor.Controls;
using Genome.AnimEditor.Menus;
using Xunit;

namespace Editor.Tests
{
    // The edit menu of the library's search box, opened on the box as a right click opens it.
    [Collection("Genome short names")]
    public class TextBoxContextMenuTests
    {
        [Fact]
        public void TheEditMenuActsOnTheSelectedPartOfTheText()
        {
            using (Form form = new Form())
            {
                LibraryControl library = new LibraryControl(LibraryControl.InteractionMode.Clicking) { Dock = DockStyle.Fill };
                form.Controls.Add(library);
                form.Show();
                // The search box is a private field; if it is renamed, GetField returns null and
                // GetValue throws.
                TextBox search = (TextBox)typeof(LibraryControl).GetField("searchTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(library);
                search.Focus();
                search.Text = "abcdef";
                // Starts after "ab" and takes three characters, so the selection is "cde".
                search.Select(2, 3);

                TextBoxContextMenu menu = Assert.IsType<TextBoxContextMenu>(search.ContextMenuStrip);
                menu.Show(search, Point.Empty);
                // Finds a menu entry by its text; Single throws if no entry, or more than one, has
                // that text.
                ToolStripItem Item(string text) => menu.Items.Cast<ToolStripItem>().Single(item => item.Text == text);

                Assert.Equal("cde", search.SelectedText);
                Assert.True(Item("Select All").Enabled);
                Item("Delete").PerformClick();
                menu.Close();

                // Deleting "cde" from "abcdef" leaves "abf", with the caret at 2, where the
                // selection began.
                Assert.Equal("abf", search.Text);
                Assert.Equal(2, search.SelectionStart);
            }
        }
    }
}
