using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelraLor;

namespace AlnoTix
{
    /// <summary>
    /// Handed to the listeners of RightClickService.ContextMenuOpening; they add the items that
    /// apply to the clicked entity.
    /// </summary>
    public class RightClickEventArgs : EventArgs
    {
        private readonly List<ToolStripItem> m_Items = new List<ToolStripItem>();

        public RightClickEventArgs(Entity pickedObject)
        {
            PickedObject = pickedObject;
        }

        /// <summary>
        /// The entity under the mouse, or null when the click hit nothing.
        /// </summary>
        public Entity PickedObject { get; }

        public List<ToolStripItem> Items { get { return m_Items; } }

        /// <summary>
        /// Each call adds its items as one group, separated from the items added before.
        /// </summary>
        public void AddMenuItems(List<ToolStripItem> items)
        {
            if (items.Count == 0)
            {
                return;
            }
            if (m_Items.Count > 0)
            {
                m_Items.Add(new ToolStripSeparator());
            }
            m_Items.AddRange(items);
        }
    }

    /// <summary>
    /// Shows the entity right-click menu in the render view: a right click that is not a drag picks
    /// the entity under the mouse and the listeners of ContextMenuOpening fill the menu.
    /// </summary>
    public class RightClickService : IService
    {
        private System.Drawing.Point m_DownLocation;
        private bool m_RightDown;

        public event EventHandler<RightClickEventArgs> ContextMenuOpening;

        #region IService Members

        public virtual string Name { get { return "RightClickService"; } }

        public virtual bool Initialize() { return true; }
        public virtual bool Start() { return true; }
        public virtual bool Stop() { return true; }
        public virtual void AddMenuItem() { }

        public virtual void OnGameStarted(object sender, EventArgs e) { }
        public virtual void OnGameExits(object sender, EventArgs e) { }
        public virtual void OnGamePaused(object sender, EventArgs e) { }
        public virtual void OnGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnClientGamePaused(object sender, EventArgs e) { }
        public virtual void OnClientGameUnpaused(object sender, EventArgs e) { }
        public virtual void OnLevelLoaded(object sender, EventArgs e) { }
        public virtual void OnLevelStarted(object sender, EventArgs e) { }
        public virtual void OnLevelTemplateLoaded(object sender, EventArgs e) { }
        public virtual void OnLevelUnloaded(object sender, EventArgs e) { }
        public virtual void OnModuleLoaded(object sender, EventArgs e) { }
        public virtual void OnModuleUnloaded(object sender, EventArgs e) { }

        public virtual bool MouseDown(object sender, MouseEventArgs eventArgs)
        {
            m_RightDown = eventArgs.Button == MouseButtons.Right;
            m_DownLocation = eventArgs.Location;
            return false;
        }

        public virtual bool MouseMove(object sender, MouseEventArgs eventArgs) { return false; }

        /// <summary>
        /// A right button released where it was pressed opens the menu. The event is not consumed,
        /// so the interaction modes still see it.
        /// </summary>
        public virtual bool MouseUp(object sender, MouseEventArgs eventArgs)
        {
            if (eventArgs.Button != MouseButtons.Right || !m_RightDown || eventArgs.Location != m_DownLocation)
            {
                return false;
            }
            m_RightDown = false;

            RightClickEventArgs args = new RightClickEventArgs(Pick(eventArgs));
            ContextMenuOpening?.Invoke(this, args);

            Control control = sender as Control;
            if (args.Items.Count > 0 && control != null)
            {
                ContextMenuStrip menu = new ContextMenuStrip();
                menu.Items.AddRange(args.Items.ToArray());
                menu.Closed += (s, e) => ((ContextMenuStrip)s).BeginInvoke(new MethodInvoker(((ContextMenuStrip)s).Dispose));
                menu.Show(control, eventArgs.Location);
            }
            return false;
        }

        public virtual void MouseWheel(object sender, MouseEventArgs eventArgs) { }
        public virtual void MouseDrag(object sender, DragEventArgs eventArgs) { }
        public virtual void DragEnter(object sender, DragEventArgs eventArgs) { }
        public virtual void DragLeave(object sender, EventArgs eventArgs) { }
        public virtual void DragDrop(object sender, DragEventArgs eventArgs) { }
        public virtual void KeyDown(object sender, KeyEventArgs e) { }
        public virtual void KeyUp(object sender, KeyEventArgs e) { }
        public virtual void KeyPress(object sender, KeyPressEventArgs e) { }
        public virtual void DoubleClick(object sender, MouseEventArgs e) { }
        public virtual void SaveLayout(object sender, EventArgs e) { }
        public virtual void LoadLayout(object sender, EventArgs e) { }
        public virtual void EnableUI() { }
        public virtual void DisableUI() { }

        #endregion

        /// <summary>
        /// The entity under the mouse, or null without a game, a ray caster or a hit.
        /// </summary>
        private static Entity Pick(MouseEventArgs e)
        {
            ToolFramework framework = ToolFramework.Instance;
            if (framework.Game == null || framework.RayCaster == null || framework.CurrentCamera == null)
            {
                return null;
            }
            Ray ray = framework.CurrentCamera.WindowPointToRay(e.X, e.Y);
            PickResult result = framework.RayCaster.Pick(ray, true, ~0);
            return result != null && result.Hit ? result.TargetObject : null;
        }
    }
}
