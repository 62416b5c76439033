/*
 * Loads, versions, converts and analyses dialog files for an editor, and routes dialog playback,
 * flag sets, speaker groups, script flags and dialog variables to the game imports object and the
 * manager objects it holds. Loading paths normalise the file path, sync it through the
 * version-control plugin, check it out through FileAccess and then hand off to DoLoadFromFile;
 * historical and shelved revisions are first exported to a temp folder and loaded read-only from
 * there. Native dialog instances are wrapped and tracked in a dictionary keyed by native id,
 * filled by AllocateDialogInstance and drained by RequestDialogStop. Flag sets are stored per
 * dialog as "<base>_<set>.ev" files, written and read through an object visitor in the order flags
 * then tags. Folder conversion and speaker gathering run on new threads; conversion reads source,
 * destination and callback from fields that ConvertDialogsInFolder sets before it starts the
 * thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using BelraLor;
using BelraLor.VersionControl;
using BelraLor.IO;
using LSDialogs;
using DortaLor;
using AlnoTix;




namespace AlreRio
{
    public partial class MDialogPluginInterface
        : IDialogPluginInterface, IDisposable
    {

        /// <summary>
        /// Reserved speaker id, paired with the display name below; static readonly, so both are
        /// shared by every instance and cannot be reassigned once the type is initialised.
        /// </summary>
        public static readonly string NARRATOR_SPEAKER_ID = "__Narrator__";
        public static readonly string NARRATOR_SPEAKER_DISPLAY_NAME = "Narrator";

        #region Speaker gathering helper class

        /// <summary>
        /// Bundles the result callback and caller token into one object, because
        /// ParameterizedThreadStart in GatherSpeakerInformation passes only a single object
        /// argument to the thread.
        /// </summary>
        private class MSpeakerGatherContext
        {
            public IDialogPluginInterface.SpeakerFoundCallback m_Callback;
            /// <summary>
            /// Typed as ValueType, so whatever struct the caller passes is boxed and carried here
            /// unchanged.
            /// </summary>
            public ValueType m_Token;
        };

        #endregion


        /// <summary>
        /// Default construction takes its game imports from DialogPlugin.GetGameImports() and hands
        /// them to the constructor that accepts them.
        /// </summary>
        public MDialogPluginInterface()
        : this(DialogPlugin.GetGameImports())
        {

        }


        /// <summary>
        /// Forwards to the bool overload, passing true.
        /// </summary>
        public virtual IDialog CreateDialogInstance()
        {
            return CreateDialogInstance(true);
        }

        /// <summary>
        /// Exports one historical revision into the temp folder and loads it read-only. The copy is
        /// named "&lt;name&gt; Version &lt;n&gt; From Changelist &lt;id&gt;&lt;ext&gt;"; for
        /// example, path "Dialogs/Intro.lsj", version 3 and changelist 1200 give "Intro Version 3
        /// From Changelist 1200.lsj". The copy is deleted once loading has returned, and null is
        /// returned when the export reports failure.
        /// </summary>
        public virtual IDialog CreateDialogInstanceFrom(string path, FileVersionInfo versionInfo)
        {
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();

            string tempFolderPath = GetTempFolder();
            Path fileCopyPath = new Path(System.IO.Path.Combine(tempFolderPath,
                    (new Path(path)).GetFileNameWithoutExtension() + " Version " + versionInfo.VersionNumber + " From Changelist " + versionInfo.ChangelistId + Path.GetExtension(path)
            ));

            if (versionControlPlugin.ExportFileContent(new Path(path), versionInfo.ChangelistId, fileCopyPath))
            {
                // Passing true sends the load down LoadFromFile's read-only branch, which skips
                // syncing, the extension check and checkout, so the temp copy is never checked
                // out.
                IDialog dialog = CreateDialogInstanceFrom(fileCopyPath.StringPath, true);
                File.Delete(fileCopyPath);

                return dialog;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Every request goes through LoadFromFile; readOnly decides whether version-control sync,
        /// the extension check and checkout are applied.
        /// </summary>
        public virtual IDialog CreateDialogInstanceFrom(string path, [MarshalAs(UnmanagedType.U1)] bool readOnly)
        {
            return LoadFromFile(path, readOnly);
        }

        /// <summary>
        /// A file the version-control plugin returns no info for counts as up to date. Otherwise
        /// only the InSync and Open statuses return true, and any other status returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool HasLatestVersion(string path)
        {
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();
            BelraLor.FileInfo fileInfo = versionControlPlugin.RetrieveFileInfo(path);

            if (fileInfo == null)
            {
                return true;
            }

            if (fileInfo.Status != FileStatus.InSync && fileInfo.Status != FileStatus.Open)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// An empty mod string asks for the default directory without a mod qualifier.
        /// </summary>
        public virtual string GetDefaultDialogDirectory()
        {
            return GetDefaultDialogDirectory("");
        }

        /// <summary>
        /// The cast assumes the instance is an MDialogInstance; any other IDialogInstance
        /// implementation throws InvalidCastException here.
        /// </summary>
        public virtual unsafe void PauseDialog(IDialogInstance instance)
        {
            if (instance != null)
            {
                PauseDialog(((MDialogInstance)instance).NativeInstance);
            }
        }

        /// <summary>
        /// Stops the native dialog only while it has not ended. The wrapper is then unregistered
        /// and disposed only if AllocateDialogInstance registered its native id; unregistered
        /// wrappers are left to their owner.
        /// </summary>
        public virtual unsafe void RequestDialogStop(IDialogInstance obj)
        {
            if (obj != null)
            {
                if (!((MDialogInstance)obj).HasEnded)
                {
                    RequestDialogStop(((MDialogInstance)obj).NativeInstance, true, true);
                }

                // If this dialog isn't allocated through CreateDialogInstance, then don't try to keep track of it
                if (m_ManagedInstances.ContainsKey(((MDialogInstance)obj).NativeInstance->Id))
                {
                    m_ManagedInstances.Remove(((MDialogInstance)obj).NativeInstance->Id);
                    ((IDisposable)obj).Dispose();
                }
            }
        }

        public virtual unsafe void StartDialog(IDialogInstance instance)
        {
            if (instance != null)
            {
                StartDialog(((MDialogInstance)instance).NativeInstance);
            }
        }


        /// <summary>
        /// Both folders must exist before anything is started. Paths are converted to backslashes
        /// with a trailing separator, so "C:/Src" becomes "C:\Src\"; DoConversion depends on that
        /// when it cuts the source prefix off each file by length. The work runs on a new thread
        /// that is not marked as background, so it keeps running after this call returns.
        /// </summary>
        public virtual void ConvertDialogsInFolder(string folder, string destinationFolder, IDialogPluginInterface.ProgressCallback callback)
        {
            if (Directory.Exists(folder) && Directory.Exists(destinationFolder))
            {
                m_ConversionCallback = callback;
                m_ConversionSourceFolder = folder.Replace("/", "\\");
                m_ConversionDestinationFolder = destinationFolder.Replace("/", "\\");

                if (!m_ConversionSourceFolder.EndsWith("\\"))
                {
                    m_ConversionSourceFolder += "\\";
                }
                if (!m_ConversionDestinationFolder.EndsWith("\\"))
                {
                    m_ConversionDestinationFolder += "\\";
                }

                new Thread(new ThreadStart(DoConversion)).Start();
            }
            else
            {
                ErrorService errorService = ToolFramework.Instance.ServiceManagerInstance.GetService<ErrorService>();
                // The message names only the folders that are missing; an existing folder
                // contributes an empty line.
                errorService.Msg("Failed to open:\n" + (!Directory.Exists(folder) ? folder : "") + "\n" + (!Directory.Exists(destinationFolder) ? destinationFolder : ""));
                if (callback != null)
                {
                    // Reports finished (last argument true) with zero counts, so a caller waiting
                    // for completion is released on failure as well.
                    callback(0, 0, "", true);
                }
            }
        }

        /// <summary>
        /// Wraps the native instance and registers it by native Id. A second allocation with the
        /// same Id replaces the earlier entry without disposing it.
        /// </summary>
        public unsafe MDialogInstance AllocateDialogInstance(DialogInstance* nativeInst, IDialog parentDialog)
        {
            MDialogInstance inst = new MDialogInstance(nativeInst, parentDialog);

            m_ManagedInstances[nativeInst->Id] = inst;

            return inst;
        }

        /// <summary>
        /// Returns null when no wrapper is registered for the id.
        /// </summary>
        public MDialogInstance GetAllocatedInstance(uint id)
        {

            if (m_ManagedInstances.ContainsKey(id))
            {
                return m_ManagedInstances[id];
            }
            return null;
        }

        /// <summary>
        /// Writes a named flag set for a dialog to "&lt;base&gt;_&lt;set&gt;.ev". A null entries
        /// list saves the flags the game imports report for the dialog; a null tags list saves the
        /// tags they report. Provided entries are rebuilt on top of the dialog's flag categories,
        /// with each parameter string converted through the description's TypeConverter. Every
        /// failure, including missing game imports or a failed visitor save, ends at the same
        /// locked-file message box and returns false.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveDialogVariableSet(IDialog dialog, String setName, List<MFlagsetEditor.FlagEntry> entries, List<MTag> tags)
        {

            string filepath = GetDialogVariableSetPath(dialog, setName);
            // PrepareForSave must succeed before anything is built; if it fails, execution goes
            // straight to the error message below.
            bool success = FileAccess.Instance.PrepareForSave(filepath, true, true);

            if (success)
            {
                IDialogGameImports gameImports = m_DialogGameImports;
                if (gameImports != null)
                {
                    MFlagCollection flagCollection;

                    // If no flags are supplied, just save the dialog's existing flags
                    if (null == entries)
                    {
                        flagCollection = gameImports.GetVariableCollection(dialog);
                    }
                    // Save the provided flags
                    else
                    {
                        // Starts from a fresh collection so only the provided entries end up
                        // selected, while the category descriptions are copied from the dialog's
                        // flag manager so each entry's type can be resolved.
                        flagCollection = new MFlagCollection();

                        // Copy the existing flag information
                            List<MFlagDescription> categories = new List<MFlagDescription>();
                            ((MDialog)dialog).GetFlagManager().GetFlagCategories(categories);

                            foreach (MFlagDescription desc in categories)
                            {
                                flagCollection.AddFlagCategory(desc);
                            }
                        

                        // One conversion context is created per save and shared by every parameter
                        // conversion and AddFlag call below.
                        MDialogConversionContext context = new MDialogConversionContext(dialog);

                        // Override the existing flag selection with that from the provided flags
                        foreach(MFlagsetEditor.FlagEntry entry in entries)
                        {
                            MFlagDescription desc = flagCollection.GetFlagDescription(entry.m_Type);

                            ICloneable paramData = null;
                            // Parameter data stays null unless the description takes an extra
                            // parameter and its converter can parse a string; otherwise the flag
                            // is added without parameter data.
                            if (desc.HasExtraParam && null != desc.TypeConverter && desc.TypeConverter.CanConvertFrom(context, typeof(string)))
                            {
                                paramData = (ICloneable)desc.TypeConverter.ConvertFrom(context, null, entry.m_ParamString);
                            }

                            flagCollection.AddFlag(desc, entry.m_Name, entry.m_CheckVal, paramData, context);
                        }
                    }

                    // Flags are visited before tags into the same writer; LoadDialogVariableSet
                    // reads them back in that same order.
                    MObjectVisitor visitor = new MObjectVisitor();
                    visitor.SetIOType(EIOType.Write);
                    flagCollection.Visit(visitor);

                    // Save tags
                    {
                        MTagCollection tagCollection = new MTagCollection();
                        if (null != tags)
                        {
                            tagCollection.Tags = tags;
                        }
                        else
                        {
                            List<MTag> tagList = new List<MTag>();
                            m_DialogGameImports.GetTagsCollection(dialog, tagList);
                            tagCollection.Tags = tagList;
                        }
                        tagCollection.Visit(visitor);
                    }

                    success = visitor.Save(filepath);
                    visitor.Dispose();
                }
                else
                {
                    success = false;
                }

                if (success)
                {
                    return success;
                }
            }

            // Reached on every failure path, so the wording about a locked file is shown whatever
            // step actually failed.
            MessageBox.Show(null, "Can't save to \"" + filepath + "\" because the file is locked, please choose a different name.", "Error saving file!", MessageBoxButtons.OK);
            return success;
        }

        /// <summary>
        /// A set file that is not present counts as removed and returns true; otherwise the result
        /// of the forced delete is returned.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RemoveDialogVariableSet(IDialog dialog, string setName)
        {
            string path = GetDialogVariableSetPath(dialog, setName);

            if (File.Exists(path))
            {
                return FileAccess.Instance.ForceDeleteFile(path);
            }
            return true;
        }

        /// <summary>
        /// Does nothing when no game imports are set; otherwise speaker tags are cleared before
        /// dialog variables are reset.
        /// </summary>
        public virtual void ResetFlags()
        {

            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                gameImports.ClearSpeakerTags();
                gameImports.ResetDialogVariables();
            }
        }

        /// <summary>
        /// Lists the set names stored beside the dialog. The prefix is the dialog UUID or, if that
        /// is empty, the last "/" segment of the base path, and files matching
        /// "&lt;prefix&gt;_*.ev" are listed from the base path's directory. Returns an empty list
        /// when the base path is null or the directory does not exist.
        /// </summary>
        public virtual List<string> GetAvailableFlagSetsForDialog(IDialog dialog)
        {
            List<string> setNames = new List<string>();

            string path = GetBaseDialogVariableSetPath(dialog, false);
            if (path != null)
            {
                string uuid = ((MDialog)dialog).UUID;
                string filename;
                if (string.IsNullOrEmpty(uuid))
                {
                    filename = path.Substring(path.LastIndexOf("/") + 1);
                }
                else
                {
                    filename = uuid;
                }
                
                string dir = path.Substring(0, path.LastIndexOf("/"));
                string nameFilter = filename + "_*.ev";

                if (BelraLor.IO.Directory.Exists(dir))
                    foreach (string file in BelraLor.IO.Directory.EnumerateFiles(dir, nameFilter))
                    {
                        // Cuts the base path plus the "_" separator off the front, then drops the
                        // 3-character ".ev". For example, base "Mods/A/Dialogs/Intro" and file
                        // "Mods/A/Dialogs/Intro_Test.ev" give "Test.ev", then "Test".
                        string setname = file.Substring(path.Length + 1);
                        setname = setname.Substring(0, setname.Length - 3);
                        setNames.Add(setname);
                    }
            }

            return setNames;
        }

        /// <summary>
        /// Returns the FlagSetStructure from LoadDialogVariableSet, whose flag and tag sets stay
        /// null if loading failed.
        /// </summary>
        public virtual FlagSetStructure GetFlagSetForDialog(IDialog dialog, string set)
        {
            return LoadDialogVariableSet(dialog, set);
        }

        public virtual void SavedDialogTo(String s, [MarshalAs(UnmanagedType.U1)]bool success)
        {
            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                gameImports.SavedDialogTo(s, success);
            }
        }
        /// <summary>
        /// Entries use the "description | pattern" filter form; the built-in lsj entry always comes
        /// first and the game imports may append more.
        /// </summary>
        public virtual List<string> GetSupportedDialogFormats()
        {
            List<string> filters = new List<string>();
            filters.Add("Dialog files(*.lsj) | *.lsj");
            
            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                gameImports.GetSupportedDialogFileFormats(filters);
            }

            return filters;
        }
        /// <summary>
        /// Extensions carry their leading dot, so they compare directly with Path.GetExtension in
        /// LoadFromFile and with the suffix stripping in DoConversion.
        /// </summary>
        public virtual List<string> GetSupportedDialogFileExtensions()
        {
            List<string> filters = new List<string>();
            
            filters.Add(".lsj");

            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                gameImports.GetSupportedDialogFileExtensions(filters);
            }

            return filters;
        }

        /// <summary>
        /// Starts the gathering on a background thread, so it does not keep the process alive; the
        /// callback and token travel to it inside the context object.
        /// </summary>
        public virtual void GatherSpeakerInformation(IDialogPluginInterface.SpeakerFoundCallback resultCallback, ValueType token)
        {
            ParameterizedThreadStart startFunc = GatherSpeakers;
            MSpeakerGatherContext context = new MSpeakerGatherContext();
            context.m_Callback = resultCallback;
            context.m_Token = token;

            Thread thread = new Thread(startFunc);
            thread.IsBackground = true;
            thread.Start(context);
        }
        /// <summary>
        /// Loads speaker groups lazily on the first call, or whenever the loaded list is empty. If
        /// loading fails, false is returned and the output list is untouched. On success the output
        /// list is appended to rather than cleared, with loaded groups first and allocated groups
        /// after.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool GetAvailableSpeakerGroups(List<MSpeakerGroup> out_SpeakerGroups)
        {

            if (m_LoadedSpeakerGroups.Count == 0)
            {
                if (!LoadSpeakerGroups())
                {
                    return false;
                }
            }

            out_SpeakerGroups.AddRange(m_LoadedSpeakerGroups);
            out_SpeakerGroups.AddRange(m_AllocatedSpeakerGroups);
            return true;
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveSpeakerGroups(List<MSpeakerGroup> groups)
        {
            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                return gameImports.SaveSpeakerGroups(groups);
            }

            return false;
        }
        /// <summary>
        /// Clearing both lists makes the next GetAvailableSpeakerGroups call reload the groups from
        /// the game imports.
        /// </summary>
        public virtual void FreeAllocatedSpeakerGroups()
        {
            m_LoadedSpeakerGroups.Clear();
            m_AllocatedSpeakerGroups.Clear();
        }


        // Script flags
        public virtual List<MScriptFlag> GetAvailableScriptFlags()
        {
            // Each returned flag's Script is rewritten through UpdateDialogVariableNames before
            // being handed back, so the flag objects supplied by the manager are modified in
            // place.
            List<MScriptFlag> flags = m_ScriptFlagManager.GetAvailableScriptFlags();

            foreach (MScriptFlag flag in flags)
            {
                flag.Script = m_DialogVariableManager.UpdateDialogVariableNames(flag.Script);
            }

            return flags;
        }
        public virtual string GetScriptFlagUUIDByName(string name)
        {
            return m_ScriptFlagManager.GetUUIDByName(name);
        }
        public virtual string GetScriptFlagNameByUUID(string uuid)
        {
            return m_ScriptFlagManager.GetNameByUUID(uuid);
        }
        /// <summary>
        /// Both default directories are subfolders of the dialog directory for the same mod.
        /// </summary>
        public virtual string GetDefaultScriptflagDirectory(string mod)
        {
            return Path.Combine(GetDefaultDialogDirectory(mod), "ScriptFlags/");
        }

        public virtual string GetDefaultScriptflagFile(string mod)
        {
            return m_ScriptFlagManager.GetStandardFile(mod);
        }

        // Dialog variables
        public virtual List<MDialogVariable> GetAvailableDialogVariables()
        {
            return m_DialogVariableManager.GetAvailableDialogVariables();
        }
        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool SaveDialogVariables(List<MDialogVariable> variables)
        {
            return m_DialogVariableManager.SaveDialogVariables(variables);
        }
        public virtual string GetDefaultDialogVariableDirectory(string mod)
        {
            return Path.Combine(GetDefaultDialogDirectory(mod), "DialogVariables/");
        }
        public virtual string GetDefaultDialogVariableFile(string mod)
        {
            return m_DialogVariableManager.GetStandardFile(mod);
        }

        /// <summary>
        /// Collects the dialog variables used by the script flags checked on any node with default
        /// node properties. Flag ids with no known script flag are skipped, and the HashSet keeps a
        /// variable that several scripts use only once.
        /// </summary>
        public virtual ISet<MDialogVariable> GetDialogVariablesForDialog(IDialog dialog)
        {
            ISet<MDialogVariable> variables = new HashSet<MDialogVariable>();

            List<MDialogNode> nodes = new List<MDialogNode>();
            dialog.GetNodes(nodes);

            foreach (MDialogNode node in nodes)
            {
                MDefaultDialogNodeProperties props = node.Properties as MDefaultDialogNodeProperties;
                if (props != null)
                {
                    // script flags
                    foreach (IFlag flag in props.FlagsCheckedCollection.GetFlagsThatMatch("", true, "Script"))
                    {
                        MScriptFlag scriptFlag = m_ScriptFlagManager.GetScriptFlagByUuid(flag.Id);
                        if (scriptFlag != null)
                        {
                            m_DialogVariableManager.GetVariablesFrom(scriptFlag.Script, variables);
                        }
                    }
                }
            }

            return variables;
        }

        /// <summary>
        /// Counts only *.lsj files, not the extra extensions the game imports may add; a missing
        /// directory gives 0.
        /// </summary>
        public virtual int GetNumberOfDialogsInDir(String dir, [MarshalAs(UnmanagedType.U1)]bool searchSubdirectories)
        {
            if (BelraLor.IO.Directory.Exists(dir))
            {
                System.IO.SearchOption searchOption = searchSubdirectories ? System.IO.SearchOption.AllDirectories : System.IO.SearchOption.TopDirectoryOnly;
                return BelraLor.IO.Directory.GetFiles(dir, "*.lsj", searchOption).Length;
            }
            return 0;
        }


        /// <summary>
        /// Gathers metrics either for every *.lsj under SourceDir, recursively, or for the single
        /// SourceFile when one is set. Cancellation is checked before each file; a cancelled run
        /// calls CancelMetricsGathering instead of writing. UpdateProgress(null) runs at the end
        /// even when the logger cannot write and nothing was gathered.
        /// </summary>
        public virtual void ExportDialogMetrics(MMetricsOptions options)
        {
            MMetricsLogger logger = new MMetricsLogger(m_DialogGameImports);

            if (logger.CanWriteTo(options))
            {
                logger.StartMetricsGathering(options);

                if (String.IsNullOrEmpty(options.SourceFile))
                {
                    string[] dialogPaths = BelraLor.IO.Directory.GetFiles(options.SourceDir, "*.lsj", System.IO.SearchOption.AllDirectories);
                    for (int i = 0; i < dialogPaths.Length; ++i)
                    {
                        string path = dialogPaths[i];
                        if (options.Token.IsCancellationRequested)
                        {
                            break;
                        }

                        ExportDialogMetricsForFile(options, path, logger);
                    }
                }
                else
                {
                    if (!options.Token.IsCancellationRequested)
                    {
                        ExportDialogMetricsForFile(options, Path.Combine(options.SourceDir, options.SourceFile), logger);
                    }
                }

                if (!options.Token.IsCancellationRequested)
                {
                    logger.WriteToFile(options);
                }
                else
                {
                    logger.CancelMetricsGathering(options);
                }
            }

            options.UpdateProgress(null);
        }
        /// <summary>
        /// Reports progress with the file path, loads the dialog read-only, logs it and destroys it
        /// straight away so loaded dialogs do not pile up across a folder run. A file that fails to
        /// load is skipped without an error.
        /// </summary>
        public void ExportDialogMetricsForFile(MMetricsOptions options, string filePath, MMetricsLogger logger)
        {
            options.UpdateProgress(filePath);

            MDialog dialog = DoLoadFromFile(filePath, true, true, true);
            if (dialog != null)
            {
                logger.AddToLog(dialog, options);
                DestroyDialogInstance(dialog);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsReadOnly()
        {
            // Reads m_DialogGameImports directly, unlike the null-checked calls elsewhere in this
            // class.
            return m_DialogGameImports.IsReadOnly();
        }

        public virtual IDialogGameImports GetGameImports()
        {
            return m_DialogGameImports;
        }

        #region IDialogPluginInterface implementation
        /// <summary>
        /// Exports a shelved revision to the temp folder as
        /// "&lt;name&gt;_&lt;changelist&gt;&lt;ext&gt;", for example "Intro_1234.lsj", loads it
        /// read-only and deletes the copy. Returns null when the export fails.
        /// </summary>
        public virtual IDialog CreateDialogInstanceFromShelvedVersion(string path, int changeListNumber)
        {
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();

            string tempFolderPath = GetTempFolder();
            Path fileCopyPath = new Path(System.IO.Path.Combine(tempFolderPath,
                (new Path(path)).GetFileNameWithoutExtension() + "_" + changeListNumber + Path.GetExtension(path)
                ));

            if (versionControlPlugin.ExportFileContent(new Path(path), changeListNumber, fileCopyPath, true))
            {
                IDialog dialog = CreateDialogInstanceFrom(fileCopyPath.StringPath, true);
                File.Delete(fileCopyPath);

                return dialog;
            }
            else
            {
                return null;
            }
        }
        

        /// <summary>
        /// A file not under version control gives an empty history rather than null.
        /// </summary>
        public virtual List<FileVersionInfo> GetFileHistory(string path)
        {
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();

            Path p = new Path(path);
            if (versionControlPlugin.IsUnderVersionControl(p))
            {
                return versionControlPlugin.GetFileHistory(p);
            }
            else
            {
                return new List<FileVersionInfo>();
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool RevertUnchangedFile(string filePath)
        {
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();
            return versionControlPlugin.RevertUnchangedFile(new Path(filePath));
        }
        #endregion


        /// <summary>
        /// Uses backslashes throughout; both revision exports place their temporary copies here.
        /// </summary>
        public string GetTempFolder()
        {
            return System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath.Replace('/', '\\'), "Temp\\DialogDiffing\\");
        }

        /// <summary>
        /// Resources are released only when called from Dispose(); a call with false does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Called after cleanup so the object is not also queued for finalization.
            GC.SuppressFinalize(this);
        }

        #region Private

        private unsafe DialogInstance* m_AllocatedDialogs;

        /// <summary>
        /// Native dialog id mapped to its managed wrapper; entries are added by
        /// AllocateDialogInstance and removed, with the wrapper disposed, by RequestDialogStop.
        /// </summary>
        private readonly Dictionary<uint, MDialogInstance> m_ManagedInstances = new Dictionary<uint, MDialogInstance>();

        /// <summary>
        /// Groups held alongside the loaded ones; GetAvailableSpeakerGroups returns them after the
        /// loaded groups, and FreeAllocatedSpeakerGroups clears both lists.
        /// </summary>
        private readonly List<MSpeakerGroup> m_AllocatedSpeakerGroups = new List<MSpeakerGroup>();
        /// <summary>
        /// Filled by LoadSpeakerGroups from the game imports; while empty, it triggers a reload on
        /// the next GetAvailableSpeakerGroups call.
        /// </summary>
        private readonly List<MSpeakerGroup> m_LoadedSpeakerGroups = new List<MSpeakerGroup>();

        /// <summary>
        /// Conversion state written by ConvertDialogsInFolder before its thread starts and then
        /// read by DoConversion on that thread.
        /// </summary>
        private IDialogPluginInterface.ProgressCallback m_ConversionCallback;
        private String m_ConversionSourceFolder;
        private String m_ConversionDestinationFolder;
        /// <summary>
        /// Null-checked before most uses; while it is null, the calls guarded by those checks
        /// report failure or do nothing.
        /// </summary>
        private IDialogGameImports m_DialogGameImports = null;
        private MDialogVariableManager m_DialogVariableManager;
        private MScriptFlagManager m_ScriptFlagManager;


        /// <summary>
        /// For example, base path ".../Intro" and set "Test" give ".../Intro_Test.ev", the naming
        /// that GetAvailableFlagSetsForDialog parses back into set names.
        /// </summary>
        private string GetDialogVariableSetPath(IDialog dialog, string set)
        {
            return GetBaseDialogVariableSetPath(dialog, true) + "_" + set + ".ev";
        }

        /// <summary>
        /// Loads a dialog after normalising the path to backslashes. Read-only requests go straight
        /// to DoLoadFromFile. Editable requests first sync tracked files to the latest revision,
        /// then require the file to exist, an extension from the supported list and checkout
        /// rights. Each failure shows a message box and returns null.
        /// </summary>
        private MDialog LoadFromFile(string path, [MarshalAs(UnmanagedType.U1)]bool asReadOnly)
        {
            path = path.Replace("/", "\\");

            if (asReadOnly)
                return DoLoadFromFile(path, true, true, true);

            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();
            // Untracked files (no file info) skip the sync; a tracked file that cannot be synced
            // aborts the load.
            if (versionControlPlugin.RetrieveFileInfo(path) != null && !versionControlPlugin.GetLatestRevision(path))
            {
                MessageBox.Show(null, "Couldn't get latest revion:\n" + path, "Error opening file!");
                return null;
            }


            if (!File.Exists(path))
            {
                MessageBox.Show(null, "Can't open file:\n" + path, "Error opening file!");
                return null;
            }

            // Ensure only the allowed extensions are being opened for loading (e.g. lsj, lsb or equivalent). 
            List<string> extensions = GetSupportedDialogFileExtensions();
            // List.Contains compares case-sensitively, so ".LSJ" does not match ".lsj".
            bool validExtension = extensions.Contains(Path.GetExtension(path));
            
            if (!validExtension)
            {
                MessageBox.Show(null, "File has invalid extension.", "Error opening file");
                return null;
            }

            bool readOnly;
            // The rights granted decide the mode: Read opens the dialog read-only, Write opens it
            // editable, and any other result aborts.
            EFileRights rights = FileAccess.Instance.OpenFile(path, true);
            if (rights == EFileRights.Read)
            {
                // When the file is checked out to another user, open it as read-only
                readOnly = true;
            }
            else if (rights == EFileRights.Write)
            {
                readOnly = false;
            }
            else
            {
                MessageBox.Show(null, "Can't check out file:\n" + path, "Error opening file!");
                return null;
            }

            return DoLoadFromFile(path, readOnly, false, true);
        }

        /// <summary>
        /// Create one or more dialog instances from a specified file. Only lsj files are loaded.
        /// </summary>
        /// <param name="path">Path to the dialog file (lsj)</param>
        /// <returns>List of dialogs in the specified file</returns>
        private List<MDialog> CreateDialogsFromFile(string path)
        {
            // Reports problems through ErrorService instead of message boxes. Unlike LoadFromFile,
            // it requires Write rights for .lsj files and does not fall back to read-only. Only
            // .lsj files are loaded, so any other supported extension gathered for conversion
            // yields null and is skipped.
            ErrorService errorService = ToolFramework.Instance.ServiceManagerInstance.GetService<ErrorService>();
            
            IVersionControlPlugin versionControlPlugin = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>();
            if (versionControlPlugin.RetrieveFileInfo(path) != null && !versionControlPlugin.GetLatestRevision(path))
            {
                errorService.Msg("Couldn't get latest revion: " + path);
                return null;
            }

            if (!File.Exists(path))
            {
                errorService.Msg("Can't open file: " + path);
                return null;
            }


            // The checkout happens before the load, so a converted file is checked out even if
            // DoLoadFromFile then fails.
            if (path.EndsWith(".lsj") && FileAccess.Instance.OpenFile(path, true) != EFileRights.Write)
            {
                errorService.Msg("Can't check out file: " + path);
                return null;
            }


            if (path.EndsWith(".lsj"))
            {
                MDialog dialog = DoLoadFromFile(path, false, false, true);

                if (dialog != null)
                {
                    List<MDialog> dialogs = new List<MDialog>();
                    dialogs.Add(dialog);
                    return dialogs;
                }
            }

            return null;
        }

        /// <summary>
        /// The result starts with both sets null and is returned that way if the sync fails, if the
        /// file is missing (after a message box) or if the visitor cannot load the file. Categories
        /// are added to the collection before reading, mirroring the setup in
        /// SaveDialogVariableSet.
        /// </summary>
        private FlagSetStructure LoadDialogVariableSet(IDialog dialog, string set)
        {
            FlagSetStructure result = new FlagSetStructure();
            result.m_FlagSet = null;
            result.m_TagSet = null;

            string filepath = GetDialogVariableSetPath(dialog, set);
            // The sync is attempted without the tracked-file check used elsewhere; a false result
            // skips loading without any message.
            if (ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>().GetPlugin<IVersionControlPlugin>().GetLatestRevision(filepath))
            {
                if (!File.Exists(filepath))
                {
                    MessageBox.Show(null, "Can't open file:\n" + filepath, "Error opening file!");
                    return result;
                }

                MFlagCollection flagCollection = new MFlagCollection();

                // Copy the existing flag information
                    List<MFlagDescription> categories = new List<MFlagDescription>();
                    ((MDialog)dialog).GetFlagManager().GetFlagCategories(categories);

                    foreach (MFlagDescription desc in categories)
                    {
                        flagCollection.AddFlagCategory(desc);
                    }
                

                MTagCollection tagCollection = new MTagCollection();
                MObjectVisitor visitor = new MObjectVisitor();
                visitor.SetIOType(EIOType.Read);
                if (visitor.Load(filepath, "lsj"))
                {
                    // Reads flags before tags, matching the order SaveDialogVariableSet writes
                    // them in.
                    flagCollection.Visit(visitor);

                    tagCollection.Visit(visitor);

                    result.m_FlagSet = flagCollection.GetFlags();
                    result.m_TagSet = tagCollection.Tags;
                }
            }

            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool LoadSpeakerGroups()
        {
            // Appends into m_LoadedSpeakerGroups; returns false when no game imports are set.
            IDialogGameImports gameImports = m_DialogGameImports;
            if (gameImports != null)
            {
                return gameImports.LoadSpeakerGroups(m_LoadedSpeakerGroups);
            }

            return false;
        }



        /// <summary>
        /// Runs on the conversion thread. It collects every file with a supported extension under
        /// the source folder, then re-saves each dialog that loads into the same relative subfolder
        /// of the destination, without its extension. Progress goes first as (0, 100) while
        /// collecting, then as a 1-based index over the file count. The final call reports a total
        /// of 0 if any save failed.
        /// </summary>
        private void DoConversion()
        {
            LinkedList<string> files = new LinkedList<string>();
            m_ConversionCallback?.Invoke(0, 100, "Collecting files....", false);
            GatherExtensionSpecificFiles(m_ConversionSourceFolder, files, GetSupportedDialogFileExtensions());

            m_ConversionCallback?.Invoke(0, files.Count, "Starting process with " + files.Count + " files", false);
            bool error = false;
            int l = 0;
            foreach (string path in files)
            {
                m_ConversionCallback?.Invoke(++l, files.Count, path, false);
                string filename = Path.GetFileName(path);

                // Assumes each gathered path starts with the normalised source folder. For
                // example, source "C:\Src\" and "C:\Src\Act1\Intro.lsj" give "Act1\Intro.lsj", and
                // removing "Intro.lsj" leaves "Act1\".
                string subdir = path.Substring(m_ConversionSourceFolder.Length);
                subdir = subdir.Substring(0, subdir.Length - filename.Length);

                // Create dialog instances from the given path (lsj).
                List<MDialog> dialogs = CreateDialogsFromFile(path);
                if (dialogs != null && dialogs.Count > 0)
                {
                    string destinationFolder = m_ConversionDestinationFolder + subdir;

                    // Save each dialog (as an lsj)
                    foreach (MDialog dialog in dialogs)
                    {
                        // The file name is taken from the loaded dialog's FilePath rather than
                        // from the source path.
                        string dialogDestinationName = Path.GetFileName(dialog.FilePath);

                        string savePath = destinationFolder + dialogDestinationName;

                        // Remove the supported extension from the save path
                        foreach (string extension in GetSupportedDialogFileExtensions())
                        {
                            // Only the first matching extension is removed, so
                            // "D:\Out\Act1\Intro.lsj" becomes "D:\Out\Act1\Intro".
                            if (savePath.EndsWith(extension))
                            {
                                savePath = savePath.Substring(0, savePath.Length - extension.Length);
                                break;
                            }
                        }
                        
                        // Ensure the destination directory exists
                        BelraLor.IO.FileInfo info = new BelraLor.IO.FileInfo(savePath);
                        // Creates the destination subfolder (and any parents) before saving, since
                        // the destination tree may not yet mirror the source.
                        info.Directory.Create();

                        // Save the converted dialog
                        error = !dialog.SaveToFile(savePath, false, false) || error;
                    }
                }
            }

            // The completion flag is always sent, with a total of 0 signalling that at least one
            // save failed.
            m_ConversionCallback?.Invoke(0, error ? 0 : files.Count, "Done", true);
        }

        /// <summary>
        /// Picks the first free display name: "New_Group", then "New_Group1", "New_Group2" and so
        /// on. For example, with "New_Group" and "New_Group1" taken, it returns "New_Group2". If
        /// loading the groups fails, the name list is empty and "New_Group" is returned.
        /// </summary>
        private string GetAvailableGroupName()
        {
            List<MSpeakerGroup> groups = new List<MSpeakerGroup>();
            GetAvailableSpeakerGroups(groups);

            List<string> nameList = new List<string>();
            foreach (MSpeakerGroup group in groups)
            {
                nameList.Add(group.DisplayName);
            }

            string defaultName = "New_Group";
            int suffix = 1;
            if (nameList.Contains(defaultName))
            {
                do
                {
                    defaultName = "New_Group" + suffix;
                    ++suffix;
                }
                while (nameList.Contains(defaultName));
            }

            return defaultName;
        }
        #endregion
    }
}
