/*
 * Previews an effect in the editor preview control by driving play, pause, stop, phase and
 * time-scale calls on its effect pointer. These calls always use the global timer and, when
 * starting, the Scene of the base EditorPreviewer. State is kept in m_EffectState and changed only
 * through SetEffectState, which raises EffectStateChanged on real transitions; IsPlaying, IsPaused
 * and IsStopped simply read it. Every command is a no-op while m_Effect is null, which holds at
 * first and again after Detach.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using BelraLor;

namespace DortaLor
{
    public partial class EffectEditorPreviewer : EditorPreviewer, AlnoTix.IUpdateable
    {
        /// <summary>
        /// Separate from the base class field of the same name, which is private, so each class
        /// guards its own release independently.
        /// </summary>
        bool m_Disposed = false;

        #region Members
        private EffectResource m_EffectResource;
        private unsafe ls.EffectResource* m_TempResource = null;
        private unsafe fx.Effect* m_Effect = null;
        
        /// <summary>
        /// Starts as Stopped, so a first SetEffectState(Stopped), as in UnloadEffect, raises no
        /// event.
        /// </summary>
        private eEffectState m_EffectState = eEffectState.Stopped;
        private bool m_AllowEmitterRotation;
        private float m_EmitterRotationVelocity;
        private float m_EmitterRotationRadius;
        private bool m_IsEffectLoaded = false;
        /// <summary>
        /// Set back to 0 when AllowEmitterRotation is turned off.
        /// </summary>
        private float m_EmitterPosition = 0.0f;
        /// <summary>
        /// Kept even while no effect exists; the setter forwards it to the effect only when one is
        /// present.
        /// </summary>
        private float m_PlayingSpeed = 1.0f;
        #endregion

        public EffectEditorPreviewer(string name) : base(name)
        {
        }

        #region Methods
        #region Effect Management
        public unsafe void Play()
        {
            if (m_Effect != null)
            {
                fx.Globals.Effect_start(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect, Scene);
                SetEffectState(eEffectState.Playing);
            }
        }
        public unsafe void Stop()
        {
            if (m_Effect != null)
            {
                // From Paused, the effect is started and unpaused before Effect_stop runs; from
                // Playing, it is stopped directly. Either way the state ends as Stopped.
                if (fx.Globals.Effect_IsPaused(m_Effect))
                {
                    fx.Globals.Effect_start(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect, Scene);
                    fx.Globals.Effect_Unpause(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect);
                }

                fx.Globals.Effect_stop(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect);
                SetEffectState(eEffectState.Stopped);
            }
        }
        /// <summary>
        /// Unlike Stop, this only unpauses and records Stopped, without calling Effect_stop.
        /// </summary>
        public unsafe void ForceStop()
        {
            if (m_Effect != null)
            {
                fx.Globals.Effect_Unpause(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect);
                SetEffectState(eEffectState.Stopped);
            }
        }
        public unsafe void Pause()
        {
            if (m_Effect != null)
            {
                fx.Globals.Effect_pause(LSFrameworkInstances.GlobalTimer, (fx.Effect*)m_Effect);
                SetEffectState(eEffectState.Paused);
            }
        }

        public unsafe void NextPhase()
        {
            if (m_Effect!=null)
            {
                // Convert.ToByte(true) passes the flag as the byte 1.
                fx.Globals.Effect_AdvancePhase(m_Effect, Convert.ToByte(true));
            }
        }

        public unsafe float PlayingSpeed
        {
            get
            {
                return m_PlayingSpeed;
            }
            set
            {
                // An equal value returns early, so neither the time-scale call nor
                // EffectPlayingSpeedChanged fires; setting 1.0 on a fresh preview does nothing.
                if (m_PlayingSpeed != value)
                {
                    m_PlayingSpeed = value;
                    if (m_Effect != null)
                        fx.Globals.Effect_SetTimeScale(m_Effect, value);
                    raise_EffectPlayingSpeedChanged(this, EventArgs.Empty);
                }
            }
        }

        public bool IsPlaying
        {
            get
            {
                return m_EffectState == eEffectState.Playing;
            }
        }
        public bool IsPaused
        {
            get
            {
                return m_EffectState == eEffectState.Paused;
            }
        }
        public bool IsStopped
        {
            get
            {
                return m_EffectState == eEffectState.Stopped;
            }
        }

        /// <summary>
        /// Reads 0 whenever the state is Stopped or no effect is present. The setter is ignored in
        /// those cases, so seeking only works during play or pause.
        /// </summary>
        public unsafe float CurrentPlayingTime
        {
            get
            {
                if (IsPlaying || IsPaused)
                    if (m_Effect != null)
                        return fx.Globals.Effect_GetCurrentPlayingTime(m_Effect, Convert.ToByte(true));
                return 0.0f;
            }
            set
            {
                if (IsPlaying || IsPaused)
                    if (m_Effect != null)
                        fx.Globals.Effect_SetCurrentPlayingTime(m_Effect, value);
            }
        }

        public bool AllowEmitterRotation
        {
            get
            {
                return m_AllowEmitterRotation;
            }
            set
            {
                m_AllowEmitterRotation = value;
                // Turning rotation off also resets the emitter position to 0; turning it on leaves
                // the position as it was.
                if (!value)
                    m_EmitterPosition = 0.0f;
            }
        }
        public float EmitterRotationVelocity
        {
            get
            {
                return m_EmitterRotationVelocity;
            }
            set
            {
                m_EmitterRotationVelocity = value;
            }
        }
        public float EmitterRotationRadius
        {
            get
            {
                return m_EmitterRotationRadius;
            }
            set
            {
                m_EmitterRotationRadius = value;
            }
        }

        /// <summary>
        /// Marks the state Stopped first, raising EffectStateChanged if it was not already Stopped,
        /// and only then releases resources.
        /// </summary>
        public void UnloadEffect()
        {
            SetEffectState(eEffectState.Stopped);
            ReleaseResources();
        }

        /// <summary>
        /// Clears the effect's components and drops the pointer without destroying the effect;
        /// Effect.Shutdown calls this before it destroys its own effect.
        /// </summary>
        public unsafe void Detach()
        {
            fx.Effect* effect = m_Effect;
            if (effect != null)
            {
                fx.Globals.Effect_clearComponents(effect);
                m_Effect = (fx.Effect*)0;
            }
        }
        #endregion
        #endregion

        #region Events
        public event EventHandler EffectStateChanged;
        protected void raise_EffectStateChanged(object sender, EventArgs e)
        {
            // The handler is copied to a local before the null check, so a subscriber removed
            // between the check and the call cannot cause a null invocation.
            EventHandler eh = this.EffectStateChanged;
            if (eh != null)
            {
                eh(sender, e);
            }
        }

        public event EventHandler EffectUpdate;
        protected void raise_EffectUpdate(object sender, EventArgs e)
        {
            EventHandler eh = this.EffectUpdate;
            if (eh != null)
            {
                eh(sender, e);
            }
        }

        public event EventHandler EffectPlayingSpeedChanged;
        protected void raise_EffectPlayingSpeedChanged(object sender, EventArgs e)
        {
            EventHandler eh = this.EffectPlayingSpeedChanged;
            if (eh != null)
            {
                eh(sender, e);
            }
        }
        #endregion

        #region UpdateableComponent

        #endregion

        #region Methods
        private enum eEffectState
        {
            Playing,
            Paused,
            Stopped,
        }
        #endregion

        #region Dispose

        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Explicit disposal releases this class's resources once through its own
                    // guard. base.Dispose(true) then runs the EditorPreviewer teardown, so the
                    // derived resources are released first.
                    OnDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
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

        /// <summary>
        /// Raises EffectStateChanged only on an actual change, so two Stop calls in a row raise it
        /// once.
        /// </summary>
        private void SetEffectState(eEffectState state)
        {
            if (state != m_EffectState)
            {
                m_EffectState = state;
                raise_EffectStateChanged(this, new EventArgs());
            }
        }
        #endregion
    }
}
