/*
 * Lets the user pick a mystery ID for a bound JournalMysteryIdField from the mysteries in that
 * field's project. Setting Field rebuilds AvailableMysteries and copies the field's MysteryID into
 * SelectedMystery. Opening the popup rebuilds the list again, so mysteries added in the meantime
 * appear. SetIDCommand writes the chosen string to Field.MysteryID and closes the popup.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Mystery;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;
using BelraLor.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalMysteryIdEditor : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Dependency Properties

        public JournalMysteryIdField Field
        {
            get { return (JournalMysteryIdField)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register("Field",
                typeof(JournalMysteryIdField),
                typeof(JournalMysteryIdEditor),
                new FrameworkPropertyMetadata((JournalMysteryIdField)null, new PropertyChangedCallback(OnFieldChanged)));

        /// <summary>
        /// Runs on every Field change, including a change to null. The list is rebuilt first, so a
        /// null Field leaves it empty.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            JournalMysteryIdEditor view = sender as JournalMysteryIdEditor;
            if (view == null) return;

            view.RefreshAvailableMysteryIds();

            // Update selected mystery
            if (view.Field != null && e.NewValue != null)
            {
                // SelectedMystery is only copied here, so when Field becomes null it keeps the
                // previous field's ID.
                view.SelectedMystery = view.Field.MysteryID;
            }
        }

        /// <summary>
        /// Has no change callback, so assigning it does not touch Field.MysteryID. SetIDCommand
        /// does not update it either.
        /// </summary>
        public string SelectedMystery
        {
            get { return (string)GetValue(SelectedMysteryProperty); }
            set { SetValue(SelectedMysteryProperty, value); }
        }

        public static readonly DependencyProperty SelectedMysteryProperty =
            DependencyProperty.Register("SelectedMystery",
                typeof(string),
                typeof(JournalMysteryIdEditor),
                new FrameworkPropertyMetadata(string.Empty));

        #endregion

        #region Properties

        public ObservableCollection<string> AvailableMysteries { get; private set; }

        private bool m_IsPopupOpen = false;
        /// <summary>
        /// Change notification goes through INotifyPropertyChanged, not a dependency property.
        /// Assigning the current value does nothing.
        /// </summary>
        public bool IsPopupOpen
        {
            get
            {
                return m_IsPopupOpen;
            }
            set
            {
                if (m_IsPopupOpen != value)
                {
                    m_IsPopupOpen = value;

                    // Runs before PropertyChanged, so the list is already rebuilt when listeners
                    // see the popup open.
                    OnIsPopupOpenChanged();

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPopupOpen"));
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Each read builds a new DelegateCommand. A non-string parameter or a missing Field makes
        /// it do nothing and leaves the popup open.
        /// </summary>
        public ICommand SetIDCommand
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    var mysteryId = obj as string;
                    if (Field != null && mysteryId != null)
                    {
                        Field.MysteryID = mysteryId;
                        this.IsPopupOpen = false;
                    }
                });
            }
        }

        #endregion

        public JournalMysteryIdEditor()
        {
            this.AvailableMysteries = new ObservableCollection<string>();

            this.InitializeComponent();

            // Bindings without an explicit source resolve against this control's own properties.
            this.DataContext = this;
        }

        /// <summary>
        /// Clears the list, then adds the Key of each item's MysteryID in container order, keeping
        /// duplicates. Items keyed "A" and "B" give ["A", "B"].
        /// </summary>
        private void RefreshAvailableMysteryIds()
        {
            this.AvailableMysteries.Clear();
            if (this.Field != null)
            {
                this.Field.Project.MysteryContainer.Items
                    .Select(mystery => mystery.MysteryID)
                    .ToList()
                    .ForEach(mysteryId => 
                    { 
                        this.AvailableMysteries.Add(mysteryId.Key); 
                    });
            }
        }

        /// <summary>
        /// Only opening triggers a refresh; closing leaves the list as it was.
        /// </summary>
        private void OnIsPopupOpenChanged()
        {
            if (this.IsPopupOpen)
            {
                this.RefreshAvailableMysteryIds();
            }
        }
    }
}
