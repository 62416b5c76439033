/*
 * Keeps the panel's pending-changelist view models in step with the server and runs the changelist
 * commands. Every server call goes through the plugin that MacrosHelper returns and finishes in a
 * callback. That callback then edits Items or starts a new StartRefreshItemsAsync. Edit, submit
 * and create first show a modal window over a separate Changelist object, so cancelling leaves the
 * entries untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using AlnoTix;
using BelraLor;
using BelraLor.Commands;
using BelraLor.VersionControl;
using UiLibrary;
using VCPlugin.Panel.Presentation.Windows;

namespace VCPlugin.Panel.MVVM.Pending
{
    /// <summary>
    /// The pending changelists of the workspace, the default one first, and the panel's current
    /// selection of changelists and files.
    /// </summary>
    public sealed class VCChangelistContainer
    {
        public VersionControl Owner { get; }

        public ObservableCollection<VCChangelist> Items { get; }

        /// <summary>
        /// Filled by the tree's multi-select behaviour.
        /// </summary>
        public IList SelectedItems { get; }

        /// <summary>
        /// Each read of a command property builds a new DelegateCommand; no command keeps state
        /// between uses.
        /// </summary>
        public ICommand RefreshCommand { get { return new DelegateCommand(obj => StartRefreshItemsAsync()); } }

        public ICommand NewChangelistCommand { get { return new DelegateCommand(obj => OpenNewPendingChangelistWindow()); } }

        /// <summary>
        /// The parameter is the VCChangelist to submit.
        /// </summary>
        public ICommand SubmitCommand { get { return new DelegateCommand(obj => { if (obj is VCChangelist changelist) OpenSubmitPendingChangelistWindow(changelist.ChangelistId.Change); }); } }

        /// <summary>
        /// The parameter is the VCChangelist to delete; only an empty, numbered changelist can go.
        /// </summary>
        public ICommand DeleteCommand { get { return new DelegateCommand(obj => { if (obj is VCChangelist changelist) StartDeleteAsync(changelist); }); } }

        public VCChangelistContainer(VersionControl owner)
        {
            Owner = owner;
            Items = new ObservableCollection<VCChangelist>();
            SelectedItems = new ObservableCollection<object>();
        }

        /// <summary>
        /// Replaces the list with the server's pending changelists and then fetches each one's files.
        /// Changelists that stay keep their entry, so expansion survives a refresh.
        /// </summary>
        public void StartRefreshItemsAsync()
        {
            MacrosHelper.GetPlugin<VersionControlPlugin>().GetPendingChangelistsAndCallback(args =>
            {
                // Starting from the local DefaultChangelist and dropping the server's default
                // gives exactly one default entry, always first, whether or not the server listed
                // it. For example, if the server sends the default, 12 and 15, the list becomes
                // DefaultChangelist, 12, 15.
                List<Changelist> changelists = new List<Changelist> { Changelist.DefaultChangelist };
                changelists.AddRange(args.Changelists.Where(cl => cl.ChangelistId != Changelist.s_ChangelistIdDefault));

                // ToList takes a snapshot first, because removing from Items while enumerating it
                // would throw. Example: entries 12 and 14 checked against the list above lose 14.
                foreach (VCChangelist stale in Items.Where(item => changelists.All(cl => cl.ChangelistId != item.ChangelistId.Change)).ToList())
                {
                    Items.Remove(stale);
                }

                foreach (Changelist changelist in changelists)
                {
                    // Entries are matched by id, and new ones are appended at the end, so kept
                    // entries hold their places instead of following the server's order.
                    VCChangelist vmChangelist = Items.FirstOrDefault(item => item.ChangelistId.Change == changelist.ChangelistId);
                    if (vmChangelist == null)
                    {
                        vmChangelist = new VCChangelist(this, changelist);
                        Items.Add(vmChangelist);
                    }
                    else if (changelist.ChangelistId != Changelist.s_ChangelistIdDefault)
                    {
                        // A refresh never overwrites the default entry's description; numbered
                        // entries take the server's text.
                        vmChangelist.Description = changelist.Description;
                    }

                    // Every entry, new or kept, reloads its files on each refresh.
                    vmChangelist.StartRefreshItemsAsync();
                }

                // Runs after Items is settled, so that new entries get their active flag too.
                RefreshActiveChangelist();
            });
        }

        /// <summary>
        /// Marks the entry of the changelist that new work goes to.
        /// </summary>
        public void RefreshActiveChangelist()
        {
            // Every entry is reassigned, so only entries whose id equals the active id stay
            // marked, and none is marked when no id matches.
            int activeId = MacrosHelper.GetPlugin<VersionControlPlugin>().CLManager.GetActiveChangelistId();
            foreach (VCChangelist item in Items)
            {
                item.IsActiveChangelist = item.ChangelistId.Change == activeId;
            }
        }

        /// <summary>
        /// Edits the description of a numbered changelist and renames it on the server.
        /// </summary>
        public void OpenEditPendingChangelistWindow(int changelistId)
        {
            VCChangelist vmChangelist = Items.FirstOrDefault(item => item.ChangelistId.Change == changelistId);
            if (vmChangelist == null || changelistId == Changelist.s_ChangelistIdDefault)
            {
                return;
            }

            Changelist changelist = new Changelist(changelistId) { Description = vmChangelist.Description, IsPending = true };
            // ShowDialog returns a nullable bool, so only an explicit true counts as OK. An
            // unchanged description makes no server call.
            if (new VCEditPendingChangelistWindow(changelist).ShowDialog() == true && changelist.Description != vmChangelist.Description)
            {
                MacrosHelper.GetPlugin<VersionControlPlugin>().RenamePendingChangelistAndCallback(changelistId, changelist.Description, succeeded =>
                {
                    if (succeeded)
                    {
                        // The entry changes only after the server reports success, so a failed
                        // rename leaves the old text shown.
                        vmChangelist.Description = changelist.Description;
                    }
                });
            }
        }

        /// <summary>
        /// Asks for the submit description, renames the changelist when it changed, then submits it.
        /// Files of the default changelist go to a new changelist first.
        /// </summary>
        public void OpenSubmitPendingChangelistWindow(int changelistId)
        {
            VCChangelist vmChangelist = Items.FirstOrDefault(item => item.ChangelistId.Change == changelistId);
            // Nothing is submitted for an unknown id or for a changelist without files.
            if (vmChangelist == null || vmChangelist.Items.Count == 0)
            {
                return;
            }

            // The default changelist starts with a blank description, so the user has to type one.
            // A blank or whitespace-only answer cancels the submit.
            Changelist changelist = new Changelist(changelistId) { Description = changelistId == Changelist.s_ChangelistIdDefault ? string.Empty : vmChangelist.Description, IsPending = true };
            if (new VCSubmitPendingChangelistWindow(changelist).ShowDialog() != true || string.IsNullOrWhiteSpace(changelist.Description))
            {
                return;
            }

            VersionControlPlugin plugin = MacrosHelper.GetPlugin<VersionControlPlugin>();
            if (changelistId == Changelist.s_ChangelistIdDefault)
            {
                // The paths are taken now, before the asynchronous create, so files that reach the
                // default entry in the meantime are not moved.
                List<Path> files = vmChangelist.Items.Select(item => item.FilePath).ToList();
                plugin.CreatePendingChangelistAndCallback(changelist.Description, args =>
                {
                    // A null or invalid new changelist stops here and leaves the files in the
                    // default changelist.
                    if (args.Changelist != null && args.Changelist.IsValid)
                    {
                        // Submit starts from the move's callback, so it follows the move, and it
                        // uses the new id rather than the default one.
                        plugin.MoveFilesToChangelistAndCallback(files, args.Changelist.ChangelistId, moved => StartSubmitAsync(args.Changelist.ChangelistId));
                    }
                });
            }
            else if (changelist.Description != vmChangelist.Description)
            {
                // A renamed changelist is submitted only after the rename succeeds; a failed
                // rename drops the submit.
                plugin.RenamePendingChangelistAndCallback(changelistId, changelist.Description, succeeded => { if (succeeded) StartSubmitAsync(changelistId); });
            }
            else
            {
                StartSubmitAsync(changelistId);
            }
        }

        /// <summary>
        /// Creates a changelist with the description the user enters.
        /// </summary>
        public void OpenNewPendingChangelistWindow()
        {
            // The invalid id stands for a changelist the server has not created yet; the real one
            // comes back in the callback.
            Changelist changelist = new Changelist(Changelist.s_ChangelistIdInvalid) { IsPending = true };
            if (new VCEditPendingChangelistWindow(changelist).ShowDialog() == true && !string.IsNullOrWhiteSpace(changelist.Description))
            {
                MacrosHelper.GetPlugin<VersionControlPlugin>().CreatePendingChangelistAndCallback(changelist.Description, args =>
                {
                    if (args.Changelist != null && args.Changelist.IsValid && args.Changelist.IsPending)
                    {
                        Items.Add(new VCChangelist(this, args.Changelist));
                    }
                });
            }
        }

        private void StartSubmitAsync(int changelistId)
        {
            VersionControlPlugin plugin = MacrosHelper.GetPlugin<VersionControlPlugin>();
            plugin.SubmitPendingChangelistAndCallback(changelistId, submittedFiles =>
            {
                // A null or empty file list posts no message and refreshes no file status, but the
                // list below is refreshed in every case.
                if (submittedFiles != null && submittedFiles.Count > 0)
                {
                    // Example: changelist 42 with 3 submitted files posts "Version Control:
                    // Submitted changelist 42 (3 files)".
                    ToolFramework.Instance.MessageService.PostInfoMessage("Version Control: Submitted changelist " + changelistId + " (" + submittedFiles.Count + " files)");
                    plugin.RefreshStatus(submittedFiles);
                }

                StartRefreshItemsAsync();
            });
        }

        private void StartDeleteAsync(VCChangelist changelist)
        {
            // Ids at or below the default id, and changelists that still hold files, are left
            // alone.
            if (changelist.ChangelistId.Change <= Changelist.s_ChangelistIdDefault || changelist.Items.Count > 0)
            {
                return;
            }

            // The delete callback carries no result, so the list is refreshed after success and
            // failure alike.
            MacrosHelper.GetPlugin<VersionControlPlugin>().DeleteChangelistsAndCallback(new HashSet<int> { changelist.ChangelistId.Change }, () => StartRefreshItemsAsync());
        }
    }
}
