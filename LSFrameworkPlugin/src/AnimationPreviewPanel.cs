/*
 * Hosts a render frame that previews a native visual and its animations and transitions, with a
 * toolbar, a speed slider and a play/pause icon for controlling playback and the camera. The event
 * handlers mostly change private flags and player fields rather than drawing anything; camera,
 * wireframe and skeleton changes go through helper calls. Pause state is shared by the slider, the
 * two speed labels and TogglePaused. Each of these routes ends in SetPlayButtonIcon, so the icon
 * stays in step with the flags. PlayTransition sets the player to transition mode and requests a
 * restart, but only when a native visual is active.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.XPath;
using AlnoTix;

namespace DortaLor
{
    public partial class AnimationPreviewPanel : RenderFrame, IUpdateable
	{
        #region constructor/destructor
        public AnimationsDialog m_AnimationsDialog;

        public void SetParent(AnimationsDialog animationsDialog)
        {
            // Stores the dialog reference in a public field and does nothing else, so the dialog
            // can also be replaced or read directly.
            m_AnimationsDialog = animationsDialog;
        }

        public void ClearScene()
        {
            // Both visuals are removed before the zero-argument update, so that update runs
            // against an empty scene.
            this.RemoveActiveVisual();
            this.RemoveGridVisual();
            this.Update(0, 0);
        }

        public void SetActive(bool active)
        {
            // Only switches the clock flag on or off; the player clock values are left as they
            // are, so turning it back on resumes from the same time.
            m_UpdateClock = active;
        }

        public unsafe ls.Visual* GetActiveVisual()
        {
            return m_ActiveVisual;
        }

        public unsafe void PlayTransition(Transition transition)
        {
            // The duration is reset even when no visual is active; in that case the transition is
            // ignored and the rest of the player state stays unchanged.
            m_PlayerDuration = 0;
            if ((IntPtr)0 != (IntPtr)m_ActiveVisual)
            {
                m_PlayerType = EPlayerType.TRANSITION;
                m_PlayerCurrentTransition = transition;
                // Clearing the animation name means the restart that is requested next plays the
                // transition rather than a leftover single animation.
                m_PlayerCurrentAnimation = null;
                m_PlayerRestartRequested = true;
                m_TransitionStart = 0.0;
            }
        }

        public void SetCrossDuration(float duration)
        {
            m_CrossDuration = duration;
        }

        public void SetTransitionTypeUsage(ETransitionTypeUsage transitionTypeUsage)
        {
            m_TransitionTypeUsage = transitionTypeUsage;
        }

        public void TogglePaused()
        {
            // Reuses the label click handler; it never reads its arguments, so passing null is
            // enough.
            OnSpeedClicked(null, null);
        }

        public unsafe void RebuildNativeTransitionGrid()
        {
            // Each link (resource, its transition grid, the native visual) is checked for null, so
            // calling this before a visual is loaded does nothing.
            VisualResource visual = m_VisualResource;
            if (visual != null)
            {
                TransitionGrid transitions = visual.Transitions;
                if (transitions != null)
                {
                    ls.Visual* activeVisual = m_ActiveVisual;
                    if (activeVisual != null)
                    {
                        transitions.RebuildNativeTransitionGrid(activeVisual);
                    }
                }
            }
        }

		#endregion

        #region events

        public event CustomVisualChangeEventHandler OnCustomVisualChange;

        protected void RaiseOnCustomVisualChange()
        {
            // Raised with no arguments; nothing happens when no handler is attached.
            if (OnCustomVisualChange != null)
                OnCustomVisualChange();
        }

        #endregion

        private float m_CameraAngleX;
        private float m_CameraAngleY;
        private float m_CameraRadius;
        private float m_CameraFar;
        private float m_VisualRotation;
        private BelraLor.Vector3 m_CameraOffset;

        private VisualResource m_VisualResource;
        /// <summary>
        /// Cleared only through ClearInitialVisualResource.
        /// </summary>
        private VisualResource m_InitialVisualResource;
        private unsafe ls.Visual* m_ActiveVisual;
        private unsafe ls.Visual* m_GridVisual;
        private unsafe ls.Visual* m_SkeletonVisual;
        /// <summary>
        /// Raw native pointers have no automatic cleanup; Dispose hands their release to
        /// ReleaseNativeResources.
        /// </summary>
        private unsafe AnimationPreviewPanelEventHandler* m_EventHandler;

        private ToolStrip m_ToolStrip;
        private ToolStripButton m_TSBtnWireFrame;
        private ToolStripButton m_TSBtnContinuous;
        private ToolStripButton m_TSBtnBlend;
        private ToolStripButton m_TSBtnReset;
        private ToolStripButton m_TSBtnRotate;
        private ToolStripButton m_TSBtnShowSkeleton;
        private ToolStripButton m_TSBtnRotateLeft;
        private ToolStripButton m_TSBtnRotateRight;
        private ToolStripButton m_TSBtnRecenter;
        private ToolStripButton m_TSBtnLoadVisual;

        private Panel m_Panel;
        private Label m_SLSpeedLabel;
        private Label m_SLSpeedLabel2;
        private TrackBar m_SLSpeed;

		/// <summary> 
		/// Required designer variable.
		/// </summary>

        private Label m_InfoLabel;

		private System.ComponentModel.Container components = null;

        private Point m_PreviousMouseLocation = new Point(0, 0);

		private EAnimationPreviewMode m_ViewMode;

        private bool m_WireFrame = false;
        private bool m_Continuous = false;
        private bool m_Rotate = false;
        private bool m_ShowSkeleton = false;
        private bool m_RotateLeft = false;
        private bool m_RotateRight = false;
        private bool m_UseBlend = false;
        private bool m_UseReset = false;
        /// <summary>
        /// Spawn-time usage is the default until SetTransitionTypeUsage changes it.
        /// </summary>
        private ETransitionTypeUsage m_TransitionTypeUsage = ETransitionTypeUsage.ON_SPAWN;
        private float m_CrossDuration = 1.0f;

        private bool m_UpdateClock = false;
        private double m_PlayerClock = 0;
        private double m_PlayerClockStarted = 0.0f;
        private bool m_PlayerRestartRequested = false;
        private string m_PlayerCurrentAnimation = null;
        /// <summary>
        /// Stored as a multiplier where 1.0 is normal speed; the slider shows it times 100.
        /// </summary>
        private float m_PlayerSpeed = 1.0f;
        private double m_PlayerDuration = 0;
        private bool m_PlayerLoops = false;
        private bool m_PlayerPaused = false;
        private Transition m_PlayerCurrentTransition;
        /// <summary>
        /// PlayTransition resets this to 0.0 whenever it takes effect.
        /// </summary>
        private double m_TransitionStart = 0;
        private EPlayerType m_PlayerType = EPlayerType.DONT_CARE;

        public void ClearInitialVisualResource()
        {
            m_InitialVisualResource = null;
        }

        private void InitializePanel()
        {
            // With HideOnClose set, closing the panel keeps the instance and its native resources
            // alive.
            this.HideOnClose = true;

            this.Name = "AnimationPreviewPanel";
            this.Text = "Preview";
            this.Size = new Size(400, 400);

            components = new System.ComponentModel.Container();

            m_InfoLabel = new Label();
            m_InfoLabel.Text = "Object Info";
            m_InfoLabel.Height = 15;
            m_InfoLabel.BackColor = System.Drawing.Color.DimGray;
            this.Controls.Add(m_InfoLabel);
            m_InfoLabel.Dock = DockStyle.Top;

            this.m_Panel = new Panel();
            m_SLSpeed = new TrackBar();
            m_Panel.Controls.Add(m_SLSpeed);
            m_SLSpeed.Dock = DockStyle.Top;
            m_SLSpeed.Minimum = 0;
            // The slider range 0 to 200 maps to speeds 0.0 to 2.0 through OnSpeedChanged; a value
            // of 0 also counts as paused.
            m_SLSpeed.Maximum = 200;
            m_SLSpeed.Value = 100;
            m_SLSpeed.TickFrequency = 10;
            m_SLSpeed.Text = "Speed 1";
            m_SLSpeed.BackColor = System.Drawing.Color.DimGray;

            // The handler is attached only after Value is set to 100, so building the panel does
            // not fire OnSpeedChanged.
            m_SLSpeed.ValueChanged += new EventHandler(this.OnSpeedChanged);

            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", asm);

            m_SLSpeedLabel = new Label();
            m_Panel.Controls.Add(m_SLSpeedLabel);
            m_SLSpeedLabel.Dock = DockStyle.Left;
            m_SLSpeedLabel.Text = "Speed ";
            m_SLSpeedLabel.BackColor = System.Drawing.Color.DimGray;
            m_SLSpeedLabel.ForeColor = System.Drawing.Color.White;
            m_SLSpeedLabel.MinimumSize = new System.Drawing.Size(45, 20);
            m_SLSpeedLabel.MaximumSize = new System.Drawing.Size(100, 30);
            m_SLSpeedLabel.Size = new System.Drawing.Size(45, 22);

            // Clicking either the text label or the icon label toggles pause.
            m_SLSpeedLabel.MouseClick += new MouseEventHandler(OnSpeedClicked);

            m_SLSpeedLabel2 = new Label();
            m_Panel.Controls.Add(m_SLSpeedLabel2);
            m_SLSpeedLabel2.Dock = DockStyle.Left;
            m_SLSpeedLabel2.Image = (System.Drawing.Bitmap)rm.GetObject("Play-Pause");
            m_SLSpeedLabel2.BackColor = System.Drawing.Color.DimGray;
            m_SLSpeedLabel2.ForeColor = System.Drawing.Color.White;
            m_SLSpeedLabel2.MinimumSize = new System.Drawing.Size(45, 20);
            m_SLSpeedLabel2.MaximumSize = new System.Drawing.Size(100, 30);
            m_SLSpeedLabel2.Size = new System.Drawing.Size(22, 22);

            m_SLSpeedLabel2.MouseClick += new MouseEventHandler(OnSpeedClicked);

            // Replaces the image just assigned with the one that matches the current pause,
            // continuous and reset flags.
            SetPlayButtonIcon();

            this.Controls.Add(m_Panel);
            m_Panel.Dock = DockStyle.Bottom;
            m_Panel.BackColor = System.Drawing.Color.DimGray;
            m_Panel.Size = new System.Drawing.Size(200, 28);

            m_ToolStrip = new ToolStrip();
            this.Controls.Add(m_ToolStrip);
            m_ToolStrip.Dock = DockStyle.Top;

            m_TSBtnRotateLeft = new ToolStripButton("<<");
            // Press-and-hold rotation: MouseDown starts it, and both MouseUp and MouseLeave stop
            // it, so the rotation also ends when the pointer is released outside the button.
            m_TSBtnRotateLeft.MouseDown += new MouseEventHandler(this.OnRotateLeft);
            m_TSBtnRotateLeft.MouseUp += new MouseEventHandler(this.OnStopRotate);
            m_TSBtnRotateLeft.MouseLeave += new EventHandler(this.OnRotateLeave);
            m_ToolStrip.Items.Add(m_TSBtnRotateLeft);

            m_TSBtnRotate = new ToolStripButton("Rotate");
            m_TSBtnRotate.Click += new EventHandler(this.OnRotateClick);
            // With CheckOnClick the button's checked state flips before Click fires; handlers that
            // read Checked see the new state.
            m_TSBtnRotate.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnRotate);

            m_TSBtnRotateRight = new ToolStripButton(">>");
            m_TSBtnRotateRight.MouseDown += new MouseEventHandler(this.OnRotateRight);
            m_TSBtnRotateRight.MouseUp += new MouseEventHandler(this.OnStopRotate); 
            m_TSBtnRotateRight.MouseLeave += new EventHandler(this.OnRotateLeave);
            m_ToolStrip.Items.Add(m_TSBtnRotateRight);

            m_TSBtnShowSkeleton = new ToolStripButton("Show skeleton");
            m_TSBtnShowSkeleton.Click += new EventHandler(this.OnShowSkeletonClick);
            m_TSBtnShowSkeleton.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnShowSkeleton);

            m_TSBtnRecenter = new ToolStripButton("Re-center");
            m_TSBtnRecenter.Click += new EventHandler(this.OnRecenterClick);
            // Re-center is a one-shot action, so it has no checked state.
            m_TSBtnRecenter.CheckOnClick = false;
            m_ToolStrip.Items.Add(m_TSBtnRecenter);

            m_TSBtnWireFrame = new ToolStripButton("WireFrame");
            m_TSBtnWireFrame.Click += new EventHandler(this.OnWireFrameClick);
            m_TSBtnWireFrame.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnWireFrame);

            m_TSBtnContinuous = new ToolStripButton("Continuous");
            m_TSBtnContinuous.Click += new EventHandler(this.OnContinuousClick);
            m_TSBtnContinuous.CheckOnClick = true;
            m_ToolStrip.Items.Add(m_TSBtnContinuous);

            m_TSBtnReset = new ToolStripButton("Reset");
            m_TSBtnReset.Click += new EventHandler(this.OnResetClick);
            m_TSBtnReset.CheckOnClick = true;
            // The button starts checked, while m_UseReset keeps its false default until the first
            // click syncs it from Checked.
            m_TSBtnReset.Checked = true;
            m_ToolStrip.Items.Add(m_TSBtnReset);

            m_TSBtnLoadVisual = new ToolStripButton("Visual Picked");
            m_TSBtnLoadVisual.Click += new EventHandler(this.OnLoadVisualClick);
            m_ToolStrip.Items.Add(m_TSBtnLoadVisual);

        }

        private unsafe ls.Visual* LoadVisual(ls.Path* path)
		{
			ls.ResourceManager* resourceManager = LSFrameworkInstances.GetResourceManager();

			// A load of the path is requested first. Dependencies are then looked up by the path's
			// type, not by the path itself.
			resourceManager->requestLoad(path, path->type());

			ls.ResourceDependencies* deps = resourceManager->getDependencies(path->type());

			if (deps != null)
			{
				if (0 < deps->count())
				{
					ls.VisualTemplate** t = deps->get(0);
					// Follows only the first dependency and recurses on its path name. Each level
					// requests another load and keeps descending for as long as dependencies are
					// found.
					return LoadVisual(ls.Path.fromn(t[0]->m_PathName));
				}
			}
			return null;
		}

        private void OnSpeedClicked(object sender, MouseEventArgs e)
        {
            // Toggles pause and then writes the slider. Setting Value fires OnSpeedChanged, which
            // works out pause again from the value. Example: unpausing with m_PlayerSpeed 1.0 sets
            // the slider to 100, and OnSpeedChanged then sets paused to false and the speed to
            // 1.0. If m_PlayerSpeed is 0, unpausing writes 0 and OnSpeedChanged pauses again. If
            // the slider already holds that value, no ValueChanged event fires.
            m_PlayerPaused = !m_PlayerPaused;
            SetPlayButtonIcon();
            float speed = m_PlayerPaused ? 0.0f : m_PlayerSpeed;
            m_SLSpeed.Value = (int)(speed * 100.0);
        }

        private void OnRecenterClick(object sender, EventArgs e)
        {
            // Only the two angles and the pan offset are reset; the camera radius and far distance
            // keep their current values.
            m_CameraAngleX = 35f;
            m_CameraAngleY = 90f;
            m_CameraOffset = BelraLor.Vector3.Zero;
            this.UpdateCamera();
        }

        private void OnWireFrameClick(object sender, EventArgs e)
        {
            if (m_WireFrame)
                m_WireFrame = false;
            else
                m_WireFrame = true;

            // Applies the toggled flag to the render state; the flag alone changes nothing on
            // screen.
            CheckWireFrame();
        }

        private void OnRotateClick(object sender, EventArgs e)
        {
            // Only the flag changes here; the button's checked state is toggled separately by
            // CheckOnClick, so the two stay in step only while all changes come through this
            // click.
            if (m_Rotate)
                m_Rotate = false;
            else
                m_Rotate = true;

        }

        private void OnShowSkeletonClick(object sender, EventArgs e)
        {
            // Branches on the stored flag rather than the button state; Enable/DisableSkeleton
            // update the flag after changing the skeleton visual.
            if (m_ShowSkeleton)
            {
                this.DisableSkeleton();
            }
            else
            {
                this.EnableSkeleton();
            }
        }

        private void OnContinuousClick(object sender, EventArgs e)
        {
            // Reads the already-toggled Checked state instead of inverting the flag, so it cannot
            // drift from the button.
            m_Continuous = m_TSBtnContinuous.Checked;
            SetPlayButtonIcon();
        }

        private void OnBlendClick(object sender, EventArgs e)
        {
            m_UseBlend = m_TSBtnBlend.Checked;
            SetPlayButtonIcon();
        }

        private void OnResetClick(object sender, EventArgs e)
        {
            m_UseReset = m_TSBtnReset.Checked;
            SetPlayButtonIcon();
        }

        private void OnRotateLeft(object sender, MouseEventArgs e)
        {
            if (m_Rotate)
            {
                // Manual rotation cancels automatic rotation and unchecks its button, so the
                // toolbar matches the flags.
                m_TSBtnRotate.Checked = false;
                m_Rotate = false;
            }
            m_RotateLeft = true;
        }

        private void OnRotateRight(object sender, MouseEventArgs e)
        {
            if (m_Rotate)
            {
                m_TSBtnRotate.Checked = false;
                m_Rotate = false;
            }
            m_RotateRight = true;
        }

        private void OnStopRotate(object sender, MouseEventArgs e)
        {
            m_RotateLeft = false;
            m_RotateRight = false;
        }

        private void OnRotateLeave(object sender, EventArgs e)
        {
            // Leaving the button counts as a release, so rotation does not continue when the
            // pointer is dragged off while held.
            m_RotateLeft = false;
            m_RotateRight = false;
        }

        private void OnSpeedChanged(object sender, EventArgs e)
        {
            // Pause is worked out from the slider alone: 0 means paused and any other value means
            // playing. Example: value 150 leads to unpaused and a speed of 1.5 through the
            // division by 100.
            m_PlayerPaused = m_SLSpeed.Value == 0.0f;
            SetPlayButtonIcon();
            SetAnimationSpeed((float)(m_SLSpeed.Value/100.0));
        }

        private void OnLoadVisualClick(object sender, EventArgs e)
        {
            List<Resource> resources = ResourceManager.Instance.SelectedResources;
            if (resources != null)
            {
                if (resources.Count == 1)
                {
                    // An exact type comparison, so subclasses of VisualResource are rejected.
                    // Nothing happens unless exactly one resource is selected.
                    if (resources[0].GetType() == typeof(VisualResource))
                    {
                        this.SwitchActiveVisual(resources[0]);
                    }
                }
            }
        }

        private void SetPlayButtonIcon()
        {
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();

            // A new resource manager is built on every call. It reads the same
            // "LSFrameworkPlugin.Icons" resources as InitializePanel.
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("LSFrameworkPlugin.Icons", asm);

            // Priority order: paused first, then single-shot playback, then continuous playback
            // without reset, and finally continuous playback with reset.
            if (m_PlayerPaused)
            {
                m_SLSpeedLabel2.Image = (System.Drawing.Bitmap)rm.GetObject("media-pause");
            }
            else if (!m_Continuous)
            {
                m_SLSpeedLabel2.Image = (System.Drawing.Bitmap)rm.GetObject("media-play");
            }
            else if (!m_UseReset)
            {
                m_SLSpeedLabel2.Image = (System.Drawing.Bitmap)rm.GetObject("media-next");
            }
            else
            {
                m_SLSpeedLabel2.Image = (System.Drawing.Bitmap)rm.GetObject("media-play-pause-resume");
            }
        }

        private void DisableSkeleton()
        {
            // The flag is cleared only after the visual is removed.
            this.RemoveSkeletonVisual();
            m_ShowSkeleton = false;
        }

        private void EnableSkeleton()
        {
            this.ActivateSkeletonVisual();
            m_ShowSkeleton = true;
        }

        protected override void RenderScene()
        {
            base.RenderScene();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Native resources are released only on explicit disposal. The finalizer path
                    // skips them and goes straight to the base class.
                    ReleaseNativeResources();
                }
                finally
                {
                    // The finally block makes sure the base class is disposed even if releasing
                    // native resources throws.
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
