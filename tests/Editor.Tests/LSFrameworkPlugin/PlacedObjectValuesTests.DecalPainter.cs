using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using AlnoTix;
using DortaLor;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// The decal painter in the loaded level (the sword has a visual). The painter's panel and
    /// mode are WPF, which Mono can't load: their handlers' calls are made as they make them.
    /// </summary>
    public unsafe partial class PlacedObjectValuesTests
    {
        readonly MPaintedDecalManager m_Painter = MPaintedDecalManager.Instance;

        // What the painter mode's MouseDown does for a click in the middle of the level view,
        // with the camera looking down onto the sword from above.
        void Click()
        {
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3 { y = 10, z = -1 }, new ls.Vector3());
            Size size = ToolFramework.Instance.RenderForm.ClientSize;
            m_Painter.PlacePreviewDecal(ToolFramework.Instance.CurrentCamera.WindowPointToRay(size.Width / 2, size.Height / 2));
        }

        static MDecal[] Decals
        {
            get { return MDecalManager.Instance.Objects.Values.OfType<MDecal>().ToArray(); }
        }

        [Fact]
        public void APainterClick_PlacesAPaintedDecalOnTheLevelWhereTheRayHits_AsOneUndoStep()
        {
            EntityRegistry.Instance.CreateObjectAt(m_SwordRoot, new Vector3(0, 0, 0), true, false);
            // The panel's material list, size key presses and random rotation; nothing is placed
            // before Check out, nor without a material.
            m_Painter.PreviewDecalMaterial = "Mud";
            m_Painter.PreviewDecalSize = 0.4f;
            m_Painter.PreviewDecalDepth = 0.4f;
            m_Painter.PreviewDecalRandomRotationEnabled = true;
            m_Painter.PreviewDecalRandomRotationMin = 10;
            m_Painter.PreviewDecalRandomRotationMax = 40;
            Click();
            m_Painter.OpenForEdit();
            m_Painter.PreviewDecalMaterial = null;
            Click();
            Assert.Empty(Decals);

            m_Painter.PreviewDecalMaterial = "Mud";
            Click();
            MDecal decal = Assert.Single(Decals);
            Assert.Equal(EDecalType.EDecalType_DecalPainted, decal.DecalType);
            Assert.NotEmpty(decal.DecalUUID);
            Assert.Equal("Mud", decal.Material);
            Assert.Equal(0.4f, decal.DecalSize);
            Assert.Equal(0.4f, decal.DecalDepth);
            Assert.InRange(decal.Rotation.Y, 10, 40);
            // On the top of the sword's box, its two triangles projected on.
            Assert.Equal(0.5f, decal.Position.Y, 3);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());
            ListView list = (ListView)ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel("DecalPanel").Controls.Find("m_lstPalettes", true)[0];
            Assert.Single(list.Items);

            CommandService commands = ToolFramework.Instance.ServiceManagerInstance.GetService<CommandService>();
            commands.Undo();
            Assert.Empty(Decals);
            Assert.Equal(0, m_Painter.GetTotalPolygonCount());
            commands.Redo();
            Assert.Same(decal, Assert.Single(Decals));
            // A copy is a decal of its own.
            Assert.NotEqual(decal.DecalUUID, ((MDecal)decal.Clone(true)).DecalUUID);
        }

        [Fact]
        public void PlacedDecals_TakeAReplacedMaterial_AreRegeneratedWhereTheyStand_AndComeBackInTheNextRun()
        {
            EntityRegistry.Instance.CreateObjectAt(m_SwordRoot, new Vector3(0, 0, 0), true, false);
            m_Painter.OpenForEdit();
            m_Painter.PreviewDecalRandomRotationEnabled = false;
            m_Painter.PreviewDecalSize = 0.4f;
            m_Painter.PreviewDecalDepth = 0.4f;
            m_Painter.PreviewDecalMaterial = "Mud";
            Click();
            m_Painter.PreviewDecalMaterial = "Blood";
            Click();
            Assert.Equal(4, m_Painter.GetTotalPolygonCount());
            string[] ids = Decals.Select(d => d.DecalUUID).OrderBy(id => id).ToArray();

            m_Painter.ReplaceMaterial("Mud", "Moss");
            Assert.Equal(new[] { "Blood", "Moss" }, Decals.Select(d => d.Material).OrderBy(m => m));
            // Moved off the sword: its polygons stay until it is generated again.
            MDecal moved = Decals.Single(d => d.Material == "Moss");
            moved.Position = new Vector3(5, 0, 0);
            Assert.Equal(4, m_Painter.GetTotalPolygonCount());
            m_Painter.RegenerateDecal(moved.DecalUUID);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());

            // The panel's Save all, then the next run.
            MDecalManager.Instance.Save();
            m_Painter.Save();
            SelectionManager.Instance.DeselectAll(null, true);
            m_Game.UnloadLevel();
            ProjectRunsTests.DropEngineState();
            StartRun();
            OpenTown();
            // What the game's LevelStarted hands the plugins (the game joined the first run's services).
            m_Plugins.GetPlugin<DecalPainterPlugin>().OnLevelStarted(null, EventArgs.Empty);
            Assert.Equal(ids, Decals.Select(d => d.DecalUUID).OrderBy(id => id));
            Assert.All(Decals, d => Assert.Equal(EDecalType.EDecalType_DecalPainted, d.DecalType));
            Assert.Equal(new Vector3(5, 0, 0), Decals.Single(d => d.Material == "Moss").Position);
            Assert.Equal(2, m_Painter.GetTotalPolygonCount());
        }
    }
}
