/*
 * Declares the editor's input bindings and tool settings as a settings object that can be saved
 * and loaded through ISettingsObject. It covers key bindings for movement, delete, undo,
 * interaction modes, jumping and decal regeneration, and mouse-button bindings for look, pan,
 * select, paint, erase, raise, lower, flatten, cut and restore. Camera speed, mouse sensitivity,
 * gizmo scale and the grid, angle, scale and step snapping values sit alongside them. Of these,
 * only Speed and the snapping members have setters. SnapChanged is raised through FireSnapChanged.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace AlnoTix
{
    public interface IControlScheme : ISettingsObject
    {
        Keys Forward { get; }
        Keys Backward { get; }
        Keys Left { get; }
        Keys Right { get; }

        Keys Delete { get; }

        Keys Undo { get; }
        Keys Redo { get; }

        MouseButtons LookButton { get; }
        MouseButtons PanButton { get; }
        MouseButtons SelectButton { get; }

        Keys IncreaseRadius { get; }
        Keys DecreaseRadius { get; }
        Keys IncreaseRotation { get; }
        Keys DecreaseRotation { get; }

        Keys SelectInteractionMode { get; }
        Keys TranslateInteractionMode { get; }
        Keys RotateInteractionMode { get; }
        Keys CreateInteractionMode { get; }

        Keys JumpToObject { get; }
        Keys RegeneratePaintedDecal { get; }

        MouseButtons PaintButton { get; }
        MouseButtons PaintEraseButton { get; }

        MouseButtons RaiseButton { get; }
        MouseButtons LowerButton { get; }
        MouseButtons FlattenButton { get; }

        MouseButtons CutButton { get; }
        MouseButtons RestoreButton { get; }

        /// <summary>
        /// Unlike the other movement and mouse values, Speed has a setter, so callers holding only
        /// this interface can change it.
        /// </summary>
        float Speed { get; set; }
        float MouseSensitivity { get; }

        float GizmoScale { get; }

        /// <summary>
        /// U1 marshals the bool as a single byte both on the getter's return and on the setter's
        /// parameter. Any new snap flag needs the attribute on both accessors to match.
        /// </summary>
        bool SnapToGrid { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }
        bool UseHexGrid { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }
        bool SnapToFloor { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }

        float GridSize { get; set; }
        bool SnapToAngle { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }
        float AngleSize { get; set; }

        /// <summary>
        /// Scale drags snap to ScaleSize while SnapToScale is set; shape edits snap to StepSize
        /// while SnapToStep is set.
        /// </summary>
        bool SnapToScale { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }
        float ScaleSize { get; set; }
        bool SnapToStep { [return: MarshalAs( UnmanagedType.U1 )] get; [param: MarshalAs( UnmanagedType.U1 )] set; }
        float StepSize { get; set; }

        /// <summary>
        /// Raised through FireSnapChanged when a mode changes the snapping, so objects that draw
        /// snap helpers can update.
        /// </summary>
        event System.EventHandler SnapChanged;
        /// <summary>
        /// None of the setters declared here is tied to SnapChanged, so code that changes snap
        /// settings should call this afterwards for listeners to see the change.
        /// </summary>
        void FireSnapChanged();
    }
}
