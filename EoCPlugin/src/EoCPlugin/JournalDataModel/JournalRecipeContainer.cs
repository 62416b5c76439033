using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace EoCPlugin.JournalDataModel
{
    /// <summary>
    /// The recipes of a journal project, keyed by their RecipeID.
    /// </summary>
    public sealed class JournalRecipeContainer : JournalAbstractItem
    {
        private JournalProject m_Owner;
        private Dictionary<string, JournalRecipe> m_Items;
        private uint m_NextRecipeIndex;

        public JournalRecipeContainer(JournalProject owner)
        {
            m_Owner = owner;
            m_Items = new Dictionary<string, JournalRecipe>();
        }

        /// <summary>
        /// Items with an empty RecipeID or one already used are refused.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddRecipe(JournalRecipe item)
        {
            if (string.IsNullOrWhiteSpace(item.RecipeID.Value))
                return false;
            if (m_Items.ContainsKey(item.RecipeID.Value))
                return false;
            m_Items.Add(item.RecipeID.Value, item);
            return true;
        }

        public void Clear()
        {
            m_Items.Clear();
            m_NextRecipeIndex = 0U;
        }

        public JournalProject Owner
        {
            get { return m_Owner; }
        }

        public Dictionary<string, JournalRecipe> Items
        {
            get { return m_Items; }
        }

        /// <summary>
        /// Each read hands out the next index.
        /// </summary>
        public uint NextRecipeIndex
        {
            get { return m_NextRecipeIndex++; }
        }

        public override string Name
        {
            get { return "Recipes"; }
        }
    }
}
