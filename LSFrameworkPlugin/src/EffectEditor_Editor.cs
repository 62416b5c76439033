/*
 * Owns one effect instance created from an EffectResource and keeps an editor-side play state and
 * component list in step with it. Initialize and ChangeEffectResource both create the instance and
 * then call Update(0), whose first pass loads the resource settings and builds the components.
 * Later Update calls restart a playing effect each time it reports Ended, so the preview loops.
 * Playback needs PreviewPanel because starting uses the panel's Scene. Save and SaveAs write the
 * instance back into a resource through ResourceManager, and Shutdown detaches the panel before
 * destroying the instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;
using System.IO;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using BelraLor;

namespace DortaLor
{
    public partial class Effect : IDisposable
    {
        #region Events
        public event EventHandler OnEffectChanged;
        protected void raise_OnEffectChanged(object sender, EventArgs e)
        {
            var eh = OnEffectChanged;
            if (eh != null)
            {
                eh(sender, e);
            }
        }

        #endregion

        #region Members
        private EffectResource m_EffectResource;
        private unsafe fx.Effect* m_Effect = null;

        /// <summary>
        /// Filled by InitializeComponents; while it is empty, Update treats an Unloaded effect as
        /// needing a load.
        /// </summary>
        private List<Component> m_Components = new List<Component>();
        public List<Component> Components { get { return m_Components; } }

        /// <summary>
        /// None until a command or RefreshEffectState runs, so IsPlaying, IsPaused and IsStopped
        /// are all false for a fresh effect.
        /// </summary>
        private EffectState m_EffectState = EffectState.None;
        private EffectEditorPreviewer m_PreviewPanel;
        #endregion

        #region Methods

        #region Effect Management
        public bool IsPlaying
        {
            get
            {
                return m_EffectState == EffectState.Playing;
            }
        }
        public bool IsPaused
        {
            get
            {
                return m_EffectState == EffectState.Paused;
            }
        }
        public bool IsStopped
        {
            get
            {
                return m_EffectState == EffectState.Stopped;
            }
        }
        public unsafe float EffectDuration
        {
            get
            {
                // Returns -1 as a marker when there is no effect instance.
                return m_Effect != null? fx.Globals.Effect_GetDuration(m_Effect) : -1.0f;
            }
        }
        public unsafe float CurrentPlayingTime
        {
            get
            {
                return m_Effect != null? fx.Globals.Effect_GetCurrentPlayingTime(m_Effect, ((byte)(Convert.ToByte(true)))) : 0.0f;
            }
            set
            {
                if (m_Effect != null)
                    fx.Globals.Effect_SetCurrentPlayingTime(m_Effect, value);
            }
        }

        public EffectEditorPreviewer PreviewPanel
        {
            get
            {
                return m_PreviewPanel;
            }
            set
            {
                // Only a different panel is stored; this setter does not attach or detach
                // anything.
                if (value != m_PreviewPanel)
                {
                    m_PreviewPanel = value;
                }
            }
        }

        public EffectResource EffectResource
        {
            get
            {
                return m_EffectResource;
            }
        }

        public unsafe fx.Effect* GetFxEffect()
        {
            return m_Effect;
        }

        public unsafe void Play()
        {
            if (m_Effect != null)
            {
                EffectEditorPreviewer panel = m_PreviewPanel;
                // Without a panel there is no Scene to start in, so the call does nothing and the
                // state stays as it was.
                if (panel != null) 
                {
                    m_EffectState = EffectState.Playing;

                    fx.Globals.Effect_start(LSFrameworkInstances.GlobalTimer, m_Effect, panel.Scene);
                }
            }
        }
        public unsafe void Stop()
        {
            if (m_Effect != null)
            {
                // The state becomes Stopped even if the effect was never started.
                m_EffectState = EffectState.Stopped;
                fx.Globals.Effect_stop(LSFrameworkInstances.GlobalTimer, m_Effect);
            }
        }
        public unsafe void Pause()
        {
            // Pauses only an effect whose PlayingFxEffect flag is set; otherwise both the state
            // and the effect are left unchanged.
            if (m_Effect != null && ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.PlayingFxEffect))
            {
                m_EffectState = EffectState.Paused;
                fx.Globals.Effect_pause(LSFrameworkInstances.GlobalTimer, m_Effect);
            }
        }
        public unsafe void Advance()
        {
            if (m_Effect!=null)
            {
                fx.Globals.Effect_AdvancePhase(m_Effect, Convert.ToByte(true));
            }
        }

        #endregion

        #region IUpdatable
        public unsafe void Update(float deltaTime)
        {
            // Loading requires the Unloaded flag and an empty component list, so once
            // InitializeComponents has added components, later calls skip this block.
            if(m_Effect!=null && ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.Unloaded)
                && m_Components.Count == 0)
            {
                // load stuff
                ls.EffectResource* resource = (ls.EffectResource*)m_EffectResource.GetResource();

                // load all settings
                fx.Globals.Effect_load(m_Effect, resource);
                ApplyEffectParameters();
                InitializeComponents();

                // OnEffectChanged fires only when the load produced at least one component: 3
                // components raise it once, and 0 raise nothing.
                if(m_Components.Count > 0)
                    GenerateEffectChangedEvent();
            }
            // While the editor state is Playing, an effect flagged Ended is restarted and started
            // again in the panel's scene, which makes the preview loop. The state stays Playing
            // throughout.
            if (m_EffectState == Effect.EffectState.Playing)
            {
                if (m_Effect != null && PreviewPanel != null && ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.Ended))
                {
                    fx.Globals.Effect_restart(m_Effect);

                    fx.Globals.Effect_start(LSFrameworkInstances.GlobalTimer, m_Effect, PreviewPanel.Scene);
                }
            }
        }
        
        #endregion

        #region File I/O Methods
        public unsafe void Save()
        {
            if (m_Effect != null && m_EffectResource != null)
            {
                var resource = (ls.EffectResource*)m_EffectResource.GetResource();
                fx.Globals.Effect_save(m_Effect, resource);

                // The resource is marked dirty after the effect is written into it and before the
                // manager save is requested.
                m_EffectResource.Dirty = true;
                ResourceManager.Instance.Save();
            }
        }
        public unsafe void SaveAs(string newResourceName)
        {
            // Ignores the call when the name is null or empty, or when no effect or resource
            // exists.
            if (m_Effect != null && m_EffectResource != null 
                && !string.IsNullOrEmpty(newResourceName))
            {
                // The effect is written into the renamed clone rather than into the current
                // resource.
                EffectResource clone = (EffectResource)m_EffectResource.Clone(true);
                ((Resource)(clone)).Name = newResourceName;

                var resource = (ls.EffectResource*)clone.GetResource();
                fx.Globals.Effect_save(m_Effect, resource);
                ResourceManager.Instance.Save();
                
                // After saving, the manager is told that resources changed and the effect is
                // rebuilt from the clone, so later Save calls write to the new resource.
                ResourceManager.Instance.FlagResourcesUpdated();

                ChangeEffectResource(clone);
            }
        }
        #endregion

        #region Internal effect state Management (for single effect component)

        #endregion

        #region Components management
        public unsafe void RefreshEffectParameters()
        {
            // Reloads the effect from its resource and then calls InitializeComponents. Unlike
            // Update, it runs whether or not components already exist.
            ls.Resource* resource = m_EffectResource.GetResource();
            fx.Globals.Effect_InternalLoading(m_Effect, (ls.EffectResource*)resource);

            InitializeComponents();
        }
        /// <summary>
        /// Reads the live flags in priority order: Ended gives Stopped, otherwise PlayingFxEffect
        /// gives Playing, and anything else gives Paused, so it never yields None.
        /// </summary>
        public unsafe void RefreshEffectState()
        {
            if(ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.Ended))
            {
                m_EffectState = EffectState.Stopped;
            }
            else
            {
                if(ls.Globals.Effect_Check(m_Effect, fx.Effect.InstanceComponentFlags.PlayingFxEffect))
                {
                    m_EffectState = EffectState.Playing;
                }
                else
                {
                    m_EffectState = EffectState.Paused;
                }
            }
        }


        #endregion

        #endregion

        #region Private

        private void OnDispose()
        {
            Shutdown();
        }

        private void Initialize(EffectResource effectResource)
        {
            m_EffectResource = effectResource;

            InitializeEffect(effectResource);

            // Update(0) performs the first load at once instead of waiting for the update loop;
            // with the state still None, no restart is attempted.
            Update(0);
        }

        private unsafe void Shutdown()
        {
            // The panel is detached first so it drops its own effect pointer before this instance
            // is destroyed. Components are cleared before the destroy, and the pointer is reset to
            // null so a second Shutdown does nothing.
            var previewPanel = m_PreviewPanel;
            if (previewPanel != null)
            {
                previewPanel.Detach();
            }

            var effect = m_Effect;
            if (effect != null)
            {
                fx.Globals.Effect_clearComponents(effect);

                // release 
                fx.Globals.Effect_Destroy(m_Effect);
                m_Effect = (fx.Effect*)0;
            }
        }

        private unsafe void InitializeEffect(EffectResource effectResource)
        {
            var resource = (ls.EffectResource*)(effectResource.GetResource());

            // Creates the instance from the resource; loading of settings and components is left
            // to Update.
            m_Effect = (fx.Effect*)ls.Globals.Effect_create(LSFrameworkInstances.GameComponentClient, resource);
        }

        private void GenerateEffectChangedEvent()
        {
            EventHandler eveHndlr = OnEffectChanged;
            if (eveHndlr != null)
            {
                eveHndlr(this, EventArgs.Empty);
            }
        }

        private enum EffectState
        {
            None,
            Playing,
            Stopped,
            Paused,
        }

        /// <summary>
        /// Only explicit disposal does work; the finalizer branch is empty.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // SuppressFinalize follows the release, since nothing remains for a finalizer to do.
            GC.SuppressFinalize(this);
        }

        private void ChangeEffectResource(EffectResource effectResource)
        {
            // A null resource leaves the current effect untouched.
            if (effectResource != null)
            {
                // The panel is read before Shutdown detaches it, so the same panel can be
                // reattached to the rebuilt effect afterwards.
                var previewPanel = m_PreviewPanel;

                Shutdown();

                m_EffectResource = effectResource;

                InitializeEffect(effectResource);

                Update(0);

                if (previewPanel != null)
                {
                    previewPanel.Attach(this);
                }
            }
        }
        #endregion
    }
}
