/*
 * Converts a JournalMarkerKeyField's Key to and from a cell; its ModelType attribute lets the
 * factory choose this class for that field type.
 */
using System;
using System.IO;

using BelraLor.Attributes;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Marker;
using Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields.Marker
{
  [ModelType(typeof(JournalMarkerKeyField))]
  public sealed class JournalMarkerKeyFieldToExcelCompiler : AbstractExcelCompiler
  {
    public JournalMarkerKeyFieldToExcelCompiler(JournalMarkerKeyField model)
      : base(model)
    {

    }

    public override void Compile(JournalToExcelCompiler root, TextWriter writer)
    {
      // A null key writes nothing, leaving the cell empty.
      if (Model is JournalMarkerKeyField field && field.Key != null)
        writer.Write(field.Key);
    }

    public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
    {
      // A null or empty cell is rejected and leaves the current key untouched; other text replaces
      // Key verbatim.
      if (String.IsNullOrEmpty(compiledValue))
        return false;

      if (Model is JournalMarkerKeyField field)
      {
        field.Key = compiledValue;
        return true;
      }
      return false;
    }
  }
}
