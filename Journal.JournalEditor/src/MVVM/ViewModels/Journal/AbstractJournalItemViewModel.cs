/*
 * Base class for journal item view models. It ties each item to its editor page and project,
 * declares the per-item field search, and keeps the wrapped data-model item. Its copy and paste
 * commands find the field view model behind a DataGrid cell and pass it to the matching command on
 * the owning page. That only happens when the page is a JournalAbstractDGPage and its command
 * accepts the field; in every other case the command does nothing.
 */
using JournalAbstractJournalItem = EoCPlugin.JournalDataModel.JournalAbstractJournalItem;
using Journal.JournalEditor.Controls;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Commands;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal
{
    public abstract class AbstractJournalItemViewModel : AbstractItemViewModel
    {
        [Browsable(false)]
        public abstract JournalAbstractPage AbstractPage { get; }

        [Browsable(false)]
        public abstract JournalProject Project { get; }

        /// <summary>
        /// Derived items add each of their fields that matches the parameters to
        /// searchResult.Fields.
        /// </summary>
        public abstract void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult);

        [Browsable(false)]
        public JournalAbstractJournalItem AbstractJournalItemModel { get; }

        public AbstractJournalItemViewModel(JournalAbstractJournalItem abstractModel) : base(abstractModel) 
        { 
            this.AbstractJournalItemModel = abstractModel; 
        }

        [Browsable(false)]
        public System.Windows.Input.ICommand CopyCellCommand
        {
            // A new DelegateCommand is built on every read of the property. The cell arrives as
            // the command parameter.
            get => new DelegateCommand((object obj) =>
            {
                if (GetFieldFromCell(obj as DataGridCell) is AbstractItemViewModel field)
                {
                    if (this.AbstractPage is JournalAbstractDGPage dgPage)
                    {
                        if (dgPage.CopyCellCommand?.CanExecute(field) == true)
                        {
                            dgPage.CopyCellCommand.Execute(field);
                            return;
                        }
                    }
                }
            });
        }

        [Browsable(false)]
        public System.Windows.Input.ICommand PasteCellCommand
        {
            get => new DelegateCommand((object obj) =>
            {
                if (GetFieldFromCell(obj as DataGridCell) is AbstractItemViewModel field)
                {
                    if (this.AbstractPage is JournalAbstractDGPage dgPage)
                    {
                        if (dgPage.PasteCellCommand?.CanExecute(field) == true)
                        {
                            dgPage.PasteCellCommand.Execute(field);
                            return;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// Works only for DataGridBoundTemplateColumn columns whose binding is a Binding. The
        /// binding path is looked up as one property name on the row's DataContext, so only a
        /// simple path resolves. It returns null for a null cell, any other column type, an unknown
        /// property, or a value that is not an AbstractItemViewModel.
        /// </summary>
        private AbstractItemViewModel GetFieldFromCell(DataGridCell cell)
        {
            if (cell == null)
            {
                return null;
            }

            if (cell.Column is DataGridBoundTemplateColumn templateColumn)
            {
                if (templateColumn.Binding is Binding binding)
                {
                    var propInfo = cell.DataContext.GetType().GetProperty(binding.Path.Path);
                    if (propInfo != null)
                    {
                        return propInfo.GetValue(cell.DataContext, null) as AbstractItemViewModel;
                    }
                }
            }

            return null;
        }
    }
}
