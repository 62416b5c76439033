/*
 * Lets the user pick a marker ID from a popup and stores it in the bound JournalMarkerIdField. A
 * new Field fills AvailableMarkers from its project's marker container and mirrors its MarkerID
 * into SelectedMarker. Each opening of the popup reloads the list, and SetIDCommand stores the
 * picked ID and closes the popup.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Marker;
using BelraLor.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalMarkerIdEditor : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Holds the popup state; writes go through IsPopupOpen so that the list reload and the
        /// change notification are not skipped.
        /// </summary>
        private bool m_IsPopupOpen;

        /// <summary>
        /// An event indicating that a property has changed (IsPopupOpen)
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register
        (
            nameof(Field),
            typeof(JournalMarkerIdField),
            typeof(JournalMarkerIdEditor),
            new FrameworkPropertyMetadata(null, OnFieldChanged)
        );

        public JournalMarkerIdField Field
        {
            get => (JournalMarkerIdField)GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// Called for every Field change; with a null field the reload leaves AvailableMarkers
        /// empty and SelectedMarker keeps its old text.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (!(sender is JournalMarkerIdEditor editor))
                return;

            editor.RefreshAvailableMarkerIds();

            if (e.NewValue != null)
                editor.SelectedMarker = editor.Field.MarkerID;
        }

        public static readonly DependencyProperty SelectedMarkerProperty = DependencyProperty.Register
        (
            nameof(SelectedMarker),
            typeof(string),
            typeof(JournalMarkerIdEditor),
            new FrameworkPropertyMetadata(string.Empty)
        );

        public string SelectedMarker
        {
            get => (string)GetValue(SelectedMarkerProperty);
            set => SetValue(SelectedMarkerProperty, value);
        }

        public ObservableCollection<string> AvailableMarkers { get; }

        public bool IsPopupOpen
        {
            get => m_IsPopupOpen;
            set
            {
                // Only a real change acts: opening triggers the reload first and then
                // PropertyChanged, while closing just notifies.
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
                    // Ignores parameters that are not strings and does nothing while no field is
                    // bound; otherwise a parameter of "M1" becomes Field.MarkerID and the popup
                    // closes.
                    if (!(obj is string id) || Field == null)
                    {
                        return;
                    }

                    Field.MarkerID = id;
                    IsPopupOpen = false;
                });
        }

        public JournalMarkerIdEditor()
        {
            AvailableMarkers = new ObservableCollection<string>();

            InitializeComponent();
            // The control serves as its own data context, so bindings in its XAML that name no
            // source reach these properties.
            DataContext = this;
        }

        private void RefreshAvailableMarkerIds()
        {
            AvailableMarkers.Clear();

            if (Field == null)
                return;

            // Projects each marker to the Key of its MarkerID in container order; duplicates are
            // kept, and an empty container yields an empty list.
            Field.Project.MarkerContainer.Items.Select
            (
                marker => marker.MarkerID
            ).ToList().ForEach
            (
                markerId => AvailableMarkers.Add(markerId.Key)
            );
        }

        private void OnIsPopupOpenChanged()
        {
            if (IsPopupOpen)
                RefreshAvailableMarkerIds();
        }
    }
}
