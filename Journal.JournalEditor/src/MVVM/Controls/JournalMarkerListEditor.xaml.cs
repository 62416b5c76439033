/*
 * Lets the user move marker names between a pool of markers the project defines and the markers
 * assigned to one field, keeping three collections in step: the field's data-model strings, its
 * Markers view-model list and the AvailableMarkers pool. Setting Field rebuilds the pool as all
 * project marker keys minus those already assigned. The assign and unassign commands take a list
 * of selected names. The commit command takes a whole new list and applies the difference through
 * the same two methods, which post warnings instead of throwing when a name is not where they
 * expect it.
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
    /// Interaktionslogik für JournalMarkerListEditor.xaml
    /// </summary>
    public partial class JournalMarkerListEditor : UserControl
    {
        /// <summary>
        /// Registered with OnFieldChanged so that each new Field value rebuilds ExistingMarkers and
        /// AvailableMarkers.
        /// </summary>
        public static readonly DependencyProperty FieldProperty =
            DependencyProperty.Register(nameof(Field), typeof(JournalMarkerListField), typeof(JournalMarkerListEditor), new FrameworkPropertyMetadata(null, OnFieldChanged));
        
        public JournalMarkerListField Field
        {
            get => (JournalMarkerListField) GetValue(FieldProperty);
            set => SetValue(FieldProperty, value);
        }

        /// <summary>
        /// Order matters: the pool is refilled from ExistingMarkers, then the assigned markers are
        /// taken out. Example: project keys {A,B,C} and Field.Markers {B} leave AvailableMarkers as
        /// {A,C}. A null Field leaves both lists empty.
        /// </summary>
        private static void OnFieldChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var markerEditor = sender as JournalMarkerListEditor;
            if(markerEditor == null)
                return;
            
            markerEditor.FetchExistingMarkers();
            markerEditor.ResetAvailableList();
            markerEditor.RemoveAssignedMarkersFromAvailable();
        }

        public List<string> ExistingMarkers { get; }
        
        public ObservableCollection<string> AvailableMarkers { get; }
        /// <summary>
        /// Does nothing unless the parameter is an IList. The items are copied with ToList before
        /// the loop, so removals done by AssignMarker do not change the sequence being walked. A
        /// non-string item makes Cast throw. Each read of the property builds a new command.
        /// </summary>
        public ICommand AssignCommand => new DelegateCommand(obj => (obj as IList)?.Cast<string>().ToList()?.ForEach(AssignMarker));
        public ICommand UnassignCommand => new DelegateCommand(obj => (obj as IList)?.Cast<string>().ToList()?.ForEach(UnassignMarker));

        /// <summary>
        /// Applies a full replacement list as a difference. Names dropped from the model list are
        /// unassigned; new names are assigned only if the project defines them. Except and
        /// Intersect yield distinct values, so a name repeated in the input is handled once.
        /// </summary>
        public ICommand CommitChangesCommand => new DelegateCommand(obj =>
        {
            if(Field == null)
                return;
            
            if(!(obj is IEnumerable<string> newMarkersStrs))
                return;
            
            // Check for markers that exist in the old list but not the new value and remove them
            var removedMarkers = Field.Model.Strings.Except(newMarkersStrs).ToList();
            // removedMarkers was materialised with ToList, so this loop does not read
            // Field.Model.Strings lazily while UnassignMarker removes from it.
            foreach (var removedMarker in removedMarkers)
            {
                UnassignMarker(removedMarker);
            }
            
            // Check for markers that exist in the new list but not the old value and assign them
            var addedMarkers = newMarkersStrs.Except(Field.Model.Strings).Intersect(ExistingMarkers).ToList();
            // A new name that exists in the project but is missing from AvailableMarkers still
            // fails inside AssignMarker with a warning.
            foreach (var addedMarker in addedMarkers)
            {
                AssignMarker(addedMarker);
            }
        });

        /// <summary>
        /// Both collections are created before InitializeComponent, so bindings never see null.
        /// DataContext is the control itself, so the XAML binds to these properties directly.
        /// </summary>
        public JournalMarkerListEditor()
        {
            AvailableMarkers = new ObservableCollection<string>();
            ExistingMarkers = new List<string>();
            InitializeComponent();
            DataContext = this;
        }

        private void FetchExistingMarkers()
        {
            ExistingMarkers.Clear();
            if(Field == null)
                return;
            
            // The dictionary keys of the project's marker container are the full set of valid
            // marker names.
            ExistingMarkers.AddRange(Field.Project.MarkerContainer.Model.Items.Keys);
        }

        private void ResetAvailableList()
        {
            AvailableMarkers.Clear();
            
            ExistingMarkers.ForEach(q => AvailableMarkers.Add(q));
        }

        private void RemoveAssignedMarkersFromAvailable()
        {
            if(Field == null)
                return;
            
            // The list is copied first. Names not in the pool are ignored by Remove.
            Field.Markers.ToList().ForEach(marker => AvailableMarkers.Remove(marker));
        }

        private void ToggleMarker(string marker)
        {
            if(Field == null)
                return;

            if(Field.Model.Strings.Contains(marker))
                UnassignMarker(marker);
            else 
                AssignMarker(marker);
        }

        /// <summary>
        /// AvailableMarkers acts as the gate. An unknown name or an already-assigned name is not in
        /// the pool, so it is not added twice. It only produces a warning.
        /// </summary>
        private void AssignMarker(string marker)
        {
            if(Field == null)
                return;

            if (AvailableMarkers.Remove(marker))
            {
                Field.Model.Strings.Add(marker);
                Field.Markers.Add(marker);
            }
            else
                PrintWarning($"Could not assign marker {marker} because it is not available!");
        }

        /// <summary>
        /// The data model is changed first. If the view-model list lacks the name, the model
        /// removal stands, and the name does not return to the pool.
        /// </summary>
        private void UnassignMarker(string marker)
        {
            if(Field == null)
                return;

            if (Field.Model.Strings.Remove(marker))
            {
                if (Field.Markers.Remove(marker))
                {
                    AvailableMarkers.Add(marker);
                }
                else
                    PrintWarning($"Could not unassign marker {marker} because it is not assigned in the ViewModel! (VM out of sync!)");
            }
            else
                PrintWarning($"Could not unassign marker {marker} because it is not assigned in the DataModel!");
        }

        private void PrintWarning(string message)
        {
            ToolFramework.Instance.MessageService.PostWarningMessage(message);
        }
        
    }
}
