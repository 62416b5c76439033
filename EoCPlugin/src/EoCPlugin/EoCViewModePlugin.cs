/*
 * Adds four checkable entries to the render form's visibility-toggle drop-down when the plugin
 * starts, each wired to its own handler. The inherited and overridden handlers walk every object
 * in the entity registry. They skip objects that are not MGameObjectTemplate and pass the sending
 * entry's checked state to each template's overlay setter. When the game unpauses, the offstage
 * entry is set back to unchecked. Init and Stop do no work and report success.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Drawing;
using AlnoTix;
using DortaLor;
using EditorFramework.MVVM.ViewModels;

namespace EoCPlugin
{
	/// <summary>
	/// Adds defaults view modes.
	/// </summary>
	public partial class EoCViewModePlugin : IPlugin
	{
		/// <summary>
		/// Kept as a field so OnGameUnpaused can uncheck it; it stays null until RegisterToolBar
		/// runs, which that handler checks for.
		/// </summary>
		private MenuItemViewModel m_OffstageButton;
		private MenuItemViewModel m_InvisibilityButton;
		private MenuItemViewModel m_InheritedButton;
		private MenuItemViewModel m_OverriddenButton;
		public EoCViewModePlugin()
		{
			m_OffstageButton = null;
		}

		public override bool Init()
		{
			return true;
		}

		public override bool Start()
		{
			// Each call to Start builds four new entries and adds them to the drop-down.
			RegisterToolBar();
			return true;
		}

		public override bool Stop()
		{
			return true;
		}

		public override void OnGameUnpaused(object sender, EventArgs e)
		{
			if (m_OffstageButton != null)
				m_OffstageButton.IsChecked = false;
		}

		public void RegisterToolBar()
		{
			// Create buttons.
			{
				// All four icons are read from the EoCPlugin.Icons resource set embedded in this
				// assembly.
				Assembly thisAssem = Assembly.GetExecutingAssembly();
				System.Resources.ResourceManager thisRsrcMn = new System.Resources.ResourceManager("EoCPlugin.Icons", thisAssem);

				m_OffstageButton = new MenuItemViewModel();
				m_OffstageButton.SetImageSource((Image)thisRsrcMn.GetObject("curtains"));
				m_OffstageButton.OnCheckedChanged += new EventHandler(SwitchOffstageViewMode);
				m_OffstageButton.ToolTipText = "Toggle show offstage objects.";
				m_OffstageButton.Text = "Toggle Offstage Objects";
				m_OffstageButton.IsCheckable = true;

				m_InvisibilityButton = new MenuItemViewModel();
				m_InvisibilityButton.SetImageSource((Image)thisRsrcMn.GetObject("ToggleShowInvisibility"));
				m_InvisibilityButton.OnCheckedChanged += new EventHandler(SwitchInvisibilityViewMode);
				m_InvisibilityButton.ToolTipText = "Toggle show invisible objects.";
				m_InvisibilityButton.Text = "Toggle Invisible Objects";
				m_InvisibilityButton.IsCheckable = true;

				m_InheritedButton = new MenuItemViewModel();
				m_InheritedButton.SetImageSource((Image)thisRsrcMn.GetObject("ToggleShowInherited"));
				m_InheritedButton.OnCheckedChanged += new EventHandler(SwitchInheritedViewMode);
				m_InheritedButton.ToolTipText = "Toggle inherited object overlay.";
				m_InheritedButton.Text = "Toggle Inherited Objects";
				m_InheritedButton.IsCheckable = true;

				m_OverriddenButton = new MenuItemViewModel();
				m_OverriddenButton.SetImageSource((Image)thisRsrcMn.GetObject("ToggleShowOverridden"));
				m_OverriddenButton.OnCheckedChanged += new EventHandler(SwitchOverriddenViewMode);
				m_OverriddenButton.Text = "Toggle Overriden Objects";
				m_OverriddenButton.ToolTipText = "Toggle overridden object overlay.";
				m_OverriddenButton.IsCheckable = true;
			}

			// Acquire our parent.
			var bar = ToolFramework.Instance.ServiceManagerInstance.GetService<ToolBarService>().GetBar("RenderFormViewModes");
			var parent = bar.FindItem("VisibilityToggles") as DropDownToolButtonViewModel;

			parent.Items.Add(m_OffstageButton);
			parent.Items.Add(m_InvisibilityButton);
			parent.Items.Add(m_InheritedButton);
			parent.Items.Add(m_OverriddenButton);
		}

		public void SwitchInheritedViewMode(object sender, EventArgs e)
		{
			// The new state is read from the sender itself, so a sender of any other type leaves
			// every overlay unchanged.
			MenuItemViewModel f_Sender = sender as MenuItemViewModel;
			if (f_Sender != null)
			{
				// Every registered template gets the same value, so checking the entry turns the
				// inherited overlay on for all of them at once.
				foreach (var root in EntityRegistry.Instance.RegisteredObjects)
				{
					var iobj = root as MGameObjectTemplate;
					if (iobj == null)
						continue;

					iobj.SetShowInheritedOverlay(f_Sender.IsChecked);
				}
			}
		}

		public void SwitchOverriddenViewMode(object sender, EventArgs e)
		{
			// Same walk as the inherited handler, but it sets the overridden overlay.
			MenuItemViewModel f_Sender = sender as MenuItemViewModel;
			if (f_Sender != null)
			{
				foreach (var root in EntityRegistry.Instance.RegisteredObjects)
				{
					var iobj = root as MGameObjectTemplate;
					if (iobj == null)
						continue;

					iobj.SetShowOverriddenOverlay(f_Sender.IsChecked);
				}
			}
		}
	}
}
