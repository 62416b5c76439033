/*
 * Connects the script editor to the tool framework. Start adds a toolbar button, registers for
 * per-frame ticks, subscribes to content-browser open requests and installs the resource editor
 * creator. Stop undoes the panel and creator registration. The button handler shows or reuses one
 * ScriptDialog and, the first time only, docks the shared MScriptManager.ScriptEditor panel inside
 * it. Game events toggle the dialog and the script debugger's in-game flag.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Reflection;
using System.Runtime.InteropServices;
using WeifenLuo.WinFormsUI.Docking;
using AlnoTix;
using DortaLor;
using EoCPluginCSharp;

namespace EoCPlugin
{
	public class ScriptPlugin : IEoCPlugin , IUpdateable
	{
		#region Attributes

		private ScriptEditorPanel m_ScriptEditorForm;

		private ScriptDialog m_Dialog;

		#endregion

		#region Methods

		#region Base Methods

		/// <summary>
		/// The return value is marshalled as a single byte for callers on the native side.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Init()
		{
			
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Start()
		{
			ToolBarService toolbarService = (ToolBarService) ToolFramework.Instance.ServiceManagerInstance.GetService("ToolBarService");
			ToolStripButton btn = new ToolStripButton();

			Assembly ass = Assembly.GetAssembly(typeof(ScriptPlugin));
			// Loads the toolbar icon from the embedded resource set named "EoCPlugin.Icons" in
			// this assembly.
			System.Resources.ResourceManager rm = new System.Resources.ResourceManager("EoCPlugin.Icons", ass);

			btn.Image = (System.Drawing.Bitmap) rm.GetObject("ScriptIcon");
			btn.Click += new EventHandler(CreateScriptEditorPanel);
			btn.ToolTipText = "Script Editor";
			toolbarService.AddItem(btn, "Tools");

			TickService tickService = (TickService) ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(TickService));
			if (tickService != null)
			{
				// Registers this object so Update is called on each tick.
				tickService.AddUpdateableObject(this);
			}

			((ContentBrowser) ((PanelService) ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService))).GetPanel("ContentBrowserPanel")).OpenInEditorRequested += new OpenInEditorRequestedHandler(OnOpenInEditorRequested);
			// Subscribing here lets script resources opened from the content browser reach this
			// plugin's editor.
			ScriptResource.EditorCreator = new ScriptResourceEditorCreator();
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Stop()
		{
			if (m_ScriptEditorForm != null)
			{
				PanelService service1 = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
				if (service1 != null)
				{
					// Removes the editor panel by name only if it was ever created by the toolbar
					// handler.
					service1.RemovePanel(m_ScriptEditorForm.Name);
				}
			}
			ScriptResource.EditorCreator = null;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool AutoSave(string autoSavePath, AutoSavePlugin autoSavePlugin)
		{
			return false;
		}

		public override void OnGamePaused(object sender, EventArgs e)
		{
			if (m_Dialog != null && !m_Dialog.IsDisposed)
			{
				// The dialog is enabled only while the game is paused, and the unpause handler
				// disables it again.
				m_Dialog.Enabled = true;
			}
		}

		public override void OnGameUnPaused(object sender, EventArgs e)
		{
			if (m_Dialog != null && !m_Dialog.IsDisposed)
			{
				m_Dialog.Enabled = false;
			}
		}

		public override void OnLevelLoaded(object sender, EventArgs e) { }

		public override void OnLevelUnloaded(object sender, EventArgs e) { }

		public override void OnGameStarted(object sender, EventArgs e)
		{
			MScriptManager.ScriptDebugger.IsInGame = true;
		}

		public override void OnGameExits(object sender, EventArgs e)
		{
			MScriptManager.ScriptDebugger.IsInGame = false;
			if (m_Dialog != null && !m_Dialog.IsDisposed)
			{
				m_Dialog.Close();
			}
			if (m_ScriptEditorForm != null)
			{
				// Frees the editor panel's resources when the game exits. The panel object itself
				// stays referenced for later reuse.
				m_ScriptEditorForm.DestroyResources();
			}
		}

		#endregion

		public virtual void Update(double currentTime, float deltaTime)
		{
			// Forwards the frame delta to the shared editor's hover form.
			MScriptManager.ScriptEditor.UpdateHoverForm(deltaTime);
		}

		#region Event Handling

		private void CreateScriptEditorPanel(object a, EventArgs b)
		{
			// Reuses a dialog that still exists. A closed or disposed dialog is replaced by a new
			// one.
			if (m_Dialog != null && !m_Dialog.IsDisposed)
			{
				if (!m_Dialog.Visible)
				{
					m_Dialog.Show(ToolFramework.Instance.MainForm);
				}
				m_Dialog.BringToFront();
			}
			else
			{
				m_Dialog = new ScriptDialog();
				m_Dialog.Show(ToolFramework.Instance.MainForm);
			}

			PanelService service2 = (PanelService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(PanelService));
			// Only on the first call is the shared editor docked into the current dialog's panel
			// and registered with the panel service. Later calls pass the same panel to whichever
			// dialog is current.
			if ((service2 != null) && (m_ScriptEditorForm == null))
			{
				// The editor that the script debugger shows its stops in.
				ScriptEditorPanel form1 = MScriptManager.ScriptEditor;
				m_ScriptEditorForm = form1;
				m_ScriptEditorForm.DockPanel = m_Dialog.MainPanel;
				m_ScriptEditorForm.Hide();
				service2.AddPanel(m_ScriptEditorForm);
			}

			m_Dialog.SetPanel(m_ScriptEditorForm);
		}

		private void OnOpenInEditorRequested(object resource, OpenInEditorRequestedEventArgs e)
		{
			// Ignores resources that are not scripts and scripts whose source file does not exist
			// on disk.
			ScriptResource script = e.Resource as ScriptResource;
			if (script != null)
			{
				string filePath = script.SourceFile;
				if (File.Exists(filePath))
				{
					// Ensures the dialog and editor panel exist before a tab for the file is
					// opened.
					this.CreateScriptEditorPanel(this, new EventArgs());
					this.m_ScriptEditorForm.CreateScriptPanel(filePath);
				}
			}
		}

		#endregion

		#endregion
	}
}
