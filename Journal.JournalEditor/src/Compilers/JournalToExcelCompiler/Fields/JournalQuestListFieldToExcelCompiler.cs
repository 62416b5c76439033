using EoCPlugin.JournalDataModel;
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
    [ModelType(typeof(JournalQuestListField))]
    public sealed class JournalQuestListFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalQuestListFieldToExcelCompiler(JournalQuestListField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalQuestListField) is JournalQuestListField model)
            {
                if (model.Quests is not null)
                    writer.Write(string.Join(", ", model.Quests));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalQuestListField) is JournalQuestListField model)
            {
                // Splitting needs the exact ", " separator: "Q1, Q2" gives two ids, while "Q1,Q2"
                // gives one.
                var compiledQuests = compiledValue.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // A cell made only of separators returns true and keeps the current quests.
                if (compiledQuests.Count == 0)
                    return true; // Nil case: no script quests

                // SelectMany flattens the key sets of all categories into one lookup set, so each
                // id needs a single membership check.
                var questSet = new HashSet<string>(
                    model.Project.QuestContainer.Model.Items.Values.SelectMany(
                        (JournalDummyQuestCategory questCategory) => questCategory.Container.Items.Keys
                    )
                );

                // Both lists are cleared before refilling so they stay in step. If every id is
                // unknown, they end up empty while true is still returned.
                model.Model.Strings.Clear();
                model.Quests.Clear();

                foreach (var quest in compiledQuests)
                {
                    if (questSet.Contains(quest))
                    {
                        model.Model.Strings.Add(quest);
                        model.Quests.Add(quest);
                    }
                    else
                        ToolFramework.Instance.MessageService.PostWarningMessage($"[JournalQuestListFieldToExcelCompiler] Not assigning quest {quest} because it does not exist!");
                }

                return true;
            }

            return false;
        }
    }
}
