// Stand-in for the object layer of P4API.NET (Perforce.P4): server, repository, connection and
// client. Every call runs the matching p4 command on the local depot folder of Depot.cs and
// reads its tagged records; errors are thrown as P4Exception, warnings are not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Perforce.P4
{
    public class ServerAddress
    {
        public ServerAddress(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; private set; }

        public override string ToString()
        {
            return Uri;
        }
    }

    public class Server
    {
        public Server(ServerAddress address)
        {
            Address = address;
        }

        public ServerAddress Address { get; private set; }
    }

    public class Connection : IDisposable
    {
        Client m_Client;
        bool m_Connected;

        public Connection(Server server)
        {
            Server = server;
        }

        public Server Server { get; private set; }
        public string UserName { get; set; }
        public TimeSpan CommandTimeout { get; set; }
        public Credential Credential { get; private set; }

        public Client Client
        {
            get { return m_Client; }
            set
            {
                m_Client = value;
                if (value != null)
                    value.Connection = this;
            }
        }

        /// <summary>
        /// The options are ignored. The stub only registers the user and workspace with Depot and
        /// marks itself connected, whereas P4API.NET opens a session with the server here.
        /// </summary>
        public bool Connect(Options options)
        {
            Depot.Connect(Server.Address.Uri, UserName, m_Client != null ? m_Client.Name : null);
            m_Connected = true;
            return true;
        }

        public bool connectionEstablished()
        {
            return m_Connected;
        }

        public bool Disconnect()
        {
            m_Connected = false;
            return true;
        }

        /// <summary>
        /// The password is ignored, and the ticket is a fresh random GUID. P4API.NET instead checks
        /// the password with the server and returns the ticket the server issues.
        /// </summary>
        public Credential Login(string password)
        {
            Run("login", null);
            Credential = new Credential(UserName, Guid.NewGuid().ToString("N"));
            return Credential;
        }

        public void Dispose()
        {
            Disconnect();
        }

        internal DepotResult Run(string command, Options options, IEnumerable<FileSpec> files = null, Dictionary<string, string> form = null, params string[] extraArgs)
        {
            if (!m_Connected)
                throw new P4Exception(ErrorSeverity.E_FATAL, "Not connected to the server.");
            var args = options != null ? options.ToArguments() : new List<string>();
            if (files != null)
                args.AddRange(files.Where(f => f != null).Select(f => f.ToArgument()).Where(a => a != null));
            args.AddRange(extraArgs);
            DepotResult result = Depot.Run(Server.Address.Uri, UserName, m_Client != null ? m_Client.Name : null, command, args, form);
            P4ClientError error = result.Errors.FirstOrDefault(e => e.SeverityLevel >= ErrorSeverity.E_FAILED);
            if (error != null)
                throw new P4Exception(error.SeverityLevel, error.ErrorMessage);
            return result;
        }
    }

    public class Client
    {
        public string Name { get; set; }
        public string Root { get; set; }
        internal Connection Connection { get; set; }

        IList<FileSpec> RunFiles(string command, IList<FileSpec> files, Options options)
        {
            if (files == null || files.Count == 0)
                return new List<FileSpec>();
            return Connection.Run(command, options, files).Records.Where(r => r.ContainsKey("depotFile")).Select(FileSpec.FromRecord).ToList();
        }

        public IList<FileSpec> AddFiles(IList<FileSpec> files, Options options) { return RunFiles("add", files, options); }
        public IList<FileSpec> EditFiles(IList<FileSpec> files, Options options) { return RunFiles("edit", files, options); }
        public IList<FileSpec> DeleteFiles(IList<FileSpec> files, Options options) { return RunFiles("delete", files, options); }
        public IList<FileSpec> RevertFiles(IList<FileSpec> files, Options options) { return RunFiles("revert", files, options); }
        public IList<FileSpec> ReopenFiles(IList<FileSpec> files, Options options) { return RunFiles("reopen", files, options); }
        public IList<FileSpec> SyncFiles(IList<FileSpec> files, Options options) { return RunFiles("sync", files, options); }
        public IList<FileSpec> LockFiles(IList<FileSpec> files, Options options) { return RunFiles("lock", files, options); }
        public IList<FileSpec> UnlockFiles(IList<FileSpec> files, Options options) { return RunFiles("unlock", files, options); }

        public IList<FileSpec> MoveFiles(FileSpec fromFile, FileSpec toFile, Options options)
        {
            return RunFiles("move", new List<FileSpec> { fromFile, toFile }, options);
        }

        /// <summary>Where each file lies in depot, client and local syntax.</summary>
        public IList<FileSpec> GetClientFileMappings(IList<FileSpec> files)
        {
            return RunFiles("where", files, null);
        }
    }

    public class Repository : IDisposable
    {
        public Repository(Server server, bool useTickets)
        {
            Server = server;
            Connection = new Connection(server);
        }

        public Server Server { get; private set; }
        public Connection Connection { get; private set; }

        public ServerMetaData GetServerMetaData(Options options)
        {
            TaggedObject info = Connection.Run("info", options).Records[0];
            string[] version = info["serverVersion"].Split('/');
            int major;
            int.TryParse(version[2].Split('.')[0], out major);
            return new ServerMetaData
            {
                Root = info["serverRoot"],
                Version = new ServerVersion { Product = version[0], Major = major, Minor = version[2].Substring(version[2].IndexOf('.') + 1) },
            };
        }

        public ClientMetadata GetClientMetadata()
        {
            TaggedObject info = Connection.Run("info", null).Records[0];
            return new ClientMetadata { Name = info["clientName"], Root = info["clientRoot"] };
        }

        public User GetUser(string user)
        {
            TaggedObject rec = Connection.Run("users", null, null, null, user).Records.FirstOrDefault();
            return rec == null ? null : new User { Id = rec["User"], FullName = rec["FullName"] };
        }

        public IList<Changelist> GetChangelists(Options options, params FileSpec[] files)
        {
            return Connection.Run("changes", options, files).Records.Select(r => Changelist.FromRecord(r, Connection)).ToList();
        }

        public Changelist GetChangelist(int changelistId)
        {
            return GetChangelist(changelistId, new DescribeCmdOptions(DescribeChangelistCmdFlags.None, 0, 0));
        }

        public Changelist GetChangelist(int changelistId, Options options)
        {
            TaggedObject rec = Connection.Run("describe", options, null, null, changelistId.ToString()).Records[0];
            return Changelist.FromRecord(rec, Connection);
        }

        public Changelist CreateChangelist(Changelist changelist)
        {
            var form = new Dictionary<string, string> { { "Change", "new" }, { "Description", changelist.Description } };
            int id = int.Parse(Connection.Run("change", null, null, form, "-i").Records[0]["change"]);
            return GetChangelist(id);
        }

        public Changelist UpdateChangelist(Changelist changelist)
        {
            var form = new Dictionary<string, string> { { "Change", changelist.Id.ToString() }, { "Description", changelist.Description } };
            Connection.Run("change", null, null, form, "-i");
            return GetChangelist(changelist.Id);
        }

        public void DeleteChangelist(Changelist changelist, Options options)
        {
            Connection.Run("change", options, null, null, "-d", changelist.Id.ToString());
        }

        public IList<FileMetaData> GetFileMetaData(IList<FileSpec> files, Options options)
        {
            return Connection.Run("fstat", options, files).Records.Select(FileMetaData.FromFstat).ToList();
        }

        public IList<FileMetaData> GetFileMetaData(Options options, params FileSpec[] files)
        {
            return GetFileMetaData(files, options);
        }

        public IList<FileHistory> GetFileHistory(Options options, params FileSpec[] files)
        {
            var history = new List<FileHistory>();
            if (files == null || files.All(f => f == null))
                return history;
            foreach (TaggedObject rec in Connection.Run("filelog", options, files).Records)
            {
                for (int i = 0; rec.ContainsKey("rev" + i); i++)
                {
                    history.Add(new FileHistory
                    {
                        DepotPath = new DepotPath(rec["depotFile"]),
                        Revision = int.Parse(rec["rev" + i]),
                        ChangelistId = int.Parse(rec["change" + i]),
                        Action = Parse.Action(rec, "action" + i),
                        FileType = FileType.FromString(rec["type" + i]),
                        Date = Parse.Time(rec["time" + i]),
                        UserName = rec["user" + i],
                        ClientName = rec["client" + i],
                        Description = rec["desc" + i],
                    });
                }
            }
            return history;
        }

        public IList<File> GetOpenedFiles(IList<FileSpec> files, Options options)
        {
            return Connection.Run("opened", options, files).Records.Select(File.FromOpened).ToList();
        }

        /// <summary>Prints the files; with -o the content goes to that local file.</summary>
        public IList<string> GetFileContents(Options options, params FileSpec[] files)
        {
            var contents = new List<string>();
            foreach (TaggedObject rec in Connection.Run("print", options, files).Records)
            {
                contents.Add(rec["depotFile"] + "#" + rec["rev"]);
                if (rec.ContainsKey("content"))
                    contents.Add(rec["content"]);
            }
            return contents;
        }

        public void Dispose()
        {
            Connection.Dispose();
        }
    }
}
