/*
 * Defines a base for row filters that each test one reflected property of journal item view
 * models, keeping the owning filter container and raising change notifications for bindings.
 */
namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering
{
    using System.ComponentModel;
    using System.Reflection;
    using System.Runtime.CompilerServices;
    using global::Journal.JournalEditor.MVVM.ViewModels.Journal;

    public abstract class JournalDGAbstractFilter : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public JournalDGFilterContainer Owner { get; }
        public PropertyInfo PropertyInfo { get; }
        /// <summary>
        /// Read through PropertyInfo on each access, so it throws if the constructor was given a
        /// null property.
        /// </summary>
        public string PropertyName { get { return this.PropertyInfo.Name; } }

        public JournalDGAbstractFilter( JournalDGFilterContainer owner, PropertyInfo propertyInfo )
        {
            this.Owner = owner;
            this.PropertyInfo = propertyInfo;
        }

        public abstract bool Filter( AbstractJournalItemViewModel item );

        /// <summary>
        /// CallerMemberName fills in the calling member's name, so property setters can call this
        /// with no argument.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName]string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
