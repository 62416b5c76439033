namespace DortaLor
{
    /// <summary>
    /// A 3D text of the level.
    /// </summary>
    public abstract class MText3D : MGameObjectTemplate
    {
        protected unsafe MText3D(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }
    }
}
