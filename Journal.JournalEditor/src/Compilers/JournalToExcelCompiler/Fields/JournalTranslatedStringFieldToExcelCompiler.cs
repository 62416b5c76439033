using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalTranslatedStringField))]
    public sealed class JournalTranslatedStringFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalTranslatedStringFieldToExcelCompiler(JournalTranslatedStringField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalTranslatedStringField) is JournalTranslatedStringField model)
            {
                if (model.ReferenceString is not null)
                    writer.Write(model.ReferenceString);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalTranslatedStringField) is JournalTranslatedStringField model)
            {
                // The text is not checked against any translation entry; whatever the cell holds
                // becomes the reference string.
                model.ReferenceString = compiledValue;
                return true;
            }

            return false;
        }
    }
}
