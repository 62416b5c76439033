/*
 * Keeps the editor's services in registration order and relays lifecycle, world, input and layout
 * calls to them. Services are initialized as they are added, started in registration order and
 * stopped in reverse. Pause, unpause, level load and level unload also switch each service's UI on
 * or off. Mouse button and move events stop at the first service that reports handling them, while
 * every other event reaches all services.
 */
namespace AlnoTix
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// This class manages various services and
    /// forwards user inputs and world events to the services.
    /// </summary>
    public class ServiceManager
    {
        /// <summary>
        /// Registration order fixes the order of starting, event delivery and lookup matches.
        /// Stopping runs in reverse.
        /// </summary>
        private List<IService> m_Services;

        public ServiceManager()
        {
            this.m_Services = new List<IService>();
        }

        /// <summary>
        /// Add a service.
        /// </summary>
        /// <param name="service">Service to start</param>
        public void AddService(IService service)
        {
            // Initialize runs before the service is listed, and its result is not checked, so a
            // failing service is still added. A service added twice is listed twice.
            service.Initialize();
            this.m_Services.Add(service);
        }

        /// <summary>
        /// Start all services.
        /// </summary>
        public void StartServices()
        {
            foreach (IService service in this.m_Services)
            {
                // Each service gets its menu item and starts before the next service is touched.
                // Start results are ignored.
                service.AddMenuItem();
                service.Start();
            }
        }

        /// <summary>
        /// Stop all services.
        /// </summary>
        public void StopServices()
        {
            // Runs in reverse order, so each service is stopped before any service registered
            // ahead of it.
            for (int index = this.m_Services.Count - 1; index >= 0; index--)
            {
                this.m_Services[index].Stop();
            }
        }

        public IService GetService(string name)
        {
            foreach (IService service in this.m_Services)
            {
                // string.Compare here is case-sensitive and culture-sensitive. The first service
                // whose Name matches wins; otherwise the result is null.
                if (string.Compare(service.Name, name) == 0)
                {
                    return service;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the service of specified type.
        /// </summary>
        /// <param name="type">Type</param>
        /// <returns>IService if present or else null</returns>
        public IService GetService(Type type)
        {
            foreach (IService service in this.m_Services)
            {
                // Matches the exact type only, so a service derived from the requested type is not
                // returned.
                if (service.GetType() == type)
                {
                    return service;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the service of type T.
        /// </summary>
        /// <returns>The service if present or else null</returns>
        public T GetService<T>() where T : class, IService
        {
            // Goes through the exact-type lookup, so T must be the service's own class.
            // GetService<PluginService>() finds a PluginService, but it would not find a subclass
            // of it.
            return GetService(typeof(T)) as T;
        }

        public void OnGameStarted(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnGameStarted(sender, e);
            }
        }

        public void OnGameExits(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnGameExits(sender, e);
            }
        }

        public void OnGamePaused(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnGamePaused(sender, e);
                // The services' UI is enabled while the game is paused; unpausing disables it
                // again.
                service.EnableUI();
            }
        }

        public void OnGameUnPaused(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                // Calls the lowercase-p handler on each service, then disables its UI.
                service.OnGameUnpaused(sender, e);
                service.DisableUI();
            }
        }

        public void OnClientGamePaused(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnClientGamePaused(sender, e);
            }
        }

        public void OnClientGameUnpaused(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnClientGameUnpaused(sender, e);
            }
        }

        public void OnLevelLoaded(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                // For each service in turn: UI enabled, layout loaded, then the load notification,
                // all before the next service begins. Layouts are therefore loaded here even
                // without a separate LoadLayout call.
                service.EnableUI();
                service.LoadLayout(sender, e);
                service.OnLevelLoaded(sender, e);
            }
        }

        public void OnLevelStarted(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnLevelStarted(sender, e);
            }
        }

        public void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnLevelTemplateLoaded(sender, e);
            }
        }

        public void OnLevelUnloaded(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                // Each service's UI is disabled before that service hears of the unload.
                service.DisableUI();
                service.OnLevelUnloaded(sender, e);
            }
        }

        public void OnModuleLoaded(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnModuleLoaded(sender, e);
            }
        }

        public void OnModuleUnloaded(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.OnModuleUnloaded(sender, e);
            }
        }
        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseUp(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            foreach (var service in this.m_Services)
            {
                // The first service returning true consumes the event, and later services never
                // receive it. For PluginService, returning true means one of its plugins handled
                // it.
                if (service.MouseUp(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseDrag(object sender, System.Windows.Forms.DragEventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
                service.MouseDrag(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseMove(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            foreach (var service in this.m_Services)
            {
                // Same first-handler-wins rule as MouseUp.
                if (service.MouseMove(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            foreach (var service in this.m_Services)
            {
                // Same rule, so registration order decides which service gets the first chance at
                // a press.
                if (service.MouseDown(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
                service.MouseWheel(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
                // Unlike the button events, drag events reach all services. PluginService does
                // nothing with DragEnter and DragLeave.
                service.DragEnter(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void DragLeave(object sender, EventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
                service.DragLeave(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void DragDrop(object sender, System.Windows.Forms.DragEventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
                service.DragDrop(sender, eventArgs);
            }
        }

        public void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                // Key events go to every service, with no way for a service to consume them.
                service.KeyDown(sender, e);
            }
        }

        public void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.KeyUp(sender, e);
            }
        }

        public void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.KeyPress(sender, e);
            }
        }

        public void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.DoubleClick(sender, e);
            }
        }

        public void SaveLayout(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                // Each service saves its own layout. PluginService does nothing here.
                service.SaveLayout(sender, e);
            }
        }

        public void LoadLayout(object sender, EventArgs e)
        {
            foreach (IService service in this.m_Services)
            {
                service.LoadLayout(sender, e);
            }
        }
    }
}
