/*
 * Gives the default node properties their engine-side values. Every property here reads and writes
 * a field of the native node that NativeNode points to, and falls back to a fixed default when
 * there is none. The editable setters first raise DialogPropertyChanged with the old and new value
 * and only then write the field. Owner and ForceSpeaker write without an event. Matches implements
 * the node search: MatchProperty or MatchText tests each requested location, the flag collections
 * are asked for matching flags, and every hit is added as a "Label: value" line.
 */
namespace AlreRio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using VisualHint.SmartPropertyGrid;

    /// <summary>How a node hands over to the next one: on the player's input or after a wait time.</summary>
    public enum ETransitionMode
    {
        MODE_INPUT,
        MODE_WAIT,
    }

    public partial class MDefaultDialogNodeProperties
    {
        /// <summary>Speaker index of the narrator.</summary>
        public const int NarratorSpeaker = -666;

        [SortedCategory("Node Properties", 10)]
        [Description("The speaker of this node.")]
        [TypeConverter(typeof(MSpeakerTypeConverter))]
        public virtual unsafe int Speaker
        {
            // Without a native node the speaker reads -1 and writes are dropped.
            get { return NativeNode != null ? NativeNode->m_Speaker : -1; }
            set
            {
                if (NativeNode != null)
                {
                    // The getter runs before the assignment, so the event carries the previous
                    // speaker as its old value.
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Speaker", Speaker, value));
                    NativeNode->m_Speaker = value;
                }
            }
        }

        [SortedCategory("Node Properties", 10)]
        [DisplayName("Addressed Speaker")]
        [Description("The speaker this node is addressed to.")]
        [TypeConverter(typeof(MSpeakerTypeConverter))]
        public virtual unsafe int AddressedSpeaker
        {
            get { return NativeNode != null ? NativeNode->m_AddressedSpeaker : -1; }
            set
            {
                if (NativeNode != null)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("AddressedSpeaker", AddressedSpeaker, value));
                    NativeNode->m_AddressedSpeaker = value;
                }
            }
        }

        [SortedCategory("Node Properties", 10)]
        [Description("A stub node is a placeholder whose text is not final yet.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeelAttribute("checkbox")]
        [DefaultValue(false)]
        public virtual unsafe bool Stub
        {
            // Stored natively as a byte; any non-zero value reads as true.
            get { return NativeNode != null && NativeNode->m_Stub != 0; }
            set
            {
                if (NativeNode != null)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("Stub", Stub, value));
                    NativeNode->m_Stub = value ? (byte)1 : (byte)0;
                }
            }
        }

        [SortedCategory("Node Properties", 10)]
        [DisplayName("Transition Mode")]
        [Description("Whether the dialog continues on the player's input or after the wait time.")]
        public virtual unsafe ETransitionMode TransitionMode
        {
            // The native int is cast straight to the enum: 0 is MODE_INPUT and 1 is MODE_WAIT.
            get { return NativeNode != null ? (ETransitionMode)NativeNode->m_TransitionMode : ETransitionMode.MODE_INPUT; }
            set
            {
                if (NativeNode != null)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("TransitionMode", TransitionMode, value));
                    NativeNode->m_TransitionMode = (int)value;
                    // Called after the new mode is stored, so UpdateTransitionProperty sees the
                    // new value.
                    UpdateTransitionProperty();
                }
            }
        }

        [SortedCategory("Node Properties", 10)]
        [DisplayName("Wait Time")]
        [Description("Seconds to wait before the dialog continues (transition mode wait).")]
        public virtual unsafe float WaitTime
        {
            // Reads 0 without a native node; the value is kept whatever the transition mode is.
            get { return NativeNode != null ? NativeNode->m_WaitTime : 0f; }
            set
            {
                if (NativeNode != null)
                {
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("WaitTime", WaitTime, value));
                    NativeNode->m_WaitTime = value;
                }
            }
        }

        /// <summary>The speaker who owns the node (player nodes: the speaking player).</summary>
        [Browsable(false)]
        public virtual unsafe int Owner
        {
            get { return NativeNode != null ? NativeNode->m_Owner : -1; }
            set
            {
                if (NativeNode != null)
                    NativeNode->m_Owner = value;
            }
        }

        /// <summary>Sets the speaker without an undo entry (after the speaker list changed).</summary>
        protected unsafe void ForceSpeaker(int speaker)
        {
            if (NativeNode != null)
                NativeNode->m_Speaker = speaker;
        }

        protected void OnSpeakerSetUpdated(List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
            RemapSpeaker(oldSpeakers, newSpeakers, replaceBy);
        }

        protected void UpdateNativeSetFlags()
        {
            // Both methods only set m_FlagsUpdated; nothing is written to the native node here.
            m_FlagsUpdated = true;
        }

        protected void UpdateNativeCheckFlags()
        {
            m_FlagsUpdated = true;
        }

        public override bool Matches(ESearchProperty searchLocations, ESearchOptions searchOptions, string searchString, List<string> out_results)
        {
            bool matchCase = (searchOptions & ESearchOptions.ESO_MATCH_CASE) != 0;
            bool found = false;
            // Uses |= rather than ||, so every location is tested and every hit recorded even
            // after the first match.
            found |= MatchProperty(searchLocations, ESearchProperty.ESP_NAME, "Logical name", LogicalName, matchCase, searchString, out_results);
            found |= MatchProperty(searchLocations, ESearchProperty.ESP_NODE_UUID, "UUID", UUID, matchCase, searchString, out_results);
            found |= MatchProperty(searchLocations, ESearchProperty.ESP_NODE_ID, "ID", ID, matchCase, searchString, out_results);
            found |= MatchText(searchLocations, matchCase, searchString, out_results);
            if ((searchLocations & ESearchProperty.ESP_NODE_FLAGS) != 0)
            {
                // Both the set and the checked flag collections are searched. Without match case,
                // the search string is lowered and the collection is told to ignore case.
                foreach (MFlagCollection collection in new[] { m_FlagsSet, m_FlagsChecked })
                    foreach (IFlag flag in collection.GetFlagsThatMatch(matchCase ? searchString : searchString.ToLower(), !matchCase))
                    {
                        out_results.Add("Flag: " + flag.Name);
                        found = true;
                    }
            }
            return found;
        }

        /// <summary>Searches the node's texts; nodes with texts override it.</summary>
        protected virtual bool MatchText(ESearchProperty searchLocations, bool matchCase, string searchString, List<string> out_results)
        {
            // Base nodes have no text, so only the properties and flags above can match.
            return false;
        }

        protected static bool MatchProperty(ESearchProperty searchLocations, ESearchProperty location, string name, string value, bool matchCase, string searchString, List<string> out_results)
        {
            // Nothing matches when the location is not requested or when either string is null or
            // empty.
            if ((searchLocations & location) == 0 || string.IsNullOrEmpty(value) || string.IsNullOrEmpty(searchString))
                return false;
            // Substring test: searching "gre" without match case in the logical name "Greeting"
            // adds "Logical name: Greeting" and returns true.
            if (value.IndexOf(searchString, matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase) < 0)
                return false;
            out_results.Add(name + ": " + value);
            return true;
        }
    }
}
