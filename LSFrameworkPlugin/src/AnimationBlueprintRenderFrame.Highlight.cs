using System;
using System.Drawing;

namespace DortaLor
{
    public partial class AnimationBlueprintRenderFrame
    {
        private string m_HighlightedBone = string.Empty;
        private Color m_HighlightColor = Color.Empty;

        /// <summary>
        /// The bone of the shown skeleton drawn in the highlight colour; empty when none is.
        /// </summary>
        public string HighlightedBone
        {
            get { return m_HighlightedBone; }
        }

        public Color HighlightColor
        {
            get { return m_HighlightColor; }
        }

        /// <summary>
        /// Draws the named bone of the instance's skeleton in the colour; an empty name removes
        /// the highlight. The picture is drawn again with it.
        /// </summary>
        public void HighlightSkeletonBone(string boneName, Color color)
        {
            m_HighlightedBone = boneName ?? string.Empty;
            m_HighlightColor = m_HighlightedBone.Length > 0 ? color : Color.Empty;
            Invalidate();
        }
    }
}
