/*
 * Previews a visual resource and its animations in a render frame, holding raw engine pointers to
 * the active, grid and skeleton visuals alongside orbit-camera and playback state. A visual is
 * swapped in by first removing the old visual and grid, then storing the new resource, then
 * loading it. The Show properties call into the engine only when their value changes, and the
 * engine is always called before the flag is stored. Playback settings are kept twice: in managed
 * fields, and in the engine through calls on the active visual. Four events with locked add and
 * remove accessors let other components follow offset changes, new animation sets and visual
 * unloading.
 */
namespace DortaLor
{
    using FreeImageAPI;
    using BelraLor;
    using LSFrameworkPluginCSharp;
    using AlnoTix;
    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Runtime.CompilerServices;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using System.Security.Permissions;
    using VisualHint.SmartPropertyGrid;
    
    
    public partial class AnimationRenderFrame : RenderFrame, IUpdateable
    {
        
        /// <summary>
        /// Backing delegate for TransitionOffsetUpdated; it is null while no handler is attached,
        /// which is why the raise method checks it.
        /// </summary>
        private EventHandler<OffsetUpdatedEventArgs> m_TransitionOffsetUpdated;
        
        private EventHandler<OffsetUpdatedEventArgs> m_AnimationOffsetUpdated;
        
        private EventHandler<NewAnimationSetEventArgs> m_NewAnimationSet;
        
        /// <summary>
        /// Backing delegate for VisualUnloading, which carries plain EventArgs rather than a custom
        /// argument type.
        /// </summary>
        private EventHandler m_VisualUnloading;
        /// <summary>
        /// A raw native pointer, so the garbage collector neither tracks nor frees what it points
        /// to.
        /// </summary>
        private unsafe AnimationPreviewPanelEventHandler* m_EventHandler;
        private List<MAnimationDesc> m_Animations;
        private VisualResource m_VisualResource;
        /// <summary>
        /// Null means no visual is loaded; the methods here that pass it to the engine check it for
        /// null first.
        /// </summary>
        private unsafe ls.Visual* m_ActiveVisual;
        private unsafe ls.Visual* m_GridVisual;
        private unsafe ls.Visual* m_SkeletonVisual;
        private unsafe ls.Atmosphere* m_Atmosphere;
        private unsafe ls.LightProbe* m_LightProbe;
        private float m_CameraAngleX;
        private float m_CameraAngleY;
        private float m_CameraRadius;
        private float m_CameraFar;
        private float m_VisualRotation;
        private float m_OrthographicCameraSize;
        /// <summary>
        /// Camera translation kept apart from the orbit angles and radius.
        /// </summary>
        private Vector3 m_CameraOffset;
        private bool m_AllowRotation;
        private bool m_Continuous;
        private bool m_AllowReset;
        private bool m_Rotate;
        private bool m_RotateLeft;
        private bool m_RotateRight;
        private bool m_ShowSkeleton;
        private bool m_ShowGrid;
        private bool m_ShowEffects;
        private bool m_ShowMesh;
        private bool m_AllowLoop;
        /// <summary>
        /// SetAnimationSpeed copies this value into m_PlayerClockStarted to restart the
        /// elapsed-time origin.
        /// </summary>
        private double m_PlayerClock;
        private double m_PlayerClockStarted;
        private bool m_PlayerRestartRequested;
        private TAnimationName m_CurrentAnimationName;
        /// <summary>
        /// PlayAnimation resets this to zero, and SetAnimationSpeed recomputes it after changing
        /// the engine speed.
        /// </summary>
        private double m_PlayerDuration;
        /// <summary>
        /// This is the speed last set while not paused, and it can differ from the engine's speed.
        /// For example, at speed 1 a pause followed by SetAnimationSpeed(0) sends 0 to the engine,
        /// but this field stays 1.
        /// </summary>
        private float m_PlayerSpeed;
        private bool m_PlayerPaused;
        /// <summary>
        /// Null means no transition is running; PlayAnimation clears it.
        /// </summary>
        private Transition m_PlayerCurrentTransition;
        private double m_TransitionStart;
        /// <summary>
        /// PlayAnimation switches this to the track-list player.
        /// </summary>
        private EPlayerType m_PlayerType;
        private Point m_PreviousMouseLocation;
        
        /// <summary>
        /// The event accessors are synchronized on the instance so adding and removing handlers
        /// from different threads do not lose each other.
        /// </summary>
        public event EventHandler<OffsetUpdatedEventArgs> TransitionOffsetUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new delegate, and combining with a null field yields
                // the handler itself. A handler added twice is invoked twice.
                this.m_TransitionOffsetUpdated = ((EventHandler<OffsetUpdatedEventArgs>)(System.Delegate.Combine(this.m_TransitionOffsetUpdated, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                // Delegate.Remove drops the last matching entry, and leaves the delegate unchanged
                // if the handler was never added.
                this.m_TransitionOffsetUpdated = ((EventHandler<OffsetUpdatedEventArgs>)(System.Delegate.Remove(this.m_TransitionOffsetUpdated, value)));
            }
        }
        
        /// <summary>
        /// Protected so that derived frames can fire the event. Handlers run synchronously on the
        /// caller's thread, and an exception in one skips the handlers after it.
        /// </summary>
        [SpecialName()]
        protected void raise_TransitionOffsetUpdated(object sender, OffsetUpdatedEventArgs e)
        {
            // The delegate is copied first so a handler removed on another thread between the
            // check and the call cannot cause a null call.
            EventHandler<OffsetUpdatedEventArgs> handler = this.m_TransitionOffsetUpdated;
            if ((handler != null))
            {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// Same locked pattern as TransitionOffsetUpdated, but for the animation offset.
        /// </summary>
        public event EventHandler<OffsetUpdatedEventArgs> AnimationOffsetUpdated
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_AnimationOffsetUpdated = ((EventHandler<OffsetUpdatedEventArgs>)(System.Delegate.Combine(this.m_AnimationOffsetUpdated, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_AnimationOffsetUpdated = ((EventHandler<OffsetUpdatedEventArgs>)(System.Delegate.Remove(this.m_AnimationOffsetUpdated, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_AnimationOffsetUpdated(object sender, OffsetUpdatedEventArgs e)
        {
            EventHandler<OffsetUpdatedEventArgs> handler = this.m_AnimationOffsetUpdated;
            if ((handler != null))
            {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// Same pattern, carrying NewAnimationSetEventArgs.
        /// </summary>
        public event EventHandler<NewAnimationSetEventArgs> NewAnimationSet
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_NewAnimationSet = ((EventHandler<NewAnimationSetEventArgs>)(System.Delegate.Combine(this.m_NewAnimationSet, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_NewAnimationSet = ((EventHandler<NewAnimationSetEventArgs>)(System.Delegate.Remove(this.m_NewAnimationSet, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_NewAnimationSet(object sender, NewAnimationSetEventArgs e)
        {
            EventHandler<NewAnimationSetEventArgs> handler = this.m_NewAnimationSet;
            if ((handler != null))
            {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// Same pattern, using the non-generic EventHandler.
        /// </summary>
        public event EventHandler VisualUnloading
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.m_VisualUnloading = ((EventHandler)(System.Delegate.Combine(this.m_VisualUnloading, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.m_VisualUnloading = ((EventHandler)(System.Delegate.Remove(this.m_VisualUnloading, value)));
            }
        }
        
        [SpecialName()]
        protected void raise_VisualUnloading(object sender, EventArgs e)
        {
            EventHandler handler = this.m_VisualUnloading;
            if ((handler != null))
            {
                handler(sender, e);
            }
        }
        
        /// <summary>
        /// Camera angles are in degrees: X is pitch kept within ±90, Y is yaw kept within 0..360.
        /// </summary>
        private static float m_DefaultCameraRadius = 5f;
        
        /// <summary>
        /// The default pitch is 35 degrees and the default yaw (next) is 90 degrees.
        /// </summary>
        private static float m_DefaultCameraAngleX = 35f;
        
        private static float m_DefaultCameraAngleY = 90f;
        
        /// <summary>
        /// The CameraAngleX setter wraps by twice this value, that is by 180 degrees.
        /// </summary>
        private static float m_CameraAngleXLimit = 90f;
        
        /// <summary>
        /// The CameraAngleY setter wraps by this value once.
        /// </summary>
        private static float m_CameraAngleYLimit = 360f;
        
        /// <summary>
        /// Set one degree inside m_CameraAngleXLimit.
        /// </summary>
        private static float m_CameraAngleXMoveLimit = 89f;
        
        private static float m_CameraAngleYMoveLimit = 360f;
        
        private static float m_OrthographicCameraDefaultSize = 3f;
        
        /// <summary>
        /// These statics are shared by every instance of the class.
        /// </summary>
        private static float m_RotationSpeed = 0.2f;
        
        private static float m_ZoomSpeed = 0.02f;
        
        private static float m_TranslationSpeed = 0.075f;
        
        private static float m_DefaultCameraFar = 100f;
        
        /// <summary>
        /// Equal to m_DefaultCameraFar, so the default far distance already sits at the limit.
        /// </summary>
        private static float m_CameraFarLimit = 100f;
        
        private static float m_CameraFOV = 80f;
        
        /// <summary>
        /// The old visual and the grid are removed before the new resource is stored, so the load
        /// below never overlays the previous model.
        /// </summary>
        public virtual void SwitchActiveVisual(VisualResource visualResource, List<MAnimationDesc> animations)
        {
            this.UnloadActiveVisualInternal();
            // List is a reference type, so the frame keeps the caller's list itself, and later
            // changes by the caller are visible here.
            this.m_Animations = animations;
            this.m_VisualResource = visualResource;
            // Runs after both fields are assigned, so it sees the new resource and the new list.
            this.LoadActiveVisualInternal();
        }
        
        public unsafe void PlayAnimation(TAnimationName animation)
        {
            // The duration is cleared even without a visual, so a stale length is never reported
            // for the old animation.
            this.m_PlayerDuration = 0;
            ls.Visual* visual = this.m_ActiveVisual;
            if ((visual != null))
            {
                // Choosing a named animation always selects the track-list player, whatever player
                // type was active before.
                this.m_PlayerType = EPlayerType.EPlayerType_TrackList;
                this.m_CurrentAnimationName = animation;
                this.m_PlayerCurrentTransition = null;
                // The restart is only requested here; it takes effect on the next update, and any
                // running transition is dropped so the new track starts clean.
                this.m_PlayerRestartRequested = true;
                this.m_TransitionStart = 0;
                // Besides the flag for the next update, the engine is told right away to restart
                // the visual's animation.
                Module1.Visual_RestartAnimation(visual);
            }
        }
        
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool IsAnimationPaused()
        {
            bool paused;
            // The field is read into a local once, so the null check and the engine call use the
            // same pointer.
            ls.Visual* visual = this.m_ActiveVisual;
            // No visual counts as paused, the same as a speed of zero.
            if (((visual != null) 
                        && (Module1.Visual_GetAnimationSpeed(visual) 
                        != 0f)))
            {
                paused = false;
            }
            else
            {
                paused = true;
            }
            return paused;
        }
        
        public unsafe bool SkeletonAvailable
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                ls.Visual* visual = this.m_ActiveVisual;
                if ((visual != null))
                {
                    // The answer comes from the engine, so it can change whenever a different
                    // visual is loaded.
                    return Module1.Visual_HasSkeleton(visual);
                }
                return false;
            }
        }
        
        public bool ShowSkeleton
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_ShowSkeleton;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Only real changes call into the engine, so setting the same value twice never
                // adds a second skeleton or grid visual.
                if ((value != this.m_ShowSkeleton))
                {
                    if (value)
                    {
                        // The flag is stored only after the engine call, so if the call throws,
                        // the flag stays false and a later set tries again.
                        this.ActivateSkeletonVisual();
                        this.m_ShowSkeleton = true;
                    }
                    else
                    {
                        this.RemoveSkeletonVisual();
                        this.m_ShowSkeleton = false;
                    }
                }
            }
        }
        
        public bool ShowGrid
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_ShowGrid;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                // Same change-only rule as ShowSkeleton, applied to the grid visual.
                if ((value != this.m_ShowGrid))
                {
                    if (value)
                    {
                        this.ActivateGridVisual();
                        this.m_ShowGrid = true;
                    }
                    else
                    {
                        this.RemoveGridVisual();
                        this.m_ShowGrid = false;
                    }
                }
            }
        }
        
        /// <summary>
        /// Read-only here; nothing in this class changes m_ShowEffects.
        /// </summary>
        public bool ShowEffects
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_ShowEffects;
            }
        }
        
        public unsafe bool ShowMesh
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_ShowMesh;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                if ((value != this.m_ShowMesh))
                {
                    // The flag is stored even with no visual loaded, so the choice can be applied
                    // when one is loaded.
                    ls.Visual* visual = this.m_ActiveVisual;
                    if ((visual != null))
                    {
                        // The engine is updated before the flag, the same order that ShowSkeleton
                        // and ShowGrid use.
                        Module1.Visual_SetMeshVisible(visual, value);
                    }
                    this.m_ShowMesh = value;
                }
            }
        }

        protected void UseSelectedVisual()
        {
            // Reads the resource manager's current selection, which may be null.
            List<Resource> selectedResources = ResourceManager.Instance.SelectedResources;
            // Only a single selected VisualResource is used; an empty or mixed selection leaves
            // the current visual as it is.
            if (((selectedResources != null) 
                        && ((selectedResources.Count == 1) 
                        && (selectedResources[0].GetType() == typeof(VisualResource)))))
            {
                this.UnloadActiveVisualInternal();
                this.m_VisualResource = ((VisualResource)selectedResources[0]);
                this.LoadActiveVisualInternal();
            }
        }
        
        protected unsafe void SetAnimationSpeed(float speed)
        {
            // While paused the stored speed is kept, so resuming restores the speed chosen before
            // the pause even though the engine gets the new value.
            if (!this.m_PlayerPaused)
            {
                // Example: at speed 1, pause, then call this with 0; the engine receives 0, but
                // GetAnimationSpeed still returns 1.
                this.m_PlayerSpeed = speed;
            }
            // The clock origin is moved to now so elapsed time is measured at the new speed from
            // this point onward.
            this.m_PlayerClockStarted = this.m_PlayerClock;
            ls.Visual* visual = this.m_ActiveVisual;
            if ((visual != null))
            {
                Module1.Visual_SetAnimationSpeed(visual, speed);
                // The duration is recomputed only after the engine has the new speed.
                this.SetPlayerDurationFromActiveVisual(0f);
            }
        }
        
        /// <summary>
        /// Returns the raw pointer as it is; a null result means no visual is loaded, and callers
        /// must check for it.
        /// </summary>
        protected unsafe ls.Visual* GetActiveVisual()
        {
            return this.m_ActiveVisual;
        }
        
        /// <summary>
        /// Returns the stored managed speed, whereas IsAnimationPaused asks the engine for its
        /// speed.
        /// </summary>
        protected float GetAnimationSpeed()
        {
            return this.m_PlayerSpeed;
        }
        
        protected float CameraAngleX
        {
            get
            {
                return this.m_CameraAngleX;
            }
            set
            {
                // Wraps by 180 rather than clamping: -100 becomes 80 and 100 becomes -80. Only one
                // wrap is done, so values beyond ±270 stay out of range.
                if ((value < -(m_CameraAngleXLimit)))
                {
                    value = ((float)((m_CameraAngleXLimit * 2 + value)));
                }
                else
                {
                    // The comparisons are strict, so exactly -90 and 90 are stored unchanged.
                    if ((value > m_CameraAngleXLimit))
                    {
                        value = ((float)((value - (m_CameraAngleXLimit * 2))));
                    }
                }
                this.m_CameraAngleX = value;
            }
        }
        
        protected float CameraAngleY
        {
            get
            {
                return this.m_CameraAngleY;
            }
            set
            {
                // Wraps once by 360: 370 becomes 10 and -30 becomes 330; values past one extra
                // turn stay out of range.
                if ((value > m_CameraAngleYLimit))
                {
                    value = ((float)((value - m_CameraAngleYLimit)));
                }
                else
                {
                    if ((value < 0))
                    {
                        value = ((float)((m_CameraAngleYLimit + value)));
                    }
                }
                this.m_CameraAngleY = value;
            }
        }
        
        /// <summary>
        /// These setters only store a flag and make no engine call, unlike ShowGrid or ShowMesh.
        /// </summary>
        protected bool AllowRotation
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_AllowRotation;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_AllowRotation = value;
            }
        }
        
        protected bool AllowReset
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_AllowReset;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_AllowReset = value;
            }
        }
        
        protected bool Continuous
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_Continuous;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_Continuous = value;
            }
        }
        
        protected bool AllowLoop
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_AllowLoop;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_AllowLoop = value;
            }
        }
        
        protected bool PlayerPaused
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_PlayerPaused;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_PlayerPaused = value;
            }
        }
        
        /// <summary>
        /// Rotate, RotateLeft and RotateRight are independent flags; the setters do not clear one
        /// another.
        /// </summary>
        protected bool Rotate
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_Rotate;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_Rotate = value;
            }
        }
        
        protected bool RotateLeft
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_RotateLeft;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_RotateLeft = value;
            }
        }
        
        protected bool RotateRight
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return this.m_RotateRight;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.m_RotateRight = value;
            }
        }
        
        private void ClearScene()
        {
            // The grid is removed before the active visual here, the reverse of
            // UnloadActiveVisualInternal; the zero update then redraws the empty scene at once.
            this.RemoveGridVisual();
            this.RemoveActiveVisual();
            this.Update(0, 0);
        }
        
        /// <summary>
        /// SwitchActiveVisual and UseSelectedVisual call this before storing and loading a new
        /// resource.
        /// </summary>
        private void UnloadActiveVisualInternal()
        {
            this.RemoveActiveVisual();
            this.RemoveGridVisual();
        }
        
        /// <summary>
        /// On .NET Framework this attribute lets the method handle corrupted-state exceptions such
        /// as access violations; here only the finally block acts on them.
        /// </summary>
        [HandleProcessCorruptedStateExceptions()]
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // Native cleanup runs only on an explicit Dispose, and base.Dispose runs in finally so
            // the control is disposed even if that cleanup throws.
            if (disposing)
            {
                try
                {
                    // Releases the engine visuals that the frame holds.
                    this.ReleaseVisuals();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path the native visuals are not released here, and only the
                // base class cleanup runs.
                base.Dispose(false);
            }
        }
    }
}
