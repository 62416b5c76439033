/*
 * Writes an item-combination object as a "new ItemCombination" block, followed by numbered "new
 * ItemCombinationResult" blocks. Ordinary compiled fields go through the field compiler factory in
 * Index order. Fields whose export type is ResultField are held back and written under result
 * headers instead. The object's own result fields form the first result block. Every object in the
 * same owner whose BaseClass is this one adds a further block when it has compiled result fields.
 * CanCompile returns false for those inheriting objects, so their result fields reach the output
 * only through this method.
 */
using System;
using System.IO;
using System.Linq;

using Stats.StatsCompiler.Attributes;
using Stats.StatsCompiler.Field;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;

namespace Stats.StatsCompiler.StatObject
{
    [ExportTypeName("ItemCombos")]
    public sealed class ItemCombosStatObjectCompiler : StatObjectCompiler
    {
        #region Fields

        /// <summary>
        /// Header keyword for the combination; ItemCombinationResultTag below opens each result
        /// block.
        /// </summary>
        private const string ItemCombinationTag = "new ItemCombination";
        private const string ItemCombinationResultTag = "new ItemCombinationResult";

        /// <summary>
        /// Fields whose definition has this ExportType are kept out of the main block and written
        /// as result entries instead.
        /// </summary>
        private const string ResultFieldTag = "ResultField";

        #endregion

        #region Properties

        /// <summary>
        /// False for objects that have a base class, because their result fields are written by the
        /// base object's Compile in the inheritance loop below.
        /// </summary>
        public override bool CanCompile { get { return statObject.BaseClass == null; } }

        #endregion

        #region Constructors and Destructors

        public ItemCombosStatObjectCompiler(Stats.StatsDataModel.Stats.Object.StatObject statObject)
            : base(statObject)
        {}

        #endregion

        #region Public Methods and Operators

        public override void Compile(StreamWriter streamWriter)
        {
            var nameItem = statObject.Container.Items["Name"] as NameStatObjectField;
            streamWriter.WriteLine(string.Format("{0} \"{1}\"", ItemCombinationTag, nameItem.StatObjectName));
            // Deferred query that is enumerated twice: once for the ordinary fields and once for
            // the result fields.
            var itemsToCompile = statObject.Container.Items.Values.Where(field => field.StatObjectFieldDefinition.IsCompiled);

            itemsToCompile.Where(field => field != nameItem && field.StatObjectFieldDefinition.ExportType != ResultFieldTag).OrderBy(field => field.Index)
                .ToList().ForEach(
                    field => { StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field).Compile(streamWriter); });

            // Running suffix for result block names, shared by the own block and the inherited
            // blocks, so numbering continues across them. With name "Combo", own results give
            // "Combo_1", and two inheriting objects with results then give "Combo_2" and
            // "Combo_3". Without own results, the first inheriting block is "Combo_1".
            int resultNumber = 1;

            var resultFields = itemsToCompile.Where(field => field != nameItem && field.StatObjectFieldDefinition.ExportType == ResultFieldTag).OrderBy(field => field.Index).ToList();

            if (resultFields.Any())
            {
                // The leading newline puts a blank line before each result header, and the
                // post-increment hands the next number to the following block.
                streamWriter.WriteLine(string.Format("\n{0} \"{1}_{2}\"", ItemCombinationResultTag, nameItem.StatObjectName, resultNumber++));
                resultFields.ForEach(delegate (StatObjectField field)
                    {
                        // Translated strings are written inline rather than through the factory. A
                        // cleared inherited value is still emitted, with an empty quoted value.
                        // Empty content writes nothing, and any other content writes its value
                        // string.
                        if (field is TranslatedStringStatObjectField)
                        {
                            if (field.IsInheritedValueCleared)
                            {
                                streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName));
                            }
                            else if (!field.IsContentEmpty)
                            {
                                streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName, field.ValueAsString));
                            }
                        }
                        else
                        {
                            StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field).Compile(streamWriter);
                        }
                    } );
            }

            // Inheriting objects are those in the same owner whose BaseClass is this object, taken
            // in Index order.
            var statObjectsToCompile = statObject.Owner.Items.Values.Where(stat => stat.BaseClass == statObject).OrderBy(stat => stat.Index).OrderBy(field => field.Index);
            statObjectsToCompile.ToList().ForEach(
                delegate (Stats.StatsDataModel.Stats.Object.StatObject stat)
                    {
                        // These result fields are taken in the container's enumeration order,
                        // without an Index sort. An inheriting object with no compiled result
                        // fields produces no block and uses up no number.
                        var resultFieldsInInheritingItemCombination = stat.Container.Items.Values.Where(field => field.StatObjectFieldDefinition.IsCompiled).Where(field => field.StatObjectFieldDefinition.ExportType == ResultFieldTag).ToList();
                        if (resultFieldsInInheritingItemCombination.Any())
                        {
                            streamWriter.WriteLine(string.Format("\n{0} \"{1}_{2}\"", ItemCombinationResultTag, nameItem.StatObjectName, resultNumber++));
                            resultFieldsInInheritingItemCombination.ForEach(delegate (StatObjectField field)
                            {
                                // Same translated-string handling as in the object's own result
                                // block.
                                if (field is TranslatedStringStatObjectField)
                    {
                                    if (field.IsInheritedValueCleared)
                                    {
                                        streamWriter.WriteLine(string.Format("{0} \"{1}\" \"\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName));
                                    }
                                    else if (!field.IsContentEmpty)
                                    {
                                        streamWriter.WriteLine(string.Format("{0} \"{1}\" \"{2}\"", StatObjectFieldCompiler.DataTag, field.StatObjectFieldDefinition.ExportName, field.ValueAsString));
                                    }
                    }
                    else
                    {
                                    StatObjectFieldCompilerFactory<StatObjectFieldCompiler>.Create(field).Compile(streamWriter);
                                }
                            });
                        }
                    }
                );
        }

        #endregion
    }
}
