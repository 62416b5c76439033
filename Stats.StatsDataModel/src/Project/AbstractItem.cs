namespace Stats.StatsDataModel.Project
{
    /// <summary>
    /// A node of the project tree (projects, project, category, stats file). Changing its tree
    /// state notifies the project manager, whose listeners re-sync the view.
    /// </summary>
    public abstract class AbstractItem
    {
        private readonly ProjectManager manager;
        private bool isExpanded;
        private bool isSelected;
        private bool isVisible = true;

        public abstract string Name { get; }

        public string Path { get; protected set; }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set { if (isExpanded != value) { isExpanded = value; manager?.RaiseModelChanged(); } }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set { if (isSelected != value) { isSelected = value; manager?.RaiseModelChanged(); } }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set { if (isVisible != value) { isVisible = value; manager?.RaiseModelChanged(); } }
        }

        protected AbstractItem(ProjectManager manager)
        {
            this.manager = manager;
        }
    }
}
