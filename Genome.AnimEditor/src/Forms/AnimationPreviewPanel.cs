/*
 * Shows an animation blueprint in the editor's preview and lets the editor switch render modes and
 * camera angles through two enum properties. Setting CurrentViewMode calls one base activation
 * method per mode. Setting CurrentCameraView either applies fixed angles with rotation locked and
 * an orthographic camera, or restores a rotatable perspective camera. Both setters return early
 * when the value is unchanged. Mouse wheel events from other controls can be passed on to the base
 * wheel handler.
 */
using System.Windows.Forms;
using DortaLor;

using AlnoTix;

namespace Genome.AnimEditor.Forms
{
    /// <summary>
    /// Extended render frame for animation blueprints which alters its default view modes and camera views
    /// to values supported by the animation editor.
    /// </summary>
    internal sealed class AnimationPreviewPanel : AnimationBlueprintRenderFrame
    {
        #region Fields

        /// <summary>
        /// Both fields start at the first enum member, Perspective and Default, so a new panel
        /// already reports those values without the setters having run.
        /// </summary>
        private CameraView currentCameraView;
        private ViewMode currentViewMode;

        #endregion
        #region Public

        /// <summary>
        /// Camera views available for animation blueprint files in the animation editor.
        /// </summary>
        public enum CameraView
        {
            Perspective,
            Front,
            Back,
            Right,
            Left,
            Top,
            Bottom
        }

        /// <summary>
        /// View modes available for animation blueprint files in the animation editor.
        /// </summary>
        public enum ViewMode
        {
            Default,
            Wireframe,
            TextureDensity,
            TextureDensityWithoutAlphaBlending,
            ShaderComplexity,
            ShaderComplexityWithoutAlphaBlending
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public AnimationPreviewPanel()
        {
            AutoScaleMode = AutoScaleMode.None;
            // The render frame is a dock content, and it sits inside the previewer as a child.
            TopLevel = false;
            // The clear colour is read from the current style once, at construction.
            SetAtmosphereClearColor(UiLibrary.Styles.StyleManager.CurrentStyle.PreviewerAtmosphereClearColor);
        }

        /// <summary>
        /// Current animation preview render frames view mode.
        /// </summary>
        public ViewMode CurrentViewMode
        {
            get { return currentViewMode; }
            set
            {
                // On a fresh panel, assigning ViewMode.Default returns here, so
                // ActivateDefaultMode is not called until another mode has been set first.
                if (currentViewMode == value)
                    return;
                // The field is stored before the switch, so a value outside the enum is still kept
                // after the error message is posted.
                currentViewMode = value;
                switch (value)
                {
                    case ViewMode.Default:
                        ActivateDefaultMode();
                        break;
                    case ViewMode.Wireframe:
                        ActivateWireFrameMode();
                        break;
                    case ViewMode.TextureDensity:
                        ActivateTextureDensityMode();
                        break;
                    case ViewMode.TextureDensityWithoutAlphaBlending:
                        ActivateTextureDensityNoAlphaMode();
                        break;
                    case ViewMode.ShaderComplexity:
                        ActivateShaderComplexityMode();
                        break;
                    case ViewMode.ShaderComplexityWithoutAlphaBlending:
                        ActivateShaderComplexityNoAlphaMode();
                        break;
                    default:
                        ToolFramework.Instance.MessageService?.PostErrorMessage("Unknown mode view of animation previewer");
                        break;
                }
            }
        }

        /// <summary>
        /// Current animation preview render frames camera view.
        /// </summary>
        public CameraView CurrentCameraView
        {
            get { return currentCameraView; }
            set
            {
                // As with the view mode, assigning Perspective to a new panel does nothing,
                // because the field already holds Perspective.
                if (currentCameraView == value)
                    return;
                currentCameraView = value;
                switch (value)
                {
                    // Side views differ only in the Y angle, in 90 degree steps: Right 0, Front
                    // 90, Left 180, Back 270.
                    case CameraView.Front:
                        CameraAngleX = 0;
                        CameraAngleY = 90;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    case CameraView.Back:
                        CameraAngleX = 0;
                        CameraAngleY = 270;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    case CameraView.Right:
                        CameraAngleX = 0;
                        CameraAngleY = 0;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    case CameraView.Left:
                        CameraAngleX = 0;
                        CameraAngleY = 180;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    // Top and Bottom tilt the X angle to +90 and -90 and keep the Front Y angle of
                    // 90.
                    case CameraView.Top:
                        CameraAngleX = 90;
                        CameraAngleY = 90;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    case CameraView.Bottom:
                        CameraAngleX = -90;
                        CameraAngleY = 90;
                        AllowRotation = false;
                        CameraType = ECameraType.CAMERA_TYPE_ORTHO;
                        break;
                    // Perspective sets no angles and relies on ResetCamera to put the camera back
                    // to its start position.
                    case CameraView.Perspective:
                        AllowRotation = true;
                        CameraType = ECameraType.CAMERA_TYPE_PERSPECTIVE;
                        ResetCamera();
                        break;
                    default:
                        ToolFramework.Instance.MessageService?.PostErrorMessage("Unknown camera view of animation previewer");
                        // Returning here skips ResetOffsetAndZoom, so an unknown value changes
                        // only the stored field.
                        return;
                }
                // Runs for every known view, Perspective included, so each switch also resets
                // offset and zoom.
                ResetOffsetAndZoom();
            }
        }

        /// <summary>
        /// Has an event handler signature so another control's MouseWheel event can be routed to
        /// this frame.
        /// </summary>
        public void HandleMouseWheel(object sender, MouseEventArgs e)
        {
            this.RenderFrameMouseWheel(sender, e);
        }
        #endregion
    }
}
