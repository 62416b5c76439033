/*
 * Exercises AlignmentService, a model of alignments, entities and relations, each tagged with the
 * mod that owns it. MakeModel fills one service for the active mod, and each test then edits,
 * removes, queries or saves that model. Names are looked up without regard to case, and relations
 * are directional. The owning mod id decides whether a check counts data as the active mod's or
 * another mod's.
 */
using System;
using System.IO;
using System.Linq;
using EoCPlugin;
using Xunit;

namespace Editor.Tests
{
    public class AlignmentServiceTests
    {
        private static readonly Guid BaseMod = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid ActiveMod = new Guid("22222222-2222-2222-2222-222222222222");

        /// <summary>
        /// Good and Evil belong to the active mod, and Knight is an entity of Good. Good and Knight
        /// are both Hostile toward Evil, so renaming or removing Good has one entity and two
        /// relations to carry along.
        /// </summary>
        private static AlignmentService MakeModel()
        {
            AlignmentService service = new AlignmentService();
            service.ActiveMod = ActiveMod;
            service.AddAlignment(new AlignmentData("Good", ActiveMod));
            service.AddAlignment(new AlignmentData("Evil", ActiveMod));
            service.AddEntity(new EntityData("Good", "Knight", ActiveMod));
            service.AddRelation(new RelationData("Good", "Evil", RelationConverter.ConvertRelation("Hostile"), ActiveMod));
            service.AddRelation(new RelationData("Knight", "Evil", RelationConverter.ConvertRelation("Hostile"), ActiveMod));
            return service;
        }

        [Fact]
        public void EditAlignment_RenamesItsEntitiesAndRelationsAndNotifies()
        {
            AlignmentService service = MakeModel();
            int changes = 0;
            // The counter shows that the rename raises ModelOnChanged once for the whole edit, not
            // once per moved entity or relation.
            service.ModelOnChanged += () => ++changes;

            service.EditAlignment(new AlignmentData("Good", ActiveMod), new AlignmentData("Hero", ActiveMod));

            Assert.Equal(1, changes);
            Assert.False(service.HasAlignment("Good"));
            // Lower-case "hero" still finds the renamed alignment, because lookups ignore case.
            Assert.True(service.HasAlignment("hero"));
            Assert.Equal("Hero", service.GetEntities(null, "Knight").Single().AlignmentName);
            // The relation moves to the new name with its Hostile value kept, and the old Good key
            // no longer returns it.
            RelationData relation = service.GetRelation("Hero", "Evil", ActiveMod);
            Assert.NotNull(relation);
            Assert.Equal("Hostile", RelationConverter.ConvertRelation(relation.Relation));
            Assert.Null(service.GetRelation("Good", "Evil", ActiveMod));
        }

        [Fact]
        public void RemoveAlignment_RemovesItsEntitiesAndEveryRelationNamingThem()
        {
            AlignmentService service = MakeModel();

            // Both relations go. Good to Evil names Good directly, and Knight to Evil names an
            // entity of Good that is removed along with it.
            service.RemoveAlignment("Good", ActiveMod);

            Assert.Equal(new[] { "Evil" }, service.GetAlignments().Select(a => a.AlignmentName));
            Assert.Empty(service.GetEntities(null, null));
            Assert.Empty(service.GetRelations(null, null, null));
        }

        [Fact]
        public void CanAddEntity_OncePerModAndAlignment()
        {
            AlignmentService service = MakeModel();
            service.AddEntity(new EntityData("Evil", "Orc", BaseMod));

            // already in the active mod (in any alignment)
            Assert.False(service.CanAddEntity("knight", "Evil"));
            // another mod has it in the same alignment
            Assert.False(service.CanAddEntity("Orc", "Evil"));
            // another mod has it in another alignment
            Assert.True(service.CanAddEntity("Orc", "Good"));
            // A name that no mod uses can be added to any alignment.
            Assert.True(service.CanAddEntity("Paladin", "Good"));
        }

        [Fact]
        public void RelationChecks_TellTheActiveModFromOtherMods()
        {
            AlignmentService service = MakeModel();
            // Evil toward Good exists only in the base mod. The active-mod check is therefore
            // false, while the other-mod check matches its Neutral value but not Ally.
            service.AddRelation(new RelationData("Evil", "Good", RelationConverter.ConvertRelation("Neutral"), BaseMod));

            Assert.True(service.CurrentModHasRelation("good", "evil"));
            Assert.False(service.CurrentModHasRelation("Evil", "Good"));
            Assert.True(service.OtherModHasRelationWithSameValue("Evil", "Good", RelationConverter.ConvertRelation("Neutral")));
            Assert.False(service.OtherModHasRelationWithSameValue("Evil", "Good", RelationConverter.ConvertRelation("Ally")));
            // GetKeysExcept returns alignment names and entity names alike, here everything except
            // Evil.
            Assert.Equal(new[] { "Good", "Knight" }, service.GetKeysExcept("Evil").OrderBy(k => k));
        }

        [Fact]
        public void SaveAndLoad_KeepEachModsDataApart()
        {
            AlignmentService service = MakeModel();
            service.AddAlignment(new AlignmentData("Neutral", BaseMod));
            string folder = Path.Combine(Path.GetTempPath(), "eoc-alignments-" + Guid.NewGuid().ToString("N"));
            string activeFile = Path.Combine(folder, "active.xml");
            string baseFile = Path.Combine(folder, "base.xml");
            try
            {
                // Each Save writes only the data of the mod it is given, so the two files split
                // the model by owner.
                service.Save(activeFile, ActiveMod);
                service.Save(baseFile, BaseMod);

                AlignmentService loaded = new AlignmentService();
                loaded.ActiveMod = ActiveMod;
                loaded.Load(baseFile, BaseMod);
                loaded.Load(activeFile, ActiveMod);
                // Loading a file that does not exist is expected not to throw and adds nothing.
                loaded.Load(Path.Combine(folder, "missing.xml"), ActiveMod);

                Assert.Equal(new[] { "Evil", "Good", "Neutral" }, loaded.GetAlignments().Select(a => a.AlignmentName).OrderBy(n => n));
                // The reloaded Neutral keeps the base mod id it was loaded under, not the active
                // mod's.
                Assert.Equal(BaseMod, loaded.GetAlignments("Neutral").Single().ModuleId);
                Assert.Equal("Good", loaded.GetEntities(null, "Knight").Single().AlignmentName);
                Assert.Equal(2, loaded.GetRelations(null, "Evil", "Hostile").Count());
            }
            finally
            {
                // The test never creates the folder itself, so cleanup checks that it exists
                // before deleting it.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
