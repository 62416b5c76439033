/*
 * Connects the dialog editor to an optional game-import object, using editor defaults where none
 * is given. It creates and loads dialogs, which start read-only whenever the imports are
 * read-only, and turns engine dialog-instance pointers into managed instances by Id so the engine
 * can start, pause and stop them. Update ticks a snapshot of all instances. A saved variable set,
 * kept in a folder beside the dialogs, pushes speaker tags and flags into the game's variable
 * collection. ReleaseResources disposes every instance and clears the speaker group caches.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using AlnoTix;
using LSDialogs;

namespace AlreRio
{
    public partial class MDialogPluginInterface
    {
        /// <summary>The plugin interface over the game's imports (null: no game, defaults only).</summary>
        public MDialogPluginInterface(IDialogGameImports gameImports)
        {
            // gameImports may be null; every import call in this class checks for it first.
            m_DialogGameImports = gameImports;
            m_DialogVariableManager = new MDialogVariableManager(this);
            m_ScriptFlagManager = new MScriptFlagManager(this);
        }

        public virtual IDialog CreateDialogInstance(bool createNative)
        {
            MDialog dialog = new MDialog(createNative);
            // A new dialog is read-only exactly when the imports report read-only.
            dialog.ReadOnly = IsReadOnlyImports();
            return dialog;
        }

        public virtual void DestroyDialogInstance(IDialog dialog)
        {
            // Dialogs that are not IDisposable are left as they are.
            IDisposable disposable = dialog as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }

        public virtual string GetDefaultDialogDirectory(string mod)
        {
            if (m_DialogGameImports != null)
                return m_DialogGameImports.GetDefaultDialogDirectory(mod);
            // Without imports, dialogs go to a "Dialogs" folder under the editor's data path.
            return System.IO.Path.Combine(ToolFramework.Instance.EditorDataPath, "Dialogs");
        }

        public virtual void GetDialogCategories(List<string> out_Categories)
        {
            // Without imports, the list is left unchanged.
            if (m_DialogGameImports != null)
                m_DialogGameImports.GetDialogCategories(out_Categories);
        }

        public virtual void GetAvailableTagList(List<string> out_tags)
        {
            if (m_DialogGameImports != null)
                m_DialogGameImports.GetAvailableTags(out_tags);
        }

        /// <summary>The narrator and every speaker group, by UUID and display name.</summary>
        public virtual void GetAvailableSpeakerList(List<MSpeaker> out_speakers)
        {
            MSpeaker narrator;
            // The narrator always comes first, followed by one entry per speaker group in the
            // order returned.
            narrator.m_ID = NARRATOR_SPEAKER_ID;
            narrator.m_DisplayName = NARRATOR_SPEAKER_DISPLAY_NAME;
            out_speakers.Add(narrator);
            List<MSpeakerGroup> groups = new List<MSpeakerGroup>();
            GetAvailableSpeakerGroups(groups);
            foreach (MSpeakerGroup group in groups)
            {
                MSpeaker speaker;
                speaker.m_ID = group.UUID;
                speaker.m_DisplayName = group.DisplayName;
                out_speakers.Add(speaker);
            }
        }

        /// <summary>The name of a speaker slot of the active dialog.</summary>
        public virtual string GetDisplayNameForSpeaker(int speaker)
        {
            // The narrator value is tested before the slot range check.
            if (speaker == MDefaultDialogNodeProperties.NarratorSpeaker)
                return NARRATOR_SPEAKER_DISPLAY_NAME;
            IDialog dialog = DialogPlugin.GetActiveDialog();
            if (dialog != null && speaker >= 0 && speaker < dialog.SpeakerList.Count)
            {
                MSpeakerList list = dialog.SpeakerList[speaker];
                // A slot is named after its first speaker; an empty slot, an out-of-range value or
                // no active dialog gives "Speaker N", for example "Speaker 7".
                if (list.m_Speakers != null && list.m_Speakers.Count > 0)
                    return list.m_Speakers[0].m_DisplayName;
            }
            return "Speaker " + speaker;
        }

        public virtual MGameOptionsEditComponent CreateGameOptionsEditComponent()
        {
            // Without imports there is no component, and null is returned.
            return m_DialogGameImports != null ? m_DialogGameImports.GetGameOptionsEditComponent() : null;
        }

        // -- playing

        /// <summary>Makes an engine instance of the dialog, ready to start.</summary>
        public virtual unsafe IDialogInstance RequestDialogLoad(IDialog dialog)
        {
            MDialog mdialog = dialog as MDialog;
            // Only an MDialog with an engine half can be played; dialogs created without
            // createNative return null.
            if (mdialog == null || mdialog.NativeDialog == null)
                return null;
            return AllocateDialogInstance(DialogInstance.Create(mdialog.NativeDialog), dialog);
        }

        /// <summary>The engine's frame, on the editor's tick: each dialog instance takes its turn.</summary>
        internal void Update()
        {
            // Iterates a copy so that instances can be added or removed while updates run.
            foreach (MDialogInstance instance in new List<MDialogInstance>(m_ManagedInstances.Values))
                instance.Update();
        }

        private unsafe void StartDialog(DialogInstance* instance)
        {
            // Engine pointers are mapped to managed instances by Id; null pointers and unknown ids
            // do nothing.
            MDialogInstance managed = instance != null ? GetAllocatedInstance(instance->Id) : null;
            if (managed != null)
                managed.Start();
        }

        private unsafe void PauseDialog(DialogInstance* instance)
        {
            MDialogInstance managed = instance != null ? GetAllocatedInstance(instance->Id) : null;
            if (managed != null)
                managed.Pause();
        }

        private unsafe void RequestDialogStop(DialogInstance* instance, bool immediately, bool notify)
        {
            MDialogInstance managed = instance != null ? GetAllocatedInstance(instance->Id) : null;
            if (managed != null)
                managed.Stop();
        }

        /// <summary>Sets the flags and speaker tags of a saved variable set for a running dialog.</summary>
        public virtual void ActivateFlagSetForDialog(IDialogInstance instance, string set)
        {
            // Without imports there is nowhere to put the tags and flags.
            if (instance == null || m_DialogGameImports == null)
                return;
            FlagSetStructure flagSet = LoadDialogVariableSet(instance.Dialog, set);
            if (flagSet.m_TagSet != null)
            {
                foreach (MTag tag in flagSet.m_TagSet)
                    m_DialogGameImports.SetSpeakerTag(tag.Speaker, tag.Tag);
            }
            if (flagSet.m_FlagSet != null)
            {
                MFlagCollection variables = m_DialogGameImports.GetVariableCollection(instance.Dialog);
                if (variables != null)
                {
                    MDialogConversionContext context = new MDialogConversionContext(instance.Dialog);
                    foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in flagSet.m_FlagSet)
                    {
                        // Categories are matched by name in the game's collection; categories it
                        // does not know are skipped.
                        MFlagDescription description = variables.GetFlagDescription(category.Key.Name);
                        if (description == null)
                            continue;
                        foreach (IFlag flag in category.Value)
                            variables.AddFlag(description, flag, flag.ParamValue as ICloneable, context);
                    }
                }
            }
        }

        // -- files

        /// <summary>
        /// Where the variable sets of a dialog are kept: the "VariableSets" folder beside the
        /// dialogs, named after the dialog file ("/" separated). With forSave the folder is made.
        /// </summary>
        private string GetBaseDialogVariableSetPath(IDialog dialog, bool forSave)
        {
            if (dialog == null || string.IsNullOrEmpty(dialog.FilePath))
                return null;
            // Backslashes become "/", so the path uses one separator. Example: for a dialog file
            // "Greeting.dlg", the result is the VariableSets folder + "/Greeting".
            string folder = System.IO.Path.Combine(GetDefaultDialogDirectory(), "VariableSets").Replace("\\", "/");
            // CreateDirectory does nothing if the folder already exists, so saving twice is fine.
            if (forSave)
                System.IO.Directory.CreateDirectory(folder);
            return folder + "/" + System.IO.Path.GetFileNameWithoutExtension(dialog.FilePath);
        }

        /// <summary>
        /// Reads a dialog file. silent: problems go to the message service instead of a message
        /// box; createNative: the dialog gets its engine half.
        /// </summary>
        private MDialog DoLoadFromFile(string path, bool readOnly, bool silent, bool createNative)
        {
            MDialog dialog = new MDialog(createNative);
            string error = dialog.LoadFromFile(path);
            // LoadFromFile returns null on success and an error text otherwise.
            if (error != null)
            {
                // The half-loaded dialog is disposed before reporting, and the caller gets null.
                dialog.Dispose();
                if (silent)
                    ToolFramework.Instance.MessageService.PostErrorMessage("Dialog: can't read " + path + ": " + error);
                else
                    MessageBox.Show(null, "Can't read file:\n" + path + "\n" + error, "Error opening file!");
                return null;
            }
            dialog.ReadOnly = readOnly;
            // Cleared after the load so that a freshly read dialog does not count as edited.
            dialog.Changed = false;
            return dialog;
        }

        private static void GatherExtensionSpecificFiles(string folder, LinkedList<string> files, List<string> extensions)
        {
            DialogPluginHelpers.CollectDialogFiles(folder, files, extensions);
        }

        private void GatherSpeakers(object context)
        {
            // The context must be an MSpeakerGatherContext; any other object makes the cast throw.
            MSpeakerGatherContext gatherContext = (MSpeakerGatherContext)context;
            List<string> speakers = new List<string>();
            if (m_DialogGameImports != null)
                m_DialogGameImports.GetSpeakerLocations(gatherContext.m_Token, speakers);
            if (gatherContext.m_Callback != null)
            {
                foreach (string speaker in speakers)
                    gatherContext.m_Callback(gatherContext.m_Token, speaker, false);
                // A final call with null and true marks the end, and it is made even when no
                // speakers were found; nothing is reported without a callback.
                gatherContext.m_Callback(gatherContext.m_Token, null, true);
            }
        }

        private bool IsReadOnlyImports()
        {
            // With no imports, dialogs are writable.
            return m_DialogGameImports != null && m_DialogGameImports.IsReadOnly();
        }

        private void ReleaseResources()
        {
            // Every instance is disposed before the map is cleared, so none stay reachable
            // afterwards.
            foreach (MDialogInstance instance in m_ManagedInstances.Values)
                instance.Dispose();
            m_ManagedInstances.Clear();
            m_AllocatedSpeakerGroups.Clear();
            m_LoadedSpeakerGroups.Clear();
        }
    }
}
