using System;

namespace EoCPlugin
{
    public partial class LevelTemplatePanel
    {
        /// <summary>
        /// The list shows the level templates of the level once it has started, and empties when
        /// it unloads.
        /// </summary>
        public void Engine_OnStarted(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        /// <summary>
        /// A level template that finished loading brings its children: they are collected for it.
        /// </summary>
        public void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            foreach (AlnoTix.Entity entity in Controller.Objects.Values)
            {
                MLevelTemplate levelTemplate = entity as MLevelTemplate;
                if (levelTemplate != null)
                    MLevelTemplateManager.Instance.InitLevelTemplate(levelTemplate);
            }
            ApplyFilters();
        }
    }
}
