using System;
using System.Runtime.InteropServices;

namespace rf
{
    // Render frames of the stand-in: a frame owns a window for a native handle, a camera and a
    // scene of its own. Nothing is drawn. The camera functions ignore a null camera.
    public static unsafe partial class Globals
    {
        private static int s_NextFrameId = 1;

        /// <summary>
        /// A frame drawing into the native window (handle, size in pixels), enabled, with a
        /// perspective camera of 80 degrees and a new empty scene.
        /// </summary>
        public static RenderFrame* RenderFrame_create(IntPtr windowHandle, int width, int height)
        {
            RenderFrame* frame = (RenderFrame*)Marshal.AllocHGlobal(sizeof(RenderFrame));
            *frame = new RenderFrame();
            frame->mEnabled = true;
            frame->mFrameId = s_NextFrameId++;

            frame->mWindow = (Window*)Marshal.AllocHGlobal(sizeof(Window));
            *frame->mWindow = new Window { mHandle = windowHandle };
            RenderFrame_resize(frame, width, height);

            frame->mCamera = (CameraController*)Marshal.AllocHGlobal(sizeof(CameraController));
            *frame->mCamera = new CameraController { mFovy = (float)(80.0 * Math.PI / 180.0), mFar = 100.0f };
            frame->mCamera->mAspectRatio = height > 0 ? (float)width / height : 1.0f;

            frame->mScene = (ls.Scene*)Marshal.AllocHGlobal(sizeof(ls.Scene));
            *frame->mScene = new ls.Scene();
            return frame;
        }

        public static void RenderFrame_destroy(RenderFrame* frame)
        {
            if (frame == null)
                return;
            Marshal.FreeHGlobal((IntPtr)frame->mWindow);
            Marshal.FreeHGlobal((IntPtr)frame->mCamera);
            Marshal.FreeHGlobal((IntPtr)frame->mScene);
            Marshal.FreeHGlobal((IntPtr)frame);
        }

        public static void RenderFrame_enable(RenderFrame* frame, bool enabled)
        {
            if (frame != null)
                frame->mEnabled = enabled;
        }

        /// <summary>
        /// The window's new size; the camera's aspect ratio follows it.
        /// </summary>
        public static void RenderFrame_resize(RenderFrame* frame, int width, int height)
        {
            if (frame == null || frame->mWindow == null)
                return;
            frame->mWindow->mWidth = width;
            frame->mWindow->mHeight = height;
            if (frame->mCamera != null && height > 0)
                frame->mCamera->mAspectRatio = (float)width / height;
        }

        /// <summary>
        /// Draws the scene into the window when the frame is enabled; nothing is drawn.
        /// </summary>
        public static void RenderFrame_render(RenderFrame* frame)
        {
        }

        public static void CameraController_setFovy(CameraController* camera, float fovy)
        {
            if (camera == null)
                return;
            camera->mOrthographic = false;
            camera->mFovy = fovy;
        }

        public static float CameraController_getAspectRatio(CameraController* camera)
        {
            return camera != null ? camera->mAspectRatio : 1.0f;
        }

        public static void CameraController_setOrthoWindow(CameraController* camera, float left, float right, float top, float bottom)
        {
            if (camera == null)
                return;
            camera->mOrthographic = true;
            camera->mOrthoLeft = left;
            camera->mOrthoRight = right;
            camera->mOrthoTop = top;
            camera->mOrthoBottom = bottom;
        }

        public static void CameraController_setFar(CameraController* camera, float far)
        {
            if (camera == null)
                return;
            camera->mFar = far;
        }

        public static void CameraController_lookAt(CameraController* camera, ls.Vector3 position, ls.Vector3 target)
        {
            if (camera == null)
                return;
            camera->mPosition = position;
            camera->mTarget = target;
        }
    }
}
