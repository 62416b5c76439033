/*
 * Carries the width and height for an imported render target, on top of the Localized flag
 * inherited from ImportResourceExtraData.
 */
using System.Drawing.Design;
using AlnoTix;
using SWF = System.Windows.Forms;
using VisualHint.SmartPropertyGrid;
using VisualHint;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using FreeImageAPI;

namespace DortaLor
{
    public class RenderTargetDesc : ImportResourceExtraData
    {
        /// <summary>
        /// Both sizes are ushort, so each lies between 0 and 65535.
        /// </summary>
        public ushort Width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public ushort Height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }
        
        private ushort m_Width;
        private ushort m_Height;
    }
}
