using System.Linq;
using System.Windows.Forms;
using EoCPlugin;
using Synchronization.Controls;
using Xunit;

namespace Editor.Tests
{
    /// <summary>
    /// Forms whose designer code reads images and image lists from their own resources.
    /// </summary>
    public class FormResourceTests
    {
        private static void AssertImages(Control form, params string[] buttons)
        {
            foreach (string name in buttons)
            {
                Assert.NotNull(((ButtonBase)form.Controls.Find(name, true).Single()).Image);
            }
        }

        [Fact]
        public void FormsBuildWithTheImagesTheirDesignerCodeReads()
        {
            // Project Settings, the script list editor and the wave control's zoom buttons.
            using (ModSettingsForm settings = new ModSettingsForm())
            {
                AssertImages(settings, "btnRemoveDataPack", "btnDataDown", "btnAddDataPack", "btnDataUp",
                             "btnRemoveDepMod", "btnAddDepMod", "btnModDown", "btnModUp");
            }
            using (ScriptListEditorDialog dialog = new ScriptListEditorDialog())
            {
                AssertImages(dialog, "btnAdd", "btnRemove", "btnClearFilter");
            }
            using (WaveControl wave = new WaveControl())
            {
                AssertImages(wave, "button1", "button2");
            }

            // The script editor's "Solution" button: the tree's icon list holds a folder, character
            // script and item script icon.
            using (ScriptEditorPanel editor = new ScriptEditorPanel())
            {
                editor.ShowSolutionView();
                TreeView tree = (TreeView)editor.Controls.Find("tree", true).Single();
                Assert.Equal(3, tree.ImageList.Images.Count);
            }
        }
    }
}
