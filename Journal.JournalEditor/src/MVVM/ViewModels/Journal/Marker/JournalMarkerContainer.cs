/*
 * Holds one view model for each marker in a data-model marker container, in an ordered observable
 * list, and manages the single editor page that shows them. The constructor and Reload both build
 * a JournalMarker for each model entry, sorted by name. Changes to the list mark the open page as
 * changed. OpenEditor and CloseEditor keep Page in step with the project's page set, and a field
 * search is passed on to each marker in turn.
 */
using Journal.JournalEditor.Comparers;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;
using BelraLor.Containers;
using AlnoTix;
using System.Collections.Specialized;
using System.Linq;
using JournalDataModel = EoCPlugin.JournalDataModel;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Marker
{
    public sealed class JournalMarkerContainer : AbstractContainerItemViewModel
    {
        #region Variables

        public JournalProject Owner { get; }
        public JournalDataModel.JournalMarkerContainer Model { get; }
        public ObservableOrderedList<JournalMarker> Items { get; }

        #endregion

        #region Editor Interaction

        public JournalMarkerPage Page { get; private set; }

        #endregion

        #region Construction

        public JournalMarkerContainer(JournalProject owner, JournalDataModel.JournalMarkerContainer model) : base(model)
        {
            Owner = owner;
            Model = model;

            // The query is lazy, so the markers are created while the list constructor enumerates
            // it. The list is also given a name-based comparer for the items added later.
            var markers = from dmMarker in model.Items.Values
                                                        let vmMarker = new JournalMarker(this, dmMarker) as JournalMarker
                                                        orderby vmMarker.Name
                                                        select vmMarker;

            Items = new ObservableOrderedList<JournalMarker>(markers, new AbstractJournalItemComparer<JournalMarker>());
            // A change marks the page dirty only while a page is open. Changes made while no
            // editor is open are not recorded here.
            Items.CollectionChanged += delegate (object sender, NotifyCollectionChangedEventArgs e)
            {
                if (Page != null)
                {
                    Page.HasChanges = true;
                }
            };
        }

        #endregion

        #region IJournalItem

        /// <summary>
        /// If a page is already open, it is selected and no second page is created. Otherwise the
        /// project's page set, reached through Owner.Owner.Owner, is asked to open one. If opening
        /// fails or the page has another type, Page stays null, an error is posted and false is
        /// returned.
        /// </summary>
        public override bool OpenEditor()
        {
            if (Page != null)
            {
                Page.IsSelected = true;
                return true;
            }

            Page = Owner.Owner.Owner.Pages.OpenPage(this) as JournalMarkerPage;
            if (Page == null)
            {
                ToolFramework.Instance.MessageService.PostErrorMessage($"[JournalMarkerContainer] Failed to open editor tab for {Name}");
            }
            else
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Page is cleared only if its owner agrees to close it. A refused close leaves Page set
        /// and returns false, so a later OpenEditor selects the same page again.
        /// </summary>
        public override bool CloseEditor()
        {
            if (Page != null)
            {
                if (Page.Owner.ClosePage(Page))
                {
                    Page = null;
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region Container

        /// <summary>
        /// The old marker view models are dropped and new ones are built from the current model
        /// entries. Any reference kept to an earlier JournalMarker no longer points into Items.
        /// </summary>
        public void Reload()
        {
            Items.Clear();
            
            var markers = from dmMarker in Model.Items.Values
                                                            let vmMarker = new JournalMarker(this, dmMarker) as JournalMarker
                                                            orderby vmMarker.Name
                                                            select vmMarker;

            foreach (JournalMarker marker in markers)
            {
                Items.Add(marker);
            }
        }

        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            // ToList takes a snapshot first, so the loop walks a fixed copy instead of the live
            // observable list.
            Items.ToList().ForEach((JournalMarker journalMarker) =>
            {
                journalMarker.SearchFields(searchParameters, searchResult);
            });
        }

        #endregion
    }
}
