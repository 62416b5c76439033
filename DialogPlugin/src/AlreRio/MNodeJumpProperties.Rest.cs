/*
 * Saves a jump node's properties as its ID plus the native node in byte form, and rebuilds them
 * from that pair when deserialized. It also sets the jump target, replaces the node's UUID, and
 * sets properties by name. Work on the native node happens only while one is attached, apart from
 * serialization, which stands in an empty node.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace AlreRio
{
    public partial class MNodeJumpProperties
    {
        protected unsafe MNodeJumpProperties(SerializationInfo info, StreamingContext context)
        {
            m_Parent = null;
            m_ParentDialog = null;
            m_ID = info.GetString("ID");
            // Only the ID and the native node are stored, so the invalid flag combinations always
            // start empty after a load.
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            m_DialogNode = (TelnoDor.DialogNode*)LSDialogs.DialogNode.Load((byte[])info.GetValue("NativeNode", typeof(byte[])));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual unsafe void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", m_ID);
            // With no node attached, a newly created empty node is saved instead, so the
            // "NativeNode" entry is always present for the loading constructor.
            info.AddValue("NativeNode", LSDialogs.DialogNode.Save(m_DialogNode != null ? (LSDialogs.DialogNode*)m_DialogNode : LSDialogs.DialogNode.Create("", "")));
        }

        /// <summary>Attaches the native jump node (made by the construction info or a load).</summary>
        public unsafe void SetNativeNode(TelnoDor.DialogNode* node)
        {
            m_DialogNode = node;
        }

        unsafe LSDialogs.DialogNode* IBaseNodeProperties.NativeNode
        {
            get { return (LSDialogs.DialogNode*)m_DialogNode; }
        }

        /// <summary>Points the jump at another node (by UUID).</summary>
        public unsafe void SetJumpTarget(string uuid)
        {
            if (m_DialogNode != null)
            {
                // The old target is read before the write so that the event can carry both the old
                // and the new value.
                string old_value = JumpTargetUUID;
                ((TelnoDor.JumpNode*)m_DialogNode)->m_JumpTarget.mData = LSDialogs.DialogNode.AllocString(uuid);
                raise_DialogPropertyChanged(this, new DialogPropertyChangedEventArgs("JumpTargetUUID", old_value, uuid));
            }
        }

        public virtual unsafe void RegenerateUUID()
        {
            if (m_DialogNode != null)
                LSDialogs.DialogNode.SetUUID((LSDialogs.DialogNode*)m_DialogNode, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Sets a property by name (undo/redo of property changes), not reported as a change of its
        /// own (a Jump's title still shows its new target); false when this object has no writable
        /// property of that name.
        /// </summary>
        public virtual bool SetPropertyValue(string prop, object val)
        {
            PropertyInfo info = GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
            // "JumpTargetUUID" is accepted even when no writable public property has that name,
            // because it is routed to SetJumpTarget.
            if (prop != "JumpTargetUUID" && (info == null || !info.CanWrite))
                return false;
            DialogPropertyChangedEventHandler handlers = m_DialogPropertyChanged;
            // The handlers are detached so that the set raises no DialogPropertyChanged, and the
            // finally block restores them even if the setter throws.
            m_DialogPropertyChanged = null;
            try
            {
                if (prop == "JumpTargetUUID")
                {
                    SetJumpTarget((string)val);
                    OnDialogJumpPropertyChanged(this, null);
                }
                else
                    info.SetValue(this, val, null);
            }
            finally
            {
                m_DialogPropertyChanged = handlers;
            }
            return true;
        }
    }
}
