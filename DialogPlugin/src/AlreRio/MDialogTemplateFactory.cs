/*
 * Wraps a pointer to a native TemplateManager and keeps it for use as the dialog template factory;
 * the constructor only stores the pointer.
 */
using System.Windows.Forms;
using LSDialogs;
using AlnoTix;
using System.Drawing.Design;
using EditorFramework;
using System.IO.Compression;
using DortaLor;
using NodeGraph;
using System.Runtime.Serialization.Json;

namespace AlreRio
{
    /// <summary>
    /// Represents the dialog template factory.
    /// </summary>
    public partial class MDialogTemplateFactory : IDialogTemplateFactory
    {
        public unsafe MDialogTemplateFactory(TemplateManager* f)
        {
            m_NativeFactory = f;
        }

        /// <summary>
        /// Set by the constructor; the class takes no ownership step here and does not check the
        /// pointer for null.
        /// </summary>
        private unsafe TemplateManager* m_NativeFactory = null;
    }
}
