/*
 * Watches folders and single files on disk and delivers their change, create and delete events to
 * listener objects on the tool's tick rather than on the watcher threads. The FileSystemWatcher
 * callbacks only append to a locked queue inside each FileEventListener. Once started,
 * FileEventService is ticked by TickService, and its Update calls Process on each registered
 * listener. Process passes each queued event whose file can be opened exclusively to FileChanged
 * and keeps the rest for a later tick. Initialize must run before any listener is registered,
 * because it creates the listener table.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;

namespace AlnoTix
{
    /// <summary>
    /// Base for objects that react to file events. Subclasses override FileChanged, which runs on
    /// whichever thread calls Process.
    /// </summary>
    public class FileEventListener
    {
        /// <summary>
        /// Shared between the watcher threads, which add to it, and the ticking thread, which
        /// drains it; adds and reads both take a lock on this list.
        /// </summary>
        List<FileSystemEventArgs> events;
        /// <summary>
        /// Scratch list, reused on each Process call, so that removals happen after the scan.
        /// </summary>
        List<FileSystemEventArgs> eventsToRemove;

        public FileEventListener()
        {
            events = new List<FileSystemEventArgs>();
            eventsToRemove = new List<FileSystemEventArgs>();
        }

        public void Process()
        {
            // lock the list of events
            lock (events)
            {
                // FileChanged runs while the lock is held, so watcher threads calling OnChanged
                // wait until it returns.
                int eventCount = events.Count;
                for (int i = 0; i < eventCount; i++)
                {                                       
                    // A file still held open elsewhere stays queued and is checked again on the
                    // next Process. As a result, several events for one file can pile up and be
                    // delivered together later.
                    if (IsFileInUse(events[i].FullPath) == false)
                    {
                        // process the event
                        FileChanged(events[i].FullPath, events[i].ChangeType); 
                        eventsToRemove.Add(events[i]);                                                    
                    } 
                }                

                // remove all the processed events from the incoming queue
                foreach (FileSystemEventArgs e in eventsToRemove)
                {
                    // Removing in a second pass keeps the indices of the first loop valid;
                    // List.Remove drops the first matching reference.
                    events.Remove(e);
                }

                eventsToRemove.Clear();
            }
        }

        public virtual void FileChanged(string path, WatcherChangeTypes changeType)
        {
        }

        /// <summary>
        /// Called on FileSystemWatcher's own threads, and it only queues the event.
        /// </summary>
        public void OnChanged(object sender, FileSystemEventArgs e)
        {            
            lock (events)
            {
                events.Add(e);
            }
        }

        private bool IsFileInUse(string fileName)
        {
            // A missing file counts as free, so delete events, and events for files already gone,
            // are delivered at once.
            if (!File.Exists(fileName))
            {
                return false;
            }

            FileInfo file = new FileInfo(fileName);

            FileStream stream = null;

            try
            {
                // FileShare.None fails if any other handle is open on the file. The stream is only
                // a probe and is closed in finally.
                stream = file.Open(FileMode.Open, System.IO.FileAccess.Read, FileShare.None);
            }
            catch (IOException ex)
            {
                Debug.WriteLine(ex.ToString());
                return true;
            }
            catch (Exception ex)
            {
                // Any other failure, such as denied access, also counts as in use, so that event
                // stays queued and is retried on each tick.
                Debug.WriteLine(ex.ToString());
                return true;
            }
            finally
            {
                if (null != stream)
                {
                    stream.Close();
                }
            }

            return false;
        }
    }

    public class FileEventService : IService, IUpdateable
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        /// <summary>
        /// For each listener, its watchers keyed by path plus filter; the table is created in
        /// Initialize.
        /// </summary>
        private Dictionary<FileEventListener, FEListener> m_Listeners;
        /// <summary>
        /// A reused copy of the listener keys, so FileChanged handlers may register or unregister
        /// listeners without changing the dictionary being walked.
        /// </summary>
        private readonly List<FileEventListener> m_TempList = new List<FileEventListener>();

        /// <summary>
        /// Ties a listener to all the watchers it owns, so one listener can watch several paths and
        /// is dropped once its last watcher is removed.
        /// </summary>
        private class FEListener
        {
            public FileEventListener Listener;
            public Dictionary<string, FileSystemWatcher> Watchers;
        }

        public virtual string Name
        {
            get { return "FileEventService"; }
        }

        public virtual bool Initialize()
        {
            m_Listeners = new Dictionary<FileEventListener, FEListener>();
            return true;
        }

        public virtual bool Start()
        {
            TickService tickService = null;
            if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
            {
                tickService = (TickService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(TickService));
            }
            else
            {
                tickService = null;
            }
            // Without a TickService, Update is never called and queued events are not delivered.
            if (tickService != null)
            {
                tickService.AddUpdateableObject(this);
            }
            return true;
        }

        public virtual bool Stop()
        {
            return true;
        }
        public virtual void AddMenuItem()
        {
        }
        public virtual void OnGameStarted(object sender, EventArgs e)
        {
        }
        public virtual void OnGameExits(object sender, EventArgs e)
        {
        }
        public virtual void OnGamePaused(object sender, EventArgs e)
        {
        }
        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
        }
        public virtual void OnLevelLoaded(object sender, EventArgs e)
        {
        }
        public virtual void OnLevelUnloaded(object sender, EventArgs e)
        {
        }
        public virtual void OnModuleLoaded(object sender, EventArgs e)
        {
        }
        public virtual void OnModuleUnloaded(object sender, EventArgs e)
        {
        }
        public virtual bool MouseUp(object sender, MouseEventArgs e)
        {
            return false;
        }
        public virtual void MouseDrag(object sender, DragEventArgs e)
        {
        }
        public virtual bool MouseMove(object sender, MouseEventArgs e)
        {
            return false;
        }
        public virtual bool MouseDown(object sender, MouseEventArgs e)
        {
            return false;
        }
        public virtual void MouseWheel(object sender, MouseEventArgs e)
        {
        }
        public virtual void DragDrop(object sender, DragEventArgs e)
        {
        }
        public virtual void KeyDown(object sender, KeyEventArgs e)
        {
        }
        public virtual void KeyUp(object sender, KeyEventArgs e)
        {
        }
        public virtual void KeyPress(object sender, KeyPressEventArgs e)
        {
        }
        public virtual void SaveLayout(object sender, EventArgs e)
        {
        }
        public virtual void LoadLayout(object sender, EventArgs e)
        {
        }
        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
        }
        public virtual void EnableUI()
        {
        }
        public virtual void DisableUI()
        {
        }

        public void RegisterListener(string path, string filter, FileEventListener eventListener)
        {
            FileSystemWatcher watcher = null;
            string key = null;
            FEListener listenerNode = null;
            FEListener listenerNode2 = null;
            ErrorService errorService = null;

            // A file path is watched through its directory, with the file name as filter. For
            // levels\a.txt and no filter, the watcher sits on levels with filter a.txt.
            string supported_file = path;            
            bool isFile = File.Exists(supported_file);

            if (Directory.Exists(path) == false && isFile == false)
            {
                if (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                {
                    errorService = (ErrorService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ErrorService));
                }
                else
                {
                    errorService = null;
                }
                
                errorService.Msg("Failed to listen to " + path + ", since the path does not exist!");
            }
            else
            {
                string p;

                if(isFile)
                {
                    p=Path.GetDirectoryName(path);
                }
                else
                {
                    p = path;
                }

                watcher = new FileSystemWatcher(p);
                watcher.Changed += new FileSystemEventHandler(eventListener.OnChanged);
                watcher.Created += new FileSystemEventHandler(eventListener.OnChanged);
                watcher.Deleted += new FileSystemEventHandler(eventListener.OnChanged);
                // Subfolders are watched too, so a single-file watch also reports same-named files
                // in folders below it.
                watcher.IncludeSubdirectories = true;

                // The key is the path as passed plus any filter. UnRegisterListener must be given
                // the same path and filter strings to find this watcher.
                key = path;

                if (!string.IsNullOrEmpty(filter))
                {
                    watcher.Filter = filter;
                    key += filter;
                }
                else if (isFile == true)
                {
                    watcher.Filter = Path.GetFileName(path);
                }

                watcher.EnableRaisingEvents = true;

                // A listener that is already known gains this key only if the key is new;
                // registering the same key again keeps the existing watcher.
                if (m_Listeners.ContainsKey(eventListener))
                {
                    listenerNode2 = m_Listeners[eventListener];
                    if (!listenerNode2.Watchers.ContainsKey(key))
                    {
                        listenerNode2.Watchers.Add(key, watcher);
                        return;
                    }
                    else
                    {
                        return;
                    }
                }
                listenerNode = new FEListener();
                listenerNode.Listener = eventListener;
                listenerNode.Watchers = new Dictionary<string, FileSystemWatcher>();
                if (!listenerNode.Watchers.ContainsKey(key))
                {
                    listenerNode.Watchers.Add(key, watcher);
                }
                m_Listeners.Add(eventListener, listenerNode);
            }
        }

        public void UnRegisterListener(string path, string filter, FileEventListener eventListener)
        {
            string key = null;
            FEListener listenerNode = null;

            // is path like a file or a folder? We need to care, when processing a file
            string supported_file = path;
            bool isFile = File.Exists(supported_file);

            if (Directory.Exists(path) == false && isFile == false)
            {
                return;
            }

            key = path;
            
            // The key is rebuilt as in RegisterListener; for a file registered without a filter,
            // it is just the path.
            if (string.IsNullOrEmpty(filter) == false)
            {
                key += filter;
            }

            if (m_Listeners.ContainsKey(eventListener))
            {
                listenerNode = m_Listeners[eventListener];
                if (listenerNode.Watchers.ContainsKey(key))
                {
                    // Disposing the watcher stops it raising events; events already queued in the
                    // listener are still delivered.
                    using (listenerNode.Watchers[key]) { }                         
                    listenerNode.Watchers.Remove(key);
                    // When its last watcher goes, the listener is dropped and Update no longer
                    // processes it.
                    if (listenerNode.Watchers.Count == 0)
                    {
                        m_Listeners.Remove(eventListener);
                    }                    
                }
            }
           
        }

        public virtual void Update(double currentTime, float deltaTime)
        {
		    // m_TempList is rebuilt on each tick from the current listeners before any Process
		    // call.
		    m_TempList.Clear();

            foreach(var listener in m_Listeners)
            {
                m_TempList.Add(listener.Key);
            }

            int listenerCount = m_TempList.Count;
            for (int i = 0; i < listenerCount; ++i)
            {                               
                m_TempList[i].Process();                          
            }
        }
    }
}
