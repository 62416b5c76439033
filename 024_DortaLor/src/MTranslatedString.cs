using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// One translated string: its key and its text.
    /// </summary>
    public class MTranslatedString
    {
    }
}
