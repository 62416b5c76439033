/*
 * Writes an item-type entry. A top-level object emits a single "new itemtype" line built from its
 * name and six fields. Any object, top-level or sub-stat, may then add a "minlevel" line and a
 * drop-chance boost group. The boost group header carries the RowChance value. One "boost" line
 * follows for each field with content whose export type is BoostField, in Index order.
 */
using System.IO;
using System.Linq;

using Stats.StatsCompiler.Attributes;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("ItemTypes")]
    public sealed class ItemTypesStatObjectCompiler : StatObjectCompiler
    {
        #region Constructors and Destructors

        /// <summary>
        /// Seven placeholders: the name, color, overlay texture and value multiplier are quoted,
        /// while the two item-type shifts and the UI border id are written unquoted.
        /// </summary>
        private const string ItemTypeFormatString = "new itemtype \"{0}\",\"{1}\",\"{2}\",\"{3}\",{4},{5},{6}";

        private const string MinLevelTag = "minlevel";
        private const string BoostGroupTag = "new boostgroup dropChance";
        private const string BoostTag = "boost";

        /// <summary>
        /// Matched against each field definition's ExportType, not against a field name, so any
        /// number of boost fields can take part.
        /// </summary>
        private const string BoostFieldExportType = "BoostField";
        private const string ColorFieldName = "Color";
        private const string OverlayTextureFieldName = "OverlayTexture";
        private const string ValueMultiplierFieldName = "ValueMultiplier";
        private const string FirstItemTypeShiftFieldName = "FirstItemTypeShift";
        private const string SecondItemTypeShiftFieldName = "SecondItemTypeShift";
        private const string UiBorderIdFieldName = "UIBorderID";
        private const string MinLevelFieldName = "MinLevel";
        private const string RowChanceFieldName = "RowChance";

        public ItemTypesStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject) : base(statObject)
        {
        }

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            if (!statObject.IsSubStat)
            {
                // The header casts each fetched field to a concrete field type, so this branch
                // relies on all six fields being present with those types.
                var nameItem = (NameStatObjectField)statObject.Container.Items["Name"];

                StatObjectField colorField = null;
                StatObjectField overlayTextureField = null;
                StatObjectField valueMultiplierField = null;
                StatObjectField firstItemTypeShiftField = null;
                StatObjectField secondItemTypeShiftField = null;
                StatObjectField uiBorderIdField = null;

                statObject.Container.Items.TryGetValue(ColorFieldName, out colorField);
                statObject.Container.Items.TryGetValue(OverlayTextureFieldName, out overlayTextureField);
                statObject.Container.Items.TryGetValue(ValueMultiplierFieldName, out valueMultiplierField);
                statObject.Container.Items.TryGetValue(FirstItemTypeShiftFieldName, out firstItemTypeShiftField);
                statObject.Container.Items.TryGetValue(SecondItemTypeShiftFieldName, out secondItemTypeShiftField);
                statObject.Container.Items.TryGetValue(UiBorderIdFieldName, out uiBorderIdField);

                // This WriteLine overload formats its arguments like string.Format. The multiplier
                // uses three decimals and the invariant culture, so 1.5 is written as 1.500 with a
                // dot separator on any machine culture.
                streamWriter.WriteLine(ItemTypeFormatString, nameItem.StatObjectName,
                                       ((StringStatObjectField)colorField).Value,
                                       ((StringStatObjectField)overlayTextureField).Value,
                                       ((FloatStatObjectField)valueMultiplierField).Value.Value.ToString("F3", System.Globalization.CultureInfo.InvariantCulture), ((StringStatObjectField)firstItemTypeShiftField).Value,
                                       ((StringStatObjectField)secondItemTypeShiftField).Value, ((StringStatObjectField)uiBorderIdField).Value);
            }

            StatObjectField minLevelField = null;
            // Written for top-level objects and sub-stats alike whenever MinLevel has content; a
            // value of 10 gives minlevel 10.
            if (statObject.Container.Items.TryGetValue(MinLevelFieldName, out minLevelField) && !minLevelField.IsContentEmpty)
            {
                streamWriter.WriteLine(string.Format("{0} {1}", MinLevelTag, ((IntegerStatObjectField)minLevelField).Value));
            }

            StatObjectField rowChanceField = null;
            // RowChance must exist and have content for the boost group header to be
            // written.
            if (statObject.Container.Items.TryGetValue(RowChanceFieldName, out rowChanceField) && !rowChanceField.IsContentEmpty)
            {
                streamWriter.WriteLine(string.Format("{0} {1}", BoostGroupTag, ((IntegerStatObjectField)rowChanceField).Value));

                // Boost fields are written only beneath the boost group header, so without
                // RowChance content they produce no output even when filled. Boost fields with
                // empty content are skipped.
                statObject.Container.Items.Values.Where(field => field.StatObjectFieldDefinition.ExportType == BoostFieldExportType && !field.IsContentEmpty)
                        .OrderBy(field => field.Index).ToList().ForEach(delegate(StatObjectField field)
                            {
                                // Each boost value is cast to a string field and quoted, one line
                                // per field.
                                streamWriter.WriteLine(string.Format("{0} \"{1}\"", BoostTag, ((StringStatObjectField)field).Value));
                            });
            }
        }

        #endregion
    }
}
