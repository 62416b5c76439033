// Stand-in for the Perforce server that P4API.NET talks to. A version-control server can't be
// had here, so the "server" is a local folder named by the server address (P4PORT): it holds
// the submitted revisions under files/ and the metadata (changes, revisions, opened files,
// have lists, clients, users) in depot.db. Commands run on it in process, with the command
// names, flags and tagged fields that the callers use. The one depot is //depot/..., mapped to
// each client's root as //depot/... //<client>/...
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Perforce.P4
{
    internal class DepotResult
    {
        public TaggedObjectList Records = new TaggedObjectList();
        public P4ClientErrorList Errors = new P4ClientErrorList();

        public bool Failed
        {
            get { return Errors.Any(e => e.SeverityLevel >= ErrorSeverity.E_FAILED); }
        }

        public void Warn(string message, int code = 0)
        {
            Errors.Add(new P4ClientError(ErrorSeverity.E_WARN, code, message));
        }
    }

    internal class DepotException : Exception
    {
        public DepotException(string message) : base(message) { }
    }

    internal class Depot
    {
        /// <summary>The code of a "no such file(s)" reply.</summary>
        public const int NoSuchFiles = 554768759;
        public const int NotInClientView = 554768771;
        const string DepotRoot = "//depot/";
        static readonly object s_Lock = new object();

        class ChangeRec { public int Id; public string Status, Client, User, Desc; public long Time; }
        class RevRec { public string Depot, Action, Type; public int Rev, Change; public long Time; }
        class OpenRec { public string Depot, Client, User, Action, Type, Moved; public int Change; public bool Locked; }
        class ClientRec { public string Name, Root, Owner; }

        readonly string m_Dir;
        readonly string m_User;
        readonly string m_ClientName;
        string m_ClientRoot;
        int m_Next = 1;
        List<ChangeRec> m_Changes = new List<ChangeRec>();
        List<RevRec> m_Revs = new List<RevRec>();
        List<OpenRec> m_Opens = new List<OpenRec>();
        Dictionary<string, int> m_Have = new Dictionary<string, int>();
        List<ClientRec> m_Clients = new List<ClientRec>();
        List<string> m_Users = new List<string>();
        Dictionary<string, string> m_Flags;
        List<string> m_Args;
        Dictionary<string, string> m_Form;

        Depot(string dir, string user, string client)
        {
            m_Dir = dir;
            m_User = user ?? Environment.UserName;
            m_ClientName = client;
        }

        /// <summary>
        /// Maps a server address to the depot folder; "file:" URIs and plain paths are accepted.
        /// </summary>
        public static string FolderOf(string address)
        {
            if (string.IsNullOrEmpty(address))
                return null;
            Uri uri;
            if (address.StartsWith("file:", StringComparison.OrdinalIgnoreCase) && Uri.TryCreate(address, UriKind.Absolute, out uri))
                return uri.LocalPath;
            return address;
        }

        /// <summary>
        /// Opens a session on the depot folder: the user is registered and the client is created
        /// with the current directory as its root when it is new, as a new client spec would be.
        /// </summary>
        public static void Connect(string address, string user, string client)
        {
            string dir = FolderOf(address);
            if (dir == null || !Directory.Exists(dir))
                throw new P4Exception(ErrorSeverity.E_FATAL, "Connect to server failed; check $P4PORT. No depot folder '" + address + "'.");
            Run(address, user, client, "login", new string[0], null);
        }

        public static DepotResult Run(string address, string user, string client, string command, IList<string> args, Dictionary<string, string> form)
        {
            string dir = FolderOf(address);
            var result = new DepotResult();
            if (dir == null || !Directory.Exists(dir))
            {
                result.Errors.Add(new P4ClientError(ErrorSeverity.E_FATAL, 0, "Connect to server failed; check $P4PORT."));
                return result;
            }
            lock (s_Lock)
            {
                var depot = new Depot(dir, user, client);
                depot.Load();
                try
                {
                    depot.Execute(command, args ?? new string[0], form, result);
                    depot.Save();
                }
                catch (Exception e) when (e is DepotException || e is IOException || e is UnauthorizedAccessException || e is FormatException)
                {
                    result.Errors.Add(new P4ClientError(ErrorSeverity.E_FAILED, 0, e.Message));
                }
            }
            return result;
        }

        #region Storage

        string DbFile { get { return Path.Combine(m_Dir, "depot.db"); } }

        static string Esc(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unesc(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else
                    sb.Append(s[i]);
            }
            return sb.ToString();
        }

        void Load()
        {
            if (System.IO.File.Exists(DbFile))
            {
                foreach (string line in System.IO.File.ReadAllLines(DbFile, Encoding.UTF8))
                {
                    string[] f = line.Split('\t').Select(Unesc).ToArray();
                    switch (f[0])
                    {
                        case "next": m_Next = int.Parse(f[1]); break;
                        case "user": m_Users.Add(f[1]); break;
                        case "client": m_Clients.Add(new ClientRec { Name = f[1], Root = f[2], Owner = f[3] }); break;
                        case "change": m_Changes.Add(new ChangeRec { Id = int.Parse(f[1]), Status = f[2], Client = f[3], User = f[4], Time = long.Parse(f[5]), Desc = f[6] }); break;
                        case "rev": m_Revs.Add(new RevRec { Depot = f[1], Rev = int.Parse(f[2]), Change = int.Parse(f[3]), Action = f[4], Type = f[5], Time = long.Parse(f[6]) }); break;
                        case "open": m_Opens.Add(new OpenRec { Depot = f[1], Client = f[2], User = f[3], Action = f[4], Change = int.Parse(f[5]), Type = f[6], Locked = f[7] == "1", Moved = f[8].Length > 0 ? f[8] : null }); break;
                        case "have": m_Have[f[1] + "\t" + f[2]] = int.Parse(f[3]); break;
                    }
                }
            }
            ClientRec rec = m_Clients.FirstOrDefault(c => c.Name == m_ClientName);
            m_ClientRoot = rec != null ? rec.Root : null;
        }

        void Save()
        {
            var lines = new List<string>();
            Action<object[]> add = f => lines.Add(string.Join("\t", f.Select(o => Esc(Convert.ToString(o)))));
            add(new object[] { "next", m_Next });
            m_Users.ForEach(u => add(new object[] { "user", u }));
            m_Clients.ForEach(c => add(new object[] { "client", c.Name, c.Root, c.Owner }));
            m_Changes.ForEach(c => add(new object[] { "change", c.Id, c.Status, c.Client, c.User, c.Time, c.Desc }));
            m_Revs.ForEach(r => add(new object[] { "rev", r.Depot, r.Rev, r.Change, r.Action, r.Type, r.Time }));
            m_Opens.ForEach(o => add(new object[] { "open", o.Depot, o.Client, o.User, o.Action, o.Change, o.Type, o.Locked ? "1" : "0", o.Moved }));
            foreach (var h in m_Have)
                add(new object[] { "have", h.Key.Split('\t')[0], h.Key.Split('\t')[1], h.Value });
            string tmp = DbFile + ".tmp";
            System.IO.File.WriteAllLines(tmp, lines, Encoding.UTF8);
            if (System.IO.File.Exists(DbFile))
                System.IO.File.Delete(DbFile);
            System.IO.File.Move(tmp, DbFile);
        }

        string RevFile(string depot, int rev)
        {
            return Path.Combine(m_Dir, "files", depot.Substring(2).Replace('/', Path.DirectorySeparatorChar) + "#" + rev);
        }

        static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        #endregion

        #region Paths

        static StringComparison PathComparison
        {
            get { return Path.DirectorySeparatorChar == '\\' ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal; }
        }

        string Rel(string depot)
        {
            return depot.StartsWith(DepotRoot, PathComparison) ? depot.Substring(DepotRoot.Length) : null;
        }

        string LocalOf(string depot)
        {
            string rel = Rel(depot);
            if (rel == null || m_ClientRoot == null)
                return null;
            return Path.Combine(m_ClientRoot, rel.Replace('/', Path.DirectorySeparatorChar));
        }

        string ClientSyntax(string depot, string client)
        {
            string rel = Rel(depot);
            return rel == null ? null : "//" + client + "/" + rel;
        }

        static string SplitVersion(string spec, out string version)
        {
            version = null;
            int i = spec.IndexOfAny(new[] { '#', '@' }, spec.StartsWith("//") ? 2 : 0);
            if (i < 0)
                return spec;
            version = spec.Substring(i);
            return spec.Substring(0, i);
        }

        /// <summary>
        /// Turns a depot, client or local path (or pattern ending in "...") into depot syntax;
        /// null when it lies outside the client view.
        /// </summary>
        string ToDepot(string spec)
        {
            spec = spec.Replace('\\', '/');
            if (spec.StartsWith("//"))
            {
                string clientPrefix = "//" + m_ClientName + "/";
                if (m_ClientName != null && spec.StartsWith(clientPrefix, PathComparison))
                    return DepotRoot + spec.Substring(clientPrefix.Length);
                return spec;
            }
            if (m_ClientRoot == null)
                return null;
            bool pattern = spec.EndsWith("...");
            string local = pattern ? spec.Substring(0, spec.Length - 3) : spec;
            string root = Path.GetFullPath(m_ClientRoot).Replace('\\', '/').TrimEnd('/') + "/";
            string full = local.Length == 0 ? root : Path.GetFullPath(local).Replace('\\', '/');
            if (pattern && !full.EndsWith("/"))
                full += "/";
            if (!(full + (full.EndsWith("/") ? "" : "/")).StartsWith(root, PathComparison))
                return null;
            string rel = full.Length > root.Length ? full.Substring(root.Length) : "";
            return DepotRoot + rel + (pattern ? "..." : "");
        }

        static bool Matches(string pattern, string depot)
        {
            // Only a trailing "..." acts as a wildcard here. Perforce also takes "*" and "..."
            // inside a path, but this compares those as plain text.
            if (pattern.EndsWith("..."))
                return depot.StartsWith(pattern.Substring(0, pattern.Length - 3), PathComparison);
            return string.Equals(pattern, depot, PathComparison);
        }

        /// <summary>
        /// Resolves the file arguments to depot paths. A plain path stands for itself, known or
        /// not; a pattern stands for the known files under it. Unmapped arguments are reported.
        /// </summary>
        List<string> Resolve(DepotResult result, IEnumerable<string> known, out Dictionary<string, string> versions)
        {
            var list = new List<string>();
            versions = new Dictionary<string, string>();
            foreach (string arg in m_Args)
            {
                string version;
                string depot = ToDepot(SplitVersion(arg, out version));
                if (depot == null)
                {
                    result.Warn(arg + " - file(s) not in client view.", NotInClientView);
                    continue;
                }
                var found = depot.EndsWith("...") ? known.Where(d => Matches(depot, d)).Distinct().OrderBy(d => d, StringComparer.Ordinal).ToList() : new List<string> { depot };
                if (found.Count == 0)
                    result.Warn(arg + " - no such file(s).", NoSuchFiles);
                foreach (string d in found)
                {
                    if (!list.Contains(d))
                        list.Add(d);
                    versions[d] = version;
                }
            }
            return list;
        }

        IEnumerable<string> KnownFiles
        {
            get { return m_Revs.Select(r => r.Depot).Concat(m_Opens.Select(o => o.Depot)); }
        }

        #endregion

        #region Queries

        RevRec Head(string depot)
        {
            return m_Revs.Where(r => r.Depot == depot).OrderByDescending(r => r.Rev).FirstOrDefault();
        }

        int HaveRev(string depot)
        {
            int rev;
            return m_Have.TryGetValue(m_ClientName + "\t" + depot, out rev) ? rev : 0;
        }

        void SetHave(string depot, int rev)
        {
            if (rev > 0)
                m_Have[m_ClientName + "\t" + depot] = rev;
            else
                m_Have.Remove(m_ClientName + "\t" + depot);
        }

        OpenRec OurOpen(string depot)
        {
            return m_Opens.FirstOrDefault(o => o.Depot == depot && o.Client == m_ClientName);
        }

        IEnumerable<OpenRec> OtherOpens(string depot)
        {
            return m_Opens.Where(o => o.Depot == depot && o.Client != m_ClientName);
        }

        ChangeRec Change(int id)
        {
            return m_Changes.FirstOrDefault(c => c.Id == id);
        }

        static bool Deleted(RevRec rev)
        {
            return rev == null || rev.Action == "delete" || rev.Action == "move/delete";
        }

        /// <summary>The revision a "#n", "#head", "@n" or "@=n" version names; null for none.</summary>
        RevRec RevAt(string depot, string version)
        {
            var revs = m_Revs.Where(r => r.Depot == depot);
            if (string.IsNullOrEmpty(version) || version == "#head")
                return Head(depot);
            // An "@=n" version names no revision here, and callers take the null as a missing or
            // deleted revision: files and print report no such file, and sync removes a synced
            // copy. On a Perforce server, "@=n" names the revision submitted or shelved in change
            // n.
            if (version.StartsWith("@="))
                return null;
            int n;
            if (version.StartsWith("#") && int.TryParse(version.Substring(1), out n))
                return revs.FirstOrDefault(r => r.Rev == n);
            if (version.StartsWith("@") && int.TryParse(version.Substring(1), out n))
                return revs.Where(r => r.Change <= n).OrderByDescending(r => r.Rev).FirstOrDefault();
            // "#have", "#none", "@label" and "@date" forms all end in this error here, though a
            // Perforce server accepts each of them; "#0" matches no revision and gives null.
            throw new DepotException("Invalid revision '" + version + "'.");
        }

        bool SameAsRev(string depot, int rev)
        {
            string local = LocalOf(depot);
            string stored = RevFile(depot, rev);
            if (rev <= 0 || local == null || !System.IO.File.Exists(local) || !System.IO.File.Exists(stored))
                return false;
            return System.IO.File.ReadAllBytes(local).SequenceEqual(System.IO.File.ReadAllBytes(stored));
        }

        void WriteLocal(string depot, int rev)
        {
            string local = LocalOf(depot);
            Directory.CreateDirectory(Path.GetDirectoryName(local));
            SetWritable(local, true);
            System.IO.File.Copy(RevFile(depot, rev), local, true);
            SetWritable(local, false);
        }

        static void SetWritable(string local, bool writable)
        {
            if (local == null || !System.IO.File.Exists(local))
                return;
            var attributes = System.IO.File.GetAttributes(local);
            System.IO.File.SetAttributes(local, writable ? attributes & ~FileAttributes.ReadOnly : attributes | FileAttributes.ReadOnly);
        }

        static void DeleteLocal(string local)
        {
            if (local != null && System.IO.File.Exists(local))
            {
                SetWritable(local, true);
                System.IO.File.Delete(local);
            }
        }

        #endregion

        #region Command helpers

        static readonly Dictionary<string, string> s_ValueFlags = new Dictionary<string, string>
        {
            { "add", "-c -t" }, { "edit", "-c -t" }, { "reopen", "-c -t" }, { "move", "-c -t" },
            { "delete", "-c" }, { "revert", "-c" }, { "opened", "-c -C -u -m" }, { "changes", "-c -m -s -u" },
            { "filelog", "-c -m" }, { "submit", "-c -d -f" }, { "print", "-o" },
        };

        void ParseArgs(string command, IList<string> args)
        {
            string valueFlags;
            s_ValueFlags.TryGetValue(command, out valueFlags);
            var takesValue = new HashSet<string>((valueFlags ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
            m_Flags = new Dictionary<string, string>();
            m_Args = new List<string>();
            for (int i = 0; i < args.Count; i++)
            {
                string a = args[i];
                if (a == null)
                    continue;
                // A value written against its flag, as in -m5, is kept here as a flag named "-m5"
                // with no value, so Has("-m") stays false; p4 reads it as -m with the value 5.
                if (a.StartsWith("-") && a.Length > 1 && !a.StartsWith("--"))
                {
                    m_Flags[a] = takesValue.Contains(a) && i + 1 < args.Count ? args[++i] : null;
                }
                else
                    m_Args.Add(a);
            }
        }

        bool Has(string flag)
        {
            return m_Flags.ContainsKey(flag);
        }

        string Flag(string flag)
        {
            string value;
            return m_Flags.TryGetValue(flag, out value) ? value : null;
        }

        /// <summary>The pending change that -c names for this client; 0 is the default change.</summary>
        int ChangeArg()
        {
            string c = Flag("-c");
            if (c == null || c == "default")
                return 0;
            int id;
            if (!int.TryParse(c, out id) || id < 0)
                throw new DepotException("Invalid changelist number '" + c + "'.");
            if (id == 0)
                return 0;
            ChangeRec change = Change(id);
            if (change == null)
                throw new DepotException("Change " + id + " unknown.");
            if (change.Status != "pending")
                throw new DepotException("Change " + id + " is already committed.");
            if (change.Client != m_ClientName)
                throw new DepotException("Change " + id + " belongs to client " + change.Client + ".");
            return id;
        }

        static string ApplyType(string current, string option)
        {
            if (string.IsNullOrEmpty(option))
                return current;
            if (!option.StartsWith("+"))
                return option;
            string type = current ?? "text";
            foreach (char m in option.Substring(1))
                if (type.IndexOf('+') < 0 || type.Substring(type.IndexOf('+')).IndexOf(m) < 0)
                    type += (type.IndexOf('+') < 0 ? "+" : "") + m;
            return type;
        }

        static bool Exclusive(string type)
        {
            return type != null && type.IndexOf('+') >= 0 && type.Substring(type.IndexOf('+')).IndexOf('l') >= 0;
        }

        static string DetectType(string local)
        {
            if (local != null && System.IO.File.Exists(local))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(local);
                if (bytes.Take(8192).Any(b => b == 0))
                    return "binary";
            }
            return "text";
        }

        static string ChangeName(int change)
        {
            return change == 0 ? "default" : change.ToString();
        }

        TaggedObject FileRecord(string depot, OpenRec open)
        {
            var rec = new TaggedObject();
            rec["depotFile"] = depot;
            rec["clientFile"] = LocalOf(depot);
            if (open != null)
            {
                rec["action"] = open.Action;
                rec["change"] = ChangeName(open.Change);
                rec["type"] = open.Type;
            }
            return rec;
        }

        /// <summary>The other workspace's open that keeps this one from opening the file, or null.</summary>
        OpenRec ExclusiveHolder(string depot, string type)
        {
            // An exclusive (+l) file is open in one workspace at a time, whichever side asked for it.
            OpenRec other = OtherOpens(depot).FirstOrDefault();
            return other != null && (Exclusive(type) || OtherOpens(depot).Any(o => Exclusive(o.Type))) ? other : null;
        }

        void CheckExclusive(string depot, string type)
        {
            OpenRec other = ExclusiveHolder(depot, type);
            if (other != null)
                throw new DepotException(depot + " - can't open exclusive file already opened by " + other.User + "@" + other.Client + ".");
        }

        #endregion

        void Execute(string command, IList<string> args, Dictionary<string, string> form, DepotResult result)
        {
            ParseArgs(command, args);
            m_Form = form;
            if (m_ClientName != null && m_ClientRoot == null)
            {
                m_ClientRoot = Directory.GetCurrentDirectory();
                m_Clients.Add(new ClientRec { Name = m_ClientName, Root = m_ClientRoot, Owner = m_User });
            }
            if (!m_Users.Contains(m_User))
                m_Users.Add(m_User);
            switch (command)
            {
                // Any user is accepted here with no password or ticket check, whereas a Perforce
                // server's login checks the password and issues a ticket.
                case "login": break;
                case "info": Info(result); break;
                case "client": ClientSpec(result); break;
                case "users": Users(result); break;
                case "fstat": Fstat(result); break;
                case "files": Files(result); break;
                case "where": Where(result); break;
                case "add": Add(result); break;
                case "edit": Edit(result); break;
                case "delete": Delete(result); break;
                case "revert": Revert(result); break;
                case "reopen": Reopen(result); break;
                case "move": Move(result); break;
                case "sync": Sync(result); break;
                case "lock": Lock(result, true); break;
                case "unlock": Lock(result, false); break;
                case "opened": Opened(result); break;
                case "diff": Diff(result); break;
                case "submit": Submit(result); break;
                case "changes": Changes(result); break;
                case "change": ChangeSpec(result); break;
                case "describe": Describe(result); break;
                case "filelog": Filelog(result); break;
                case "print": Print(result); break;
                default: throw new DepotException("Unknown command.  Try 'p4 help' for info.");
            }
        }

        #region Commands

        void Info(DepotResult result)
        {
            var rec = new TaggedObject();
            rec["userName"] = m_User;
            rec["clientName"] = m_ClientName ?? "*unknown*";
            rec["clientRoot"] = m_ClientRoot;
            rec["serverRoot"] = Path.GetFullPath(m_Dir);
            // A fixed version string is reported here; a Perforce server reports its own build.
            rec["serverVersion"] = "P4D/LOCALFOLDER/2015.1/1";
            result.Records.Add(rec);
        }

        void ClientSpec(DepotResult result)
        {
            var rec = new TaggedObject();
            rec["Client"] = m_ClientName;
            rec["Owner"] = m_Clients.First(c => c.Name == m_ClientName).Owner;
            rec["Root"] = m_ClientRoot;
            // Only these four fields are returned, and the view is always the single depot-wide
            // mapping; a client spec from a Perforce server also carries fields such as Host,
            // Options and LineEnd.
            rec["View0"] = DepotRoot + "... //" + m_ClientName + "/...";
            result.Records.Add(rec);
        }

        void Users(DepotResult result)
        {
            foreach (string user in m_Users.Where(u => m_Args.Count == 0 || m_Args.Contains(u)))
            {
                var rec = new TaggedObject();
                rec["User"] = user;
                // FullName repeats the user name because no full name is kept here; a Perforce
                // server returns the name from the user spec, along with fields such as Email.
                rec["FullName"] = user;
                result.Records.Add(rec);
            }
        }

        void Fstat(DepotResult result)
        {
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, KnownFiles, out versions))
            {
                RevRec head = Head(depot);
                OpenRec open = OurOpen(depot);
                var others = OtherOpens(depot).ToList();
                if (head == null && open == null && others.Count == 0)
                {
                    if (!depot.EndsWith("..."))
                        result.Warn(depot + " - no such file(s).", NoSuchFiles);
                    continue;
                }
                TaggedObject rec = FileRecord(depot, open);
                rec["isMapped"] = "";
                if (head != null)
                {
                    rec["headAction"] = head.Action;
                    rec["headType"] = head.Type;
                    rec["headTime"] = head.Time.ToString();
                    rec["headRev"] = head.Rev.ToString();
                    rec["headChange"] = head.Change.ToString();
                }
                if (HaveRev(depot) > 0)
                    rec["haveRev"] = HaveRev(depot).ToString();
                if (open != null)
                {
                    rec["actionOwner"] = open.User;
                    if (open.Locked)
                        rec["ourLock"] = "";
                }
                if (others.Count > 0)
                {
                    rec["otherOpen"] = others.Count.ToString();
                    for (int i = 0; i < others.Count; i++)
                    {
                        rec["otherOpen" + i] = others[i].User + "@" + others[i].Client;
                        rec["otherAction" + i] = others[i].Action;
                        rec["otherChange" + i] = ChangeName(others[i].Change);
                    }
                    var locks = others.Where(o => o.Locked).ToList();
                    if (locks.Count > 0)
                    {
                        rec["otherLock"] = locks.Count.ToString();
                        rec["otherLock0"] = locks[0].User + "@" + locks[0].Client;
                    }
                }
                result.Records.Add(rec);
            }
        }

        void Files(DepotResult result)
        {
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, m_Revs.Select(r => r.Depot), out versions))
            {
                RevRec rev = RevAt(depot, versions[depot]);
                if (rev == null || (Has("-e") && Deleted(rev)))
                {
                    if (!depot.EndsWith("..."))
                        result.Warn(depot + " - no such file(s).", NoSuchFiles);
                    continue;
                }
                var rec = new TaggedObject();
                rec["depotFile"] = depot;
                rec["rev"] = rev.Rev.ToString();
                rec["change"] = rev.Change.ToString();
                rec["action"] = rev.Action;
                rec["type"] = rev.Type;
                rec["time"] = rev.Time.ToString();
                result.Records.Add(rec);
            }
        }

        void Where(DepotResult result)
        {
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, KnownFiles, out versions))
            {
                if (Rel(depot) == null)
                {
                    result.Warn(depot + " - file(s) not in client view.", NotInClientView);
                    continue;
                }
                var rec = new TaggedObject();
                rec["depotFile"] = depot;
                rec["clientFile"] = ClientSyntax(depot, m_ClientName);
                rec["path"] = LocalOf(depot);
                result.Records.Add(rec);
            }
        }

        void Add(DepotResult result)
        {
            int change = ChangeArg();
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, KnownFiles, out versions))
            {
                RevRec head = Head(depot);
                OpenRec open = OurOpen(depot);
                if (open != null)
                    result.Warn(depot + " - currently opened for " + open.Action);
                else if (!Deleted(head))
                    result.Warn(depot + " - can't add existing file");
                else
                {
                    string local = LocalOf(depot);
                    string type = ApplyType(DetectType(local), Flag("-t"));
                    CheckExclusive(depot, type);
                    open = new OpenRec { Depot = depot, Client = m_ClientName, User = m_User, Action = "add", Change = change, Type = type };
                    m_Opens.Add(open);
                    SetWritable(local, true);
                    TaggedObject rec = FileRecord(depot, open);
                    rec["workRev"] = ((head != null ? head.Rev : 0) + 1).ToString();
                    result.Records.Add(rec);
                }
            }
        }

        void Edit(DepotResult result)
        {
            int change = ChangeArg();
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, KnownFiles, out versions))
            {
                RevRec head = Head(depot);
                OpenRec open = OurOpen(depot);
                if (open != null)
                    result.Warn(depot + " - currently opened for " + open.Action);
                else if (Deleted(head) || HaveRev(depot) == 0)
                    result.Warn(depot + " - file(s) not on client.");
                else
                {
                    string type = ApplyType(head.Type, Flag("-t"));
                    OpenRec other = ExclusiveHolder(depot, type);
                    if (other != null)
                    {
                        // Edit skips a file held in another workspace with a warning; the others still open.
                        result.Warn(depot + " - can't edit exclusive file already opened by " + other.User + "@" + other.Client + ".");
                        continue;
                    }
                    open = new OpenRec { Depot = depot, Client = m_ClientName, User = m_User, Action = "edit", Change = change, Type = type };
                    m_Opens.Add(open);
                    SetWritable(LocalOf(depot), true);
                    TaggedObject rec = FileRecord(depot, open);
                    rec["workRev"] = (HaveRev(depot) + 1).ToString();
                    result.Records.Add(rec);
                }
            }
        }

        void Delete(DepotResult result)
        {
            int change = ChangeArg();
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, m_Revs.Select(r => r.Depot), out versions))
            {
                RevRec head = Head(depot);
                OpenRec open = OurOpen(depot);
                if (open != null)
                    result.Warn(depot + " - currently opened for " + open.Action);
                else if (Deleted(head))
                    result.Warn(depot + " - no such file(s).", NoSuchFiles);
                else if (HaveRev(depot) == 0 && !Has("-v"))
                    result.Warn(depot + " - file(s) not on client.");
                else
                {
                    CheckExclusive(depot, head.Type);
                    open = new OpenRec { Depot = depot, Client = m_ClientName, User = m_User, Action = "delete", Change = change, Type = head.Type };
                    m_Opens.Add(open);
                    DeleteLocal(LocalOf(depot));
                    result.Records.Add(FileRecord(depot, open));
                }
            }
        }

        /// <summary>Our opened files that the arguments name (all of them without arguments).</summary>
        List<OpenRec> OpenedByArgs(DepotResult result)
        {
            var ours = m_Opens.Where(o => o.Client == m_ClientName).ToList();
            if (m_Args.Count == 0)
                return ours;
            Dictionary<string, string> versions;
            var names = Resolve(new DepotResult(), ours.Select(o => o.Depot), out versions);
            return ours.Where(o => names.Contains(o.Depot)).ToList();
        }

        void Revert(DepotResult result)
        {
            var opens = OpenedByArgs(result);
            if (Has("-c"))
            {
                int change = ChangeArg();
                opens = opens.Where(o => o.Change == change).ToList();
            }
            bool anyOpen = opens.Count > 0;
            if (Has("-a"))
                opens = opens.Where(o => o.Action == "edit" && SameAsRev(o.Depot, HaveRev(o.Depot))).ToList();
            // A move is reverted as a pair: the new name goes and the old one comes back.
            foreach (OpenRec partner in opens.Where(o => o.Moved != null).Select(o => OurOpen(o.Moved)).Where(p => p != null).ToList())
                if (!opens.Contains(partner))
                    opens.Add(partner);
            if (!anyOpen)
            {
                result.Warn((m_Args.Count > 0 ? string.Join(" ", m_Args) + " - " : "") + "file(s) not opened on this client.");
                return;
            }
            foreach (OpenRec open in opens)
            {
                m_Opens.Remove(open);
                int have = HaveRev(open.Depot);
                string local = LocalOf(open.Depot);
                // -k is not read here, so a reverted edit, delete or move/delete always gets its
                // have revision written back and a move/add copy is always removed; p4 revert -k
                // leaves workspace files as they are.
                if (open.Action == "move/add")
                    DeleteLocal(local);
                else if (open.Action != "add" && have > 0)
                    WriteLocal(open.Depot, have);
                TaggedObject rec = FileRecord(open.Depot, null);
                rec["oldAction"] = open.Action;
                rec["action"] = "reverted";
                if (have > 0)
                    rec["haveRev"] = have.ToString();
                result.Records.Add(rec);
            }
        }

        void Reopen(DepotResult result)
        {
            var opens = OpenedByArgs(result);
            if (opens.Count == 0)
                result.Warn("file(s) not opened on this client.");
            int change = Has("-c") ? ChangeArg() : -1;
            foreach (OpenRec open in opens)
            {
                if (change >= 0)
                    open.Change = change;
                open.Type = ApplyType(open.Type, Flag("-t"));
                result.Records.Add(FileRecord(open.Depot, open));
            }
        }

        void Move(DepotResult result)
        {
            if (m_Args.Count != 2)
                throw new DepotException("Usage: move [-c changelist#] [-t filetype] fromFile toFile");
            int change = ChangeArg();
            string from = ToDepot(m_Args[0]), to = ToDepot(m_Args[1]);
            if (from == null || to == null)
                throw new DepotException("file(s) not in client view.");
            OpenRec open = OurOpen(from);
            if (open == null)
            {
                // A file that is not open yet is opened for edit first.
                if (Deleted(Head(from)) || HaveRev(from) == 0)
                    throw new DepotException(m_Args[0] + " - file(s) not on client.");
                CheckExclusive(from, Head(from).Type);
                open = new OpenRec { Depot = from, Client = m_ClientName, User = m_User, Action = "edit", Change = change, Type = Head(from).Type };
                m_Opens.Add(open);
            }
            if (open.Action != "edit" && open.Action != "add")
                throw new DepotException(m_Args[0] + " - can't move (already opened for " + open.Action + ").");
            if (!Deleted(Head(to)) || OurOpen(to) != null)
                throw new DepotException(m_Args[1] + " - can't move to an existing file.");
            string fromLocal = LocalOf(from), toLocal = LocalOf(to);
            if (System.IO.File.Exists(fromLocal))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(toLocal));
                System.IO.File.Move(fromLocal, toLocal);
            }
            string type = ApplyType(open.Type, Flag("-t"));
            if (open.Action == "add")
                m_Opens.Remove(open);
            else
            {
                open.Action = "move/delete";
                open.Moved = to;
                open.Change = change;
            }
            var moved = new OpenRec { Depot = to, Client = m_ClientName, User = m_User, Action = open.Action == "add" ? "add" : "move/add", Change = change, Type = type, Moved = open.Action == "add" ? null : from };
            m_Opens.Add(moved);
            TaggedObject rec = FileRecord(to, moved);
            rec["fromFile"] = from;
            result.Records.Add(rec);
        }

        void Sync(DepotResult result)
        {
            Dictionary<string, string> versions;
            // Sync flags are not read here. With -n, files are still written, whereas p4 sync -n
            // only previews. With -f, files already at the target revision are skipped, whereas p4
            // sync -f rewrites them.
            if (m_Args.Count == 0)
                m_Args.Add(DepotRoot + "...");
            bool any = false;
            foreach (string depot in Resolve(result, m_Revs.Select(r => r.Depot), out versions))
            {
                RevRec target = RevAt(depot, versions[depot]);
                int have = HaveRev(depot);
                if (target == null && Head(depot) == null)
                {
                    if (!result.Errors.Any(e => e.ErrorMessage.StartsWith(depot)))
                        result.Warn(depot + " - no such file(s).", NoSuchFiles);
                    continue;
                }
                if (OurOpen(depot) != null)
                {
                    result.Warn(depot + " - is opened and not being changed");
                    continue;
                }
                var rec = new TaggedObject();
                rec["depotFile"] = depot;
                rec["clientFile"] = LocalOf(depot);
                if (Deleted(target))
                {
                    if (have == 0)
                        continue;
                    DeleteLocal(LocalOf(depot));
                    SetHave(depot, 0);
                    rec["action"] = "deleted";
                }
                else
                {
                    if (have == target.Rev)
                        continue;
                    WriteLocal(depot, target.Rev);
                    SetHave(depot, target.Rev);
                    rec["action"] = have == 0 ? "added" : "updated";
                    rec["rev"] = target.Rev.ToString();
                }
                any = true;
                result.Records.Add(rec);
            }
            if (!any && result.Errors.Count == 0)
                result.Warn("file(s) up-to-date.");
        }

        void Lock(DepotResult result, bool locking)
        {
            var opens = OpenedByArgs(result);
            if (opens.Count == 0)
                result.Warn("file(s) not opened on this client.");
            foreach (OpenRec open in opens)
            {
                OpenRec other = OtherOpens(open.Depot).FirstOrDefault(o => o.Locked);
                if (locking && other != null)
                {
                    result.Warn(open.Depot + " - already locked by " + other.User + "@" + other.Client);
                    continue;
                }
                open.Locked = locking;
                result.Records.Add(FileRecord(open.Depot, open));
            }
        }

        void Opened(DepotResult result)
        {
            IEnumerable<OpenRec> opens = m_Opens;
            if (!Has("-a") || Has("-C"))
                opens = opens.Where(o => o.Client == (Flag("-C") ?? m_ClientName));
            if (Has("-u"))
                opens = opens.Where(o => o.User == Flag("-u"));
            if (Has("-c"))
            {
                string c = Flag("-c");
                int change = c == "default" ? 0 : int.Parse(c);
                opens = opens.Where(o => o.Change == change);
            }
            if (m_Args.Count > 0)
            {
                var patterns = m_Args.Select(a => ToDepot(SplitVersion(a, out string version))).Where(p => p != null).ToList();
                opens = opens.Where(o => patterns.Any(p => Matches(p, o.Depot)));
            }
            var list = opens.ToList();
            int max;
            if (Has("-m") && int.TryParse(Flag("-m"), out max) && max > 0)
                list = list.Take(max).ToList();
            if (list.Count == 0)
                result.Warn("file(s) not opened on this client.");
            foreach (OpenRec open in list)
            {
                var rec = new TaggedObject();
                rec["depotFile"] = open.Depot;
                rec["clientFile"] = ClientSyntax(open.Depot, open.Client);
                int have;
                if (m_Have.TryGetValue(open.Client + "\t" + open.Depot, out have))
                    rec["rev"] = have.ToString();
                rec["action"] = open.Action;
                rec["change"] = ChangeName(open.Change);
                rec["type"] = open.Type;
                rec["user"] = open.User;
                rec["client"] = open.Client;
                if (open.Locked)
                    rec["ourLock"] = "";
                result.Records.Add(rec);
            }
        }

        void Diff(DepotResult result)
        {
            foreach (OpenRec open in OpenedByArgs(result).Where(o => o.Action == "edit"))
            {
                string local = LocalOf(open.Depot);
                // Without -sa, every file open for edit is returned with no diff text, whereas p4
                // diff prints the differences themselves. Files open for add, delete or move are
                // never returned here.
                if (!Has("-sa") || !SameAsRev(open.Depot, HaveRev(open.Depot)))
                {
                    TaggedObject rec = FileRecord(open.Depot, null);
                    rec["rev"] = HaveRev(open.Depot).ToString();
                    rec["type"] = open.Type;
                    result.Records.Add(rec);
                }
            }
        }

        void Submit(DepotResult result)
        {
            int id = ChangeArg();
            var opens = m_Opens.Where(o => o.Client == m_ClientName && o.Change == id).ToList();
            if (id == 0 && m_Args.Count > 0)
            {
                var named = OpenedByArgs(result);
                opens = opens.Where(o => named.Contains(o)).ToList();
            }
            if (Flag("-f") == "revertunchanged")
            {
                foreach (OpenRec open in opens.Where(o => o.Action == "edit" && SameAsRev(o.Depot, HaveRev(o.Depot))).ToList())
                {
                    m_Opens.Remove(open);
                    opens.Remove(open);
                    SetWritable(LocalOf(open.Depot), false);
                    TaggedObject rec = FileRecord(open.Depot, null);
                    rec["action"] = "reverted";
                    result.Records.Add(rec);
                }
            }
            if (opens.Count == 0)
                throw new DepotException("No files to submit.");
            foreach (OpenRec open in opens)
            {
                OpenRec other = OtherOpens(open.Depot).FirstOrDefault(o => o.Locked);
                if (other != null)
                    throw new DepotException(open.Depot + " - locked by " + other.User + "@" + other.Client + ". Submit aborted.");
                if (open.Action != "delete" && open.Action != "move/delete" && !System.IO.File.Exists(LocalOf(open.Depot)))
                    throw new DepotException(LocalOf(open.Depot) + " - missing, unable to submit. Submit aborted.");
            }
            // A numbered pending change keeps its number when submitted here. A Perforce server
            // gives it a new number when later changes have been created since, and reports the
            // new number in submittedChange.
            ChangeRec change = Change(id);
            if (change == null)
            {
                change = new ChangeRec { Id = m_Next++, Client = m_ClientName, User = m_User, Desc = Flag("-d") ?? "" };
                m_Changes.Add(change);
            }
            else if (Flag("-d") != null)
                change.Desc = Flag("-d");
            change.Status = "submitted";
            change.Time = Now();
            foreach (OpenRec open in opens)
            {
                RevRec head = Head(open.Depot);
                var rev = new RevRec { Depot = open.Depot, Rev = (head != null ? head.Rev : 0) + 1, Change = change.Id, Action = open.Action, Type = open.Type, Time = change.Time };
                string local = LocalOf(open.Depot);
                if (open.Action == "delete" || open.Action == "move/delete")
                    SetHave(open.Depot, 0);
                else
                {
                    string stored = RevFile(open.Depot, rev.Rev);
                    Directory.CreateDirectory(Path.GetDirectoryName(stored));
                    System.IO.File.Copy(local, stored, true);
                    SetHave(open.Depot, rev.Rev);
                    SetWritable(local, false);
                }
                m_Revs.Add(rev);
                m_Opens.Remove(open);
                TaggedObject rec = FileRecord(open.Depot, null);
                rec["rev"] = rev.Rev.ToString();
                rec["action"] = open.Action;
                result.Records.Add(rec);
            }
            var done = new TaggedObject();
            done["submittedChange"] = change.Id.ToString();
            result.Records.Add(done);
        }

        TaggedObject ChangeRecord(ChangeRec change, bool fullDescription)
        {
            var rec = new TaggedObject();
            rec["change"] = change.Id.ToString();
            rec["time"] = change.Time.ToString();
            rec["user"] = change.User;
            rec["client"] = change.Client;
            rec["status"] = change.Status;
            rec["desc"] = fullDescription || change.Desc.Length <= 31 ? change.Desc : change.Desc.Substring(0, 31);
            return rec;
        }

        void Changes(DepotResult result)
        {
            IEnumerable<ChangeRec> changes = m_Changes;
            if (Has("-s"))
                changes = changes.Where(c => c.Status == Flag("-s"));
            if (Has("-c"))
                changes = changes.Where(c => c.Client == Flag("-c"));
            if (Has("-u"))
                changes = changes.Where(c => c.User == Flag("-u"));
            if (m_Args.Count > 0)
            {
                Dictionary<string, string> versions;
                var files = Resolve(new DepotResult(), KnownFiles, out versions);
                changes = changes.Where(c => m_Revs.Any(r => r.Change == c.Id && files.Contains(r.Depot))
                    || m_Opens.Any(o => o.Change == c.Id && o.Client == c.Client && files.Contains(o.Depot)));
            }
            changes = changes.OrderByDescending(c => c.Id);
            int max;
            if (Has("-m") && int.TryParse(Flag("-m"), out max) && max > 0)
                changes = changes.Take(max);
            foreach (ChangeRec change in changes)
                result.Records.Add(ChangeRecord(change, Has("-l") || Has("-L")));
        }

        void ChangeSpec(DepotResult result)
        {
            int id;
            if (Has("-d"))
            {
                if (m_Args.Count != 1 || !int.TryParse(m_Args[0], out id) || Change(id) == null)
                    throw new DepotException("Change " + (m_Args.Count > 0 ? m_Args[0] : "") + " unknown.");
                ChangeRec change = Change(id);
                if (change.Status != "pending")
                    throw new DepotException("Change " + id + " is already committed.");
                if (change.Client != m_ClientName)
                    throw new DepotException("Change " + id + " belongs to client " + change.Client + ".");
                int open = m_Opens.Count(o => o.Change == id && o.Client == change.Client);
                if (open > 0)
                    throw new DepotException("Change " + id + " has " + open + " open file(s) associated with it and can't be deleted.");
                m_Changes.Remove(change);
                var deleted = new TaggedObject();
                deleted["change"] = id.ToString();
                result.Records.Add(deleted);
                return;
            }
            string number = m_Form != null && m_Form.ContainsKey("Change") ? m_Form["Change"] : "new";
            string desc = m_Form != null && m_Form.ContainsKey("Description") ? m_Form["Description"] ?? "" : "";
            ChangeRec rec;
            if (number == "new")
            {
                rec = new ChangeRec { Id = m_Next++, Status = "pending", Client = m_ClientName, User = m_User, Desc = desc, Time = Now() };
                m_Changes.Add(rec);
            }
            else
            {
                rec = int.TryParse(number, out id) ? Change(id) : null;
                if (rec == null)
                    throw new DepotException("Change " + number + " unknown.");
                if (rec.Status != "pending" || rec.Client != m_ClientName)
                    throw new DepotException("Change " + number + " can't be updated from this client.");
                rec.Desc = desc;
            }
            var created = new TaggedObject();
            created["change"] = rec.Id.ToString();
            result.Records.Add(created);
        }

        void Describe(DepotResult result)
        {
            foreach (string arg in m_Args)
            {
                int id;
                ChangeRec change = int.TryParse(arg, out id) ? Change(id) : null;
                if (change == null)
                    throw new DepotException(arg + " - no such changelist.");
                TaggedObject rec = ChangeRecord(change, true);
                int i = 0;
                // With -S, a Perforce server lists a pending change's shelved files. Nothing is
                // shelved here, so with -S a pending change comes back with no files.
                if (change.Status == "submitted")
                {
                    foreach (RevRec rev in m_Revs.Where(r => r.Change == id))
                    {
                        rec["depotFile" + i] = rev.Depot;
                        rec["action" + i] = rev.Action;
                        rec["type" + i] = rev.Type;
                        rec["rev" + i++] = rev.Rev.ToString();
                    }
                }
                else if (!Has("-S"))
                {
                    foreach (OpenRec open in m_Opens.Where(o => o.Change == id && o.Client == change.Client))
                    {
                        rec["depotFile" + i] = open.Depot;
                        rec["action" + i] = open.Action;
                        rec["type" + i] = open.Type;
                        rec["rev" + i++] = HaveRev(open.Depot).ToString();
                    }
                }
                result.Records.Add(rec);
            }
        }

        void Filelog(DepotResult result)
        {
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, m_Revs.Select(r => r.Depot), out versions))
            {
                var revs = m_Revs.Where(r => r.Depot == depot).OrderByDescending(r => r.Rev).ToList();
                int max;
                if (Has("-m") && int.TryParse(Flag("-m"), out max) && max > 0)
                    revs = revs.Take(max).ToList();
                if (revs.Count == 0)
                {
                    if (!depot.EndsWith("..."))
                        result.Warn(depot + " - no such file(s).", NoSuchFiles);
                    continue;
                }
                var rec = new TaggedObject();
                rec["depotFile"] = depot;
                for (int i = 0; i < revs.Count; i++)
                {
                    ChangeRec change = Change(revs[i].Change);
                    rec["rev" + i] = revs[i].Rev.ToString();
                    rec["change" + i] = revs[i].Change.ToString();
                    rec["action" + i] = revs[i].Action;
                    rec["type" + i] = revs[i].Type;
                    rec["time" + i] = revs[i].Time.ToString();
                    rec["user" + i] = change.User;
                    rec["client" + i] = change.Client;
                    rec["desc" + i] = Has("-l") || change.Desc.Length <= 31 ? change.Desc : change.Desc.Substring(0, 31);
                }
                result.Records.Add(rec);
            }
        }

        void Print(DepotResult result)
        {
            Dictionary<string, string> versions;
            foreach (string depot in Resolve(result, m_Revs.Select(r => r.Depot), out versions))
            {
                RevRec rev = RevAt(depot, versions[depot]);
                if (Deleted(rev))
                {
                    result.Warn(depot + (versions[depot] ?? "") + " - no such file(s).", NoSuchFiles);
                    continue;
                }
                string output = Flag("-o");
                if (output != null)
                {
                    string dir = Path.GetDirectoryName(Path.GetFullPath(output));
                    Directory.CreateDirectory(dir);
                    SetWritable(output, true);
                    System.IO.File.Copy(RevFile(depot, rev.Rev), output, true);
                }
                var rec = new TaggedObject();
                rec["depotFile"] = depot;
                rec["rev"] = rev.Rev.ToString();
                rec["change"] = rev.Change.ToString();
                rec["action"] = rev.Action;
                rec["type"] = rev.Type;
                rec["time"] = rev.Time.ToString();
                if (output == null)
                    rec["content"] = System.IO.File.ReadAllText(RevFile(depot, rev.Rev));
                result.Records.Add(rec);
            }
        }

        #endregion
    }
}
