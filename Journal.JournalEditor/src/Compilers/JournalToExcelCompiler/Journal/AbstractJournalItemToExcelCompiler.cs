using Journal.JournalEditor.Compilers.JournalToExcelCompiler.Common;
using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Marker;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Mystery;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Objective;
using Journal.JournalEditor.MVVM.ViewModels.Journal.QuestCategory;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Recipe;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Secret;
using BelraLor.Attributes;
using System;
using System.IO;
using System.Linq;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Journal
{
    /// <summary>
    /// A node within the JournalToExcelCompiler compiler hierarchy that supports compiling/decompiling models that correspond to objects within Journal.xml
    /// </summary>
    [ModelType(typeof(JournalQuestCategory))]
    [ModelType(typeof(JournalMarker))]
    [ModelType(typeof(JournalRecipe))]
    [ModelType(typeof(JournalSecret))]
    [ModelType(typeof(JournalMystery))]
    [ModelType(typeof(JournalObjective))]
    public sealed class AbstractJournalItemToExcelCompiler : AbstractExcelCompiler
    {
        public AbstractJournalItemToExcelCompiler(AbstractItemViewModel model) : base(model)
        {
        }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            // A property with no Browsable attribute is kept, because All over an empty set is
            // true; only properties marked Browsable(false) are dropped.
            System.Collections.Generic.IEnumerable<System.Reflection.PropertyInfo> browsableProperties = 
                Model.GetType().GetProperties().Where(propertyInfo => Attribute.GetCustomAttributes(propertyInfo, typeof(System.ComponentModel.BrowsableAttribute)).Cast<System.ComponentModel.BrowsableAttribute>().All(browsableAttribute => browsableAttribute.Browsable));

            browsableProperties.ToList().ForEach(browsableProperty =>
            {
                // If the value is not an AbstractItemViewModel, or the factory returns no compiler
                // for it, nothing is written and the column stays empty.
                root.Factory.Create(browsableProperty.GetValue(Model, null) as AbstractItemViewModel)?.Compile(root, writer);
                // Tabs go only between columns, so three properties give "a\tb\tc" with no
                // trailing tab.
                if (browsableProperty != browsableProperties.Last()) writer.Write('\t');
            });
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            bool successful = true;
            // An empty row still splits into one value, so it only matches a model with exactly
            // one column.
            System.Collections.Generic.List<string>                     compiledValues      = compiledValue.Split('\t').ToList();
            System.Collections.Generic.List<System.Reflection.PropertyInfo> browsableProperties = Model.GetType().GetProperties().Where(propertyInfo => Attribute.GetCustomAttributes(propertyInfo, typeof(System.ComponentModel.BrowsableAttribute)).Cast<System.ComponentModel.BrowsableAttribute>().All(browsableAttribute => browsableAttribute.Browsable)).ToList();
            if (compiledValues.Count != browsableProperties.Count)
            {
                AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage($"[AbstractJournalItemToExcelCompiler] Model type {Model.GetType()} has {browsableProperties.Count} fields, but {compiledValues.Count} were being decompiled!");
                return false;
            }

            for (int i = 0; i < browsableProperties.Count; i++)
            {
                successful &= root.Factory.Create(browsableProperties[i].GetValue(Model, null) as AbstractItemViewModel)?.Decompile(root, compiledValues[i]) ?? false;
            }

            return successful;
        }
    }
}
