/*
 * Holds the editable state of a pop dialog node: a native node with the pop count, a node ID, and
 * the checked flag collection. The public constructor builds a fresh node. The serialization
 * constructor rebuilds one from the "ID", "FlagsChecked", "NativeNode" and "PopCount" entries that
 * GetObjectData writes. PopCount reads and writes the native field through a pointer cast, and
 * SetPropertyValue writes properties by name without raising change events. After DisposeCore
 * drops the pointer, PopCount reads 0 and its setter does nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;
using AlreRio;
using LSDialogs;

namespace EoCPlugin
{
    public partial class MPopProperties
    {
        /// <summary>
        /// New pop node properties: a native node of the "Pop" kind (a fresh UUID unless loaded),
        /// the dialog's flag categories for the checked flags, and a pop count of 1.
        /// </summary>
        public unsafe MPopProperties(MDialog dialog, bool loadedFromSerializedState)
        {
            m_ParentDialog = dialog;
            m_Parent = null;
            m_ID = "";
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            m_FlagsChecked = new MFlagCollection();
            // Flag categories are copied only when game imports exist and a dialog is given;
            // otherwise the checked flags start empty.
            if (DialogPlugin.GetGameImports() != null && dialog != null)
            {
                List<MFlagDescription> categories = new List<MFlagDescription>();
                dialog.GetFlagManager().GetFlagCategories(categories);
                foreach (MFlagDescription category in categories)
                    m_FlagsChecked.AddFlagCategory(category);
            }
            // Every node, loaded or not, gets a pop count of 1 right after it is created.
            m_DialogNode = DialogNode.Create(loadedFromSerializedState ? "" : Guid.NewGuid().ToString(), MPopNode.ConstructionInfo().GetName());
            ((esv.PopNode*)m_DialogNode)->m_PopCount = 1;
            // Only new nodes draw an ID from the dialog, and loaded ones keep the empty ID here.
            if (!loadedFromSerializedState)
                m_ID = dialog.GetNextNodeID();
        }

        /// <summary>Restores what GetObjectData wrote (copy/paste of nodes).</summary>
        protected unsafe MPopProperties(SerializationInfo info, StreamingContext context)
        {
            m_ID = info.GetString("ID");
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            m_FlagsChecked = (MFlagCollection)info.GetValue("FlagsChecked", typeof(MFlagCollection));
            // The separately stored PopCount entry then overwrites whatever pop count the loaded
            // bytes hold.
            m_DialogNode = DialogNode.Load((byte[])info.GetValue("NativeNode", typeof(byte[])));
            ((esv.PopNode*)m_DialogNode)->m_PopCount = info.GetInt32("PopCount");
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", m_ID);
            info.AddValue("FlagsChecked", m_FlagsChecked);
            // Without a native node a fresh one with empty UUID and kind is saved, so the
            // "NativeNode" entry always exists for the serialization constructor.
            info.AddValue("NativeNode", DialogNode.Save(m_DialogNode != null ? m_DialogNode : DialogNode.Create("", "")));
            info.AddValue("PopCount", PopCount);
        }

        [VisualHint.SmartPropertyGrid.SortedCategoryAttribute("Node Properties", 10), Description("The number of dialog levels this node pops when it is reached.")]
        public virtual unsafe int PopCount
        {
            get
            {
                // A node without native memory reports a pop count of 0.
                return m_DialogNode != null ? ((esv.PopNode*)m_DialogNode)->m_PopCount : 0;
            }
            set
            {
                if (m_DialogNode != null)
                {
                    // The event is raised before the write, and it is raised even when the value
                    // is unchanged.
                    raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("PopCount", PopCount, value));
                    ((esv.PopNode*)m_DialogNode)->m_PopCount = value;
                }
            }
        }

        [Browsable(false)]
        public virtual unsafe DialogNode* NativeNode
        {
            get { return m_DialogNode; }
        }

        public virtual unsafe void RegenerateUUID()
        {
            if (m_DialogNode != null)
                DialogNode.SetUUID(m_DialogNode, Guid.NewGuid().ToString());
        }

        /// <summary>Sets a property by name (undo/redo), not reported as a change of its own; false when there is no writable property of that name.</summary>
        public virtual bool SetPropertyValue(string prop, object val)
        {
            PropertyInfo info = GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
            // Only public instance properties with a setter count; any other name yields false.
            if (info == null || !info.CanWrite)
                return false;
            // The handlers are detached for the set so the property's own change event reaches
            // nobody. The finally block restores them even when the setter throws, which
            // reflection reports as TargetInvocationException.
            DialogPropertyChangedEventHandler handlers = DialogPropertyChangedEvent;
            DialogPropertyChangedEvent = null;
            try
            {
                info.SetValue(this, val, null);
            }
            finally
            {
                DialogPropertyChangedEvent = handlers;
            }
            return true;
        }

        /// <summary>A pop node names no speaker.</summary>
        public virtual bool UsesSpeaker(MSpeakerList speaker)
        {
            return false;
        }

        protected virtual void OnSpeakerSetUpdated(List<MSpeakerList> oldSpeakers, List<MSpeakerList> newSpeakers, Dictionary<MSpeakerList, MSpeakerList> replaceBy)
        {
        }

        /// <summary>The engine reads the checked flags from the managed collection when the dialog is saved.</summary>
        protected void UpdateNativeCheckFlags()
        {
        }

        private unsafe void DisposeCore()
        {
            m_DialogNode = null;
        }
    }
}
