using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
    /// Terrains: the project's root templates hold the terrain Ground, Town's saved objects the
    /// terrain Hill; the terrain and AI plugins as InitPlugins adds them.
    /// </summary>
    public partial class ProjectRunsTests
    {
        readonly Guid m_GroundRoot = Guid.NewGuid(), m_Hill = Guid.NewGuid();

        /// <summary>
        /// A run that opens Keep (made by the picker in the first run) at Town; returns Hill.
        /// </summary>
        MTerrainTemplate OpenTerrains(bool first, out TerrainPlugin terrains)
        {
            StartRun();
            terrains = new TerrainPlugin();
            m_Plugins.AddPlugin(terrains);
            m_Plugins.AddPlugin(new AIPlugin());
            // What the terrain plugin's Start does first; its size mode's gizmo has WPF colours,
            // which Mono can't load.
            terrains.RegisterPanel();
            if (first)
            {
                string bank = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Keep, "RootTemplates", "RootTemplates.lsx");
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
                File.WriteAllLines(bank, new[] { "Template\tterrain\t" + m_GroundRoot, "Name\tGround" });
                Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(MGameObjectController.GetLevelTemplateBank("Town")));
                File.WriteAllLines(MGameObjectController.GetLevelTemplateBank("Town"), new[] { "Template\tterrain\t" + m_Hill, "Name\tHill", "LevelName\tTown", "RootTemplate\t" + m_GroundRoot });
            }
            else
            {
                Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            }
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            return Assert.IsType<MTerrainTemplate>(MTerrainManager.Instance.Objects[m_Hill]);
        }

        [Fact]
        public void ATerrainPlacedFromItsRootTemplate_AndTheLevels_AreListedAndPickedInTheTerrainPanel_AndTheAiGridCoversThem()
        {
            TerrainPlugin terrains;
            MTerrainTemplate hill = OpenTerrains(true, out terrains);
            Assert.IsType<MTerrainTemplate>(FrameworkPlugin.TemplateManager.Objects[m_GroundRoot]);
            MTerrainTemplate ground = Assert.IsType<MTerrainTemplate>(EntityRegistry.Instance.CreateObjectAt(m_GroundRoot, new Vector3(64, 0, 0), true, false));

            // The toolbar's Terrain button, then a row picked in the panel's list.
            terrains.CreatePanel(null, EventArgs.Empty);
            ListView list = (ListView)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("TerrainPanel").Controls.Find("m_lstPalettes", true)[0];
            Assert.Equal(new[] { "Ground", "Hill" }, list.Items.Cast<ListViewItem>().Select(item => item.Text).OrderBy(name => name));
            list.Items[ground.GUID.ToString()].Selected = true;
            Assert.Same(ground, MTerrainManager.Instance.ActiveTerrain);

            // The AI grid panel's Generate (what its worker runs): two patches of 64 m, 0.5 m cells.
            AiGridManager.Instance.GenerateFull();
            Assert.Equal(new[] { 256, 128 }, new[] { AiGridManager.Instance.Width, AiGridManager.Instance.Height });
        }

        [Fact]
        public void ResizeTerrain_RefusesASizeWithoutPatches_ChangesTheLevelsTerrain_WhichTheNextRunOpensWithItsSize()
        {
            TerrainPlugin terrains;
            MTerrainTemplate hill = OpenTerrains(true, out terrains);
            SelectionManager.Instance.Select(null, new List<ISelectable> { hill }, true);

            // Level > Resize Terrain...: 63 m off the left of its one patch leaves none, and the
            // form stays open; then two patches added on the right.
            Answering<ResizeTerrainForm>(form =>
            {
                ((TabControl)form.Controls.Find("m_tcControl", true)[0]).SelectedIndex = 1;
                ((NumericUpDown)form.Controls.Find("m_numMetersLeft", true)[0]).Value = -63;
                ((Button)form.Controls.Find("m_btnOk", true)[0]).PerformClick();
                Assert.True(form.Visible && hill.PatchesWidth == 1);
                ((TabControl)form.Controls.Find("m_tcControl", true)[0]).SelectedIndex = 0;
                ((NumericUpDown)form.Controls.Find("m_numPatchesRight", true)[0]).Value = 2;
                ((Button)form.Controls.Find("m_btnOk", true)[0]).PerformClick();
            }, () => terrains.OnResizeTerrain(null, EventArgs.Empty));
            Assert.Equal(3, hill.PatchesWidth);
            Assert.True(MTerrainManager.Instance.HasSaveTask);
            Assert.True(m_Save.PerformSaveTasks());
            Assert.True(File.Exists(System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Mods", m_Keep, "Levels", "Town", m_Hill + ".data")));
            NewProcess();

            hill = OpenTerrains(false, out terrains);
            Assert.Equal(new[] { 3, 1 }, new[] { hill.PatchesWidth, hill.PatchesHeight });

            // A resize answered No at the save prompt is gone when the level opens again.
            Assert.True(MTerrainManager.Instance.ResizeTerrain(hill, 0, 1, 0, 0));
            Assert.True(m_Save.CancelSaveTasks());
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(MGameObjectController.GetLevelTemplateBank("Camp")));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Camp"));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            Assert.Equal(3, ((MTerrainTemplate)MTerrainManager.Instance.Objects[m_Hill]).PatchesWidth);
        }

        [Fact]
        public void ResizeTerrain_MovedAPatchLeft_SwitchesToMetersWithEverySpinnerBackAtZero()
        {
            TerrainPlugin terrains;
            MTerrainTemplate hill = OpenTerrains(true, out terrains);
            SelectionManager.Instance.Select(null, new List<ISelectable> { hill }, true);

            // Level > Resize Terrain...: two patches added on the left and two taken off the right
            // keep its one patch; the Meters tab then starts from zero.
            Answering<ResizeTerrainForm>(form =>
            {
                ((NumericUpDown)form.Controls.Find("m_numPatchesLeft", true)[0]).Value = 2;
                ((NumericUpDown)form.Controls.Find("m_numPatchesRight", true)[0]).Value = -2;
                ((TabControl)form.Controls.Find("m_tcControl", true)[0]).SelectedIndex = 1;
                Assert.Equal(0, ((NumericUpDown)form.Controls.Find("m_numPatchesLeft", true)[0]).Value);
                ((Button)form.Controls.Find("m_btnCancel", true)[0]).PerformClick();
            }, () => terrains.OnResizeTerrain(null, EventArgs.Empty));
            Assert.Equal(1, hill.PatchesWidth);
        }

        [Fact]
        public void TheAiGridsGenerate_CoversATerrainResizedSince_WhosePaintedCellsKeepTheirFlags_AndTheNextRunOpensThatGrid()
        {
            TerrainPlugin terrains;
            MTerrainTemplate hill = OpenTerrains(true, out terrains);
            AiGridManager grid = AiGridManager.Instance;
            ETileType blocked = ETileType.BlockWalk | ETileType.AllowVision;

            // Generate, a cell painted, Level > Resize Terrain... adding two patches on the right,
            // Generate again (with the AI panel's save), and a cell painted on the new part.
            grid.GenerateFull();
            grid.CurrentPaintingTileType = ETileType.BlockWalk;
            grid.Paint(10, 10, 0);
            SelectionManager.Instance.Select(null, new List<ISelectable> { hill }, true);
            Answering<ResizeTerrainForm>(form =>
            {
                ((NumericUpDown)form.Controls.Find("m_numPatchesRight", true)[0]).Value = 2;
                ((Button)form.Controls.Find("m_btnOk", true)[0]).PerformClick();
            }, () => terrains.OnResizeTerrain(null, EventArgs.Empty));
            grid.GenerateFull();
            grid.AddSaveTask();
            Assert.Equal(new[] { 384, 128 }, new[] { grid.Width, grid.Height });
            grid.Paint(150, 10, 0);
            Assert.Equal(new[] { blocked, blocked }, new[] { grid.GetTile(20, 20), grid.GetTile(300, 20) });
            Assert.True(m_Save.PerformSaveTasks());
            NewProcess();

            hill = OpenTerrains(false, out terrains);
            Assert.Equal(new[] { 384, 128 }, new[] { grid.Width, grid.Height });
            Assert.Equal(new[] { blocked, blocked, ETileType.AllowProjectiles }, new[] { grid.GetTile(20, 20), grid.GetTile(300, 20), grid.GetTile(300, 21) });

            // A region marked for a partial generation on the new part, the terrain shrunk back and
            // Generate run: the partial generation has no cells of that region left to generate.
            grid.SetRegenerateRegion(300, 120, 380, 127);
            SelectionManager.Instance.Select(null, new List<ISelectable> { hill }, true);
            Answering<ResizeTerrainForm>(form =>
            {
                ((NumericUpDown)form.Controls.Find("m_numPatchesRight", true)[0]).Value = -2;
                ((Button)form.Controls.Find("m_btnOk", true)[0]).PerformClick();
            }, () => terrains.OnResizeTerrain(null, EventArgs.Empty));
            grid.GenerateFull();
            grid.GeneratePartial();
            Assert.Equal(new[] { 128, 128 }, new[] { grid.Width, grid.Height });
        }

        [Fact]
        public void TheAiGridsGenerate_FullAndPartial_OpensOnlyTheCellsOverTerrains_AndPaintedCellsKeepTheirFlags()
        {
            TerrainPlugin terrains;
            OpenTerrains(true, out terrains);
            EntityRegistry.Instance.CreateObjectAt(m_GroundRoot, new Vector3(320, 0, 32), true, false);
            AiGridManager grid = AiGridManager.Instance;
            ETileType open = ETileType.AllowWalk | ETileType.AllowVision | ETileType.AllowProjectiles, closed = 0;
            ETileType[] expected = { open, ETileType.AllowWalk, closed, closed, open };
            // Over Hill, painted walkable between the terrains, between them, beside Ground, over Ground.
            float[] at = { 10, 10, 200, 40, 200, 10, 350, 10, 350, 60 };
            Func<ETileType[]> tiles = () => Enumerable.Range(0, 5).Select(i => grid.GetTile(grid.ToCellX(at[2 * i]), grid.ToCellZ(at[2 * i + 1]))).ToArray();

            // The AI panel's Generate and a cell painted; then a partial generation of a region
            // from Hill across the gap to Ground, as the region mode marks it.
            grid.GenerateFull();
            grid.CurrentPaintingTileType = ETileType.AllowWalk;
            grid.Paint(200, 40, 0);
            Assert.Equal(expected, tiles());
            grid.SetRegenerateRegion(grid.ToCellX(10), grid.ToCellZ(10), grid.ToCellX(350), grid.ToCellZ(60));
            grid.GeneratePartial();
            Assert.Equal(expected, tiles());
        }
    }
}
