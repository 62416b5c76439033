/*
 * Hosts a control of any type as dockable content. Each constructor creates the control through
 * Activator with zero, one or many constructor arguments, then docks it to fill the window. A
 * control that is a Form is first turned into a borderless child, because WinForms rejects a
 * top-level form as a child control. On disposal the hosted control is disposed before the base,
 * and a failed constructor disposes the base and rethrows.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace DortaLor
{
    public class PreviewPanelToDockContentAdapter<TPanelType> : AlnoTix.DockContent where TPanelType : Control
    {
        private TPanelType m_PreviewPanel;

        public TPanelType ActualPanel
        {
            get { return m_PreviewPanel; }
        }

        /// <summary>
        /// A panel that is a form is hosted as a plain control filling the window.
        /// </summary>
        private void AddPanel()
        {
            Form form = m_PreviewPanel as Form;
            if (form != null)
            {
                // TopLevel must be false before Controls.Add or the add throws; Visible is set
                // because a form starts hidden.
                form.TopLevel = false;
                form.FormBorderStyle = FormBorderStyle.None;
                form.Visible = true;
            }
            m_PreviewPanel.Dock = DockStyle.Fill;
            Controls.Add(m_PreviewPanel);
        }

        public PreviewPanelToDockContentAdapter()
        {
            try
            {
                m_PreviewPanel = (TPanelType)Activator.CreateInstance(typeof(TPanelType));
                AddPanel();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        public PreviewPanelToDockContentAdapter(object param)
        {
            try
            {
                // The single argument is wrapped in an array, so a null param is passed as one
                // null argument rather than meaning no arguments.
                m_PreviewPanel = (TPanelType)Activator.CreateInstance(typeof(TPanelType), new object[] { param });
                AddPanel();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        public PreviewPanelToDockContentAdapter(object[] @params)
        {
            try
            {
                // Activator picks the constructor that matches these arguments; a null array
                // selects the parameterless constructor.
                m_PreviewPanel = (TPanelType)Activator.CreateInstance(typeof(TPanelType), @params);
                AddPanel();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        private void DisposePanel()
        {
            // The null check covers a panel that was never created.
            IDisposable panel = m_PreviewPanel;
            if (panel != null)
            {
                panel.Dispose();
            }
        }

        [SpecialName]
        public TPanelType op_MemberSelection()
        {
            // Returns the same panel as ActualPanel.
            return m_PreviewPanel;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes the base disposal run even if disposing the panel
                // throws. On the finalizer path only the base is disposed and the panel is left
                // alone.
                try
                {
                    DisposePanel();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
