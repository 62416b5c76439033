/*
 * Writes one declaration block per export type for a stats definition. Compile keeps the object
 * definitions that are marked for compilation and have a non-blank ExportType, and groups them by
 * ExportType. For each group it writes a header line, an extra fixed type field for SkillData and
 * StatusData, the merged field lines produced through FieldDefinitionCompilerFactory, and then a
 * blank line that separates blocks.
 */
#region References

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Stats.StatsCompiler.Definition.Field;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;

#endregion

namespace Stats.StatsCompiler.Definition
{
    #region Classes

    public sealed class StatsDefinitionCompiler
    {
        #region Fields

        /// <summary>
        /// Header prefix for each block, for example modifier type "SkillData".
        /// </summary>
        private const string Tag = "modifier type";

        private const string ModifierTag = "modifier";

        private readonly StatsDefinition m_StatsDefinition;

        #endregion

        #region Constructors and Destructors

        public StatsDefinitionCompiler(StatsDefinition statsDefinition)
        {
            if (statsDefinition == null)
            {
                throw new ArgumentNullException("statsDefinition");
            }

            m_StatsDefinition = statsDefinition;
        }

        #endregion

        #region Public Methods

        public void Compile(StreamWriter streamWriter)
        {
            // Definitions with a blank ExportType are dropped, so they never produce a block.
            IEnumerable<IGrouping<string, StatObjectDefinition>> statObjectDefinitions =
                m_StatsDefinition.Container.Items.Values.Where(
                    definition => definition.ShouldBeCompiled && !string.IsNullOrWhiteSpace(definition.ExportType))
                    .ToList()
                    .GroupBy(definition => definition.ExportType, definition => definition);

            foreach (IGrouping<string, StatObjectDefinition> statObjectDefinition in statObjectDefinitions)
            {
                string exportTypeName = statObjectDefinition.Key;

                streamWriter.WriteLine(string.Format("{0} \"{1}\"", Tag, exportTypeName));

                // These two export types get an extra leading field line that no field definition
                // supplies.
                if (exportTypeName == "SkillData")
                {
                    streamWriter.WriteLine(string.Format("{0} \"SkillType\",\"FixedString\"", ModifierTag));
                }

                if (exportTypeName == "StatusData")
                {
                    streamWriter.WriteLine(string.Format("{0} \"StatusType\",\"FixedString\"", ModifierTag));
                }

                // Non-internal fields from every definition in the group are merged. When two
                // fields share an ExportName, Distinct keeps the first one met, and ordering by
                // Index then fixes the output order. Creating a new factory for each field still
                // uses the single static type map.
                statObjectDefinition.SelectMany(
                    definition => definition.Container.Items.Values.Where(fieldDefinition => !fieldDefinition.IsInternal))
                                    .Distinct(new FieldDefinitionExportNameComparator())
                                    .OrderBy(fieldDefinition => fieldDefinition.Index)
                                    .ToList()
                                    .ForEach(
                                        fieldDefinition =>
                                            new FieldDefinitionCompilerFactory().Create(fieldDefinition)
                                                                                .Compile(streamWriter));

                streamWriter.WriteLine();
            }
        }

        #endregion

        /// <summary>
        /// Treats field definitions as equal when their export names match; a null ExportName makes
        /// GetHashCode throw NullReferenceException.
        /// </summary>
        public sealed class FieldDefinitionExportNameComparator :
            IEqualityComparer<StatObjectFieldDefinition>
        {
            #region Public Methods and Operators

            public bool Equals(StatObjectFieldDefinition x, StatObjectFieldDefinition y)
            {
                return x.ExportName == y.ExportName;
            }

            public int GetHashCode(StatObjectFieldDefinition fieldDefinition)
            {
                return fieldDefinition.ExportName.GetHashCode();
            }

            #endregion
        }
    }

    #endregion
}
