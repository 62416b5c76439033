/*
 * Undo steps for adding and removing spline nodes. Each step stores the spline's GUID, the node
 * index and its own unmanaged copy of the node properties, and it looks the spline up again by
 * GUID when undone instead of holding the spline object. SplineDestroyed reuses SplineCreated with
 * undo and redo swapped, and Dispose frees the copied properties.
 */
using ls;
using System;
using System.Windows.Forms;

using AlnoTix;
using BelraLor;

namespace DortaLor
{
    public abstract class SplineOperation : IOperation, IDisposable
    {
        protected Guid m_SplineGuid = Guid.Empty;
        /// <summary>
        /// Stays -1 until the constructor stores the node's index.
        /// </summary>
        protected int m_Index = -1;
        protected unsafe SplineNodeProperties* m_Props;

        /// <summary>
        /// Keeps the spline's guid, the node index and a copy of the node's properties, so the
        /// step still holds them after the spline lets go of the node.
        /// </summary>
        protected unsafe SplineOperation(MSpline spline, int index, SplineNodeProperties* nodeProperties)
        {
            m_SplineGuid = spline.GUID;
            m_Index = index;
            if (nodeProperties != null)
            {
                // With a null pointer m_Props stays null, so the step carries no properties and
                // there is nothing to free later.
                m_Props = (SplineNodeProperties*)System.Runtime.InteropServices.Marshal.AllocHGlobal(sizeof(SplineNodeProperties));
                *m_Props = *nodeProperties;
            }
        }

        unsafe void FreeProperties()
        {
            if (m_Props != null)
            {
                SplineNodeProperties.Free(m_Props);
                SplineNodeProperties.Delete(m_Props);
            }
        }

        public override void Finish()
        {
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.FreeProperties();
            }
        }

        public sealed override void Dispose()
        {
            this.Dispose(true);
            // GC.SuppressFinalize keeps the runtime from finalizing the step after its properties
            // have already been freed here.
            GC.SuppressFinalize(this);
        }
    }

    public partial class SplineCreated : SplineOperation
    {
        public unsafe SplineCreated(MSpline spline, int index, SplineNodeProperties* nodeProperties)
            : base(spline, index, nodeProperties)
        {

        }

        public override string Identifier
        {
            get
            {
                return "Spline Added/Inserted";
            }
        }

        public override void Undo()
        {
            // The spline is found again by GUID; if the tool no longer holds it, undo does
            // nothing.
            MSpline myTarget = MSplineTool.Instance.RetrieveObject(m_SplineGuid) as MSpline;
            if (myTarget != null)
            {
                // The spline is selected before RemoveSpline(m_Index) runs, because that call is
                // given only the index and no spline.
                MSplineTool.Instance.SetSelectedSpline(myTarget);
                MSplineTool.Instance.RemoveSpline(m_Index);
            }
        }
    }

    public class SplineDestroyed : SplineCreated
    {
        public unsafe SplineDestroyed(MSpline spline, int index, SplineNodeProperties* nodeProperties)
            : base(spline, index, nodeProperties)
        {
        }

        /// <summary>
        /// Undoing a removal replays the creation's redo, and redoing the removal runs the
        /// creation's undo, which deletes the node again.
        /// </summary>
        public override void Undo()
        {
            base.Redo();
        }

        public override void Redo()
        {
            base.Undo();
        }

        public override string Identifier
        {
            get
            {
                return "Spline removed";
            }
        }
    }
}
