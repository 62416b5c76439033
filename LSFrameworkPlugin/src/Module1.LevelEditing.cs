using System;
using System.Runtime.InteropServices;

// Native helpers of the host that the level-editing files call (see Module1.Native.cs).
namespace DortaLor
{
    internal unsafe partial class Module1
    {
        /// <summary>
        /// The C runtime's fmodf: the remainder of x / y with the sign of x.
        /// </summary>
        internal static float fmodf(float x, float y)
        {
            return x % y;
        }

        /// <summary>
        /// The loaded visual of that resource, made when it is not loaded yet.
        /// </summary>
        internal static ls.Visual* GetVisual(ls.ResourceManager* resourceManager, ls.FixedString* visualId, bool load, bool wait, bool addRef)
        {
            if (visualId == null || visualId->mData == null)
                return null;
            return ls.Globals.Visual_Create(new string(visualId->mData));
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern long SendMessageW(HWND__* hWnd, uint message, ulong wParam, long lParam);
    }
}
