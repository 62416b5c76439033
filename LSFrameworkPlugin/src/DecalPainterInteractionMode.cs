/*
 * Lets the user paint decals with a live preview that follows the mouse. Mouse moves and the size
 * and rotation keys only record state and set a dirty flag. Update then casts a camera ray and
 * repositions the preview, at most once every three frames. A select click places the decal, and a
 * right click returns to the previous interaction mode. Deactivation hides the preview and tells
 * the panel that the mode is off.
 */
using AlnoTix;
using System.Windows.Forms;

namespace DortaLor
{
    public partial class DecalPainterInteractionMode : LookInteractionMode
    {
        public DecalPainterInteractionMode(object senderToListenTo)
            : base(senderToListenTo)
        {
        }

        public override bool Deactivate()
        {
            // When already inactive, it reports success without hiding the preview or notifying
            // the panel a second time.
            if (!IsActive)
            {
                return true;
            }

            base.Deactivate();
            MPaintedDecalManager.Instance.HidePreviewDecal();

            // update ui
            PanelService panelSvc = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>();
            // A missing service or panel only skips the UI update, and deactivation still returns
            // true.
            if (panelSvc != null)
            {
                DecalPainterPanel panel = panelSvc.GetPanel<DecalPainterPanel>();
                if (panel != null)
                {
                    panel.DecalPainterInteractionModeActive(false);
                }
            }

            return true;
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            // Size and depth change together by the same step: with a step of 1, size 10 and depth
            // 10 become 11 and 11.
            if (e.KeyCode == ControlScheme.IncreaseRadius)
            {
                MPaintedDecalManager.Instance.PreviewDecalSize += (float)ScaleStepSize;
                MPaintedDecalManager.Instance.PreviewDecalDepth += (float)ScaleStepSize;
            }
            else if (e.KeyCode == ControlScheme.DecreaseRadius)
            {
                MPaintedDecalManager.Instance.PreviewDecalSize -= (float)ScaleStepSize;
                MPaintedDecalManager.Instance.PreviewDecalDepth -= (float)ScaleStepSize;
            }
            else if (e.KeyCode == ControlScheme.IncreaseRotation)
            {
                MPaintedDecalManager.Instance.PreviewDecalRotation += (float)RotationStepSize;
            }
            else if (e.KeyCode == ControlScheme.DecreaseRotation)
            {
                MPaintedDecalManager.Instance.PreviewDecalRotation -= (float)RotationStepSize;
            }
            else
            {
                // Keys not handled here go to the base look mode and return before m_Update is
                // set, so they never trigger a preview refresh.
                base.KeyDown(sender, e);
                return;
            }
            // Flags Update to redraw the preview with the new size or rotation.
            m_Update = true;
        }

        public override void MouseDown(object sender, MouseEventArgs e)
        {
            // Placement needs a camera and uses the click position directly, with no frame
            // throttling.
            if (Camera != null && e.Button == ControlScheme.SelectButton)
            {
                Ray mouseRay = Camera.WindowPointToRay(e.X, e.Y);
                MPaintedDecalManager.Instance.PlacePreviewDecal(mouseRay);
            }
            else if (e.Button == MouseButtons.Right)
            {
                InteractionModeService imService = AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService<InteractionModeService>();
                if (imService != null)
                {
                    imService.ActivatePreviousInteractionMode();
                }
            }
        }

        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // Only stores the position, and the ray cast is deferred to Update.
            m_MouseX = e.X;
            m_MouseY = e.Y;
            m_Update = true;
        }

        public override void Update(double currentTime, float deltaTime)
        {
            // Capping the counter at 3 keeps it from growing while the mouse is idle.
            if (m_FramesSinceLastUpdate < 3)
                m_FramesSinceLastUpdate++;

            if (DecalPainterInteractionMode.Camera != null)
            {
                int mouseX = m_MouseX;
                // The initial -1 means the mouse has not moved yet, so no preview appears before
                // the first move.
                if (mouseX >= 0)
                {
                    int mouseY = m_MouseY;
                    if (mouseY >= 0)
                    {
                        // After a refresh resets the counter to 0, it reads 1, 2 and then 3 on
                        // later calls, so the next refresh can happen on the third Update at the
                        // earliest.
                        if (m_FramesSinceLastUpdate >= 3
                            && m_Update)
                        {
                            Ray mouseRay = DecalPainterInteractionMode.Camera.WindowPointToRay(mouseX, mouseY);

                            MPaintedDecalManager.Instance.ShowPreviewDecal(mouseRay);
                            m_FramesSinceLastUpdate = 0;
                            m_Update = false;
                        }
                    }
                }
            }
        }

        public float RotationStepSize
        {
            get
            {
                return m_RotationStepSize;
            }
            set
            {
                m_RotationStepSize = value;
            }
        }

        public float ScaleStepSize
        {
            get
            {
                return m_ScaleStepSize;
            }
            set
            {
                m_ScaleStepSize = value;
            }
        }

        /// <summary>
        /// Defaults for the amount applied per key press.
        /// </summary>
        private float m_RotationStepSize = 5f;

        private float m_ScaleStepSize = 1f;

        private int m_MouseX = -1;

        private int m_MouseY = -1;

        private int m_FramesSinceLastUpdate = 0;

        /// <summary>
        /// Dirty flag set by key and mouse input and cleared once Update has refreshed the preview.
        /// </summary>
        private bool m_Update = false;

    }
}
