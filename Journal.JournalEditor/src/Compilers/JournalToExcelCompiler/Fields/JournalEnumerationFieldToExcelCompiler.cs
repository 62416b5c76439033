using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    using System.IO;
    using System.Linq;
    using MVVM.ViewModels.Fields;

    [ModelType(typeof(JournalEnumerationField))]
    public sealed class JournalEnumerationFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalEnumerationFieldToExcelCompiler(JournalEnumerationField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalEnumerationField) is JournalEnumerationField model)
            {
                if (model.Model.Enumeration.TryGetValue(model.Value, out string compiledResult))
                    writer.Write(compiledResult);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalEnumerationField) is JournalEnumerationField model)
            {
                // Names must match exactly. No match gives null, so false is returned.
                // SingleOrDefault throws if two items share the name.
                if ((model.Enumeration.SingleOrDefault(enumerationItem => enumerationItem.Name == compiledValue))?.Value is uint value)
                {
                    model.Value = value;
                    return true;
                }
            }

            return false;
        }
    }
}
