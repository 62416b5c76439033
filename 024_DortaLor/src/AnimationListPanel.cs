using System;
using System.Collections.Generic;
using AlnoTix;
using BelraLor;

namespace DortaLor
{
    /// <summary>
    /// The list of animations of the visual in the animations dialog.
    /// </summary>
    public class AnimationListPanel : AlnoTix.DockContent
    {
    }
}
