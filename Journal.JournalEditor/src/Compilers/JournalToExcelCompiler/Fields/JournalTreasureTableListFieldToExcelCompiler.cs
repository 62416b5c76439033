using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;
using AlnoTix;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalTreasureTableListField))]
    public sealed class JournalTreasureTableListFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalTreasureTableListFieldToExcelCompiler(JournalTreasureTableListField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalTreasureTableListField) is JournalTreasureTableListField model)
            {
                if (model.TreasureTables is not null)
                    writer.Write(string.Join(", ", model.TreasureTables));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalTreasureTableListField) is JournalTreasureTableListField model)
            {
                // "T1, T2" gives two names. "T1,T2" stays a single name and is dropped unless that
                // exact table exists.
                var compiledTreasures = compiledValue.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // A cell of separators only yields zero names, so true is returned and the current
                // tables stay.
                if (compiledTreasures.Count == 0)
                    return true; // Nil case: no script treasures

                // The empty set is passed to FetchTreasureTables and then used for every
                // membership check.
                var treasureSet = new HashSet<string>();
                EoCPlugin.MTreasureTableManager.FetchTreasureTables(treasureSet);

                // Clearing both lists first makes the import replace them rather than append to
                // them. If no name is known, the lists end up empty but true is still returned.
                model.Model.Strings.Clear();
                model.TreasureTables.Clear();

                foreach (var treasure in compiledTreasures)
                {
                    if (treasureSet.Contains(treasure))
                    {
                        model.Model.Strings.Add(treasure);
                        model.TreasureTables.Add(treasure);
                    }
                    else
                        ToolFramework.Instance.MessageService.PostWarningMessage($"[JournalTreasureTableListFieldToExcelCompiler] Not assigning treasure table {treasure} because it does not exist!");
                }

                return true;
            }

            return false;
        }
    }
}
