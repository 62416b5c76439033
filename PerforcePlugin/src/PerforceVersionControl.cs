/*
 * Adapts a Perforce server, reached through the Perforce.P4 .NET API, to the IVersionControl
 * interface so callers can open, add, edit, move, delete, revert, lock, sync and submit files and
 * manage changelists. Initialize or InitializeAsync must succeed first: InternalInitialize builds
 * the server, repository and connection objects, logs in if needed and records the workspace root.
 * Most file operations then follow one pattern: convert local Paths to client file specs with
 * PerforceUtils, take the shared semaphore through LockAndCheckInit, run the command (often
 * retried by P4TryOperation), wrap any failure in VersionControlException, release in a finally,
 * and convert the result back to Paths. Changelist queries, history and content export run without
 * the semaphore.
 */
using System;
using BelraLor;
using Perforce.P4;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Security;
using System.Threading;
using Debug = System.Diagnostics.Debug;
using FileType = BelraLor.FileType;
using Path = BelraLor.Path;
using File = Perforce.P4.File;
using FileAction = Perforce.P4.FileAction;

namespace PerforcePlugin
{
    /// <summary>
    /// One instance owns one Perforce connection built from its configuration. Every field below
    /// except the semaphore is rebuilt on each initialization.
    /// </summary>
    public class PerforceVersionControl : IVersionControl, IDisposable
    {
        /// <summary>
        /// Set to true only at the very end of a successful InternalInitialize and to false when it
        /// catches an exception. A Connect failure returns without touching it, so it keeps its
        /// previous value. LockAndCheckInit refuses to run commands while it is false.
        /// </summary>
        private bool m_Initialized = false;

        /// <summary>
        /// Supplies server URI, user, password, workspace name and command timeout. Clone passes
        /// the same object to the new instance.
        /// </summary>
        private PerforceConfiguration m_Configuration;
        /// <summary>
        /// Holds the Server, Repository and Connection objects from the last InternalInitialize.
        /// The connection is taken from the repository, so the two stay tied together.
        /// </summary>
        private Server m_Server;
        private Repository m_Repository;
        private Connection m_Connection;
        /// <summary>
        /// Receives the result of Login, but only when the user lookup failed before it.
        /// </summary>
        private Credential m_Credential;
        /// <summary>
        /// Local root directory of the workspace, read from client metadata during initialization.
        /// It is null before the first successful run.
        /// </summary>
        private Path m_WorkspaceRoot;
        /// <summary>
        /// A semaphore with a single slot is used as the lock instead of a monitor because it has
        /// no thread affinity. InitializeAsync acquires it on the caller's thread and releases it
        /// on a thread-pool thread, which a lock statement or Mutex would not allow.
        /// </summary>
        private Semaphore m_Semaphore = new Semaphore(1, 1);

        public bool ShowProgress { get; } = true;

        public PerforceVersionControl(PerforceConfiguration configuration)
        {
            m_Configuration = configuration;
        }
        
        /// <summary>
        /// Runs initialization on the calling thread and takes the semaphore itself. It returns
        /// false instead of throwing when initialization fails.
        /// </summary>
        public bool Initialize()
        {
            return InternalInitialize();
        }

        /// <summary>
        /// Returns false before initialization. Afterwards it needs both the library's connection
        /// flag and a successful user lookup, which is a server round trip. It does not take the
        /// semaphore.
        /// </summary>
        public bool IsConnected()
        {
            if ( !IsInitialized() )
                return false;
            
            return m_Connection.connectionEstablished() && CurrentUserConnectionExists();
        }
        
        /// <summary>
        /// doLock is false only when the caller already holds the semaphore, as InitializeAsync
        /// does. With a single slot, waiting again on the same semaphore would block forever.
        /// </summary>
        private bool InternalInitialize( bool doLock = true )
        {
            if ( doLock )
                m_Semaphore.WaitOne();
            
            try
            {
                // We establish a connection to the server to start.
                m_Server = new Server(new ServerAddress(m_Configuration.m_Uri));
                // The repository owns the connection used for every later command. m_Connection is
                // only a shortcut to it.
                m_Repository = new Repository(m_Server, false);
                m_Connection = m_Repository.Connection;

                // Get the workspace, set the username and connect the client to the workspace
                m_Connection.UserName = m_Configuration.m_User;
                // This Client object carries only the workspace name. Commands issued through
                // m_Connection.Client are then run against that workspace.
                m_Connection.Client = new Client();
                m_Connection.Client.Name = m_Configuration.m_WorkSpace;

                try
                {
                    // Connect by using the workspace name.
                    // NOTE: This does not actually bind the connection to that workspace,
                    // Perforce really doesn't care what we do at this point and do not expect us to change
                    // connection settings without re-authenticating. We just know the name of the workspace
                    // so we can register our commands to it when they occur.
                    m_Connection.Connect(null);
                }
                catch (P4Exception)
                {
                    // Returning here still runs the finally block, so the semaphore is released
                    // even when the server cannot be reached.
                    return false;
                }
                
                // The lookup treats any exception as "user not found". Any failed lookup, such as
                // one from an unauthenticated session, therefore leads to a password login.
                if (!CurrentUserConnectionExists())
                {
                    m_Credential = m_Connection.Login(m_Configuration.m_Password);
                }

                // Set after connect and login, so it governs the metadata queries below and every
                // later command on this connection.
                m_Connection.CommandTimeout = m_Configuration.m_CommandTimeout;

                // With our connection and configuration now established we can probe our server
                ServerMetaData metaData = m_Repository.GetServerMetaData(null);

                // NOTE: Eventually we may want to use these to fork the structure of this program.
                int serverMajorVersion = metaData.Version.Major;
                // Client metadata describes the workspace named above. Its Root is the local
                // directory that workspace maps to.
                ClientMetadata clientMetaData = m_Repository.GetClientMetadata();
                
                m_WorkspaceRoot = (Path) clientMetaData.Root;
                
                string serverRoot = metaData.Root;
                
                // Reached only after connect, optional login and both metadata queries succeeded.
                // An exception in any of them goes to the catch below instead.
                m_Initialized = true;

                return true;
            }
            catch (Exception e)
            {
                // The failure is only logged to an attached debugger and is not rethrown. Callers
                // see just the false return value.
                Debugger.Log(0, "P4", e.Message );
            
                m_Initialized = false;

                return false;
            }
            finally
            {
                // Releases only a slot this call acquired. With doLock false, the caller is
                // responsible for the release.
                if (doLock)
                    m_Semaphore.Release();
            }
        }

        /// <summary>
        /// Reports the values actually set on the live connection objects rather than the raw
        /// configuration. It returns null until InternalInitialize has created them. Those objects
        /// exist even after a failed Connect, so a result does not imply initialization succeeded.
        /// </summary>
        public BelraLor.VersionControl.Configuration GetActiveConfiguration()
        {
            if (m_Server == null || m_Connection == null || m_Connection.Client == null)
                return null;
            
            var configurationInfo = new BelraLor.VersionControl.Configuration
            {
                ServerAddress = m_Server.Address.Uri,
                UserName = m_Connection.UserName,
                Workspace = m_Connection.Client.Name,
            };

            return configurationInfo;
        }

        /// <summary>
        /// Asks the server for the user spec of the configured user. Every exception is swallowed,
        /// so the method turns any error into false. This result drives both the login decision and
        /// IsConnected.
        /// </summary>
        private bool CurrentUserConnectionExists()
        {
            User user = null;
            
            try
            {
                user = m_Repository.GetUser(m_Configuration.m_User);
            }
            catch ( P4Exception ) { }
            catch ( Exception ) { }

            return user != null;
        }

        /// <summary>
        /// Passes -1 as the id, which the overload below treats as "match by description only".
        /// </summary>
        private Changelist FindChangelist(string description)
        {
            return FindChangelist(-1, description);
        }

        /// <summary>
        /// Lists pending changelists of the configured workspace and user, then picks the first one
        /// in server order that matches. With an id, both id and description must be equal. For
        /// example, (42, "Art") does not match changelist 42 if its description is "Misc".
        /// </summary>
        private Changelist FindChangelist(int changelistId, string description)
        {
            var options = new ChangesCmdOptions(
                ChangesCmdFlags.IncludeIntegrated | ChangesCmdFlags.IncludeTime | ChangesCmdFlags.FullDescription,
                m_Configuration.m_WorkSpace, 0, ChangeListStatus.Pending, m_Configuration.m_User);

            var changelists = m_Repository.GetChangelists(options);

            if (changelistId == -1)
            {
                // String equality is exact. When several pending changelists share the
                // description, the first one returned by the server wins. With no match the result
                // is null.
                return changelists.FirstOrDefault(changelist => changelist.Description == description);
            }
            else
            {
                return changelists.FirstOrDefault(changelist => changelist.Id == changelistId && changelist.Description == description);
            }
        }
        
        /// <summary>
        /// Fetches and converts a single changelist without the semaphore and without wrapping
        /// exceptions.
        /// </summary>
        public BelraLor.VersionControl.Changelist GetChangelist(int changelistId)
        {
            return PerforceUtils.ConvertChangelist( m_Repository.GetChangelist( changelistId ) );
        }

        /// <summary>
        /// Reuses an existing pending changelist only when both id and description match. Otherwise
        /// it creates a new one with the given description. A changelist whose description was
        /// changed is therefore not reused, and the new changelist gets a server-assigned id rather
        /// than changelistId.
        /// </summary>
        public BelraLor.VersionControl.Changelist GetOrCreateChangelist(int changelistId, string changelistDescription)
        {
            Changelist changelist = null;
            
            try
            {
                // Lookup errors are rewrapped as VersionControlException, so callers handle one
                // exception type.
                changelist = FindChangelist(changelistId, changelistDescription);
            }
            catch (Exception exc)
            {
                throw new VersionControlException(exc.Message, exc);
            }
            
            if ( changelist == null )
            {
                return CreateChangelist(changelistDescription);
            }
            
            return PerforceUtils.ConvertChangelist( changelist );
        }

        /// <summary>
        /// Builds a changelist spec with only a description and an emptied file list, then asks the
        /// server to create it.
        /// </summary>
        public BelraLor.VersionControl.Changelist CreateChangelist(string changelistDescription)
        {
            Changelist changelist = null;

            try
            {
                changelist = new Changelist();
                changelist.Description = changelistDescription;
                changelist.Files.Clear();
                changelist = m_Repository.CreateChangelist(changelist);
                
                // An id of -1 after creation is treated as a failed create. The code then looks
                // for a pending changelist with the same description, which returns the first
                // match if several exist.
                if ( changelist.Id == -1 )
                {
                    // The call to create may have failed, let's try to find the changelist
                    changelist = FindChangelist(changelistDescription);
                    
                    if ( changelist.Id == -1 )
                    {
                        throw new VersionControlException("Failed to retrieve id for changelist '" + changelistDescription + "'");
                    }
                }
            }
            catch ( Exception exc )
            {
                // Every failure in the block is rewrapped with the same message, including the
                // VersionControlException thrown just above.
                throw new VersionControlException(exc.Message, exc);
            }
            
            return PerforceUtils.ConvertChangelist(changelist);
        }

        /// <summary>
        /// Takes the semaphore on the caller's thread before queuing the work. Any locked operation
        /// started after this returns therefore waits until initialization ends. InternalInitialize
        /// catches its own exceptions, so the release below is reached whether or not it succeeded.
        /// </summary>
        public void InitializeAsync(Action onFinished)
        {
            m_Semaphore.WaitOne();

            ThreadPool.QueueUserWorkItem((object arg) =>
            {
                // doLock is false because the slot taken above already covers this work item.
                InternalInitialize(doLock:false);

                m_Semaphore.Release();

                // Invoked after the release and regardless of success, so the callback must check
                // IsInitialized itself.
                onFinished?.Invoke();
            });
        }

        /// <summary>
        /// The copy shares the configuration object but not the connection. It starts uninitialized
        /// and must be initialized on its own.
        /// </summary>
        public IVersionControl Clone()
        {
            return new PerforceVersionControl(m_Configuration);
        }
        
        public bool IsInitialized()
        {
            return m_Initialized;
        }
        
        public void Dispose()
        {
            // Waiting for and then returning the slot makes Dispose block until any locked
            // operation in progress has finished, including a pending InitializeAsync. Only after
            // that is the semaphore disposed.
            m_Semaphore.WaitOne();
            m_Semaphore.Release();
            m_Semaphore.Dispose();
            m_Semaphore = null;
            
            // A connection object exists only if InternalInitialize got far enough to create the
            // repository.
            if ( m_Connection != null )
            {
                m_Connection.Disconnect();
            }
        }

        /// <summary>
        /// On a normal return the caller holds the semaphore and must call Unlock in a finally.
        /// When initialization is missing, it releases the slot before throwing, so no lock leaks.
        /// Callers invoke it before their try, so their finally does not release a second time in
        /// that case.
        /// </summary>
        private void LockAndCheckInit()
        {
            m_Semaphore.WaitOne();

            if ( !IsInitialized() )
            {
                m_Semaphore.Release();
                
                throw new VersionControlException("P4 has not initialized properly.");
            }
        }

        private void Unlock()
        {
            m_Semaphore.Release();
        }

            /// <summary>
            /// An empty collection returns immediately, without the initialization check or the
            /// lock. Otherwise the paths are converted to client specs, queried for file metadata
            /// in one call, and converted back. This call is not retried.
            /// </summary>
            public List<BelraLor.FileInfo> GetFilesStats(ICollection<Path> files)
            {
                if (files.Count == 0)
                    return new List<BelraLor.FileInfo>();

                LockAndCheckInit();

                try
                {
                    List<FileSpec> clientFilesSpec = PerforceUtils.PrepareClientFilesSpec(files);

                    GetFileMetaDataCmdOptions options = new GetFileMetaDataCmdOptions(GetFileMetadataCmdFlags.None, null, null, 0, null, null, null);
                    IList<FileMetaData> allFileMetaData = m_Repository.GetFileMetaData(clientFilesSpec, options);
                    return PerforceUtils.ConvertFilesMetaData(allFileMetaData);
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
            }

            /// <summary>
            /// Lets P4TryOperation take the parameterless lambdas built by the file operations.
            /// Those lambdas return results through captured locals.
            /// </summary>
            delegate void P4OperationDelegate();

            /// <summary>
            /// Runs the operation at most twice. It returns after the first attempt that does not
            /// throw. If both attempts throw, the second exception is rethrown; a first failure
            /// followed by a success throws nothing. The whole lambda is re-run on retry, so it
            /// must tolerate running again, and `throw toThrow` restarts the stack trace at this
            /// method.
            /// </summary>
            private void P4TryOperation(P4OperationDelegate operation)
            {
                Exception toThrow = null;
                for (int i = 0; i < 2; ++i)
                {
                    try
                    {
                        operation();
                    }
                    catch (Exception e)
                    {
                        toThrow = e;
                        continue;
                    }

                    return;
                }

                if (toThrow != null)
                    throw toThrow;
            }

            public List<Path> MoveFile(int changelistId, Path from, Path to, FileType fileType, bool exclusiveOpen)
            {
                FileSpec fromSpec = PerforceUtils.PrepareClientFilesSpec(from);
                FileSpec toSpec = PerforceUtils.PrepareClientFilesSpec(to);

                // Combines the converted base file type with the exclusive-open modifier (+l) when
                // exclusiveOpen is set. Building it before taking the lock keeps conversion errors
                // outside the locked region.
                Perforce.P4.FileType p4FileType = new Perforce.P4.FileType(PerforceUtils.ConvertFileType(fileType), exclusiveOpen ? FileTypeModifier.ExclusiveOpen : FileTypeModifier.None);

                IList<FileSpec> movedFiles = null;
                
                LockAndCheckInit();

                try
                {
                    P4TryOperation(() =>
                    {
                        MoveCmdOptions options = new MoveCmdOptions(MoveFileCmdFlags.None, changelistId, p4FileType);

                        // The library writes the numeric id after -c. For the default-changelist
                        // sentinel id, the literal "default" is substituted so the server targets
                        // the default changelist.
                        if (changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault)
                            options["-c"] = "default";

                        // When the file type renders as an empty string, the -t flag is dropped so
                        // the command is not sent a type flag without a value.
                        if (options.ContainsKey("-t") && string.IsNullOrEmpty(options["-t"]))
                            options.Remove("-t");

                        movedFiles = m_Connection.Client.MoveFiles(fromSpec, toSpec, options);
                    });
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }

                // Runs after the semaphore is released. It only converts the specs the server
                // reported as moved.
                return PerforceUtils.ConvertFileSpec(movedFiles);
            }

            /// <summary>
            /// Same flow as MoveFile: an empty input returns at once, specs and file type are built
            /// before the lock, and the add is retried once on failure. The returned paths come
            /// from the server's list of added files.
            /// </summary>
            public List<Path> AddFiles(int changelistId, ICollection<Path> files, FileType fileType, bool exclusiveOpen)
            {
                if (files.Count == 0)
                    return new List<Path>();

                List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                Perforce.P4.FileType p4FileType = new Perforce.P4.FileType(PerforceUtils.ConvertFileType(fileType), exclusiveOpen ? FileTypeModifier.ExclusiveOpen : FileTypeModifier.None);

                IList<FileSpec> addedFiles = null;
                
                LockAndCheckInit();

                try
                {
                    P4TryOperation(() =>
                    {
                        AddFilesCmdOptions options = new AddFilesCmdOptions(AddFilesCmdFlags.None, changelistId, p4FileType);

                        if (changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault)
                            options["-c"] = "default";

                        if (options.ContainsKey("-t") && string.IsNullOrEmpty(options["-t"]))
                            options.Remove("-t");

                        addedFiles = m_Connection.Client.AddFiles(specs, options);
                    });
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }

                return PerforceUtils.ConvertFileSpec(addedFiles);
            }

            /// <summary>
            /// The requested file type is fixed to text plus the optional exclusive modifier,
            /// independent of the actual file.
            /// </summary>
            public List<Path> EditFiles(int changelistId, ICollection<Path> files, bool exclusiveOpen)
            {
                if (files.Count == 0)
                    return new List<Path>();

                List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                Perforce.P4.FileType p4FileType = new Perforce.P4.FileType(BaseFileType.Text, exclusiveOpen ? FileTypeModifier.ExclusiveOpen : FileTypeModifier.None);

                IList<FileSpec> openedFiles = null;

                LockAndCheckInit();
                
                try
                {
                    P4TryOperation(() =>
                    {
                        EditCmdOptions options = new EditCmdOptions(EditFilesCmdFlags.None, changelistId, p4FileType);

                        if (changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault)
                            options["-c"] = "default";

                        if (options.ContainsKey("-t") && string.IsNullOrEmpty(options["-t"]))
                            options.Remove("-t");

                        // The -L flag is stored with a null value, so it is passed without an
                        // argument. It is added on top of the exclusive-open modifier in the file
                        // type.
                        if (exclusiveOpen)
                            options["-L"] = null;

                        openedFiles = m_Connection.Client.EditFiles(specs, options);
                    });
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }

                return PerforceUtils.ConvertFileSpec(openedFiles);
            }

            public List<Path> RevertFiles(ICollection<Path> files)
            {
                return InternalRevertFiles(files, false);
            }

            public List<Path> RevertUnchangedFiles(ICollection<Path> files)
            {
                return InternalRevertFiles(files, true);
            }

            /// <summary>
            /// Shared by RevertFiles and RevertUnchangedFiles, with unchangedOnly choosing the
            /// UnchangedOnly flag. Here the specs are built inside the lambda, so a retry rebuilds
            /// them.
            /// </summary>
            private List<Path> InternalRevertFiles(ICollection<Path> files, bool unchangedOnly)
            {
                if (files.Count == 0)
                    return new List<Path>();

                IList<FileSpec> revertedFiles = null;

                LockAndCheckInit();
                
                try
                {
                    P4TryOperation(() =>
                    {
                        List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                        RevertCmdOptions options = new RevertCmdOptions(unchangedOnly ? RevertFilesCmdFlags.UnchangedOnly : RevertFilesCmdFlags.None, 0);
                        // The options are built with changelist 0 and then lose -c. Without it,
                        // the revert is not restricted to one changelist and applies to the given
                        // files wherever they are open.
                        options.Remove("-c");

                        revertedFiles = m_Connection.Client.RevertFiles(specs, options);
                    });
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }

                return PerforceUtils.ConvertFileSpec(revertedFiles);
            }

            /// <summary>
            /// Marks files for deletion in the given changelist, using the same default-changelist
            /// substitution and single retry as the other file operations. No file type is
            /// involved.
            /// </summary>
            public List<Path> DeleteFiles(int changelistId, ICollection<Path> files)
            {
                if (files.Count == 0)
                    return new List<Path>();

                List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                IList<FileSpec> deletedFiles = null;

                LockAndCheckInit();
                
                try
                {
                    P4TryOperation(() =>
                    {
                        DeleteFilesCmdOptions options = new DeleteFilesCmdOptions(DeleteFilesCmdFlags.None, changelistId);

                        if (changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault)
                            options["-c"] = "default";

                        deletedFiles = m_Connection.Client.DeleteFiles(specs, options);
                    });
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
                return PerforceUtils.ConvertFileSpec(deletedFiles);
            }

            /// <summary>
            /// Syncs the given files through the repository's connection, the object m_Connection
            /// was taken from. There is no retry, so one failure is reported straight away as
            /// VersionControlException.
            /// </summary>
            public List<Path> SyncFiles(ICollection<Path> files)
            {
                if (files.Count == 0)
                    return new List<Path>();

                LockAndCheckInit();
                
                try
                {
                    List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                    SyncFilesCmdOptions options = new SyncFilesCmdOptions(SyncFilesCmdFlags.None, 0, 0, 0, 0, 0, 0);
                    IList<FileSpec> syncedFiles = m_Repository.Connection.Client.SyncFiles(specs, options);
                    return PerforceUtils.ConvertFileSpec(syncedFiles);
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
            }

            /// <summary>
            /// Locks the files, then runs a client-file-mapping query on the results to obtain
            /// local paths for ConvertFileSpecToLocalPaths. Each spec is rebuilt with a null
            /// version so revision information does not reach the mapping query.
            /// </summary>
            public List<Path> LockFiles(ICollection<Path> files)
            {
                if (files.Count == 0)
                    return new List<Path>();

                LockAndCheckInit();

                IList<FileSpec> lockedFiles = null;
                
                try
                {
                    List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                    lockedFiles = m_Connection.Client.LockFiles(specs, null);
                    
                    lockedFiles = m_Repository.Connection.Client.GetClientFileMappings(lockedFiles.Select(fileSpec => new FileSpec(fileSpec.DepotPath, fileSpec.ClientPath, fileSpec.LocalPath, null)).ToList());
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
                return PerforceUtils.ConvertFileSpecToLocalPaths(lockedFiles);
            }

            /// <summary>
            /// Mirror of LockFiles: unlock, then map the returned specs to local paths. Neither
            /// call is retried.
            /// </summary>
            public List<Path> UnlockFiles(ICollection<Path> files)
            {
                if (files.Count == 0)
                    return new List<Path>();

                LockAndCheckInit();

                IList<FileSpec> unlockedFiles = null;

                try
                {
                    List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);

                    unlockedFiles = m_Connection.Client.UnlockFiles(specs, null);
                    
                    unlockedFiles = m_Repository.Connection.Client.GetClientFileMappings(unlockedFiles.Select(fileSpec => new FileSpec(fileSpec.DepotPath, fileSpec.ClientPath, fileSpec.LocalPath, null)).ToList());
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
                return PerforceUtils.ConvertFileSpecToLocalPaths(unlockedFiles);
            }

            /// <summary>
            /// Returns the root captured during the last successful initialization, or null before
            /// one.
            /// </summary>
            public Path GetWorkspaceRoot()
            {
                return m_WorkspaceRoot;
            }

            /// <summary>
            /// Submits with the RevertUnchanged option, so unchanged files are reverted rather than
            /// submitted. Only file records with an action other than None are kept, and they are
            /// mapped to local paths. When the changelist lookup yields null, nothing is submitted
            /// and a null list is converted.
            /// </summary>
            public List<Path> SubmitChangelist(int changelistId)
            {
                IList<FileSpec> files = null;
                Changelist changelist = m_Repository.GetChangelist(changelistId);
                
                LockAndCheckInit();

                try
                {
                    if ( changelist != null )
                    {
                        SubmitCmdOptions options = new SubmitCmdOptions(SubmitFilesCmdFlags.None, changelist.Id, null, null,
                            new ClientSubmitOptions(false, SubmitType.RevertUnchanged));
                        files = changelist.Submit(options).Files?.Where(file => file != null && file.Action != FileAction.None).Select(file => file.File).ToList();
                        files = m_Repository.Connection.Client.GetClientFileMappings(files.Select(fileSpec => new FileSpec(fileSpec.DepotPath, fileSpec.ClientPath, fileSpec.LocalPath, null)).ToList());
                    }
                }
                catch (Exception e)
                {
                    // The message includes the changelist id and description, because a failed
                    // submit can leave that changelist pending on the server.
                    throw new VersionControlException(e.Message + " - Potentially left an open CL (" + (changelist?.Id ?? 0) + "):" + changelist.Description, e);
                }
                finally
                {
                    Unlock();
                }
                
                return PerforceUtils.ConvertFileSpec(files);
            }

            /// Tries to revert all checked out files in a changelist.
            public int RevertChangelist(int changelistId, bool unchangedOnly)
            {
                LockAndCheckInit();

                try
                {
                    int revertedFilesCount = 0;
                    Changelist changelist = m_Repository.GetChangelist(changelistId);
                    if ( changelist != null )
                    {
                        if (changelist.Files.Count > 0)
                        {
                            RevertCmdOptions options = new RevertCmdOptions(unchangedOnly ? RevertFilesCmdFlags.UnchangedOnly : RevertFilesCmdFlags.None, 0);
                            // As in InternalRevertFiles, -c is removed and the files are named
                            // explicitly by depot path instead.
                            options.Remove("-c");
                            
                            List<FileSpec> specs = new List<FileSpec>();
                            foreach (FileMetaData fileMetaData in changelist.Files)
                            {
                                specs.Add(new FileSpec(fileMetaData.DepotPath, null, null, null));
                            }
                            IList<FileSpec> revertedFiles = m_Connection.Client.RevertFiles(specs, options);
                            revertedFilesCount = revertedFiles?.Count ?? 0;
                        }

                        if ( !unchangedOnly )
                        {
                            m_Repository.DeleteChangelist(changelist, null);
                        }
                    }

                    return revertedFilesCount;
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
                finally
                {
                    Unlock();
                }
            }

            /// <summary>
            /// Lists changelists of the configured workspace and user with int.MaxValue as the item
            /// limit. A null files collection means no file filter. This runs without the
            /// semaphore, and exceptions are not wrapped.
            /// </summary>
            public List<BelraLor.VersionControl.Changelist> GetChangelists(ICollection<Path> files, BelraLor.VersionControl.ChangelistStatus clStatus)
            {
                ChangesCmdOptions options = new ChangesCmdOptions(
                    ChangesCmdFlags.IncludeIntegrated | ChangesCmdFlags.IncludeTime | ChangesCmdFlags.FullDescription, m_Configuration.m_WorkSpace,
                    int.MaxValue,
                    PerforceUtils.ConvertChangelistStatus(clStatus), m_Configuration.m_User);

                // ChangelistStatus.None removes the status filter, so changelists of every status
                // are returned.
                if (clStatus == BelraLor.VersionControl.ChangelistStatus.None)
                    options.Remove("-s");

                return PerforceUtils.ConvertChangelists(m_Repository.GetChangelists(options,
                    files != null ? PerforceUtils.PrepareClientFilesSpec(files).ToArray() : null));
            }

            /// <summary>
            /// Issues one server query per id and keeps the input order in the result.
            /// </summary>
            public List<BelraLor.VersionControl.Changelist> DescribeChangelists(ICollection<int> changelistIds)
            {
                return PerforceUtils.ConvertChangelists(changelistIds.Select(changelistId =>
                {
                    return m_Repository.GetChangelist(changelistId);
                }).ToList());
            }

            /// <summary>
            /// Builds the changelist object from the id alone instead of fetching it first.
            /// </summary>
            public void DeletePendingChangelist(int changelistId)
            {
                m_Repository.DeleteChangelist(new Changelist(changelistId, true), null);
            }
            
            /// <summary>
            /// Fetches the changelist, replaces its description and saves it back. It returns
            /// whether the update produced a result. Exceptions from either call propagate
            /// unwrapped.
            /// </summary>
            public bool RenamePendingChangelist(int changelistId, string newDescription)
            {
                Changelist changelist = m_Repository.GetChangelist(changelistId);
                changelist.Description = newDescription;

                Changelist result = m_Repository.UpdateChangelist(changelist);
                if (result != null)
                    return true;
                
                return false;
            }

            /// <summary>
            /// Maps the id to the changelist filter. A positive id is passed as its number, so 57
            /// becomes "57". The default-changelist sentinel becomes "default", and any other value
            /// applies no changelist filter.
            /// </summary>
            public List<Path> GetOpenedFiles(Path root, int changelistId)
            {
                if (changelistId > 0)
                    return InternalGetOpenedFiles(root, $"{changelistId}");

                if (changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault)
                    return InternalGetOpenedFiles(root, "default");

                return InternalGetOpenedFiles(root);
            }

            /// <summary>
            /// Builds the query path from root. A null root covers the whole depot with "//...". A
            /// root without an extension is treated as a directory and gets "/..." appended after
            /// backslashes become slashes, so "Assets\Art" becomes "Assets/Art/...". A root with an
            /// extension is queried as a single file.
            /// </summary>
            private List<Path> InternalGetOpenedFiles(Path root, string changelist = null)
            {
                FileSpec depotPath;
                if (root == null)
                    depotPath = new DepotPath("//...");
                else if (string.IsNullOrEmpty(root.GetExtension()))
                    depotPath = new ClientPath(root.StringPath.Replace('\\', '/') + "/...");
                else
                    depotPath = new ClientPath(root.StringPath.Replace('\\', '/'));

                // Searches all clients but filters by the configured workspace and user. A null
                // changelist leaves the changelist filter unset.
                GetOpenedFilesOptions openedFilesOptions = new GetOpenedFilesOptions(GetOpenedFilesCmdFlags.AllClients, changelist, m_Configuration.m_WorkSpace, m_Configuration.m_User, 0);
                var localPaths = m_Repository.GetOpenedFiles(new FileSpec[] { depotPath }, openedFilesOptions);

                if ( localPaths == null )
                    return new List<Path>();

                // The opened-files records are mapped to the workspace to recover local paths, and
                // each LocalPath becomes a Path.
                return (new List<Path>(m_Repository.Connection.Client.GetClientFileMappings(localPaths.Select(file => new FileSpec(file.DepotPath, file.ClientPath, file.LocalPath, null)).ToList()).Select(spec => new Path(spec.LocalPath.Path))));
            }

            /// <summary>
            /// Reopens the files into the target changelist. A negative id skips the reopen
            /// entirely and converts a null list. Mapping to local paths runs only when the server
            /// reopened at least one file. Neither the semaphore nor the initialization check is
            /// taken here.
            /// </summary>
            public List<Path> MoveFilesToChangelist(ICollection<Path> files, int changelistId)
            {
                IList<FileSpec> movedFiles = null;

                if ( changelistId >= 0 )
                {
                    Options options = new Options();

                    if ( changelistId == BelraLor.VersionControl.Changelist.s_ChangelistIdDefault )
                    {
                        options.Add("-c", "default");
                    }
                    else
                    {
                        options.Add("-c", changelistId.ToString());
                    }
                    
                    List<FileSpec> specs = PerforceUtils.PrepareClientFilesSpec(files);
                    List<FileSpec> reopenedFiles = m_Connection.Client.ReopenFiles(specs, options).ToList();
                    if ( reopenedFiles.Count > 0 )
                    {
                        movedFiles = m_Repository.Connection.Client.GetClientFileMappings(reopenedFiles.Select(fileSpec => new FileSpec(fileSpec.DepotPath, fileSpec.ClientPath, fileSpec.LocalPath, null)).ToList());
                    }
                }

                return PerforceUtils.ConvertFileSpecToLocalPaths(movedFiles);
            }

            /// <summary>
            /// Resolves the local file to its depot path with a metadata query and requires exactly
            /// one record. Zero, several or a null result throw. The history is then requested for
            /// that depot path with full descriptions and times.
            /// </summary>
            public List<BelraLor.VersionControl.FileVersionInfo> GetFileHistory(Path file)
            {
                GetFileHistoryCmdOptions options = new GetFileHistoryCmdOptions(GetFileHistoryCmdFlags.FullDescription | GetFileHistoryCmdFlags.Time, 0, 0);

                DepotPath depotPath = null;
                FileSpec fileSpec = PerforceUtils.PrepareClientFilesSpec(file);
                if ( fileSpec != null )
                {
                    GetFileMetaDataCmdOptions metadataOptions = new GetFileMetaDataCmdOptions(GetFileMetadataCmdFlags.None, null, null, 0, null, null, null);
                    IList<FileMetaData> fileMetaDatas = m_Repository.GetFileMetaData(metadataOptions, fileSpec);
                    if ( fileMetaDatas != null && fileMetaDatas.Count == 1 )
                    {
                        depotPath = fileMetaDatas[0].DepotPath;
                    }
                    else
                    {
                        throw new VersionControlException("Failed to retrieve depot path for file '" + file + "'");
                    }
                }
                
                return PerforceUtils.ConvertFileHistory(m_Repository.GetFileHistory(options, depotPath) );
            }

            /// <summary>
            /// Uses false for checkShelvedFiles, so callers without that argument get the same
            /// shelved-file lookup.
            /// </summary>
            public bool ExportFileContent(Path file, int changeListId, Path destination)
            {
            return ExportFileContent(file, changeListId, destination, false);
        }

            /// <summary>
            /// Describes the changelist with the Shelved flag and writes the matching shelved
            /// file's content to destination. It returns true on success; every failure, including
            /// those thrown here, is rewrapped as VersionControlException.
            /// </summary>
            public bool ExportFileContent(Path file, int changeListId, Path destination, bool checkShelvedFiles)
            {
                try
                {
                    DescribeCmdOptions options = new DescribeCmdOptions(DescribeChangelistCmdFlags.Shelved, 0, 0);
                    Changelist changeList = null;

                    int maxSubmitTries = 2;
                    // Tries the lookup up to twice. A KeyNotFoundException counts as "not found"
                    // and triggers the second attempt. Other exceptions leave the loop at once
                    // through the outer catch.
                    for (int currentSubmitTry = 0; changeList == null && currentSubmitTry < maxSubmitTries; ++currentSubmitTry)
                    {
                        try
                        {
                            changeList = m_Repository.GetChangelist(changeListId, options);
                        }
                        catch ( KeyNotFoundException )
                        {
                            changeList = null;
                        }
                    }
                    
                    if ( changeList != null )
                    {
                        // Find the path of the file
                        DepotPath depotPath = null;
                        FileSpec fileSpec = PerforceUtils.PrepareClientFilesSpec(file);
                        if ( fileSpec != null )
                        {
                            GetFileMetaDataCmdOptions metadataOptions = new GetFileMetaDataCmdOptions(GetFileMetadataCmdFlags.None, null, null, 0, null, null, null);
                            // Only a single metadata record sets depotPath; zero or several leave
                            // it null.
                            IList<FileMetaData> fileMetaDatas = m_Repository.GetFileMetaData(metadataOptions, fileSpec);
                            if ( fileMetaDatas.Count == 1 )
                            {
                                depotPath = fileMetaDatas[0].DepotPath;
                            }
                        }
                        
                        FileSpec depotFile = null;
                        if ( changeList.ShelvedFiles == null )
                        {
                            throw new VersionControlException("Could not find file '" + file.GetFileName() + "' in changelist with ID '" + changeListId + "'");
                        }
                        
                        // The shelved file is chosen by exact string equality between its depot
                        // path and the depot path resolved above.
                        ShelvedFile shelvedFile = changeList.ShelvedFiles.FirstOrDefault(f => f.Path.Path.Equals(depotPath.Path));
                        
                        if (shelvedFile == null)
                        {
                            throw new VersionControlException("Could not find file '" + file.GetFileName() + "' in changelist with ID '" + changeListId + "'");
                        }

                        // The version selects the copy shelved in this changelist rather than a
                        // submitted revision. The Suppress flag keeps the header line out of the
                        // written file.
                        VersionSpec version = new ShelvedInChangelistIdVersion(changeListId);
                        depotFile = new FileSpec(shelvedFile.Path, version);

                        var getContentsOptions = new GetFileContentsCmdOptions(GetFileContentsCmdFlags.Suppress, destination.ToString());
                        m_Repository.GetFileContents(getContentsOptions, depotFile);
                        
                        return true;
                    }
                
                    throw new VersionControlException("Could not find changelist with ID '" + changeListId + "'");
                }
                catch (Exception e)
                {
                    throw new VersionControlException(e.Message, e);
                }
            }

            /// <summary>
            /// A file counts as versioned when the metadata query returns at least one record. When
            /// no spec can be built, the result is false. Query errors are wrapped rather than
            /// turned into false.
            /// </summary>
            public bool IsUnderVersionControl(Path file)
            {
                try
                {
                    GetFileHistoryCmdOptions options = new GetFileHistoryCmdOptions(GetFileHistoryCmdFlags.FullDescription | GetFileHistoryCmdFlags.Time, 0, 0);

                    FileSpec fileSpec = PerforceUtils.PrepareClientFilesSpec(file);
                    if ( fileSpec != null )
                    {
                        GetFileMetaDataCmdOptions metadataOptions = new GetFileMetaDataCmdOptions(GetFileMetadataCmdFlags.None, null, null, 0, null, null, null);
                        IList<FileMetaData> fileMetaDatas = m_Repository.GetFileMetaData(metadataOptions, fileSpec);
                        return fileMetaDatas != null && fileMetaDatas.Count > 0;
                    }
                    
                    return false;
                }
                catch (Exception exc)
                {
                    throw new VersionControlException(exc.Message, exc);
                }
            }

    }
}
