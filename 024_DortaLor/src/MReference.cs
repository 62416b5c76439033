namespace DortaLor
{
    /// <summary>
    /// A reference object of the level.
    /// </summary>
    public class MReference : MGameObjectTemplate
    {
        public unsafe MReference(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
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
    }
}
