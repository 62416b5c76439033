/*
 * Manages the editor's dockable panels in two hosts: WinForms DockContent panels kept in a list
 * and placed on the main dock panel, and anchorables in a WPF docking manager, which wraps
 * WinForms controls in a WindowsFormsHost. Initialize has to run before any panel call, since it
 * creates the list that Stop later disposes and clears. The docking-manager side stays inert until
 * SetDockingManager supplies a manager. Game pause and unpause enable or disable the visible
 * panels and forward editor start or stop to each IToolPanel. Layouts are kept in two files,
 * Layout.config and DockPanel.config, and restored panels are marked through DockContent.SetLoaded
 * so later default Show calls keep their places.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using EditorFramework.Interfaces;
using WeifenLuo.WinFormsUI.Docking;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;


namespace AlnoTix
{    
    /// <summary>
    /// Acts as one service among others, receiving editor, game and input callbacks through
    /// IService; only pause, unpause and the layout handlers do work here, and the input handlers
    /// report false, leaving the events unclaimed.
    /// </summary>
    public class PanelService :
        IService
    {
        // Newer IService hooks that this service does not use.
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void DragEnter(object sender, System.Windows.Forms.DragEventArgs e) { }
        public virtual void DragLeave(object sender, EventArgs e) { }

        /// <summary>
        /// Holds the callback passed to LoadFromXml, which maps each saved persist string back to a
        /// live panel.
        /// </summary>
        private DeserializeDockContent m_deserializeDockContent = null;
        /// <summary>
        /// Null until Initialize runs; Stop disposes every entry and empties it, but the list
        /// object itself stays.
        /// </summary>
        private List<WeifenLuo.WinFormsUI.Docking.DockContent> m_panels = null;

        /// <summary>
        /// Initialize sets this to false and Stop to true; read through the Stopping property.
        /// </summary>
        private bool m_Stopping;

        public virtual String Name
        {
            get { return "PanelService"; }
        }

        public List<WeifenLuo.WinFormsUI.Docking.DockContent> Panels
        {
            get {return m_panels;}
        }

        // Initializes the service.
        public virtual bool Initialize()
        {
            m_panels = new List<WeifenLuo.WinFormsUI.Docking.DockContent>();

            m_Stopping = false;

            return true;
        }

        // Starts the service.
        public virtual bool Start()
        {
            return true;
        }

        // Stops the service.
        // Everything should get cleaned up and deallocated.  The service should be back in the state it was in before Initialize() was called.
        public virtual bool Stop()
        {
            // Set before the panels are disposed, so anything run during their disposal already
            // sees Stopping as true.
            m_Stopping = true;
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel != null)
                {
                    panel.Dispose();
                }
            }

            m_panels.Clear();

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
            // Pausing the game hands control back to the editor: visible panels are re-enabled,
            // then each IToolPanel's EditorStartedHandler is invoked with a null sender; panels
            // that are not IToolPanel, or have no handler, are skipped.
            EnableUI();

            IToolPanel toolPanel = null;
            EventHandler handler = null;
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent temp in m_panels)
            {
                toolPanel = temp as IToolPanel;
                if (toolPanel != null)
                {
                    handler = toolPanel.EditorStartedHandler;
                    if (handler != null)
                    {
                        handler(null, EventArgs.Empty);
                    }
                }
            }
        }

        public virtual void OnGameUnpaused(object sender, EventArgs e)
        {
            // Mirror of OnGamePaused: visible panels are disabled while the game runs, and each
            // IToolPanel gets its EditorStoppedHandler.
            DisableUI();

            IToolPanel toolPanel = null;
            EventHandler handler = null;
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent temp in m_panels)
            {
                toolPanel = temp as IToolPanel;
                if (toolPanel != null)
                {
                    handler = toolPanel.EditorStoppedHandler;
                    if (handler != null)
                    {
                        handler(null, EventArgs.Empty);
                    }
                }
            }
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

        /// <summary>
        /// Saves both layouts: the docking manager's WPF panels, and the main dock panel's WinForms
        /// panels, which it holds as a document.
        /// </summary>
        public virtual void SaveLayout(object sender, EventArgs e)
        {
            // m_Docking stays null until SetDockingManager is called, so without a manager only
            // the main dock panel's layout is written.
            if (m_Docking != null)
            {
                SaveDockingLayout();
            }
            // Written on every call, whether or not a docking manager exists.
            ToolFramework.Instance.MainDockPanel.SaveAsXml(LayoutConfigFileName);
        }

        /// <summary>
        /// Restores the docking manager's layout, then the main dock panel's saved layout from
        /// DockPanel.config in the current directory. Panels docked to the main panel before
        /// loading but not named in the file end up hidden at DockRight instead of detached.
        /// </summary>
        public virtual void LoadLayout(object sender, EventArgs e)
        {
            // Collects the panels that were on the main dock panel before loading, so any that the
            // file does not mention can be put back afterwards.
            List<WeifenLuo.WinFormsUI.Docking.DockContent> contents = null;

            // The docking manager's layout is restored first and does not depend on
            // DockPanel.config existing.
            if (m_Docking != null)
            {
                LoadDockingLayout();
            }


            // With no DockPanel.config, or no main dock panel, the WinForms layout is left exactly
            // as it is.
            if (System.IO.File.Exists(LayoutConfigFileName) == true &&
                ToolFramework.Instance.MainDockPanel != null)
            {
                try
                {
                    contents = new List<WeifenLuo.WinFormsUI.Docking.DockContent>();
                    // Only panels on the main dock panel are remembered; panels on another dock
                    // panel, or on none, are not re-docked below.
                    foreach (WeifenLuo.WinFormsUI.Docking.DockContent content in this.m_panels)
                    {
                        if (content.DockPanel == ToolFramework.Instance.MainDockPanel)
                        {
                            contents.Add(content);
                        }
                    }

                    // Iterates over a copy, because clearing a content's DockPanel takes it out of
                    // the Contents collection being walked.
                    foreach (IDockContent content in new List<IDockContent>(ToolFramework.Instance.MainDockPanel.Contents))
                    {
                        // Every content is detached first, so LoadFromXml starts from an empty
                        // dock panel and re-docks only what the file names.
                        content.DockHandler.DockPanel = null;
                    }

                    // Persist strings are matched to panels by full type name, with the render
                    // form as the last fallback.
                    m_deserializeDockContent = new DeserializeDockContent(GetContentFromPersistString);
                    ToolFramework.Instance.MainDockPanel.LoadFromXml(LayoutConfigFileName, m_deserializeDockContent);

                    foreach (WeifenLuo.WinFormsUI.Docking.DockContent content in contents)
                    {
                        // A remembered panel that is still detached was not in the file; it is
                        // docked at DockRight and hidden so it can still be shown later. For
                        // example, a panel added after the file was saved comes back hidden on the
                        // right.
                        if (content.DockPanel == null)
                        {
                            content.DockPanel = ToolFramework.Instance.MainDockPanel;
                            content.DockState = DockState.DockRight;
                            content.Hide();
                        }
                    }

                    // Visible panels were placed by the file, so SetLoaded marks their dock panel
                    // and state as set, and later Show calls with defaults keep the loaded
                    // position; panels not of this namespace's DockContent type are skipped by the
                    // cast.
                    foreach (WeifenLuo.WinFormsUI.Docking.DockContent content in this.m_panels)
                    {
                        if (content.Visible == true)
                        {
                            (content as DockContent)?.SetLoaded();
                        }
                    }
                }
                catch (ObjectDisposedException)
                {
                    // Only these three exception types show the message; any other exception from
                    // loading goes to the caller. Panels already detached stay as the loop left
                    // them.
                    MessageBox.Show("Failed to parse DockPanel.config", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (ArgumentOutOfRangeException)
                {
                    MessageBox.Show("Failed to parse DockPanel.config", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                catch (InvalidOperationException)
                {
                    MessageBox.Show("Failed to parse DockPanel.config", "Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        public virtual void DoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Hidden panels are skipped, so their Enabled state stays whatever it was; null entries
        /// are tolerated.
        /// </summary>
        public virtual void EnableUI()
        {
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel != null)
                {
                    if (panel.IsHidden == false)
                    {
                        panel.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Same walk as EnableUI with the opposite value, so a hidden panel keeps its state across
        /// a pause and unpause cycle.
        /// </summary>
        public virtual void DisableUI()
        {
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel != null)
                {
                    if (panel.IsHidden == false)
                    {
                        panel.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps at most one panel per exact runtime type in the WinForms list; a subclass counts
        /// as a different type. Adding a second panel of a type already held returns false and
        /// leaves the list unchanged.
        /// </summary>
        public bool AddPanel(WeifenLuo.WinFormsUI.Docking.DockContent panel)
        {
            bool found = false;

            foreach (WeifenLuo.WinFormsUI.Docking.DockContent existing in m_panels)
            {
                if (existing.GetType() == panel.GetType())
                {
                    found = true;
                    break;
                }
            }

            if (found == false)
            {
                m_panels.Add(panel);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the first panel whose Name compares equal to the given name, or null when none
        /// does.
        /// </summary>
        public WeifenLuo.WinFormsUI.Docking.DockContent GetPanel(string name)
        {
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel.Name.CompareTo(name) == 0)
                {
                    return panel;
                }
            }
            return null;
        }

        public WeifenLuo.WinFormsUI.Docking.DockContent GetPanel(System.Type type)
        {
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel.GetType() == type)
                {
                    return panel;
                }
            }
            return null;
        }

        /// <summary>
        /// Hides and forgets the first panel with that name without disposing it; unknown names do
        /// nothing.
        /// </summary>
        public void RemovePanel(string name)
        {
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel.Name.CompareTo(name) == 0)
                {
                    panel.Hide();
                    // The loop breaks right after Remove, so the enumeration never goes on over a
                    // list that has just changed.
                    m_panels.Remove(panel);
                    break;
                }
            }
        }

        /// <summary>
        /// Type.ToString gives the namespace-qualified type name, so a saved entry matches the
        /// first held panel of that exact type. The render form is checked only when no panel
        /// matches, and null is returned when neither matches.
        /// </summary>
        public WeifenLuo.WinFormsUI.Docking.IDockContent GetContentFromPersistString(string persistString)
        {
            foreach (IDockContent panel in m_panels)
            {
                if (panel.GetType().ToString() == persistString)
                {
                    return panel;
                }
            }

            if (ToolFramework.Instance.RenderForm.GetType().ToString() == persistString)
            {
                return ToolFramework.Instance.RenderForm as IDockContent;
            }
            else
            {
                return null;
            }
        }

        #region Docking manager

        /// <summary>
        /// The WPF docking state, kept apart so the service also loads where WPF is missing.
        /// </summary>
        private sealed class Docking
        {
            public DockingManager Manager;
            /// <summary>
            /// The service's own record of the anchorables it docked; every lookup searches this
            /// list, and LoadDockingLayout rebuilds it from the live layout.
            /// </summary>
            public readonly List<LayoutAnchorable> Anchorables = new List<LayoutAnchorable>();
        }

        /// <summary>
        /// Null until SetDockingManager; while it is null, lookups find no anchorable, and Show,
        /// Hide and Activate fall back to the WinForms control.
        /// </summary>
        private Docking m_Docking;

        /// <summary>
        /// Folder of the saved panel layout.
        /// </summary>
        public BelraLor.Path ConfigFolder { get; set; }

        /// <summary>
        /// The WPF docking manager of the editor window; panels added afterwards dock in it.
        /// </summary>
        public void SetDockingManager(DockingManager dockingManager)
        {
            // Calling this again replaces the whole state, dropping the record of anchorables
            // added through the earlier manager.
            m_Docking = new Docking { Manager = dockingManager };
        }

        public bool AddPanel(object panel, EDockState dockState)
        {
            // The title comes from PanelTitle: a control's Text, else its Name, or a WPF element's
            // Name.
            return AddPanel(panel, PanelTitle(panel), dockState);
        }

        /// <summary>
        /// Docks a WinForms panel or a WPF element in the docking manager, hidden until shown. Only
        /// one panel per type is kept; adding a second of the same type returns false.
        /// </summary>
        public bool AddPanel(object panel, string title, EDockState dockState)
        {
            // Uniqueness is checked against the exact type of the panels that anchorables show,
            // not against the WinForms list.
            if (FindAnchorable(p => p.GetType() == panel.GetType()) != null)
            {
                return false;
            }
            AddAnchorable(panel, title, dockState);
            return true;
        }

        /// <summary>
        /// Docks one more panel of a type that may be open several times (e.g. one per resource).
        /// </summary>
        public void AddNonUniquePanel(object panel, EDockState dockState)
        {
            // No type check, so any number of panels of one type can be docked; each still gets
            // its own anchorable.
            AddAnchorable(panel, PanelTitle(panel), dockState);
        }

        public void RemoveNonUniquePanel(object panel)
        {
            RemovePanel(panel);
        }

        /// <summary>
        /// Takes a panel out of the docking manager and out of the service.
        /// </summary>
        public void RemovePanel(object panel)
        {
            // The anchorable is closed and dropped from the record, then the panel leaves the
            // WinForms list; the cast matters only for WinForms DockContent panels, the only kind
            // that list holds.
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                m_Docking.Anchorables.Remove(anchorable);
                anchorable.Close();
            }
            m_panels.Remove(panel as WeifenLuo.WinFormsUI.Docking.DockContent);
        }

        /// <summary>
        /// The docked panel of type T, WinForms or WPF, or null.
        /// </summary>
        public T GetPanel<T>() where T : class
        {
            // The WinForms list is searched first, then the anchorables. For example, a WPF
            // element of type T is found only in the second step, unwrapped by PanelOf.
            foreach (WeifenLuo.WinFormsUI.Docking.DockContent panel in m_panels)
            {
                if (panel is T)
                {
                    return (T)(object)panel;
                }
            }
            LayoutAnchorable found = FindAnchorable(p => p is T);
            // PanelOf returns the hosted control for WinForms panels, so the cast yields the panel
            // itself rather than its host.
            return found != null ? (T)PanelOf(found) : null;
        }

        public T GetFrameworkElement<T>() where T : System.Windows.FrameworkElement
        {
            return GetPanel<T>();
        }

        /// <summary>
        /// A panel without an anchorable, such as one added only through the WinForms AddPanel, is
        /// shown directly when it is a Control; other objects are ignored.
        /// </summary>
        public void Show(object panel)
        {
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                anchorable.Show();
            }
            else
            {
                (panel as Control)?.Show();
            }
        }

        /// <summary>
        /// Same lookup and fallback as Show; hiding an anchorable keeps it in the layout so it can
        /// be shown again.
        /// </summary>
        public void Hide(object panel)
        {
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                anchorable.Hide();
            }
            else
            {
                (panel as Control)?.Hide();
            }
        }

        /// <summary>
        /// Setting IsActive focuses the anchorable in the docking manager; without one, only a Form
        /// can be activated.
        /// </summary>
        public void Activate(object panel)
        {
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                anchorable.IsActive = true;
            }
            else
            {
                (panel as Form)?.Activate();
            }
        }

        /// <summary>
        /// Titles and icons exist only on anchorables, so panels not docked in the manager are left
        /// unchanged.
        /// </summary>
        public void SetTitle(object panel, string title)
        {
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                anchorable.Title = title;
            }
        }

        public void SetIcon(object panel, Uri iconUri)
        {
            LayoutAnchorable anchorable = FindAnchorable(panel);
            if (anchorable != null)
            {
                // The image is loaded from the given URI by WPF's BitmapImage.
                anchorable.IconSource = new System.Windows.Media.Imaging.BitmapImage(iconUri);
            }
        }

        /// <summary>
        /// A control with empty Text falls back to its Name; an object that is neither a control
        /// nor a WPF element gets a null title.
        /// </summary>
        private static string PanelTitle(object panel)
        {
            Control control = panel as Control;
            if (control != null)
            {
                return string.IsNullOrEmpty(control.Text) ? control.Name : control.Text;
            }
            return (panel as System.Windows.FrameworkElement)?.Name;
        }

        /// <summary>
        /// Wraps a WinForms control in a WindowsFormsHost, registers WinForms dock contents in the
        /// WinForms list, then adds the anchorable to the manager in the requested place and hides
        /// it.
        /// </summary>
        private void AddAnchorable(object panel, string title, EDockState dockState)
        {
            object content = panel;
            Control control = panel as Control;
            if (control != null)
            {
                Form form = control as Form;
                if (form != null)
                {
                    // A Form can only be placed inside a host as a child once it is no longer
                    // top-level; its border is removed so it fills the anchorable cleanly.
                    form.TopLevel = false;
                    form.FormBorderStyle = FormBorderStyle.None;
                }
                control.Dock = DockStyle.Fill;
                control.Visible = true;
                content = new System.Windows.Forms.Integration.WindowsFormsHost { Child = control };
                WeifenLuo.WinFormsUI.Docking.DockContent dockContent = panel as WeifenLuo.WinFormsUI.Docking.DockContent;
                // The Contains check keeps a panel already held from being listed twice, so
                // EnableUI, GetPanel and Stop see each DockContent once.
                if (dockContent != null && !m_panels.Contains(dockContent))
                {
                    m_panels.Add(dockContent);
                }
            }

            // ContentId is the panel's full type name; the layout serializer uses it to match
            // saved entries to these anchorables when the layout is loaded.
            LayoutAnchorable anchorable = new LayoutAnchorable
            {
                Title = title,
                ContentId = panel.GetType().FullName,
                Content = content
            };
            m_Docking.Anchorables.Add(anchorable);

            // A floating panel is first added with the default strategy and then floated, since it
            // has to be part of the layout before Float can move it.
            if (dockState == EDockState.Float)
            {
                anchorable.AddToLayout(m_Docking.Manager, AnchorableShowStrategy.Most);
                anchorable.Float();
            }
            else
            {
                anchorable.AddToLayout(m_Docking.Manager, ShowStrategy(dockState));
            }
            // Every new anchorable starts hidden; callers reveal it through Show.
            anchorable.Hide();
        }

        /// <summary>
        /// Maps a dock state to the side the anchorable is first placed on; auto-hide variants
        /// share their side, for example DockTopAutoHide gives Top, and any other state gives Most.
        /// </summary>
        private static AnchorableShowStrategy ShowStrategy(EDockState dockState)
        {
            switch (dockState)
            {
                case EDockState.DockLeft:
                case EDockState.DockLeftAutoHide:
                    return AnchorableShowStrategy.Left;
                case EDockState.DockTop:
                case EDockState.DockTopAutoHide:
                    return AnchorableShowStrategy.Top;
                case EDockState.DockBottom:
                case EDockState.DockBottomAutoHide:
                    return AnchorableShowStrategy.Bottom;
                case EDockState.DockRight:
                case EDockState.DockRightAutoHide:
                    return AnchorableShowStrategy.Right;
                default:
                    return AnchorableShowStrategy.Most;
            }
        }

        /// <summary>
        /// The WinForms panel or WPF element an anchorable shows.
        /// </summary>
        private static object PanelOf(LayoutAnchorable anchorable)
        {
            // WinForms panels sit inside a WindowsFormsHost, so its Child is returned; WPF content
            // is returned as is.
            System.Windows.Forms.Integration.WindowsFormsHost host = anchorable.Content as System.Windows.Forms.Integration.WindowsFormsHost;
            return host != null ? host.Child : anchorable.Content;
        }

        private LayoutAnchorable FindAnchorable(object panel)
        {
            // Matches by reference, so only the very same panel object finds its anchorable.
            return FindAnchorable(p => p == panel);
        }

        private LayoutAnchorable FindAnchorable(Predicate<object> match)
        {
            // Without a docking manager there is nothing to search, and every lookup gives null.
            return m_Docking != null ? FindDockedAnchorable(match) : null;
        }

        private LayoutAnchorable FindDockedAnchorable(Predicate<object> match)
        {
            return m_Docking.Anchorables.Find(a => match(PanelOf(a)));
        }

        private string DockingLayoutFileName
        {
            // Placed in ConfigFolder when one is set, otherwise in the current directory at the
            // time of the call.
            get { return Path.Combine(ConfigFolder != null ? ConfigFolder.ToString() : Directory.GetCurrentDirectory(), "Layout.config"); }
        }

        /// <summary>
        /// Writes the docking manager's layout to Layout.config in the config folder.
        /// </summary>
        private void SaveDockingLayout()
        {
            // File.Create overwrites any earlier layout file.
            using (FileStream stream = File.Create(DockingLayoutFileName))
            {
                new XmlLayoutSerializer(m_Docking.Manager).Serialize(stream);
            }
        }

        /// <summary>
        /// Restores the layout from Layout.config; panels are matched by their type name.
        /// </summary>
        private void LoadDockingLayout()
        {
            // A missing file leaves the manager's current layout and the anchorable record
            // untouched.
            if (!File.Exists(DockingLayoutFileName))
            {
                return;
            }
            XmlLayoutSerializer serializer = new XmlLayoutSerializer(m_Docking.Manager);
            using (FileStream stream = File.OpenRead(DockingLayoutFileName))
            {
                // Anchorables read from the file are matched to the manager's existing ones by
                // ContentId, which AddAnchorable set to the panel's type name.
                serializer.Deserialize(stream);
            }
            // After deserializing, the record is rebuilt from the live layout, so it refers to the
            // anchorables the manager now holds; entries without content are left out.
            m_Docking.Anchorables.Clear();
            foreach (LayoutElement element in m_Docking.Manager.Layout.Descendents())
            {
                LayoutAnchorable anchorable = element as LayoutAnchorable;
                if (anchorable != null && anchorable.Content != null)
                {
                    m_Docking.Anchorables.Add(anchorable);
                }
            }
            // Hidden anchorables are collected too; the Contains check keeps a single entry for
            // any the walk above already found.
            foreach (LayoutAnchorable anchorable in m_Docking.Manager.Layout.Hidden)
            {
                if (anchorable.Content != null && !m_Docking.Anchorables.Contains(anchorable))
                {
                    m_Docking.Anchorables.Add(anchorable);
                }
            }
        }

        #endregion

        /// <summary>
        /// True from Stop until the next Initialize.
        /// </summary>
        public bool Stopping
        {
            get { return m_Stopping; }
        }

        private string LayoutConfigFileName
        {
            // Unlike Layout.config, this file always lives in the current directory, so its place
            // depends on the working directory when saving or loading.
            get { return Path.Combine(System.IO.Directory.GetCurrentDirectory(), "DockPanel.config"); }
        }
    }

    /// <summary>
    /// Dock content that remembers whether its dock panel and dock state were ever assigned, so
    /// Show with defaults fills in only what is still unset.
    /// </summary>
    public class DockContent : WeifenLuo.WinFormsUI.Docking.DockContent
    {
        private bool m_DockStateSet;
        private bool m_DockPanelSet;

        /// <summary>
        /// Closing hides the panel instead of disposing it; if setting HideOnClose throws, the
        /// finally block disposes the half-built object before the exception leaves.
        /// </summary>
        public DockContent() :
            base()
        {
            m_DockStateSet = false;
            m_DockPanelSet = false;

            bool success = false;

            try
            {
                HideOnClose = true;

                success = true;
            }
            finally
            {
                if (success == false)
                {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// These members hide the library's members instead of overriding them, so the flags change
        /// only when the call goes through this type; a reference typed as the library's
        /// DockContent sets the base value directly.
        /// </summary>
        public virtual new WeifenLuo.WinFormsUI.Docking.DockPanel DockPanel
        {
            get
            {
                return base.DockPanel;
            }
            set
            {
                base.DockPanel = value;

                m_DockPanelSet = true;
            }
        }

        public virtual new WeifenLuo.WinFormsUI.Docking.DockState DockState
        {
            set
            {
                base.DockState = value;

                m_DockStateSet = true;
            }
        }

        /// <summary>
        /// With keepDockState false the defaults are always applied through the library's Show;
        /// with true, only the values never set are filled in by the overload below.
        /// </summary>
        public virtual new void Show(DockPanel defaultDockPanel, DockState defaultDockState, bool keepDockState)
        {
            if (keepDockState == false)
            {
                base.Show(defaultDockPanel, defaultDockState);
            }
            else
            {
                Show(defaultDockPanel, defaultDockState);
            }
        }

        /// <summary>
        /// For example, after SetLoaded both flags are true, so Show(panel, DockState.DockRight)
        /// just shows the panel where the loaded layout put it.
        /// </summary>
        public virtual new void Show(DockPanel defaultDockPanel, DockState defaultDockState)
        {
            if (m_DockPanelSet == false)
            {
                DockPanel = defaultDockPanel;
            }
            if (m_DockStateSet == false)
            {
                DockState = defaultDockState;
            }
            this.Show();
        }

        /// <summary>
        /// LoadLayout calls this on visible panels so their loaded dock panel and state count as
        /// chosen.
        /// </summary>
        public void SetLoaded()
        {
            m_DockPanelSet = true;
            m_DockStateSet = true;
        }
    }

    /// <summary>
    /// Dockable panel listing the command history: redo entries above the current position, undo
    /// entries below, and an end marker at the bottom; clicking a row undoes or redoes until that
    /// row is current.
    /// </summary>
    public class CommandStackForm : DockContent
    {
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ImageList imageList2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Row index of the current command; -1 until the first update, and kept in step with the
        /// redo count while jumping.
        /// </summary>
        private int m_SelectedIndex;     
        /// <summary>
        /// True while a click is stepping through several undos or redos, so the updates in between
        /// only track the position instead of rebuilding the list.
        /// </summary>
        private bool m_Jumping;

        private System.ComponentModel.IContainer components;        

        public CommandStackForm() :
            base()
        {
            bool success = false;

            try
            {
                // Hidden before the designer code runs, so the form is not shown while it is being
                // built.
                Hide();
                InitializeComponent();
                
                // Overrides the "CommandStackForm" name the designer code set; GetPanel and
                // RemovePanel by name look for "CommandStack".
                base.Name = "CommandStack";
                this.HideOnClose = true;
                CommandService commandService = 
                      (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                      ? (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService))
                      : null;
                // Each change to the command stacks raises CommandsUpdated, which rebuilds or
                // repositions this list through UpdateView.
                commandService.CommandsUpdated += new EventHandler<CommandEventArgs>(UpdateView);
                m_SelectedIndex = -1;
                m_Jumping = false;

                success = true;
            }
            finally
            {
                if (success == false)
                {
                    Dispose(true);
                }
            }
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandStackForm));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.listView1, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(328, 471);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
            this.listView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listView1.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this.listView1.HideSelection = false;
            this.listView1.Location = new System.Drawing.Point(3, 3);
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.ShowGroups = false;
            this.listView1.Size = new System.Drawing.Size(322, 465);
            this.listView1.SmallImageList = this.imageList1;
            this.listView1.StateImageList = this.imageList2;
            this.listView1.TabIndex = 0;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyDown);
            this.listView1.Click += new System.EventHandler(this.listView1_Click);
            // 
            // columnHeader1
            // 
            this.columnHeader1.Width = 318;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Select.png");
            this.imageList1.Images.SetKeyName(1, "Add.png");
            this.imageList1.Images.SetKeyName(2, "Translate.png");
            this.imageList1.Images.SetKeyName(3, "Rotate.png");
            this.imageList1.Images.SetKeyName(4, "PropertiesHS.png");
            this.imageList1.Images.SetKeyName(5, "Terrain.png");
            this.imageList1.Images.SetKeyName(6, "WallEditor.png");
            this.imageList1.Images.SetKeyName(7, "DeleteHS.png");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "PlayHS.png");
            // 
            // CommandStackForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 471);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "CommandStackForm";
            this.Text = "Undo/redo history";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Rebuilds the rows from the event's stacks. Undo commands are appended in enumeration
        /// order, then the end marker, then each redo command is inserted at the top, reversing
        /// their order. For example, with 2 redo and 3 undo commands, rows 0 to 1 are redo, 2 to 4
        /// undo, 5 the marker, and row 2 becomes current.
        /// </summary>
        protected void UpdateView(object sender, CommandEventArgs e)
        {
            Command command = null;                                   
            ListViewItem item;
            ListViewItem future = null;
            ListViewItem end = null;
            item = null;
            command = null;
            end = null;

            // While a click is jumping, the list is not rebuilt; only the position is tracked in
            // the else branch below.
            if (m_Jumping == false)
            {
                if (e != null)
                {
                    listView1.Items.Clear();

                    foreach (Command iter in e.m_undoStack)
                    {
                        command = iter;
                        future = new ListViewItem(command.Identifier, command.IconIndex);
                        listView1.Items.Add(future);
                    }

                    end = new ListViewItem("[--End--]");
                    listView1.Items.Add(end);

                    foreach (Command cmd in e.m_redoStack)
                    {
                        item = new ListViewItem(cmd.Identifier, cmd.IconIndex);
                        // Inserting at index 0 each time puts the last enumerated redo command at
                        // the very top.
                        listView1.Items.Insert(0, item);
                    }

                    // Widens the single column to fit the longest command text.
                    listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);

                    if (listView1.Items.Count >= e.m_redoStack.Count)
                    {
                        // The row that was current loses its marker before the new current row
                        // gets state image 0.
                        if (listView1.SelectedItems.Count > 0)
                        {
                            listView1.FocusedItem.StateImageIndex = 1;
                        }
                        listView1.SelectedItems.Clear();
                        // Row index equal to the redo count is the first row below the redo
                        // entries, that is, the current command, or the end marker when the undo
                        // stack is empty.
                        listView1.Items[e.m_redoStack.Count].Selected = true;
                        listView1.Items[e.m_redoStack.Count].Focused = true;
                        m_SelectedIndex = listView1.FocusedItem.Index;
                        listView1.FocusedItem.StateImageIndex = 0;
                    }
                }
                else
                {
                    // Without event data the rows are kept and the row at m_SelectedIndex is
                    // selected and marked again.
                    if (listView1.SelectedItems.Count > 0)
                    {
                        listView1.FocusedItem.StateImageIndex = 1;
                    }
                    listView1.SelectedItems.Clear();
                    listView1.Items[m_SelectedIndex].Selected = true;
                    listView1.Items[m_SelectedIndex].Focused = true;
                    m_SelectedIndex = listView1.FocusedItem.Index;
                    listView1.FocusedItem.StateImageIndex = 0;
                }
            }
            else
            {
                if (e != null)
                {
                    // During a jump this update only moves m_SelectedIndex to the redo count,
                    // which is what ends the click handler's loop.
                    m_SelectedIndex = e.m_redoStack.Count;
                }
            }
        }

        /// <summary>
        /// Only a single selected row acts; all markers are reset first, and the clicked row's
        /// index is compared with the current one.
        /// </summary>
        private void listView1_Click(object sender, EventArgs e)
        {
            int selectedIndex;
            if (listView1.SelectedIndices.Count != 1)
            {
                return;
            }

            foreach (ListViewItem item in listView1.Items)
            {
                item.StateImageIndex = 1;
            }

            selectedIndex = listView1.FocusedItem.Index;

            if (m_SelectedIndex != selectedIndex)
            {
                m_Jumping = true;

                CommandService commandService = 
                       (ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null)
                       ? (CommandService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(CommandService))
                       : null;

                // A lower row (higher index) means going back, so commands are undone. For
                // example, from row 2 to row 4 the loop runs Undo twice, each time waiting for
                // UpdateView to move m_SelectedIndex one row down.
                if (m_SelectedIndex < listView1.FocusedItem.Index)
                {
                    while (m_SelectedIndex != selectedIndex)                                
                    {
                        // Before the final step jumping is switched off, so the last update
                        // rebuilds the list fully and marks the new current row.
                        if (selectedIndex - m_SelectedIndex == 1)
                        {
                            m_Jumping = false;
                        }
                        // The loop condition only changes through UpdateView, reached via
                        // CommandsUpdated raised as a result of this call.
                        commandService.Undo();
                    }
                }
                else
                {
                    while (m_SelectedIndex != selectedIndex)
                    {
                        
                        // Same as the undo branch: jumping ends one step early so the last redo
                        // triggers a full rebuild.
                        if (m_SelectedIndex - selectedIndex == 1)
                        {
                            m_Jumping = false;
                        }
                        commandService.Redo();
                    }
                }                
            }
        }

        /// <summary>
        /// Marks every key as handled so keyboard input does not go on to the list's default
        /// handling; the current row then follows only clicks and command updates.
        /// </summary>
        private void listView1_KeyDown(object sender, KeyEventArgs e)
        {
            e.Handled = true;
        }
            

        #region Clean up any resources being used.

        /// <summary>
        /// When disposing, the designer components are released first; the finally block makes sure
        /// the base form is disposed even if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing == true)
            {
                try
                {
                    UnsafeDispose();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Releases the components container, which owns the two image lists created in
        /// InitializeComponent.
        /// </summary>
        private void UnsafeDispose()
        {
            if (components != null)
            {
                System.IDisposable disposable = components;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        #endregion
    }
}
