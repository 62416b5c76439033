using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Viewport camera as the editor modes use it. The game plug-in derives the real camera, which
    /// reads the engine's camera controller.
    /// </summary>
    public abstract class Camera
    {
        public abstract Vector3 Position { get; }

        public abstract float Speed { get; set; }

        /// <summary>
        /// Ray from the eye through the given client point of the render window.
        /// </summary>
        public abstract Ray WindowPointToRay(int x, int y);

        /// <summary>
        /// Same as WindowPointToRay, for a point of another view than the render window.
        /// </summary>
        public virtual Ray WindowPointToRayInWindow(int x, int y, object window)
        {
            return WindowPointToRay(x, y);
        }

        /// <summary>
        /// Screen position (x, y in pixels of the render window, z the depth) of a world point.
        /// </summary>
        public abstract Vector3 Project(Vector3 worldPosition);

        /// <summary>
        /// Moves the camera so that a sphere of the given radius around center fills the view.
        /// </summary>
        public abstract void ZoomExtents(Vector3 center, float radius);
    }
}
