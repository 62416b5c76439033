/*
 * Carries the selection set to selection event handlers, plus an UpdateFocus flag that starts true
 * and that handlers may change.
 */
using System;
namespace AlnoTix
{
    public class SelectionEventArgs : EventArgs
    {
        bool m_bUpdateFocus;
        private SelectionSet m_Selection;

        public SelectionEventArgs(SelectionSet entitys)
        {
            m_bUpdateFocus = true;
            m_Selection = entitys;
        }

        public SelectionSet Selection => m_Selection;

        public bool UpdateFocus
        {
            get { return m_bUpdateFocus; }
            set { m_bUpdateFocus = value; }
        }
    }
}
