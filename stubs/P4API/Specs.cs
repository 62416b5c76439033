// Stand-in for the file, revision and changelist types of P4API.NET (Perforce.P4), with the
// members the callers use. Objects are filled from the tagged records of Depot.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perforce.P4
{
    public abstract class PathSpec
    {
        protected PathSpec(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }

        public override string ToString()
        {
            return Path;
        }
    }

    public class DepotPath : PathSpec
    {
        public DepotPath(string path) : base(path) { }
    }

    public class ClientPath : PathSpec
    {
        public ClientPath(string path) : base(path) { }
    }

    public class LocalPath : PathSpec
    {
        public LocalPath(string path) : base(path) { }
    }

    public abstract class VersionSpec
    {
    }

    /// <summary>The revision shelved in a pending changelist ("@=N").</summary>
    public class ShelvedInChangelistIdVersion : VersionSpec
    {
        public ShelvedInChangelistIdVersion(int changeId)
        {
            ChangeId = changeId;
        }

        public int ChangeId { get; private set; }

        public override string ToString()
        {
            return "@=" + ChangeId;
        }
    }

    public class FileSpec
    {
        public FileSpec() { }

        public FileSpec(PathSpec path, VersionSpec version)
        {
            DepotPath = path as DepotPath;
            ClientPath = path as ClientPath;
            LocalPath = path as LocalPath;
            Version = version;
        }

        public FileSpec(DepotPath dp, ClientPath cp, LocalPath lp, VersionSpec version)
        {
            DepotPath = dp;
            ClientPath = cp;
            LocalPath = lp;
            Version = version;
        }

        public DepotPath DepotPath { get; set; }
        public ClientPath ClientPath { get; set; }
        public LocalPath LocalPath { get; set; }
        public VersionSpec Version { get; set; }

        public static implicit operator FileSpec(DepotPath s) { return s == null ? null : new FileSpec(s, null); }
        public static implicit operator FileSpec(ClientPath s) { return s == null ? null : new FileSpec(s, null); }
        public static implicit operator FileSpec(LocalPath s) { return s == null ? null : new FileSpec(s, null); }

        /// <summary>The path as a command argument: depot syntax first, then client, then local.</summary>
        internal string ToArgument()
        {
            PathSpec path = (PathSpec)DepotPath ?? (PathSpec)ClientPath ?? LocalPath;
            return path == null ? null : path.Path + (Version != null ? Version.ToString() : "");
        }

        internal static FileSpec FromRecord(TaggedObject rec)
        {
            var spec = new FileSpec();
            spec.Fill(rec);
            return spec;
        }

        internal void Fill(TaggedObject rec)
        {
            string value;
            if (rec.TryGetValue("depotFile", out value)) DepotPath = new DepotPath(value);
            if (rec.TryGetValue("clientFile", out value) && value != null) ClientPath = new ClientPath(value);
            if (rec.TryGetValue("path", out value) && value != null) LocalPath = new LocalPath(value);
        }

        public override string ToString()
        {
            return ToArgument();
        }
    }

    /// <summary>An opened file.</summary>
    public class File : FileSpec
    {
        public FileAction Action { get; set; }
        public int ChangeId { get; set; }
        public FileType Type { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }

        internal static File FromOpened(TaggedObject rec)
        {
            var file = new File();
            file.Fill(rec);
            file.Action = Parse.Action(rec, "action");
            file.ChangeId = rec["change"] == "default" ? 0 : int.Parse(rec["change"]);
            file.Type = FileType.FromString(rec["type"]);
            file.UserName = rec["user"];
            file.ClientName = rec["client"];
            return file;
        }
    }

    public enum FileAction
    {
        None,
        Add,
        Edit,
        Delete,
        Branch,
        MoveAdd,
        MoveDelete,
        Integrate,
        Import,
        Purge,
        Archive
    }

    public enum BaseFileType
    {
        Text,
        Binary,
        Symlink,
        Apple,
        Resource,
        Unicode,
        UTF16,
        UTF8,
        Directory
    }

    [Flags]
    public enum FileTypeModifier
    {
        None = 0x000,
        ModTime = 0x001,
        Exec = 0x002,
        KeywordsAll = 0x004,
        KeywordsLimited = 0x008,
        FullRevisions = 0x010,
        CompressedFiles = 0x020,
        RCSDeltaFiles = 0x040,
        ExclusiveOpen = 0x080,
        Archive = 0x100,
        HeadrevLimited = 0x200,
        RevisionsLimited = 0x400
    }

    public class FileType
    {
        /// <summary>
        /// Only these letters are read. The letters w and o and any number after S are dropped, so
        /// text+ko parses as KeywordsAll, +S10 parses as HeadrevLimited, and KeywordsLimited and
        /// RevisionsLimited are never set. In Perforce's file-type syntax, +ko means limited
        /// keyword expansion and +Sn keeps n revisions.
        /// </summary>
        static readonly Dictionary<char, FileTypeModifier> s_Modifiers = new Dictionary<char, FileTypeModifier>
        {
            { 'm', FileTypeModifier.ModTime }, { 'x', FileTypeModifier.Exec }, { 'k', FileTypeModifier.KeywordsAll },
            { 'F', FileTypeModifier.FullRevisions }, { 'C', FileTypeModifier.CompressedFiles }, { 'D', FileTypeModifier.RCSDeltaFiles },
            { 'l', FileTypeModifier.ExclusiveOpen }, { 'X', FileTypeModifier.Archive }, { 'S', FileTypeModifier.HeadrevLimited },
        };

        public FileType(BaseFileType baseType, FileTypeModifier modifiers)
        {
            BaseType = baseType;
            Modifiers = modifiers;
        }

        public BaseFileType BaseType { get; set; }
        public FileTypeModifier Modifiers { get; set; }

        internal static FileType FromString(string type)
        {
            if (string.IsNullOrEmpty(type))
                return null;
            string[] parts = type.Split('+');
            BaseFileType baseType;
            if (!Enum.TryParse(parts[0], true, out baseType))
                baseType = BaseFileType.Text;
            var modifiers = FileTypeModifier.None;
            if (parts.Length > 1)
                foreach (char c in parts[1])
                    if (s_Modifiers.ContainsKey(c))
                        modifiers |= s_Modifiers[c];
            return new FileType(baseType, modifiers);
        }

        public override string ToString()
        {
            string mods = new string(s_Modifiers.Where(m => (Modifiers & m.Value) != 0).Select(m => m.Key).ToArray());
            return BaseType.ToString().ToLowerInvariant() + (mods.Length > 0 ? "+" + mods : "");
        }
    }

    public class FileMetaData
    {
        public FileMetaData()
        {
            HaveRev = -1;
            HeadRev = -1;
            Change = -1;
            HeadChange = -1;
        }

        public DepotPath DepotPath { get; set; }
        public ClientPath ClientPath { get; set; }
        public LocalPath LocalPath { get; set; }
        public FileAction Action { get; set; }
        public FileAction HeadAction { get; set; }
        public int HaveRev { get; set; }
        public int HeadRev { get; set; }
        public int Change { get; set; }
        public int HeadChange { get; set; }
        public DateTime HeadTime { get; set; }
        public bool IsInClient { get; set; }
        public bool IsInDepot { get; set; }
        public bool OurLock { get; set; }
        public bool OtherLock { get; set; }
        public FileType Type { get; set; }
        public FileType HeadType { get; set; }
        public List<string> OtherOpenUserClients { get; set; }

        internal static FileMetaData FromFstat(TaggedObject rec)
        {
            var md = new FileMetaData();
            md.DepotPath = new DepotPath(rec["depotFile"]);
            if (rec.ContainsKey("clientFile") && rec["clientFile"] != null)
                md.ClientPath = new ClientPath(rec["clientFile"]);
            md.IsInClient = rec.ContainsKey("isMapped");
            md.Action = Parse.Action(rec, "action");
            md.HeadAction = Parse.Action(rec, "headAction");
            md.HaveRev = Parse.Int(rec, "haveRev", -1);
            md.HeadRev = Parse.Int(rec, "headRev", -1);
            md.HeadChange = Parse.Int(rec, "headChange", -1);
            md.IsInDepot = rec.ContainsKey("headRev");
            if (rec.ContainsKey("headTime"))
                md.HeadTime = Parse.Time(rec["headTime"]);
            if (rec.ContainsKey("change"))
                md.Change = rec["change"] == "default" ? 0 : int.Parse(rec["change"]);
            md.OurLock = rec.ContainsKey("ourLock");
            md.OtherLock = rec.ContainsKey("otherLock");
            md.HeadType = FileType.FromString(rec.ContainsKey("headType") ? rec["headType"] : null);
            md.Type = FileType.FromString(rec.ContainsKey("type") ? rec["type"] : null) ?? md.HeadType;
            md.OtherOpenUserClients = new List<string>();
            for (int i = 0; rec.ContainsKey("otherOpen" + i); i++)
                md.OtherOpenUserClients.Add(rec["otherOpen" + i]);
            return md;
        }
    }

    public class FileHistory
    {
        public int Revision { get; set; }
        public int ChangelistId { get; set; }
        public FileAction Action { get; set; }
        public DateTime Date { get; set; }
        public string UserName { get; set; }
        public string ClientName { get; set; }
        public string Description { get; set; }
        public FileType FileType { get; set; }
        public DepotPath DepotPath { get; set; }
    }

    public enum ChangeListStatus
    {
        None,
        Pending,
        Submitted,
        Shelved
    }

    public class ShelvedFile
    {
        public DepotPath Path { get; set; }
        public FileAction Action { get; set; }
        public int Revision { get; set; }
    }

    public class FileSubmitRecord
    {
        public FileAction Action { get; set; }
        public FileSpec File { get; set; }
    }

    public class SubmitResults
    {
        public int ChangeIdAfterSubmit { get; set; }
        public List<FileSubmitRecord> Files { get; set; }
    }

    public class Changelist
    {
        public Changelist()
        {
            Id = -1;
            Pending = true;
            Files = new List<FileMetaData>();
        }

        public Changelist(int id, bool pending) : this()
        {
            Id = id;
            Pending = pending;
        }

        internal Connection Connection { get; set; }

        public int Id { get; set; }
        public string Description { get; set; }
        public bool Pending { get; set; }
        public string ClientId { get; set; }
        public string OwnerName { get; set; }
        public DateTime ModifiedDate { get; set; }
        public IList<FileMetaData> Files { get; set; }
        public IList<ShelvedFile> ShelvedFiles { get; set; }

        internal static Changelist FromRecord(TaggedObject rec, Connection connection)
        {
            var change = new Changelist(int.Parse(rec["change"]), rec["status"] == "pending");
            change.Connection = connection;
            change.Description = rec["desc"];
            change.ClientId = rec["client"];
            change.OwnerName = rec["user"];
            change.ModifiedDate = Parse.Time(rec["time"]);
            for (int i = 0; rec.ContainsKey("depotFile" + i); i++)
            {
                var md = new FileMetaData();
                md.DepotPath = new DepotPath(rec["depotFile" + i]);
                md.Action = Parse.Action(rec, "action" + i);
                md.Type = FileType.FromString(rec["type" + i]);
                md.HaveRev = Parse.Int(rec, "rev" + i, -1);
                md.Change = change.Id;
                change.Files.Add(md);
            }
            return change;
        }

        /// <summary>Submits this pending changelist.</summary>
        public SubmitResults Submit(Options options)
        {
            if (Connection == null)
                throw new P4Exception(ErrorSeverity.E_FAILED, "Changelist " + Id + " is not bound to a connection.");
            options = options ?? new Options();
            if (Id > 0 && !options.ContainsKey("-c"))
                options["-c"] = Id.ToString();
            DepotResult result = Connection.Run("submit", options);
            var results = new SubmitResults { Files = new List<FileSubmitRecord>() };
            foreach (TaggedObject rec in result.Records)
            {
                if (rec.ContainsKey("submittedChange"))
                    results.ChangeIdAfterSubmit = int.Parse(rec["submittedChange"]);
                else
                    results.Files.Add(new FileSubmitRecord { Action = Parse.Action(rec, "action"), File = FileSpec.FromRecord(rec) });
            }
            Pending = false;
            return results;
        }
    }

    public class User
    {
        public string Id { get; set; }
        public string FullName { get; set; }
    }

    public class Credential
    {
        public Credential(string user, string ticket)
        {
            UserName = user;
            Ticket = ticket;
        }

        public string UserName { get; private set; }
        public string Ticket { get; private set; }
    }

    public class ServerVersion
    {
        public string Product { get; set; }
        public int Major { get; set; }
        public string Minor { get; set; }
    }

    public class ServerMetaData
    {
        public string Root { get; set; }
        public ServerVersion Version { get; set; }
    }

    public class ClientMetadata
    {
        public string Name { get; set; }
        public string Root { get; set; }
    }

    internal static class Parse
    {
        public static FileAction Action(TaggedObject rec, string key)
        {
            string value;
            if (!rec.TryGetValue(key, out value) || value == null)
                return FileAction.None;
            switch (value)
            {
                case "add": return FileAction.Add;
                case "edit": return FileAction.Edit;
                case "delete": return FileAction.Delete;
                case "branch": return FileAction.Branch;
                case "integrate": return FileAction.Integrate;
                case "move/add": return FileAction.MoveAdd;
                case "move/delete": return FileAction.MoveDelete;
                case "import": return FileAction.Import;
                case "purge": return FileAction.Purge;
                case "archive": return FileAction.Archive;
                default: return FileAction.None;
            }
        }

        public static int Int(TaggedObject rec, string key, int missing)
        {
            string value;
            int n;
            return rec.TryGetValue(key, out value) && int.TryParse(value, out n) ? n : missing;
        }

        public static DateTime Time(string seconds)
        {
            return DateTimeOffset.FromUnixTimeSeconds(long.Parse(seconds)).LocalDateTime;
        }
    }
}
