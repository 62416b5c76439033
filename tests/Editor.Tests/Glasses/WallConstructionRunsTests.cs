using System;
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
    /// Wall constructions over the runs of ProjectRunsTests, with the wall construction plugin
    /// that InitPlugins adds (its Start puts WPF tool buttons up, which Mono can't load). The
    /// free-edit mode is WPF: its Delete key is followed through what it calls.
    /// </summary>
    public partial class ProjectRunsTests
    {
        static Guid[][] Walls(MWallConstruction construction)
        {
            return construction.GetWalls().Select(wall => wall.GetPieces().Select(piece => piece.GUID).ToArray()).ToArray();
        }

        /// <summary>
        /// What the free-edit mode's MouseUp and HandlePick do for a click in the middle of the
        /// level view, which looks along +Z at the place (x, 0, 0), with Ctrl held or not.
        /// </summary>
        static unsafe void Click(float x, bool ctrl = false)
        {
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3 { x = x, z = -8 }, new ls.Vector3 { x = x });
            System.Drawing.Size size = ToolFramework.Instance.RenderForm.ClientSize;
            MWallManager.Instance.SelectPicked(ToolFramework.Instance.CurrentCamera.WindowPointToRay(size.Width / 2, size.Height / 2), ctrl);
        }

        /// <summary>
        /// A new project whose root template Fence has these walls (the ids of their pieces) and
        /// intersections, and Town with two placed from it, at x 0 and at gateX, saved.
        /// </summary>
        MWallConstruction[] PlaceFenceAndGate(Guid[][] walls, Guid[] corners, float gateX)
        {
            Guid fenceRoot = Guid.NewGuid();
            StartRun();
            m_Plugins.AddPlugin(new WallConstructionPlugin());
            string bank = System.IO.Path.Combine(ToolFramework.Instance.GameDataPath, "Public", m_Keep, "RootTemplates", "RootTemplates.lsx");
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(bank));
            File.WriteAllLines(bank, new[] { "Template\twallconstruction\t" + fenceRoot, "Name\tFence" }.Concat(walls.Select(wall => "Wall\t" + string.Join("\t", wall))).Concat(corners.Select(corner => "Intersection\t" + corner)));
            Answering<EditorBrowser>(browser => Create(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Directory.CreateDirectory(new LevelObject(m_Keep, "Town").ProjectPath.Replace('\\', System.IO.Path.DirectorySeparatorChar));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
            MWallConstruction[] placed = { (MWallConstruction)EntityRegistry.Instance.CreateObjectAt(fenceRoot, new Vector3(0, 0, 0), true, false), (MWallConstruction)EntityRegistry.Instance.CreateObjectAt(fenceRoot, new Vector3(gateX, 0, 0), true, false) };
            Assert.True(m_Save.PerformSaveTasks());
            return placed;
        }

        /// <summary>
        /// What the free-edit mode's Delete key does, a save, and Town opened in the next run.
        /// </summary>
        void DeleteSelectedAndOpenTownInTheNextRun()
        {
            MWallManager walls = MWallManager.Instance;
            walls.DeleteSelected();
            walls.ClearSelectedWallPieces();
            walls.ClearSelectedIntersections();
            Assert.True(m_Save.PerformSaveTasks());
            NewProcess();

            StartRun();
            m_Plugins.AddPlugin(new WallConstructionPlugin());
            Answering<EditorBrowser>(browser => Open(browser, m_Keep), () => GlassesStart.OpenProject(m_Plugins));
            Assert.True(m_Plugins.GetPlugin<LevelPlugin>().LoadLevel("Town"));
        }

        [Fact]
        public void InTheWallFreeEditMode_AClickSelectsAPieceOrAnIntersection_CtrlAddsOrTakesOne_AClickOnNothingClears_AndDeleteRemovesThem_AlsoInTheNextRun()
        {
            Guid[] pieces = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() }, corners = { Guid.NewGuid(), Guid.NewGuid() };
            MWallConstruction[] placed = PlaceFenceAndGate(new[] { pieces.Take(3).ToArray(), pieces.Skip(3).ToArray() }, corners, 10);
            MWallConstruction fence = placed[0], gate = placed[1];

            // The stand-in's gizmos show the pieces, then the intersections, one metre apart from
            // where each construction stands.
            MWallManager walls = MWallManager.Instance;
            Func<Guid[]> selected = () => walls.GetSelectedWallPieces().Select(piece => piece.GUID).Concat(walls.GetSelectedIntersections().Select(corner => corner.GUID)).ToArray();
            Click(11);
            Assert.Same(gate.GetWalls()[0].GetPieces()[1], Assert.Single(walls.GetSelectedWallPieces()));
            Assert.Same(gate, walls.GetSelectedConstruction());
            Click(1);
            Assert.Equal(new[] { pieces[1] }, selected());
            Assert.Same(fence, walls.GetSelectedConstruction());
            Assert.Same(fence, Assert.Single(SelectionManager.Instance.CurrentSelection));
            Click(5, true);
            Click(3, true);
            Assert.Equal(new[] { pieces[1], pieces[3], corners[0] }, selected());
            Click(3, true);
            Assert.Equal(new[] { pieces[1], corners[0] }, selected());
            Click(-3);
            Assert.Empty(selected());
            Click(5);
            Click(1, true);
            Assert.Equal(new[] { pieces[1], corners[0] }, selected());
            DeleteSelectedAndOpenTownInTheNextRun();
            MWallConstruction saved = (MWallConstruction)MWallManager.Instance.Objects[fence.GUID];
            Assert.Equal(new[] { new[] { pieces[0], pieces[2] }, new[] { pieces[3], pieces[4] } }, Walls(saved));
            Assert.Equal(new[] { corners[1] }, saved.GetIntersections().Select(corner => corner.GUID));
            // The loaded construction's pieces are picked too.
            Click(0);
            Assert.Equal(new[] { pieces[0] }, selected());
        }

        [Fact]
        public void PiecesDeletedFromPlacedWallConstructions_AndARename_StayInTheNextRun_WhereAnEmptiedOneIsGone()
        {
            Guid[] pieces = { Guid.NewGuid(), Guid.NewGuid(), Guid.NewGuid() };
            MWallConstruction[] placed = PlaceFenceAndGate(new[] { new[] { pieces[0], pieces[1] }, new[] { pieces[2] } }, new[] { Guid.NewGuid() }, 5);
            MWallConstruction fence = placed[0], gate = placed[1];
            // A rename is undone as other changes are.
            Assert.True(fence.Rename("FenceB"));
            ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>().Undo();
            Assert.Equal("Fence", fence.Name);
            Assert.True(fence.Rename("FenceA"));
            Assert.True(m_Save.PerformSaveTasks());

            // The middle piece and the intersection of one, everything of the other, then Delete.
            MWallManager walls = MWallManager.Instance;
            walls.AddSelectedWallPiece(fence.GetWalls()[0].GetPieces()[1]);
            walls.AddSelectedIntersection(fence.GetIntersections()[0]);
            foreach (MWallPiece piece in gate.GetWalls().SelectMany(wall => wall.GetPieces()))
                walls.AddSelectedWallPiece(piece);
            walls.AddSelectedIntersection(gate.GetIntersections()[0]);
            DeleteSelectedAndOpenTownInTheNextRun();
            MWallConstruction saved = (MWallConstruction)Assert.Single(MWallManager.Instance.Objects.Values);
            Assert.Equal(new object[] { fence.GUID, "FenceA" }, new object[] { saved.GUID, saved.Name });
            Assert.Equal(new[] { new[] { pieces[0] }, new[] { pieces[2] } }, Walls(saved));
            Assert.Empty(saved.GetIntersections());
        }

        [Fact]
        public void TheWallConstructionPanelsGizmoButton_HidesAndShowsTheWallConstructionGizmos()
        {
            PlaceFenceAndGate(new[] { new[] { Guid.NewGuid() } }, new[] { Guid.NewGuid() }, 5);
            // The panel as the plugin's RegisterPanel makes it, and the gizmo button on its toolbar.
            using (WallConstructionPanel panel = new WallConstructionPanel(MWallManager.Instance, null))
            {
                ToolStrip actions = (ToolStrip)typeof(EntityPanel).GetField("toolStripActions", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(panel);
                ToolStripButton toggle = actions.Items.OfType<ToolStripButton>().Last();
                bool shown = MGizmoManager.Instance.GizmosVisible(EGizmoType.eGizmoType_WallConstruction);
                toggle.PerformClick();
                Assert.Equal(!shown, MGizmoManager.Instance.GizmosVisible(EGizmoType.eGizmoType_WallConstruction));
                toggle.PerformClick();
                Assert.Equal(shown, MGizmoManager.Instance.GizmosVisible(EGizmoType.eGizmoType_WallConstruction));
                SelectionManager.Instance.ObjectsSelected -= panel.OnSelectedWallConstructionChange;
            }
        }
    }
}
