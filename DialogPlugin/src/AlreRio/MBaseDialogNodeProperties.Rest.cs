using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace AlreRio
{
    public abstract unsafe partial class MBaseDialogNodeProperties : ISerializable
    {
        /// <summary>
        /// Restores the properties written by GetObjectData (copy/paste of nodes); the native node
        /// is rebuilt from its saved bytes. The parent dialog is set when the node is pasted. The
        /// flag combinations ignored under the copied node (kept by its UUID) are not copied.
        /// </summary>
        protected MBaseDialogNodeProperties(SerializationInfo info, StreamingContext context)
        {
            m_Parent = null;
            m_GameDataObject = null;
            m_ParentDialog = null;
            m_PropertyGrid = null;
            m_ID = info.GetString("ID");
            m_IgnoreInvalidFlagCombinations = new List<MInvalidFlagCombination>();
            m_DialogNode = LSDialogs.DialogNode.Load((byte[])info.GetValue("NativeNode", typeof(byte[])));
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ID", m_ID);
            info.AddValue("NativeNode", m_DialogNode != null ? LSDialogs.DialogNode.Save(m_DialogNode) : LSDialogs.DialogNode.Save(LSDialogs.DialogNode.Create("", "")));
        }

        /// <summary>The parent dialog of a node made from serialized data (paste).</summary>
        public void SetParentDialog(MDialog dialog)
        {
            m_ParentDialog = dialog;
        }

        /// <summary>The tags the node's texts refer to, comma separated ("" for untagged nodes).</summary>
        [System.ComponentModel.Browsable(false)]
        public virtual string Tags
        {
            get { return ""; }
        }

        public virtual void AddChild(string uuid)
        {
            if (m_DialogNode != null && !LSDialogs.DialogNode.Children(m_DialogNode).Contains(uuid))
                LSDialogs.DialogNode.Children(m_DialogNode).Add(uuid);
        }

        public virtual void RemoveChild(string uuid)
        {
            if (m_DialogNode != null)
                LSDialogs.DialogNode.Children(m_DialogNode).Remove(uuid);
        }

        public virtual void GetChildren(List<string> out_children)
        {
            if (m_DialogNode != null)
                out_children.AddRange(LSDialogs.DialogNode.Children(m_DialogNode));
        }

        /// <summary>Gives the node a new unique identifier (copies and templates).</summary>
        public virtual void RegenerateUUID()
        {
            if (m_DialogNode != null)
                LSDialogs.DialogNode.SetUUID(m_DialogNode, Guid.NewGuid().ToString());
        }

        /// <summary>
        /// Sets a property by name (undo/redo of property changes), not reported as a change of its
        /// own; false when this object has no writable property of that name.
        /// </summary>
        public virtual bool SetPropertyValue(string prop, object val)
        {
            PropertyInfo info = GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
            if (info == null || !info.CanWrite)
                return false;
            DialogPropertyChangedEventHandler handlers = dialogPropertyChanged;
            dialogPropertyChanged = null;
            try
            {
                info.SetValue(this, val, null);
            }
            finally
            {
                dialogPropertyChanged = handlers;
            }
            return true;
        }
    }
}
