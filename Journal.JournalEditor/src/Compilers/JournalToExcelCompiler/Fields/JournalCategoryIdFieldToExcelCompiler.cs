using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalCategoryIdField))]
    public sealed class JournalCategoryIdFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalCategoryIdFieldToExcelCompiler(JournalCategoryIdField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalCategoryIdField) is JournalCategoryIdField model)
            {
                if (model.CategoryID is not null)
                    writer.Write(model.CategoryID);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalCategoryIdField) is JournalCategoryIdField model)
            {
                // Checking the container keys makes an unknown id return false instead of being
                // stored.
                if (model.Project.QuestCategoryContainer.Model.Items.ContainsKey(compiledValue))
                {
                    model.CategoryID = compiledValue;
                    return true;
                }
            }

            return false;
        }
    }
}
