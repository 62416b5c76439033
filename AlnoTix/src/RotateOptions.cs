/*
 * Exposes the rotate tool's settings to a property grid as pass-through properties that hold no
 * values of their own. Floor snap, angle snap and angle size read and write the framework's
 * current control scheme. The coordinate system reads and writes a framework-wide setting. The
 * pivot reads and writes the interaction mode given to the constructor, so an edit in the grid
 * changes that shared state at once.
 */
using System.ComponentModel;
using VisualHint.SmartPropertyGrid;

namespace AlnoTix
{
    public class RotateOptions
    {
        /// <summary>
        /// The only state held here; Pivot forwards to this mode, so the grid edits the pivot of
        /// the mode that built these options.
        /// </summary>
        private RotateInteractionMode m_InteractionMode;

        public RotateOptions(RotateInteractionMode interactionMode)
        {
            m_InteractionMode = interactionMode;
        }


        /// <summary>
        /// The checkbox look and feel make the grid show this boolean as a tick box.
        /// </summary>
        [PropertyLook(typeof(PropertyCheckboxLook)), PropertyFeel("checkbox")]
        [Description("Enable/disable floor snap.")]
        public bool SnapToFloor
        {
            // The scheme is looked up on every get and set, so after a scheme switch this shows
            // and changes the new scheme's flag.
            get { return ToolFramework.Instance.CurrentControlScheme.SnapToFloor; }
            set { ToolFramework.Instance.CurrentControlScheme.SnapToFloor = value; }
        }

        [Description("The coordinate system to translate in.")]
        public CoordinateSystem CoordinateSystemProperty
        {
            get { return ToolFramework.Instance.CoordinateSystemProperty; }
            set { ToolFramework.Instance.CoordinateSystemProperty = value; }
        }
        [Description("The size of a grid cell in meters")]
        public RotatePivot Pivot
        {
            get { return m_InteractionMode.RotatePivotProperty; }
            set { m_InteractionMode.RotatePivotProperty = value; }
        }

        [PropertyLook(typeof(PropertyCheckboxLook)), PropertyFeel("checkbox")]
        [Description("Enable/disable snapping to angle.")]
        public bool SnapToAngle
        {
            get { return ToolFramework.Instance.CurrentControlScheme.SnapToAngle; }
            set { ToolFramework.Instance.CurrentControlScheme.SnapToAngle = value; }
        }

        [Description("The size of the snap angle in degrees")]
        public float AngleSize
        {
            get{ return ToolFramework.Instance.CurrentControlScheme.AngleSize; }
            // No range check is made here; whatever value the grid accepts goes straight to the
            // control scheme.
            set{ ToolFramework.Instance.CurrentControlScheme.AngleSize = value; }
        }
    }
}
