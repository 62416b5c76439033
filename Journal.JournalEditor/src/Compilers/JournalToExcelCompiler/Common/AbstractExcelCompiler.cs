using System.IO;

using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common
{
  public abstract class AbstractExcelCompiler
  {
    public abstract void Compile(JournalToExcelCompiler root, TextWriter writer);
    public abstract bool Decompile(JournalToExcelCompiler root, string compiledValue);

    /// <summary>
    /// Held as object, so subclasses type-test it before use.
    /// </summary>
    public object Model { get; }

    public AbstractExcelCompiler(AbstractItemViewModel model)
    {
      this.Model = model;
    }
  }
}
