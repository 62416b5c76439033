using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// Shows the texture of the opened atlas with its entries.
    /// </summary>
    public class TextureAtlasPreviewPanel : System.Windows.Forms.Panel
    {
    }
}
