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
