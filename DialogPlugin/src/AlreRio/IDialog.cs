/*
 * Declares what an editor dialog offers: its header values, its nodes and flags, saving, searching
 * and UUID handling. The UI can work with a dialog through it without knowing the implementation.
 */
using System;
using System.Collections.Generic;

namespace AlreRio
{
    /// <summary>
    /// A dialog as the editor's UI sees it; MDialog implements it.
    /// </summary>
    public interface IDialog
    {
        string UUID { get; }
        string Category { get; set; }
        bool Automated { get; set; }
        /// <summary>
        /// MDialog sets it after a successful load or a successful non-temporary save.
        /// </summary>
        string FilePath { get; set; }
        IDialogPluginInterface DialogPluginInterface { get; }
        /// <summary>
        /// MDialog clears it after a successful non-temporary save.
        /// </summary>
        bool Changed { get; set; }
        bool ReadOnly { get; set; }
        /// <summary>
        /// MDialog sets it on load when no node carries a saved editor position.
        /// </summary>
        bool NeedsLayout { get; set; }
        List<MSpeakerList> SpeakerList { get; set; }

        event DialogPropertyChangedEventHandler DialogPropertyChanged;

        bool SaveToFile(string path, bool regenerateUUIDs);
        bool SaveToFile(string path, bool regenerateUUIDs, bool doStructureWarning);
        /// <summary>
        /// With temp set, the file is written but FilePath, Changed and the save notification are
        /// left as they were.
        /// </summary>
        bool SaveToFile(string path, bool regenerateUUIDs, bool doStructureWarning, bool temp);
        bool SaveTempToFile(string path);
        void MarkTagAsUsed(string tag);
        void GetUsedTags(List<string> out_tags);
        IFlagInfo GetFlagInfoObject(string type);
        void RemapUUIDs(Dictionary<string, string> mapping);
        bool DefineFlag(string category, IFlag flag);
        IFlag CreateAndDefineFlag(string category, string name);
        MDialogNode GetNodeByUUID(string uuid);
        void AddNode(MDialogNode node);
        void RemoveNode(MDialogNode node);
        /// <summary>
        /// Fills the given list with all nodes of the dialog.
        /// </summary>
        void GetNodes(List<MDialogNode> out_nodes);
        void GetRootNodes(List<MDialogNode> out_nodes);
        string GetNextNodeID();
        void GetUsedFlags(Dictionary<string, HashSet<string>> out_Flags);
        bool UsesSpeaker(MSpeakerList speaker);
        void ReplaceSpeakerList(List<MSpeakerList> newList, Dictionary<MSpeakerList, MSpeakerList> replaceBy);
        List<MInvalidFlagCombination> GetInvalidFlagCombinations();
        void SetIgnoreInvalidFlagCombinations(List<MInvalidFlagCombination> flags);
        void PostSerializing(Dictionary<string, string> mappingOldToNew);
        bool AddColorTags();
        bool IsStructureValid();
        bool GetDefinedFlagsForCategory(string category, List<IFlag> out_flags);
        /// <summary>
        /// Gives the dialog and every node new UUIDs. A null mapping is created first, then filled
        /// with each old node UUID and its new one.
        /// </summary>
        void RegenerateUUIDs(ref Dictionary<string, string> out_mapping);
        /// <summary>
        /// Copies the source's content, UUIDs, file path and read-only state into this dialog;
        /// MDialog requires the source to be an MDialog.
        /// </summary>
        void Clone(IDialog source);
        MFlagSet Clone(MFlagSet set);
        void SetProperty(string name, object value);
        void AddFlagTo(string propertyName, INodeProperties node, string category, IFlag flag);
        void RemoveFlagFrom(string propertyName, INodeProperties node, string category, string flagId);
        void GetNodesThatMatch(ESearchProperty searchLocations, ESearchOptions searchOptions, string searchString, List<string[]> out_results, ValueType cancellationToken);
    }
}
