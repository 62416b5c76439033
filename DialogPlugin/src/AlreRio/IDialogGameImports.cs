/*
 * Declares what the game side supplies to the dialog plugin. The plugin reaches it through
 * DialogPlugin.GetGameImports(), and callers check that for null before use. The default node
 * properties, for example, read flag categories and the wait time only when it is set. Methods
 * taking an out_ list hand their results back through the caller's list instead of a return value.
 */
using System;
using System.Collections.Generic;

namespace AlreRio
{
    /// <summary>
    /// What the game hands to the dialog plugin (DialogPlugin.SetGameImports): categories, flag
    /// categories, speakers, tags, game data for nodes and the game's file formats.
    /// </summary>
    public interface IDialogGameImports
    {
        bool IsReadOnly();
        string GetDefaultDialogDirectory();
        string GetDefaultDialogDirectory(string mod);
        string GetDialogVariablePath();
        string GetScriptFlagPath();
        void GetDialogCategories(List<string> out_Categories);
        void GetDialogFlagCategories(List<MFlagDescription> out_Categories);
        void GetSupportedDialogFileExtensions(List<string> out_fileFormats);
        void GetSupportedDialogFileFormats(List<string> out_fileFormats);
        /// <summary>
        /// Each new MDefaultDialogNodeProperties reads this once as its initial WaitTime, and only
        /// when imports are set. The property grid shows WaitTime only while the node's transition
        /// mode is MODE_WAIT.
        /// </summary>
        float GetDefaultNodeWaitTime();

        // game data of nodes
        MGameOptionsEditComponent GetGameOptionsEditComponent();
        IGameDataObject CreateGameOptionsObject();
        void DestroyGameOptionsObject(IGameDataObject ob);

        // speakers and tags
        bool LoadSpeakerGroups(List<MSpeakerGroup> out_groups);
        bool SaveSpeakerGroups(List<MSpeakerGroup> groups);
        void GetSpeakerLocations(ValueType token, List<string> out_Speakers);
        void GetAvailableTags(List<string> out_tags);
        void SetSpeakerTag(int speakerIndex, string tag);
        void ClearSpeakerTag(int speakerIndex, string tag);
        void ClearSpeakerTags();

        // dialog variables
        MFlagCollection GetVariableCollection(IDialog dialog);
        void GetTagsCollection(IDialog dialog, List<MTag> out_tags);
        void ResetDialogVariables();

        // notifications
        void SavedDialogTo(string path, bool success);
        void OnMetricsGatheringStarted(MMetricsOptions options);
        void OnMetricsGatheringCanceled(MMetricsOptions options);
        void Shutdown(DialogPlugin plugin);
    }
}
