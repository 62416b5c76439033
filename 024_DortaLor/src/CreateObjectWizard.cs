using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Makes a new template from the chosen palette entry.
    /// </summary>
    public class CreateObjectWizard : System.Windows.Forms.Form
    {
    }
}
