namespace DortaLor
{
    /// <summary>
    /// A prefab of the level: a group of templates placed as one.
    /// </summary>
    public abstract class MPrefab : MGameObjectTemplate
    {
        protected unsafe MPrefab(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }

    }
}
