/*
 * Tests the stats data model and its compilers on a small mod that StatsProjectFixture writes to a
 * temp folder. The fixture is created once for the "Stats" collection and disposed after its last
 * test. It loads the shipped enumerations and stat object definitions from the test output's
 * Config/Stats folder, writes five stats files into four category folders, points the framework's
 * editor and game data paths at the temp folder, starts the framework plug-in and registers the
 * mod, which the project manager then exposes as its only project. Tests open stats through that
 * project, compile them, round-trip XML, export translated strings, copy tab-separated rows and
 * check that bad input is refused.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using AlnoTix;
using DortaLor;
using Stats.Stats2ExcelCompiler;
using Stats.StatsCompiler;
using Stats.StatsCompiler.Definition;
using Stats.StatsCompiler.Enumeration;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsDataModel.Stats.Types.Enumeration;
using Xunit;
using StatsTable = Stats.StatsDataModel.Stats.Stats;

namespace Editor.Tests
{
    /// <summary>
    /// Loads the shipped enumerations and definitions the way the editor's settings do, and a small
    /// stats project (a Mods folder with one mod) written for the test.
    /// </summary>
    public sealed class StatsProjectFixture : IDisposable
    {
        /// <summary>
        /// Each stats document names its definition by one of these ids; the definitions round trip
        /// looks up the weapon definition by WeaponId, so the ids have to match entries in the
        /// shipped definitions file.
        /// </summary>
        public const string WeaponId = "6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a02";
        public const string TreasureId = "6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a03";
        public const string ProjectileId = "6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a04";
        public const string SkillSetId = "6a0e3c62-1d1c-4c1e-9e54-5b1b0f5b6a05";

        /// <summary>
        /// Three weapons: WPN_Sword_Fire inherits from WPN_Sword although it comes first, and
        /// WPN_Dagger clears its inherited Damage. Enumeration values are stored as indexes into
        /// their list, so with Damage Type listed as None, Physical, Fire, Water, Poison, a 1
        /// compiles to Physical and a 2 to Fire, and Flags "0;1" becomes Floating;Unbreakable.
        /// </summary>
        public static readonly string WeaponsXml =
            "<stats stat_object_definition_id=\"" + WeaponId + "\"><stat_objects>" +
            "<stat_object is_substat=\"false\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"WPN_Sword_Fire\" />" +
            "<field name=\"Using\" type=\"BaseClassStatObjectFieldDefinition\" value=\"WPN_Sword\" />" +
            "<field name=\"DamageType\" type=\"EnumerationStatObjectFieldDefinition\" value=\"2\" enumeration_type_name=\"Damage Type\" />" +
            "</fields></stat_object>" +
            "<stat_object is_substat=\"false\" color=\"#FF0000\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"WPN_Sword\" />" +
            "<field name=\"Comment\" type=\"CommentStatObjectFieldDefinition\" value=\"base sword\" />" +
            "<field name=\"RootTemplate\" type=\"RootTemplateStatObjectFieldDefinition\" value=\"0d9ef2a6-0000-4000-8000-000000000001\" />" +
            "<field name=\"Damage\" type=\"IntegerStatObjectFieldDefinition\" value=\"10\" />" +
            "<field name=\"DamageType\" type=\"EnumerationStatObjectFieldDefinition\" value=\"1\" enumeration_type_name=\"Damage Type\" />" +
            "<field name=\"Flags\" type=\"EnumerationListStatObjectFieldDefinition\" value=\"0;1\" enumeration_type_name=\"AttributeFlags\" />" +
            "<field name=\"Projectile\" type=\"StatReferenceStatObjectFieldDefinition\" value=\"PRJ_Arrow\" />" +
            "<field name=\"ExtraProperties\" type=\"StringStatObjectFieldDefinition\" value=\"BURNING,100,1\" />" +
            "</fields></stat_object>" +
            "<stat_object is_substat=\"false\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"WPN_Dagger\" />" +
            "<field name=\"Using\" type=\"BaseClassStatObjectFieldDefinition\" value=\"WPN_Sword\" />" +
            "<field name=\"Damage\" type=\"IntegerStatObjectFieldDefinition\" clear_inherited_value=\"true\" />" +
            "</fields></stat_object>" +
            "</stat_objects></stats>";

        /// <summary>
        /// A treasure table with one substat; their DropCount, ObjectCategory and Frequency, Common
        /// and Rare counts become the subtable and object category lines compiled below.
        /// </summary>
        public static readonly string TreasureXml =
            "<stats stat_object_definition_id=\"" + TreasureId + "\"><stat_objects>" +
            "<stat_object is_substat=\"false\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"TT_Chest\" />" +
            "<field name=\"DropCount\" type=\"StringStatObjectFieldDefinition\" value=\"1,1\" />" +
            "<field name=\"StartLevel\" type=\"IntegerStatObjectFieldDefinition\" value=\"1\" />" +
            "<field name=\"ObjectCategory\" type=\"StringStatObjectFieldDefinition\" value=\"Weapons\" />" +
            "<field name=\"Frequency\" type=\"IntegerStatObjectFieldDefinition\" value=\"5\" />" +
            "<field name=\"Rare\" type=\"IntegerStatObjectFieldDefinition\" value=\"2\" />" +
            "</fields></stat_object>" +
            "<stat_object is_substat=\"true\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"TT_Chest_substat_0\" />" +
            "<field name=\"Using\" type=\"BaseClassStatObjectFieldDefinition\" value=\"TT_Chest\" />" +
            "<field name=\"ObjectCategory\" type=\"StringStatObjectFieldDefinition\" value=\"Gold\" />" +
            "<field name=\"Common\" type=\"IntegerStatObjectFieldDefinition\" value=\"3\" />" +
            "</fields></stat_object>" +
            "</stat_objects></stats>";

        /// <summary>
        /// These are stored under the projectile definition, and their compiled names gain a
        /// Projectile_ prefix, so FireArrow's Using of Arrow compiles as Projectile_Arrow.
        /// </summary>
        public static readonly string SkillsXml =
            "<stats stat_object_definition_id=\"" + ProjectileId + "\"><stat_objects>" +
            "<stat_object><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"Arrow\" />" +
            "<field name=\"Damage\" type=\"IntegerStatObjectFieldDefinition\" value=\"5\" />" +
            "</fields></stat_object>" +
            "<stat_object><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"FireArrow\" />" +
            "<field name=\"Using\" type=\"BaseClassStatObjectFieldDefinition\" value=\"Arrow\" />" +
            "<field name=\"DamageType\" type=\"EnumerationStatObjectFieldDefinition\" value=\"2\" enumeration_type_name=\"Damage Type\" />" +
            "</fields></stat_object>" +
            "</stat_objects></stats>";

        /// <summary>
        /// The skill references already use the prefixed compiled names, and the substat's skill is
        /// added to the Warrior set.
        /// </summary>
        public static readonly string SkillSetsXml =
            "<stats stat_object_definition_id=\"" + SkillSetId + "\"><stat_objects>" +
            "<stat_object><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"Warrior\" />" +
            "<field name=\"Skill\" type=\"StatReferenceStatObjectFieldDefinition\" value=\"Projectile_Arrow\" />" +
            "</fields></stat_object>" +
            "<stat_object is_substat=\"true\"><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"Warrior_substat_0\" />" +
            "<field name=\"Using\" type=\"BaseClassStatObjectFieldDefinition\" value=\"Warrior\" />" +
            "<field name=\"Skill\" type=\"StatReferenceStatObjectFieldDefinition\" value=\"Projectile_FireArrow\" />" +
            "</fields></stat_object>" +
            "</stat_objects></stats>";

        /// <summary>
        /// A second weapon file in the Item folder, with a translated string whose key is hBlade
        /// and whose inline value is only a copy of the table's text.
        /// </summary>
        public static readonly string BladesXml =
            "<stats stat_object_definition_id=\"" + WeaponId + "\"><stat_objects>" +
            "<stat_object><fields>" +
            "<field name=\"Name\" type=\"NameStatObjectFieldDefinition\" value=\"WPN_Blade\" />" +
            "<field name=\"Description\" type=\"TranslatedStringStatObjectFieldDefinition\" key=\"hBlade\" value=\"Text kept in the stats file\" />" +
            "</fields></stat_object>" +
            "</stat_objects></stats>";

        /// <summary>
        /// The mod's name, which is also the name the project reports.
        /// </summary>
        public const string ModName = "StatsTestMod";

        public string ModsPath { get; }

        public StatsProjectFixture()
        {
            // The editor loads enumerations first: definitions resolve their lists by name.
            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Stats");
            EnumerationManager.Instance.Load(XDocument.Load(Path.Combine(config, "Enumerations.xml")).Root);
            StatObjectDefinitionManager.Instance.Load(XDocument.Load(Path.Combine(config, "StatObjectDefinitions.sod")).Root);

            // Everything goes under one Guid-named temp folder, so Dispose can delete it all by
            // taking the parent of ModsPath.
            var dataPath = Path.Combine(Path.GetTempPath(), "stats-tests-" + Guid.NewGuid().ToString("N"));
            ModsPath = Path.Combine(dataPath, "Mods");
            var stats = Path.Combine(ModsPath, ModName, "Stats");
            // Only four category folders are created; Character gets none, yet the project still
            // lists that category.
            Directory.CreateDirectory(Path.Combine(stats, "Item"));
            Directory.CreateDirectory(Path.Combine(stats, "TreasureTable"));
            Directory.CreateDirectory(Path.Combine(stats, "Skill"));
            Directory.CreateDirectory(Path.Combine(stats, "SkillSet"));
            File.WriteAllText(Path.Combine(stats, "Skill", "Skills.stats"), SkillsXml);
            File.WriteAllText(Path.Combine(stats, "SkillSet", "SkillSets.stats"), SkillSetsXml);
            File.WriteAllText(Path.Combine(stats, "Item", "Weapons.stats"), WeaponsXml);
            File.WriteAllText(Path.Combine(stats, "TreasureTable", "Treasure.stats"), TreasureXml);
            File.WriteAllText(Path.Combine(stats, "Item", "Blades.stats"), BladesXml);
            // These paths are set after the files exist; the game data path points at a Data
            // folder that is never created.
            ToolFramework.Instance.EditorDataPath = dataPath;
            ToolFramework.Instance.GameDataPath = Path.Combine(dataPath, "Data");

            // The mod of the project, as the engine lists it once the framework plug-in started.
            Assert.True(new FrameworkPlugin().Init());
            RegisterMod();
        }

        private static unsafe void RegisterMod()
        {
            // Registers the mod with the engine's module manager as an Add-on with a fresh Guid.
            ls.Globals.ModuleManager_CreateModule(FrameworkPlugin.ModManager, ModName, "Add-on", Guid.NewGuid().ToString());
        }

        public void Dispose()
        {
            Directory.Delete(Path.GetDirectoryName(ModsPath), true);
        }
    }

    /// <summary>
    /// One StatsProjectFixture instance is shared by every class in this collection, and none of
    /// its tests run in parallel.
    /// </summary>
    [CollectionDefinition("Stats", DisableParallelization = true)]
    public sealed class StatsCollection : ICollectionFixture<StatsProjectFixture>
    {
    }

    /// <summary>
    /// The stats singletons and the framework paths are process-wide, so these tests run alone.
    /// </summary>
    [Collection("Stats")]
    public sealed class StatsCompilerTests
    {
        [Fact]
        public void ExportsTranslatedStringsIntoTheProjectsTables()
        {
            var project = ProjectManager.Instance.Projects.Container.ProjectList.Single();
            // A Weapon table in the Stats subcategory of the project's translated string
            // container.
            var table = new Stats.StatsDataModel.Localization.TranslatedStringTable(project.TranslatedStringTableContainer) { TableName = "Weapon", SubCategory = "Stats" };
            // The mod's table already holds the blade's text and a string of another stat.
            table.EditTranslatedString("hBlade", "Text of the table");
            table.EditTranslatedString("hOther", "Other text");
            // The table's folder is created first so the writer can save into it.
            BelraLor.IO.Directory.CreateDirectory((BelraLor.Path)BelraLor.Path.GetDirectoryName(table.TablePath));
            // A visitor in write mode walks the table into its serialized form, which Save then
            // writes to TablePath.
            var writer = new MObjectVisitor();
            writer.SetIOType(EIOType.IO_WRITE);
            table.Visit(writer);
            Assert.True(writer.Save(table.TablePath));

            // Opening the stats loads the table: its text wins over the copy in the stats file.
            project.TranslatedStringTableContainer.Clear();
            // The container was just cleared, so opening the stats has to read the table's text
            // from the file.
            var stats = OpenFromProject("Item", "Blades");
            // Items are looked up by stat name, then by field name; the cast fails if Description
            // is not a translated string field.
            var blade = (Stats.StatsDataModel.Stats.Fields.TranslatedStringStatObjectField)stats.Container.Items["WPN_Blade"].Container.Items["Description"];
            Assert.Equal("Text of the table", blade.Value);

            blade.Value = "Edited text";
            // The exporter writes the edited field back into the project's tables.
            new Stats.StatsTranslatedStringsExporter.StatsTranslatedStringsExporter(stats).Export(project.TranslatedStringTableContainer);

            var saved = new MTranslatedStringTable();
            Assert.True(saved.Load(table.TablePath));
            Assert.Equal("Edited text", saved.InnerTable["hBlade"].Content);
            // Reading the file back shows hBlade updated and hOther, which no stat uses, kept, so
            // the export merges into the table instead of replacing it.
            Assert.Equal("Other text", saved.InnerTable["hOther"].Content);
        }

        /// <summary>
        /// Opens a stats file of the test project as the stats document does.
        /// </summary>
        private static StatsTable OpenFromProject(string category, string name)
        {
            // Looks the file up by category and by name without extension, loads its root element
            // named by StatsTable.Tag into a table parented to the project's stats container, and
            // adds that table to the project.
            var project = ProjectManager.Instance.Projects.Container.ProjectList.Single();
            var item = project.Container.Categories[category].Container.ProjectItems[name];
            var stats = new StatsTable(project.StatsContainer) { Name = name };
            stats.Load(XDocument.Load(item.Path).Element(StatsTable.Tag));
            project.AddStats(stats);
            return stats;
        }

        private static string Compile(StatsTable stats)
        {
            var stream = new MemoryStream();
            // The factory chooses the compiler from the table, which is why weapons, treasure
            // tables and skill sets each compile to their own format.
            StatsCompilerFactory.Create(stats).Compile(stream);
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        private static string Lines(params string[] lines)
        {
            // Joins with the platform line break and adds one more, so every line including the
            // last is terminated and an empty string argument yields a blank line.
            return string.Join(Environment.NewLine, lines) + Environment.NewLine;
        }

        [Fact]
        public void ProjectTreeListsModCategoriesAndStatsFiles()
        {
            var project = ProjectManager.Instance.Projects.Container.ProjectList.Single();

            Assert.Equal(StatsProjectFixture.ModName, project.Name);
            // Character has no folder in the mod yet is listed, so categories come from the
            // definitions rather than from folders alone.
            Assert.Equal(new[] { "Character", "Item", "Skill", "SkillSet", "TreasureTable" }, project.Container.Items.Select(c => c.Name).OrderBy(n => n));
            var item = project.Container.Categories["Item"];
            // Files are listed by name without their .stats extension.
            Assert.Equal(new[] { "Blades", "Weapons" }, item.Container.Items.Select(i => i.Name).OrderBy(n => n));
            // Only the weapon definition can be created under Item.
            Assert.Equal(new[] { "Weapon" }, item.CreatableStatObjectDefinitions.Select(d => d.Name));
            // A file's path maps back to the project that owns it.
            Assert.Same(project, ProjectManager.Instance.Projects.Container.GetProjectForPath(item.Container.Items[0].Path));
        }

        [Fact]
        public void CompilesStatsWithBaseEntriesFirst()
        {
            var stats = OpenFromProject("Item", "Weapons");

            // WPN_Sword is written first although it is second in the file, so base entries
            // precede the entries that use them. Name and Comment produce no data line, the fire
            // sword repeats only its own Damage Type after its using line, and the dagger's
            // cleared Damage compiles to an empty value.
            Assert.Equal(Lines(
                "new entry \"WPN_Sword\"",
                "type \"Weapon\"",
                "data \"RootTemplate\" \"0d9ef2a6-0000-4000-8000-000000000001\"",
                "data \"Damage\" \"10\"",
                "data \"Damage Type\" \"Physical\"",
                "data \"Flags\" \"Floating;Unbreakable\"",
                "data \"Projectile\" \"PRJ_Arrow\"",
                "data \"ExtraProperties\" \"BURNING,100,1\"",
                "",
                "new entry \"WPN_Sword_Fire\"",
                "type \"Weapon\"",
                "using \"WPN_Sword\"",
                "data \"Damage Type\" \"Fire\"",
                "",
                "new entry \"WPN_Dagger\"",
                "type \"Weapon\"",
                "using \"WPN_Sword\"",
                "data \"Damage\" \"\"",
                ""), Compile(stats));
        }

        [Fact]
        public void SavedStatsLoadBackToTheSameTable()
        {
            var stats = OpenFromProject("Item", "Weapons");
            // Save returns the table as XML; the reload below uses no parent container.
            var saved = stats.Save();

            var reloaded = new StatsTable(null).Load(XElement.Parse(saved.ToString()));

            // Saving the reloaded table gives the same XML, keeps the color attribute and compiles
            // to the same text, so the round trip loses nothing.
            Assert.Equal(saved.ToString(), reloaded.Save().ToString());
            Assert.Equal("#FF0000", reloaded.Container.Items["WPN_Sword"].Color);
            Assert.Equal(Compile(stats), Compile(reloaded));
        }

        [Fact]
        public void SavedDefinitionsAndEnumerationsLoadBackTheSame()
        {
            var definitions = StatObjectDefinitionManager.Instance.Save();
            // Definitions saved by the manager load into a new StatsDefinition and save back to
            // identical XML.
            var reloaded = new StatsDefinition().Load(XElement.Parse(definitions.Root.ToString()));
            Assert.Equal(definitions.ToString(), reloaded.Save().ToString());
            // The reloaded enumeration field resolves its list by name, here Damage Type.
            Assert.Equal("Damage Type", ((EnumerationStatObjectFieldDefinition)reloaded.Container.Items[Guid.Parse(StatsProjectFixture.WeaponId)].Container.Items["DamageType"]).Enumeration.Name);

            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Stats", "Enumerations.xml");
            // Enumerations loaded from the shipped file are saved, loaded and saved again, and
            // both saves must match.
            var enumerations = new EnumerationModel().Load(XDocument.Load(config).Root).Save();
            Assert.Equal(enumerations.ToString(), new EnumerationModel().Load(XElement.Parse(enumerations.Root.ToString())).Save().ToString());
        }

        [Fact]
        public void CompilesTranslatedStringsAsKeyAndText()
        {
            var stats = new StatsTable(null).Load(XElement.Parse(StatsProjectFixture.WeaponsXml));
            // WPN_Sword has no Description in the XML, yet the stat holds that field, so a stat
            // carries every field of its definition.
            var description = (Stats.StatsDataModel.Stats.Fields.TranslatedStringStatObjectField)stats.Container.Items["WPN_Sword"].Container.Items["Description"];

            // Typing a text gives the field a key, which the compiled line carries.
            Assert.True(description.TryParse("A sharp blade"));
            Assert.False(string.IsNullOrEmpty(description.Key));

            var text = Compile(stats);
            // The field compiles to two lines: Description with the key and DescriptionRef with
            // the text.
            Assert.Contains(Lines(
                "data \"Description\" \"" + description.Key + "\"",
                "data \"DescriptionRef\" \"A sharp blade\""), text);
        }

        [Fact]
        public void CompilesTreasureTablesWithSubtables()
        {
            var stats = OpenFromProject("TreasureTable", "Treasure");

            // The itemtypes header names the counted columns. TT_Chest opens a subtable from its
            // DropCount "1,1", and each object category line gives category, Frequency, Common and
            // Rare, with a missing count written as 0: 5,0,2 for Weapons and 0,3,0 for the
            // substat's Gold. The substat folds into the same subtable instead of opening a new
            // one.
            Assert.Equal(Lines(
                "treasure itemtypes \"Common\",\"Rare\"",
                "new treasuretable \"TT_Chest\"",
                "new subtable \"1,1\"",
                "StartLevel \"1\"",
                "object category \"Weapons\",5,0,2",
                "object category \"Gold\",0,3,0"), Compile(stats));
        }

        [Fact]
        public void CompilesSkillsWithTheirTypeAndSkillSetsWithTheirSubstats()
        {
            // Each skill gains the Projectile_ prefix and a SkillType data line before its using
            // line and its own fields.
            Assert.Equal(Lines(
                "new entry \"Projectile_Arrow\"",
                "type \"SkillData\"",
                "data \"SkillType\" \"Projectile\"",
                "data \"Damage\" \"5\"",
                "",
                "new entry \"Projectile_FireArrow\"",
                "type \"SkillData\"",
                "data \"SkillType\" \"Projectile\"",
                "using \"Projectile_Arrow\"",
                "data \"Damage Type\" \"Fire\"",
                ""), Compile(OpenFromProject("Skill", "Skills")));

            // The skill set compiles to one block, the Warrior skill followed by the substat's
            // skill, with no separate entry for the substat.
            Assert.Equal(Lines(
                "new skillset \"Warrior\"",
                "add skill \"Projectile_Arrow\"",
                "add skill \"Projectile_FireArrow\""), Compile(OpenFromProject("SkillSet", "SkillSets")));
        }

        [Fact]
        public void CompilesDefinitionsToModifiers()
        {
            // StreamWriter(Stream) writes UTF-8 without a byte order mark, so the decoded text
            // compares directly; the writer must be flushed before the buffer is read, because it
            // holds text until then.
            var streamWriter = new StreamWriter(new MemoryStream());
            var stream = (MemoryStream)streamWriter.BaseStream;
            // The definition to compile takes the manager's loaded container as it is.
            new StatsDefinitionCompiler(new StatsDefinition { Container = StatObjectDefinitionManager.Instance.Container }).Compile(streamWriter);
            streamWriter.Flush();

            // Integer fields map to ConstantInt, enumeration fields to their list name and the
            // rest to FixedString. Name, Using and Comment do not appear, and the treasure table
            // and skill set definitions get no block.
            Assert.Equal(Lines(
                "modifier type \"Character\"",
                "modifier \"Level\",\"ConstantInt\"",
                "modifier \"Vitality\",\"ConstantInt\"",
                "modifier \"Damage Type\",\"Damage Type\"",
                "modifier \"Flags\",\"AttributeFlags\"",
                "",
                "modifier type \"Weapon\"",
                "modifier \"RootTemplate\",\"FixedString\"",
                "modifier \"Damage\",\"ConstantInt\"",
                "modifier \"Damage Type\",\"Damage Type\"",
                "modifier \"Flags\",\"AttributeFlags\"",
                "modifier \"Description\",\"FixedString\"",
                "modifier \"DescriptionRef\",\"FixedString\"",
                "modifier \"Projectile\",\"FixedString\"",
                "modifier \"ExtraProperties\",\"FixedString\"",
                "",
                "modifier type \"SkillData\"",
                "modifier \"SkillType\",\"FixedString\"",
                "modifier \"Damage\",\"ConstantInt\"",
                "modifier \"Damage Type\",\"Damage Type\"",
                "modifier \"Icon\",\"FixedString\"",
                ""), Encoding.UTF8.GetString(stream.ToArray()));
        }

        [Fact]
        public void CompilesEnumerationsToValueLists()
        {
            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Stats", "Enumerations.xml");
            // Loaded straight from the shipped file, independently of the manager the fixture
            // filled.
            var model = new EnumerationModel().Load(XDocument.Load(config).Root);
            var streamWriter = new StreamWriter(new MemoryStream());
            new EnumerationCompiler(model).Compile(streamWriter);
            streamWriter.Flush();

            // Each list's values come out in index order, with a blank line after each list; this
            // order is what the stored indexes in the stats files refer to.
            Assert.Equal(Lines(
                "valuelist \"YesNo\"",
                "value \"No\"",
                "value \"Yes\"",
                "",
                "valuelist \"Damage Type\"",
                "value \"None\"",
                "value \"Physical\"",
                "value \"Fire\"",
                "value \"Water\"",
                "value \"Poison\"",
                "",
                "valuelist \"AttributeFlags\"",
                "value \"Floating\"",
                "value \"Unbreakable\"",
                "value \"Unrepairable\"",
                ""), Encoding.UTF8.GetString(((MemoryStream)streamWriter.BaseStream).ToArray()));
        }

        [Fact]
        public void CopiesStatsAsTabSeparatedRows()
        {
            var source = OpenFromProject("Item", "Weapons");
            // The clipboard manager copies the selected stats through a table of their own.
            var copied = new StatsTable(null) { StatObjectDefinition = source.StatObjectDefinition };
            // The copy gets the source's definition so its columns match; NonEmptyStatObjects
            // yields the three weapons, which are added by name as the same objects the source
            // holds.
            source.Container.NonEmptyStatObjects.ToList().ForEach(stat => copied.Container.Items.Add(stat.Name, stat));
            var writer = new StringWriter();

            new StatsToExcelCompiler(copied, true).Compile(writer);

            // Splitting on the writer's own line break leaves an empty element after the last
            // row's break, hence five parts for a header and three rows.
            var rows = writer.ToString().Split(new[] { writer.NewLine }, StringSplitOptions.None);
            // The header lists Name first, then the definition's fields in order, with a tab after
            // every cell including the last.
            Assert.Equal("Name\tUsing\tComment\tRootTemplate\tDamage\tDamage Type\tFlags\tDescription\tProjectile\tExtraProperties\t", rows[0]);
            Assert.Equal("WPN_Sword_Fire\tWPN_Sword\t\t\t\tFire\t\t\t\t\t", rows[1]);
            Assert.Equal("WPN_Sword\t\tbase sword\t0d9ef2a6-0000-4000-8000-000000000001\t10\tPhysical\tFloating;Unbreakable\t\tPRJ_Arrow\tBURNING,100,1\t", rows[2]);
            // Rows keep the file order rather than base-first order, enumerations appear as names,
            // and the dagger's cleared Damage is written as EMPTY.
            Assert.Equal("WPN_Dagger\tWPN_Sword\t\t\tEMPTY\t\t\t\t\t\t", rows[3]);
            Assert.Equal(5, rows.Length);
        }

        [Fact]
        public void RejectsDuplicateNamesAndInvalidValues()
        {
            // Stat names key the table, field names key the stat, list names key the enumerations.
            var duplicateStat = StatsProjectFixture.WeaponsXml.Replace("\"WPN_Dagger\"", "\"WPN_Sword\"");
            // Renaming the dagger to WPN_Sword repeats a stat name.
            Assert.Throws<ArgumentException>(() => new StatsTable(null).Load(XElement.Parse(duplicateStat)));

            var definitions = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "Stats", "StatObjectDefinitions.sod")).Root;
            var weapon = definitions.Elements().Single(e => (string)e.Attribute("name") == "Weapon");
            // A second Damage field is added to the shipped Weapon definition before it is loaded.
            weapon.Element("field_definitions").Add(new XElement("field_definition", new XAttribute("type", "Integer"), new XAttribute("name", "Damage")));
            Assert.Throws<ArgumentException>(() => new StatObjectDefinition().Load(weapon));

            var enumerations = XElement.Parse("<enumerations><enumeration name=\"A\" /><enumeration name=\"A\" /></enumerations>");
            Assert.Throws<ArgumentException>(() => new EnumerationModel().Load(enumerations));

            // An enumeration index outside the list and a field saved under another type are refused.
            Assert.Throws<InvalidDataException>(() => new StatsTable(null).Load(XElement.Parse(StatsProjectFixture.WeaponsXml.Replace("value=\"2\"", "value=\"9\""))));
            // Damage Type holds five values, indexes 0 to 4, so the 9 in the previous case falls
            // outside the list; this case saves the integer Damage field under the String type.
            Assert.Throws<InvalidDataException>(() => new StatsTable(null).Load(XElement.Parse(StatsProjectFixture.WeaponsXml.Replace("\"IntegerStatObjectFieldDefinition\" value=\"10\"", "\"StringStatObjectFieldDefinition\" value=\"10\""))));
        }
    }
}
