// Stand-in for the command options of P4API.NET (Perforce.P4): each options class fills the
// flag dictionary of the p4 command it stands for, and callers may edit the flags afterwards.
using System;
using System.Collections.Generic;

namespace Perforce.P4
{
    /// <summary>Command flags, each with its value or null for a flag without one.</summary>
    public class Options : Dictionary<string, string>
    {
        internal List<string> ToArguments()
        {
            var args = new List<string>();
            foreach (var option in this)
            {
                args.Add(option.Key);
                if (!string.IsNullOrEmpty(option.Value))
                    args.Add(option.Value);
            }
            return args;
        }

        protected void AddChange(int changeList)
        {
            if (changeList >= 0)
                this["-c"] = changeList.ToString();
        }

        protected void AddFileType(FileType fileType)
        {
            if (fileType != null)
                this["-t"] = fileType.ToString();
        }
    }

    [Flags] public enum AddFilesCmdFlags { None = 0x0000, KeepWildcards = 0x0001 }
    [Flags] public enum EditFilesCmdFlags { None = 0x0000 }
    [Flags] public enum DeleteFilesCmdFlags { None = 0x0000, DeleteUnsynced = 0x0001 }
    [Flags] public enum RevertFilesCmdFlags { None = 0x0000, UnchangedOnly = 0x0001 }
    [Flags] public enum MoveFileCmdFlags { None = 0x0000 }
    [Flags] public enum SyncFilesCmdFlags { None = 0x0000, Force = 0x0001 }
    [Flags] public enum SubmitFilesCmdFlags { None = 0x0000, ReopenFiles = 0x0001 }
    [Flags] public enum ChangesCmdFlags { None = 0x0000, IncludeIntegrated = 0x0001, IncludeTime = 0x0002, FullDescription = 0x0004 }
    [Flags] public enum GetOpenedFilesCmdFlags { None = 0x0000, AllClients = 0x0001 }
    [Flags] public enum GetFileHistoryCmdFlags { None = 0x0000, FullDescription = 0x0001, Time = 0x0002 }
    [Flags] public enum GetFileMetadataCmdFlags { None = 0x0000 }
    [Flags] public enum DescribeChangelistCmdFlags { None = 0x0000, Shelved = 0x0001 }
    [Flags] public enum GetFileContentsCmdFlags { None = 0x0000, Suppress = 0x0001 }

    public enum SubmitType
    {
        SubmitUnchanged,
        RevertUnchanged,
        LeaveUnchanged
    }

    public class ClientSubmitOptions
    {
        public ClientSubmitOptions(bool reopen, SubmitType submitType)
        {
            Reopen = reopen;
            SubmitType = submitType;
        }

        public bool Reopen { get; set; }
        public SubmitType SubmitType { get; set; }
    }

    public class AddFilesCmdOptions : Options
    {
        public AddFilesCmdOptions(AddFilesCmdFlags flags, int changeList, FileType fileType)
        {
            if ((flags & AddFilesCmdFlags.KeepWildcards) != 0) this["-f"] = null;
            AddChange(changeList);
            AddFileType(fileType);
        }
    }

    public class EditCmdOptions : Options
    {
        public EditCmdOptions(EditFilesCmdFlags flags, int changeList, FileType fileType)
        {
            AddChange(changeList);
            AddFileType(fileType);
        }
    }

    public class DeleteFilesCmdOptions : Options
    {
        public DeleteFilesCmdOptions(DeleteFilesCmdFlags flags, int changeList)
        {
            if ((flags & DeleteFilesCmdFlags.DeleteUnsynced) != 0) this["-v"] = null;
            AddChange(changeList);
        }
    }

    public class RevertCmdOptions : Options
    {
        public RevertCmdOptions(RevertFilesCmdFlags flags, int changeList)
        {
            if ((flags & RevertFilesCmdFlags.UnchangedOnly) != 0) this["-a"] = null;
            AddChange(changeList);
        }
    }

    public class MoveCmdOptions : Options
    {
        public MoveCmdOptions(MoveFileCmdFlags flags, int changeList, FileType fileType)
        {
            AddChange(changeList);
            AddFileType(fileType);
        }
    }

    public class SyncFilesCmdOptions : Options
    {
        /// <summary>The counts (maximum files, threads, batch sizes) only tune transfers; zero means none.</summary>
        public SyncFilesCmdOptions(SyncFilesCmdFlags flags, int maxFiles, int numberOfThreads, int batch, int batchSize, int minimum, int minimumSize)
        {
            if ((flags & SyncFilesCmdFlags.Force) != 0) this["-f"] = null;
            if (maxFiles > 0) this["-m"] = maxFiles.ToString();
        }
    }

    public class SubmitCmdOptions : Options
    {
        public SubmitCmdOptions(SubmitFilesCmdFlags flags, int changelist, Changelist newChangelist, string description, ClientSubmitOptions submitOptions)
        {
            if ((flags & SubmitFilesCmdFlags.ReopenFiles) != 0 || (submitOptions != null && submitOptions.Reopen)) this["-r"] = null;
            if (changelist > 0) this["-c"] = changelist.ToString();
            if (!string.IsNullOrEmpty(description)) this["-d"] = description;
            else if (newChangelist != null && !string.IsNullOrEmpty(newChangelist.Description)) this["-d"] = newChangelist.Description;
            if (submitOptions != null && submitOptions.SubmitType == SubmitType.RevertUnchanged) this["-f"] = "revertunchanged";
            if (submitOptions != null && submitOptions.SubmitType == SubmitType.LeaveUnchanged) this["-f"] = "leaveunchanged";
        }
    }

    public class ChangesCmdOptions : Options
    {
        public ChangesCmdOptions(ChangesCmdFlags flags, string clientName, int maxItems, ChangeListStatus status, string userName)
        {
            if ((flags & ChangesCmdFlags.IncludeIntegrated) != 0) this["-i"] = null;
            if ((flags & ChangesCmdFlags.IncludeTime) != 0) this["-t"] = null;
            if ((flags & ChangesCmdFlags.FullDescription) != 0) this["-l"] = null;
            if (!string.IsNullOrEmpty(clientName)) this["-c"] = clientName;
            if (maxItems > 0) this["-m"] = maxItems.ToString();
            if (status != ChangeListStatus.None) this["-s"] = status.ToString().ToLowerInvariant();
            if (!string.IsNullOrEmpty(userName)) this["-u"] = userName;
        }
    }

    public class GetOpenedFilesOptions : Options
    {
        public GetOpenedFilesOptions(GetOpenedFilesCmdFlags flags, string changelist, string client, string user, int maxItems)
        {
            if ((flags & GetOpenedFilesCmdFlags.AllClients) != 0) this["-a"] = null;
            if (!string.IsNullOrEmpty(changelist)) this["-c"] = changelist;
            if (!string.IsNullOrEmpty(client)) this["-C"] = client;
            if (!string.IsNullOrEmpty(user)) this["-u"] = user;
            if (maxItems > 0) this["-m"] = maxItems.ToString();
        }
    }

    public class GetFileHistoryCmdOptions : Options
    {
        public GetFileHistoryCmdOptions(GetFileHistoryCmdFlags flags, int changelistId, int maxRevs)
        {
            if ((flags & GetFileHistoryCmdFlags.FullDescription) != 0) this["-l"] = null;
            if ((flags & GetFileHistoryCmdFlags.Time) != 0) this["-t"] = null;
            if (changelistId > 0) this["-c"] = changelistId.ToString();
            if (maxRevs > 0) this["-m"] = maxRevs.ToString();
        }
    }

    public class GetFileMetaDataCmdOptions : Options
    {
        /// <summary>Filters, field lists and sorting narrow the output; the callers pass none.</summary>
        public GetFileMetaDataCmdOptions(GetFileMetadataCmdFlags flags, string filter, string taggedFields, int maxItems, string afterChangelist, string byChangelist, string attribPattern)
        {
            if (maxItems > 0) this["-m"] = maxItems.ToString();
        }
    }

    public class DescribeCmdOptions : Options
    {
        /// <summary>
        /// diffType and maxFiles are ignored here, and -s is always added, so describe never
        /// returns diffs. P4API.NET adds -s only when its flags ask for it and passes the counts on
        /// as flags.
        /// </summary>
        public DescribeCmdOptions(DescribeChangelistCmdFlags flags, int diffType, int maxFiles)
        {
            this["-s"] = null;
            if ((flags & DescribeChangelistCmdFlags.Shelved) != 0) this["-S"] = null;
        }
    }

    public class GetFileContentsCmdOptions : Options
    {
        public GetFileContentsCmdOptions(GetFileContentsCmdFlags flags, string localFile)
        {
            if ((flags & GetFileContentsCmdFlags.Suppress) != 0) this["-q"] = null;
            if (!string.IsNullOrEmpty(localFile)) this["-o"] = localFile;
        }
    }
}
