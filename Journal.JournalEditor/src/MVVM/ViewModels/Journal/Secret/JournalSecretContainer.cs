/*
 * Holds the secret view models of one project and manages their editor tab. The constructor and
 * Reload both build a JournalSecret for each data-model entry, sorted by name, into an ordered
 * observable list. Any change to that list flags the open page as changed. OpenEditor and
 * CloseEditor keep Page in step with the tab, and the field search runs across every secret.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;
using System.Collections.Specialized;
using System.Linq;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Secret
{
    public sealed class JournalSecretContainer : AbstractContainerItemViewModel
    {
        public JournalProject Owner { get; }

        public EoCPlugin.JournalDataModel.JournalSecretContainer Model { get; }

        public ObservableOrderedList<JournalSecret> Items { get; }

        /// <summary>
        /// Assigned in OpenEditor and reset only after a successful close. Each JournalSecret
        /// returns this as its page.
        /// </summary>
        public JournalSecretPage Page { get; private set; }

        public JournalSecretContainer(JournalProject owner, EoCPlugin.JournalDataModel.JournalSecretContainer model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            // The LINQ sort sets the starting order. The comparer passed to the list covers items
            // that are inserted later.
            var items = model.Items.Values
                .Select(dmSecret => new JournalSecret(this, dmSecret))
                .OrderBy(vmSecret => vmSecret.Name);

            this.Items = new ObservableOrderedList<JournalSecret>(items, new AbstractJournalItemComparer<JournalSecret>());
            // Edits made while no page is open leave no changes flag set.
            this.Items.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                if (Page != null) Page.HasChanges = true;
            };
        }

        /// <summary>
        /// An open tab is reselected rather than duplicated. A new one is asked from the page
        /// collection reached through the project's owner chain. A result that is null or not a
        /// JournalSecretPage posts an error and returns false.
        /// </summary>
        public override bool OpenEditor()
        {
            if (this.Page != null)
            {
                this.Page.IsSelected = true;
                return true;
            }

            this.Page = this.Owner.Owner.Owner.Pages.OpenPage(this) as JournalSecretPage;

            if (this.Page == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage("[JournalSecretContainer] Failed to open editor tab for " + Name);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns false if nothing is open or if closing is refused, and Page stays set in that
        /// case.
        /// </summary>
        public override bool CloseEditor()
        {
            if (this.Page != null)
            {
                if (this.Page.Owner.ClosePage(this.Page))
                {
                    this.Page = null;
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Discards the current view models and rebuilds them from the data model. Clearing and
        /// adding raise CollectionChanged, which marks an open page as changed.
        /// </summary>
        public void Reload()
        {
            this.Items.Clear();

            var items = Model.Items.Values
                .Select(dmSecret => new JournalSecret(this, dmSecret))
                .OrderBy(vmSecret => vmSecret.Name);

            foreach (var vmSecret in items)
            {
                this.Items.Add(vmSecret);
            }
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // The items are copied to a list, and each secret adds its own matching fields in list
            // order.
            this.Items.ToList().ForEach(journalSecret => journalSecret.SearchFields(searchParameters, searchResult));
        }
    }
}
