using System;
using System.Linq;

namespace AlnoTix.P4
{
    public class P4FileStats
    {
        public P4FileStats()
        {
            WorkspacePath = null;
            DepotPath = null;
            // -1 marks revisions, changelist and submit time as not yet known, distinct from any
            // real revision number.
            LastChangelistSubmit = -1;
            LatestRevision = -1;
            FileType = EP4FileType.Unknown;
            LastTimeSubmit = -1;
            WorkspaceRevision = -1;
            LocalLocked = false;
            CheckedOutUsers = null;
            CheckedOutUsersActions = null;
            CheckedOutUsersCount = 0;
            LockedUser = null;
            IsInDepot = false;
            // Error serves as the "no action read yet" state for both Action and HeadAction.
            Action = EP4Action.Error;
            HeadAction = EP4Action.Error;

        }

        /// <summary>
        /// Shared instance with public setters; changing its properties changes it for every user
        /// of Empty.
        /// </summary>
        public static readonly P4FileStats Empty = new P4FileStats();

        /// <summary>
        /// This is an ordinary instance method, not an operator overload, so a == b on two
        /// P4FileStats still compares references; call this method explicitly for field comparison.
        /// </summary>
        public bool op_Equality(P4FileStats other)
        {
            // String fields compare by value with ==; other must not be null or this throws a
            // NullReferenceException.
            bool ret = (this.WorkspacePath == other.WorkspacePath)
                    && (this.DepotPath == other.DepotPath)
                    && (this.LastChangelistSubmit == other.LastChangelistSubmit)
                    && (this.LatestRevision == other.LatestRevision)
                    && (this.FileType == other.FileType)
                    && (this.LastTimeSubmit == other.LastTimeSubmit)
                    && (this.WorkspaceRevision == other.WorkspaceRevision)
                    && (this.LocalLocked == other.LocalLocked)
                    && (this.CheckedOutUsersCount == other.CheckedOutUsersCount)
                    && (this.LockedUser == other.LockedUser)
                    && (this.IsInDepot == other.IsInDepot)
                    && (this.Action == other.Action)
                    && (this.HeadAction == other.HeadAction);
            if (ret == true) {
                // Array elements are compared only when the counts already match, and the loop
                // trusts CheckedOutUsersCount, so both arrays on both objects must hold at least
                // that many entries or indexing throws.
                for (int i = 0; i < CheckedOutUsersCount; i++) {
                    // The non-short-circuit & keeps evaluating every index even after a mismatch;
                    // the result is the same, it only costs extra comparisons.
                    ret = ret
                        & (this.CheckedOutUsers[i] == other.CheckedOutUsers[i])
                        & (this.CheckedOutUsersActions[i] == other.CheckedOutUsersActions[i]);
                }
            }

            return ret;

        }

        public bool op_Inequality(P4FileStats other)
        {
            return !op_Equality(other);
        }

        // Workspace's actual file path
        public string WorkspacePath { get; set; }

        // This file in the depot
        public string DepotPath { get; set; }

        // Changelist which is the last time this file was submited
        public int LastChangelistSubmit { get; set; }

        // Latest revision this file (from the Head)
        public int LatestRevision { get; set; }

        // The file's type
        public EP4FileType FileType { get; set; }

        // Time since epoch last time this file was submited
        public int LastTimeSubmit { get; set; }

        // Revision from the workspace
        public int WorkspaceRevision { get; set; }

        // Whether this file is locked for editing by the current user
        public bool LocalLocked { get; set; }

        // user@client for each user that is editing this file
        public string[] CheckedOutUsers { get; set; }

        // Coresponding actions for each user in CheckedOutUsers[]
        public EP4Action[] CheckedOutUsersActions { get; set; }

        // How many users are editing this file
        public int CheckedOutUsersCount { get; set; }

        // user@client for the user that has the file locked
        public string LockedUser { get; set; }

        // Is it currently in the Depot at all
        public bool IsInDepot { get; set; }

        // which edit action is set in the changelist (edit,add,delete)
        public EP4Action Action { get; set; }

        // the last head action (if add then edit, the head will show add here, not edit)
        public EP4Action HeadAction { get; set; }

    }
}
