/*
 * Base view model for the editor's data-grid pages, which adds text search, a cycling search
 * highlight, clipboard commands for rows and cells, and visibility filtering on top of
 * JournalAbstractPage. Setting SearchText runs a search over AbstractItem, and the search fills
 * SearchedFields. HighlightedFieldIndex points into that list, with -1 meaning nothing is
 * highlighted. Moving the index marks one field as highlighted and selects the row that owns it,
 * and selecting any other row clears the highlight. The clipboard commands turn rows or cells into
 * text and back through JournalToExcelCompiler. The filter command sets each row's IsVisible from
 * FilterContainer.
 */
using EoCPlugin.JournalDataModel;
using Journal.JournalEditor.Compilers.JournalToExcelCompiler;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Filtering;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Journal;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using Journal.JournalEditor.MVVM.Views;
using Journal.JournalEditor.MVVM.Views.Project;
using BelraLor.Attributes;
using BelraLor.Commands;
using AlnoTix;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor.Pages
{
    public abstract class JournalAbstractDGPage : JournalAbstractPage
    {
        #region PROPERTIES
        private string m_SearchText;
        private AbstractJournalItemViewModel m_SelectedItem;
        /// <summary>
        /// Each concrete page supplies this container; BeginFilterCommand treats a true result from
        /// its Filter as meaning the row is hidden.
        /// </summary>
        public abstract JournalDGFilterContainer FilterContainer { get; }

        /// <summary>
        /// Holds the fields matching the current SearchText, in the order SearchFields reported
        /// them. HighlightedFieldIndex indexes into this list, so the highlight must be removed
        /// before the list is replaced.
        /// </summary>
        protected List<AbstractFieldViewModel> SearchedFields { get; }

        public virtual double FixedRowHeight => double.NaN;
        public virtual double MinRowHeight => 0;

        public virtual bool ShowAddRow => true;
        public virtual bool ShowHeaderColumn => true;

        public AbstractJournalItemViewModel SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                if (m_SelectedItem != value) {
                    // The highlight is cleared only when the new row does not own the highlighted
                    // field. This lets MoveHighlightedField select the owner without losing the
                    // highlight.
                    if (GetFieldOwner(HighlightedField) != value) {
                        RemoveHighlight();
                    }

                    m_SelectedItem = value;
                    OnPropertyChanged(nameof(SelectedItem));
                }
            }
        }

        public string SearchText
        {
            get { return m_SearchText; }
            set
            {
                if (m_SearchText != value) {
                    m_SearchText = value;
                    // The search runs before the change notification, so listeners of SearchText
                    // already see the new SearchedFields and SearchResultCount.
                    RunSearch();
                    OnPropertyChanged(nameof(SearchText));
                }
            }
        }

        /// <summary>
        /// -1 means no field is highlighted. MoveHighlightedField keeps the index within
        /// SearchedFields, and HighlightedField returns null for any value out of range.
        /// </summary>
        private int m_HighlightedItemIndex;
        public int HighlightedFieldIndex
        {
            get
            {
                return m_HighlightedItemIndex;
            }
            protected set
            {
                if (m_HighlightedItemIndex != value) {
                    // The old field is un-highlighted through the list as it stands, before the
                    // index moves. HighlightedField is derived from the index, so both properties
                    // are announced.
                    if (HighlightedField != null) {
                        HighlightedField.IsHighlighted = false;
                    }

                    m_HighlightedItemIndex = value;

                    if (HighlightedField != null) {
                        HighlightedField.IsHighlighted = true;
                    }

                    OnPropertyChanged(nameof(HighlightedFieldIndex));
                    OnPropertyChanged(nameof(HighlightedField));
                }
            }
        }
        
        /// <summary>
        /// Mirrors SearchedFields.Count after each refresh, and is reset to 0 when the search text
        /// is emptied.
        /// </summary>
        private int m_SearhResultCount;
        public int SearchResultCount
        {
            get { return m_SearhResultCount; }
            protected set
            {
                if (m_SearhResultCount != value) {
                    m_SearhResultCount = value;
                    OnPropertyChanged(nameof(SearchResultCount));
                }
            }
        }

        public AbstractFieldViewModel HighlightedField
        {
            get
            {
                if (HighlightedFieldIndex >= 0 && HighlightedFieldIndex < SearchedFields.Count) {
                    return SearchedFields[HighlightedFieldIndex];
                }
                return null;
            }
            set
            {
                if (HighlightedField != value) {
                    // IndexOf returns -1 for null or for a field that is not among the results, so
                    // such an assignment clears the highlight.
                    HighlightedFieldIndex = SearchedFields.IndexOf(value);
                }
            }
        }

        public ICommand CopyRowCommand
        {
            get
            {
                // Each get builds a new command. The row is compiled to text and placed on the
                // clipboard; a parameter that is not a journal row is ignored.
                return new DelegateCommand(obj => {
                    if (obj is AbstractJournalItemViewModel row) {
                        var excelCompiler = new JournalToExcelCompiler(row);
                        var stringBuilder = new StringBuilder();
                        TextWriter excelTextWriter = new StringWriter(stringBuilder);
                        excelCompiler.Compile(excelTextWriter);
                        Clipboard.SetText(stringBuilder.ToString());
                    }
                });
            }
        }

        public ICommand PasteRowCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is AbstractJournalItemViewModel row) {
                        var clipboardText = Clipboard.GetText();
                        if (string.IsNullOrWhiteSpace(clipboardText)) {
                            return;
                        }

                        var excelCompiler = new JournalToExcelCompiler(row);
                        excelCompiler.Decompile(clipboardText);
                    }
                });
            }
        }
        
        public ICommand CopyCellCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    // Works like CopyRowCommand, but accepts any AbstractItemViewModel rather than
                    // only journal rows.
                    if (obj is AbstractItemViewModel cell) {
                        var excelCompiler = new JournalToExcelCompiler(cell);
                        var stringBuilder = new StringBuilder();
                        TextWriter excelTextWriter = new StringWriter(stringBuilder);
                        excelCompiler.Compile(excelTextWriter);
                        Clipboard.SetText(stringBuilder.ToString());
                    }
                });
            }
        }

        public ICommand PasteCellCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is AbstractItemViewModel cell) {
                        var clipboardText = Clipboard.GetText();
                        // Empty or whitespace-only clipboard text leaves the cell untouched.
                        if (string.IsNullOrWhiteSpace(clipboardText)) {
                            return;
                        }

                        var excelCompiler = new JournalToExcelCompiler(cell);
                        excelCompiler.Decompile(clipboardText);
                    }
                });
            }
        }

        public ICommand MoveHighlightCommand
        {
            // Only int parameters move the highlight, for example 1 for the next result and -1 for
            // the previous one, wrapping at both ends.
            get { return new DelegateCommand(obj => { if (obj is int move) { MoveHighlightedField(move); } }); }
        }
        
        public ICommand BeginFilterCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is ListCollectionView view) {
                        // Every item in the source collection is re-evaluated, whether currently
                        // hidden or not. Refresh then makes the view rebuild from the updated
                        // items.
                        view.SourceCollection.OfType<AbstractJournalItemViewModel>().ToList().ForEach(item => { item.IsVisible = !FilterContainer.Filter(item); });
                        view.Refresh();
                    }
                });
            }
        }
        public ICommand CopyToClipboardCommand
        {
            get
            {
                return new DelegateCommand(obj => {
                    if (obj is CollectionView view) {
                        var stringBuilder = new StringBuilder();
                        TextWriter excelTextWriter = new StringWriter(stringBuilder);

                        // Copies every item of the source collection, including rows a filter has
                        // hidden. Each row is compiled into the one shared writer and followed by
                        // a newline.
                        foreach (var item in view.SourceCollection.OfType<AbstractJournalItemViewModel>()) {
                            var excelCompiler = new JournalToExcelCompiler(item);
                            excelCompiler.Compile(excelTextWriter);
                            excelTextWriter.Write(Environment.NewLine);
                        }

                        Clipboard.SetText(stringBuilder.ToString());
                    }
                });
            }
        }
        #endregion

        #region CONSTRUCTION
        public JournalAbstractDGPage(JournalPageContainer owner, AbstractContainerItemViewModel abstractItem) : base(owner, abstractItem)
        {
            // Fields are set directly, so the constructor does not trigger the search and
            // highlight side effects of the SearchText and SelectedItem setters.
            SearchedFields = new List<AbstractFieldViewModel>();

            SearchResultCount = 0;
            m_SelectedItem = null;
            m_HighlightedItemIndex = -1;
            m_SearchText = string.Empty;
        }

        private void RunSearch()
        {
            // An empty search clears the highlight, the results and the count without calling
            // SearchFields.
            if (string.IsNullOrEmpty(SearchText)) {
                RemoveHighlight();
                SearchedFields.Clear();
                SearchResultCount = 0;
                return;
            }

            // The highlight is removed while the old results are still in SearchedFields, so the
            // old field's IsHighlighted is reset before the list is replaced. ResetHighlight then
            // lands on the first new result.
            RemoveHighlight();
            RefreshSearchedFields();
            ResetHighlight();
        }

        protected void RefreshSearchedFields()
        {
            var results = new JournalFieldSearchResult();
            // SearchFields on AbstractItem fills results with the fields matching the current
            // text.
            AbstractItem.SearchFields(new JournalFieldSearchParameters() { SearchText = m_SearchText }, results);
            
            SearchedFields.Clear();
            SearchedFields.AddRange(results.Fields);
            SearchResultCount = SearchedFields.Count;
        }

        protected void RemoveHighlight()
        {
            HighlightedFieldIndex = -1;
        }

        protected void ResetHighlight()
        {
            // Moving by minus the current index always lands on index 0: from -1 the move is +1,
            // and from 3 it is -3. With no results, MoveHighlightedField sets the index to -1
            // instead.
            MoveHighlightedField(-HighlightedFieldIndex);
        }

        protected void MoveHighlightedField(int move)
        {
            if (SearchedFields.Count > 0) {
                // The index wraps in both directions. C# % keeps the sign of the left operand,
                // which is why negative indexes need the extra step. With 5 results, index 0 moved
                // by -1 gives -1, and (5 + (-1 % 5)) % 5 = 4. Index 4 moved by +1 gives 5 % 5 = 0.
                var index = HighlightedFieldIndex + move;
                if (index < 0) {
                    HighlightedFieldIndex = (SearchedFields.Count + (index % SearchedFields.Count)) % SearchedFields.Count;
                } else {
                    HighlightedFieldIndex = index % SearchedFields.Count;
                }

                if (HighlightedField != null) {
                    // The owning row becomes SelectedItem; because that row owns the highlighted
                    // field, the setter keeps the highlight.
                    SelectedItem = GetFieldOwner(HighlightedField);
                }
            }
            else {
                HighlightedFieldIndex = -1;
            }
        }

        /// <summary>
        /// Maps a search result to the row that holds it, and returns null for a null field. Pages
        /// whose fields sit under a different owner can override it.
        /// </summary>
        protected virtual AbstractJournalItemViewModel GetFieldOwner(AbstractFieldViewModel field)
        {
            return field?.AbstractOwner;
        }
        #endregion
    }
}
