using System.Drawing;
using System.Drawing.Imaging;

// Stand-in for the engine's portrait renderer (a character visual drawn head-on into an image):
// the stand-in engine draws no scene, so a portrait is a blank image of the asked size.
namespace rf
{
    public static unsafe partial class Globals
    {
        public static bool RenderPortrait(string visualResourceId, string file, int width, int height)
        {
            using (Bitmap portrait = new Bitmap(width, height))
                portrait.Save(file, ImageFormat.Png);
            return true;
        }
    }
}
