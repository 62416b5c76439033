namespace EoCPlugin
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using AlnoTix;

    public partial class WallConstructionPanel
    {
        /// <summary>
        /// The wall constructions of this panel that are selected.
        /// </summary>
        public List<Entity> Selected
        {
            get
            {
                List<Entity> selected = new List<Entity>();
                if (SelectionManager.Instance.CurrentSelection == null)
                    return selected;
                foreach (ISelectable selectable in SelectionManager.Instance.CurrentSelection)
                {
                    Entity entity = selectable as Entity;
                    if (entity != null && Controller.Objects.ContainsKey(entity.GUID))
                        selected.Add(entity);
                }
                return selected;
            }
        }

        /// <summary>
        /// Registers the mode with the interaction mode service and puts its button on the panel's
        /// tool strip.
        /// </summary>
        public void AddInteractionMode(IInteractionMode mode)
        {
            InteractionModeService service = ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
            if (service != null)
                service.Register(mode);
            ToolStripButton button = new ToolStripButton(mode.Name, mode.Icon);
            button.DisplayStyle = ToolStripItemDisplayStyle.Image;
            button.Click += delegate
            {
                if (service != null)
                    service.Activate(mode);
            };
            toolStripActions.Items.Add(button);
        }

        /// <summary>
        /// The list shows the constructions of the level once it is loaded, and empties when it
        /// unloads.
        /// </summary>
        public void Engine_OnLoaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }

        public void Engine_OnUnloaded(object sender, EventArgs e)
        {
            ApplyFilters();
        }
    }
}
