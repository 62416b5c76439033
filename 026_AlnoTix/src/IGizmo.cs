using System.Runtime.InteropServices;

namespace AlnoTix
{
    /// <summary>
    /// Manipulation handle drawn in the viewport; Destroy releases it, whereas Hide keeps it for a
    /// later Show.
    /// </summary>
    public interface IGizmo
    {
        void Hide();
        void Show();
        void Destroy();

        bool Hidden { [return: MarshalAs( UnmanagedType.U1 )] get; }
        Vector3 Position { get; set; }
        Matrix3 Rotation { get; set; }

        /// <summary>
        /// Rotate is relative to the current orientation, while setting Rotation replaces it.
        /// </summary>
        void Rotate(Matrix3 rot);

        float Scale { get; set; }

        // interact
        GizmoAxis PickAxis(Ray ray);
        void HighlightAxis(GizmoAxis axis, [MarshalAs( UnmanagedType.U1 )] bool highlight);
    }
}
