/*
 * Keeps a list of projects in step with the subfolders of the owner's path, sorted
 * case-insensitively by folder name. The constructor runs Reload at once, so a new container
 * already holds its projects. Reload drops, adds or reloads projects and raises the model-changed
 * event on the owner's owner only when projects were added or removed. GetProjectForPath maps a
 * file to the project whose folder is the longest matching prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IO = BelraLor.IO;

namespace Stats.StatsDataModel.Project
{
    /// <summary>
    /// One project per folder of the Mods directory, in folder name order.
    /// </summary>
    public sealed class ProjectContainer
    {
        public Projects Owner { get; }

        public List<Project> ProjectList { get; } = new List<Project>();

        public ProjectContainer(Projects owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));

            Owner = owner;
            Reload();
        }

        /// <summary>
        /// Keeps the projects whose folders still exist (reloading their categories), adds new
        /// folders and drops removed ones.
        /// </summary>
        public void Reload()
        {
            var folders = IO.Directory.Exists(Owner.Path)
                ? IO.Directory.EnumerateDirectories(Owner.Path).OrderBy(folder => folder, StringComparer.OrdinalIgnoreCase).ToList()
                : new List<string>();

            // Removing vanished folders first means that, while the list was in folder order, the
            // entries before index i match folders[0..i-1]. Example: list [A, C] with folders [A,
            // B, C] gets B inserted at 1, giving [A, B, C].
            var modelChanged = ProjectList.RemoveAll(project => !folders.Contains(project.Path)) > 0;

            for (var i = 0; i < folders.Count; i++)
            {
                var project = ProjectList.FirstOrDefault(item => item.Path == folders[i]);
                if (project == null)
                {
                    ProjectList.Insert(i, new Project(this, folders[i]));
                    modelChanged = true;
                }
                else
                {
                    project.Reload();
                }
            }

            // Reloading projects that already existed does not raise the event by itself.
            if (modelChanged)
            {
                Owner.Owner.RaiseModelChanged();
            }
        }

        /// <summary>
        /// The project whose folder contains filePath, or null.
        /// </summary>
        public Project GetProjectForPath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) return null;

            // A separator is appended to the project path so that a file in "Mods\FooBar" does not
            // match project "Mods\Foo"; both separators are accepted.
            return ProjectList
                .Where(project => filePath.StartsWith(project.Path.TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                               || filePath.StartsWith(project.Path.TrimEnd('\\', '/') + "\\", StringComparison.OrdinalIgnoreCase))
                .OrderByDescending(project => project.Path.Length)
                .FirstOrDefault();
        }
    }
}
