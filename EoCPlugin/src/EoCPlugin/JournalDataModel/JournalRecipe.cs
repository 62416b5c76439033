/*
 * Holds one recipe as a journal item: an ID, title and description keys, decorated title and
 * description text, and a list of recipe strings. Each value is a field object created with this
 * recipe as its owner and exposed through a read-only property. The display name is taken from the
 * recipe ID.
 */
namespace EoCPlugin.JournalDataModel
{
    public sealed class JournalRecipe : JournalAbstractJournalItem
    {
        private JournalRecipeContainer m_Owner;
        /// <summary>
        /// The key fields and their decorated counterparts are separate objects. This class does
        /// not link TitleKey to Title or DescriptionKey to Description, so each one must be set on
        /// its own.
        /// </summary>
        private JournalStringField m_RecipeID;
        private JournalStringField m_TitleKey;
        private JournalStringField m_DescriptionKey;
        private JournalDecoratedStringField m_Title;
        private JournalDecoratedStringField m_Description;
        private JournalStringListField m_Recipes;

        public JournalRecipe(uint index, JournalRecipeContainer owner)
            : base(index)
        {
            m_Owner = owner;
            m_RecipeID = new JournalStringField(this);
            m_TitleKey = new JournalStringField(this);
            m_DescriptionKey = new JournalStringField(this);
            m_Title = new JournalDecoratedStringField(this);
            m_Description = new JournalDecoratedStringField(this);
            m_Recipes = new JournalStringListField(this);
        }

        public JournalRecipeContainer Owner
        {
            get { return m_Owner; }
        }

        public JournalStringField RecipeID
        {
            get { return m_RecipeID; }
        }

        public JournalStringField TitleKey
        {
            get { return m_TitleKey; }
        }

        public JournalStringField DescriptionKey
        {
            get { return m_DescriptionKey; }
        }

        public JournalDecoratedStringField Title
        {
            get { return m_Title; }
        }

        public JournalDecoratedStringField Description
        {
            get { return m_Description; }
        }

        public JournalStringListField Recipes
        {
            get { return m_Recipes; }
        }

        /// <summary>
        /// Reads the current RecipeID value on each call, so the name follows later edits to the ID
        /// and is empty whenever the ID is.
        /// </summary>
        public override string Name
        {
            get { return m_RecipeID.Value; }
        }
    }
}
