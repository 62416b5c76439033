using System.Drawing;
using System.Drawing.Imaging;

// Stand-in for the engine's world map renderer: the stand-in engine draws no scene, so the map is
// a blank image of the asked size.
namespace rf
{
    public static unsafe partial class Globals
    {
        public static bool RenderWorldMap(string file, int width, int height)
        {
            using (Bitmap map = new Bitmap(width, height))
                map.Save(file, ImageFormat.Png);
            return true;
        }
    }
}
