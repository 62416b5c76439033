/*
 * Hosts a rendering preview inside a WinForms control and keeps orbit-style camera state for it.
 * The camera is described by two angles, a radius, an offset and an orthographic size. ResetCamera
 * and the CameraType setter both run AdjustCameraAngles before ResetCameraFov, so the fixed view
 * angles are in place before the projection is rebuilt. Grid visibility only calls into activation
 * when its value changes, and the view mode properties all route through SceneViewMode. Both the
 * Dispose and finalizer paths end in ReleaseResources, and the Control base is always torn down
 * afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BelraLor;

namespace DortaLor
{
    public partial class EditorPreviewer: System.Windows.Forms.Control
    {
        /// <summary>
        /// Guards OnDispose so an explicit Dispose releases resources only once; the finalizer path
        /// does not check it.
        /// </summary>
        bool m_Disposed = false;

        #region Members

        private unsafe rf.CameraController* m_Camera = null;

        private unsafe ls.GameRenderView* m_GameRenderView = null;
        private unsafe ls.Scene* m_Scene = null;
        
        private int m_FrameID = 0;
        private unsafe rf.RenderFrame* m_RenderFrame = null;
        private unsafe rf.Window* m_Window = null;
        private unsafe ls.Atmosphere* m_Atmosphere = null;
        private unsafe ls.LightProbe* m_LightProbe = null;

        /// <summary>
        /// Starts in Perspective, the only camera type in which AdjustCameraAngles leaves the
        /// angles free and allows rotation.
        /// </summary>
        private EditorPreviewer.ECameraType m_CameraType = ECameraType.Perspective;
        private bool m_IsGridVisible = true;
        private unsafe ls.Visual* m_GridVisual = null;

        /// <summary>
        /// Cleared by AdjustCameraAngles for every fixed axis view and set again for Perspective.
        /// </summary>
        private bool m_IsRotationAllowed = true;
        /// <summary>
        /// Elevation angle in degrees. In Perspective, ResetCameraFov clamps it to the range -89 to
        /// 89, while Top and Bottom set it to exactly 90 and -90.
        /// </summary>
        private float m_CameraAngleX;
        private float m_CameraAngleY;
        /// <summary>
        /// Orthographic view size; it goes back to the default of 3 in ResetCamera and each time
        /// ResetCameraFov applies a non-perspective type.
        /// </summary>
        private float m_OrthographicCameraSize;
        private float m_CameraRadius;
        private float m_CameraFar;
        private BelraLor.Vector3 m_CameraOffset;
        private System.Drawing.Point m_PreviousMouseLocation;

        private const float m_DefaultCameraRadius = 5.0f;
        private const float m_DefaultCameraAngleX = 30.0f;
        private const float m_DefaultCameraAngleY = 60.0f;
        private const float m_CameraFOV = 80.0f;
        private const float m_CameraAngleXLimit = 90.0f;
        private const float m_CameraAngleYLimit = 360.0f;
        /// <summary>
        /// In Perspective the elevation is clamped to this value rather than to the 90 limit, so
        /// after ResetCameraFov the perspective camera is never exactly vertical.
        /// </summary>
        private const float m_CameraAngleXMoveLimit = 89.0f;
        private const float m_CameraAngleYMoveLimit = 360.0f;
        private const float m_TranslationSpeed = 0.01f;
        private const float m_ZoomSpeed = 0.02f;

        private const float m_OrthographicCameraDefaultSize = 3.0f;
        #endregion

        #region UpdateableComponent

        /// <summary>
        /// Enables the render frame only while the control is both visible and enabled, so a hidden
        /// but enabled preview passes false. Nothing happens while m_RenderFrame is null, either
        /// before it is set or after it is released.
        /// </summary>
        protected virtual void UpdateRenderFrameEnabled(object sender, EventArgs e)
        {
            unsafe
            {
                if (m_RenderFrame != null)
                {
                    rf.Globals.RenderFrame_enable(m_RenderFrame, (Visible && Enabled));
                }
            }
        }
        #endregion

        #region Properties
        public unsafe ls.Scene* Scene
        {
            get { return m_Scene; }
        }

        public bool IsGridVisible
        {
            get
            {
                return m_IsGridVisible;
            }
            set
            {
                // Returning on an unchanged value keeps ActivateGridVisual and
                // DeactivateGridVisual from running twice in a row.
                if (value == m_IsGridVisible)
                    return;

                if (value == true)
                {
                    ActivateGridVisual();
                }
                else
                {
                    DeactivateGridVisual();
                }

                // The flag is stored only after the activate or deactivate call returns, so if
                // that call throws, the property still reports the old state.
                m_IsGridVisible = value;
            }
        }

        public bool IsWireframeViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.Wireframe;
            }
            // Each view mode property works like one button of a radio group. Setting it to true
            // selects that mode in SceneViewMode, and the getters of the other mode properties
            // then read false; setting it to false throws ArgumentException instead of choosing
            // another mode.
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.Wireframe;
            }
        }
        public bool IsDefaultViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.Default;
            }
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.Default;
            }
        }
        public bool IsTextureDensityViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.TextureDensity;
            }
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.TextureDensity;
            }
        }
        public bool IsTextureDensityNoAlphaViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.TextureDensityNoAlpha;
            }
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.TextureDensityNoAlpha;
            }
        }
        public bool IsShaderComplexityViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.ShaderComplexity;
            }
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.ShaderComplexity;
            }
        }
        public bool IsShaderComplexityNoAlphaViewMode
        {
            get
            {
                return SceneViewMode == ls.SceneViewMode.EViewMode.ShaderComplexityNoAlpha;
            }
            set
            {
                if (!value)
                    throw new ArgumentException("value shouldn't be false");

                this.SceneViewMode = ls.SceneViewMode.EViewMode.ShaderComplexityNoAlpha;
            }
        }
        
        /// <summary>
        /// Perspective is 0; every other value is a fixed axis view that AdjustCameraAngles maps to
        /// set angles with rotation disabled.
        /// </summary>
        public enum ECameraType
        {
            Perspective = 0,
            Front,
            Back,
            Right,
            Left,
            Top,
            Bottom
        };
        public ECameraType CameraType
        {
            get
            {
                return m_CameraType;
            }
            set
            {
                // Assigning the current type again does nothing, so the user's angles and
                // orthographic size are not reset.
                if (m_CameraType != value)
                {
                    m_CameraType = value;
                    AdjustCameraAngles();
                    ResetCameraFov();
                }
            }
        }

        #endregion
        /// <summary>
        /// Set camera to default position
        /// </summary>
        public void ResetCamera()
        {
            m_CameraAngleX = m_DefaultCameraAngleX;
            m_CameraAngleY = m_DefaultCameraAngleY;
            m_CameraRadius = m_DefaultCameraRadius;
            // AdjustCameraAngles runs after the defaults, so for a fixed view the default angles
            // are replaced at once. For example, Top ends at X 90 and Y 90 rather than 30 and 60,
            // while the radius stays 5.
            AdjustCameraAngles();


            // The offset and orthographic size go back to their defaults in every camera type.
            // ResetCameraFov runs last so the clamp and the projection see the final angles.
            m_OrthographicCameraSize = m_OrthographicCameraDefaultSize;
            m_CameraOffset = BelraLor.Vector3.Zero;
            ResetCameraFov();
        }
        #region private methods
        private void AdjustCameraAngles()
        {
            switch (m_CameraType)
            {
                // Perspective keeps whatever angles are current, so switching back from a fixed
                // view resumes from that view's angles. Coming from Top, X stays 90 until
                // ResetCameraFov clamps it to 89.
                case ECameraType.Perspective:
                    m_IsRotationAllowed = true;
                    break;
                case ECameraType.Front:
                    m_CameraAngleX = 0.0f;
                    m_CameraAngleY = 90.0f;
                    m_IsRotationAllowed = false;
                    break;
                case ECameraType.Back:
                    m_CameraAngleX = 0.0f;
                    m_CameraAngleY = 270.0f;
                    m_IsRotationAllowed = false;
                    break;
                case ECameraType.Right:
                    m_CameraAngleX = 0.0f;
                    m_CameraAngleY = 0.0f;
                    m_IsRotationAllowed = false;
                    break;
                case ECameraType.Left:
                    m_CameraAngleX = 0.0f;
                    m_CameraAngleY = 180.0f;
                    m_IsRotationAllowed = false;
                    break;
                case ECameraType.Top:
                    m_CameraAngleX = 90.0f;
                    m_CameraAngleY = 90.0f;
                    m_IsRotationAllowed = false;
                    break;
                case ECameraType.Bottom:
                    m_CameraAngleX = -90.0f;
                    m_CameraAngleY = 90.0f;
                    m_IsRotationAllowed = false;
                    break;
            }
        }
        /// <summary>
        /// Rebuilds the projection for the current camera type: a vertical field of view for
        /// Perspective, and an aspect-scaled orthographic window otherwise.
        /// </summary>
        private unsafe void ResetCameraFov()
        {
            if (ECameraType.Perspective == m_CameraType)
            {
                // Clamps the elevation while keeping its sign, so 95 becomes 89 and -120 becomes
                // -89. Values inside the range are left alone, including 0, where Math.Sign gives
                // 0.
                if (m_CameraAngleX > m_CameraAngleXMoveLimit || m_CameraAngleX < -m_CameraAngleXMoveLimit)
                {
                    double sign = Math.Sign(m_CameraAngleX);
                    m_CameraAngleX = (float)(m_CameraAngleXMoveLimit * sign);
                }

                // The 80 degree field of view is converted to radians, about 1.396.
                rf.Globals.CameraController_setFovy(m_Camera, m_CameraFOV * (float)(Math.PI / 180.0f));
            }
            else
            {
                m_OrthographicCameraSize = m_OrthographicCameraDefaultSize;
                // Only the first two bounds are scaled by the aspect ratio. For example, an aspect
                // of 1.5 gives -4.5 and 4.5 for those two and 3 and -3 for the other two.
                float aspect = rf.Globals.CameraController_getAspectRatio(m_Camera);

                rf.Globals.CameraController_setOrthoWindow(m_Camera,
                    -m_OrthographicCameraDefaultSize * aspect,
                     m_OrthographicCameraDefaultSize * aspect,
                     m_OrthographicCameraDefaultSize,
                     -m_OrthographicCameraDefaultSize);
            }
        }
        #endregion

        #region Dispose

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // The explicit path goes through the once-only guard in OnDispose. base.Dispose sits
            // in finally, so the Control is torn down even when releasing resources throws.
            if (disposing)
            {
                try
                {
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // The finalizer path calls OnFinalize directly, without consulting m_Disposed.
                try
                {
                    OnFinalize();
                }
                finally
                {
                    base.Dispose(false);
                }
            }
        }

        /// <summary>
        /// m_Disposed is set only after OnFinalize returns, so if ReleaseResources throws, a later
        /// Dispose tries again.
        /// </summary>
        private void OnDispose()
        {
            if(!m_Disposed)
            {
                OnFinalize();
                m_Disposed = true;
            }
        }

        private void OnFinalize()
        {
            ReleaseResources();
        }
        #endregion
    }
}
