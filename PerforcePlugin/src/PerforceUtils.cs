/*
 * Translates between Perforce .NET API types and the BelraLor version-control types in both
 * directions: file actions, changelist statuses, file types, paths and file specs, file metadata,
 * history and changelists. Every member is static and keeps no state, so the calls can come in any
 * order. The converters that take Perforce collections turn a null input into an empty list. The
 * metadata converter filters entries and reuses the action and file-type converters for each one
 * it keeps.
 */
using System;
using System.Collections.Generic;
using Perforce.P4;
using BelraLor;

using BelraLor.VersionControl;

namespace PerforcePlugin
{
    class PerforceUtils
    {
        /// <summary>
        /// Maps a Perforce file action to the tool's smaller set of actions. Several Perforce
        /// actions share one result, so the mapping cannot be reversed.
        /// </summary>
        public static BelraLor.FileAction ConvertAction(Perforce.P4.FileAction action)
        {
            switch (action)
            {
                case Perforce.P4.FileAction.None: return BelraLor.FileAction.None;
                case Perforce.P4.FileAction.Add: return BelraLor.FileAction.Add;
                // A branched file counts as a new Add. An integrated file counts as an Edit.
                case Perforce.P4.FileAction.Branch: return BelraLor.FileAction.Add;
                case Perforce.P4.FileAction.Delete: return BelraLor.FileAction.Delete;
                case Perforce.P4.FileAction.Edit: return BelraLor.FileAction.Edit;
                case Perforce.P4.FileAction.Integrate: return BelraLor.FileAction.Edit;
                case Perforce.P4.FileAction.MoveAdd: return BelraLor.FileAction.MoveAdd;
                case Perforce.P4.FileAction.MoveDelete: return BelraLor.FileAction.MoveDelete;
                // Any unlisted action becomes None instead of failing, unlike the file-type
                // conversion below, which throws.
                default: return BelraLor.FileAction.None;
            }
        }

        /// <summary>
        /// Maps the tool's changelist status to Perforce's status for outgoing queries.
        /// </summary>
        public static Perforce.P4.ChangeListStatus ConvertChangelistStatus(BelraLor.VersionControl.ChangelistStatus clStatus)
        {
            switch (clStatus)
            {
                case ChangelistStatus.Submitted: return Perforce.P4.ChangeListStatus.Submitted;
                case ChangelistStatus.Pending: return Perforce.P4.ChangeListStatus.Pending;
                case ChangelistStatus.Shelved: return Perforce.P4.ChangeListStatus.Shelved;
            }
            // Any status not matched above maps to Perforce's None.
            return Perforce.P4.ChangeListStatus.None;
        }
        /// <summary>
        /// Maps the tool's file type to a Perforce base type for outgoing requests. Three tool
        /// types share the Text result.
        /// </summary>
        public static Perforce.P4.BaseFileType ConvertFileType (BelraLor.FileType fileType)
        {
            switch (fileType)
            {
                // A plain file is sent as text; only files marked binary keep that type.
                case BelraLor.FileType.File: return Perforce.P4.BaseFileType.Text;
                case BelraLor.FileType.Text: return Perforce.P4.BaseFileType.Text;
                case BelraLor.FileType.Regular: return Perforce.P4.BaseFileType.Text;
                case BelraLor.FileType.Binary: return Perforce.P4.BaseFileType.Binary;
                case BelraLor.FileType.Directory: return Perforce.P4.BaseFileType.Directory;
            }
            // Any other tool file type fails the whole conversion.
            throw new System.Exception("unknown FileType " + fileType.ToString());
        }

        /// <summary>
        /// Wraps one client-side path in a file spec with no version attached, so the spec names
        /// the file rather than a given revision.
        /// </summary>
        public static Perforce.P4.FileSpec PrepareClientFilesSpec(Path file)
        {
            Perforce.P4.PathSpec path = new Perforce.P4.ClientPath(file.StringPath);
            return new Perforce.P4.FileSpec(path, null);
        }

        /// <summary>
        /// Builds the same spec as the single-path overload for each item and keeps the input
        /// order. The collection must be non-null because its Count sizes the list first.
        /// </summary>
        public static List<Perforce.P4.FileSpec> PrepareClientFilesSpec(ICollection<Path> files)
        {
            List<Perforce.P4.FileSpec> filesSpec = new List<FileSpec>(files.Count);
            foreach (Path file in files)
            {
                Perforce.P4.PathSpec path = new Perforce.P4.ClientPath(file.StringPath);
                filesSpec.Add(new Perforce.P4.FileSpec(path, null));
            }
            return filesSpec;
        }

        /// <summary>
        /// Converts Perforce metadata into the tool's file info, dropping entries that exist only
        /// as deleted history.
        /// </summary>
        public static List<BelraLor.FileInfo> ConvertFilesMetaData(ICollection<FileMetaData> metaDatas)
        {
            if (metaDatas == null)
            {
                return new List<BelraLor.FileInfo>();
            }
            List<BelraLor.FileInfo> infos = new List<BelraLor.FileInfo>(metaDatas.Count);
            foreach (var metaData in metaDatas)
            {
                // An entry is dropped only when all three hold. For example, a file deleted at
                // head, not opened for add, and with HaveRev of -1 (no copy in the workspace) is
                // skipped. A deleted-at-head file that the workspace still has, or that is being
                // re-added, is kept.
                if (metaData.HeadAction != Perforce.P4.FileAction.Delete || 
                    metaData.Action == Perforce.P4.FileAction.Add ||
                    metaData.HaveRev != -1)
                {
                    BelraLor.FileInfo fileInfo = new BelraLor.FileInfo();
                    fileInfo.Action = ConvertAction(metaData.Action);
                    fileInfo.HeadAction = ConvertAction(metaData.HeadAction);
                    // Without a client path, the info's ClientPath keeps its default value.
                    if (metaData.ClientPath != null)
                    {
                        fileInfo.ClientPath = metaData.ClientPath.Path;
                    }
                    fileInfo.ClientChangelistId = metaData.Change;
                    fileInfo.HeadChangelistId = metaData.HeadChange;
                    fileInfo.IsInClient = metaData.IsInClient;
                    fileInfo.IsInDepot = metaData.IsInDepot;
                    fileInfo.HeadRevision = metaData.HeadRev;
                    fileInfo.WorkspaceRevision = metaData.HaveRev;
                    fileInfo.OtherLock = metaData.OtherLock;
                    fileInfo.OurLock = metaData.OurLock;
                    // This calls the overload that takes a Perforce FileType, so only the modifier
                    // flags come across.
                    fileInfo.Type = ConvertFileType(metaData.Type);
                    // Only the first other user or client listed is recorded. When two others have
                    // the file open, the first one listed wins.
                    if (metaData.OtherOpenUserClients != null && metaData.OtherOpenUserClients.Count > 0)
                    {
                        fileInfo.CurrentUser = metaData.OtherOpenUserClients[0];
                    }

                    infos.Add(fileInfo);
                }
            }
            return infos;
        }

        public static List<BelraLor.VersionControl.FileVersionInfo> ConvertFileHistory(IList<FileHistory> history)
        {
			if(history == null)
			{
				return new List<BelraLor.VersionControl.FileVersionInfo>();
			}
            // Each revision becomes one entry, in input order, with nothing filtered.
            List<BelraLor.VersionControl.FileVersionInfo> versions = new List<BelraLor.VersionControl.FileVersionInfo>();
            foreach (var revision in history)
            {
                FileVersionInfo ver = new FileVersionInfo();
                ver.ChangelistId = revision.ChangelistId;
                ver.Description = revision.Description;
                ver.SubmitDate = revision.Date;
                ver.SubmittedBy = revision.UserName;
                ver.VersionNumber = revision.Revision;
                versions.Add(ver);
            }
            return versions;
        }

        /// <summary>
        /// Reads each spec's client path, so every spec needs one set.
        /// </summary>
        public static List<Path> ConvertFileSpec(ICollection<FileSpec> filesSpec)
        {
            if (filesSpec == null)
                return new List<Path>();

            List<Path> files = new List<Path>(filesSpec.Count);
            foreach (var fspec in filesSpec)
            {
                files.Add(fspec.ClientPath.Path);
            }
            return files;
        }

        /// <summary>
        /// Like the client-path version, but it reads each spec's local path, which must be set.
        /// </summary>
        public static List<Path> ConvertFileSpecToLocalPaths(ICollection<FileSpec> filesSpec)
        {
            if (filesSpec == null)
                return new List<Path>();

            List<Path> files = new List<Path>(filesSpec.Count);
            foreach (var fspec in filesSpec)
            {
                files.Add(fspec.LocalPath.Path);
            }
            return files;
        }


        /// <summary>
        /// A null changelist becomes the InvalidChangelist sentinel rather than null, so callers
        /// can compare against it.
        /// </summary>
        public static BelraLor.VersionControl.Changelist ConvertChangelist(Perforce.P4.Changelist changelist)
        {
            if (changelist == null)
            {
                return BelraLor.VersionControl.Changelist.InvalidChangelist;
            }

            BelraLor.VersionControl.Changelist converted = new BelraLor.VersionControl.Changelist(changelist.Id);
            converted.Description = changelist.Description;
            converted.IsPending = changelist.Pending;
            converted.Client = changelist.ClientId;
            converted.User = changelist.OwnerName;
            return converted;
        }

        /// <summary>
        /// Each item goes through ConvertChangelist, so a null item becomes an InvalidChangelist
        /// entry instead of being skipped.
        /// </summary>
        public static List<BelraLor.VersionControl.Changelist> ConvertChangelists(ICollection<Perforce.P4.Changelist> changelists)
        {
            List<BelraLor.VersionControl.Changelist> converted = new List<BelraLor.VersionControl.Changelist>();
            if(changelists == null)
            {
                return converted;
            }
            foreach (var item in changelists)
            {
                converted.Add(ConvertChangelist(item));
            }
            return converted;
        }

        /// <summary>
        /// The modifier flags are copied by a numeric cast. This works only while both enums keep
        /// the same bit values for each modifier.
        /// </summary>
        public static BelraLor.VersionControl.FileType ConvertFileType(Perforce.P4.FileType fileType)
        {
            BelraLor.VersionControl.FileType ft = new BelraLor.VersionControl.FileType();
            ft.Modifiers = (BelraLor.VersionControl.FileTypeModifier)fileType.Modifiers;
            return ft;
        }
    }
}
