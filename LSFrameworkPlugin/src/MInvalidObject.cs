namespace DortaLor
{
    /// <summary>
    /// An object of the level whose template is of a type that no controller makes: the invalid
    /// objects' manager keeps it over its template, so it can be found, selected and deleted.
    /// </summary>
    public class MInvalidObject : MGameObjectTemplate
    {
        public unsafe MInvalidObject(AlnoTix.EntityController controller, ls.GameObjectTemplate* template)
            : base(controller, template, null)
        {
        }

        /// <summary>
        /// The engine places no game object for a type it does not know.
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
