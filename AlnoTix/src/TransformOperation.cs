/*
 * Undoable transform change on the Entity members of a selection. The constructor records each
 * entity's Guid and current transform, and Finish must be called once the change is done so that
 * the resulting transforms are recorded too. Undo and Redo look each Guid up again and apply the
 * stored transforms, skipping entities that are no longer registered. The three lists are kept
 * aligned by index.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace AlnoTix
{
    public class TransformOperation : IOperation
    {
        public TransformOperation(SelectionSet objects)
        {

            Entity ent = null;
            ISelectable curObj = null;
            m_NewTransforms = new List<Transform>();
            m_OldTransforms = new List<Transform>();
            m_Objects = new List<Guid>();

            using (IEnumerator<ISelectable> enumerator = objects.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    curObj = enumerator.Current;
                    // Selectables that are not Entity are skipped and are never restored.
                    ent = curObj as Entity;

                    if (ent != null)
                    {
                        // Storing the Guid rather than the reference makes every replay go through
                        // the current registry lookup.
                        Guid g = ent.GUID;
                        m_Objects.Add(g);
                        m_OldTransforms.Add(new Transform(curObj.TransformProp));
                    }
                }
            }
        }


        // Undo to the old position
        public override void Undo()
        {
            Entity ent = null;
            EntityRegistry er = EntityRegistry.Instance;
            for (int i = 0; i < m_Objects.Count; ++i)
            {
                Guid g = m_Objects[i];
                ent = er.GetObject(g);

                if (ent != null)
                {
                    ent.SetTransform(m_OldTransforms[i]);
                }
            }
        }

        // redo to the new poskition
        public override void Redo()
        {
            Entity ent = null;
            EntityRegistry er = EntityRegistry.Instance;

            for (int i = 0; i < m_Objects.Count; ++i)
            {
                Guid g = m_Objects[i];
                ent = er.GetObject(g);

                // Requires Finish to have been called first, because before that m_NewTransforms
                // is empty and the index is out of range.
                if (ent != null)
                    ent.SetTransform(m_NewTransforms[i]);
            }
        }


        // Save the final values of the operation
        public override void Finish()
        {
            Entity ent = null;
            ent = null;

            EntityRegistry er = EntityRegistry.Instance;
            // An entity missing here keeps its old transform as a placeholder, so entries stay
            // aligned with m_Objects in Redo.
            foreach (Guid guid in m_Objects)
            {
                ent = er.GetObject(guid);
                if (ent != null)
                    m_NewTransforms.Add(new Transform(ent.TransformProp));
                else
                    m_NewTransforms.Add(m_OldTransforms[m_NewTransforms.Count]);
            }
        }

        public override String Identifier
        {
            get
            {
                return "Transform object(s)";
            }
        }

        List<Transform> m_NewTransforms;
        List<Transform> m_OldTransforms;

        List<Guid> m_Objects;
    }

}
