/*
 * Runs a case-insensitive substring search over the fields of the stat objects in the active
 * document. Find uses the grid's visible rows when a StatsViewModel is set, and every stat object
 * of the document otherwise. It walks the stat objects in VisibleIndex order and their fields in
 * Index order. It then publishes the hits to Results and raises ResultsFound before returning
 * them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelraLor.Commands;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats;

namespace Stats.StatsEditor.MVVM.ViewModels.Find
{
    /// <summary>
    /// The find panel: searches the active stats document's rows (those the grid shows) for fields
    /// whose value contains the text, ignoring case, and hands the hits to the results list.
    /// </summary>
    public sealed class FindViewModel : DockPanelViewModel
    {
        private string m_FindText = string.Empty;

        public StatsDocument ActiveDocument { get; set; }

        public StatsViewModel StatsViewModel { get; set; }

        public FindResultsViewModel Results { get; } = new FindResultsViewModel();

        public event EventHandler<FindResultArgs> ResultsFound;

        public string FindText
        {
            get { return m_FindText; }
            set
            {
                if (value != m_FindText)
                {
                    // Null is stored as empty text, so the search never sees a null FindText.
                    m_FindText = value ?? string.Empty;
                    OnPropertyChanged(nameof(FindText));
                }
            }
        }

        public ICommand FindCommand => new DelegateCommand(obj => Find(), obj => ActiveDocument != null && !string.IsNullOrEmpty(FindText));

        public ICommand ClearCommand => new DelegateCommand(obj => { FindText = string.Empty; Results.Clear(); });

        public FindViewModel()
        {
            Name = "Find";
            IsEnabled = false;
            CloseCommand = new DelegateCommand(obj => IsVisible = false);
        }

        /// <summary>
        /// Shows or hides the panel; a text parameter becomes the search text of the shown panel.
        /// </summary>
        public void ChangeVisibility(object obj)
        {
            // A string parameter always shows the panel, even one that is already visible; any
            // other parameter, including null, toggles it.
            if (obj is string text)
            {
                FindText = text;
                IsVisible = true;
                return;
            }

            IsVisible = !IsVisible;
        }

        public List<FindResult> Find()
        {
            var results = new List<FindResult>();
            if (ActiveDocument == null)
            {
                return results;
            }

            var rows = StatsViewModel != null
                ? StatsViewModel.Items.Where(row => row.IsVisible).Select(row => row.Model)
                : ActiveDocument.Stats.Container.Items.Values;
            // Empty stat objects are skipped, and the ordering makes the results follow the row
            // order on screen.
            foreach (var statObject in rows.Where(stat => !stat.IsEmpty).OrderBy(stat => stat.VisibleIndex))
            {
                foreach (var field in statObject.Container.Items.Values.OrderBy(field => field.Index))
                {
                    // Each matching field gives its own result, so one row can appear several
                    // times: searching "fire" matches both "FireBolt" and "Bonfire" in the same
                    // row.
                    if ((field.ValueAsString ?? string.Empty).IndexOf(FindText, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        results.Add(new FindResult { StatObject = statObject, StatObjectFieldIndex = Convert.ToInt32(field.Index) });
                    }
                }
            }

            // Results is filled before the event is raised, so handlers see the current list.
            Results.PopulateResults(ActiveDocument, results);
            ResultsFound?.Invoke(this, new FindResultArgs(results));
            return results;
        }
    }
}
