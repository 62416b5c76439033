using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace AlreRio
{
    /// <summary>
    /// The properties object behind a dialog graph node (MDialogNode.Properties).
    /// </summary>
    public interface INodeProperties : ICloneable
    {
        string UUID { get; }
        string ID { get; set; }
        string ConstructionInfo { get; }
        IDialog ParentDialog { get; set; }
        MDialogNode ParentDialogNode { get; set; }
        List<MInvalidFlagCombination> IgnoreInvalidFlagCombinations { get; set; }
        Control ParentPropertyGrid { get; set; }
        IGameDataObject GameData { get; set; }

        event DialogPropertyChangedEventHandler DialogPropertyChanged;

        void AttachToNode(MDialogNode node);
        void RegenerateID();
        void RegenerateUUID();
        void AddChild(string uuid);
        void RemoveChild(string uuid);
        void GetChildren(List<string> out_children);
        bool SetPropertyValue(string prop, object val);
        void OnPasted();
        string EvaluateStructure();
        bool Matches(ESearchProperty searchLocations, ESearchOptions searchOptions, string searchString, List<string> out_results);
        bool UsesSpeaker(MSpeakerList speaker);
        void OnDialogPropertyChanged(string prop, object oldVal, object newVal, object param);
        void OnDialogPropertyChanged(string prop, object oldVal, object newVal);
    }

    /// <summary>
    /// Node properties backed by a native dialog node.
    /// </summary>
    public unsafe interface IBaseNodeProperties : INodeProperties
    {
        LSDialogs.DialogNode* NativeNode { get; }
    }

    /// <summary>
    /// Node properties that carry flag collections (set and checked flags).
    /// </summary>
    public unsafe interface INodeFlagInterface
    {
        MFlagCollection GetFlagCollectionForProperty(string propertyName, bool* defaultValueForSet);
        void NotifyFlagsUpdated(string propertyName, MFlagCollection oldSet, MFlagCollection newSet);
    }

    /// <summary>
    /// Game specific data attached to a dialog node (handed in by the game imports).
    /// </summary>
    public interface IGameDataObject : ICloneable
    {
        MDialogNode ManagedParentNode { get; set; }

        event DialogPropertyChangedEventHandler DialogPropertyChanged;

        string EvaluateStructure();
        bool UsesSpeaker(MSpeakerList speaker);
        void OnSpeakerSetUpdated(List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy);
    }

    /// <summary>
    /// Base of the game data objects: keeps the native node the data belongs to.
    /// </summary>
    [Serializable]
    public abstract unsafe class MGameDataObject
    {
        [NonSerialized]
        private LSDialogs.DialogNode* m_NativeParentNode;

        public virtual LSDialogs.DialogNode* ParentNode
        {
            get { return m_NativeParentNode; }
            set { m_NativeParentNode = value; }
        }
    }

    public delegate void DialogPropertyChangedEventHandler(object sender, DialogPropertyChangedEventArgs e);

    public delegate void DialogPropertyChangedFlagHandler(object sender, DialogPropertyChangedFlagArgs e);
}
