/*
 * Stats browser panel that mirrors the singleton ProjectManager: the constructor subscribes to
 * ModelChanged and syncs at once, and each later model change runs SyncToModel again. A sync
 * copies the model's search text into the local field and either builds the single
 * ProjectsViewModel in ProjectsRoot or asks that entry to refresh itself.
 */
using BelraLor;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Stats.StatsDataModel.Project;
using Stats.StatsEditor.MVVM.ViewModels.StatsBrowser.Project;

namespace Stats.StatsEditor.MVVM.ViewModels.StatsBrowser
{
    public sealed class ProjectManagerViewModel : DockPanelViewModel
    {
        #region Project Root

        public ICommand OpenProjectItemCommand { get; }

        #endregion
        #region Model

        private ProjectManager Model
        {
            get { return ProjectManager.Instance; }
        }

        #endregion
        #region x_Props

        private string searchText;
        public string SearchText
        {
            get { return searchText; }
            set {
                // The setter only forwards the text to the model; the field and its notification
                // change only in SyncToModel, so the shown value follows whatever the model holds.
                if (value != searchText)
                {
                    Model.SearchText = value;
                }
            }
        }

        #endregion

        #region VMs       

        public ObservableCollection<ProjectsViewModel> ProjectsRoot { get; } = new ObservableCollection<ProjectsViewModel>();

        #endregion

        public ProjectManagerViewModel(ICommand openProjectItemCommand)
        {
            if (Model == null)
            {
                throw new System.ArgumentNullException("Model");
            }
            Model.ModelChanged += OnModelChanged;
            SyncToModel();

            OpenProjectItemCommand = openProjectItemCommand;
            Name = "Stats Browser";
        }

        private void OnModelChanged(object sender, System.EventArgs e)
        {
            SyncToModel();
        }

        public void SyncToModel()
        {
            if (searchText != Model.SearchText)
            {
                searchText = Model.SearchText;
                OnPropertyChanged("SearchText");
            }

            // The first sync creates the one root entry from Model.Projects; later syncs refresh
            // that entry in place instead of adding another.
            if (ProjectsRoot.Count == 0)
            {
                ProjectsRoot.Add(new ProjectsViewModel(Model.Projects));
            }
            else
            {
                ProjectsRoot[0].SyncToModel();
            }
        }
    }
}
