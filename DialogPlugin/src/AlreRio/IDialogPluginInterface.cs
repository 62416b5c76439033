/*
 * Declares the dialog plugin services the editor windows call. These cover creating and destroying
 * dialogs, version-control history, converting and counting dialogs in folders, playback control,
 * flag sets, tags, speakers, script flags and dialog variables, and project-wide metrics, search
 * and validation. FlagSetStructure carries the flag set and tags loaded for one dialog.
 */
using System;
using System.Collections.Generic;
using BelraLor.VersionControl;

namespace AlreRio
{
    /// <summary>
    /// The dialog plugin's services as the editor windows use them; MDialogPluginInterface
    /// implements it.
    /// </summary>
    public interface IDialogPluginInterface
    {
        /// <summary>
        /// Reports the progress of long runs such as ConvertDialogsInFolder.
        /// </summary>
        delegate void ProgressCallback(int current, int total, string message, bool done);
        /// <summary>
        /// Receives the results of GatherSpeakerInformation, which takes a token of the same
        /// ValueType.
        /// </summary>
        delegate void SpeakerFoundCallback(ValueType token, string speaker, bool done);

        IDialog CreateDialogInstance();
        IDialog CreateDialogInstance(bool createNative);
        IDialog CreateDialogInstanceFrom(string path, bool readOnly);
        /// <summary>
        /// Takes a version entry of the kind GetFileHistory returns.
        /// </summary>
        IDialog CreateDialogInstanceFrom(string path, FileVersionInfo versionInfo);
        /// <summary>
        /// changeListNumber selects the shelved change list the file is read from.
        /// </summary>
        IDialog CreateDialogInstanceFromShelvedVersion(string path, int changeListNumber);
        void DestroyDialogInstance(IDialog dialog);
        bool HasLatestVersion(string path);
        List<FileVersionInfo> GetFileHistory(string path);
        bool RevertUnchangedFile(string filePath);
        string GetDefaultDialogDirectory();
        string GetDefaultDialogDirectory(string mod);
        void GetDialogCategories(List<string> out_Categories);
        List<string> GetSupportedDialogFormats();
        List<string> GetSupportedDialogFileExtensions();
        void ConvertDialogsInFolder(string folder, string destinationFolder, ProgressCallback callback);
        int GetNumberOfDialogsInDir(string dir, bool searchSubdirectories);
        /// <summary>
        /// MDialog calls this after every non-temporary save, with the path and whether the write
        /// succeeded, and only while game imports are available.
        /// </summary>
        void SavedDialogTo(string s, bool success);
        bool IsReadOnly();
        IDialogGameImports GetGameImports();
        MGameOptionsEditComponent CreateGameOptionsEditComponent();

        // playing
        IDialogInstance RequestDialogLoad(IDialog dialog);
        /// <summary>
        /// The playing calls take the IDialogInstance that RequestDialogLoad returns for a dialog.
        /// </summary>
        void StartDialog(IDialogInstance instance);
        void PauseDialog(IDialogInstance instance);
        void RequestDialogStop(IDialogInstance instance);

        // flags, tags and speakers
        void ResetFlags();
        void ActivateFlagSetForDialog(IDialogInstance instance, string set);
        List<string> GetAvailableFlagSetsForDialog(IDialog dialog);
        FlagSetStructure GetFlagSetForDialog(IDialog dialog, string set);
        bool SaveDialogVariableSet(IDialog dialog, string setName, List<MFlagsetEditor.FlagEntry> entries, List<MTag> tags);
        bool RemoveDialogVariableSet(IDialog dialog, string setName);
        void GetAvailableTagList(List<string> out_tags);
        void GetAvailableSpeakerList(List<MSpeaker> out_speakers);
        string GetDisplayNameForSpeaker(int speaker);
        void GatherSpeakerInformation(SpeakerFoundCallback resultCallback, ValueType token);
        bool GetAvailableSpeakerGroups(List<MSpeakerGroup> out_SpeakerGroups);
        bool SaveSpeakerGroups(List<MSpeakerGroup> groups);
        void FreeAllocatedSpeakerGroups();

        // script flags and dialog variables
        List<MScriptFlag> GetAvailableScriptFlags();
        string GetScriptFlagUUIDByName(string name);
        string GetScriptFlagNameByUUID(string uuid);
        string GetDefaultScriptflagDirectory(string mod);
        string GetDefaultScriptflagFile(string mod);
        List<MDialogVariable> GetAvailableDialogVariables();
        bool SaveDialogVariables(List<MDialogVariable> variables);
        string GetDefaultDialogVariableDirectory(string mod);
        string GetDefaultDialogVariableFile(string mod);
        ISet<MDialogVariable> GetDialogVariablesForDialog(IDialog dialog);

        List<string> GetScriptflagDefinitions();

        void ExportDialogMetrics(MMetricsOptions options);
        void SearchDialogsInFiles(MFindInFilesOptions options);
        void ValidateDialogs(MValidateDialogsOptions options);
    }

    /// <summary>
    /// A flag set and tag set loaded for a dialog (null when the set could not be loaded).
    /// </summary>
    public struct FlagSetStructure
    {
        /// <summary>
        /// Holds the set's flags grouped per category, the way MFlagSet stores them.
        /// </summary>
        public MFlagSet m_FlagSet;
        public List<MTag> m_TagSet;
    }
}
