/*
 * Holds the version-control state of one file: changelists, file actions, revisions, locks and
 * file type. Status derives a single Open, InSync or OutSync value from the actions and revision
 * numbers. The constructor sets invalid changelist ids, None actions and zero revisions. A new
 * instance therefore reports InSync, because workspace revision 0 equals head revision 0 and the
 * action is None.
 */
using System;

using BelraLor.VersionControl;

namespace BelraLor
{
    public class FileInfo
    {
        public int ClientChangelistId { get; set; }
        public int HeadChangelistId { get; set; }

        //The action being performed at the client's current changelist.
        public FileAction Action { get; set; }
        //The current @head changelist action.
        public FileAction HeadAction { get; set; }

        public Path ClientPath { get; set; }

        public bool IsInClient { get; set; }
        public bool IsInDepot { get; set; }
        public int WorkspaceRevision { get; set; }
        public int HeadRevision { get; set; }

        public FileInfo()
        {
            ClientChangelistId = Changelist.s_ChangelistIdInvalid;
            HeadChangelistId = Changelist.s_ChangelistIdInvalid;
            Action = FileAction.None;
            HeadAction = FileAction.None;
            IsInClient = false;
            IsInDepot = false;
            WorkspaceRevision = 0;
            HeadRevision = 0;
            CurrentUser = string.Empty;
            OurLock = false;
            OtherLock = false;
            Type = BelraLor.VersionControl.FileType.None;
            MinimalInfo = false;
        }

        public FileStatus Status
        {
            get
            {
                //Deleted at head
                if (HeadAction == FileAction.Delete)
                {
                    if (Action == FileAction.Add || Action == FileAction.MoveAdd)
                        return FileStatus.Open;
                }

                // Workspace 5 with head 5 and action Edit gives Open; the same revisions with
                // action None give InSync.
                if (WorkspaceRevision == HeadRevision)
                {
                    if (Action == FileAction.Add || 
                        Action == FileAction.Edit || 
                        Action == FileAction.MoveAdd ||
                        Action == FileAction.Move)
                    {
                        return FileStatus.Open;
                    }
                    else
                    {
                        return FileStatus.InSync;
                    }
                }
                {
                    // Any revision mismatch lands here: workspace 3 with head 5 gives OutSync
                    // whatever the action, unless the head-delete case above returned first.
                    return FileStatus.OutSync;
                }
            }
        }

        public string CurrentUser { get; set; }
        public bool OurLock { get; set; }
        public bool OtherLock { get; set; }
        public BelraLor.VersionControl.FileType Type { get; set; }
        public bool MinimalInfo { get; set; }
    }
}
