using System;
using System.ComponentModel;
using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalIntegerField))]
    public sealed class JournalIntegerFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalIntegerFieldToExcelCompiler(JournalIntegerField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalIntegerField) is JournalIntegerField model)
            {
                var value = model.Value;

                writer.Write(Convert.ToString(model.Value));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            // An empty cell means no change; it does not mean zero.
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalIntegerField) is not JournalIntegerField model)
                return false;

            var int32Converter = new System.ComponentModel.Int32Converter();

            // IsValid rejects text that is not an Int32, so "12.5" or "3000000000" returns false.
            // The text "42" sets Value to 42.
            if(int32Converter.IsValid(compiledValue))
            {
                if (int32Converter.ConvertFromString(compiledValue) is int compiledProperty)
                {
                    model.Value = compiledProperty;
                    return true;
                }
            }

            return false;
        }
    }
}
