namespace AlnoTix
{
    /// <summary>
    /// Undo step for a created entity. It is added to the command before the entity exists and
    /// filled in by SetEntity; an operation that never got its entity does nothing.
    /// </summary>
    public class EntityNewOperation : IOperation
    {
        private Entity m_Entity;
        private EntityController m_Controller;

        public void SetEntity(Entity entity)
        {
            m_Entity = entity;
            m_Controller = entity != null ? entity.Controller : null;
        }

        public Entity Entity
        {
            get { return m_Entity; }
        }

        public override void Undo()
        {
            if (m_Entity != null && m_Controller != null)
                m_Controller.Delete(m_Entity.GUID);
        }

        public override void Redo()
        {
            if (m_Entity != null && m_Controller != null)
                m_Controller.AddObject(m_Entity, true);
        }

        public override void Finish()
        {
        }

        public override string Identifier
        {
            get { return "Create object"; }
        }
    }
}
