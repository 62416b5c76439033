/*
 * Event arguments that carry a list of resources. The list is stored by reference, so Selection
 * returns the caller's own list and later changes to it show through.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Runtime.ExceptionServices;
using System.Security.Permissions;
using AlnoTix;

namespace DortaLor
{
    public class ResourcesEventArgs : EventArgs
    {
        private List<Resource> m_Resources;

        public ResourcesEventArgs(List<Resource> res)
        {
            m_Resources = res;
        }

        public List<Resource> Selection
        {
            get { return m_Resources; }
        }
    }
}
