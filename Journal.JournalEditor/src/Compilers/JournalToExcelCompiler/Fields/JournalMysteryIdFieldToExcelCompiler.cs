using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalMysteryIdField))]
    public sealed class JournalMysteryIdFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalMysteryIdFieldToExcelCompiler(JournalMysteryIdField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalMysteryIdField) is JournalMysteryIdField model)
            {
                if (model.MysteryID is not null)
                    writer.Write(model.MysteryID);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalMysteryIdField) is JournalMysteryIdField model)
            {
                // An id missing from the container is rejected rather than stored.
                if (model.Project.MysteryContainer.Model.Items.ContainsKey(compiledValue))
                {
                    model.MysteryID = compiledValue;
                    return true;
                }
            }

            return false;
        }
    }
}
