/*
 * Holds the editable properties of a dialog node: speaker settings from the base class, two flag
 * collections shown in the grid as "Flags To Set" and "Flags To Check", and a free-text context
 * string. New nodes get their flag categories and default wait time from the game imports when
 * they are available. Copies made by Clone and objects restored from serialized data go through
 * their own constructors. GetObjectData writes three keys that the serialization constructor reads
 * back by the same names. Flag edits arrive through GetFlagCollectionForProperty and
 * NotifyFlagsUpdated, and speaker list changes arrive through OnDialogPropertyChanged.
 */
namespace AlreRio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Data;
    using System.Drawing.Design;
    using System.Runtime.ExceptionServices;
    using System.Runtime.Serialization;
    using System.Security.Permissions;
    using System.Windows.Forms;
    using VisualHint.SmartPropertyGrid;

    [Serializable]
    public partial class MDefaultDialogNodeProperties : MBaseDialogNodeProperties, INodeFlagInterface
    {
        /// <summary>
        /// Free-text context. New nodes start with an empty string. It is edited through
        /// NodeContext and compared in Equals.
        /// </summary>
        protected string m_NodeContext;
        /// <summary>
        /// Shown in the grid as "Flags To Set". Serialized under the key "FlagsSet".
        /// </summary>
        protected MFlagCollection m_FlagsSet;
        /// <summary>
        /// Shown in the grid as "Flags To Check". Serialized under the key "FlagsChecked".
        /// </summary>
        protected MFlagCollection m_FlagsChecked;
        private bool m_FlagsUpdated;

        /// <summary>
        /// Returns false unless the base properties match. It then needs matching speaker,
        /// addressed speaker, stub, transition mode, wait time and context, and compares the
        /// MFlagSet values of both collections with Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!base.Equals(obj))
                return false;
            if (obj == null)
                return false;
            MDefaultDialogNodeProperties properties = obj as MDefaultDialogNodeProperties;
            if (properties == null)
                return false;
            return ((((Speaker.Equals(properties.Speaker) && AddressedSpeaker.Equals(properties.AddressedSpeaker)) && (Stub.Equals(properties.Stub) && this.TransitionMode.Equals(properties.TransitionMode))) && (WaitTime.Equals(properties.WaitTime) && m_NodeContext.Equals(properties.m_NodeContext))) && (m_FlagsChecked.GetFlags().Equals(properties.m_FlagsChecked.GetFlags()) && m_FlagsSet.GetFlags().Equals(properties.m_FlagsSet.GetFlags())));
        }

        /// <summary>
        /// Copy constructor used by Clone. Both flag collections are cloned rather than shared.
        /// String.Clone returns the same instance, which is harmless because strings are immutable.
        /// </summary>
        protected MDefaultDialogNodeProperties(MDefaultDialogNodeProperties src) : base(src)
        {
            // If any step throws, bOk stays false and the finally block disposes the base before
            // the exception propagates. The exception itself is not caught.
            bool bOk = false;

            try
            {
                m_FlagsSet = (MFlagCollection)src.m_FlagsSet.Clone();
                m_FlagsChecked = (MFlagCollection)src.m_FlagsChecked.Clone();
                m_NodeContext = (string)src.m_NodeContext.Clone();
                bOk = true;
            }
            finally
            {
                if (!bOk)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// The keys read here must match the names written in GetObjectData.
        /// </summary>
        protected MDefaultDialogNodeProperties(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            bool bOk = false;

            try
            {
                m_FlagsSet = (MFlagCollection)info.GetValue("FlagsSet", typeof(MFlagCollection));
                m_FlagsChecked = (MFlagCollection)info.GetValue("FlagsChecked", typeof(MFlagCollection));
                m_NodeContext = (string)info.GetValue("NodeContext", typeof(String));
                bOk = true;
            }
            finally
            {
                if (!bOk)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// If there are no game imports, both collections stay empty of categories and WaitTime
        /// keeps whatever the base constructor set.
        /// </summary>
        public MDefaultDialogNodeProperties(MDialog parent, bool loadedFromSerializedState) : base(parent, loadedFromSerializedState)
        {
            bool bOk = false;

            try
            {
                m_NodeContext = "";
                m_FlagsSet = new MFlagCollection();
                m_FlagsChecked = new MFlagCollection();
                m_FlagsUpdated = false;
                if (DialogPlugin.GetGameImports() != null)
                {
                    // Each category from the parent dialog's flag manager is added to both
                    // collections, so the set and check lists offer the same categories.
                    MDialogFlagManager flagManager = m_ParentDialog.GetFlagManager();
                    List<MFlagDescription> Categories = new List<MFlagDescription>();
                    flagManager.GetFlagCategories(Categories);
                    foreach (MFlagDescription category in Categories)
                    {
                        m_FlagsSet.AddFlagCategory(category);
                        m_FlagsChecked.AddFlagCategory(category);
                    }
                    WaitTime = DialogPlugin.GetGameImports().GetDefaultNodeWaitTime();
                }
                bOk = true;
            }
            finally
            {
                if (!bOk)
                {
                    base.Dispose(true);
                }
            }
        }

        private void ReleaseManagedResources()
        {
        }

        /// <summary>
        /// Returns true if the speaker's slot index matches Speaker or AddressedSpeaker, or if the
        /// game data uses it. Otherwise it returns true if any flag parameter in either collection
        /// equals that index. Example: slot 2 and a checked flag whose ParamValue is 2 gives true.
        /// </summary>
        public override bool UsesSpeaker(MSpeakerList speaker)
        {
            if (((this.Speaker == speaker.m_SpeakerSlotIndex) || (AddressedSpeaker == speaker.m_SpeakerSlotIndex)) || GameData.UsesSpeaker(speaker))
            {
                return true;
            }
            foreach (List<IFlag> flags in m_FlagsChecked.GetFlags().Values)
            {
                foreach (IFlag flag in flags)
                {
                    // A non-null ParamValue is unboxed as int. Any other boxed type throws
                    // InvalidCastException.
                    if ((flag.ParamValue != null) && (((int)flag.ParamValue) == speaker.m_SpeakerSlotIndex))
                    {
                        return true;
                    }
                }
            }
            foreach (List<IFlag> flags in m_FlagsSet.GetFlags().Values)
            {
                foreach (IFlag flag in flags)
                {
                    if ((flag.ParamValue != null) && (((int)flag.ParamValue) == speaker.m_SpeakerSlotIndex))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the flags of m_FlagsSet for the grid, using the custom flag collection feel and
        /// look.
        /// </summary>
        [TypeConverter(typeof(MFlagCollectionTypeConverter)), PropertyFeel("FlagCollection"), Description("The flags that get set when this node is started."), DisplayName("Flags To Set"), SortedCategoryAttribute("Node Flags", 50), PropertyLookAttribute(typeof(MFlagCollectionLook))]
        public MFlagSet FlagsSet
        {
            get
            {
                return m_FlagsSet.GetFlags();
            }
        }

        /// <summary>
        /// The raw collection for code, hidden from the property grid.
        /// </summary>
        [Browsable(false), TypeConverter(typeof(MFlagCollectionTypeConverter))]
        public MFlagCollection FlagsSetCollection
        {
            get
            {
                return m_FlagsSet;
            }
        }

        [Browsable(false), TypeConverter(typeof(MFlagCollectionTypeConverter))]
        public MFlagCollection FlagsCheckedCollection
        {
            get
            {
                return m_FlagsChecked;
            }
        }

        [PropertyFeel("FlagCollection"), Description("The flags that get checked before this node is started."), DisplayName("Flags To Check"), SortedCategoryAttribute("Node Flags", 50), TypeConverter(typeof(MFlagCollectionTypeConverter)), PropertyLookAttribute(typeof(MFlagCollectionLook))]
        public MFlagSet FlagsChecked
        {
            get
            {
                return m_FlagsChecked.GetFlags();
            }
        }

        /// <summary>
        /// Virtual, so derived node types can return false. This class always returns true.
        /// </summary>
        [Browsable(false)]
        public virtual bool SupportsNarratorSpeaker
        {
            get
            {
                return true;
            }
        }

        public override object Clone()
        {
            return new MDefaultDialogNodeProperties(this);
        }

        public override void OnPasted()
        {
        }

        /// <summary>
        /// Writes the base data first, then the three keys that the serialization constructor
        /// expects.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags=SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("FlagsSet", m_FlagsSet);
            info.AddValue("FlagsChecked", m_FlagsChecked);
            info.AddValue("NodeContext", m_NodeContext);
        }

        [Browsable(false)]
        public override Control ParentPropertyGrid
        {
            // The WaitTime row is refreshed as soon as a grid is attached, so its visibility
            // matches the current transition mode.
            set
            {
                base.ParentPropertyGrid = value;
                this.UpdateTransitionProperty();
            }
        }

        [Description("Extra information and context of this node."), DisplayName("Node Context"), Editor(typeof(MultilineStringEditor), typeof(UITypeEditor))]
        public string NodeContext
        {
            get
            {
                return this.m_NodeContext;
            }
            set
            {
                string oldVal = this.m_NodeContext;
                // The event fires before the field changes. While handlers run, the field still
                // holds the old value, and the event args carry both the old and the new value.
                this.raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("NodeContext", oldVal, value));
                this.m_NodeContext = value;
            }
        }

        /// <summary>
        /// The caller must pass a valid pointer. It receives true for "FlagsSet" and false for
        /// "FlagsChecked". Any other name returns null and leaves the pointer's target unchanged.
        /// </summary>
        public virtual unsafe MFlagCollection GetFlagCollectionForProperty(string propertyName, bool* defaultValueForSet)
        {
            if (propertyName == "FlagsSet")
            {
                defaultValueForSet[0] = true;
                return this.m_FlagsSet;
            }
            if (propertyName == "FlagsChecked")
            {
                defaultValueForSet[0] = false;
                return this.m_FlagsChecked;
            }
            return null;
        }

        public virtual void NotifyFlagsUpdated(string propertyName, MFlagCollection oldSet, MFlagCollection newSet)
        {
            // The change records a clone of newSet, not newSet itself. Any property name other
            // than "FlagsSet" triggers the check-flags update.
            this.NotifyPropertyChanged(propertyName, oldSet, newSet.Clone());
            if (propertyName == "FlagsSet")
            {
                this.UpdateNativeSetFlags();
            }
            else
            {
                this.UpdateNativeCheckFlags();
            }
        }

        /// <summary>
        /// Only "SpeakerList" is handled. In that case param must be the replacement dictionary
        /// mapping old speakers to new ones.
        /// </summary>
        public override void OnDialogPropertyChanged(string prop, object oldVal, object newVal, object param)
        {
            if (prop.Equals("SpeakerList"))
            {
                List<MSpeakerList> speakers = (List<MSpeakerList>)oldVal;
                List<MSpeakerList> otherSpeakers = (List<MSpeakerList>)newVal;
                Dictionary<MSpeakerList, MSpeakerList> replaceBy = (Dictionary<MSpeakerList, MSpeakerList>)param;
                this.OnSpeakerSetUpdated(speakers, otherSpeakers, replaceBy);
            }
        }

        public override void OnDialogPropertyChanged(string prop, object oldVal, object newVal)
        {
            if (prop.Equals("SpeakerList"))
            {
                List<MSpeakerList> speakers = (List<MSpeakerList>)oldVal;
                List<MSpeakerList> otherSpeakers = (List<MSpeakerList>)newVal;
                // Without a replacement map, null is passed on as the map.
                this.OnSpeakerSetUpdated(speakers, otherSpeakers, null);
            }
        }

        /// <summary>
        /// A narrator speaker is left unchanged. A non-negative index is remapped against the two
        /// lists, and the game data object is notified. Example: if Speaker is -1, the old list is
        /// empty and the new list has three entries, then ForceSpeaker(0) selects the first new
        /// speaker.
        /// </summary>
        public virtual void RemapSpeaker(List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
            if (this.Speaker != NarratorSpeaker)
            {
                int newSpeaker = this.Speaker;
                if (newSpeaker >= 0)
                {
                    newSpeaker = MSpeakerList.RemapSpeakerIndex(newSpeaker, newSpeakers, oldSpeakers, replaceBy);
                    if (this.m_GameDataObject != null)
                    {
                        this.m_GameDataObject.OnSpeakerSetUpdated(oldSpeakers, newSpeakers, replaceBy);
                    }
                    this.ForceSpeaker(newSpeaker);
                }
                else if ((oldSpeakers.Count == 0) && (newSpeakers.Count > 0))
                {
                    this.ForceSpeaker(0);
                }
            }
        }

        /// <summary>
        /// Does nothing until a grid is set. Otherwise it scans the grid for the "WaitTime" row,
        /// shows it only when TransitionMode is MODE_WAIT, and stops at the first match.
        /// </summary>
        protected void UpdateTransitionProperty()
        {
            if (m_PropertyGrid != null)
            {
                VisualHint.SmartPropertyGrid.PropertyGrid grid = (VisualHint.SmartPropertyGrid.PropertyGrid)m_PropertyGrid;
                for (PropertyEnumerator property = grid.FirstProperty; property != grid.RightBound; property.MoveNext())
                {
                    if (property.Property.Name == "WaitTime")
                    {
                        if (TransitionMode != ETransitionMode.MODE_WAIT)
                        {
                            grid.ShowProperty(property, false);
                        }
                        else
                        {
                            grid.ShowProperty(property, true);
                        }
                        break;
                    }

                }
            }
        }

        /// <summary>
        /// The base Dispose(true) sits in a finally block, so it runs even if releasing managed
        /// resources throws.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    ReleaseManagedResources();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
