using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// A panel drawn over the view with a measuring grid.
    /// </summary>
    public class GridPanel : System.Windows.Forms.UserControl
    {
    }
}
