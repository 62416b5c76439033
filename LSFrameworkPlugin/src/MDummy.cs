namespace DortaLor
{
    /// <summary>
    /// A dummy (named point) of the level.
    /// </summary>
    public class MDummy : MGameObjectTemplate
    {
        public unsafe MDummy(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
        }

        /// <summary>
        /// The engine's game objects of the placed object.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), false);
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return ls.Globals.GameObject_Get(GetTemplate(), true);
        }
    }
}
