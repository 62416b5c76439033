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
    }
}
