/*
 * Holds a subset index, an animation simple name and a color as public fields.
 */
namespace DortaLor
{
    using ls;
    using System.Drawing;
    using System.Resources;
    using System.Windows.Forms;

    public class GetColorEventArgs
    {
        public int m_SubSet;
        public TAnimationSimpleName m_SimpleName;
        public Color m_Color;
    }

}
