/*
 * Declares a scene manipulator with visibility, position, rotation, scale and extents, plus ray
 * picking of its axes.
 */
using System.Runtime.InteropServices;
using BelraLor;

namespace AlnoTix
{
    public interface IGizmo
    {
        void Hide();
        void Show();
        void Destroy();

        bool Hidden { [return: MarshalAs( UnmanagedType.U1 )] get; }
        Vector3 Position { get; set; }
        Matrix3 Rotation { get; set; }

        void Rotate(Matrix3 rot);

        float Scale { get; set; }

        /// <summary>
        /// Half size of the box or shape the gizmo outlines.
        /// </summary>
        Vector3 Extents { get; set; }

        // interact
        EGizmoAxis PickAxis(Ray ray);
        /// <summary>
        /// PickAxis and HighlightAxis both work on EGizmoAxis, so an axis returned by a pick can be
        /// passed straight back to be highlighted.
        /// </summary>
        void HighlightAxis(EGizmoAxis axis, [MarshalAs( UnmanagedType.U1 )] bool highlight);
        void ShowAxis(EGizmoAxis axis);
    }
}
