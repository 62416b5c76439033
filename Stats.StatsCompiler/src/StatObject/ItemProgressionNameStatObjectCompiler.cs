/*
 * Writes an item-progression name entry. A top-level object opens a "new namegroup" line with its
 * name, while a sub-stat writes only its entry lines. An "add name" line and an "add namecool"
 * line follow, each written only when its field exists with content. Each of these lines pairs its
 * value with the value of the Description field.
 */
using System.IO;

using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("ItemProgressionNames")]
    public sealed class ItemProgressionNameStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        private const string NamegroupTag = "new namegroup";
        private const string NameTag = "add name";
        private const string CoolNameTag = "add namecool";

        private const string ItemNameFieldName = "ItemName";
        private const string NameCoolFieldName = "NameCool";
        private const string DescriptionFieldNameTag = "Description";

        public ItemProgressionNameStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            NameStatObjectField nameItem = statObject.Container.Items["Name"] as NameStatObjectField;
            // Sub-stats skip the header, so only top-level objects open a name group.
            if (!statObject.IsSubStat)
            {
                nameItem = statObject.Container.Items["Name"] as NameStatObjectField;

                streamWriter.WriteLine(NamegroupTag + " \"" + nameItem.StatObjectName + "\"");
            }

            StatObjectField description = null;
            // Description is looked up once and reused for both the name line and the cool-name
            // line.
            statObject.Container.Items.TryGetValue(DescriptionFieldNameTag, out description);

            StatObjectField itemName = null;
            if (statObject.Container.Items.TryGetValue(ItemNameFieldName, out itemName) && !itemName.IsContentEmpty)
            {
                // Example: ItemName "Blade" with Description "Sharp" gives add name
                // "Blade","Sharp"; an absent or empty ItemName writes nothing.
                streamWriter.WriteLine(NameTag + " \"" + itemName.ValueAsString + "\",\"" + description.ValueAsString + "\"");
            }

            StatObjectField nameCool = null;
            if (statObject.Container.Items.TryGetValue(NameCoolFieldName, out nameCool) && !nameCool.IsContentEmpty)
            {
                // Same layout as the name line, using the NameCool value and the namecool keyword.
                streamWriter.WriteLine(CoolNameTag + " \"" + nameCool.ValueAsString + "\",\"" + description.ValueAsString + "\"");
            }
        }

        #endregion
    }
}
