using System;

namespace EoCPlugin
{
    /// <summary>
    /// A part of a wall construction (a wall piece or an intersection) that the wall editing
    /// modes select by GUID.
    /// </summary>
    public abstract class MWallBaseComponent
    {
        private readonly Guid m_GUID;
        private bool m_Selected;

        protected MWallBaseComponent(Guid guid)
        {
            m_GUID = guid;
        }

        public Guid GUID
        {
            get { return m_GUID; }
        }

        public bool IsSelected
        {
            get { return m_Selected; }
        }

        public virtual void Select()
        {
            m_Selected = true;
        }

        public virtual void Deselect()
        {
            m_Selected = false;
        }
    }
}
