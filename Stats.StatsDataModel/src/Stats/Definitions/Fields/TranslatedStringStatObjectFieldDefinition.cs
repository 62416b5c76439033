/*
 * Field definition for localized text. Besides the base attributes, it stores its translated
 * string table's name and an optional sub-category, and its Load, Save and Clear each extend the
 * base versions.
 */
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using System.IO;
using System.Xml.Linq;
namespace Stats.StatsDataModel.Stats.Definitions.Fields {
    /// <summary>
    /// A localized text field. Its strings live in the translated string table TableName, under
    /// the project's Localization\SubCategory folder.
    /// </summary>
    [FieldTypeName("TranslatedString")]
    public sealed class TranslatedStringStatObjectFieldDefinition : StatObjectFieldDefinition {
        private static readonly string tableNameTag = "table_name";
        private static readonly string subCategoryTag = "sub_category";

        public string TableName { get; set; } = string.Empty;

        public string SubCategory { get; set; } = string.Empty;

        public override StatObjectFieldDefinition Load(XElement item) {
            // base.Load runs the overridden Clear, so TableName and SubCategory are empty again
            // before they are read.
            base.Load(item);
            var tableName = item.Attribute(tableNameTag);
            // An empty table_name attribute is rejected just like a missing one, whereas
            // sub_category may be absent and then loads as empty.
            if (tableName == null || string.IsNullOrEmpty(tableName.Value))
                throw new InvalidDataException("Cannot load stat field definition because table name attribute is missing");
            TableName = tableName.Value;
            SubCategory = item.Attribute(subCategoryTag)?.Value ?? string.Empty;
            return this;
        }

        public override XElement Save() {
            XElement result = base.Save();
            // Both attributes are always written, sub_category even when empty.
            result.Add(new XAttribute(tableNameTag, TableName), new XAttribute(subCategoryTag, SubCategory ?? string.Empty));
            return result;
        }

        protected override void Clear() {
            base.Clear();
            TableName = string.Empty;
            SubCategory = string.Empty;
        }

        public override StatObjectField Create(StatObjectFieldContainer owner) {
            return new TranslatedStringStatObjectField(this) { Owner = owner };
        }
    }
}
