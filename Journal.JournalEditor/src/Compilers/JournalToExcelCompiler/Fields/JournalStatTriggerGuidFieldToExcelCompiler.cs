using System;
using System.IO;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;
using EoCPlugin;
using AlnoTix;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalStatTriggerGuidField))]
    public sealed class JournalStatTriggerGuidFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalStatTriggerGuidFieldToExcelCompiler(JournalStatTriggerGuidField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalStatTriggerGuidField) is JournalStatTriggerGuidField model)
            {
                if (model.StatTriggerGuid is not null)
                    writer.Write(model.StatTriggerGuid);
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalStatTriggerGuidField) is JournalStatTriggerGuidField model)
            {
                var triggerGuid = Guid.Empty;

                // Guid.TryParse accepts forms with or without braces and hyphens. Text that is not
                // a GUID fails here, before any registry lookup.
                if (Guid.TryParse(compiledValue, out triggerGuid))
                {
                    var objectRef = EntityRegistry.Instance.GetObject(triggerGuid); // Validate that the specified GUID exists

                    if (objectRef is MEoCTrigger triggerRef)
                    {
                        if (triggerRef.TriggerType is EoCPlugin.ETriggerType.StatsArea) // Validate that the GUID is for an object with Stat Trigger type
                        {
                            // The cell text is stored as typed rather than in the parsed GUID's
                            // standard form, so a braced or uppercase id keeps that spelling.
                            model.StatTriggerGuid = compiledValue;
                            return true;
                        }
                    }
                }
            }

            return false;
        }
    }
}
