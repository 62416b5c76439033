using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalObjectiveIdField))]
    public sealed class JournalObjectiveIdFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalObjectiveIdFieldToExcelCompiler(JournalObjectiveIdField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalObjectiveIdField) is JournalObjectiveIdField model)
            {
                if (model.ObjectiveID is not null)
                    writer.Write(model.ObjectiveID);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalObjectiveIdField) is JournalObjectiveIdField model)
            {
                // The key check keeps an imported objective id tied to an objective in the
                // project.
                if (model.Project.ObjectiveContainer.Model.Items.ContainsKey(compiledValue))
                {
                    model.ObjectiveID = compiledValue;
                    return true;
                }
            }

            return false;
        }
    }
}
