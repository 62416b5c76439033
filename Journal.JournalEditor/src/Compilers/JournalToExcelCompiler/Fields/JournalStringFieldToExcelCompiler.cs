using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalStringField))]
    public sealed class JournalStringFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalStringFieldToExcelCompiler(JournalStringField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalStringField) is JournalStringField model)
            {
                if (model.Value is not null)
                    writer.Write(model.Value);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalStringField) is JournalStringField model)
            {
                // Text made only of whitespace counts as non-empty and is stored unchanged.
                model.Value = compiledValue;
                return true;
            }

            return false;
        }
    }
}
