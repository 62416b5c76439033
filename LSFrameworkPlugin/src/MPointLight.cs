namespace DortaLor
{
    /// <summary>
    /// A point light of the level, with its gizmo and the visual shown while it is selected.
    /// </summary>
    public class MPointLight : MGameObjectTemplate
    {
        public unsafe MPointLight(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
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

        private MEntityGizmo m_Gizmo;

        public void DestroyGizmo()
        {
            if (m_Gizmo != null)
            {
                m_Gizmo.Dispose();
                m_Gizmo = null;
            }
        }

        public void UnLoadSelectionVisual()
        {
            UpdateVisual();
        }
    }
}
