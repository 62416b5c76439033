using System;
using System.Windows.Forms;
using System.Drawing;
using AlnoTix;

namespace EoCPlugin
{
    public abstract class TerrainInteractionMode : LookInteractionMode
    {
        protected string m_Name;
        protected Image m_Icon;
        protected BaseTerrainIModeParameters m_Parameters;

        protected bool m_CommandStarted;

        public MTerrainManager TerrainManager
        { 
            get { return MTerrainManager.Instance; }
        }

        /// <summary>
        /// The parameter set for this InteractionMode
        /// </summary>
        override public object Options
        {
            get { return m_Parameters; }
        }

        /// <summary>
        /// User-friendly name
        /// </summary>
        override public string Name
        {
            get { return m_Name; }
        }

        /// <summary>
        /// User-friendly icon
        /// </summary>
        override public Image Icon
        {
            get { return m_Icon; }
        }

        public override bool Activate()
        {
            base.Activate();
            Parameters.ActivateCursor();
            m_CommandStarted = false;

            return true;
        }

        public override bool Deactivate()
        {
            base.Deactivate();
            // Detaches the brush from the terrain manager before the cursor is turned off.
            SetParametersActive(false);
            Parameters.DeactivateCursor();

            m_CommandStarted = false;

            return true;
        }

        public override void KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == ControlScheme.IncreaseRadius)
            {
                Parameters.IncreaseRadius();
                // Redraws the cursor at the new radius; a key event carries no mouse position, so
                // -1 is passed for both coordinates.
                UpdateCursor(-1, -1);
            }
            else if (e.KeyCode == ControlScheme.DecreaseRadius)
            {
                Parameters.DecreaseRadius();
                UpdateCursor(-1, -1);
            }
            else if (e.KeyCode == Keys.ShiftKey)
            {
                InteractionModeService s =
                    (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                if (s != null)
                {
                    IInteractionMode curMode = s.CurrentInteractionMode;
                    // If smoothing is already the current mode, the flag is left as it is: false
                    // when smoothing was picked without Shift, so that releasing Shift does not
                    // switch to the previous mode, and true while a held Shift repeats its KeyDown
                    // in the smoothing mode it switched to.
                    if (curMode != null && curMode.Name.Equals("Smooth terrain"))
                    {
                    }
                    else
                    {
                        // Activating "Smooth terrain" makes it the current mode where there is
                        // one. Only then does the matching KeyUp return to the mode that was
                        // active before it.
                        s.Activate("Smooth terrain");
                        s_ShiftSmooth = s.CurrentInteractionMode != curMode;
                    }
                }
            }
            else
            {
                base.KeyDown(sender, e);
            }
        }

        /// <summary>
        /// KeyUp event-handler override
        /// </summary>
        /// <param name="sender">The originator</param>
        /// <param name="e">KeyEventArgs</param>
        public override void KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.ShiftKey)
            {
                InteractionModeService s =
                    (InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService));
                // Only a switch made by Shift is undone, and the flag is cleared so that a
                // repeated KeyUp does nothing.
                if (s != null && s_ShiftSmooth)
                {
                    s.ActivatePreviousInteractionMode();
                    s_ShiftSmooth = false;
                }
            }
            else
            {
                base.KeyUp(sender, e);
            }
        }

        /// <summary>
        /// MouseUp event-handler override
        /// </summary>
        /// <param name="sender">The originator</param>
        /// <param name="e">MouseEventArgs</param>
        public override void MouseUp(object sender, MouseEventArgs e)
        {
            // Only editable terrain is marked as changed. A missing pick or a read-only target is
            // skipped, but the brush is still turned off.
            if (Parameters.PickResult != null &&
                    Parameters.PickResult.TargetObject != null &&
                    Parameters.PickResult.TargetObject.CanEdit())
            {
                // This must run before SetParametersActive(false) below, because that call sets
                // PickResult to null.
                Parameters.PickResult.TargetObject.NotifyPropertyChanged("terrainData");
            }

            SetParametersActive(false);

            base.MouseUp(sender, e);
        }

        /// <summary>
        /// MouseMove event-handler override
        /// </summary>
        /// <param name="sender">The originator</param>
        /// <param name="e">MouseEventArgs</param>
        public override void MouseMove(object sender, MouseEventArgs e)
        {
            // Moves made with the pan button are not forwarded to the base class, so panning never
            // moves the brush.
            if (e.Button != ControlScheme.PanButton)
            {
                base.MouseMove(sender, e);
            }

        }

        protected BaseTerrainIModeParameters Parameters
        {
            get { return m_Parameters; }
        }

        protected TerrainInteractionMode(object senderToListenTo, BaseTerrainIModeParameters parameters)
            : base(senderToListenTo)
        {
            m_Parameters = parameters;
        }

        /// <summary>
        /// Tell the cursor to update itself
        /// </summary>
        /// <param name="x">x-coordinate of the cursor on screen</param>
        /// <param name="y">y-coordinate of the cursor on screen</param>
        protected void UpdateCursor(int x, int y)
        {
            Parameters.UpdateCursor(x, y);
        }

        protected virtual void SetParametersActive(bool active)
        {
            if (active)
            {
                // The manager reads the brush settings through IModeParameters, so the flag and
                // the registration change together.
                m_Parameters.Active = true;
                TerrainManager.IModeParameters = m_Parameters;
            }
            else
            {
                m_Parameters.Active = false;
                TerrainManager.IModeParameters = null;
                // Clearing the pick means a later MouseUp will not notify stale terrain.
                m_Parameters.PickResult = null;
            }
        }

        /// <summary>
        /// Static so that every terrain mode sees the same flag. Shift activates a different mode
        /// object, and that object receives the KeyUp, so it must know the switch came from Shift.
        /// </summary>
        private static bool s_ShiftSmooth = false;
    }
}
