namespace DortaLor
{
    /// <summary>
    /// A reference object of the level.
    /// </summary>
    public abstract class MReference : MGameObjectTemplate
    {
        protected unsafe MReference(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }
    }
}
