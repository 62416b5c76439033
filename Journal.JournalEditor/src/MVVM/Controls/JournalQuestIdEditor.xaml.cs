/*
 * Lets the user pick a quest ID for a bound JournalQuestIdField from the quests in the project's
 * OverviewQuestContainer. Setting Field rebuilds AvailableQuests and copies the field's QuestID
 * into SelectedQuest. Opening the popup rebuilds the list again, so newly added quests are listed.
 * SetIDCommand writes the chosen string to Field.QuestID and closes the popup.
 */
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using BelraLor.Commands;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.Controls
{
    public partial class JournalQuestIdEditor : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        #region Dependency Properties

        public JournalQuestIdField Field
        {
            get { return (JournalQuestIdField)GetValue(FieldProperty); }
            set { SetValue(FieldProperty, value); }
        }

        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register("Field",
                typeof(JournalQuestIdField),
                typeof(JournalQuestIdEditor),
                new FrameworkPropertyMetadata((JournalQuestIdField)null, new PropertyChangedCallback(OnFieldChanged)));

        /// <summary>
        /// Fires on every Field change, even to null. The refresh runs first, so a null Field
        /// leaves the list empty.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            JournalQuestIdEditor view = sender as JournalQuestIdEditor;
            if (view == null) return;

            view.RefreshAvailableQuestIds();

            // Update selected quest
            if (view.Field != null && e.NewValue != null)
            {
                // Only assigned here, so SelectedQuest keeps the previous quest's ID when Field is
                // cleared.
                view.SelectedQuest = view.Field.QuestID;
            }
        }

        /// <summary>
        /// Without a change callback, setting it leaves Field.QuestID untouched. SetIDCommand does
        /// not update it.
        /// </summary>
        public string SelectedQuest
        {
            get { return (string)GetValue(SelectedQuestProperty); }
            set { SetValue(SelectedQuestProperty, value); }
        }

        public static readonly DependencyProperty SelectedQuestProperty =
            DependencyProperty.Register("SelectedQuest",
                typeof(string),
                typeof(JournalQuestIdEditor),
                new FrameworkPropertyMetadata(string.Empty));

        #endregion

        #region Properties

        public ObservableCollection<string> AvailableQuests { get; private set; }

        private bool m_IsPopupOpen = false;
        /// <summary>
        /// Notified through INotifyPropertyChanged rather than as a dependency property. Setting
        /// the same value is ignored.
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

                    // Precedes PropertyChanged, so listeners reacting to the popup opening find
                    // the list already rebuilt.
                    OnIsPopupOpenChanged();

                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsPopupOpen"));
                }
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// A new DelegateCommand is made on each read. It acts only when the parameter is a string
        /// and Field is set; otherwise the popup stays open.
        /// </summary>
        public ICommand SetIDCommand
        {
            get
            {
                return new DelegateCommand((obj) =>
                {
                    var questId = obj as string;
                    if (Field != null && questId != null)
                    {
                        Field.QuestID = questId;
                        this.IsPopupOpen = false;
                    }
                });
            }
        }

        #endregion

        public JournalQuestIdEditor()
        {
            this.AvailableQuests = new ObservableCollection<string>();

            this.InitializeComponent();

            // Bindings with no explicit source resolve against this control.
            this.DataContext = this;
        }

        /// <summary>
        /// Clears the list, then passes each quest's Id to AddAvailableQuest in container order.
        /// </summary>
        private void RefreshAvailableQuestIds()
        {
            this.AvailableQuests.Clear();
            if (this.Field != null)
            {
                this.Field.Project.OverviewQuestContainer.Items
                    .Select(quest => quest.Id)
                    .ToList()
                    .ForEach(questId =>
                    {
                        this.AddAvailableQuest(questId);
                    });
            }
        }

        /// <summary>
        /// Skips null Ids, so quests with Ids "Q1", null and "Q2" produce ["Q1", "Q2"]. Duplicate
        /// keys are still added.
        /// </summary>
        private void AddAvailableQuest(JournalQuestKeyField questId)
        {
            if (questId != null)
            {
                this.AvailableQuests.Add(questId.Key);
            }
        }

        /// <summary>
        /// Refreshes only when the popup opens, not when it closes.
        /// </summary>
        private void OnIsPopupOpenChanged()
        {
            if (this.IsPopupOpen)
            {
                this.RefreshAvailableQuestIds();
            }
        }
    }
}
