/*
 * Render-frame control that previews an AnimationBlueprintInstance in its scene and keeps
 * orbit-camera state. Assigning BlueprintInstance moves the scene binding: the outgoing instance
 * gets SetScene(null) before the new one is attached to m_Scene. Camera state is two angles, a
 * radius, a far distance, an orthographic size and an offset. The angle setters wrap values past
 * their limits, ResetCamera restores the static defaults, and changing CameraType calls
 * UpdateCamera. The grid is its own entity, attached or detached as ShowGrid changes, while mouse
 * down records a start point and sets the dragging flag and mouse up clears it.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DortaLor;
using ls;
using BelraLor;
using AlnoTix;
using System.Drawing;

using System.Drawing.Drawing2D;
using System.Runtime.ExceptionServices;
using ecs;
using Vector3 = BelraLor.Vector3;

namespace DortaLor
{
    public partial class AnimationBlueprintRenderFrame : RenderFrame
    {		
        private AnimationBlueprintInstance m_AnimationBlueprintInstance;
        unsafe private ecs.EntityHandle* m_GridEntity;
        unsafe private ls.Atmosphere* m_Atmosphere;
        unsafe private ls.LightProbe* m_LightProbe;
        private ECameraType m_CameraType;
        private float m_CameraAngleX;
        private float m_CameraAngleY;
        private float m_CameraRadius;
        private float m_CameraFar;
        private float m_OrthographicCameraSize;
        private BelraLor.Vector3 m_CameraOffset;
        private bool m_AllowRotation;
        private bool m_ShowGrid;
        private System.Drawing.Point m_PreviousMouseLocation;
        private bool m_IsDragging;

        unsafe public AnimationBlueprintInstance BlueprintInstance
        {
            get
            {
                return m_AnimationBlueprintInstance;
            }
            set
            {
                var current = m_AnimationBlueprintInstance;
                // Reassigning the same instance does nothing, so it is not detached and attached
                // again.
                if (current != value)
                {
                    if (current != null)
                    {
                        current.SetScene(null);
                    }

                    m_AnimationBlueprintInstance = value;
                    if (value != null)
                    {
                        value.SetScene(m_Scene);
                    }
                }
            }
        }

        /// <summary>
        /// Manual destroys the grid entity;
        /// </summary>
        private void DeleteGridEntity()
        {
            // The grid handle must still be set when this runs, since it is passed to the visual
            // system and the world before being released and nulled at the end.
            unsafe
            {
                ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();

                VisualSystem* visSystem = World.GetVisualSystem(entityWorld);
                ls.LSVisualSystem.Remove(visSystem, m_GridEntity);

                LSWorld.DestroyEntity(entityWorld, m_GridEntity);

                if (m_GridEntity != null)
                {
                    EntityHandle.Destroy(m_GridEntity, 1);
                }

                m_GridEntity = null;
            }
        }

        /// <summary>
        /// Resets camera data members to default values
        /// </summary>
        public void ResetCamera()
        {
            // Unlike the CameraType setter, this does not call UpdateCamera; only the fields
            // change here.
            m_CameraAngleX = m_DefaultCameraAngleX;
            m_CameraAngleY = m_DefaultCameraAngleY;
            m_CameraRadius = m_DefaultCameraRadius;
            m_CameraFar = m_DefaultCameraFar;
            m_OrthographicCameraSize = m_OrthographicCameraDefaultSize;
            m_CameraOffset = Vector3.Zero;
        }

        /// <summary>
        /// Indicates whether the grid should be shown;
        /// </summary>
        unsafe public bool ShowGrid
        {
            get
            {
                return m_ShowGrid;
            }
            set
            {
                // Only an actual change attaches or detaches, so setting the same value twice does
                // not attach the grid twice.
                if (value != m_ShowGrid)
                {
                    m_ShowGrid = value;

                    ecs.EntityWorld* entityWorld = WorldManager.Instance.GetEntityWorld();
                    ls.VisualSystem* visSystem = World.GetVisualSystem(entityWorld);

                    if (value == true)
                    {
                        ls.LSVisualSystem.Attach(visSystem, m_GridEntity, m_Scene);
                    }
                    else
                    {
                        ls.LSVisualSystem.Detach(visSystem, m_GridEntity);
                    }
                }
            }
        }

        protected sealed override void RenderFrameMouseDown(object sender, MouseEventArgs e)
        {
            Point pt = e.Location;
            // Starting point for the drag that m_IsDragging marks as active until the button is
            // released.
            m_PreviousMouseLocation = pt;
            m_IsDragging = true;
            base.RenderFrameMouseDown(sender, e);
        }

        protected sealed override void RenderFrameMouseUp(object sender, MouseEventArgs e)
        {
            m_IsDragging = false;
            base.RenderFrameMouseUp(sender, e);
        }

        /// <summary>
        /// Shared defaults, limits and speeds for every render frame; these are mutable static
        /// fields, so changing one affects all instances.
        /// </summary>
        static float m_DefaultCameraRadius = 5.0f;
        static float m_DefaultCameraAngleX = 30.0f;
        static float m_DefaultCameraAngleY = 60.0f;
        static float m_CameraAngleXLimit = 90.0f;
        static float m_CameraAngleYLimit = 360.0f;
        static float m_CameraAngleXMoveLimit = 89.0f;
        static float m_CameraAngleYMoveLimit = 360.0f;
        static float m_OrthographicCameraDefaultSize = 3.0f;
        static float m_RotationSpeed = 0.2f;
        static float m_ZoomSpeed = 0.02f;
        static float m_TranslationSpeed = 0.01f;
        static float m_DefaultCameraFar = 100.0f;
        static float m_CameraFarLimit = 100.0f;
        static float m_CameraFOV = 80.0f;

        protected ECameraType CameraType
        {
            get
            {
                return m_CameraType;
            }
            set
            {
                m_CameraType = value;
                UpdateCamera();
            }
        }

        protected float CameraAngleX
        {
            get
            {
                return m_CameraAngleX;
            }
            set
            {
                // Applies a single wrap step of 2 × 90 = 180: for example -100 becomes 180 +
                // (-100) = 80, and 95 becomes 95 - 180 = -85; values from -90 to 90 pass
                // unchanged.
                if (value < -m_CameraAngleXLimit)
                {
                    value = (float)(m_CameraAngleXLimit * (2) + value);
                }
                else
                    if (value > m_CameraAngleXLimit)
                    {
                        value = (float)(value - m_CameraAngleXLimit * 2);
                    }
                m_CameraAngleX = (float)value;
            }
        }

        protected float CameraAngleY
        {
            get
            {
                return m_CameraAngleY;
            }
            set
            {
                // Wraps by 360 once: 370 becomes 10 and -30 becomes 330; exactly 360 is kept,
                // because only values above the limit wrap.
                if (value > m_CameraAngleYLimit)
                {
                    value = (float)(value - (float)(m_CameraAngleYLimit));
                }
                else
                    if (value < 0.0f)
                    {
                        value = (float)(m_CameraAngleYLimit + value);
                    }
                m_CameraAngleY = (float)value;
            }
        }

        protected bool AllowRotation
        {
            get
            {
                return m_AllowRotation;
            }
            set
            {
                m_AllowRotation = value;
            }
        }

        /// <summary>
        /// The finally block makes base.Dispose(true) run even when DisposeManagedResources throws;
        /// the attribute lets corrupted-state exceptions from native teardown pass through this
        /// method's handlers.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Dispose managed resources.
                    DisposeManagedResources();
                }

                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
