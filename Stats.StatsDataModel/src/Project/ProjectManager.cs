/*
 * Provides the single manager for all projects, rooted at EditorDataPath\Mods and created on first
 * access to Instance. It raises ModelChanged after a reload or a search and uses the reloading
 * flag to suppress nested notifications. Setting SearchText filters the tree by toggling IsVisible
 * and IsExpanded on the root, projects and their container items, and then notifies listeners.
 */
using System;
using System.IO;
using System.Linq;
using AlnoTix;

namespace Stats.StatsDataModel.Project
{
    public sealed class ProjectManager
    {
        /// <summary>
        /// Set while projects reload or while handlers run, so that RaiseModelChanged calls made
        /// during either are dropped.
        /// </summary>
        private bool reloading;
        private string searchText = string.Empty;

        #region Properties

        public Projects Projects { get; }

        public string SearchText
        {
            get { return searchText; }
            set {
                searchText = value;
                PerformSearch(value);
                RaiseModelChanged();
            }
        }
        #endregion

        #region Delegate/Events
        public event EventHandler ModelChanged;
        #endregion

        #region Constructors
        private ProjectManager(string gameDataPath)
        {
            Projects = new Projects(this, Path.Combine(gameDataPath, "Mods"));
        }
        #endregion

        #region Singleton

        private static ProjectManager m_Instance;
        public static ProjectManager Instance
        {
            get
            {
                if (m_Instance == null)
                {
                    m_Instance = new ProjectManager(ToolFramework.Instance.EditorDataPath);
                }

                return m_Instance;
            }
        }
        #endregion

        #region Methods

        public void Reload()
        {
            reloading = true;
            // Change notifications raised by items during this reload are ignored; one event
            // follows at the end.
            Projects.Reload();
            reloading = false;

            RaiseModelChanged();
        }

        public void RaiseModelChanged()
        {
            if (!reloading)
            {
                // Any RaiseModelChanged that a handler triggers returns at once instead of
                // recursing.
                reloading = true;
                ModelChanged?.Invoke(this, EventArgs.Empty);
                reloading = false;
            }
        }

        public void PerformSearch(string searchQuery)
        {
            // Lowercases the query and splits it on spaces, so "Armor  Fire" gives
            // ["armor","fire"]. The query must not be null.
            var keywords = searchQuery.ToLower().Split(new [] {' '}, StringSplitOptions.RemoveEmptyEntries);
            var projects = Projects.Container.ProjectList;
            var categories = projects.SelectMany(e => e.Container.Items).ToList();

            // An empty or all-space query shows and expands everything.
            if (keywords.Length == 0)
            {
                Projects.IsExpanded = true;
                projects.ToList().ForEach(e =>
                {
                    e.IsExpanded = e.IsVisible = true;
                });
                categories.ForEach(e =>
                {
                    e.IsVisible = true;
                });
                return;
            }

            // Hides everything first, so only matches and their parents end up visible.
            Projects.IsExpanded = false;
            projects.ForEach(e =>
            {
                e.IsExpanded = e.IsVisible = false;
            });
            categories.ForEach(e =>
            {
                e.IsVisible = false;
            });

            // An item is shown if its lowercased name contains any keyword, e.g. "FireSpells"
            // matches "fire".
            foreach (var project in categories)
            {
                //If any keywords match, set the object to true.
                if (keywords.Any(word => project.Name.ToLower().Contains(word)))
                {
                    project.IsVisible = true;
                }
            }
            foreach (var project in projects)
            {
                //If any keywords match, set the object to true.
                if (keywords.Any(word => project.Name.ToLower().Contains(word)))
                {
                    project.IsVisible = true;
                }
            }

            var statsLocal = categories.Where(stat => stat.IsVisible).ToList();
            statsLocal.ForEach(projectItem =>
            {
                // Two Owner links up from an item is its project, which is shown and expanded. A
                // project matched only by its own name is shown but stays collapsed.
                projectItem.Owner.Owner.IsExpanded = projectItem.Owner.Owner.IsVisible = true;
            });

            // The root is expanded only when at least one project or item is visible.
            if (projects.Where(project => project.IsVisible).Any() || statsLocal.Any())
            {
                Projects.IsExpanded = true;
            }
        }
        #endregion
    }
}
