using System;
using System.Windows.Forms;

namespace AlnoTix
{
	/// <summary>
	/// Owns the editor's single top-level menu bar. Top-level entries are located by their Name,
	/// and every entry in the bar is expected to be a ToolStripMenuItem.
	/// </summary>
	public class MenuBarService : IService
	{
		/** Functional members. */
		private MenuStrip m_menuStrip;

		/** Constructor. */
		public MenuBarService()
		{
		}

		/** The unique name of this service. */
		public virtual string Name
		{
			get
			{
				return "MenuBarService";
			}
		}

		/** Allows the service to initialize all is necessary variables and perform the creation process. */
		public virtual bool Initialize()
		{
			// The strip is created only here, so Initialize must run before any other member that
			// touches the bar, or they will hit a null strip.
			SetupControlComponent();
			return true;
		}

		public virtual bool Start()
		{
			return true;
		}

		public virtual bool Stop()
		{
			return true;
		}

		/** Adds an item to the menu bar. */
		public void AddMenuItem(ToolStripMenuItem menuItem)
		{
			// Skips the add when Find already reports a match, so calling this twice does not
			// create a duplicate entry.
			if(m_menuStrip.Items.Find(menuItem.Name, false).Length == 0)
			{
				m_menuStrip.Items.Add(menuItem);
			}
		}

		/** Used to format and add the desired menu items to the bar. */
		public virtual void AddMenuItem()
		{
		}

		/** Event fired when a new game has been launched. */
		public virtual void OnGameStarted(object a, EventArgs b)
		{
		}

		/** Event fired when a game instance has been destroyed. */
		public virtual void OnGameExits(object a, EventArgs b)
		{
		}

		/** Event fired when a game instance has been paused. */
		public virtual void OnGamePaused(object a, EventArgs b)
		{
			m_menuStrip.Enabled = true;
		}

		/** Event fired when a game instance has been resumed. */
		public virtual void OnGameUnPaused(object a, EventArgs b)
		{
			m_menuStrip.Enabled = false;
		}

		/** Event fired when a level is loaded. */
		public virtual void OnLevelLoaded(object a, EventArgs b)
		{
		}

		/** Event fired when a level is about to be unloaded. */
		public virtual void OnLevelUnloaded(object a, EventArgs b)
		{
		}

		/** Event fired when a module is loaded. */
		public virtual void OnModuleLoaded(object a, EventArgs b)
		{
		}

		/** Event fired when a module is about to be unloaded. */
		public virtual void OnModuleUnloaded(object a, EventArgs b)
		{
		}

		/** Event fired when the mouse button is released. */
		public virtual bool MouseUp(object a, MouseEventArgs b)
		{
			return false;
		}

		/** Event fired when the mouse is dragging. */
		public virtual void MouseDrag(object a, DragEventArgs b)
		{
		}

		/** Event fired when the mouse is moving. */
		public virtual bool MouseMove(object a, MouseEventArgs b)
		{
			return false;
		}

		/** Event fired when the mouse button is pressed. */
		public virtual bool MouseDown(object a, MouseEventArgs b)
		{
			return false;
		}

		/** Event fired when the mouse wheel is adjusted. */
		public virtual void MouseWheel(object a, MouseEventArgs b)
		{
		}

		/** Event fired during a drag and drop from an external source. */
		public virtual void DragDrop(object a, DragEventArgs b)
		{
		}

		/** Event fired when a key is pressed. */
		public virtual void KeyDown(object a, KeyEventArgs b)
		{
		}

		/** Event fired when a key is released. */
		public virtual void KeyUp(object a, KeyEventArgs b)
		{
		}

		/** Event fired when a key is pressed. */
		public virtual void KeyPress(object a, KeyPressEventArgs b)
		{
		}

		/** Event fired when a layout should be saved. */
		public virtual void SaveLayout(object a, EventArgs b)
		{
		}

		/** Event fired when a layout should be loaded. */
		public virtual void LoadLayout(object a, EventArgs b)
		{
		}

		/** Event fired when the item has been double clicked. */
		public virtual void DoubleClick(object a, MouseEventArgs b)
		{
		}

		/** Causes the ui to be enabled and interactable. */
		public virtual void EnableUI()
		{
			foreach(ToolStripMenuItem menuItem in m_menuStrip.Items)
			{
				menuItem.Enabled = true;
			}
		}

		/** Causes the ui to be disabled and non-interactable. */
		public virtual void DisableUI()
		{	
			foreach(ToolStripMenuItem menuItem in m_menuStrip.Items)
			{
				menuItem.Enabled = false;
			}
		}

		public bool AddSubMenuItem(string menuItemToAdd, ToolStripMenuItem menuItem)
		{
			// The loop casts every top-level item to ToolStripMenuItem, so adding any other item
			// type to the bar would throw here. Only the first entry with a matching Name receives
			// the item. If no entry matches, it returns false and adds nothing.
			foreach(ToolStripMenuItem m in m_menuStrip.Items)
			{
				if(m.Name.CompareTo(menuItemToAdd) == 0)
				{
					m.DropDownItems.Add(menuItem);
					return true;
				}
			}
			return false;
		}

		public void RemoveSubMenuItem(string menuItemCategory, string stripMenuName)
		{
			foreach(ToolStripMenuItem m in m_menuStrip.Items)
			{
				if(m.Name.CompareTo(menuItemCategory) == 0)
				{
					// Only the first sub-item with a matching Name is removed. A missing category
					// or a missing sub-item is ignored without any signal.
					for(int i = 0; i < m.DropDownItems.Count; i++)
					{
						if(m.DropDownItems[i].Name.CompareTo(stripMenuName) == 0)
						{
							m.DropDownItems.RemoveAt(i);
							return;
						}
					}
				}
			}
		}

		public bool InsertSubMenuItem(string menuItemToAdd, ToolStripMenuItem menuItem)
		{
			foreach(ToolStripMenuItem m in m_menuStrip.Items)
			{
				if(m.Name.CompareTo(menuItemToAdd) == 0)
				{
					// Inserting at index 0 puts the item at the top. Repeated calls therefore
					// stack items in reverse call order.
					m.DropDownItems.Insert(0, menuItem);
					return true;
				}
			}
			return false;
		}

		public void AddSeperator(string menuItemToAdd)
		{
			foreach(ToolStripMenuItem m in m_menuStrip.Items)
			{
				if(m.Name.CompareTo(menuItemToAdd) == 0)
				{
					m.DropDownItems.Add(new ToolStripSeparator());
					return;
				}
			}
		}

		public void InsertSeperator(string menuItemToAdd)
		{
			foreach(ToolStripMenuItem m in m_menuStrip.Items)
			{
				if(m.Name.CompareTo(menuItemToAdd) == 0)
				{
					// Like InsertSubMenuItem, this places the separator above all existing
					// sub-items.
					m.DropDownItems.Insert(0, new ToolStripSeparator());
					return;
				}
			}
		}

		public void AddGenericMenuItems(string[] menuItems)
		{
			string s = null;
			ToolStripMenuItem menuItem = null;
			foreach(string menuSelection in menuItems)
			{
				// The Name gets a "c" prefix while Text keeps the raw string. For example, "File"
				// becomes Name "cFile" and Text "File", so later lookups by category must pass
				// "cFile".
				s = "c" + menuSelection;
				menuItem = new ToolStripMenuItem();
				menuItem.Name = s;
				menuItem.Text = menuSelection;
				AddMenuItem(menuItem);
			}
		}
		private void SetupControlComponent()
		{
			this.m_menuStrip = new System.Windows.Forms.MenuStrip();

			// Layout is suspended on both the strip and the form so that docking and adding the
			// strip cause a single relayout. ResumeLayout(false) followed by PerformLayout applies
			// that layout once.
			this.m_menuStrip.SuspendLayout();
			ToolFramework.Instance.MainForm.SuspendLayout();
			// menuStrip
			this.m_menuStrip.Name = "menuStrip";
			// Docking at the top reserves the bar's height above the other docked controls on the
			// main form.
			this.m_menuStrip.Dock = System.Windows.Forms.DockStyle.Top;
			
			ToolFramework.Instance.MainForm.Controls.Add(this.m_menuStrip);
			this.m_menuStrip.ResumeLayout(false);
			this.m_menuStrip.PerformLayout();
			ToolFramework.Instance.MainForm.ResumeLayout(false);
			ToolFramework.Instance.MainForm.PerformLayout();
		}
	}
}
