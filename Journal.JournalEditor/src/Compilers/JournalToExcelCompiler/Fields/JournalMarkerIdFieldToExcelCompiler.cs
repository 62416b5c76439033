using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalMarkerIdField))]
    public sealed class JournalMarkerIdFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalMarkerIdFieldToExcelCompiler(JournalMarkerIdField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalMarkerIdField) is JournalMarkerIdField model)
            {
                if (model.MarkerID is not null)
                    writer.Write(model.MarkerID);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalMarkerIdField) is JournalMarkerIdField model)
            {
                // Checking the container keys keeps an imported cell from naming a marker the
                // project lacks.
                if (model.Project.MarkerContainer.Model.Items.ContainsKey(compiledValue))
                {
                    model.MarkerID = compiledValue;
                    return true;
                }
            }

            return false;
        }
    }
}
