/*
 * Hosts a WPF SidebarPanel inside an ElementHost so it can live in a WinForms dock control. The
 * panel's IsSelectionLocked is bound two-way to this form's property of the same name. While
 * unlocked, selection calls update both the panel and its NeedsCheckout flag. While locked, they
 * update only a cache, which is applied on unlock if it differs from what the panel shows. Version
 * control events and the checkout command recompute NeedsCheckout from the shown selection.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;
using EditorFramework.Sidebar;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Data;
using System.Drawing;
using BelraLor.Controls;
using Binding = System.Windows.Data.Binding;

namespace AlnoTix
{
    public class SidebarPanelForm : DockContentControl, INotifyPropertyChanged
    {
        /// <summary>
        /// This is a wrapper class for a WPF SidebarPanel to allow it to work
        /// with WinForms attributes.
        /// </summary>

        bool m_IsSelectionLocked;
        ElementHost m_Host;
        SidebarPanel m_Panel;
        /// <summary>
        /// While locked, this holds the latest selection received. When locking begins, it holds a
        /// snapshot of the shown selection.
        /// </summary>
        List<ISelectable> m_CachedSelectedObjects;
        /// <summary>
        /// The objects the panel currently shows. GetNeedsCheckout and CheckoutSelection read this
        /// list.
        /// </summary>
        List<ISelectable> m_SelectedObjects;

        public SidebarPanelForm()
        {
            m_IsSelectionLocked = false;
            m_Host = new ElementHost();
            m_Panel = new SidebarPanel();
            m_CachedSelectedObjects = new List<ISelectable>();
            m_SelectedObjects = new List<ISelectable>();

            // If any setup step throws, the partly built control is disposed and the original
            // exception is rethrown.
            try
            {
                // The path must match the name raised by OnPropertyChanged. That lets a lock
                // toggled in the panel reach the setter, and a lock set in code reach the panel.
                Binding lockBinding = new Binding("IsSelectionLocked");
                lockBinding.Source = this;
                lockBinding.Mode = BindingMode.TwoWay;

                BindingOperations.SetBinding(m_Panel, SidebarPanel.IsSelectionLockedProperty, lockBinding);

                // Configure the embedded tool strip
                m_Panel.WinFormsToolStrip.BackColor = Color.FromArgb(51, 51, 51);
                m_Panel.WinFormsToolStrip.GripStyle = ToolStripGripStyle.Hidden;
                m_Panel.WinFormsToolStrip.AllowDrop = false;
                m_Panel.WinFormsToolStrip.AllowItemReorder = false;
                m_Panel.WinFormsToolStrip.AllowMerge = false;
                m_Panel.WinFormsToolStrip.Renderer = new ToolStripNoBorderRenderer();

                this.m_Panel.CheckoutCommand = new BelraLor.Commands.DelegateCommand(this.OnCheckoutCommand);
                this.m_Panel.CloseCommand = new BelraLor.Commands.DelegateCommand(this.OnCloseCommand);

                m_Host.Child = m_Panel;
                Controls.Add(m_Host);
                m_Host.Dock = DockStyle.Fill;
                
                this.Name = "SidebarPanel";
                this.Text = "Sidebar";

                var pluginService = ToolFramework.Instance.ServiceManagerInstance.GetService<PluginService>();
                var versionControlPlugin = pluginService.GetPlugin<IVersionControlPlugin>();

                // Without the plugin no handlers are attached, so NeedsCheckout changes only on
                // selection changes and the checkout command.
                if (versionControlPlugin != null)
                {
                    versionControlPlugin.EntityCheckedOutEvent += OnCheckoutEvent;
                    versionControlPlugin.ObjectsStatusRefreshedEvent += OnEntityStatusRefreshedEvent;
                }
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        public void SetSelectedObjects(SelectionSet selection)
        {
            // While locked, the panel keeps its old selection.
            if (!IsSelectionLocked)
            {
                m_SelectedObjects.Clear();
                m_SelectedObjects.AddRange(selection);

                m_Panel.SetSelectedObjects(selection);
                // This must come after m_SelectedObjects is updated, because GetNeedsCheckout
                // reads that list.
                m_Panel.NeedsCheckout = GetNeedsCheckout();
            }
            else
            {
                // cache the selection in case we need it later
                m_CachedSelectedObjects.Clear();
                m_CachedSelectedObjects.AddRange(selection);
            }
        }

        public void ClearSelectedObjects()
        {
            if (!IsSelectionLocked)
            {
                m_SelectedObjects.Clear();

                m_Panel.ClearSelectedObjects();
                m_Panel.NeedsCheckout = GetNeedsCheckout();
            }
            else
            {
                // Clearing while locked empties the cache. An unlock then pushes an empty
                // selection if the shown one was not empty.
                m_CachedSelectedObjects.Clear();
            }
        }

		public void AddToolStripItem(ToolStripItem item)
		{
			// Adding the same item twice is ignored. Any add makes the strip visible.
			if (!m_Panel.WinFormsToolStrip.Items.Contains(item))
			{
				m_Panel.WinFormsToolStrip.Items.Add(item);
				m_Panel.ShowWinFormsToolStrip = true;
			}
		}

		public void RemoveToolStripItem(ToolStripItem item)
		{
			m_Panel.WinFormsToolStrip.Items.Remove(item);
			// The strip is hidden once its last item is removed.
			m_Panel.ShowWinFormsToolStrip = (m_Panel.WinFormsToolStrip.Items.Count > 0);
		}

        public bool IsSelectionLocked
        {
            get { return m_IsSelectionLocked; }
            set
            {
                // Acting only on a real change keeps a value echoed back by the two-way binding
                // from rerunning the cache logic or raising the event again.
                if (m_IsSelectionLocked != value)
                {
                    m_IsSelectionLocked = value;
                    // The cache is reconciled before listeners hear of the change.
                    OnIsSelectionLockedChanged();

                    OnPropertyChanged("IsSelectionLocked");
                }
            }
        }
        
        private void OnCheckoutCommand(object obj)
        {
            // A failed checkout leaves NeedsCheckout true.
            m_Panel.NeedsCheckout = !CheckoutSelection();
        }

        private void OnCloseCommand(object obj)
        {
            PanelService panelService = ToolFramework.Instance != null && ToolFramework.Instance.ServiceManagerInstance != null
                ? (PanelService)(ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService)))
                : null;

            if (panelService != null && Visible)
            {
                panelService.Hide(this);
            }

            // If the selection is locked, this clears only the cache.
            ClearSelectedObjects();
        }

        private bool CheckoutSelection()
        {
            return new SelectionSet(m_SelectedObjects).OpenForEdit();
        }

        private bool GetNeedsCheckout()
        {
            // An empty selection never needs checkout.
            if (m_SelectedObjects.Count == 0)
                return false;

            return new SelectionSet(m_SelectedObjects).Locked;
        }

        private void OnCheckoutEvent(object sender, EntityCheckedOutEventArgs e)
        {
            // Both version control events trigger the same recalculation against the shown
            // selection.
            m_Panel.NeedsCheckout = GetNeedsCheckout();
        }

        private void OnEntityStatusRefreshedEvent(object sender, EditableObjectsStatusRefreshedEventArgs e)
        {
            m_Panel.NeedsCheckout = GetNeedsCheckout();
        }

        private void OnIsSelectionLockedChanged()
        {
            if (!IsSelectionLocked)
            {
                // if we stopped holding our selection, compare it with our cache
                // to see if we missed any changes
                if (!m_CachedSelectedObjects.SequenceEqual(m_SelectedObjects))
                {
                    // The lock field is already false here, so SetSelectedObjects takes its
                    // unlocked branch. Example: lock while showing [A], select B while locked, and
                    // the cache becomes [B]. On unlock [B] differs from [A], so B is shown. If
                    // they match, the cache is left as it is.
                    SetSelectedObjects(new SelectionSet(m_CachedSelectedObjects));
                    m_CachedSelectedObjects.Clear();
                }
            }
            else
            {
                // If we started holding our selection, cache the current selection so
                // we can compare it against the next selection if we unlock.
                m_CachedSelectedObjects.Clear();
                // This snapshot means that unlocking with no new selection finds the lists equal
                // and changes nothing.
                m_CachedSelectedObjects.AddRange(m_SelectedObjects);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying to a local keeps a handler removed between the check and the call from
            // causing a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        virtual public event PropertyChangedEventHandler PropertyChanged = null;
    }
}
