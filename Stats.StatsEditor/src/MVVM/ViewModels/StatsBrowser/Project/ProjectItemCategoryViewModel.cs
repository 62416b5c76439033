/*
 * Shows one project category as a tree node with a child node per project item, and creates new
 * stats files for stat object definitions. SyncToModel reconciles the child list with the
 * category's items sorted by name. Nodes whose model matches at the same position are reused, new
 * ones are inserted otherwise, and extras are trimmed from the end. CreateNewProjectItem writes a
 * new stats file holding only the definition into the category folder and reloads the category.
 * Creation is offered only when no existing item has the definition's name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Stats.StatsDataModel.Project;
using Stats.StatsDataModel.Stats.Definitions;
using Stats.StatsEditor.Documents;
using BelraLor.Commands;
using BelraLor.IO;
using DortaLor;
using AlnoTix;
using BelraLor;
using ToolWrapper = AlnoTix.ToolFramework;
using File = BelraLor.IO.File;
using FrameworkPlugin = DortaLor.FrameworkPlugin;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project
{
    public sealed class ProjectItemCategoryViewModel : AbstractItemViewModel
    {
        public ProjectItemCategory Model{ get { return model as ProjectItemCategory; } }

        public ObservableCollection<ProjectItemViewModel> Items { get; private set; }

        public ICommand CreateNewProjectItemCommand
        {
            get
            {
                return new DelegateCommand(
                obj => 
                    {
                        CreateNewProjectItem(obj as StatObjectDefinition);
                    },
                obj =>
                {
                    // Enabled only for a StatObjectDefinition parameter whose name no existing
                    // item shares.
                    return Items.All(x => obj is StatObjectDefinition && x.Name != ((StatObjectDefinition)obj).Name);
                });
            }
        }

        public System.Collections.Generic.List<global::Stats.StatsDataModel.Stats.Definitions.StatObjectDefinition> CreatableStatObjectDefinitions
        {
            get
            {
                // Copies to a new list on each read.
                return Model.CreatableStatObjectDefinitions.ToList();
            }
        }

        public bool AllowNewStatsCreation
        {
            get
            {
                // Allowed with developer permissions, or when the category's owner's owner has the
                // same name as the active mod.
                return FileAccess.Instance.HasDeveloperPermissions()
                    || Model.Owner.Owner.Name == FrameworkPlugin.MModManager.ActiveMod.Name;
            }
        }

        public ProjectItemCategoryViewModel(ProjectItemCategory model)
            : base(model)
        {
            Items = new ObservableCollection<ProjectItemViewModel>();

            SyncToModel();
        }

        public override void SyncToModel()
        {
            base.SyncToModel();

            var items = Model.Container.Items.OrderBy(x => x.Name).ToList();

            // Example with rows [A, B, C] and items [A, C]: i=0 syncs A; at i=1 row B is not C, so
            // a new C node is inserted, giving [A, C, B, C]. The loop then ends, and the tail loop
            // removes the two rows past index 1. The old C node is discarded rather than reused.
            for (int i = 0; i < items.Count; i++)
            {
                if (Items.Count > i && items[i] == Items[i].Model)
                {
                    Items[i].SyncToModel();
                }
                else
                {
                    Items.Insert(i, new ProjectItemViewModel(items[i]));
                }
            }

            // Removing at index items.Count each time drops whatever now sits just past the last
            // item.
            var diff = Items.Count - items.Count;
            for (int i = 0; i < diff; i++)
            {
                Items.RemoveAt(items.Count);
            }
        }

        public void CreateNewProjectItem(StatObjectDefinition statObjectDefinition)
        {
            // The file name is the definition's name plus .stats inside the category folder; this
            // local variable hides the Path property.
            string Path = System.IO.Path.Combine(model.Path, string.Format("{0}.stats", statObjectDefinition.Name));

            try
            {
                if (!Directory.Exists(this.model.Path))
                {
                    Directory.CreateDirectory(model.Path);
                }

                // When PrepareForSave returns false, nothing is written and the category is not
                // reloaded.
                if (FileAccess.Instance.PrepareForSave(Path, false))
                {
                    // Get the StatObjectDefinition with the same name from the definition manager
                    var statObjDef = StatObjectDefinitionManager.Instance.Container.Items.Values.First(e => e.Name == statObjectDefinition.Name);

                    // FileMode.Create overwrites an existing file with the same name.
                    using (var writer = new System.IO.StreamWriter(File.Open(Path, System.IO.FileMode.Create, System.IO.FileAccess.Write)))
                    {
                        // The new Stats is built against the StatsContainer of Model.Owner.Owner;
                        // the object returned by Save() writes itself to the stream.
                        new StatsDataModel.Stats.Stats(this.Model.Owner.Owner.StatsContainer) {
                            StatObjectDefinition = statObjDef,
                        }.Save().Save(writer);
                    }

                    this.Model.Reload();
                }
            }
            catch (Exception e)
            {
                // Any failure is posted as an error message and the category is not reloaded. This
                // includes First finding no definition with that name.
                ToolWrapper.Instance.MessageService.PostErrorMessage(string.Format("[StatsEditor] Can not create stats file " +
                    "\nDetailed error message: {0}\nStack trace: {1}", e.Message, e.StackTrace));
            }
        }
    }
}
