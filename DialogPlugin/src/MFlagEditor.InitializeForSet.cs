using System.Collections.Generic;

namespace AlreRio
{
    public partial class MFlagEditor
    {
        /// <summary>
        /// Edits the flags of one flag property (FlagsSet / FlagsChecked) of a node: lists the
        /// property's categories, with the set's flags as the active ones.
        /// </summary>
        public void InitializeForSet(string propertyName, IDialog dialog, INodeProperties node, MFlagSet set)
        {
            m_PropertyName = propertyName;
            m_DialogInstance = dialog;
            m_Node = node;
            m_FlagCategories.Items.Clear();
            m_ActiveGroupFlags.Clear();
            m_GroupFlagsOriginalActive.Clear();
            m_FlagPanel.Title = "";
            if (set == null)
                return;
            foreach (KeyValuePair<IFlagInfo, List<IFlag>> category in set)
            {
                List<IFlag> active = new List<IFlag>(category.Value);
                m_ActiveGroupFlags[category.Key.Name] = active;
                m_GroupFlagsOriginalActive[category.Key.Name] = new List<IFlag>(category.Value);
                m_FlagCategories.Items.Add(category.Key.Name);
            }
        }
    }
}
