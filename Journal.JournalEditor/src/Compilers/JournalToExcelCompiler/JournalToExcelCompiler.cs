using Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common;
using Journal.JournalEditor.MVVM.ViewModels;
using System.IO;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler
{
    /// <summary>
    /// The root node within the JournalToExcelCompiler compiler
    /// </summary>
    public sealed class JournalToExcelCompiler
    {
        /// <summary>
        /// Wraps one item; the factory picks the compiler that matches the item's type.
        /// </summary>
        public JournalToExcelCompiler(AbstractItemViewModel item)
        {
            Item    = item;
            Factory = new JournalToExcelCompilerFactory();
        }

        public void Compile(TextWriter writer)
        {
            // Items the factory has no compiler for write nothing.
            Factory.Create(Item)?.Compile(this, writer);
        }

        public bool Decompile(string compiledValue)
        {
            return Factory.Create(Item)?.Decompile(this, compiledValue) == true;
        }

        private AbstractItemViewModel Item    { get; }

        public JournalToExcelCompilerFactory Factory { get; }
    }
}
