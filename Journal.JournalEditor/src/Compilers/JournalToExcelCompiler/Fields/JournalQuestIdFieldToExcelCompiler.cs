using System.IO;
using System.Linq;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    /// <summary>
    /// Writes a quest id and accepts an imported id only if a category of the project's quest
    /// container holds that quest.
    /// </summary>
    [ModelType(typeof(JournalQuestIdField))]
    public sealed class JournalQuestIdFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalQuestIdFieldToExcelCompiler(JournalQuestIdField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalQuestIdField) is JournalQuestIdField model)
            {
                if (model.QuestID is not null)
                    writer.Write(model.QuestID);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalQuestIdField) is JournalQuestIdField model)
            {
                // Any stops at the first category that holds the id, so the cost grows with the
                // number of categories scanned. An id found in several categories is still
                // accepted.
                if (model.Project.QuestContainer.Model.Items.Values.Any(questCategory => questCategory.Container.Items.ContainsKey(compiledValue)))
                {
                    model.QuestID = compiledValue;
                    return true;
                }
            }

            return false;
        }
    }
}
