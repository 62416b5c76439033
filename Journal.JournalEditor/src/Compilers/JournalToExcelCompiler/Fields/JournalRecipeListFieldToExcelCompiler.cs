using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Fields;
using BelraLor.Attributes;
using AlnoTix;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Fields
{
    using Common;
    [ModelType(typeof(JournalRecipeListField))]
    public sealed class JournalRecipeListFieldToExcelCompiler : AbstractExcelCompiler
    {
        public JournalRecipeListFieldToExcelCompiler(JournalRecipeListField model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            if ((Model as JournalRecipeListField) is JournalRecipeListField model)
            {
                if (model.Recipes is not null)
                    writer.Write(string.Join(", ", model.Recipes));
            }
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            if (string.IsNullOrEmpty(compiledValue))
                return false;

            if ((Model as JournalRecipeListField) is JournalRecipeListField model)
            {
                // "R1, R2" splits into two names. Without the space after the comma, the text
                // stays a single name.
                var compiledRecipes = compiledValue.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries).ToList();

                // A cell of separators alone yields no names, so true is returned and the current
                // recipes stay.
                if (compiledRecipes.Count == 0)
                    return true; // Nil case: no script recipes

                // The set is handed to FetchItemCombinations and then serves as the lookup for
                // every name.
                var recipeSet = new HashSet<string>();
                EoCPlugin.MItemCombinationManager.FetchItemCombinations(recipeSet);

                // Both lists are cleared and refilled together. A name given twice is added twice.
                model.Model.Strings.Clear();
                model.Recipes.Clear();

                foreach (var recipe in compiledRecipes)
                {
                    if (recipeSet.Contains(recipe))
                    {
                        model.Model.Strings.Add(recipe);
                        model.Recipes.Add(recipe);
                    }
                    else
                        ToolFramework.Instance.MessageService.PostWarningMessage($"[JournalRecipeListFieldToExcelCompiler] Not assigning recipe {recipe} because it does not exist!");
                }

                return true;
            }

            return false;
        }
    }
}
