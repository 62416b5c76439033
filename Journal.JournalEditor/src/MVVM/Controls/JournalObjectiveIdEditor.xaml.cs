/*
 * Lets the user pick an objective ID for a bound JournalObjectiveIdField from the objectives in
 * that field's project. Assigning Field rebuilds AvailableObjectives and seeds SelectedObjective
 * from the field's ObjectiveID. Opening the popup rebuilds the list again, so objectives added
 * since then are offered. SetIDCommand stores the chosen string in Field.ObjectiveID and closes
 * the popup.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
using BelraLor.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalObjectiveIdEditor : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Dependency Properties

        public JournalObjectiveIdField Field
        {
            get { return (JournalObjectiveIdField)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register("Field",
                typeof(JournalObjectiveIdField),
                typeof(JournalObjectiveIdEditor),
                new FrameworkPropertyMetadata((JournalObjectiveIdField)null, new PropertyChangedCallback(OnFieldChanged)));

        /// <summary>
        /// Called for every Field change, null included. The refresh happens first, so a null Field
        /// leaves the list empty.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            JournalObjectiveIdEditor view = sender as JournalObjectiveIdEditor;
            if (view == null) return;

            view.RefreshAvailableObjectiveIds();

            // Update selected objective
            if (view.Field != null && e.NewValue != null)
            {
                // The only place SelectedObjective is set here, so clearing Field leaves the old
                // ID in place.
                view.SelectedObjective = view.Field.ObjectiveID;
            }
        }

        /// <summary>
        /// No change callback is registered, so writing it never reaches Field.ObjectiveID.
        /// SetIDCommand does not refresh it either.
        /// </summary>
        public string SelectedObjective
        {
            get { return (string)GetValue(SelectedObjectiveProperty); }
            set { SetValue(SelectedObjectiveProperty, value); }
        }

        public static readonly DependencyProperty SelectedObjectiveProperty =
            DependencyProperty.Register("SelectedObjective",
                typeof(string),
                typeof(JournalObjectiveIdEditor),
                new FrameworkPropertyMetadata(string.Empty));

        #endregion

        #region Properties

        public ObservableCollection<string> AvailableObjectives { get; private set; }

        private bool m_IsPopupOpen = false;
        /// <summary>
        /// Uses INotifyPropertyChanged instead of a dependency property. A same-value assignment
        /// raises nothing and triggers no refresh.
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

                    // Called ahead of PropertyChanged, so the list is current by the time
                    // listeners learn the popup opened.
                    OnIsPopupOpenChanged();

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPopupOpen"));
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Every read returns a fresh DelegateCommand. The parameter must be a string and Field
        /// must be set; otherwise nothing changes and the popup stays open.
        /// </summary>
        public ICommand SetIDCommand
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    var objectiveId = obj as string;
                    if (Field != null && objectiveId != null)
                    {
                        Field.ObjectiveID = objectiveId;
                        this.IsPopupOpen = false;
                    }
                });
            }
        }

        #endregion

        public JournalObjectiveIdEditor()
        {
            this.AvailableObjectives = new ObservableCollection<string>();

            this.InitializeComponent();

            // Makes source-less bindings in the control's markup resolve against the control
            // itself.
            this.DataContext = this;
        }

        /// <summary>
        /// Empties the list, then appends the Key of each item's ObjectiveID in container order,
        /// duplicates included. Items keyed "O1", "O2" and "O1" give ["O1", "O2", "O1"].
        /// </summary>
        private void RefreshAvailableObjectiveIds()
        {
            this.AvailableObjectives.Clear();
            if (this.Field != null)
            {
                this.Field.Project.ObjectiveContainer.Items
                    .Select(objective => objective.ObjectiveID)
                    .ToList()
                    .ForEach(objectiveId =>
                    {
                        this.AvailableObjectives.Add(objectiveId.Key);
                    });
            }
        }

        /// <summary>
        /// Opening refreshes the list; closing does not.
        /// </summary>
        private void OnIsPopupOpenChanged()
        {
            if (this.IsPopupOpen)
            {
                this.RefreshAvailableObjectiveIds();
            }
        }
    }
}
