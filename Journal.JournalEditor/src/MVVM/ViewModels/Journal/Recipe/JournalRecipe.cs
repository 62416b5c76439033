/*
 * View model for one recipe, held by a JournalRecipeContainer, from which it takes its page and
 * project. The constructor wraps each data-model value in a field view model. Each
 * translated-string key field gets the decorated-string field it keys, so the string field must be
 * built first. The field search checks all six fields and appends matches to the result in a fixed
 * order.
 */
using System.ComponentModel;
using Journal.JournalEditor.MVVM.ViewModels.Editor.Pages;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using Journal.JournalEditor.MVVM.ViewModels.Fields.Recipe;
using Journal.JournalEditor.MVVM.ViewModels.Project;
using Journal.JournalEditor.MVVM.ViewModels.Types;

namespace Journal.JournalEditor.MVVM.ViewModels.Journal.Recipe
{
    public sealed class JournalRecipe : AbstractJournalItemViewModel
    {
        [Browsable(false)]
        public JournalRecipeContainer Owner { get; }

        [Browsable(false)]
        public EoCPlugin.JournalDataModel.JournalRecipe Model { get; }

        /// <summary>
        /// Null until the container opens its editor page.
        /// </summary>
        public override JournalAbstractPage AbstractPage { get => Owner.Page; }

        public override JournalProject Project => Owner.Owner;

        public JournalRecipe(JournalRecipeContainer owner, EoCPlugin.JournalDataModel.JournalRecipe model) : base(model)
        {
            this.Owner = owner;
            this.Model = model;

            RecipeID = new JournalRecipeKeyField(this, model.RecipeID);
            Title = new JournalDecoratedStringField(this, model.Title);
            // Title was created on the line above, so the key field gets a live field rather than
            // null.
            TitleKey = new JournalTranslatedStringKeyField(this, model.TitleKey, Title);
            Description = new JournalDecoratedStringField(this, model.Description);
            // Description comes first for the same reason.
            DescriptionKey = new JournalTranslatedStringKeyField(this, model.DescriptionKey, Description);
            Recipes = new JournalRecipeListField(this, model.Recipes);
        }

        /// <summary>
        /// Results follow this order: ID, title key, title, description key, description, then
        /// recipe list. A field that matches is added once.
        /// </summary>
        public override void SearchFields(JournalFieldSearchParameters searchParameters, JournalFieldSearchResult searchResult)
        {
            if (RecipeID.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(RecipeID);
            }

            if (TitleKey.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(TitleKey);
            }

            if (Title.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(Title);
            }

            if (DescriptionKey.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(DescriptionKey);
            }

            if (Description.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(Description);
            }

            if (Recipes.ContainedInSearch(searchParameters))
            {
                searchResult.Fields.Add(Recipes);
            }
        }

        public JournalRecipeKeyField RecipeID { get; }

        public JournalTranslatedStringKeyField TitleKey { get; }

        public JournalDecoratedStringField Title { get; }

        public JournalTranslatedStringKeyField DescriptionKey { get; }

        public JournalDecoratedStringField Description { get; }

        public JournalRecipeListField Recipes { get; }
    }
}
