/*
 * View model for one pending changelist in the version-control panel: it holds the changelist's
 * id, description, client and user, plus an observable collection of file items, and exposes
 * commands that forward UI actions to the version-control plugin. Each Start… method gets the
 * plugin through MacrosHelper, sends an asynchronous request, and changes Items or properties only
 * inside the callback, once the plugin reports back. Moving a file removes it from its current
 * owner's Items before setting Owner and adding it here, which keeps each item's Owner matching
 * the collection that holds it. The container Owner supplies the shared selection, the sibling
 * changelists and the edit window.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using BelraLor.Commands;
using VCPlugin.Panel.MVVM.Fields;
using VCPlugin.Panel.MVVM.Common;
using BelraLor.VersionControl;
using BelraLor;
using UiLibrary;
using AlnoTix;
using System.Collections.Generic;
using VCPlugin.Panel.Presentation.Windows;
using System.Linq;
using System.Windows;
using System;

namespace VCPlugin.Panel.MVVM.Pending
{
    public sealed partial class VCChangelist : VCAbstractItem
    {
        /// <summary>
        /// Description, Client and User notify on every set, even when the value is unchanged,
        /// unlike the two flags below.
        /// </summary>
        private string                                  m_Description;
        private string                                  m_Client;
        private string                                  m_User;
        /// <summary>
        /// IsExpanded and IsActiveChangelist notify only when the value actually changes.
        /// </summary>
        private bool m_IsExpanded;
        private bool m_IsActiveChangelist;

        /// <summary>
        /// Container that holds this and the sibling changelists; used for selection,
        /// active-changelist refresh and the edit window.
        /// </summary>
        public VCChangelistContainer                    Owner               { get; }
        public ObservableCollection<VCChangelistItem>   Items               { get; }
        public VCChangelistIdField                      ChangelistId        { get; }

        public string                                   Description         { get { return m_Description; }
                                                                              set { m_Description = value;
                                                                                    NotifyPropertyChanged("Description"); } }

        public string                                   Client              { get { return m_Client; }
                                                                              set { m_Client = value;
                                                                                    NotifyPropertyChanged("Client"); } }

        public string                                   User                { get { return m_User; }
                                                                              set { m_User = value;
                                                                                    NotifyPropertyChanged("User"); } }

        public bool                                     IsExpanded          { get { return m_IsExpanded; }
                                                                              set { if (m_IsExpanded != value)
                                                                                    {
                                                                                        m_IsExpanded = value;
                                                                                        NotifyPropertyChanged("IsExpanded");
                                                                                    } } }

        public bool                                     IsActiveChangelist  { get { return m_IsActiveChangelist; }
                                                                              set { if (m_IsActiveChangelist != value)
                                                                                    {
                                                                                        m_IsActiveChangelist = value;
                                                                                        NotifyPropertyChanged("IsActiveChangelist");
                                                                                    } } }

        /// <summary>
        /// A new command is built on each read; the drop payload is expected to be a collection of
        /// dragged items.
        /// </summary>
        public ICommand DragDropCommand
        {
            get
            {
                return new DelegateCommand(
                obj =>
                {
                    // Non-VCChangelistItem elements are filtered out before the move request.
                    if (obj is System.Collections.IEnumerable)
                    {
                        StartMoveItemsAsync((obj as System.Collections.IEnumerable).OfType<VCChangelistItem>());
                    }
                },
                obj =>
                {
                    // Drop is allowed only for an enumerable whose every element's runtime type is
                    // VCChangelistItem or a type it derives from; an empty collection yields true,
                    // and a non-enumerable payload yields false.
                    if (obj is System.Collections.IEnumerable)
                    {
                        bool result = true;
                        foreach (object item in obj as System.Collections.IEnumerable)
                        {
                            result &= item.GetType().IsAssignableFrom(typeof(VCChangelistItem));
                        }
                        return result;
                    }
                    return false;
                });
            }
        }

        /// <summary>
        /// Owner refreshes its active-changelist state only when the plugin reports success.
        /// </summary>
        public ICommand SetActiveCommand { get { return new DelegateCommand(obj => { MacrosHelper.GetPlugin<VersionControlPlugin>().CLManager.SetActiveChangelistAndCallback(ChangelistId.Change, (result) => { if (result) { Owner.RefreshActiveChangelist(); } }); }); } }

        public ICommand RefreshCommand { get { return new DelegateCommand(obj => { StartRefreshItemsAsync(); }); } }

        public ICommand EditCommand { get { return new DelegateCommand(obj => { Owner.OpenEditPendingChangelistWindow(ChangelistId.Change); }); } }

        public ICommand RevertUnchangedCommand { get { return new DelegateCommand(obj => { StartRevertUnchangedAsync(Items); }); } }

        public VCChangelist(VCChangelistContainer owner, Changelist changelist)
        {
            Owner               = owner;
            // The id field is given this changelist as its parent and seeded with the plugin's
            // changelist number.
            ChangelistId        = new VCChangelistIdField(this) { Change = changelist.ChangelistId };
            Description         = changelist.Description;
            Client              = changelist.Client;
            User                = changelist.User;
            Items               = new ObservableCollection<VCChangelistItem>();
            IsExpanded          = false;
            IsActiveChangelist  = false;
        }

        public void StartRefreshItemsAsync()
        {
            // OnOpenedFilesRetrieved receives the files currently open in this changelist.
            MacrosHelper.GetPlugin<VersionControlPlugin>().GetOpenedFilesAndCallback(ChangelistId.Change, OnOpenedFilesRetrieved);
        }

        public void StartRefreshFilesStatsAsync()
        {
            var plugin = MacrosHelper.GetPlugin<VersionControlPlugin>();
            // Paths are the request keys and map back to items; ToDictionary throws if two items
            // share a FilePath.
            Dictionary<Path, VCChangelistItem> mappedItems = Items.ToDictionary(item => item.FilePath, item => item);

            plugin.RetrieveFilesInfoAndCallback(mappedItems.Keys, (filesInfoArgs) =>
            { 
                // Files in the reply that are no longer in the map are skipped, so items removed
                // meanwhile are ignored.
                filesInfoArgs.RefreshedFiles.ToList().ForEach(kvp => { 
                    if(mappedItems.TryGetValue(kvp.Key, out VCChangelistItem item)) item.UpdateStats(kvp.Value); });
            });
        }

        public void StartRenameAndMoveItemsAsync(IEnumerable<VCChangelistItem> items, string newDescription)
        {
            // A null description or item list sends no request.
            if (newDescription == null)
            {
                return;
            }
            if (items == null)
            {
                return;
            }       
            // Items are moved only after a successful rename, and Description is updated locally
            // at that moment.
            MacrosHelper.GetPlugin<VersionControlPlugin>().RenamePendingChangelistAndCallback(ChangelistId.Change, newDescription, (succeeded) => 
                { if (succeeded) { Description = newDescription; StartMoveItemsAsync(items); } });
        }

        public void StartMoveItemsAsync(IEnumerable<VCChangelistItem> items)
        {
            if (items == null)
            {
                return;
            }
            // Items already owned by this changelist are left out of the request; for example,
            // three items with one already here send two paths.
            List<Path> changelistItemsPaths = items.Where(clItem => clItem.Owner != this).Select(clItem => clItem.FilePath).ToList();
            // Continuing the example, the local move is applied only if the reply lists exactly
            // two files; any other count leaves every item where it was.
            MacrosHelper.GetPlugin<VersionControlPlugin>().MoveFilesToChangelistAndCallback(changelistItemsPaths, ChangelistId.Change, (filesArgs) => 
                { if (filesArgs.ChangelistsFiles.Count == changelistItemsPaths.Count) 
                    { 
                        // An item is re-parented only if it was actually removed from its current
                        // owner's collection; when this changelist is collapsed, moved items are
                        // deselected so no hidden row stays selected.
                        items.ToList().ForEach(
                                            clItem => { if (clItem.Owner.Items.Remove(clItem)) { clItem.Owner = this; Items.Add(clItem); if (!IsExpanded) clItem.IsSelected = false; } });
                    } });
        }

        public void StartRevertUnchangedAsync(IEnumerable<VCChangelistItem> items)
        {
            VersionControlPlugin versionControlPlugin = MacrosHelper.GetPlugin<VersionControlPlugin>();
            // An empty list sends no request.
            if(items.Count() > 0)
            {
                // Only the files the plugin reports as reverted are deselected and removed from
                // whichever changelist owns them.
                versionControlPlugin.RevertUnchangedFilesAndCallback(items.Select(item => item.FilePath).ToList(), (args) => { items.ToList().ForEach(item => { if (args.Contains(item.FilePath)) { item.IsSelected = false; item.Owner.Items.Remove(item); } }); });
            }
        }

        public void RevertUnchangedAndCallback(IEnumerable<VCChangelistItem> items, Action del)
        {
            VersionControlPlugin versionControlPlugin = MacrosHelper.GetPlugin<VersionControlPlugin>();
            // With an empty list no request is sent and del is never invoked.
            if (items.Count() > 0)
            {
                // del runs after the reverted items have been removed.
                versionControlPlugin.RevertUnchangedFilesAndCallback(items.Select(item => item.FilePath).ToList(), (args) => { items.ToList().ForEach(item => { if (args.Contains(item.FilePath)) { item.IsSelected = false; item.Owner.Items.Remove(item); } }); del?.Invoke(); });
            }
        }

        public void OpenMoveToPendingChangelistWindow()
        {
            // The selection comes from the container, so it can include items of other
            // changelists.
            List<VCChangelistItem> selectedChangelistItems = Owner.SelectedItems.OfType<VCChangelistItem>().ToList();
            if (selectedChangelistItems.Count > 0)
            {
                VCSelectPendingChangelistWindow selectChangelistWindow = new VCSelectPendingChangelistWindow(Owner);
                if (selectChangelistWindow.ShowDialog() == true)
                {
                    VCChangelist        vmChangelist            = null;
                    Changelist          changelist              = selectChangelistWindow.EditingChangelist;
                    VersionControlPlugin versionControlPlugin   = MacrosHelper.GetPlugin<VersionControlPlugin>();

                    // A negative id from the dialog means a new changelist should be created with
                    // the entered description.
                    if (changelist.ChangelistId < 0)
                    {
                        versionControlPlugin.CreatePendingChangelistAndCallback(changelist.Description, (args) =>
                        {
                            // The view model is built only for a valid pending changelist; the
                            // move is started before the new changelist is added to the container.
                            if (args.Changelist != null && args.Changelist.IsValid == true && args.Changelist.IsPending == true)
                            {
                                vmChangelist = new VCChangelist(Owner, args.Changelist);
                                vmChangelist.StartMoveItemsAsync(selectedChangelistItems);
                                Owner.Items.Add(vmChangelist);
                            }
                        });
                    }
                    else
                    {
                        // SingleOrDefault returns null when no changelist matches and throws if
                        // more than one shares the id.
                        vmChangelist = Owner.Items.SingleOrDefault(cl => cl.ChangelistId.Change == changelist.ChangelistId);
                        if (vmChangelist != null)
                        {
                            // The default changelist is never renamed; others are renamed only
                            // when the description was changed in the dialog.
                            if (changelist.ChangelistId != Changelist.s_ChangelistIdDefault && changelist.Description != vmChangelist.Description)
                            {
                                vmChangelist.StartRenameAndMoveItemsAsync(selectedChangelistItems, changelist.Description);
                            }
                            else
                            {
                                vmChangelist.StartMoveItemsAsync(selectedChangelistItems);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True when no current item has this path, including when Items is empty.
        /// </summary>
        private bool    IsNewFile(Path file)               { return Items.All(item => item.FilePath != file); }

        private VCChangelistItem CreateItem(Path file)             { return new VCChangelistItem(this, file); }

        private void RemoveItem(VCChangelistItem item)
        { 
            // Deselecting before removal keeps a removed item from staying in the selection.
            item.IsSelected = false;
            Items.Remove(item);  
        }
    }
}
