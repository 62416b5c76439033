/*
 * Represents one file in a pending changelist as a bindable view item: its lock state, file action
 * and type modifier, each raising a change notification only when the value actually changes. The
 * move, lock and unlock commands act through the owning changelist and the plugin. Lock and unlock
 * act on every selected item in the owner's owner, not only this one, and set the lock flag from
 * the paths the plugin reports back. Refresh asks the plugin for this file's info and copies it
 * into the properties through UpdateStats.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using BelraLor;
using BelraLor.Commands;
using BelraLor.VersionControl;
using AlnoTix;
using UiLibrary;


namespace VCPlugin.Panel.MVVM.Pending
{
    public sealed class VCChangelistItem : Common.VCAbstractItem
    {
        #region Members

        /// <summary>
        /// Changelist holding this item; the commands reach the selection and the move window
        /// through it, so it must be non-null before any command runs.
        /// </summary>
        private VCChangelist m_Owner;

        private bool m_IsLocked;

        private FileTypeModifier m_TypeModifier;

        private FileAction m_Action;

        #endregion

        /// <summary>
        /// Changelist that contains this item.
        /// </summary>
        public VCChangelist Owner
        {
            get
            {
                return m_Owner;
            }
            set
            {
                // The inequality guard means assigning the same value raises no notification.
                if (m_Owner != value)
                {
                    m_Owner = value;
                    NotifyPropertyChanged("Owner");
                }
            }
        }

        /// <summary>
        /// Indicates if the file is locked.
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return m_IsLocked;
            }
            set
            {
                if (m_IsLocked != value)
                {
                    m_IsLocked = value;
                    NotifyPropertyChanged("IsLocked");
                }
            }
        }

        /// <summary>
        /// Indicates the file action.
        /// </summary>
        public FileAction Action
        {
            get
            {
                return m_Action;
            }
            set
            {
                if (m_Action != value)
                {
                    m_Action = value;
                    NotifyPropertyChanged("Action");
                }
            }
        }

        /// <summary>
        /// Type modifier.
        /// </summary>
        public FileTypeModifier TypeModifier
        {
            get
            {
                return m_TypeModifier;
            }
            set
            {
                if (m_TypeModifier != value)
                {
                    m_TypeModifier = value;
                    NotifyPropertyChanged("TypeModifier");
                }
            }
        }

        /// <summary>
        /// Final path of the file, relative to the depot.
        /// </summary>
        public Path FilePath { get; private set; }

        /// <summary>
        /// Move the file to another changelist.
        /// </summary>
        public ICommand MoveCommand
        {
            get
            {
                // A new command object is built on every read of the property.
                return new DelegateCommand(
                    obj => Owner.OpenMoveToPendingChangelistWindow()
                );
            }
        }

        /// <summary>
        /// Lock file.
        /// </summary>
        public ICommand LockCommand
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        // Collects the selected items of the owner's owner, filtered to this item
                        // type, so one click locks the whole selection.
                        List<VCChangelistItem> selectedItems = Owner.Owner.SelectedItems.OfType<VCChangelistItem>().Cast<VCChangelistItem>().ToList();
                        // With nothing selected, the plugin is never called.
                        if (selectedItems.Count > 0)
                        {
                            // Lock files.
                            MacrosHelper.GetPlugin<VersionControlPlugin>().LockFilesAndCallback(selectedItems.Select(item => item.FilePath).ToList(), lockedFilesPaths =>
                            {
                                // Update each item.
                                selectedItems.Where(item => lockedFilesPaths.Contains(item.FilePath)).ToList().ForEach(item =>
                                {
                                    // Only paths the plugin returns as locked are flagged. For
                                    // example, with A and B selected and only A reported back, A
                                    // becomes locked and B keeps its previous state.
                                    item.IsLocked = true;
                                });
                            });
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Unlock file.
        /// </summary>
        public ICommand UnlockCommand
        {
            get
            {
                return new DelegateCommand(
                    obj =>
                    {
                        List<VCChangelistItem> selectedItems = Owner.Owner.SelectedItems.OfType<VCChangelistItem>().Cast<VCChangelistItem>().ToList();
                        if (selectedItems.Count > 0)
                        {
                            // Unlock files.
                            MacrosHelper.GetPlugin<VersionControlPlugin>().UnlockFilesAndCallback(selectedItems.Select(item => item.FilePath).ToList(), unlockedFilesPaths =>
                            {
                                // Update each item.
                                selectedItems.Where(item => unlockedFilesPaths.Contains(item.FilePath)).ToList().ForEach(item =>
                                {
                                    // Mirrors the lock case: only paths reported as unlocked are
                                    // cleared, and the rest keep their flag.
                                    item.IsLocked = false;
                                });
                            });
                        }
                    }
                );
            }
        }

        /// <summary>
        /// Refresh.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new DelegateCommand(
                    obj => StartRefreshStatsAsync()
                );
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public VCChangelistItem(VCChangelist owner, Path filePath)
        {
            // Setting Owner from null to a non-null changelist raises an "Owner" notification
            // during construction.
            Owner = owner;

            // Init members.
            FilePath = filePath;
            // The field already defaults to false, so this assignment raises no notification.
            IsLocked = false;
        }

        /// <summary>
        /// Update item stats.
        /// </summary>
        public void UpdateStats(FileInfo fileInfo)
        {
            // Copies the three values from the plugin's file info; each setter notifies only if
            // its value differs, so an unchanged file raises no events.
            IsLocked = fileInfo.OurLock;
            Action = fileInfo.Action;
            TypeModifier = fileInfo.Type.Modifiers;
        }

        /// <summary>
        /// Refresh file stats asynchronously.
        /// </summary>
        public void StartRefreshStatsAsync()
        {
            // Requests info for just this file's path and handles the result in the callback.
            MacrosHelper.GetPlugin<VersionControlPlugin>().RetrieveFilesInfoAndCallback(new List<Path>() { FilePath }, filesInfoArgs =>
            {
                // Update item stats.
                FileInfo fileInfo = filesInfoArgs.RefreshedFiles.Values.FirstOrDefault();
                // If the result holds no file info, the item keeps its current stats.
                if (fileInfo != null)
                {
                    UpdateStats(fileInfo);
                }
            });
        }
    }
}
