using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalTranslatedStringKeyField))]
    public sealed class JournalTranslatedStringKeyFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalTranslatedStringKeyFieldToExcelCompiler(JournalTranslatedStringKeyField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalTranslatedStringKeyField) is JournalTranslatedStringKeyField model)
            {
                if (model.Value is not null)
                    writer.Write(model.Value);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalTranslatedStringKeyField) is JournalTranslatedStringKeyField model)
            {
                // The key is not looked up before assignment, so import succeeds for any non-empty
                // text.
                model.Value = compiledValue;
                return true;
            }

            return false;
        }
    }
}
