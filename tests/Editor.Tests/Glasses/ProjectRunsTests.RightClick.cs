/*
 * Drives the level view's right-click menu. The helpers aim the camera at an entity, raise
 * protected mouse handlers by reflection, and take the opened ContextMenuStrip from
 * ToolStripManager's private list of tool strips. Release raises a mouse-up on one named item and
 * then closes the menu. The first test checks when the menu opens at all, then groups, ungroups
 * and makes a prefab of two selected probes, and reads the prefab back in a new process. The
 * second test writes a root template bank, places two persistent Harbor level templates in Town,
 * and uses the extra menu items to switch the active one and explode the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using EoCPlugin;
using Glasses;
using LSFrameworkPluginCSharp;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// The right-click menu of the level view, over the runs of ProjectRunsTests. The world
    /// outliner's items are left out: its Start shows the outline in a WPF view, which Mono can't
    /// load.
    /// </summary>
    public partial class ProjectRunsTests
    {
        /// <summary>
        /// The right button pressed on the entity where the level view shows it and released
        /// there (or dragged by some pixels), or in another view, with the menu that opens (null
        /// when none does).
        /// </summary>
        static unsafe ContextMenuStrip RightClick(Entity entity, int drag = 0, Control on = null)
        {
            // The cast throws if the render form is not a LevelView.
            LevelView view = (LevelView)ToolFramework.Instance.RenderForm;
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3 { x = entity.Position.X, y = entity.Position.Y, z = entity.Position.Z - 8 }, new ls.Vector3 { z = 1 });
            // OnMouseDown and OnMouseUp are protected on Control, so reflection calls them. Both
            // events go to the centre of the client area, and only the release moves right by drag
            // pixels; in an 800-pixel-wide view with drag 20, the press is at x 400 and the
            // release at x 420.
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
                typeof(Control).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(on ?? view.Viewport, new object[] { new MouseEventArgs(MouseButtons.Right, 1, view.ClientSize.Width / 2 + (handler == "OnMouseUp" ? drag : 0), view.ClientSize.Height / 2, 0) });
            // ToolStripManager holds its strips as weak references in the private static field
            // "toolstrips", so this line depends on that field name.
            List<WeakReference> strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // Collected or non-menu strips drop out through OfType, and the last visible
            // ContextMenuStrip is taken as the one just opened; null means no menu opened.
            return strips.Select(strip => strip.Target).OfType<ContextMenuStrip>().LastOrDefault(menu => menu.Visible);
        }

        /// <summary>
        /// The mouse released over the item of the menu, which then closes.
        /// </summary>
        static void Release(ContextMenuStrip menu, string item)
        {
            // ToolStripItem.OnMouseUp is protected too; a left release at (1, 1) goes to the item
            // found by its name, and the tests then expect that item's action to have run.
            typeof(ToolStripItem).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu.Items[item], new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
            // Closing the menu stops the next RightClick from finding this one as the last visible
            // strip.
            menu.Close();
        }

        [Fact]
        public void ARightClickOnTwoSelectedObjectsInTheLevelView_OpensTheirMenu_WhoseItemsGroupUngroupAndMakeAPrefabOfThem_KeptInTheNextRun()
        {
            FirstRun();
            StartRun();
            // Open(browser, m_Keep) answers the picker by choosing the saved project.
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // The only object in the manager at this point is the probe the first run saved.
            Entity saved = Assert.Single(MLightProbeManager.Instance.Objects.Values);
            Entity placed = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(4, 0, 4), true, false);
            // Both probes are selected, so the menu acts on the two of them together.
            SelectionManager.Instance.Select(null, new List<ISelectable> { saved, placed }, true);

            // A right drag looks around, and the preview is no level: no menu.
            Assert.Null(RightClick(placed, 20));
            using (PreviewPanelBasic preview = new PreviewPanelBasic())
                Assert.Null(RightClick(placed, 0, preview));
            // A still right click inside the level view opens the menu. Separators have empty
            // names, hence the "" entries in the expected order.
            ContextMenuStrip menu = RightClick(placed);
            Assert.Equal(new[] { "createPrefabItem", "", "groupItem", "ungroupItem", "", "exportLevel" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Name));
            Release(menu, "groupItem");
            // Grouping gives both probes the same non-zero GroupID.
            Assert.NotEqual(0u, placed.GroupID);
            Assert.Equal(placed.GroupID, saved.GroupID);
            Release(RightClick(placed), "ungroupItem");
            // Ungrouping sets both GroupIDs back to 0.
            Assert.Equal(new[] { 0u, 0u }, new[] { saved.GroupID, placed.GroupID });

            // The prefab item opens a CreatePrefabWizard form; its one text box takes the name and
            // its OK button confirms.
            Release(RightClick(placed), "createPrefabItem");
            CreatePrefabWizard wizard = Application.OpenForms.OfType<CreatePrefabWizard>().Single();
            wizard.Controls.OfType<TextBox>().Single().Text = "Crates";
            wizard.Controls.OfType<Button>().Single(button => button.Text == "OK").PerformClick();
            Assert.True(m_Save.PerformSaveTasks());
            NewProcess();

            StartRun();
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // Both sides are sorted by GUID so the check ignores the order in which the prefab
            // lists its objects.
            Assert.Equal(new[] { saved.GUID, placed.GUID }.OrderBy(g => g), MPrefabManager.Instance.GetPrefabObjects("Crates").OrderBy(g => g));
        }

        [Fact]
        public void ARightClickOnTheObjectsOfTheSelectedLevelTemplate_OffersItsItems_WhichMakeItTheActivePersistentOne_AndExplodeIt()
        {
            // Two persistent level templates of Harbor placed in Town, the first active.
            Guid levelTemplateRoot = Guid.NewGuid();
            // The run starts before the bank is written because the bank's path comes from
            // ToolFramework.Instance.GameDataPath.
            StartRun();
            string bank = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Keep, "RootTemplates", "RootTemplates.lsx");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            // Two root templates go into the bank: the probe under m_ProbeRoot, and a level
            // template named SubLevel under a new GUID.
            File.WriteAllLines(bank, new[] { "Template\tlightProbe\t" + m_ProbeRoot, "Name\tProbe", "LightProbe\t1\t6\t0\tFalse\tTrue\t0\t0\t0\t0\t0\t0", "Template\tLevelTemplate\t" + levelTemplateRoot, "Name\tSubLevel" });
            // Create(browser, m_Keep) answers the picker by creating the project, and that project
            // then reads this bank.
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            // ProjectPath uses backslashes, which are turned into the platform separator before
            // the level's folder is created.
            Directory.CreateDirectory(new LevelObject(m_Keep, "Town").ProjectPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            Entity probe = EntityRegistry.Instance.CreateObjectAt(m_ProbeRoot, new Vector3(4, 0, 4), true, false);
            // The probe goes into the Harbor level template, so Town no longer holds it directly.
            Assert.True(LevelTemplates.ExportToLevelTemplate(new[] { probe }, "Harbor"));
            // Two instances of the level template root are placed, at x 0 and at x 9.
            MLevelTemplate[] harbors = { (MLevelTemplate)EntityRegistry.Instance.CreateObjectAt(levelTemplateRoot, new Vector3(0, 0, 0), true, false), (MLevelTemplate)EntityRegistry.Instance.CreateObjectAt(levelTemplateRoot, new Vector3(9, 0, 0), true, false) };
            foreach (MLevelTemplate harbor in harbors)
            {
                harbor.SubLevelName = "Harbor";
                harbor.Persistent = true;
            }
            Assert.True(m_Save.PerformSaveTasks());
            // Town loaded again brings in Harbor's probe with its level templates.
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            // Loading Town again makes new objects, so each template is looked up again by its
            // GUID in the manager.
            harbors = harbors.Select(harbor => (MLevelTemplate)MLevelTemplateManager.Instance.Objects[harbor.GUID]).ToArray();
            // The single probe after the reload is the one Harbor brings in.
            probe = Assert.Single(MLightProbeManager.Instance.Objects.Values);
            // After the reload the first placed template is the active one and the second is not.
            Assert.Equal(new[] { true, false }, harbors.Select(harbor => harbor.IsStartingActive));

            // The second one selected (as in the level templates panel), its probe right-clicked.
            SelectionManager.Instance.Select(null, new List<ISelectable> { harbors[1] }, true);
            // With a level template selected, the menu adds explodeLevel and
            // makeActivePersistentLevelTemplate before exportLevel.
            ContextMenuStrip menu = RightClick(probe);
            Assert.Equal(new[] { "createPrefabItem", "", "groupItem", "ungroupItem", "", "explodeLevel", "makeActivePersistentLevelTemplate", "exportLevel" }, menu.Items.Cast<ToolStripItem>().Select(item => item.Name));
            Release(menu, "makeActivePersistentLevelTemplate");
            // Making the second template active clears the first, so one persistent template stays
            // active.
            Assert.Equal(new[] { false, true }, harbors.Select(harbor => harbor.IsStartingActive));

            // Exploding removes the selected template from the manager and from Town's saved text,
            // while Harbor's probe stays in Town's saved text.
            Release(RightClick(probe), "explodeLevel");
            Assert.DoesNotContain(harbors[1].GUID, MLevelTemplateManager.Instance.Objects.Keys);
            Assert.DoesNotContain(harbors[1].GUID.ToString(), Saved("Town"));
            Assert.Contains(probe.GUID.ToString(), Saved("Town"));
        }
    }
}
