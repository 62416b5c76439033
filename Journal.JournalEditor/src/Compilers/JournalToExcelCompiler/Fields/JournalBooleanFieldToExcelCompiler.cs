using System;
using System.ComponentModel;
using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalBooleanField))]
    public sealed class JournalBooleanFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalBooleanFieldToExcelCompiler(JournalBooleanField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            // If Model is not a boolean field, nothing is written. A true value is written as
            // "True".
            if ((Model as JournalBooleanField) is JournalBooleanField model)
            {
                var value = model.Value;

                writer.Write(Convert.ToString(model.Value));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalBooleanField) is not JournalBooleanField model)
                return false;

            var booleanConverter = new System.ComponentModel.BooleanConverter();

            // IsValid screens the text before conversion. Input such as "yes" returns false and
            // leaves Value untouched, while "false" or "TRUE" parses.
            if (booleanConverter.IsValid(compiledValue))
            {
                if (booleanConverter.ConvertFromString(compiledValue) is bool compiledProperty)
                {
                    model.Value = compiledProperty;
                    return true;
                }
            }

            return false;
        }
    }
}
