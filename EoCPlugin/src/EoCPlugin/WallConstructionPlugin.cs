/*
 * Hooks a wall construction editor into the host tool. Init caches the wall manager singleton, and
 * Start must follow it because RegisterPanel hands that cached manager to the new panel as its
 * controller. RegisterPanel adds a toolbar button and a hidden panel paired with a free-edit
 * interaction mode, and clicking the button docks the panel and activates that mode. Level load
 * and unload find the panel by the name "WallConstructionPanel" and forward the event to it.
 * Unload and game exit clear the manager's selected pieces, selected intersections and contents.
 */
using AlnoTix;
using WeifenLuo.WinFormsUI.Docking;
using System;
using System.Collections.Generic;
using DortaLor;
using EoCPluginCSharp;
using System.Resources;
using System.Reflection;

namespace EoCPlugin
{
	public class WallConstructionPlugin : IEoCPlugin
	{
		override public bool Init()
		{
			m_WallManager = MWallManager.Instance;
			return true;
		}

        override public bool Start()
        {
            RegisterPanel();
            return true;
        }

		override public bool Stop()
		{
			return true;
		}

        override public bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
		{
            // Writes nothing to autoSavePath and always returns false.
            return false;
        }

        override public void OnGameExits(object sender, EventArgs e)
        {
            // Runs the same clearing steps as OnLevelUnloaded, so both exit paths leave the
            // manager empty.
            MWallManager.Instance.GetSelectedWallPieces().Clear();
            MWallManager.Instance.GetSelectedIntersections().Clear();

            MWallManager.Instance.Clear();
        }

		override public void OnLevelLoaded(object sender, EventArgs e)
		{
			PanelService ps = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if (ps != null)
			{
				// The lookup name matches the Name that WallConstructionPanel's constructor
				// assigns, and a null result is skipped.
				WallConstructionPanel wallConstructionPanel = (WallConstructionPanel)ps.GetPanel("WallConstructionPanel");
				if (wallConstructionPanel != null)
				{
					wallConstructionPanel.Engine_OnLoaded(sender, e);
				}
			}
            // Runs even when no panel service or panel exists.
            WallConstructionInitOperation init = new WallConstructionInitOperation();
            init.Finish();
        }

		override public void OnLevelUnloaded(object sender, EventArgs e)
		{
			PanelService ps = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if (ps != null)
			{
				WallConstructionPanel wallConstructionPanel = (WallConstructionPanel)ps.GetPanel("WallConstructionPanel");
				if (wallConstructionPanel != null)
				{
					wallConstructionPanel.Engine_OnUnloaded(sender, e);
				}
			}

			MWallManager.Instance.GetSelectedWallPieces().Clear();
			MWallManager.Instance.GetSelectedIntersections().Clear();

			MWallManager.Instance.Clear();
		}

        override public void FindReferences(IResource item, List<string> result)
        {
            MLevelCache lvlCache = MLevelCacheManager.Instance.GetLevelCache();
            if (lvlCache == null)
            {
                // With no level loaded, this message is the only entry added to result.
                result.Add("Can not search for references since Level Cache does not exist. Please load a level first.");
                return;
            }

            lvlCache.FindReferences(item, result);
        }

		#region Register Panels

		public void RegisterPanel()
        {
			// Add entry to toolbar
			System.Windows.Forms.ToolStripButton wallConstructionPanelButton = new System.Windows.Forms.ToolStripButton();
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", Assembly.GetExecutingAssembly());
            wallConstructionPanelButton.Image = (System.Drawing.Bitmap)rm.GetObject("WallEditor");
            wallConstructionPanelButton.Click += new System.EventHandler(this.CreatePanel);
            wallConstructionPanelButton.ToolTipText = "WallConstruction";

            ((AlnoTix.ToolBarService)AlnoTix.ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(AlnoTix.ToolBarService))).AddItem(wallConstructionPanelButton, "Lists");
            
			// Add entry to EditorPanels
			PanelService ps = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			// If the panel service is missing, neither the panel nor m_WallEditInterationMode is
			// created, and CreatePanel then finds no panel to show.
			if (ps != null)
			{
                System.Windows.Forms.Form renderForm = ToolFramework.Instance.RenderForm;
                // The wall manager is passed as the panel's EntityController, and the button image
                // is null.
                WallConstructionPanel wallConstructionPanel = new WallConstructionPanel(m_WallManager, null);
				m_WallEditInterationMode = new WallFreeEditInteractionMode(renderForm);
				wallConstructionPanel.AddInteractionMode(m_WallEditInterationMode);
				// Stays hidden until the toolbar button calls CreatePanel.
				wallConstructionPanel.Hide();
				ps.AddPanel(wallConstructionPanel);
			}
        }

		/// <summary>
		/// Click handler for the toolbar button. It docks the registered panel on the left, brings
		/// it to the front, then activates the interaction mode created in RegisterPanel.
		/// </summary>
		public void CreatePanel(object sender, EventArgs e)
        {
			PanelService ps = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			if (ps != null)
			{
				WallConstructionPanel wallConstructionPanel = (WallConstructionPanel)ps.GetPanel("WallConstructionPanel");
				if (wallConstructionPanel != null)
				{
					wallConstructionPanel.Show(ToolFramework.Instance.MainDockPanel, DockState.DockLeft);
					wallConstructionPanel.BringToFront();
					
					((InteractionModeService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(InteractionModeService))).Activate(m_WallEditInterationMode);
				}
			}
        }

        #endregion
	
		#region Variables

		/// <summary>
		/// Set by Init and read by RegisterPanel; the interaction mode field below is set by
		/// RegisterPanel and read by CreatePanel.
		/// </summary>
		MWallManager m_WallManager;
		WallFreeEditInteractionMode m_WallEditInterationMode;

		#endregion
	}
}
