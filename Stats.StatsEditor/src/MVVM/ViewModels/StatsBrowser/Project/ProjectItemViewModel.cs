/*
 * Leaf node of the project browser tree wrapping one project item. The base constructor already
 * stores the model and rejects null; this constructor syncs the cached state once.
 */
using System;
using Stats.StatsDataModel.Project;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project
{
    public sealed class ProjectItemViewModel : AbstractItemViewModel
    {
        public ProjectItem Model { get { return model as ProjectItem; } }

        public ProjectItemViewModel(ProjectItem model) : base(model)
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            this.model = model;
            SyncToModel();
        }
    }
}
