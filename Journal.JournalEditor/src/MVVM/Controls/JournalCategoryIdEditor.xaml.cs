/*
 * Provides a popup picker that writes a quest category ID into a bound JournalCategoryIdField.
 * Assigning Field rebuilds the choices from the field's project and copies its current ID into
 * SelectedCategory. Opening the popup rebuilds them again, and SetIDCommand writes the chosen ID
 * back and closes the popup.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using BelraLor.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalCategoryIdEditor : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for IsPopupOpen; change it only through the property so the list refresh
        /// and the change notification both run.
        /// </summary>
        private bool m_IsPopupOpen;

        /// <summary>
        /// An event indicating that a property has changed (IsPopupOpen)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register
        (
            nameof(Field),
            typeof(JournalCategoryIdField),
            typeof(JournalCategoryIdEditor),
            new FrameworkPropertyMetadata(null, OnFieldChanged)
        );

        public JournalCategoryIdField Field
        {
            get => (JournalCategoryIdField)GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// Also runs when Field becomes null: the list is then emptied and SelectedCategory keeps
        /// its previous value.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is JournalCategoryIdEditor editor))
                return;

            editor.RefreshAvailableCategoryIds();

            if (e.NewValue != null)
                editor.SelectedCategory = editor.Field.CategoryID;
        }

        public static readonly DependencyProperty SelectedCategoryProperty = DependencyProperty.Register
        (
            nameof(SelectedCategory),
            typeof(string),
            typeof(JournalCategoryIdEditor),
            new FrameworkPropertyMetadata(string.Empty)
        );

        public string SelectedCategory
        {
            get => (string)GetValue(SelectedCategoryProperty);
            set => SetValue(SelectedCategoryProperty, value);
        }

        public ObservableCollection<string> AvailableCategories { get; }

        public bool IsPopupOpen
        {
            get => m_IsPopupOpen;
            set
            {
                // Writes of an unchanged value are ignored; the list is refreshed before
                // PropertyChanged fires, so it is already filled when listeners see the popup
                // open.
                if (m_IsPopupOpen != value)
                {
                    m_IsPopupOpen = value;
                    OnIsPopupOpenChanged();
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsPopupOpen)));
                }
            }
        }

        public ICommand SetIDCommand
        {
            get => new DelegateCommand(
                obj =>
                {
                    // A non-string parameter or a missing field leaves everything unchanged; a
                    // parameter of "Main" sets CategoryID to "Main" and closes the popup.
                    if (!(obj is string id) || Field == null)
                    {
                        return;
                    }

                    Field.CategoryID = id;
                    IsPopupOpen = false;
                });
        }

        public JournalCategoryIdEditor()
        {
            AvailableCategories = new ObservableCollection<string>();

            InitializeComponent();
            // Bindings in the control's XAML that name no source resolve against this control's
            // own properties.
            DataContext = this;
        }

        private void RefreshAvailableCategoryIds()
        {
            AvailableCategories.Clear();

            if (Field == null)
                return;

            // Adds the Key of each category's CategoryID in container order, without removing
            // duplicates.
            Field.Project.QuestCategoryContainer.Items.Select
            (
                category => category.CategoryID
            ).ToList().ForEach
            (
                categoryId => AvailableCategories.Add(categoryId.Key)
            );
        }

        private void OnIsPopupOpenChanged()
        {
            if (IsPopupOpen)
                RefreshAvailableCategoryIds();
        }
    }
}
