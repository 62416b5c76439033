using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;
using AlnoTix;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalMarkerListField))]
    public sealed class JournalMarkerListFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalMarkerListFieldToExcelCompiler(JournalMarkerListField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalMarkerListField) is JournalMarkerListField model)
            {
                if (model.Markers is not null)
                    writer.Write(string.Join(", ", model.Markers));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalMarkerListField) is JournalMarkerListField model)
            {
                // The separator is exactly ", ". So "A, B" gives two ids, but "A,B" stays one id
                // and is dropped unless that exact key exists.
                var compiledMarkers = compiledValue.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // A cell such as ", " splits into nothing, so true is returned and the current
                // markers stay as they are.
                if (compiledMarkers.Count == 0)
                    return true; // Nil case: no script markers

                var markerSet = new HashSet<string>(model.Project.MarkerContainer.Model.Items.Keys);

                // Both lists are cleared and refilled together so they stay in step. If every id
                // is unknown, they end up empty but true is still returned. An id given twice is
                // added twice.
                model.Model.Strings.Clear();
                model.Markers.Clear();

                foreach (var marker in compiledMarkers)
                {
                    if (markerSet.Contains(marker))
                    {
                        model.Model.Strings.Add(marker);
                        model.Markers.Add(marker);
                    }
                    else
                        ToolFramework.Instance.MessageService.PostWarningMessage($"[JournalMarkerListFieldToExcelCompiler] Not assigning marker {marker} because it does not exist!");
                }

                return true;
            }

            return false;
        }
    }
}
