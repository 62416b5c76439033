/*
 * Writes an item-progression visual entry. A top-level object opens a "new itemgroup" block named
 * after the object and follows it with a blank line, while sub-stats write only their own lines.
 * Three optional lines each depend on a primary field: MinLevel drives "add levelgroup",
 * RootTemplate drives "add rootgroup" and NameGroup drives "add namegroup". A line is written only
 * when its primary field exists with content. Its companion fields are optional and fall back to
 * defaults when absent.
 */
using System.IO;

using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("ItemProgressionVisuals")]
    public sealed class ItemProgressionVisualStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        private const string ItemGroupTag = "new itemgroup";
        private const string LevelGroupTag = "add levelgroup";
        private const string RootGroupTag = "add rootgroup";
        private const string NameGroupTag = "add namegroup";

        private const string MinLevelFieldName = "MinLevel";
        private const string MaxLevelFieldName = "MaxLevel";
        private const string RarityFieldName = "Rarity";
        private const string RootTemplateFieldName = "RootTemplate";
        private const string ItemColoFieldName = "ItemColor";
        private const string NameGroupFieldName = "NameGroup";
        private const string AffixTypeFieldName = "AffixType";
        private const string IconFieldName = "Icon";

        public ItemProgressionVisualStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            // Only top-level objects open an item group; sub-stats write just their group lines.
            if (!statObject.IsSubStat)
            {
                NameStatObjectField nameItem = statObject.Container.Items["Name"] as NameStatObjectField;

                streamWriter.WriteLine(ItemGroupTag + " \"" + nameItem.StatObjectName + "\"");
                streamWriter.WriteLine();
            }

            StatObjectField levelField = null;
            // The levelgroup line needs MinLevel content; MaxLevel and Rarity are read only inside
            // this branch.
            if (statObject.Container.Items.TryGetValue(MinLevelFieldName, out levelField) && !levelField.IsContentEmpty)
            {
                StatObjectField levelMaxField = null;
                StatObjectField rarityField = null;

                statObject.Container.Items.TryGetValue(MaxLevelFieldName, out levelMaxField);
                statObject.Container.Items.TryGetValue(RarityFieldName, out rarityField);

                // Level values are unquoted and rarity is quoted. A missing MaxLevel or a null
                // ValueAsString becomes "0", and a missing Rarity becomes an empty string.
                // Example: MinLevel 5 with no MaxLevel and Rarity "Rare" gives add levelgroup
                // 5,0,"Rare".
                streamWriter.WriteLine(string.Format("{0} {1},{2},\"{3}\"", LevelGroupTag, (levelField == null ? null : levelField.ValueAsString) ?? "0", (levelMaxField == null ? null : levelMaxField.ValueAsString) ?? "0", rarityField == null ? "" : rarityField.ValueAsString));
            }

            StatObjectField rootTemplate = null;
            if (statObject.Container.Items.TryGetValue(RootTemplateFieldName, out rootTemplate) && !rootTemplate.IsContentEmpty)
            {
                StatObjectField itemColorField = null;
                statObject.Container.Items.TryGetValue(ItemColoFieldName, out itemColorField);

                // A missing ItemColor yields null, which string concatenation turns into an empty
                // string. Example: RootTemplate "Root" with no ItemColor gives add rootgroup
                // "Root","".
                streamWriter.WriteLine(RootGroupTag + " \"" + rootTemplate.ValueAsString + "\",\"" + (itemColorField == null ? null : itemColorField.ValueAsString) + "\"");
            }

            StatObjectField nameGroup = null;
            if (statObject.Container.Items.TryGetValue(NameGroupFieldName, out nameGroup) && !nameGroup.IsContentEmpty)
            {
                StatObjectField affixField = null;
                StatObjectField iconField = null;

                statObject.Container.Items.TryGetValue(AffixTypeFieldName, out affixField);
                statObject.Container.Items.TryGetValue(IconFieldName, out iconField);

                // AffixType and Icon follow the same rule, each becoming an empty quoted value
                // when absent, so the line always has three quoted values.
                streamWriter.WriteLine(NameGroupTag + " \"" + nameGroup.ValueAsString + "\",\"" + (affixField == null ? null : affixField.ValueAsString) + "\",\"" + (iconField == null ? null : iconField.ValueAsString) + "\"");
            }
        }

        #endregion
    }
}
