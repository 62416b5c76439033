using System.ComponentModel;
using VisualHint.SmartPropertyGrid;

namespace AlnoTix
{
    /// <summary>
    /// This class contains options for interaction modes.
    /// </summary>
    [DisplayName("Scale Interaction Mode")]
    public class ScaleOptions
    {
        /// <summary>
        /// Accessor for the <see cref="AlnoTix.ControlScheme.SnapToFloor">SnapToFloor</see> property of the current control scheme.
        /// </summary>
        [DisplayName("Snap To Floor")]
        [Description("Enable/disable floor snap.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public bool SnapToFloor { get { return ToolFramework.Instance.CurrentControlScheme.SnapToFloor; } set { ToolFramework.Instance.CurrentControlScheme.SnapToFloor = value; } }

        /// <summary>
        /// Accessor for central scaling point.
        /// </summary>
        [Description("The center of scaling.")]
        public EScaleCenter Center { get { return ToolFramework.Instance.ScaleCenterProperty; } set { ToolFramework.Instance.ScaleCenterProperty = value; } }

        /// <summary>
        /// Accessor for the <see cref="AlnoTix.ControlScheme.SnapToScale">SnapToScale</see> property of the current control scheme.
        /// </summary>
        [DisplayName("Snap To Scale")]
        [Description("Enable/disable snapping to scale step.")]
        [PropertyLook(typeof(PropertyCheckboxLook))]
        [PropertyFeel("checkbox")]
        public bool SnapToScale { get { return ToolFramework.Instance.CurrentControlScheme.SnapToScale; } set { ToolFramework.Instance.CurrentControlScheme.SnapToScale = value; } }

        /// <summary>
        /// Accessor for the <see cref="AlnoTix.ControlScheme.ScaleSize">ScaleSize</see> property of the current control scheme.
        /// </summary>
        [DisplayName("Scale Size")]
        [Description("The size of the snap scale step.")]
        public float ScaleSize { get { return ToolFramework.Instance.CurrentControlScheme.ScaleSize; } set { ToolFramework.Instance.CurrentControlScheme.ScaleSize = value; } }

    }
}
