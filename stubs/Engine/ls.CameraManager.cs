/*
 * Hands back one zeroed camera controller per id, kept statically and made on first request.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Stand-in for the engine's camera manager (ls::CameraManager): hands out one camera controller
// per name.
namespace ls
{
    public unsafe struct CameraManager
    {
        private int m_Id;

        private static readonly Dictionary<string, System.IntPtr> s_Cameras = new Dictionary<string, System.IntPtr>();

        public void* GetCamera(FixedString* id, bool create)
        {
            string name = new string(id->mData);
            System.IntPtr camera;
            if (!s_Cameras.TryGetValue(name, out camera))
            {
                camera = Marshal.AllocHGlobal(sizeof(CameraController));
                *(CameraController*)camera = default(CameraController);
                s_Cameras[name] = camera;
            }
            return (void*)camera;
        }
    }
}
