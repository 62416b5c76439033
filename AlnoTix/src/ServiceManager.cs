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
            service.Initialize();
            this.m_Services.Add(service);
        }

        /// <summary>
        /// Start all services.
        /// </summary>
        public void StartServices()
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.AddMenuItem();
                current.Start();
            }
        }

        /// <summary>
        /// Stop all services.
        /// </summary>
        public void StopServices()
        {
            // Stopped in reverse order so services started later, which may rely on earlier ones,
            // stop first.
            for (int index = this.m_Services.Count - 1; index >= 0; index--)
            {
                this.m_Services[index].Stop();
            }
        }

        /// <summary>
        /// Returns the first service whose Name matches exactly by ordinal-culture compare, or
        /// null.
        /// </summary>
        public IService GetService(string name)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                if (string.Compare(current.Name, name) == 0)
                {
                    return current;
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
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                if (current.GetType() == type)
                {
                    return current;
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
            return GetService(typeof(T)) as T;
        }

        public void OnGameStarted(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.OnGameStarted(sender, e);
            }
        }

        public void OnGameExits(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService current2 in this.m_Services)
            {
                current = current2;
                current.OnGameExits(sender, e);
            }
        }

        /// <summary>
        /// After each service handles the pause its UI is enabled; editing is allowed only while
        /// the game is paused.
        /// </summary>
        public void OnGamePaused(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.OnGamePaused(sender, e);
                current.EnableUI();
            }
        }

        /// <summary>
        /// Unpausing disables each service's UI after its handler runs.
        /// </summary>
        public void OnGameUnPaused(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.OnGameUnpaused(sender, e);
                current.DisableUI();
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

        /// <summary>
        /// UI is enabled and the layout restored before the service learns of the level, so its
        /// handler sees a ready UI.
        /// </summary>
        public void OnLevelLoaded(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.EnableUI();
                current.LoadLayout(sender, e);
                current.OnLevelLoaded(sender, e);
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

        /// <summary>
        /// UI is disabled before the service handles the unload.
        /// </summary>
        public void OnLevelUnloaded(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.DisableUI();
                current.OnLevelUnloaded(sender, e);
            }
        }

        public void OnModuleLoaded(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.OnModuleLoaded(sender, e);
            }
        }

        public void OnModuleUnloaded(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.OnModuleUnloaded(sender, e);
            }
        }
        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseUp(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            IService current = null;
            foreach (var service in this.m_Services)
            {
                current = service;
                if (current.MouseUp(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseDrag(object sender, System.Windows.Forms.DragEventArgs eventArgs)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.MouseDrag(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseMove(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            IService current = null;
            foreach (var service in this.m_Services)
            {
                current = service;
                if (current.MouseMove(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseDown(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            IService current = null;
            foreach (var service in this.m_Services)
            {
                current = service;
                if (current.MouseDown(sender, eventArgs))
                    break;
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void MouseWheel(object sender, System.Windows.Forms.MouseEventArgs eventArgs)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.MouseWheel(sender, eventArgs);
            }
        }

        /// <summary>
        /// Pass workspace event to all services.
        /// </summary>
        public void DragEnter(object sender, System.Windows.Forms.DragEventArgs eventArgs)
        {
            foreach (IService service in this.m_Services)
            {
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
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.DragDrop(sender, eventArgs);
            }
        }

        public void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.KeyDown(sender, e);
            }
        }

        public void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.KeyUp(sender, e);
            }
        }

        public void KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.KeyPress(sender, e);
            }
        }

        public void DoubleClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.DoubleClick(sender, e);
            }
        }

        public void SaveLayout(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.SaveLayout(sender, e);
            }
        }

        public void LoadLayout(object sender, EventArgs e)
        {
            IService current = null;
            foreach (IService service in this.m_Services)
            {
                current = service;
                current.LoadLayout(sender, e);
            }
        }
    }
}
