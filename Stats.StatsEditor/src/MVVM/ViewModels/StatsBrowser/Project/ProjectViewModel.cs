/*
 * Tree node for one project, holding a child node per category. SyncToModel first refreshes its
 * own state through the base class. It then reconciles ProjectCategories with the project's
 * categories sorted by name, using position-based matching. Matching nodes are synced, a new node
 * is inserted otherwise, and extra rows are removed from the end.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Stats.StatsDataModel.Project;
using ProjectModel = Stats.StatsDataModel.Project.Project;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project
{
    public sealed class ProjectViewModel : AbstractItemViewModel
    {
        public ProjectModel Model { get { return (ProjectModel)model; } }

        public ObservableCollection<ProjectItemCategoryViewModel> ProjectCategories { get; private set; }

        public ProjectViewModel(ProjectModel model) : base(model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            // Created before SyncToModel runs, since the sync fills this collection.
            ProjectCategories = new ObservableCollection<ProjectItemCategoryViewModel>();
            SyncToModel();
        }

        public override void SyncToModel()
        {
            base.SyncToModel();

            var categories = Model.Container.Items.OrderBy(x => x.Name).ToList();

            for (int i = 0; i < categories.Count; i++)
            {
                if (ProjectCategories.Count > i && categories[i] == ProjectCategories[i].Model)
                {
                    ProjectCategories[i].SyncToModel();
                }
                else
                {
                    ProjectCategories.Insert(i, new ProjectItemCategoryViewModel(categories[i]));
                }
            }

            var diff = ProjectCategories.Count - categories.Count;
            for (int i = 0; i < diff; i++)
            {
                ProjectCategories.RemoveAt(categories.Count);
            }
        }
    }
}
