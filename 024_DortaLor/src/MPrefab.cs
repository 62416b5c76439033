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
        /// The engine places no game object for it; the editor shows it through its template.
        /// </summary>
        public override unsafe ls.IGameObject* GetClientGameObject()
        {
            return null;
        }

        public override unsafe ls.IGameObject* GetServerGameObject()
        {
            return null;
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
