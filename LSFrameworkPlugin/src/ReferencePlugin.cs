/*
 * Ties the reference panel to the tool framework. Init stores the shared MReferenceManager
 * instance, and Start must follow it because RegisterPanel passes that stored manager to the new
 * panel. Start adds a toolbar button and a hidden panel to the PanelService, and clicking the
 * button docks that panel on the left. Level load and unload events reach the panel through a
 * lookup by the name "ReferencePanel", so it can reapply its filters. Unloading a level or exiting
 * the game clears the manager.
 */
using System;
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
	#region the plugin
	public class ReferencePlugin : IPlugin
	{
		MReferenceManager m_ReferenceManager;

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Init()
		{
			m_ReferenceManager = MReferenceManager.Instance;

			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Start()
		{
			RegisterPanel();
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Stop()
		{
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
		{
			return false;
		}

		public override void OnGameExits(object sender, EventArgs e)
		{
			m_ReferenceManager.Clear();
		}

		public override void OnLevelLoaded(object sender, EventArgs e)
		{
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if(panelService != null)
			{
				// The lookup key has to match the Name that ReferencePanel's constructor sets, so
				// renaming either side makes this lookup fail.
				ReferencePanel panel = (ReferencePanel)panelService.GetPanel("ReferencePanel");
				if(panel != null)
					panel.Engine_OnLoaded(sender, e);
			}
		}

		public override void OnLevelUnloaded(object sender, EventArgs e)
		{
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if(panelService != null)
			{
				ReferencePanel panel = (ReferencePanel)panelService.GetPanel("ReferencePanel");
				if(panel != null)
					panel.Engine_OnUnloaded(sender, e);
			}

			m_ReferenceManager.Clear();
		}

		public override void FindReferences(IResource resource, List<string> references)
		{
			return;
		}

		public void RegisterPanel()
		{
			#region toolbar button
			// register button to open panel
			ToolStripButton button = new ToolStripButton(); 
			
			// Uses the same icon resource set that the panel uses for its toggle button.
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager( "LSFrameworkPlugin.Icons", System.Reflection.Assembly.GetExecutingAssembly() );

			button.Image = (System.Drawing.Bitmap)resources.GetObject("Reference");

			// CreatePanel does not build a panel. It only finds and shows the one registered
			// further down.
			button.Click += new System.EventHandler(CreatePanel);
			button.ToolTipText = "References";
			((ToolBarService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(ToolBarService))).AddItem(button, "Lists");
			#endregion // toolbar button
		
			#region panel
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if(panelService != null)
			{
				// The panel is built once, here, and starts hidden. Later button clicks only show
				// this same instance.
				ReferencePanel panel = new ReferencePanel( m_ReferenceManager, null );
				panel.Hide();

				panelService.AddPanel(panel);
			}
			#endregion // panel
		}

		public void CreatePanel(object sender, EventArgs e)
		{
			PanelService panelService = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));

			if(panelService != null)
			{
				ReferencePanel panel = (ReferencePanel)panelService.GetPanel("ReferencePanel");
				if(panel != null)
				{
					// Docks the panel on the left of the main dock area. BringToFront then raises
					// it above any panels that share that spot.
					panel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
					panel.BringToFront();
				}
			}
		}
	}
	#endregion // the plugin
}
