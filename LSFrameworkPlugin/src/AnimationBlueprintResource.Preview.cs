using System;
using System.ComponentModel;

namespace DortaLor
{
    public partial class AnimationBlueprintResource
    {
        /// <summary>
        /// Visual resource that previews the blueprint in the editor; Guid.Empty when none is set.
        /// </summary>
        [Browsable(false)]
        public Guid PreviewVisualResourceId { get; set; }
    }
}
