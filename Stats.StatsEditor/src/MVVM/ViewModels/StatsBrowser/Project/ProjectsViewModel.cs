/*
 * Root node of the project browser tree, holding one node per project. SyncToModel refreshes its
 * own state, then reconciles Projects with the model's project list by position. It keeps the
 * list's own order rather than sorting by name. Each matching node is synced in turn, down through
 * categories to items.
 */
using System;
using System.Collections.ObjectModel;
using Stats.StatsDataModel.Project;
using Stats.StatsEditor.Documents;
using Stats.StatsEditor.MVVM.ViewModels.StatsBrowser;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project
{
    public sealed class ProjectsViewModel : AbstractItemViewModel
    {
        public Projects Model { get { return model as Projects; } }

        public ObservableCollection<ProjectViewModel> Projects { get; private set; }

        public ProjectsViewModel(Projects model) : base(model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            Projects = new ObservableCollection<ProjectViewModel>();
            SyncToModel();
        }

        public override void SyncToModel()
        {
            base.SyncToModel();

            var projects = Model.Container.ProjectList;
            for (int i = 0; i < projects.Count; i++)
            {
                if (Projects.Count > i && projects[i] == Projects[i].Model)
                {
                    Projects[i].SyncToModel();
                }
                else
                {
                    Projects.Insert(i, new ProjectViewModel(projects[i]));
                }
            }

            var diff = Projects.Count - projects.Count;
            for (int i = 0; i < diff; i++)
            {
                // Always removes at the index just past the last project, so each pass drops the
                // next extra node.
                Projects.RemoveAt(projects.Count);
            }
        }
    }
}
