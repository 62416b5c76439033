using System;
using System.Windows.Forms;
using Microsoft.Win32;
using AlnoTix.P4;
using Perforce.P4;

namespace AlnoTix
{
    /// <summary>
    /// This class manages the source control.
    /// It is a singleton class
    /// </summary>
    public partial class P4Gateway : System.IDisposable

    {
        static readonly P4Gateway s_Instance = new P4Gateway();
        bool disposed = false;

        Perforce.P4.P4Server m_P4Server = null;

        private void ReleaseConnection()
        {
            // The disposed flag makes repeated Dispose calls disconnect only once.
            if (!disposed)
            {
                Disconnect();
            }
            disposed = true;
        }

        /// <summary>
        /// A false disposing argument, the finalizer path, does not touch the server connection.
        /// </summary>
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseConnection();
            }
        }
        
        #region Public Methods

        /// <summary>
        /// Returns the instance to the Gateway object.
        /// </summary>
        public static P4Gateway Instance
        {
            get
            {
                return s_Instance;
            }
        }

        /// <summary>
        /// Writes a setting into the registry
        /// </summary>
        /// <param name="key">The name of the key that will be written</param>
        /// <param name="value">The value that will be written under the key</param>
        /// <returns>True if successful, false otherwise</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool WriteRegistryKey(string key, string value)
        {
            RegistryKey regKey = null;
            // CreateSubKey creates the key if it is absent, so after a write HasP4Installed
            // returns true even on a machine where it did not before.
            regKey = Registry.CurrentUser.CreateSubKey("Software\\Perforce\\Environment");
            regKey.SetValue(key, value);
            return true;
        }

        /// <summary>
        /// Checks wether P4 has been installed on the user's computer
        /// </summary>
        /// <returns>True if Perforce has been installed</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool HasP4Installed()
        {
            RegistryKey regKey = null;
            regKey = Registry.CurrentUser.OpenSubKey("Software\\Perforce\\Environment");
            // Only the presence of the environment key is tested; no value under it is checked.
            return regKey != null;
        }

        /// <summary>
        /// Reads a setting from the registry
        /// </summary>
        /// <param name="key">The name of the key that will be read</param>
        /// <param name="value">returns the value that is stored under the key</param>
        /// <returns>returns true if the operation was successful, false otherwise</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool ReadRegistryKey(string key, ref string value)
        {
            // Reading is refused while disabled, so LoadFromRegistry and the registry fallbacks in
            // Connect read nothing until Enabled is true.
            if (!Enabled)
            {
                return false;
            }
            RegistryKey regKey = null;
            regKey = Registry.CurrentUser.OpenSubKey("Software\\Perforce\\Environment");
            if (regKey == null)
            {
                return false;
            }

            value = regKey.GetValue(key) as string;
            // An empty stored value counts as missing, and value may already have been set to null
            // or empty by then.
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }
            return true;
        }
        #endregion


#region Properties
        public bool m_Enabled;
        private string m_P4User;
        private string m_P4Workspace;
        private string m_P4ServerAddress;
        private string m_P4Password;

        /// <summary>
        /// If enabled is true the P4 source control is enabled, it will try to connect to P4 to use the commandline.
        /// </summary>
        public bool Enabled
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_Enabled;
            }
            [param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            set
            {
                m_Enabled = value;
                if (m_Enabled)
                {
                    // Turning source control on only sticks when the Perforce registry key exists,
                    // so Enabled cannot be true on a machine without it.
                    m_Enabled = HasP4Installed();
                }
            }
        }

        /// <summary>
        /// Sets the value of the P4 user that will be used as credentials for the connection
        /// </summary>
        public string P4User
        {
            get { return m_P4User; }
            set { m_P4User = value; }
        }

        /// <summary>
        /// sets the value of the P4 workspace that will be used as credentials for the connection
        /// </summary>
        public string P4Workspace
        {
            get { return m_P4Workspace; }
            set { m_P4Workspace = value; }
        }

        /// <summary>
        /// sets the value of the P4 server that will be used as credentials for the connection.
        /// </summary>
        public string P4Server
        {
            get { return m_P4ServerAddress; }
            set { m_P4ServerAddress = value; }
        }

        /// <summary>
        /// Sets the value of the P4 password that will be used as credentials for the connection
        /// </summary>
        public string P4Password
        {
            get { return m_P4Password; }
            set { m_P4Password = value; }
        }
#endregion


        /// <summary>
        /// Connect to a P4 server based on the information stored in the registry.
        /// If there are no valid values in the registry the information stored in the property members is used.
        /// </summary>
        /// <returns>returns true if the connection was successful otherwise false.</returns>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Connect()
        {
            MessageService messageService = null;
            if (!Enabled)
            {
                return false;
            }

            if (!HasP4Installed())
            {
                Enabled = false;
                return false;
            }
            ToolFramework toolFramework;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                toolFramework = ToolFramework.Instance;
            else
                toolFramework = null;

            messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

            // A server object is created only on the first successful call; later calls reuse it
            // and only reconnect, so credentials changed afterwards are not picked up.
            if (m_P4Server == null)
            {
                Configuration cfg = ToolFramework.Instance.Configuration;
                string p4serverString = cfg.Server;
                string p4userString = cfg.User;
                string p4workspaceString = cfg.Workspace;
                string p4passwordString = cfg.Password;
                bool abortLogin = false;

                // Each credential comes from the configuration first and the registry second;
                // every missing one is reported, not only the first, before login is aborted.
                if (string.IsNullOrEmpty(p4serverString))
                {
                    ReadRegistryKey("P4PORT", ref p4serverString);
                    if (string.IsNullOrEmpty(p4serverString))
                    {
                        messageService.PostWarningMessage("P4 Server is empty!");
                        abortLogin = true;
                    }
                }
                if (string.IsNullOrEmpty(p4userString))
                {
                    ReadRegistryKey("P4USER", ref p4userString);
                    if (string.IsNullOrEmpty(p4userString))
                    {
                        messageService.PostWarningMessage("P4 User is empty!");
                        abortLogin = true;
                    }
                }
                if (string.IsNullOrEmpty(p4workspaceString))
                {
                    ReadRegistryKey("P4CLIENT", ref p4workspaceString);
                    if (string.IsNullOrEmpty(p4workspaceString))
                    {
                        messageService.PostWarningMessage("P4 Workspace is empty!");
                        abortLogin = true;
                    }
                }
                if (string.IsNullOrEmpty(p4passwordString))
                {
                    ReadRegistryKey("P4PASSWD", ref p4passwordString);
                    if (string.IsNullOrEmpty(p4passwordString))
                    {
                        messageService.PostWarningMessage("P4 Password is empty!");
                        abortLogin = true;
                    }
                }

                // A failed login also turns Enabled off, so later calls behave as if source
                // control were disabled until Enabled is set again.
                if (abortLogin)
                {
                    Enabled = false;
                    messageService.PostErrorMessage("Invalid login, could not connect to P4.");
                    return false;
                }


                try
                {
                    m_P4Server = new Perforce.P4.P4Server(p4serverString, p4userString, p4passwordString, p4workspaceString);
                    // The command timeout is set to a zero time span.
                    TimeSpan commandTimeout = new TimeSpan(0, 0, 0, 0);
                    m_P4Server.RunCmdTimout = commandTimeout;
                }
                catch (System.Exception ex)
                {
                    Enabled = false;
                    messageService.PostErrorMessage(string.Format("Failed to connect to the p4 server. Message was: {0}", ex.ToString()));
                    return false;
                }
                // The first connection returns here without setting Enabled again or calling
                // Reconnect.
                return true;
            }
            try
            {
                m_P4Server.Reconnect();
            }
            catch (System.Exception ex)
            {
                Enabled = false;
                messageService.PostErrorMessage(string.Format("Failed to connect to the p4 server. Message was: {0}", ex.ToString()));
                return false;
            }
            // Setting Enabled runs the registry check again, so the result can still be false if
            // the Perforce key has gone.
            Enabled = true;
            return true;
        }


        /// <summary>
        /// Disconnct from P4
        /// </summary>
        public void Disconnect()
        {
            if (m_P4Server != null)
            {
                m_P4Server.Disconnect();
            }
        }


        /// <summary>
        /// Checks wether it is safe to edit the file.
        /// </summary>
        /// <param name="fileName">The filename that should be checked.</param>
        /// <param name="filestats">A P4FileStats class that should contain valid information about the file we are checking.</param>
        /// <returns>
        /// Returns false if 
        /// - The file is in the depot and is out of sync
        /// - The file is in the depot and not open for edit 
        /// - And it is changed locally
        /// Returns true
        /// - If the file is not in the depot
        /// - If the file is in the depot
        ///   - if it is open for edi
        ///   - if it is not open for edit but unchanged
        ///   - if it is readable in case perforce is disabled.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsSafeToEdit(string fileName, AlnoTix.P4.P4FileStats filestats)
        {
            if (Enabled)
            {
                if (IsOpenForEditLocal(filestats))
                {
                    return true;
                }

                if (filestats.IsInDepot)
                {
                    // An in-depot file is safe only when it is current and not open for edit or
                    // add in the given stats; a file out of sync also posts an error inside
                    // IsInSync.
                    if (IsInSync(filestats) && (!IsOpenForEditAnywhere(fileName, filestats)))
                    {
                        return true;
                    }
                    return false;
                }
            }


            // With source control disabled, or for a file not in the depot, the read-only
            // attribute decides: a missing file or a writable file may be edited, a read-only file
            // may not.
            return !(System.IO.File.Exists(fileName) && (System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Checks wether it is safe to edit the file.
        /// </summary>
        /// <param name="fileName">The filename that should be checked.</param>
        /// <returns>
        /// Returns false if 
        /// - The file is in the depot and is out of sync
        /// - The file is in the depot and not open for edit 
        /// - And it is changed locally
        /// Returns true
        /// - If the file is not in the depot
        /// - If the file is in the depot
        ///   - if it is open for edi
        ///   - if it is not open for edit but unchanged
        ///   - if it is readable in case perforce is disabled.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsSafeToEdit(string fileName)
        {
            if (Enabled)
            {
                if (IsOpenForEditLocal(fileName))
                {
                    return true;
                }

                if (IsInDepot(fileName))
                {
                    if (IsInSync(fileName) && (!IsOpenForEditAnywhere(fileName)))
                    {
                        return true;
                    }
                    return false;
                }
            }


            return !(System.IO.File.Exists(fileName) && (System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Checks wether it is safe to edit the file.
        /// </summary>
        /// <param name="fileName">The filename that will be checked</param>
        /// <returns>
        /// False if the file cannot be edited but needs to be open for editing, true otherwise
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool CanBeEdited(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            if (Enabled)
            {
                if (IsInDepot(fileName))
                {
                    // A tracked file can be edited only when it is both current and already opened
                    // for edit or add in this workspace; otherwise it still has to be checked out.
                    if (IsInSync(fileName) && IsOpenForEditLocal(fileName))
                    {
                        return true;
                    }
                    return false;
                }
            }

            // Same fallback as in IsSafeToEdit: a missing or writable file may be edited, a
            // read-only one may not.
            return !(System.IO.File.Exists(fileName) && (System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly);
        }


        /// <summary>
        /// Gets status of the passed in file
        /// </summary>
        /// <param name="fileName">The file that will we queried for the status</param>
        /// <returns>returns a valid EP4Status for the file. The file must exist and have a valid filename</returns>
        public AlnoTix.P4.EP4Status GetStatus(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return AlnoTix.P4.EP4Status.Unknown;
            }
            if (!Enabled)
            {
                if (System.IO.File.Exists(fileName))
                {
                    if ((System.IO.File.GetAttributes(fileName) & System.IO.FileAttributes.ReadOnly) == System.IO.FileAttributes.ReadOnly)
                    {
                        return AlnoTix.P4.EP4Status.InSync;
                    }
                    else
                    {
                        return AlnoTix.P4.EP4Status.Unknown;
                    }
                }

                return AlnoTix.P4.EP4Status.Unknown;
            }

            AlnoTix.P4.P4FileStats fileStats = new P4FileStats();
            GetStatsForFile(fileName, ref fileStats);

            if (fileStats.IsInDepot)
            {
                if (fileStats.WorkspaceRevision == fileStats.LatestRevision)
                {
                    if (IsOpenForEditLocal(fileStats))
                    {
                        return AlnoTix.P4.EP4Status.Open;
                    }
                    return AlnoTix.P4.EP4Status.InSync;
                }
                return AlnoTix.P4.EP4Status.OutSync;
            }

            return AlnoTix.P4.EP4Status.Open;
        }

        /// <summary>
        /// Opens a file for editing exclusively.
        /// </summary>
        /// <param name="fileName">The file that will be opened for edit exclusively.</param>
        /// <param name="filestats">A FileStats object that contains valid information about the file</param>
        /// <returns>
        /// True if the file was successfully opened for edit:
        /// - The file is in sync 
        /// - The file is not in the depot 
        /// - Perforce is disabled
        /// False if
        /// - The file is out of sync
        /// - The file could not be opened for edit
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool OpenExclusivelyForEdit(string fileName, AlnoTix.P4.P4FileStats filestats)
        {
            MessageService messageService = null;
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            if (!Enabled)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

                messageService.PostWarningMessage("P4 is not enabled, files cannot be opened for edit. Please enable P4 in the settings.");
                // While disabled the open is reported as successful after the warning, so a save
                // can go on without a checkout.
                return true;
            }

            // A stale workspace copy is never opened, so nobody edits over an older revision.
            if (!IsInSync(filestats))
            {
                return false;
            }
            // The -t +l arguments add the exclusive-lock modifier to the file type, so nobody else
            // can open the file for edit.
            args = new string[3];
            args[0] = "-t";
            args[1] = "+l";
            args[2] = fileName;



            result = RunP4Command("edit", args);

            if (Succeeded(result))
            {
                return true;
            }
            // The edit command fails or prints info when the file is already opened, so a failed
            // result is still accepted if the file turns out to be open for edit or add in this
            // workspace.
            if (IsOpenForEditLocal(fileName))
            {
                return true;
            }

            PrintP4Feedback(result);
            return false;
        }


        /// <summary>
        /// Opens a file for editing exclusively.
        /// </summary>
        /// <param name="fileName">The file that will be opened for edit exclusively.</param>
        /// <returns>
        /// True if the file was successfully opened for edit:
        /// - The file is in sync 
        /// - The file is not in the depot 
        /// - Perforce is disabled
        /// False if
        /// - The file is out of sync
        /// - The file could not be opened for edit
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool OpenExclusivelyForEdit(string fileName)
        {
            MessageService messageService = null;
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            if (!Enabled)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

                messageService.PostWarningMessage("P4 is not enabled, files cannot be opened for edit. Please enable P4 in the settings.");
                return true;
            }
            
            if (!IsInSync(fileName))
            {
                return false;
            }
            // Same exclusive-lock arguments as the overload that takes file stats.
            args = new string[3];
            args[0] = "-t";
            args[1] = "+l";
            args[2] = fileName;

            result = RunP4Command("edit", args);

            if (Succeeded(result))
            {
                return true;
            }
            if (IsOpenForEditLocal(fileName))
            {
                return true;
            }
            PrintP4Feedback(result);
            return false;
        }

        /// <summary>
        /// Opens the file for edit.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <param name="fileStats">The file information as a P4FileStats instance.</param>
        /// <returns>
        /// True if the file is open for edit, false if there was a problem.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool OpenForEdit(string fileName, AlnoTix.P4.P4FileStats filestats)
        {
            MessageService messageService = null;
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;



            if (!Enabled)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

                messageService.PostWarningMessage("P4 is not enabled, files cannot be opened for edit. Please enable P4 in the settings.");
                return true;
            }

            if (!IsInSync(filestats))
            {
                return false;
            }
            args = new string[1];
            args[0] = fileName;
            result = RunP4Command("edit", args);

            if (Succeeded(result))
            {
                return true;
            }
            if (IsOpenForEditLocal(fileName))
            {
                return true;
            }
            PrintP4Feedback(result);
            return false;
        }

        /// <summary>
        /// Opens the file for edit.
        /// </summary>
        /// <param name="fileName">The file.</param>
        /// <returns>
        /// True if the file is open for edit, false if there was a problem.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool OpenForEdit(string fileName)
        {
            MessageService messageService = null;
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            if (!Enabled)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

                messageService.PostWarningMessage("P4 is not enabled, files cannot be opened for edit. Please enable P4 in the settings.");
                return true;
            }

            if (!IsInSync(fileName))
            {
                return false;
            }
            args = new string[1];
            args[0] = fileName;
            result = RunP4Command("edit", args);

            if (Succeeded(result))
            {
                return true;
            }
            if (IsOpenForEditLocal(fileName))
            {
                return true;
            }
            PrintP4Feedback(result);
            return false;
        }

        /// <summary>
        /// Adds file to the depot using the specified file type.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="fileType">The type of the file.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool AddFileToDepot(string fileName, AlnoTix.P4.EP4FileType fileType)
        {
            // A file already opened for add is not added a second time.
            if (IsOpenForAdd(fileName))
            {
                return true;
            }
            // The add runs only while enabled and for a file not yet in the depot; every other
            // case counts as success.
            if (Enabled && (!IsInDepot(fileName)))
            {
                return AddFileToDepotWhenChecked(fileName, fileType, false);
            }
            return true;
        }


        /// <summary>
        /// Adds file to the depot using the EP4FileType.Unknown the specified exclusive flag to perforce.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="exclusive">if set to <c>true</c> [exclusive].</param>
        /// <returns></returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool AddFileToDepot(string fileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exclusive)
        {
            // An empty name fails here, unlike the file-type overload, which has no such check.
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (IsOpenForAdd(fileName))
            {
                return true;
            }
            if (Enabled && (!IsInDepot(fileName)))
            {
                return AddFileToDepotWhenChecked(fileName, AlnoTix.P4.EP4FileType.Unknown, exclusive);
            }
            return true;
        }


        /// <summary>
        /// Adds file to the depot using the EP4FileType.Unknown.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool AddFileToDepot(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }
            if (IsOpenForAdd(fileName))
            {
                return true;
            }
            if (Enabled && (!IsInDepot(fileName)))
            {
                return AddFileToDepotWhenChecked(fileName, AlnoTix.P4.EP4FileType.Unknown, false);
            }
            return true;
        }


        /// <summary>
        /// Removes the file from the depot.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool RemoveFileFromDepot(string fileName)
        {
            String[] args = null;

            Perforce.P4.P4CommandResult result = null;

            if (Enabled && IsInDepot(fileName))
            {
                args = new string[2];
                // The -v argument lets the file be deleted without having it synced locally.
                args[0] = "-v";
                args[1] = fileName;



                result = RunP4Command("delete", args);
                if (Succeeded(result))
                {
                    return true;
                }
                PrintP4Feedback(result);
                return false;
            }


            return true;
        }

        /// <summary>
        /// Reverts the specified file. Depending on the value of onlyIfUnchanged the file will only be reverted when it is unmodified.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="onlyIfUnchanged">if set to <c>true</c> [only if unchanged].</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Revert(string fileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool onlyIfUnchanged)
        {
            System.Collections.Generic.List<string> args = null;
            Perforce.P4.P4CommandResult result = null;

            // A revert is sent only for files that are tracked or opened for add, and only while
            // they are open locally; anything else counts as already reverted.
            if (Enabled && (IsInDepot(fileName) || IsOpenForAdd(fileName)))
            {
                if (IsOpenForEditLocal(fileName))
                {
                    args = new System.Collections.Generic.List<string>();




                    if (onlyIfUnchanged)
                    {
                        // With -a, only files left unchanged are reverted; modified files stay
                        // open.
                        args.Add("-a");
                    }
                    args.Add(fileName);

                    result = RunP4Command("revert", args.ToArray());
                    if (Succeeded(result))
                    {
                        return true;
                    }
                    PrintP4Feedback(result);
                    return false;
                }
            }


            return true;
        }


        /// <summary>
        /// Reverts the specified file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Revert(string fileName)
        {
            bool ret = Revert(fileName, false);
            return ret;
        }


        /// <summary>
        /// Syncs the specified file, if it is open for edit or if it is the latest revision the call will be ignored.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Sync(string fileName)
        {
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            if (!Enabled)
            {
                return false;
            }
            // Sync returns false both for untracked files and for files open locally, so false
            // does not always mean the sync failed.
            if (!IsInDepot(fileName) || IsOpenForEditLocal(fileName))
            {
                // the file is not in the depot or
                // Syncing would overwrite the open file so we can't sync it.
                return false;
            }
            if (IsInSync(fileName))
            {
                return true;
            }

            args = new string[1];
            args[0] = fileName;



            result = RunP4Command("sync", args);
            if (Succeeded(result))
            {
                return true;
            }

            PrintP4Feedback(result);
            return false;
        }



        /// <summary>
        /// Checkes if a file has been modified since the time we checked it out
        /// </summary>
        /// <param name="fileName">The filename that needs to be checked</param>
        /// <returns>true if the file exists locally, is in the depot and has been modified, or is open for add, false if anything else has happened.</returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool HasBeenModified(string fileName)
        {
            Perforce.P4.P4CommandResult result = null;
            String[] args = null;
            Perforce.P4.TaggedObject taggedObject = null;
            if (!Enabled || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (IsOpenForAdd(fileName))
            {
                return true;
            }
            if (IsInDepot(fileName))
            {
                args = new string[2];
                // The -sa argument lists only opened files that differ from the depot; one result
                // whose clientFile matches the name counts as modified.
                args[0] = "-sa";
                args[1] = fileName;

                result = RunP4Command("diff", args);
                if (result != null)
                {
                    if (result.TaggedOutput != null)
                    {
                        if (result.TaggedOutput.Count == 1)
                        {
                            taggedObject = result.TaggedOutput[0];
                            if (taggedObject.ContainsKey("clientFile"))
                            {
                                // Slashes are made uniform on both sides before comparing, so
                                // "a/b" and "a\b" count as the same path.
                                if (taggedObject["clientFile"].ToString().Replace("/", "\\") == fileName.Replace("/", "\\"))
                                    return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Checkes wether a file is part of the depot.
        /// </summary>
        /// <param name="fileName">Name of the file that needs to be checked.</param>
        /// <returns>True if the file is in the depot false if not</returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsInDepot(string fileName)
        {
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;
            if (string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            if (Enabled)
            {
                args = new string[2];
                // The -e argument leaves out files whose head revision is a delete; the action
                // check below also treats a deleted head as not in the depot.
                args[0] = "-e";
                args[1] = fileName;



                result = RunP4Command("files", args);

                // A null result also comes from RunP4Command when a command threw or source
                // control is disabled.
                if (result == null)
                    MessageBox.Show("[ASSERTS] - the IsInDepot command ran, but it returned a nullptr! check if this is legal!\n" + fileName);

                if (result != null)
                {
                    if (result.TaggedOutput != null)
                    {
                        if (result.TaggedOutput.Count == 1)
                        {
                            if (result.TaggedOutput[0].ContainsKey("depotFile"))
                            {
                                if (result.TaggedOutput[0].ContainsKey("action") && result.TaggedOutput[0]["action"] == "delete")
                                {
                                    //if the file in the depot is deleted, it is NOT in the depot
                                    return false;
                                }
                                return true;
                            }
                            return false;
                        }
                    }
                }
                return false;
            }

            // While disabled, any file that exists on disk counts as being in the depot.
            if (!System.IO.File.Exists(fileName))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Prepares for save, call this function before trying to save a file to perforce
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="exclusiveCheckout">if set to <c>true</c> [exclusive checkout].</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool PrepareForSave(string fileName, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exclusiveCheckout)
        {
            if (!Enabled)
            {
                return true;
            }

            bool ok = true;

            // Files not yet tracked are added first; a file opened for add then counts as open
            // locally, so CanBeEdited passes and no edit is issued for it.
            if (!IsInDepot(fileName))
                ok &= AddFileToDepot(fileName);

            // The add result is checked before the edit step, so a failed add skips the checkout
            // and the method returns false.
            if (ok && !CanBeEdited(fileName))
            {
                if (exclusiveCheckout)
                {
                    ok &= OpenExclusivelyForEdit(fileName);
                }
                else
                {
                    ok &= OpenForEdit(fileName);
                }
            }
            return ok;

        }

        /// <summary>
        /// Prepares for save, using the exclusive flag.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool PrepareForSave(string fileName)
        {
            bool ret = PrepareForSave(fileName, true);
            return ret;
        }

        /// <summary>
        /// Submits changes of a file to the depot.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Submit(string fileName)
        {
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            if (!Enabled)
            {
                return false;
            }
            // A file not opened in this workspace has nothing to submit, so this counts as
            // success.
            if (!IsOpenForEditLocal(fileName))
            {
                // if a file is not checked out we can ignore submit.
                return true;
            }
            // This check comes after IsOpenForEditLocal, so only an untracked file that is already
            // open tries the add here.
            if (!IsInDepot(fileName) && (!AddFileToDepot(fileName)))
            {
                // file is not added to the depot so we can't submit it.
                return false;
            }
            if (!IsInSync(fileName))
            {
                // file is out of sync so we can't submit it.
                return false;
            }

            args = new string[1];
            args[0] = fileName;



            result = RunP4Command("submit", args);
            if (Succeeded(result))
            {
                // The file access layer is told only after a successful submit.
                FileAccess.Instance.OnP4Submit(fileName);
                return true;
            }

            PrintP4Feedback(result);
            return false;
        }

        /// <summary>
        /// Gets the root path of the current perforce repository
        /// </summary>
        /// <returns></returns>
        public string GetWorkspaceRoot()
        {
            P4CommandResult result = null;
            string root = null;
            String[] args = null;
            if (!Enabled)
            {
                return null;
            }

            args = new string[1];
            // The -o argument prints the client spec instead of editing it, and the Root field
            // holds the workspace root.
            args[0] = "-o";

            result = RunP4Command("client", args);
            root = null;

            if (Succeeded(result))
            {
                if (result.TaggedOutput != null)
                {
                    if (result.TaggedOutput.Count == 1)
                    {
                        root = result.TaggedOutput[0].ContainsKey("Root") ? result.TaggedOutput[0]["Root"] : null;
                    }
                }
            }
            else
            {
                PrintP4Feedback(result);
            }

            return root;
        }

        /// <summary>
        /// Gets the file stats for file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="outStats">The out stats.</param>
        /// <returns>
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool GetStatsForFile(string fileName, ref AlnoTix.P4.P4FileStats outStats)
        {
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;
            Perforce.P4.TaggedObject taggedObject = null;
            int iterator;
            int numActions;
            Perforce.P4.P4ClientErrorList errorList = null;
            Perforce.P4.P4ClientError error = null;
            if (!Enabled || string.IsNullOrEmpty(fileName))
            {
                return false;
            }

            args = new string[1];
            args[0] = fileName;



            result = RunP4Command("fstat", args);
            // outStats is replaced with a fresh object even on failure, so fields the caller set
            // before are lost.
            outStats = new AlnoTix.P4.P4FileStats();
            if (result != null)
            {
                if (result.TaggedOutput != null)
                {
                    if (result.TaggedOutput.Count == 1)
                    {
                        taggedObject = result.TaggedOutput[0];
                        if (taggedObject.ContainsKey("clientFile"))
                        {
                            outStats.WorkspacePath =
                                taggedObject["clientFile"];
                        }
                        if (taggedObject.ContainsKey("depotFile"))
                        {
                            outStats.DepotPath =
                                taggedObject["depotFile"];
                        }
                        if (taggedObject.ContainsKey("headChange"))
                        {
                            outStats.LastChangelistSubmit = Convert.ToInt32(taggedObject["headChange"]);
                        }
                        if (taggedObject.ContainsKey("headRev"))
                        {
                            outStats.LatestRevision = Convert.ToInt32(taggedObject["headRev"]);
                        }
                        if (taggedObject.ContainsKey("headType"))
                        {
                            outStats.FileType = StringToFileType(taggedObject["headType"]);
                        }
                        if (taggedObject.ContainsKey("headTime"))
                        {
                            outStats.LastTimeSubmit = Convert.ToInt32(taggedObject["headTime"]);
                        }
                        if (taggedObject.ContainsKey("haveRev"))
                        {
                            outStats.WorkspaceRevision = Convert.ToInt32(taggedObject["haveRev"]);
                        }

                        if (taggedObject.ContainsKey("ourLock"))
                        {
                            outStats.LocalLocked = true;
                        }
                        if (taggedObject.ContainsKey("otherOpen"))
                        {
                            // otherOpen holds the number of other opens; each open has its user
                            // under otherOpenN and its action under otherActionN, for example
                            // otherOpen 2 fills entries 0 and 1.
                            numActions = Convert.ToInt32(taggedObject["otherOpen"]);
                            outStats.CheckedOutUsersCount = numActions;
                            if (numActions > 0)
                            {
                                outStats.CheckedOutUsers = new string[numActions];
                                outStats.CheckedOutUsersActions = new AlnoTix.P4.EP4Action[numActions];
                                for (iterator = 0; iterator < numActions; iterator++)
                                {
                                    outStats.CheckedOutUsers[iterator] = taggedObject["otherOpen" + iterator.ToString()];
                                    outStats.CheckedOutUsersActions[iterator] = StringToAction(taggedObject["otherAction" + iterator.ToString()]);
                                }
                            }
                        }
                        if (taggedObject.ContainsKey("otherLock"))
                        {
                            int intResult = 0;
                            // LockedUser is filled only when otherLock parses to a positive count,
                            // and set to empty when it does not parse.
                            if (int.TryParse(taggedObject["otherLock"], out intResult))
                            {
                                if (intResult > 0)
                                {
                                    outStats.LockedUser = taggedObject["otherLock0"];
                                }
                            }
                            else
                            {
                                outStats.LockedUser = "";
                            }
                        }
                        if (taggedObject.ContainsKey("action"))
                        {
                            outStats.Action = StringToAction(taggedObject["action"]);
                        }
                        if (taggedObject.ContainsKey("headAction"))
                        {
                            outStats.HeadAction = StringToAction(taggedObject["headAction"]);
                        }
                        // Any single fstat record counts as the file being in the depot, including
                        // one for a file only opened for add.
                        outStats.IsInDepot = true;
                        return true;
                    }
                }
                errorList = result.ErrorList;
                if (errorList != null)
                {
                    if (errorList.Count > 0)
                    {
                        error = errorList[0];
                        if (error != null)
                        {
                            // The error code is the server's "no such file" reply to fstat;
                            // matching it turns the failure into a successful call with IsInDepot
                            // false, so callers can tell "not tracked" apart from "query failed",
                            // which returns false.
                            if (error.ErrorCode == 554768759)
                            {
                                // this is the message we get when the file is not in the depot.
                                outStats.IsInDepot = false;
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Checkes wether a file is opened for add
        /// </summary>
        /// <param name="fileName">name of the file to be checked. The file must exist.</param>
        /// <returns>
        /// True if the file is open for add false if not.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsOpenForAdd(AlnoTix.P4.P4FileStats fileName)
        {
            if (!Enabled)
            {
                return false;
            }
            if (fileName.Action == AlnoTix.P4.EP4Action.Add)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checkes wether a file is opened for add
        /// </summary>
        /// <param name="fileName">name of the file to be checked. The file must exist.</param>
        /// <returns>
        /// True if the file is open for add false if not.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsOpenForAdd(string fileName)
        {
            Perforce.P4.P4CommandResult result = null;

            String[] args = null;
            string action;
            if (!Enabled)
            {
                return false;
            }
            args = new string[1];
            args[0] = fileName;



            result = RunP4Command("fstat", args);
            if (result != null)
            {
                if (result.TaggedOutput == null)
                {
                    return false;
                }
                if (result.TaggedOutput.Count == 1)
                {
                    if (result.TaggedOutput[0].ContainsKey("action"))
                    {
                        action = result.TaggedOutput[0]["action"];
                        if (action == "add")
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }


            return false;
        }

        /// <summary>
        /// Checkes if a file is already open for edit by another user.
        /// This method checks the currently synced version of the file against the head revision.
        /// If the file needs to be synced call the overload that allows this.
        /// </summary>
        /// <param name="fileName">The file to check</param>
        /// <param name="fileStats">the fileStats that were returned when the file was synced</param>
        /// <returns>
        /// True if the file is checked out for edit, false otherwise
        /// </returns>
        /// 

        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool IsOpenForEditAnywhere(string fileName, AlnoTix.P4.P4FileStats fileStats)
        {
            if (!Enabled)
            {
                return false;
            }
            // This checks the other users' actions in the stats, and the warning then names other users
            // who hold an edit or add.
            if (HasOtherEditOrAdd(fileStats))
            {
                MessageService messageService = null;
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;
                string msg = Module1.CreateP4Message("The file " + fileName + " is opened for edit on:");
                AlnoTix.P4.EP4Action action;
                int iterator;
                int mx = fileStats.CheckedOutUsersCount;
                if (mx > 0)
                {
                    for (iterator = 0; iterator < mx; iterator++)
                    {
                        action = fileStats.CheckedOutUsersActions[iterator];
                        if (action == AlnoTix.P4.EP4Action.Add || action == AlnoTix.P4.EP4Action.Edit)
                        {
                            msg = msg + " " + fileStats.CheckedOutUsers[iterator];
                        }
                    }
                }
                messageService.PostWarningMessage(msg);
                return true;
            }

            return false;
        }


        private static bool HasOtherEditOrAdd(AlnoTix.P4.P4FileStats fileStats)
        {
            for (int i = 0; i < fileStats.CheckedOutUsersCount; i++)
            {
                AlnoTix.P4.EP4Action action = fileStats.CheckedOutUsersActions[i];
                if (action == AlnoTix.P4.EP4Action.Add || action == AlnoTix.P4.EP4Action.Edit)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checkes if a file is already open for edit by another user.
        /// The file information and the head revison are queried from the depot.
        /// If the file does not exist it will return false.
        /// </summary>
        /// <param name="fileName">The file to check</param>
        /// <returns>
        /// True if the file is checked out for edit, false otherwise
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsOpenForEditAnywhere(string fileName)
        {

            P4CommandResult result = null;

            if (!Enabled)
            {
                return false;
            }

            String[] args = null;
            args = new string[2];
            // The -a argument lists opens from every workspace, so an edit in this one also
            // counts.
            args[0] = "-a"; // all
            args[1] = fileName;



            result = RunP4Command("opened", args);
            if ((result == null) || (null == result.TaggedOutput))
            {
                return false;
            }

            if (result.TaggedOutput.Count == 1)
            {
                // The action key is read without a ContainsKey check, unlike most other lookups
                // here.
                string actionPerformed = result.TaggedOutput[0]["action"];

                if (actionPerformed == "edit" || actionPerformed == "add")
                {
                    MessageService messageService = null;
                    ToolFramework toolFramework;
                    if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                        toolFramework = ToolFramework.Instance;
                    else
                        toolFramework = null;

                    messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;
                    string msg = Module1.CreateP4Message("The file " + fileName + " is opened for edit on:");
                    AlnoTix.P4.P4FileStats stats = null;
                    // A second fstat call gets the list of other users for the warning; if it
                    // fails, the message says so instead.
                    if (GetStatsForFile(fileName, ref stats))
                    {
                        AlnoTix.P4.EP4Action action;
                        int iterator;
                        int mx = stats.CheckedOutUsersCount;
                        if (mx > 0)
                        {
                            for (iterator = 0; iterator < mx; iterator++)
                            {
                                action = stats.CheckedOutUsersActions[iterator];
                                if (action == AlnoTix.P4.EP4Action.Add || action == AlnoTix.P4.EP4Action.Edit)
                                {
                                    msg = msg + " " + stats.CheckedOutUsers[iterator];
                                }
                            }
                        }
                    }
                    else
                    {
                        msg += " Error getting info!";
                    }
                    messageService.PostWarningMessage(msg);

                    return true;
                }
            }

            return false;
        }


        /// <summary>
        /// Checks if the file passed in is open for edit locally.
        /// </summary>
        /// <param name="fileStats">The info about the file, the file must exist.</param>
        /// <returns>
        /// True if the file is open for edit, false otherwise
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool IsOpenForEditLocal(AlnoTix.P4.P4FileStats fileStats)
        {
            // Null stats count as not open.
            if (fileStats != null)
            {
                if (fileStats.Action == AlnoTix.P4.EP4Action.Edit || fileStats.Action == AlnoTix.P4.EP4Action.Add)
                {
                    return true;
                }
            }
            return false;
        }


        /// <summary>
        /// Checks wether a file is already locked. This information is stored on the server, and cleared when submitting.
        /// This property is persistent even when closing p4!
        /// </summary>
        /// <param name="fileName">The file must exists.</param>
        /// <returns>
        /// True if the file is currently open for edit on the localmachine.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool IsOpenForEditLocal(string fileName)
        {
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;
            string action;

            if (!Enabled)
            {
                return false;
            }
            args = new string[1];
            args[0] = fileName;



            result = RunP4Command("opened", args);
            if ((result == null) || (null == result.TaggedOutput))
            {
                return false;
            }
            if (result.TaggedOutput.Count == 1)
            {
                // Only the first record is looked at; any other record count counts as not open.
                action = result.TaggedOutput[0]["action"];
                if (action == "edit" || action == "add")
                {
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Loads from registry. A convenience method provided to load the registry values at application startup.
        /// </summary>
        public void LoadFromRegistry()
        {
            string p4userString = null, p4passwordString = null, p4serverString = null, p4workspaceString = null;
            p4userString = string.Empty;
            if (ReadRegistryKey("P4USER", ref p4userString))
            {
                P4User = p4userString;
            }
            p4passwordString = String.Empty;
            if (ReadRegistryKey("P4PASSWD", ref p4passwordString))
            {
                P4Password = p4passwordString;
            }
            p4serverString = String.Empty;
            if (ReadRegistryKey("P4PORT", ref p4serverString))
            {
                P4Server = p4serverString;
            }
            p4workspaceString = String.Empty;
            if (ReadRegistryKey("P4CLIENT", ref p4workspaceString))
            {
                P4Workspace = p4workspaceString;
            }
        }

        /// <summary>
        /// Enabled is set through the property, which runs the installation check; false stays
        /// false.
        /// </summary>
        private P4Gateway()
        {
            m_P4Server = null;
            Enabled = false;
        }

        /// <summary>
        /// Runs a P4 command with the specified arguments.
        /// </summary>
        /// <param name="command">The command, for example to add use "add"</param>
        /// <param name="args">The arguments for the command, for example a filename.</param>
        /// <returns>
        /// The result of the command or null in case perforce is not enabled.
        /// </returns>
        /// 
        private Perforce.P4.P4CommandResult RunP4Command(string command, string[] args)
        {
            string logMsg;
            string[] argArray;
            string arg;

            // While disabled no command runs and the result is null, which every caller reads as
            // failure or as not tracked.
            if (!Enabled)
            {
                return null;
            }

            ToolFramework toolFramework;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                toolFramework = ToolFramework.Instance;
            else
                toolFramework = null;

            MessageService messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;

            Perforce.P4.P4CommandResult result = null;

            try
            {
                logMsg = string.Empty;
                argArray = args;
                for (int iterator = 0; iterator < argArray.Length; iterator++)
                {
                    arg = argArray[iterator];
                    logMsg += " " + arg;
                }
                // Each command is posted with its arguments before it runs, including file names.
                messageService.PostSystemMessage("p4 " + command + logMsg);
                // The true argument asks for tagged output, which every caller reads through
                // TaggedOutput.
                Perforce.P4.P4Command p4cmd = new Perforce.P4.P4Command(m_P4Server, command, true, args);
                result = p4cmd.Run();
            }
            catch (System.Exception ex)
            {
                messageService.PostErrorMessage(ex.ToString());
            }

            return result;
        }


        /// <summary>
        /// Checks wether a file is in sync with the latest revision
        /// </summary>
        /// <param name="fileStats">A valid FileStats structure of the file.</param>
        /// <returns>True if the head revision matches the revision, false if not</returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool IsInSync(AlnoTix.P4.P4FileStats fileStats)
        {
            MessageService messageService = null;
            bool inSync = false;
            // A file whose head action is a delete, or whose LatestRevision is -1, or which is not
            // in the depot, has nothing to sync against and is treated as in sync.
            if (fileStats.HeadAction == AlnoTix.P4.EP4Action.Delete)
            {
                inSync = true;
            }
            else
            {
                if (fileStats.LatestRevision == -1 || !fileStats.IsInDepot)
                {
                    inSync = true;
                }
                else
                {
                    inSync = (fileStats.LatestRevision == fileStats.WorkspaceRevision);
                }
            }
            // Being out of sync is reported to the user here, so callers that return false after
            // this check post no message of their own.
            if (!inSync)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;
                messageService.PostErrorMessage(string.Format("{0} is not in sync, close the application, sync the files and restart", fileStats.WorkspacePath));
            }

            return inSync;
        }


        /// <summary>
        /// Checks wether the specified file is in sync, this method fetches the fstat information automatically.
        /// If the file does not exist it returns true.
        /// </summary>
        /// <param name="fileName">Name of the file or directory.</param>
        /// <returns>False if the file is not in sync, true otherwise</returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool IsInSync(string fileName)
        {
            P4CommandResult result = null;
            string latestRevision, syncRevision;
            String[] args = null;


            if (string.IsNullOrEmpty(fileName))
            {
                return true;
            }
            if (!Enabled)
            {
                return true;
            }

            args = new string[1];
            args[0] = fileName;

            result = RunP4Command("fstat", args);


            if (result != null)
            {
                if (result.TaggedOutput != null)
                {
                    if (result.TaggedOutput.Count == 1)
                    {
                        latestRevision = result.TaggedOutput[0].ContainsKey("headRev") ? result.TaggedOutput[0]["headRev"] : null;
                        syncRevision = null;
                        if (result.TaggedOutput[0].ContainsKey("haveRev"))
                        {
                            syncRevision = result.TaggedOutput[0]["haveRev"];
                        }


                        bool deleted = false;
                        if (result.TaggedOutput[0].ContainsKey("headAction"))
                        {
                            deleted = result.TaggedOutput[0]["headAction"] == "delete";
                        }
                        // A head revision that was deleted, or no head revision at all, means the
                        // file has to be added again; the add is issued here as a side effect and
                        // the file counts as in sync.
                        if (deleted || (latestRevision == null))
                        {
                            // There is no active head revision for this file, we need to add this file to the depot.
                            AddFileToDepotWhenChecked(fileName, AlnoTix.P4.EP4FileType.Unknown, false);
                            return true;
                        }
                        // Revisions are compared as the raw strings from fstat; a missing haveRev
                        // leaves syncRevision null, so a file that was never synced is reported as
                        // out of sync.
                        if (latestRevision == syncRevision)
                        {
                            return true;
                        }
                    }
                }
            }

            // This point is reached both for a real revision mismatch and for a missing or
            // unexpected fstat result, so a failed query is also reported as "not in sync".
            ToolFramework toolFramework;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                toolFramework = ToolFramework.Instance;
            else
                toolFramework = null;

            MessageService messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;
            messageService.PostErrorMessage(fileName + " is not in sync, close the application, sync the files and restart:");


            return false;
        }


        /// <summary>
        /// Checks if the command processed successfully.
        /// </summary>
        /// <param name="records">The result of the command.</param>
        /// <returns>
        /// True on success, false otherwise.
        /// </returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool Succeeded(Perforce.P4.P4CommandResult records)
        {
            if (records != null)
            {
                if (records.ErrorList == null)
                {
                    // A command only counts as succeeded when it produced no errors and no info
                    // lines; any info output, such as a notice that the file is already opened,
                    // makes it a failure even if Success is true.
                    if (records.InfoOutput == null || (records.InfoOutput != null && records.InfoOutput.Count == 0))
                    {
                        return records.Success;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// This method prints out the description of the last error.
        /// If the last operation returend a result that indicates success nothing is
        /// printed.
        /// </summary>
        /// <param name="records">The result of the last command.</param>
        private void PrintP4Feedback(Perforce.P4.P4CommandResult records)
        {
            MessageService messageService = null;
            P4ClientError error = null;
            InfoLine info = null;
            // A null result prints nothing, so commands that threw are reported only by
            // RunP4Command.
            if (records != null)
            {
                ToolFramework toolFramework;
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                    toolFramework = ToolFramework.Instance;
                else
                    toolFramework = null;

                messageService = toolFramework != null ? (MessageService)toolFramework.ServiceManagerInstance.GetService(typeof(MessageService)) : null;
                if (records.ErrorList != null)
                {
                    foreach (P4ClientError item in records.ErrorList)
                    {
                        error = item;
                        messageService.PostErrorMessage(error.ErrorMessage);
                    }
                }
                if (records.InfoOutput != null)
                {
                    foreach (InfoLine item in records.InfoOutput)
                    {
                        info = item;
                        messageService.PostWarningMessage(info.Info);
                    }
                }
            }

        }

        /// <summary>
        /// Adds the file to perforce depot
        /// </summary>
        /// <param name="fileName">The filename that needs to be added</param>
        /// <param name="fileType">Normally this should be AlnoTix.P4.EP4FileType.Unknown, we will guess the filetype</param>
        /// <param name="exclusive">When the fileType is set to AlnoTix.P4.EP4FileType.Unknown we take the exclusive flag to determine the type.</param>
        /// <returns>true if the operation succeeded, false if there was an error.</returns>
        /// 
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        private bool AddFileToDepotWhenChecked(string fileName, AlnoTix.P4.EP4FileType fileType, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool exclusive)
        {
            string type = null;
            string ext = null;
            String[] args = null;
            Perforce.P4.P4CommandResult result = null;

            // Text is the default type; with Unknown, the listed extensions switch it to binary,
            // for example "a.dds" becomes binary and "a.txt" stays text.
            type = FileTypeToString(AlnoTix.P4.EP4FileType.Text);
            if (fileType == AlnoTix.P4.EP4FileType.Unknown)
            {
                ext = System.IO.Path.GetExtension(fileName);
                if (ext == ".data" || ext == ".bshd" || ext == ".lsb" || ext == ".dat" || ext == ".dds"
                    || ext == ".template" || ext == ".osi" || ext == ".osb")
                {
                    type = FileTypeToString(AlnoTix.P4.EP4FileType.Binary);
                }
            }
            else if (fileType == AlnoTix.P4.EP4FileType.Binary)
            {
                type = FileTypeToString(AlnoTix.P4.EP4FileType.Binary);
            }
            if (exclusive)
            {
                // The exclusive flag adds the +l modifier to the chosen type, for example binary
                // becomes binary+l.
                type = type + "+l";
            }
            args = new string[3];
            args[0] = "-t";
            args[1] = type;
            args[2] = fileName;



            result = RunP4Command("add", args);
            if (Succeeded(result))
            {
                // The add counts only if the file then shows up as opened with add or edit;
                // otherwise the server's feedback is printed.
                if (IsOpenForEditLocal(fileName))
                {
                    return true;
                }
            }
            // Feedback is printed on both failure paths, including a successful add that is not
            // opened locally.
            PrintP4Feedback(result);
            return false;
        }
                public void Dispose()
        {
            // Disposing only disconnects the server once; disposed stays true afterwards, so later
            // calls do nothing.
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
