/*
 * Caches the localization tables of one project, keyed by table name, and loads each table on
 * first request. TryGetTable looks up the cache and, on a miss, builds a table from the field
 * definition, loads it, and stores it only if the load succeeds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats.Definitions.Fields;

namespace Stats.StatsDataModel.Localization
{
    public sealed class TranslatedStringTableContainer
    {
        #region Properties
        public Project.Project Owner { get; }

        /// <summary>
        /// Keys are table names only, so two definitions that share a TableName but differ in
        /// SubCategory both get the table that loaded first.
        /// </summary>
        public Dictionary<string, TranslatedStringTable> TranslatedStringTables { get; } = new Dictionary<string, TranslatedStringTable>();
        #endregion

        #region Constructors

        public TranslatedStringTableContainer(Project.Project owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;
        }
        #endregion

        #region Methods

        public void Clear()
        {
            TranslatedStringTables.Clear();
        }

        public bool TryGetTable(TranslatedStringStatObjectFieldDefinition definition, out TranslatedStringTable translatedStringTable)
        {
            if (definition == null) throw new ArgumentNullException(nameof(definition));

            var tableName = definition.TableName;
            // An empty table name would give a nameless .lsb path, so it is rejected before any
            // lookup.
            if (string.IsNullOrEmpty(tableName)) throw new InvalidDataException(nameof(tableName));

            translatedStringTable = null;
            if (TranslatedStringTables.TryGetValue(tableName, out translatedStringTable))
            {
                return true;
            }

            translatedStringTable = new TranslatedStringTable(this)
            {
                TableName = tableName,
                SubCategory = definition.SubCategory
            };

            // Failed loads are not cached, so a later call for the same table tries the file
            // again.
            if (translatedStringTable.Load())
            {
                TranslatedStringTables.Add(tableName, translatedStringTable);
                return true;
            }

            // Reset so callers never receive a table that failed to load.
            translatedStringTable = null;
            return false;
        }
        #endregion
    }
}
