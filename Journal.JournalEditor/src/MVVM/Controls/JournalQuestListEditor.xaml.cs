/*
 * Lets the user move quest names between a pool of all quests in the project and the quests
 * assigned to one field, keeping the field's data-model strings, its Quests view-model list and
 * the AvailableQuests pool in step. Valid names are gathered across every quest category.
 * Assigning a field rebuilds the pool as those names minus the ones already assigned. The assign
 * and unassign commands handle a list of selected names. The commit command works out the
 * difference from a whole new list and routes it through the same two methods, which report
 * mismatches as warnings.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Commands;
using AlnoTix;
using ListBox = System.Windows.Controls.ListBox;

namespace Journal.JournalEditor.MVVM.Controls
{
    /// <summary>
    /// Interaktionslogik für JournalQuestListEditor.xaml
    /// </summary>
    public partial class JournalQuestListEditor : UserControl
    {
        /// <summary>
        /// The change callback makes each new Field value refill the quest lists.
        /// </summary>
        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register(nameof(Field), typeof(JournalQuestListField), typeof(JournalQuestListEditor), new FrameworkPropertyMetadata(null, OnFieldChanged));
        
        public JournalQuestListField Field
        {
            get => (JournalQuestListField) GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// The three calls run in this order: collect the valid names, copy them into the pool,
        /// then take out the assigned ones. With quests {Q1,Q2} and Field.Quests {Q2}, the pool
        /// ends as {Q1}.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var questEditor = sender as JournalQuestListEditor;
            if(questEditor == null)
                return;
            
            questEditor.FetchExistingQuests();
            questEditor.ResetAvailableList();
            questEditor.RemoveAssignedQuestsFromAvailable();
        }

        public List<string> ExistingQuests { get; }
        
        public ObservableCollection<string> AvailableQuests { get; }
        /// <summary>
        /// The selected items are copied before ForEach, so AssignQuest may change the collections
        /// they came from. A parameter that is not an IList does nothing.
        /// </summary>
        public ICommand AssignCommand => new DelegateCommand(obj => (obj as IList)?.Cast<string>().ToList()?.ForEach(AssignQuest));
        public ICommand UnassignCommand => new DelegateCommand(obj => (obj as IList)?.Cast<string>().ToList()?.ForEach(UnassignQuest));

        /// <summary>
        /// The incoming list is compared with the model strings. Names it lacks are unassigned;
        /// names it adds are assigned only when some category defines them. Set operations collapse
        /// duplicate input names.
        /// </summary>
        public ICommand CommitChangesCommand => new DelegateCommand(obj =>
        {
            if(Field == null)
                return;
            
            if(!(obj is IEnumerable<string> newQuestsStrs))
                return;
            
            // Check for quests that exist in the old list but not the new value and remove them
            var removedQuests = Field.Model.Strings.Except(newQuestsStrs).ToList();
            // The ToList above keeps this loop from enumerating the model list while it shrinks.
            foreach (var removedQuest in removedQuests)
            {
                UnassignQuest(removedQuest);
            }
            
            // Check for quests that exist in the new list but not the old value and assign them
            var addedQuests = newQuestsStrs.Except(Field.Model.Strings).Intersect(ExistingQuests).ToList();
            foreach (var addedQuest in addedQuests)
            {
                AssignQuest(addedQuest);
            }
        });

        /// <summary>
        /// The collections exist before InitializeComponent runs, and DataContext points at the
        /// control so the XAML can bind to AvailableQuests and Field.
        /// </summary>
        public JournalQuestListEditor()
        {
            AvailableQuests = new ObservableCollection<string>();
            ExistingQuests = new List<string>();
            InitializeComponent();
            DataContext = this;
        }

        private void FetchExistingQuests()
        {
            ExistingQuests.Clear();
            if(Field == null)
                return;
                
            // SelectMany flattens the item keys of each category's container into one list. A name
            // present in two categories appears twice here and in the pool.
            ExistingQuests.AddRange(Field.Project.QuestContainer.Model.Items.Values.SelectMany(questCategory => questCategory.Container.Items.Keys));
        }

        private void ResetAvailableList()
        {
            AvailableQuests.Clear();
            
            ExistingQuests.ForEach(q => AvailableQuests.Add(q));
        }

        private void RemoveAssignedQuestsFromAvailable()
        {
            if(Field == null)
                return;
            
            Field.Quests.ToList().ForEach(quest => AvailableQuests.Remove(quest));
        }

        private void ToggleQuest(string quest)
        {
            if(Field == null)
                return;

            if(Field.Model.Strings.Contains(quest))
                UnassignQuest(quest);
            else 
                AssignQuest(quest);
        }

        /// <summary>
        /// A quest is added to the model and view-model lists only if it could be taken from the
        /// pool. This blocks names that are already assigned or that no category defines.
        /// </summary>
        private void AssignQuest(string quest)
        {
            if(Field == null)
                return;

            if (AvailableQuests.Remove(quest))
            {
                Field.Model.Strings.Add(quest);
                Field.Quests.Add(quest);
            }
            else
                PrintWarning($"Could not assign quest {quest} because it is not available!");
        }

        /// <summary>
        /// The model list is checked before the view-model list. If only the model held the name,
        /// it is removed there but is not put back into the pool.
        /// </summary>
        private void UnassignQuest(string quest)
        {
            if(Field == null)
                return;

            if (Field.Model.Strings.Remove(quest))
            {
                if (Field.Quests.Remove(quest))
                {
                    AvailableQuests.Add(quest);
                }
                else
                    PrintWarning($"Could not unassign quest {quest} because it is not assigned in the ViewModel! (VM out of sync!)");
            }
            else
                PrintWarning($"Could not unassign quest {quest} because it is not assigned in the DataModel!");
        }

        private void PrintWarning(string message)
        {
            ToolFramework.Instance.MessageService.PostWarningMessage(message);
        }
        
    }
}
