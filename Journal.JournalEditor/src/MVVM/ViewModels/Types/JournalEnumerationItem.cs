/*
 * An immutable pair of an unsigned numeric value and its display name, both set in the
 * constructor.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Types
{
    public sealed class JournalEnumerationItem
    {
        public JournalEnumerationItem(uint value, string name)
        {
            Value = value;
            Name = name;
        }

        public uint Value { get; }
        public string Name { get; }
    }
}
