using Journal.JournalEditor.MVVM.ViewModels;
using Journal.JournalEditor.MVVM.ViewModels.Journal.Quest;
using BelraLor.Attributes;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Journal.JournalEditor.Compilers.JournalToExcelCompiler.Journal
{
    using Common;
    [ModelType(typeof(JournalOverviewQuest))]
    public sealed class JournalOverviewQuestToExcelCompiler : AbstractExcelCompiler
    {
        public JournalOverviewQuestToExcelCompiler(AbstractItemViewModel model) : base(model) { }

        public override void Compile(JournalToExcelCompiler root, TextWriter writer)
        {
            // A property with no BrowsableAttribute passes, because All is true over an empty
            // sequence.
            var browsableProperties = Model.GetType().GetProperties().Where(propertyInfo =>
                Attribute.GetCustomAttributes(propertyInfo, typeof(BrowsableAttribute)).Cast<BrowsableAttribute>().All(browsableAttribute => browsableAttribute.Browsable)
            );
            browsableProperties.ToList().ForEach(browsableProperty =>
            {
                var value = browsableProperty.GetValue(Model, null);

                if (value != null)
                {
                    var model = value as AbstractItemViewModel;
                    root.Factory.Create(model)?.Compile(root, writer);
                }

                // The tab is written even when the value is null or no compiler is created, so N
                // properties give N-1 tabs and the columns stay aligned.
                if (browsableProperty != browsableProperties.Last())
                    writer.Write('\t');
            });
        }

        public override bool Decompile(JournalToExcelCompiler root, string compiledValue)
        {
            return false;
        }
    }
}
