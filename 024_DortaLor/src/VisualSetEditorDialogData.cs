using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// What the visual set editor edits: the visual set and the chosen visuals and colours.
    /// </summary>
    public class VisualSetEditorDialogData
    {
    }
}
