/*
 * Base UserControl for editors that work on a dialog node. It holds a read-only flag, a dialog to
 * compare against, and a color for marking differences, as plain backing-field properties.
 * ReadOnly and DiffDialog are overridable, and InitComponentForNode is an empty hook.
 */
namespace AlreRio
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;

    public class MGameOptionsEditComponent : UserControl
    {
        private Color m_DiffColor;
        protected bool m_ReadOnly;
        protected IDialog m_DiffDialog;
        
        public MGameOptionsEditComponent()
        {
            this.m_ReadOnly = false;
        }

        /// <summary>
        /// Does nothing in this class, so calling it on the base type leaves the control unchanged.
        /// </summary>
        public virtual void InitComponentForNode(MDialogNode node)
        {
        }

        public virtual bool ReadOnly
        {
            // U1 marshals this bool as a single byte if the accessor crosses into unmanaged code.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_ReadOnly;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_ReadOnly = value;
            }
        }

        public virtual IDialog DiffDialog
        {
            get
            {
                return this.m_DiffDialog;
            }
            set
            {
                this.m_DiffDialog = value;
            }
        }

        public Color DiffColor
        {
            get
            {
                return this.m_DiffColor;
            }
            set
            {
                this.m_DiffColor = value;
            }
        }
    }
}
