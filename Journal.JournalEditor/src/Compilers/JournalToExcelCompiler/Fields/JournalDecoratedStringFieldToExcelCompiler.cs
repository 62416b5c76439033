using System.IO;
using Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalDecoratedStringField))]
    public sealed class JournalDecoratedStringFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalDecoratedStringFieldToExcelCompiler(JournalDecoratedStringField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalDecoratedStringField) is JournalDecoratedStringField model)
            {
                if (model.DecoratedString is not null)
                    writer.Write(model.DecoratedString);
            }
        }

        /// <summary>
        /// Returning true makes callers see this column as imported, although DecoratedString keeps
        /// its current value.
        /// </summary>
        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            return true;
        }
    }
}
