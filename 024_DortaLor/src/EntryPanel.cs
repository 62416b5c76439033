using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The entries of the opened texture atlas.
    /// </summary>
    public class EntryPanel : System.Windows.Forms.UserControl
    {
    }
}
