/*
 * Acts as the root tree item, named "Projects", over the mods folder. The constructor checks that
 * the folder exists, then stores its path and creates the project container; Reload passes through
 * to that container.
 */
using System;
using System.IO;
using BelraLor;
using IO = BelraLor.IO;

namespace Stats.StatsDataModel.Project
{
    public sealed class Projects : AbstractItem
    {
        #region Properties

        public ProjectManager Owner { get; }

        public ProjectContainer Container { get; }

        public override string Name => "Projects";
        #endregion

        #region Constructors

        public Projects(ProjectManager owner, string pathToProjects) : base(owner)
        {
            if (owner == null) throw new ArgumentNullException(nameof(owner));
            // An empty string is also reported as ArgumentNullException.
            if (string.IsNullOrEmpty(pathToProjects)) throw new ArgumentNullException(nameof(pathToProjects));
            if (!IO.Directory.Exists(pathToProjects)) throw new ArgumentException(nameof(pathToProjects));

            Owner = owner;
            Path = pathToProjects;
            // The container is created last, after Owner and Path are set.
            Container = new ProjectContainer(this);
        }
        #endregion

        #region Methods

        public void Reload()
        {
            Container.Reload();
        }
        #endregion
    }
}
