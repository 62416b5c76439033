namespace DortaLor
{
    /// <summary>
    /// A prefab of the level: a group of templates placed as one.
    /// </summary>
    public class MPrefab : MGameObjectTemplate
    {
        public unsafe MPrefab(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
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

        /// <summary>
        /// The ids of the objects the prefab groups, as its template keeps them.
        /// </summary>
        public unsafe System.Collections.Generic.IList<System.Guid> GetObjects()
        {
            return ls.Globals.Template_GetChildren(GetTemplate());
        }
    }
}
