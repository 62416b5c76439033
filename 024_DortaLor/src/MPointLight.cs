namespace DortaLor
{
    /// <summary>
    /// A point light of the level, with its gizmo and the visual shown while it is selected.
    /// </summary>
    public abstract class MPointLight : MGameObjectTemplate
    {
        protected unsafe MPointLight(AlnoTix.EntityController controller, ls.GameObjectTemplate* clientTemplate, ls.GameObjectTemplate* serverTemplate)
            : base(controller, clientTemplate, serverTemplate)
        {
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
