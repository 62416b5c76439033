/*
 * Drives the "Movable physics" tab, letting the user toggle the display of physics stacks and
 * collisions through Helper and keeping those visuals current while objects move. The two toggles
 * share one TransformChanged subscription on the registered entities: it is added when the first
 * toggle turns on and removed only when both are off. Transform events only set dirty flags, and
 * the tick service's Update call redraws at most once per tick for each flagged kind. The
 * constructor registers with the tick service, and Dispose unregisters and hides everything,
 * undoing that setup.
 */
using BelraLor;
using BelraLor.Commands;
using AlnoTix;
using EoCPlugin;
using System;
using System.Windows.Input;

namespace EoCUI.FixPlugin.MVVM.ViewModels
{
    public class MovablePhysicsViewModel : AbstractViewModel, IUpdateable, IDisposable
    {
        #region Properties
        private bool m_PhysicsEnabled = true;
        #endregion

        public FixomaticViewModel Owner { get; private set; }
        public String TabName { get; } = "Movable physics";
        public FixomaticHelper Helper { get; set; }

        public ICommand HidePhysicsVisualsCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    HidePhysicsVisuals();
                });
            }
        }

        public ICommand PrintCollisionsCommand
        {
            get
            {
                return new DelegateCommand(execute =>
                {
                    PrintCollisions();
                });
            }
        }

        public MovablePhysicsViewModel(FixomaticViewModel owner)
        {
            Owner = owner;
            ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>().AddUpdateableObject(this);
        }

        public void Dispose()
        {
            ToolFramework.Instance.ServiceManagerInstance.GetService<TickService>().RemoveUpdateableObject(this);
            HidePhysicsVisuals();
        }

        #region Properties

        private bool m_ShowPhysicsStacks;

        /// <summary>
        /// Runs after the field is updated, so the check of m_ShowCollisions sees the other
        /// toggle's current state. If collisions are already on, the existing subscription is
        /// reused rather than added again.
        /// </summary>
        private void OnShowPhysicsStacksChanged()
        {
            if (!m_ShowPhysicsStacks)
            {
                HidePhysicsStacks();
            }
            else
            {
                Helper.ShowPhysicsStacks();
                if (!m_ShowCollisions)
                {
                    RegisterOnTransformChangedEventOnRegisteredObjects();
                }
            }
        }

        public bool ShowPhysicsStacks
        {
            get
            {
                return m_ShowPhysicsStacks;
            }
            set
            {
                if (value != m_ShowPhysicsStacks)
                {
                    // The field is set before the handler runs because the handler and the hide
                    // helpers read both fields.
                    m_ShowPhysicsStacks = value;
                    OnShowPhysicsStacksChanged();
                    OnPropertyChanged("ShowPhysicsStacks");
                }
            }
        }

        private bool m_ShowCollisions;
        private void OnShowCollisionsChanged()
        {
            // This calls the local HideCollisionVisuals, so objects are unsubscribed when
            // collisions are turned off while stacks are off.
            if (!m_ShowCollisions)
            {
                HideCollisionVisuals();
            }
            else
            {
                Helper.ShowPhysicsCollisions();
                if (!m_ShowPhysicsStacks)
                {
                    RegisterOnTransformChangedEventOnRegisteredObjects();
                }
            }
        }

        public bool ShowCollisions
        {
            get
            {
                return m_ShowCollisions;
            }
            set
            {
                if (value != m_ShowCollisions)
                {
                    m_ShowCollisions = value;
                    OnShowCollisionsChanged();
                    OnPropertyChanged("ShowCollisions");
                }
            }
        }

        public bool PhysicsEnabled
        {
            get
            {
                return m_PhysicsEnabled;
            }
            set
            {
                if (value != m_PhysicsEnabled)
                {
                    m_PhysicsEnabled = value;
                    OnPropertyChanged("PhysicsEnabled");
                }
            }
        }
        #endregion

        #region TransformChanged stuff
        private bool m_UpdateCollisions = false;
        private bool m_UpdateStacks = false;

        /// <summary>
        /// Only raises flags and leaves the redraw to Update, so many transform changes within one
        /// tick cause a single refresh.
        /// </summary>
        private void OnTransformChanged()
        {
            if (ShowCollisions)
            {
                m_UpdateCollisions = true;
            }

            if (ShowPhysicsStacks)
            {
                m_UpdateStacks = true;
            }
        }

        EventHandler m_TransformChangedEventHandler;
        private void RegisterOnTransformChangedEventOnRegisteredObjects()
        {
            // The delegate is kept in a field because removing a handler needs the same delegate
            // instance that was added.
            m_TransformChangedEventHandler = (a, e) => OnTransformChanged();

            // Only entities in the registry at this moment are subscribed.
            foreach (var obj in EntityRegistry.Instance.RegisteredObjects)
            {
                obj.TransformChanged += m_TransformChangedEventHandler;
            }
        }

        private void UnRegisterOnTransformChangedEventOnRegisteredObjects()
        {
            foreach (var obj in EntityRegistry.Instance.RegisteredObjects)
            {
                obj.TransformChanged -= m_TransformChangedEventHandler;
            }
            m_TransformChangedEventHandler = null;
        }
        #endregion

        private void HidePhysicsStacks()
        {
            Helper.HidePhysicsStacks();
            if (!m_ShowCollisions)
            {
                UnRegisterOnTransformChangedEventOnRegisteredObjects();
            }
        }

        private void HideCollisionVisuals()
        {
            Helper.HideCollisionVisuals();
            if (!m_ShowPhysicsStacks)
            {
                UnRegisterOnTransformChangedEventOnRegisteredObjects();
            }
        }

        /// <summary>
        /// The hide helpers run first, then the property setters. With both toggles on, the
        /// setters' change handlers repeat the hides, and unsubscription happens when
        /// ShowPhysicsStacks turns false, since collisions are already off by then.
        /// </summary>
        public void HidePhysicsVisuals()
        {
            HideCollisionVisuals();
            HidePhysicsStacks();

            ShowCollisions = false;
            ShowPhysicsStacks = false;
        }

        /// <summary>
        /// Called by the tick service. Each flag is cleared after its redraw, so each kind is
        /// redrawn at most once per tick.
        /// </summary>
        public void Update(double currentTime, float deltaTime)
        {
            if(m_UpdateCollisions)
            {
                Helper.ShowPhysicsCollisions();
                m_UpdateCollisions = false;
            }
            if(m_UpdateStacks)
            {
                Helper.ShowPhysicsStacks();
                m_UpdateStacks = false;
            }
        }

        private void PrintCollisions()
        {
            // Helper builds the report text, which becomes the tab output and is also posted as
            // one info message.
            Owner.Output = Helper.PrintCollisions();
            ToolFramework.Instance.MessageService.PostInfoMessage(Owner.Output);
            ToolFramework.Instance.MessageService.PostInfoMessage("Done!");
        }
    }
}
