using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AlnoTix;
using EoCPlugin;
using Xunit;
using Vector3 = BelraLor.Vector3;

namespace Editor.Tests
{
    /// <summary>
    /// Clicks in the level view followed through what the modes' mouse handlers pass to the
    /// start's picker: two terrains placed from the root template Ground, and objects on them.
    /// </summary>
    public unsafe partial class LevelEditingTests
    {
        // Looks at the point from above and behind it; the ray of a click in the middle of the view.
        Ray ClickAt(float x, float y, float z)
        {
            ((DortaLor.Camera)ToolFramework.Instance.CurrentCamera).GetCameraController()->LookAt(new ls.Vector3 { x = x, y = y + 30, z = z - 20 }, new ls.Vector3 { x = x, y = y, z = z });
            return ToolFramework.Instance.CurrentCamera.WindowPointToRay(View.ClientSize.Width / 2, View.ClientSize.Height / 2);
        }

        static void AssertAt(float x, float y, float z, Vector3 position)
        {
            Assert.Equal(new[] { x, y, z }, new[] { position.X, position.Y, position.Z }, new FloatNear());
        }

        class FloatNear : IEqualityComparer<float>
        {
            public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 0.1f; }
            public int GetHashCode(float a) { return 0; }
        }

        [Fact]
        public void AClickOnEitherTerrain_HitsItsSurface_ForTheCreateAiAndBrushModes_AndOnlyWithTheTerrainBit()
        {
            MTerrainTemplate ground = Place<MTerrainTemplate>(m_GroundRoot, new Vector3(0, 0, 0));
            MTerrainTemplate hills = Place<MTerrainTemplate>(m_GroundRoot, new Vector3(320, 0, 32));
            MItem barrel = Place<MItem>(m_SwordRoot, new Vector3(10, 0, 10));
            IRayCaster picker = ToolFramework.Instance.RayCaster;
            SelectOptions options = new SelectOptions();
            int terrain = options.GetTerrainType(), objects = options.GetSelections();

            // The create mode's click on each terrain places the chosen template where it was clicked.
            PickResult pick = picker.Pick(ClickAt(40, 0, 20), true, terrain | objects);
            Assert.Same(ground, pick.TargetObject);
            AssertAt(40, 0, 20, EntityRegistry.Instance.CreateObjectAt(m_RockRoot, pick.Position, true, false).Position);
            pick = picker.Pick(ClickAt(350, 0, 90), true, terrain | objects);
            Assert.Same(hills, pick.TargetObject);
            AssertAt(350, 0, 90, EntityRegistry.Instance.CreateObjectAt(m_RockRoot, pick.Position, true, false).Position);

            // A click just before a terrain's far side, and one from a camera beside its grid, meet it too.
            AssertAt(40, 0, 63.9f, picker.Pick(ClickAt(40, 0, 63.9f), false, terrain).Position);
            Vector3 eye = new Vector3(-31.4343014f, 7.167606f, -66.41374f), at = new Vector3(11.544775f, 0, 50.67997f);
            AssertAt(at.X, at.Y, at.Z, picker.Pick(new Ray(Vector3.Normalize(at - eye), eye, 10000), false, terrain).Position);

            // Over the barrel it is hit first, but the terrain alone is asked for under it; between
            // the terrains nothing; the select mode's click and box never take a terrain.
            Assert.Same(barrel, picker.Pick(ClickAt(10, 0, 10), true, terrain | objects).TargetObject);
            AssertAt(10, 0, 10, picker.Pick(ClickAt(10, 0, 10), false, terrain).Position);
            Assert.False(picker.Pick(ClickAt(200, 0, 50), true, terrain | objects).Hit);
            Assert.False(picker.Pick(ClickAt(50, 0, 30), true, objects).Hit);
            ClickAt(2, 0, 2);
            Assert.Empty(ToolFramework.Instance.BoxPicker.BoxPick(0, 0, View.ClientSize.Width, View.ClientSize.Height, objects).Where(r => r.TargetObject is MTerrainTemplate));

            // The AI paint mode's press and drag on Hills paints the cells under the cursor (a brush of 1 m).
            AiGridManager grid = AiGridManager.Instance;
            grid.GenerateFull();
            grid.CurrentPaintingTileType = ETileType.BlockWalk;
            foreach (float x in new[] { 340f, 344f })
            {
                pick = picker.Pick(ClickAt(x, 0, 40), false, terrain);
                grid.Paint(pick.Position.X, pick.Position.Z, 1.0f);
            }
            Assert.Equal(new[] { true, true, false }, new[] { 340f, 344f, 348f }.Select(x => (grid.GetTile(grid.ToCellX(x), grid.ToCellZ(40)) & ETileType.BlockWalk) != 0));

            // Its region mode's press and release mark the cells between for the panel's partial
            // Generate, which after a seed fill (no cell painted walkable) opens only those.
            PickResult start = picker.Pick(ClickAt(330, 0, 50), false, terrain), end = picker.Pick(ClickAt(336, 0, 60), false, terrain);
            grid.SetRegenerateRegion(grid.ToCellX(start.Position.X), grid.ToCellZ(start.Position.Z), grid.ToCellX(end.Position.X), grid.ToCellZ(end.Position.Z));
            grid.BuildData(true);
            grid.GeneratePartial();
            Assert.Equal(new[] { false, true, true, false }, new[] { 329f, 331f, 335.5f, 337f }.Select(x => (grid.GetTile(grid.ToCellX(x), grid.ToCellZ(55)) & ETileType.AllowWalk) != 0));

            // A terrain brush's stroke gets the terrain under it, which its release marks changed.
            BaseTerrainIModeParameters brush = new BaseTerrainIModeParameters();
            brush.ActivateCursor();
            ClickAt(360, 0, 60);
            brush.UpdateCursor(View.ClientSize.Width / 2, View.ClientSize.Height / 2);
            Assert.Same(hills, brush.PickResult.TargetObject);
        }

        [Fact]
        public void TheSelectModesSelectableOptions_LimitWhatItsClickAndBoxPick()
        {
            MItem sword = Place<MItem>(m_SwordRoot, new Vector3(0, 0, 10));
            MCharacter hero = Place<MCharacter>(m_HeroRoot, new Vector3(4, 0, 10));
            Size size = View.ClientSize;
            SelectOptions options = new SelectOptions { Items = false };

            Assert.False(ToolFramework.Instance.RayCaster.Pick(ClickAt(0, 0, 10), true, options.GetSelections()).Hit);
            Assert.Same(hero, ToolFramework.Instance.RayCaster.Pick(ClickAt(4, 0, 10), true, options.GetSelections()).TargetObject);
            ClickAt(2, 0, 10);
            List<Entity> boxed = ToolFramework.Instance.BoxPicker.BoxPick(0, 0, size.Width, size.Height, options.GetSelections()).Select(r => r.TargetObject).ToList();
            Assert.True(boxed.Contains(hero) && !boxed.Contains(sword));
        }
    }
}
