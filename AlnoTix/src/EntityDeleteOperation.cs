namespace AlnoTix
{
    /// <summary>
    /// Undo step for a deleted entity: undo gives the entity back to its controller, redo deletes
    /// it again.
    /// </summary>
    public class EntityDeleteOperation : IOperation
    {
        private Entity m_Entity;
        private EntityController m_Controller;

        public EntityDeleteOperation(Entity entity)
        {
            m_Entity = entity;
            m_Controller = entity.Controller;
        }

        public override void Undo()
        {
            if (m_Controller != null)
                m_Controller.AddObject(m_Entity, true);
        }

        public override void Redo()
        {
            if (m_Controller != null)
                m_Controller.Delete(m_Entity.GUID);
        }

        public override void Finish()
        {
        }

        public override string Identifier
        {
            get { return "Delete object"; }
        }
    }
}
