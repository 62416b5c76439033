/*
 * FileAccess decides whether the editor may read or write a file and keeps version control in step
 * with that choice. It opens files for edit or add through P4Gateway, records the rights it
 * granted in a map of open files, and registers itself with FileEventService for each one. Paths
 * are normalized to backslashes and matched by substring against two folder lists: ignored folders
 * skip all checks, and restricted folders allow only reading unless the permission is Developer.
 * Each open should be paired with CloseFile, which asks the gateway to revert and unregisters the
 * listener; Cleanup or Dispose does this for every recorded file, and ScopedFileAccess ties one
 * open and close to a using block.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace AlnoTix
{
    /// <summary>
    /// The rights FileAccess grants on a file: none, read only, or read and write.
    /// </summary>
    public enum EFileRights
    {
        None,
        Read,
        Write,
        // The version-control states of an object's files, set by the version control plugin.
        UnKnown,
        Unavailable,
        NotAvailable,
        ReadOnly,
        CheckedOutByYou,
        CheckedOutBySomeoneElse
    }

    /// <summary>
    /// Single shared instance that holds the permission, both folder lists and the map of open
    /// files; every public method reads or changes this shared state.
    /// </summary>
    public class FileAccess : FileEventListener, IDisposable
    {
        /// <summary>
        /// Runs once, from the static field initializer, and reads
        /// ToolFramework.Instance.GameDataPath, so ToolFramework must exist before FileAccess is
        /// first touched. The Normal permission set first is overwritten by the final SetPermission
        /// call, so the instance starts with developer permission.
        /// </summary>
        private FileAccess() 
        {
            m_Permission = EPermission.Normal;
            m_OpenFiles = new Dictionary<string, EFileRights>() ;
            m_RestrictedFolders = new List<string>();
            m_IgnoredFolders = new List<string>();
            AddRestrictedFolder(ToolFramework.Instance.GameDataPath + "Public\\Main\\");
            AddRestrictedFolder(ToolFramework.Instance.GameDataPath + "Public\\Game\\");
            AddRestrictedFolder(ToolFramework.Instance.GameDataPath + "Mods\\Main\\");
            AddIgnoredFolder(ToolFramework.Instance.GameDataPath + "Editor\\UndoRedo\\");
            AddIgnoredFolder(ToolFramework.Instance.GameDataPath + "Editor\\AutoSave\\");
            SetPermission(EPermission.Developer);
        }

        public static FileAccess Instance
        {
            get
            {
                return s_Instance;
            }
        }

        /// <summary>
        /// Slashes are turned into backslashes so that later String.Contains checks against
        /// normalized file names can match; for example "C:/Data/Public/" is stored as
        /// "C:\Data\Public\". The match is ordinal and case-sensitive.
        /// </summary>
        public void AddRestrictedFolder(string folder)
        {
            m_RestrictedFolders.Add(folder.Replace("/", "\\"));
        }

        /// <summary>
        /// Stored like restricted folders; any file whose normalized path contains one of these is
        /// treated as writable and is never checked or tracked.
        /// </summary>
        public void AddIgnoredFolder(string folder)
        {
            m_IgnoredFolders.Add(folder.Replace("/", "\\"));
        }

        public enum EPermission
        { 
            Normal,
            Developer
        } 

        /// <summary>
        /// Only checks made after this call see the new value; rights already recorded for open
        /// files stay as they were.
        /// </summary>
        public void SetPermission(EPermission perm)
        {
            m_Permission = perm;
        }

        public EPermission GetPermission()
        {
            return m_Permission;
        }

        public bool HasDeveloperPermissions()
        {
            return m_Permission == EPermission.Developer;
        }

        /// <summary>
        /// True for builds handed out to people outside the team; they lack internal-only plugins.
        /// </summary>
        public bool IsBuildExternal { get; set; }

        /// <summary>
        /// The per-user folder for the editor's settings and layouts; it is created when missing.
        /// </summary>
        public static string ConfigFileFolder
        {
            get
            {
                // Directory.CreateDirectory returns without error when the folder already exists,
                // so the folder is checked and created on every read.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Selnotra Editor");
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// False when the file lies in a restricted folder and the user lacks developer rights.
        /// </summary>
        public bool IsAccessGranted(string fileName)
        {
            // Only restricted folders are checked here, not ignored ones. For example, with
            // "D:\Game\Public\Main\" restricted, "D:/Game/Public/Main/a.lvl" normalizes to a path
            // containing it and gives false for Normal permission. A null fileName throws
            // NullReferenceException at Replace.
            string fileNameCheck = fileName.Replace("/", "\\");
            if (m_Permission != EPermission.Developer)
            {
                foreach (var restFolder in m_RestrictedFolders)
                {
                    if (fileNameCheck.Contains(restFolder))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Core of the four public open overloads. The steps are: an empty or missing file gives
        /// None; a file in an ignored folder gives Write; a file in a restricted folder gives Read
        /// for non-developers; any other file is opened for edit or add through version control. A
        /// read-only attribute then lowers the result to Read. Every result except None is recorded
        /// and gets a listener.
        /// </summary>
        private EFileRights OpenFile(string fileName, bool exclusive, bool displayInfo)
        {
            string fileNameCheck = null;
            string   folder  = null;
            P4Gateway p4   = null;
            string ignoredFolder = null;
            P4.P4FileStats p4Stats = null;
            FileInfo fileInfo = null;
            FileEventService fes = null;

            fileNameCheck = fileName.Replace("/", "\\");
            EFileRights rights = EFileRights.Write;

            if (string.IsNullOrEmpty(fileNameCheck))
            {
                if (displayInfo == true)
                {
                    DisplayError("Could not open empty filename");
                }
                return EFileRights.None;
            }
            if (!File.Exists(fileNameCheck))
            {
                if (displayInfo == true)
                {
                    DisplayError("Could not open filename " + fileNameCheck, "It does not exist");
                }
                return EFileRights.None;
            }

            // Returns before anything is recorded or registered, so CloseFile and Cleanup have
            // nothing to undo for ignored files.
            foreach (var igFolder in m_IgnoredFolders)
            {
                ignoredFolder = igFolder;
                if (fileNameCheck.Contains(ignoredFolder))
                {
                    return EFileRights.Write;
                }
            }

            if (m_Permission != EPermission.Developer)
            {
                foreach (var restFolder in m_RestrictedFolders)
                {
                    folder = restFolder.ToString();
                    if (fileNameCheck.Contains(folder))
                    {
                        rights = EFileRights.Read;
                        // This error is posted even when displayInfo is false, and the loop stops
                        // at the first matching restricted folder.
                        MessageService messageService = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
	                    messageService.PostErrorMessage("You need developer rights to open the file '"+fileName+"'.");
                        break;
                    }
                }
            }

            if (rights == EFileRights.Write)
            {
                p4 = P4Gateway.Instance;
                // With version control disabled, only the read-only attribute check below can
                // lower the rights.
                if (p4.Enabled == true)
                {
                    p4Stats = new P4.P4FileStats();
                    p4.GetStatsForFile(fileName, ref p4Stats);

                    if (p4Stats.IsInDepot)
                    {
                        Boolean res = true;

                        // IsSafeToEdit is only consulted for exclusive opens. A false result skips
                        // the edit call and lowers the rights to Read.
                        if(exclusive)
                        {
                            res = p4.IsSafeToEdit(fileName, p4Stats);
                        }
                        
                        if (res) 
                        {
                            if (exclusive)
                            {
                                res = p4.OpenExclusivelyForEdit(fileNameCheck, p4Stats);
                            }
                            else
                            {
                                res = p4.OpenForEdit(fileNameCheck, p4Stats);
                            }
                        }

                        if (!res)
                        {
                            rights = EFileRights.Read;
                        }
                    }
                    else
                    {
                        // A file already pending add is not added again. A failed add is the one
                        // version-control failure that gives None rather than Read.
                        if (!p4.IsOpenForAdd(p4Stats) && !p4.AddFileToDepot(fileNameCheck, exclusive))
                        {
                            if (displayInfo)
                            {
                                DisplayError("Could not open filename " + fileNameCheck, "Can't add file to P4 depot");
                            }
                            return EFileRights.None;
                        }
                    }
                }

                // Runs whether or not version control is enabled, and reports the read-only file
                // even when displayInfo is false.
                fileInfo = new FileInfo(fileName);
                if (fileInfo.IsReadOnly)
                {
                    rights = EFileRights.Read;
                    DisplayError("Could not open filename " + fileNameCheck, "File is readonly");
                }
            }

            // A second open of the same path overwrites the earlier entry, so the latest rights
            // win. CloseFile later reverts only when this value is Write.
            if (m_OpenFiles.ContainsKey(fileNameCheck))
            {
                m_OpenFiles[fileNameCheck] = rights;
            }
            else
            {
                m_OpenFiles.Add(fileNameCheck, rights);
            }

            // Registration uses the normalized path, the same key that CloseFile unregisters.
            fes = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(FileEventService)) as FileEventService : null;
            if (fes != null)
            {
                fes.RegisterListener(fileNameCheck, null, this);
            }

            return rights;
        }

        /// <summary>
        /// Reports errors to the user; the TryOpenFile overloads below stay silent except for the
        /// restricted-folder and read-only messages. Both default to a non-exclusive open.
        /// </summary>
        public EFileRights OpenFile(string fileName)
        {
            return OpenFile(fileName, false, true);
        }
        public EFileRights OpenFile(string fileName, bool exclusive)
        {
            return OpenFile(fileName, exclusive, true);
        }

        public EFileRights TryOpenFile(string fileName)
        {
            return OpenFile(fileName, false, false);
        }
        public EFileRights TryOpenFile(string fileName, bool exclusive)
        {
            return OpenFile(fileName, exclusive, false);
        }

        /// <summary>
        /// Undoes OpenFile for a recorded path. A file recorded as Write that is in the depot is
        /// reverted. A file recorded with other rights that is pending add and no longer on disk
        /// has its add reverted. Paths that were never recorded are ignored. The remove flag lets
        /// Cleanup keep the dictionary unchanged while it iterates over it.
        /// </summary>
        private void CloseFile(string fileName, bool remove)
        {
            string fileNameCheck = null;
            P4Gateway p4 = null;
            FileEventService fes = null;
            string ignoredFolder = null;

            fileNameCheck = fileName.Replace("/", "\\");

            foreach (var igFolder in m_IgnoredFolders)
            {
                ignoredFolder = igFolder;
                if (fileNameCheck.Contains(ignoredFolder))
                {
                    return;
                }
            }

            if (m_OpenFiles.ContainsKey(fileNameCheck))
            {
                p4 = P4Gateway.Instance;
                if (p4.Enabled == true)
                {
                    // Files recorded as Read were never opened for edit here, so they are not
                    // reverted.
                    if (m_OpenFiles[fileNameCheck] == EFileRights.Write && p4.IsInDepot(fileName))
                    {
                        P4Gateway.Instance.Revert(fileNameCheck, true);
                    }
                    else if (p4.IsOpenForAdd(fileNameCheck) && !File.Exists(fileNameCheck))
                    {
                        P4Gateway.Instance.Revert(fileNameCheck);
                    }
                }

                if(remove)
                {
                    m_OpenFiles.Remove(fileNameCheck);
                }
                fes = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(FileEventService)) as FileEventService : null;
                if (fes != null)
                {
                    fes.UnRegisterListener(fileNameCheck, null, this);
                }

            }
        }

        /// <summary>
        /// Public form: reverts as needed, forgets the path and unregisters the listener.
        /// </summary>
        public void CloseFile(string fileName)
        {
            CloseFile(fileName, true);
        }
        public bool DeleteFile(string fileName)
        {
            return DeleteFile(fileName, false, true);
        }

        public bool DeleteFile(string fileName, bool force)
        {
            return DeleteFile(fileName, force, true);
        }

        /// <summary>
        /// A file that does not exist counts as deleted and returns true. Files in ignored folders
        /// are deleted directly with their attributes cleared. Otherwise any open record is closed
        /// first, the file is removed from the depot and reverted, and then it is deleted from
        /// disk. A version-control failure returns false unless force is set, in which case the
        /// method goes on to the local delete.
        /// </summary>
        public bool DeleteFile(string fileName, bool force, bool displayInfo)
        {
            string fileNameCheck  = null;
            P4Gateway p4         = null;
            string ignoredFolder = null;
            FileInfo fileInfo    = null;

            fileNameCheck = fileName.Replace("/", "\\");

            if (string.IsNullOrEmpty(fileNameCheck) )
            {
                if (displayInfo == true)
                {
                    DisplayError("Could not delete empty filename");
                }
                return false;
            }

            if (!File.Exists(fileNameCheck))
            {
                return true;
            }

            foreach (var igFolder in m_IgnoredFolders)
            {
                ignoredFolder = igFolder;
                if (fileNameCheck.Contains(ignoredFolder))
                {
                    File.SetAttributes(fileNameCheck, FileAttributes.Normal);
                    File.Delete(fileNameCheck);
                    return !File.Exists(fileNameCheck);
                }
            }

            // Closing first drops the record and the listener and reverts any edit before the
            // depot removal.
            if (m_OpenFiles.ContainsKey(fileNameCheck))
            {
                CloseFile(fileNameCheck);
            }

            p4 = P4Gateway.Instance;

            if (p4.Enabled == true)
            {
                if (p4.IsInDepot(fileNameCheck) && !p4.RemoveFileFromDepot(fileNameCheck))
                {
                    if (!force)
                    {
                        return false;
                    }
                }

                if (!p4.Revert(fileNameCheck))
                {
                    if (!force)
                    {
                        return false;
                    }
                }
            }

            // When the version-control steps have already removed the local file, this counts as
            // success.
            if (!File.Exists(fileNameCheck))
            {
                return true;
            }

            fileInfo = new FileInfo(fileNameCheck);

            // File.Delete fails on read-only files, so the attribute is cleared first.
            if (fileInfo.IsReadOnly)
            {
                File.SetAttributes(fileNameCheck, FileAttributes.Normal);
            }

            // File.Delete throws instead of returning false when the file is in use, and the
            // exception reaches the caller.
            File.Delete(fileNameCheck);

            if (!File.Exists(fileNameCheck))
            {
                return true;
            }
            else
            {
                if (displayInfo)
                {
                    DisplayError("Failed to delete file \"" + fileNameCheck + "\"");
                }
                return false;
            }
        }

        public bool DeleteFolder(string folder)
        {
            return (DeleteFolder(folder, false));
        }

        /// <summary>
        /// Deletes depth-first: the files in the folder first, then each subfolder recursively. The
        /// non-short-circuit &amp; makes every file and subfolder be tried even after a failure.
        /// The folder itself is removed only when everything inside succeeded, which the
        /// non-recursive Directory.Delete needs because it requires an empty folder. For example,
        /// if a.txt fails and sub\b.txt succeeds, sub is removed, the top folder stays and the
        /// result is false. A missing folder makes Directory.GetFiles throw.
        /// </summary>
        public bool DeleteFolder(string folder, bool force)
        {
            bool succeeded = true;
            string[] files = null;
            System.Collections.IEnumerator fileEnumerator = null;
            string file = null;
            System.Collections.IEnumerator folderEnumerator = null;
            string[] foldres = null;
            string nextFolder = null;

            files = Directory.GetFiles(folder);

            fileEnumerator = files.GetEnumerator();

            while (fileEnumerator.MoveNext())
            {
                file = (string)fileEnumerator.Current;
                succeeded = succeeded & DeleteFile(file, force);
            }

            foldres = Directory.GetDirectories(folder);

            folderEnumerator = foldres.GetEnumerator();

            while (folderEnumerator.MoveNext())
            {
                nextFolder = (string)folderEnumerator.Current;
                succeeded = succeeded & DeleteFolder(nextFolder, force);
            }

            if (succeeded)
            {
                Directory.Delete(folder);
            }
            return succeeded;
        }
        /// <summary>
        /// Query only: unlike OpenFile, it opens nothing in version control, records nothing and
        /// registers no listener. Errors are always displayed. Ignored folders give Write, and
        /// restricted folders give Read for non-developers.
        /// </summary>
        public EFileRights GetFileRights(string fileName)
        {
            string         fileNameCheck = null;
            EFileRights     rights           = EFileRights.Write;
            string         folder           = null;
            P4Gateway      p4               = null;
            string         ignoredFolder    = null;
            FileInfo       fileInfo         = null;

            fileNameCheck = fileName.Replace("/", "\\");

            if (string.IsNullOrEmpty(fileNameCheck) )
            {
                DisplayError("Could not open empty filename");
                return EFileRights.None;
            }
            if (!File.Exists(fileNameCheck))
            {
                DisplayError("Could not open filename " + fileNameCheck, "It does not exist");
                return EFileRights.None;
            }

            foreach (var igFolder in m_IgnoredFolders)
            {
                ignoredFolder = igFolder;
                if (fileNameCheck.Contains(ignoredFolder))
                {
                    return EFileRights.Write;
                }
            }

            if (m_Permission != EPermission.Developer)
            {
                foreach (var restFolder in m_RestrictedFolders)
                {
                    folder = restFolder.ToString();
                    if (fileNameCheck.Contains(folder))
                    {
                        rights = EFileRights.Read;
                        break;
                    }
                }
            }

            if (rights == EFileRights.Write )
            {
                p4 = P4Gateway.Instance;

                if (p4.Enabled == true)
                {
                    // Downgrades to Read when the gateway says the file cannot be edited, or when
                    // it is open for edit somewhere but not in this workspace. A file already open
                    // locally stays Write.
                    if (!p4.CanBeEdited(fileNameCheck) || (!p4.IsOpenForEditLocal(fileNameCheck) && p4.IsOpenForEditAnywhere(fileNameCheck)))
                    {
                        rights = EFileRights.Read;
                    }
                }
                
                fileInfo = new FileInfo(fileNameCheck);
                if (fileInfo.IsReadOnly)
                {
                    rights = EFileRights.Read;
                }
            }

            return (rights);
        }


        /// <summary>
        /// Converts the path with ToString and uses the two-argument overload.
        /// </summary>
        public bool PrepareForSave(BelraLor.Path fileName, bool exclusive)
        {
            return PrepareForSave(fileName.ToString(), exclusive);
        }

        public bool PrepareForSave(string fileName, bool exclusive, bool displayInfo)
        {
            return PrepareForSave(fileName, exclusive);
        }

        /// <summary>
        /// Prepares every file and returns those that were prepared.
        /// </summary>
        public List<BelraLor.Path> PrepareForSave(ICollection<BelraLor.Path> fileNames, bool exclusive)
        {
            List<BelraLor.Path> prepared = new List<BelraLor.Path>();
            foreach (BelraLor.Path fileName in fileNames)
            {
                if (PrepareForSave(fileName.ToString(), exclusive))
                {
                    prepared.Add(fileName);
                }
            }
            return prepared;
        }

        /// <summary>
        /// Reverts the files that were opened but not changed, and forgets them.
        /// </summary>
        public void RevertUnchangedFiles(ICollection<BelraLor.Path> fileNames)
        {
            // The record is removed even when version control is disabled; removing a path that is
            // not recorded does nothing.
            P4Gateway p4 = P4Gateway.Instance;
            foreach (BelraLor.Path fileName in fileNames)
            {
                string fileNameCheck = fileName.ToString().Replace("/", "\\");
                if (p4.Enabled)
                {
                    p4.Revert(fileNameCheck, true);
                }
                m_OpenFiles.Remove(fileNameCheck);
            }
        }

        /// <summary>
        /// &amp;= makes every file be attempted; the result is true only if all deletions
        /// succeeded.
        /// </summary>
        public bool DeleteFiles(ICollection<BelraLor.Path> fileNames, bool force)
        {
            bool succeeded = true;
            foreach (BelraLor.Path fileName in fileNames)
            {
                succeeded &= DeleteFile(fileName.ToString(), force);
            }
            return succeeded;
        }

        public bool ForceDeleteFile(string fileName)
        {
            return DeleteFile(fileName, true);
        }

        /// <summary>
        /// Unlike OpenFile and TryOpenFile, this form defaults to an exclusive open.
        /// </summary>
        public bool PrepareForSave(string fileName)
        {
            return PrepareForSave(fileName, true);
        }

        /// <summary>
        /// Gets a file ready for writing, including a file that does not exist yet. The restricted
        /// check runs before the ignored check here, the reverse of OpenFile, so a non-developer is
        /// refused a file that lies in both lists. Files not in the depot are added first; a failed
        /// add returns false.
        /// </summary>
        public bool PrepareForSave(string fileName, bool exclusive)
        {
            string fileNameCheck   = null;
            string         folder  = null;
            P4Gateway      p4      = null;
            string ignoredFolder   = null;

            fileNameCheck = fileName.Replace("/", "\\");

            if (string.IsNullOrEmpty(fileNameCheck))
            {
                DisplayError("Could not open empty filename");
                return false;
            }

            if (m_Permission != EPermission.Developer)
            {
                foreach (var restFolder in m_RestrictedFolders)
                {
                    folder = restFolder.ToString();
                    if (fileNameCheck.Contains(folder))
                    {
                        MessageService messageService = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
	                    messageService.PostErrorMessage("You need developer rights to open the file '"+fileName+"'.");
                        return false;
                    }
                }
	        }

            foreach (var igFolder in m_IgnoredFolders)
            {
                ignoredFolder = igFolder;
                if (fileNameCheck.Contains(ignoredFolder))
                {
                    return true;
                }
            }

            p4 = P4Gateway.Instance;
            if (p4.Enabled == true && !p4.IsInDepot(fileNameCheck) && !p4.AddFileToDepot(fileNameCheck, exclusive))
            {
                DisplayError("Could not open filename " + fileNameCheck, "Can't add file to P4 depot");
                return false;
            }

            // A new file is recorded as Write directly. If it is never written, CloseFile later
            // finds it pending add but absent from disk and reverts the add.
            if (!File.Exists(fileNameCheck))
            {
                if (!m_OpenFiles.ContainsKey(fileNameCheck))
                {
                    m_OpenFiles.Add(fileNameCheck, EFileRights.Write);
                }
                else
                {
                    m_OpenFiles[fileNameCheck] = EFileRights.Write;
                }
                return true;
            }

            // An existing file goes through the silent open path and succeeds only with full Write
            // rights; Read counts as failure.
            return (TryOpenFile(fileNameCheck, exclusive) == EFileRights.Write );
        }

        /// <summary>
        /// Like PrepareForSave but without side effects on version control or the open-file map. A
        /// restricted path fails for non-developers. A file that does not exist yet is saveable.
        /// Otherwise the answer comes from GetFileRights, which may display errors.
        /// </summary>
        public bool CanSave(string fileName)
        {
            string fileNameCheck = null;
            string folder        = null;

            fileNameCheck = fileName.Replace("/", "\\");

            if(string.IsNullOrEmpty(fileNameCheck) )
            {
                DisplayError("Could not open empty filename");
                return false;
            }

            if (m_Permission != EPermission.Developer)
            {
                foreach (var restFolder in m_RestrictedFolders)
                {
                    folder = restFolder.ToString();
                    if (fileNameCheck.Contains(folder))
                    {
                        return false;
	                }
                }
	        }

            if (!File.Exists(fileNameCheck))
            {
                return true;
	        }

            return (GetFileRights(fileName) == EFileRights.Write);
        }

        /// <summary>
        /// Only files still recorded as open are reopened for edit through the gateway; others are
        /// ignored. The recorded rights are not changed.
        /// </summary>
        public void OnP4Submit(string fileName)
        {
            string fileNameCheck = null;
            P4Gateway p4 = null;

            fileNameCheck = fileName.Replace("/", "\\");

            if (m_OpenFiles.ContainsKey(fileNameCheck))
            {
                p4 = P4Gateway.Instance;
                if (p4.Enabled == true)
                {
                    p4.OpenForEdit(fileNameCheck);
                }
            }
        }

        /// <summary>
        /// CloseFile is called with remove set to false because removing entries while enumerating
        /// the dictionary would throw; the map is cleared once the loop ends.
        /// </summary>
        public void Cleanup()
        {
            foreach (KeyValuePair<string, EFileRights> file in m_OpenFiles)
            {
                CloseFile(file.Key, false);
            }
            m_OpenFiles.Clear();
        }

        private void DisplayError(string info)
        {
            DisplayError(info, null);
        }

        /// <summary>
        /// For example, info "Could not open filename X" with reason "It does not exist" gives
        /// "FileAccess: Could not open filename X. Reason:It does not exist." A null or empty
        /// reason leaves out the Reason part.
        /// </summary>
        private void DisplayError(string info, string reason)
        {
            string msg = null;

            MessageService messageService = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;

	        msg = "FileAccess: "+info+".";
    	
	        if (!string.IsNullOrEmpty(reason))
	        {
    	        msg = msg + " Reason:"+reason+".";
	        }
            messageService.PostErrorMessage(msg);
        }

        /// <summary>
        /// Posts "FileAccess: " followed by info and a period as a warning rather than an error.
        /// </summary>
        private void DisplayWarning(string info)
        {
            MessageService messageService = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(MessageService)) as MessageService : null;
            string msg = null;

            msg = "FileAccess: " + info + ".";

            messageService.PostWarningMessage(msg);
        }

        private void DisposeManaged()
        {
            ReleaseOpenFiles();
        }

        private void ReleaseOpenFiles()
        {
            Cleanup();
        }

        /// <summary>
        /// Both branches end in Cleanup, so every recorded file is closed either way.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseOpenFiles();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Built on first use of the type, which runs the private constructor and its dependency on
        /// ToolFramework.
        /// </summary>
        static readonly FileAccess s_Instance = new FileAccess();
        EPermission m_Permission;
        /// <summary>
        /// Keys are normalized paths compared case-sensitively, so the same file written with
        /// different casing gets separate entries. Values are the rights granted at the latest
        /// open.
        /// </summary>
        Dictionary<string, EFileRights> m_OpenFiles;
        List<string> m_RestrictedFolders;
        List<string> m_IgnoredFolders;
    }

    /// <summary>
    /// Opens one file through FileAccess in its constructor and calls CloseFile on Dispose when
    /// Close is true. Set Close to false to keep the file recorded as open after the scope ends.
    /// </summary>
    public class ScopedFileAccess : IDisposable
    {
        EFileRights m_FileRights;
        string m_File;
        bool m_CanSave;
        bool m_Listener;

        public EFileRights FileRights
        {
            get
            {
                return m_FileRights;
            }
        }
        public string File
        {
            get
            {
                return m_File;
            }
        }

        public bool CanSave
        {
            get
            {
                return m_CanSave;
            }
        }

        /// <summary>
        /// With prepareForSave set, success means Write and CanSave. Without it, the file is opened
        /// silently and can be saved only with Write rights.
        /// </summary>
        public ScopedFileAccess(string file, bool exclusive,bool prepareForSave)
        {
            m_FileRights = EFileRights.None;
            m_File       = file;
            m_CanSave    = false;
            m_Listener   = true;
            if (prepareForSave)
            {
                if (FileAccess.Instance.PrepareForSave(file, exclusive))
                {
                    m_FileRights = EFileRights.Write;
                    m_CanSave    = true;
                }
                else
                {
                    m_FileRights = EFileRights.None;
                    m_CanSave    = false;
                }
            }
            else
            {
                m_FileRights = FileAccess.Instance.TryOpenFile(file, exclusive);
                m_CanSave = (m_FileRights == EFileRights.Write);
            }
            Close = true;
        }

        /// <summary>
        /// CanSave is true when the file does not exist or was opened with Write. A missing file
        /// gets rights None from TryOpenFile, yet CanSave is true because it can still be created.
        /// </summary>
        public ScopedFileAccess(string file, bool exclusive)
        {
            m_FileRights = EFileRights.None;
            m_File       = file;
            m_CanSave    = false;
            m_Listener   = true;
            m_FileRights = FileAccess.Instance.TryOpenFile(file, exclusive);
            Close        = true;
            m_CanSave    = System.IO.File.Exists(m_File) && (m_FileRights != EFileRights.Write) ? false : true;
        }
        
        /// <summary>
        /// Same as the two-argument constructor with a non-exclusive open.
        /// </summary>
        public ScopedFileAccess(string file)
        {
            m_FileRights = EFileRights.None;
            m_File = file;
            m_CanSave = false;
            m_Listener = true;
            m_FileRights = FileAccess.Instance.TryOpenFile(file, false);
            Close = true;
            m_CanSave = System.IO.File.Exists(m_File) && (m_FileRights != EFileRights.Write) ? false : true;
        }

        private void DisposeManaged() 
        {
            ReleaseFile();
        }

        /// <summary>
        /// Clearing m_File makes a second Dispose do nothing.
        /// </summary>
        private void ReleaseFile()
        {
            if (Close && m_File != null)
            {
                FileAccess.Instance.CloseFile(m_File);
            }

            m_File = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
            }
            else
            {
                ReleaseFile();
            }
        }

        /// <summary>
        /// Every constructor sets this to true.
        /// </summary>
        public bool Close
        {
            get
            {
                return m_Close;
            }
            set
            {
                m_Close = value;
            }
        }

        /// <summary>
        /// The setter registers or unregisters FileAccess.Instance for this file's normalized path.
        /// The value is stored whether or not FileEventService is available, so the getter returns
        /// the last value set, not the real registration.
        /// </summary>
        public bool Listener
        {
            get
            {
                return m_Listener;
            }
            set
            {
                FileEventService fes = null;
                string file = null;
                file = m_File.Replace("/", "\\");

                fes = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null ? ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(FileEventService)) as FileEventService : null;
                if ( value && fes != null)
                {
                    fes.RegisterListener(file, null, FileAccess.Instance);
                }
                else if(fes != null)
                {
                    fes.UnRegisterListener(file, null, FileAccess.Instance);
                }
                m_Listener = value;
            }
        }

        private bool m_Close;

        /// <summary>
        /// Both Dispose paths end in ReleaseFile, so the file is closed once and later calls do
        /// nothing.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
