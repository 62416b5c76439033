/*
 * Builds two autocompletion lists from a stats model: every distinct stat name, and every distinct
 * string value merged with those names. CollectValues appends to both lists and Clear empties
 * them, so calling Clear first keeps a rebuild from adding entries twice.
 */
using System.Collections.Generic;
using System.Linq;
using BelraLor;
using Stats.StatsDataModel.Stats;

namespace Stats.StatsEditor
{
    public class AutoCompletionManager
    {
        public void Clear()
        {
            StringValues.Clear();
            StatNames.Clear();
        }

        public void CollectValues(StatsDataModel.Stats.Stats stats)
        {
            // Deferred query over the non-empty fields of every non-empty stat object; each OfType
            // query below enumerates it again.
            var fields = from stat in stats.Container.NonEmptyStatObjects
                         from field in stat.Container.Items.Values
                         where !field.IsContentEmpty
                         select field;

            IEnumerable<string> stringValues = (from field in fields.OfType<StatsDataModel.Stats.Fields.StringStatObjectField>()
                                                select field.Value);

            IEnumerable<string> translatedstringValues = (from field in fields.OfType<StatsDataModel.Stats.Fields.TranslatedStringStatObjectField>()
                                                          select field.Value);

            IEnumerable<string> nameStats = (from field in fields.OfType<StatsDataModel.Stats.Fields.NameStatObjectField>()
                                             select field.StatObjectName);

            IEnumerable<string> baseClassStats = (from field in fields.OfType<StatsDataModel.Stats.Fields.BaseClassStatObjectField>()
                                                  select field.BaseClassName);

            // collect all names
            (from name in nameStats.Union(baseClassStats)
             select name).ToList().ForEach(name =>
             {
                 StatNames.Add(name);
             });

            // add names also in values when autocomplete will be really fast
            StringValues.AddRange(stringValues.Union(translatedstringValues).Union(StatNames).SortBy(string.Compare));
        }

        public List<string> StringValues { get; } = new List<string>();

        public List<string> StatNames { get; } = new List<string>();
    }
}
