/*
 * Names this interaction mode "Decal Painter".
 */
namespace DortaLor
{
    public partial class DecalPainterInteractionMode
    {
        public override string Name
        {
            get { return "Decal Painter"; }
        }
    }
}
