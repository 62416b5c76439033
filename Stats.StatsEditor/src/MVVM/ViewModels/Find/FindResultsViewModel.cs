/*
 * Holds the results of a find in one stats document and opens a chosen result in that document.
 * PopulateResults records the document's file name and replaces Items with one entry per result,
 * resolving each result's field index to a field object. It sets NoResultsFound when the list is
 * empty. ShowInOriginalView reopens the document by the stored file name, shows it and moves the
 * current field there, so PopulateResults must have run first. Clear empties the list and resets
 * the flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using Stats.StatsDataModel.Stats.Fields;
using Stats.StatsDataModel.Stats.Object;
using Stats.StatsEditor.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Find
{
    public sealed class FindResultsViewModel : AbstractViewModel
    {
        private ObservableCollection<FindResultsItem> items;
        private bool m_NoResultsFound;

        /// <summary>
        /// Items is replaced wholesale rather than edited, so each new result set raises a single
        /// Items change.
        /// </summary>
        public ObservableCollection<FindResultsItem> Items
        {
            get { return items; }
            private set
            {
                if (value != items)
                {
                    items = value;
                    OnPropertyChanged("Items");
                }
            }
        }

        /// <summary>
        /// The command is enabled only for a FindResultsItem parameter.
        /// </summary>
        public ICommand ShowInOriginalViewCommand => new DelegateCommand(ShowInOriginalView, CanShowInOriginalView);
        /// <summary>
        /// Set by PopulateResults; ShowInOriginalView reopens the document by this name rather than
        /// keeping the document instance.
        /// </summary>
        private string DocumentFileName { get; set; }

        public bool NoResultsFound
        {
            get { return m_NoResultsFound; }
            set
            {
                if (m_NoResultsFound != value)
                {
                    m_NoResultsFound = value;
                    OnPropertyChanged("NoResultsFound");
                }
            }
        }

        public FindResultsViewModel()
        {
            NoResultsFound = false;
        }

        private bool CanShowInOriginalView(object obj)
        {
            return obj is FindResultsItem;
        }

        private void ShowInOriginalView(object obj)
        {
            var item = obj as FindResultsItem;

            // The 'as' cast gives null if the opened document is not a StatsDocument.
            var tabVm = StatsEditorDocumentManager.Instance.OpenDocument(DocumentFileName) as StatsDocument;
            StatsEditorDocumentManager.Instance.ShowDocument(tabVm);

            // Converts the field's unsigned index back to int for SetCurrentField.
            tabVm.SetCurrentField(item.StatObject, Convert.ToInt32(item.StatObjectField.Index));
        }

        public void PopulateResults(StatsDocument document, List<FindResult> results)
        {
            DocumentFileName = document.FileName;

            if (results.Any())
            {
                // Matches the field whose unsigned Index equals the result's int index.
                // FirstOrDefault leaves StatObjectField null when no field matches.
                // Convert.ToUInt32 throws OverflowException for a negative index.
                Items = new ObservableCollection<FindResultsItem>(
                    results.Select(result => new FindResultsItem
                    {
                        StatObject = result.StatObject,
                        StatObjectField = result.StatObject.Container.Items.Values.FirstOrDefault(field => field.Index == Convert.ToUInt32(result.StatObjectFieldIndex))
                    }).ToList());
                NoResultsFound = false;
            }
            else
            {
                // An empty search still replaces Items, so results from an earlier search
                // disappear.
                Items = new ObservableCollection<FindResultsItem>();
                NoResultsFound = true;
            }
        }

        public void Clear()
        {
            Items = new ObservableCollection<FindResultsItem>();
            NoResultsFound = false;
        }

        public class FindResultsItem
        {
            public StatObject StatObject { get; set; }
            public StatObjectField StatObjectField { get; set; }
        }
    }


    /// <summary>
    /// Raw search result: the matched object and the int index of the matched field, which
    /// PopulateResults resolves to a field.
    /// </summary>
    public sealed class FindResult
    {
        public StatObject StatObject { get; set; }
        public int StatObjectFieldIndex { get; set; }
    }
}
