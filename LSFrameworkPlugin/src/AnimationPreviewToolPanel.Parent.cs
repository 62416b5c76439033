/*
 * Builds the designer controls first, then gives the panel its animations dialog through
 * SetParent.
 */
namespace DortaLor
{
    public partial class AnimationPreviewToolPanel
    {
        public AnimationPreviewToolPanel(AnimationsDialog animationsDialog)
        {
            InitializeComponent();
            SetParent(animationsDialog);
        }
    }
}
