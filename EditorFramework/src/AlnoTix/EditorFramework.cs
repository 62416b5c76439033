namespace AlnoTix
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using ModifierKeys = System.Windows.Input.ModifierKeys;
	using KeyInterop = System.Windows.Input.KeyInterop;

	///<summary>Defines a series of colors to use by default for tasks in the task manager. Each task will have its own color.</summary>
	public class DefaultTaskColors
	{
		///<summary>Color of tasks considered as default. Green color.</summary>
		public static readonly Color DefaultTaskColor = Color.FromArgb(42, 170, 42);

		///<summary>Color of tasks associated to generate process. Green color.</summary>
		public static readonly Color GenerateTaskColor = DefaultTaskColor;

		///<summary>Color of tasks associated with Checkout. Yellow color.</summary>
		public static readonly Color CheckoutTaskColor = Color.FromArgb(221, 170, 42);

		///<summary>Color of tasks associated with Save action. Gray/Blue color.</summary>
		public static readonly Color SaveTaskColor = Color.FromArgb(170, 170, 204);

		///<summary>Color of tasks that have been cancelled forcibly. Red color.</summary>
		public static readonly Color CancelledTaskColor = Color.FromArgb(170, 42, 42);

		public static readonly Color WebTaskColor = Color.FromArgb(227, 255, 255);
	}

	public class MenuBarService : IService
	{
		MenuStrip m_MenuStrip;

		ToolStripRenderer m_Renderer;

		/// <summary>
		/// Setting this before SetMenuStrip throws NullReferenceException because m_MenuStrip is
		/// still null.
		/// </summary>
		public ToolStripRenderer Renderer
		{
			get => m_Renderer;
			set
			{
				m_Renderer = value;
				m_MenuStrip.Renderer = m_Renderer;
			}
		}

		public string Name => "MenuBarService";

		public bool Initialize() => false;

		public bool Start() => true;

		public bool Stop() => true;

		public void AddMenuItem() { }

		public void OnGameStarted(object sender, EventArgs e) { }

		public void OnGameExits(object sender, EventArgs e) { }

		public void OnGamePaused(object sender, EventArgs e) { }

		public void OnGameUnpaused(object sender, EventArgs e) { }

		public void OnClientGamePaused(object sender, EventArgs e) { }

		public void OnClientGameUnpaused(object sender, EventArgs e) { }

		public void OnLevelLoaded(object sender, EventArgs e) { }

		public void OnLevelStarted(object sender, EventArgs e) { }

		public void OnLevelTemplateLoaded(object sender, EventArgs e) { }

		public void OnLevelUnloaded(object sender, EventArgs e) { }

		public void OnModuleLoaded(object sender, EventArgs e) { }

		public void OnModuleUnloaded(object sender, EventArgs e) { }

		public bool MouseUp(object sender, MouseEventArgs eventArgs) => false;

		public bool MouseMove(object sender, MouseEventArgs eventArgs) => false;

		public bool MouseDown(object sender, MouseEventArgs eventArgs) => false;

		public void MouseWheel(object sender, MouseEventArgs eventArgs) { }

		public void DragEnter(object sender, DragEventArgs eventArgs) { }

		public void MouseDrag(object sender, DragEventArgs eventArgs) { }

		public void DragLeave(object sender, EventArgs eventArgs) { }

		public void DragDrop(object sender, DragEventArgs eventArgs) { }

		public void KeyDown(object sender, KeyEventArgs e) { }

		public void KeyUp(object sender, KeyEventArgs e) { }

		public void KeyPress(object sender, KeyPressEventArgs e) { }

		public void DoubleClick(object sender, MouseEventArgs e) { }

		public void SaveLayout(object sender, EventArgs e) { }

		public void LoadLayout(object sender, EventArgs e) { }

		/// <summary>
		/// Enable the menu entries when the project was successfully set up
		/// </summary>
		public void EnableUI()
		{
			// The cast in foreach throws InvalidCastException if the top-level strip holds
			// anything other than a ToolStripMenuItem, such as a separator. The same rule applies
			// to every loop over m_MenuStrip.Items below.
			foreach(ToolStripMenuItem menuItem in m_MenuStrip.Items)
			{
				menuItem.Enabled = true;
			}
		}

		/// <summary>
		/// Disable the menu entries when the project was not setup correctly
		/// </summary>
		public void DisableUI()
		{
			foreach (ToolStripMenuItem menuItem in m_MenuStrip.Items)
			{
				menuItem.Enabled = false;
			}
		}

		/// <summary>
		/// Inserts a new menu item after an existing one
		/// </summary>
		/// <param name="menuItemInsertAfter">The name of the existing menu item</param>
		/// <param name="menuItemToInsert">The name of the menu item to insert</param>
		public void InsertMenuItemAfter(string menuItemInsertAfter, string menuItemToInsert)
		{
			if (!string.IsNullOrEmpty(menuItemInsertAfter) && !string.IsNullOrEmpty(menuItemToInsert))
			{
				ToolStripItem[] itemInsertAfter = m_MenuStrip.Items.Find(menuItemInsertAfter, false);
				ToolStripItem[] itemToInsert = m_MenuStrip.Items.Find(menuItemToInsert, false);

				// Nothing is added if the new name already exists or the anchor is not found. When
				// several items share the anchor name, the first match is used.
				if(itemToInsert.Length == 0)
				{
					if (itemInsertAfter.Length != 0)
					{
						ToolStripMenuItem addedMenu = new ToolStripMenuItem { Name = menuItemToInsert, Text = menuItemToInsert };
						// IndexOf + 1 places the new menu right after the anchor, or appends it if
						// the anchor is last.
						m_MenuStrip.Items.Insert(m_MenuStrip.Items.IndexOf(itemInsertAfter[0]) + 1, addedMenu);
					}
				}
			}
		}

		public void AddMenuItem(ToolStripMenuItem menuItem)
		{
			CreateCommandBindingToShortcut(menuItem);

			// The lookup uses the item's Text, but Items.Find matches on Name. Items whose Name
			// and Text differ are checked against Name values only. If one is found, the item is
			// not added, but its shortcut binding was already created above.
			ToolStripItem[] foundMenuItemToAdd = m_MenuStrip.Items.Find(menuItem.Text, false);

			if (foundMenuItemToAdd.Length == 0)
			{
				m_MenuStrip.Items.Add(menuItem);
			}
		}

		private void CreateCommandBindingToShortcut(ToolStripMenuItem menuItem)
		{
			if (menuItem.ShortcutKeys != Keys.None)
			{
				Keys ShortcutKey = Keys.None;
				ModifierKeys modifierKeys = ModifierKeys.None;
				ShortcutKey = menuItem.ShortcutKeys & Keys.KeyCode;
				// Keys packs the key code in the low 16 bits and the modifier flags in the high 16
				// bits. For example, Ctrl+Shift+S keeps Control|Shift here and S as the key code
				// above.
				int modKeys = (int)menuItem.ShortcutKeys & unchecked((int)0xFFFF0000);
				if ((modKeys & (int)Keys.Control) != 0)
				{
					modifierKeys |= ModifierKeys.Control;
				}
				if ((modKeys & (int)Keys.Alt) != 0)
				{
					modifierKeys |= ModifierKeys.Alt;
				}
				if ((modKeys & (int)Keys.Shift) != 0)
				{
					modifierKeys |= ModifierKeys.Shift;
				}
				// This mirrors the WinForms shortcut as a WPF key binding on the editor window
				// content, so the shortcut can fire the menu item through PerformClick while that
				// content has focus. Every call adds a new binding, so registering the same item
				// twice adds the shortcut twice.
				EditorFramework.FrameworkClass.Application.EditorWindow.Content.InputBindings.Add(new System.Windows.Input.KeyBinding
				{
					Key = KeyInterop.KeyFromVirtualKey((int)ShortcutKey),
					Modifiers = modifierKeys,
					Command = new BelraLor.Commands.DelegateCommand((o) =>
					{
						menuItem.PerformClick();
					})
				});
			}
		}

		/// <summary>
		/// Returns false when no top-level menu has this Name. The shortcut binding is still
		/// created in that case.
		/// </summary>
		public bool AddSubMenuItem(string menuItemToAdd, ToolStripMenuItem menuItem)
		{
			CreateCommandBindingToShortcut(menuItem);
			foreach (ToolStripMenuItem strip in m_MenuStrip.Items)
			{
				if (strip.Name == menuItemToAdd)
				{
					strip.DropDownItems.Add(menuItem);
					return true;
				}
			}
			return false;
		}

		public void RemoveSubMenuItem(string menuItemCategory, string stripMenuName)
		{
			foreach (ToolStripMenuItem strip in m_MenuStrip.Items)
			{
				if (strip.Name == menuItemCategory)
				{
					// Only the first drop-down item with a matching Name is removed. The method
					// returns right after, so the index shift from RemoveAt never affects the
					// loop.
					for (int i = 0; i < strip.DropDownItems.Count; i++)
					{
						if (strip.DropDownItems[i].Name == stripMenuName)
						{
							strip.DropDownItems.RemoveAt(i);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Puts the item at the top of the drop-down instead of the end. Returns false, with the
		/// binding already made, when no menu matches.
		/// </summary>
		public bool InsertSubMenuItem(string menuItemToAdd, ToolStripMenuItem menuItem)
		{
			CreateCommandBindingToShortcut(menuItem);
			foreach (ToolStripMenuItem strip in m_MenuStrip.Items)
			{
				if (strip.Name == menuItemToAdd)
				{
					strip.DropDownItems.Insert(0, menuItem);
					return true;
				}
			}
			return false;
		}

		///<summary>Adds a seperator into the selected menu item.</summary>
		public void AddSeperator(string menuItemToAdd)
		{
			foreach (ToolStripMenuItem strip in m_MenuStrip.Items)
			{
				if (strip.Name == menuItemToAdd)
				{
					strip.DropDownItems.Add(new ToolStripSeparator());
					return;
				}
			}
		}

		///<summary>Inserts a seperator into the selected menu item.</summary>
		public void InsertSeperator(string menuItemToAdd)
		{
			foreach (ToolStripMenuItem strip in m_MenuStrip.Items)
			{
				if (strip.Name == menuItemToAdd)
				{
					strip.DropDownItems.Insert(0, new ToolStripSeparator());
					return;
				}
			}
		}

		///<summary>Use this method to add menu items that does not correspond to a category</summary>
		public void AddGenericMenuItems(string[] menuItems)
		{
			// Each string is used as both Name and Text, so later Name lookups and the Text-based
			// duplicate check in AddMenuItem agree for these items.
			for (int i = 0; i < menuItems.Length; i++)
			{
				ToolStripMenuItem menuItem = new ToolStripMenuItem { Name = menuItems[i], Text = menuItems[i] };

				AddMenuItem(menuItem);
			}
		}

		/// <summary>
		/// This must be called before any other menu method, since they all read m_MenuStrip.
		/// </summary>
		public void SetMenuStrip(MenuStrip menuStrip)
		{
			m_MenuStrip = menuStrip;
		}
	}
}
