/*
 * Keeps an editable view of a stats definition document and the commands that add or remove stat
 * object definitions and their fields. m_Definitions maps each model definition to one child view
 * model. SyncToModel compares that map with the document container, rebuilds Items when entries
 * were added or removed, and then syncs every child. The four add/remove commands never change the
 * lists directly: each builds a command object and hands it to Document.Commands.Do. A handler on
 * the document's ModifiedStatusChanged event runs SyncToModel again. Exceptions while building or
 * running a command are posted to the message service instead of being rethrown.
 */
using BelraLor;
using BelraLor.Commands;
using BelraLor.Helpers;
using AlnoTix;
using Stats.StatsDataModel.Attributes;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsDataModel.Stats.Definitions.Fields;
using Stats.StatsEditor.Commands;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions;
using Stats.StatsEditor.MVVM.ViewModels.Stats.Definitions.Fields;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using UiLibrary;
using UiLibrary.Commands;
using UiLibrary.Documents;

namespace Stats.StatsEditor.MVVM.ViewModels.Stats
{
    public class DefinitionViewModel : AbstractViewModel
    {
        /// <summary>
        /// Built by reflection when the type is first used. Every subclass of
        /// StatObjectFieldDefinition in that assembly adds its own FieldTypeNameAttribute
        /// instances; inherited attributes are skipped because the flag is false.
        /// AddNewFieldDefinition expects one of these attributes as its command parameter.
        /// </summary>
        public static List<FieldTypeNameAttribute> AvailableFieldTypeAttributes { get; } =
            Assembly.GetAssembly(typeof(StatObjectFieldDefinition)).GetTypes()
                .Where(type => type.IsSubclassOf(typeof(StatObjectFieldDefinition)))
                .SelectMany(type => type.GetCustomAttributes(typeof(FieldTypeNameAttribute), false))
                .Cast<FieldTypeNameAttribute>()
                .ToList();

        /// <summary>
        /// Keyed by model instance, so a definition that stays in the container keeps the same view
        /// model, and its state, across syncs.
        /// </summary>
        private readonly Dictionary<StatObjectDefinition, StatObjectDefinitionViewModel> m_Definitions = new Dictionary<StatObjectDefinition, StatObjectDefinitionViewModel>();

        private List<StatObjectDefinitionViewModel> m_Items;

        private StatObjectDefinitionViewModel m_SelectedItem;

        public List<StatObjectDefinitionViewModel> Items
        {
            // Each read sorts a fresh copy by Name. Bindings therefore see name order, not the
            // Index order SyncToModel builds, and changes to the returned list never reach
            // m_Items.
            get { return m_Items.OrderBy(x => x.Name).ToList(); }
            set
            {
                // This is a reference check, so assigning a new list always raises the
                // notification, even when its contents are the same.
                if (value != m_Items)
                {
                    m_Items = value;
                    OnPropertyChanged();
                }
            }
        }

        public StatObjectDefinitionViewModel SelectedItem
        {
            get { return m_SelectedItem; }
            set
            {
                if (value != m_SelectedItem)
                {
                    m_SelectedItem = value;
                    OnPropertyChanged();
                }
            }
        }

        public StatsDefinitionDocument Document { get; }

        public StatsDefinition Model
        {
            get { return Document.StatsDefinition; }
        }

        public ICommand AddDefinitionCommand
        {
            get { return new DelegateCommand(AddNewDefinition); }
        }

        public ICommand RemoveDefinitionCommand
        {
            get { return new DelegateCommand(RemoveDefinition, param => param is StatObjectDefinitionViewModel); }
        }

        public ICommand AddFieldDefinitionCommand
        {
            get { return new DelegateCommand(AddNewFieldDefinition, obj => SelectedItem != null); }
        }

        public ICommand RemoveFieldDefinitionCommand
        {
            get { return new DelegateCommand(RemoveFieldDefinition, obj => SelectedItem != null && obj is StatObjectFieldDefinitionViewModel); }
        }

        public ICommand SaveAndExportCommand
        {
            // Enabled only while the document reports unsaved changes.
            get { return new DelegateCommand(obj => Document.SaveAndExport(), obj => Document.IsModified); }
        }

        public ICommand OpenDefinitionCommand
        {
            get { return new DelegateCommand((obj) => { SelectedItem = obj as StatObjectDefinitionViewModel; }); }
        }

        public DefinitionViewModel(StatsDefinitionDocument document)
        {
            Document = document;
            Document.ModifiedStatusChanged += delegate { SyncToModel(); };
            // Set before the first sync because SyncToModel always reads Items. With an empty
            // container nothing is rebuilt, and the getter would otherwise sort a null list.
            Items = new List<StatObjectDefinitionViewModel>();

            SyncToModel();
        }

        public void SyncToModel()
        {
            bool hasChanged = false;
            HashSet<StatObjectDefinition> tableModels = new HashSet<StatObjectDefinition>(Model.Container.Items.Values);
            // The keys are copied first so that removing entries inside the loop does not break
            // the enumeration.
            foreach (var stats in m_Definitions.Keys.ToList())
            {
                if (!tableModels.Contains(stats))
                {
                    m_Definitions.Remove(stats);
                    hasChanged = true;
                }
            }

            foreach (var stats in tableModels)
            {
                if (!m_Definitions.ContainsKey(stats))
                {
                    m_Definitions.Add(stats, new StatObjectDefinitionViewModel(stats, Document));
                    hasChanged = true;
                }
            }

            // Items is rebuilt and the selection reset only when entries were added or removed.
            // The first item is taken through the sorted getter. Example: definitions "B" (Index
            // 0) and "A" (Index 1) select "A". An empty container gives null.
            if (hasChanged)
            {
                Items = new List<StatObjectDefinitionViewModel>(m_Definitions.Values.OrderBy((item) => item.Model.Index));
                SelectedItem = Items.FirstOrDefault();
            }

            // Children are synced on every call, even when no entry was added or removed.
            foreach (StatObjectDefinitionViewModel dataTable in Items)
            {
                dataTable.SyncToModel();
            }
        }

        private void AddNewDefinition(object param)
        {
            try
            {
                // Appended at the end: Index is the current count. The helper picks a name from
                // the existing names that start with "New_Stat_".
                StatObjectDefinition newDefinition = new StatObjectDefinition
                {
                    Id = Guid.NewGuid(),
                    Name = NextNameGeneratorHelper.CreateNextName(
                        Model.Container.Items.Values.Select(statDef => statDef.Name).Where(name => name.StartsWith("New_Stat_")).ToList(), "New_Stat_"),
                    Index = Document.StatsDefinition.Container.Items.Count,
                    Category = "Uncategorized"
                };
                Document.Commands.Do(new AddStatObjectDefinitionCommand(Document.StatsDefinition, newDefinition));
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by the command itself, is reported with its
                // message and stack trace, and nothing is added.
                MacrosHelper.GetMessageService().PostErrorMessage($"[Stats Editor]: Cannot add stat object definition.\nDetailed message: {ex.Message}.\nStackTrace: {ex.StackTrace}");
            }
        }

        private void RemoveDefinition(object param)
        {
            // A parameter of any other type is ignored without a message.
            StatObjectDefinitionViewModel definition = param as StatObjectDefinitionViewModel;
            if (definition != null)
            {
                try
                {
                    Document.Commands.Do(new RemoveStatObjectDefinitionCommand(Document.StatsDefinition, definition.Model));
                }
                catch (Exception ex)
                {
                    MacrosHelper.GetMessageService().PostErrorMessage($"[Stats Editor]: Cannot remove stat object definition.\nDetailed message: {ex.Message}.\nStackTrace: {ex.StackTrace}");
                }
            }
        }

        private void AddNewFieldDefinition(object param)
        {
            FieldTypeNameAttribute typeAttribute = param as FieldTypeNameAttribute;
            if (typeAttribute != null)
            {
                try
                {
                    var factory = new StatObjectFieldDefinitionFactory();
                    var newField = factory.Create(typeAttribute.FieldTypeName);
                    // If a field is selected, the new field goes right after it: selected Index 3
                    // gives 4. With no selected field, the null from ?. falls through to the
                    // count, so 5 existing fields give Index 5.
                    newField.Index = SelectedItem.SelectedField?.Model.Index + 1 ?? Convert.ToUInt32(SelectedItem.Model.Container.Items.Count);
                    newField.Name = NextNameGeneratorHelper.CreateNextName(
                        SelectedItem.Model.Container.Items.Values.Select(field => field.Name).Where(name => name.StartsWith(StatObjectFieldDefinition.DefaultFieldNamePrefix)).ToList(),
                        StatObjectFieldDefinition.DefaultFieldNamePrefix);
                    Document.Commands.Do(new AddFieldDefinitionCommand(SelectedItem.Model, newField));
                }
                catch (Exception ex)
                {
                    MacrosHelper.GetMessageService().PostErrorMessage($"[Stats Editor]: Cannot add new field definition.\nDetailed message: {ex.Message}\nStackTrace: {ex.StackTrace}");
                }
            }
        }

        private void RemoveFieldDefinition(object param)
        {
            StatObjectFieldDefinitionViewModel field = param as StatObjectFieldDefinitionViewModel;

            if (field != null)
            {
                try
                {
                    // Removes from the currently selected definition. The command's can-execute
                    // check makes sure SelectedItem is not null.
                    Document.Commands.Do(new RemoveFieldDefinitionCommand(SelectedItem.Model, field.Model));
                }
                catch (Exception ex)
                {
                    MacrosHelper.GetMessageService().PostErrorMessage($"[Stats Editor]: Cannot remove {field.Name} field definition.\nDetailed message: {ex.Message}\nStackTrace: {ex.StackTrace}");
                }
            }
        }
    }
}
