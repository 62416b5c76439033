namespace EoCPlugin
{
    /// <summary>
    /// The items of the level: a toolbar button shows the items panel.
    /// </summary>
    public class ItemsPlugin : GameObjectListPlugin
    {
        protected override DortaLor.MGameObjectController Controller
        {
            get { return MItemManager.Instance; }
        }

        protected override string Title
        {
            get { return "Items"; }
        }

        protected override AlnoTix.EntityPanel CreateListPanel()
        {
            return new ItemsPanel(Controller);
        }
    }

    /// <summary>
    /// The list of the level's items.
    /// </summary>
    public class ItemsPanel : AlnoTix.EntityPanel
    {
        public ItemsPanel(AlnoTix.EntityController controller)
            : base(controller, null)
        {
        }
    }
}
