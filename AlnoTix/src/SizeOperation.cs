using System;
using System.Collections.Generic;
using BelraLor;
namespace AlnoTix
{
    /// <summary>
    /// The size operation provides the undo and redo functionality of resizing objects in the environment.
    /// </summary>
    public class SizeOperation : IOperation
    {
        #region Members
        /// <summary>
        /// The size of the objects AFTER moving on the axes.
        /// </summary>
        private List<Vector3> m_NewSizes;
        /// <summary>
        /// The size of the objects BEFORE moving on the axes.
        /// </summary>
        private List<Vector3> m_OldSizes;
        /// <summary>
        /// The objects that are affected by this size operation.
        /// </summary>
        private List<System.Guid> m_Objects;

        #endregion //Members

        /// <summary>
        /// Records the entities of the selection with their sizes before the edit; Finish records
        /// the sizes after it.
        /// </summary>
        public SizeOperation(SelectionSet objects)
        {
            m_NewSizes = new List<Vector3>();
            m_OldSizes = new List<Vector3>();
            m_Objects = new List<System.Guid>();
            foreach (ISelectable selectable in objects)
            {
                Entity entity = selectable as Entity;
                if (entity != null)
                {
                    m_Objects.Add(entity.GUID);
                    m_OldSizes.Add(entity.GetSize());
                }
            }
        }

        #region IOperation interface realization
        /// <summary>
        /// Undoes this size operation.
        /// </summary>
        public override void Undo()
        {
            // Restores each object's old size by its list position, so m_OldSizes must line up
            // with m_Objects; objects no longer in the registry are skipped.
            int index = 0;
            var registry = EntityRegistry.Instance;
            if (index < m_Objects.Count)
            {
                do
                {
                    System.Guid guid = m_Objects[index];
                    EditableObject obj = registry.GetObject(guid);
                    if (obj != null)
                    {
                        obj.UpdateSize(m_OldSizes[index]);
                    }
                    index++;
                } while (index < m_Objects.Count);
            }
        }

        /// <summary>
        /// Redoes the size operation.
        /// </summary>
        public override void Redo()
        {
            // Same walk as Undo using the sizes captured by Finish.
            int index = 0;
            var registry = EntityRegistry.Instance;
            if (index < m_Objects.Count)
            {
                do
                {
                    System.Guid guid = m_Objects[index];
                    EditableObject obj = registry.GetObject(guid);
                    if (obj != null)
                    {
                        obj.UpdateSize(m_NewSizes[index]);
                    }
                    index++;
                } while (index < m_Objects.Count);
            }
        }

        /// <summary>
        /// This method is called when the operation is finished. Any recording during the operation should be finished here.
        /// </summary>
        public override void Finish()
        {
            // Get the final size of the objects
            foreach (System.Guid objectGuid in m_Objects)
            {
                // An object gone from the registry keeps its old size, so sizes stay aligned with
                // m_Objects for Redo.
                EditableObject editableObject = EntityRegistry.Instance.GetObject(objectGuid);
                if (editableObject != null)
                {
                    // Add the current size
                    m_NewSizes.Add(editableObject.GetSize());
                }
                else
                {
                    m_NewSizes.Add(m_OldSizes[m_NewSizes.Count]);
                }
            }
        }

        /// <summary>
        /// Gets the identifier (name) of the command and its operations.
        /// </summary>
        /// <value>The identifier (name) of this command.</value>
        public override string Identifier
        {
            get
            {
                // Return the name of this command
                return "Update size of object(s)";
            }
        }
        #endregion //IOperation interface realization
    }
}
