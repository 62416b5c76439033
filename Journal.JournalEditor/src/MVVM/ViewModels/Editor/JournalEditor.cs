/*
 * Top-level editor view model: it builds the project container, the browser (marked loading) and
 * the page container, and exposes commands that close, reload or save pages. Each page command
 * takes a bool parameter, true meaning every open page except overview pages and false meaning
 * only the current page, and posts an error message for any other parameter. EditorClosing reuses
 * the close command to decide whether the window may close.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using EoCPlugin;
using JournalDataModel = EoCPlugin.JournalDataModel;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Browser;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using BelraLor.Commands;
using AlnoTix;

namespace Journal.JournalEditor.MVVM.ViewModels.Editor
{
    public sealed class JournalEditor
    {
        public JournalEditor(JournalDataModel.JournalProjectContainer modelProjectContainer)
        {
            Projects = new JournalProjectContainer(this, modelProjectContainer);
            Browser = new JournalBrowser(this)
            {
                IsLoading = true,
            };
            Pages = new JournalPageContainer(this);
        }

        public JournalProjectContainer Projects { get; }

        public JournalBrowser Browser { get; }

        public JournalPageContainer Pages { get; }

        /// <summary>
        /// Each read of a command property creates a new DelegateCommand instance.
        /// </summary>
        public ICommand ClosePagesCommand => new DelegateCommand(obj =>
        {
            if (!(obj is bool total))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    "[JournalEditor] Could not convert parameter of command ClosePageCommand to boolean");
                return;
            }

            if (total)
            {
                // ToList iterates over a snapshot of Pages.Items, so the loop is unaffected if
                // closing a page changes that collection.
                Pages.Items.ToList().ForEach(page =>
                {
                    if (page.IsOverviewPage)
                    {
                        return;
                    }

                    page.AbstractItem.CloseEditor();
                });
            }
            else
            {
                // With no current page the null-conditional makes this a no-op.
                Pages.CurrentPage?.AbstractItem.CloseEditor();
            }
        });

        public ICommand ReloadPagesCommand => new DelegateCommand(obj =>
        {
            if (!(obj is bool total))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    "[JournalEditor] Could not convert parameter of command ReloadPagesCommand to boolean");
                return;
            }

            if (total)
            {
                Pages.Items.ToList().ForEach(page =>
                {
                    if (page.IsOverviewPage)
                    {
                        return;
                    }

                    page.ReloadDocument();
                });
            }
            else
            {
                Pages.CurrentPage?.ReloadDocument();
            }
        });

        /// <summary>
        /// Ignores its parameter and reloads the whole journal through JournalHelper.
        /// </summary>
        public ICommand ReloadJournalCommand => new DelegateCommand(_ => JournalHelper.ReloadJournal());

        public ICommand SavePagesCommand => new DelegateCommand(obj =>
        {
            if (!(obj is bool total))
            {
                ToolFramework.Instance.MessageService.PostErrorMessage(
                    "[JournalEditor] Could not convert parameter of command SavePagesCommand to boolean");
                return;
            }

            if (total)
            {
                // Same bool convention as the close and reload commands; overview pages are
                // skipped when saving everything.
                Pages.Items.ToList().ForEach(page =>
                {
                    if (page.IsOverviewPage)
                    {
                        return;
                    }

                    page.SaveDocument();
                });
            }
            else
            {
                Pages.CurrentPage?.SaveDocument();
            }
        });

        /// <summary>
        /// Closes every non-overview page, then cancels the window close if Pages is still not
        /// empty afterwards; if the close command reports it cannot run, closing is always
        /// cancelled.
        /// </summary>
        public void EditorClosing(CancelEventArgs e)
        {
            if (ClosePagesCommand?.CanExecute(true) == true)
            {
                ClosePagesCommand?.Execute(true);
                e.Cancel = !Pages.IsEmpty;
            }
            else
            {
                e.Cancel = true;
            }
        }
    }
}
