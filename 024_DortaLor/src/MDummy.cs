namespace DortaLor
{
    /// <summary>
    /// A dummy (named point) of the level.
    /// </summary>
    public abstract class MDummy : MGameObjectTemplate
    {
        protected unsafe MDummy(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }
    }
}
