/*
 * Passes the editor's lifecycle, world, input and reference-search calls out to a list of plugins,
 * while acting as a single service to whoever owns it. Plugins are kept in registration order, and
 * every forwarder walks that order. AddPlugin calls Init before a plugin joins the list, and Stop
 * removes all plugins newest first, calling each plugin's Stop. Start and AutoSave call every
 * plugin and combine the results with a non-short-circuit and. Mouse button and move events, by
 * contrast, stop at the first plugin that reports handling them.
 */
namespace AlnoTix
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Runtime.InteropServices;

    public class PluginService : IService
    {
        /// <summary>
        /// Kept in registration order. No instance appears twice, because AddPlugin rejects a
        /// repeat of the same instance.
        /// </summary>
        private List<IPlugin> m_plugins;

        public PluginService()
        {
            this.m_plugins = new List<IPlugin>();
        }

        #region IService Members

        public virtual string Name => "PluginService";

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Initialize() => true;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Start()
        {
            // Using & rather than && calls Start on every plugin even after one fails. For results
            // true, false, true, all three plugins run and the answer is false. An empty list
            // gives true.
            bool result = true;
            foreach (IPlugin plugin in this.m_plugins)
            {
                result = result & plugin.Start();
            }
            return result;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool Stop()
        {
            // Every plugin is stopped and dropped. The combined result of RemoveAll is discarded,
            // and Stop reports true regardless.
            this.RemoveAll();
            return true;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool AutoSave(string path, AutoSavePlugin plugin)
        {
            // Follows the same all-plugins rule as Start: each plugin's AutoSave runs, and one
            // false makes the result false. Since IPlugin.AutoSave returns false by default, a
            // single plugin that does not override it makes the whole result false.
            bool result = true;
            foreach (IPlugin registeredPlugin in this.m_plugins)
            {
                result = result & registeredPlugin.AutoSave(path, plugin);
            }
            return result;
        }

        /// <summary>
        /// Adds nothing; the owner calls this before Start.
        /// </summary>
        public virtual void AddMenuItem()
        {
        }

        #region IWorldEventHandler Members

        public virtual void OnGameStarted(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnGameStarted(sender, e);
            }
        }

        public virtual void OnGameExits(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnGameExits(sender, e);
            }
        }

        public virtual void OnGamePaused(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnGamePaused(sender, e);
            }
        }

        /// <summary>
        /// Calls the newer-named handler. IPlugin's default forwards it to OnGameUnPaused, so
        /// plugins overriding either name are reached.
        /// </summary>
        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnGameUnpaused(sender, e);
            }
        }

        public virtual void OnClientGamePaused(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnClientGamePaused(sender, e);
            }
        }

        public virtual void OnClientGameUnpaused(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnClientGameUnpaused(sender, e);
            }
        }

        public virtual void OnLevelStarted(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnLevelStarted(sender, e);
            }
        }

        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnLevelTemplateLoaded(sender, e);
            }
        }

        public virtual void OnLevelLoaded(object sender, EventArgs e)
        {
            // Looks up the command service through the framework singleton. All plugins'
            // OnLevelLoaded calls are then bracketed between BlockCommands and UnBlockCommands, so
            // every plugin reacts to the load while the command service is blocked, and the block
            // is lifted once all have run.
            CommandService service = null;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                service = (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService));
            }
            else
            {
                service = null;
            }
            service.BlockCommands();
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnLevelLoaded(sender, e);
            }
            service.UnBlockCommands();
        }

        public virtual void OnLevelUnloaded(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnLevelUnloaded(sender, e);
            }
        }

        public virtual void OnModuleLoaded(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnModuleLoaded(sender, e);
            }
        }
        public virtual void OnModuleUnloaded(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnModuleUnloaded(sender, e);
            }
        }

        public virtual void OnDrawDebug(object sender, EventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.OnDrawDebug(sender, e);
            }
        }

        #endregion

        #region IMouseEventHandler Members

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseUp(object sender, MouseEventArgs eventArgs)
        {
            // The first plugin returning true consumes the release: later plugins are not called
            // and this method reports true, which ServiceManager uses to stop passing the event
            // on. If no plugin handles it, the result is false.
            foreach (IPlugin plugin in this.m_plugins)
            {
                if (plugin.MouseUp(sender, eventArgs))
                    return true;
            }
            return false;
        }

        public virtual void MouseDrag(object sender, DragEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.MouseDrag(sender, eventArgs);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseMove(object sender, MouseEventArgs eventArgs)
        {
            // Same first-handler-wins rule as MouseUp.
            foreach (IPlugin plugin in this.m_plugins)
            {
                if (plugin.MouseMove(sender, eventArgs))
                    return true;
            }
            return false;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool MouseDown(object sender, MouseEventArgs eventArgs)
        {
            // Same first-handler-wins rule, so a plugin earlier in the list can keep a press from
            // reaching later ones.
            foreach (IPlugin plugin in this.m_plugins)
            {
                if (plugin.MouseDown(sender, eventArgs))
                    return true;
            }
            return false;
        }

        public virtual void MouseWheel(object sender, MouseEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.MouseWheel(sender, eventArgs);
            }
        }

        /// <summary>
        /// Does nothing: drag enter and leave are not passed to plugins, unlike DragDrop.
        /// </summary>
        public virtual void DragEnter(object sender, DragEventArgs eventArgs)
        {
        }

        public virtual void DragLeave(object sender, EventArgs eventArgs)
        {
        }

        public virtual void DragDrop(object sender, DragEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.DragDrop(sender, eventArgs);
            }
        }

        public virtual void KeyDown(object sender, KeyEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.KeyDown(sender, eventArgs);
            }
        }

        public virtual void KeyUp(object sender, KeyEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.KeyUp(sender, eventArgs);
            }
        }

        public virtual void KeyPress(object sender, KeyPressEventArgs eventArgs)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.KeyPress(sender, eventArgs);
            }
        }

        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.DoubleClick(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Layout calls are not passed on. IPlugin's argument-less SaveLayout and LoadLayout are
        /// never called from here.
        /// </summary>
        public virtual void SaveLayout(object sender, EventArgs e)
        {
        }

        public virtual void LoadLayout(object sender, EventArgs e)
        {
        }

        public virtual void EnableUI()
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.EnableUI();
            }
        }

        public virtual void DisableUI()
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.DisableUI();
            }
        }

        #endregion

        public void FindReferences(IResource resource, List<string> out_Feedback)
        {
            // Every plugin receives the same list, so whatever the plugins append ends up in
            // registration order of the plugins.
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.FindReferences(resource, out_Feedback);
            }
        }

        public void FindResourceReferences(IResource resource, ref List<IReference> out_Feedback)
        {
            // The list is passed by ref, so a plugin that assigns a new list replaces the caller's
            // variable, and later plugins see the replacement.
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.FindResourceReferences(resource, ref out_Feedback);
            }
        }

        public void FindTemplateReferences(Entity templateEntity, ref List<TemplateReference> out_Feedback)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                plugin.FindTemplateReferences(templateEntity, ref out_Feedback);
            }
        }

        /// <summary>
        /// Asks the plugins in order whether the level may unload; the first refusal stops the
        /// asking and is the answer.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool CanLevelUnload()
        {
            // With no plugins, the level may always unload.
            foreach (IPlugin plugin in this.m_plugins)
            {
                if (!plugin.CanLevelUnload())
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Adds a new plugin to the plugin service.
        /// </summary>
        /// <param name="plugin">Plugin</param>
        /// <returns>True if successfully added</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool AddPlugin(IPlugin plugin)
        {
            // Duplicates are found by reference, since IPlugin defines no == operator. Passing the
            // same instance again returns false, and Init is not called a second time.
            foreach (IPlugin added in this.m_plugins)
            {
                if (added == plugin)
                {
                    return false;
                }
            }
            // Init runs before the plugin is listed, and its result is not checked, so a plugin
            // whose Init fails is still added and true is returned. Start is not called here; the
            // plugin is started only by a later call to this service's Start.
            plugin.Init();
            this.m_plugins.Add(plugin);
            return true;
        }

        /// <summary>
        /// Remveos a plugin.
        /// </summary>
        /// <param name="plugin">Plugin</param>
        /// <returns>True if successfully removed</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemovePlugin(IPlugin plugin)
        {
            // Stop is called even when the plugin was never added. The method reports only Stop's
            // result, not whether anything was removed.
            bool stopped = plugin.Stop();
            this.m_plugins.Remove(plugin);
            return stopped;
        }

        /// <summary>
        /// Removes all plugins.
        /// </summary>
        /// <returns>True if successfully removed all plugins</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool RemoveAll()
        {
            bool retValue = true;
            // Always removes the last entry, so plugins stop newest first. The & keeps stopping
            // after a false, and the result is false if any Stop returned false.
            while (this.m_plugins.Count > 0)
            {
                retValue = retValue & this.RemovePlugin(this.m_plugins[this.m_plugins.Count - 1]);
            }
            return retValue;
        }

        /// <summary>
        /// Retrieves a type of plugin: a plugin of exactly that class, or the first that implements
        /// that interface.
        /// </summary>
        /// <param name="pluginType">Plugin Type</param>
        /// <returns>IPlugin</returns>
        public IPlugin GetPlugin(Type pluginType)
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                // Matches an exact type, or an interface the plugin implements. A base class does
                // not match: asking for typeof(IPlugin), which is an abstract class rather than an
                // interface, finds nothing. Returns null when nothing matches.
                if (plugin.GetType() == pluginType || (pluginType.IsInterface && pluginType.IsInstanceOfType(plugin)))
                {
                    return plugin;
                }
            }
            return null;
        }

        /// <summary>
        /// Retrieves the first plugin that is a T (a plugin class or an interface plugins
        /// implement).
        /// </summary>
        public T GetPlugin<T>() where T : class
        {
            foreach (IPlugin plugin in this.m_plugins)
            {
                // The as cast matches base classes and interfaces alike, unlike GetPlugin(Type).
                // Returns null if no plugin matches.
                T found = plugin as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
