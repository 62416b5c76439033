using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
	/// <summary>
	/// The script editor: a dock area holding one ScriptPanel per open script file (keyed by its
	/// slash-normalized path), the solution tree of the mod's scripts, the error list and the find dialog;
	/// while debugging, one ScriptObjectPanel per debugged game object (keyed by its name) and the
	/// debug area with the output and watch panels.
	/// </summary>
	public class ScriptEditorPanel : AlnoTix.DockContent
	{
		private WeifenLuo.WinFormsUI.Docking.DockPanel m_DockPanel;
		private ToolStrip m_ToolStrip;
		private ScriptSolutionPanel m_SolutionPanel;
		private ScriptErrorPanel m_ErrorPanel;
		private ScriptSearchDialog m_SearchDialog;
		private readonly Dictionary<string, ScriptPanel> m_ScriptPanels = new Dictionary<string, ScriptPanel>();
		private ScriptPanel m_CurrentPanel;
		private ScriptDebugPanel m_DebugPanel;
		private readonly Dictionary<string, ScriptObjectPanel> m_ObjectPanels = new Dictionary<string, ScriptObjectPanel>();
		private ScriptObjectPanel m_CurrentObjectPanel;
		private bool m_IsDebugging;
		private bool m_IsInGame;
		private ScriptParameterHoverForm m_HoverForm;

		public ScriptEditorPanel()
		{
			Name = "ScriptEditorPanel";
			Text = "Script Editor";

			m_DockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
			m_DockPanel.Theme = new VS2015LightTheme();
			m_DockPanel.Dock = DockStyle.Fill;
			m_DockPanel.DocumentStyle = DocumentStyle.DockingWindow;

			m_ToolStrip = new ToolStrip();
			m_ToolStrip.Items.Add("Save All", null, (s, e) => SaveAll());
			m_ToolStrip.Items.Add("Find", null, (s, e) => ShowSearchDialog());
			m_ToolStrip.Items.Add("Solution", null, (s, e) => ShowSolutionView());
			m_ToolStrip.Items.Add("Errors", null, (s, e) => ShowErrorView());
			m_ToolStrip.Items.Add("Debug", null, (s, e) => ShowDebugView());
			m_ToolStrip.Items.Add(new ToolStripButton("Debugging", null, (s, e) => MScriptManager.ScriptDebugger.DebuggingEnabled = ((ToolStripButton)s).Checked) { CheckOnClick = true });
			m_ToolStrip.Items.Add("Break", null, (s, e) => MScriptManager.ScriptDebugger.RequestBreak());
			m_ToolStrip.Items.Add("Continue", null, (s, e) => MScriptManager.ScriptDebugger.Continue());
			m_ToolStrip.Items.Add("Step", null, (s, e) => MScriptManager.ScriptDebugger.Step());

			Controls.Add(m_DockPanel);
			Controls.Add(m_ToolStrip);
		}

		public bool IsDebugging
		{
			get { return m_IsDebugging; }
		}

		public bool IsInGame
		{
			get { return m_IsInGame; }
		}

		/// <summary>
		/// Returns the panel of the script, opening it in a new panel when none is open.
		/// </summary>
		public ScriptPanel CreateScriptPanel(string script)
		{
			ScriptPanel panel = GetScriptPanel(script);
			if (panel == null)
			{
				// The panel registers itself through RegisterScriptPanel.
				panel = new ScriptPanel(this, script);
			}
			panel.Show(m_DockPanel, DockState.Document);
			m_CurrentPanel = panel;
			return panel;
		}

		public void RegisterScriptPanel(string script, ScriptPanel panel)
		{
			m_ScriptPanels[script] = panel;
		}

		public void RemoveScriptPanel(string script)
		{
			ScriptPanel panel;
			if (script != null && m_ScriptPanels.TryGetValue(script, out panel))
			{
				m_ScriptPanels.Remove(script);
				if (m_CurrentPanel == panel)
				{
					m_CurrentPanel = null;
				}
			}
		}

		public ScriptPanel GetScriptPanel(string script)
		{
			ScriptPanel panel;
			if (script != null && m_ScriptPanels.TryGetValue(script.Replace("\\", "/"), out panel))
			{
				return panel;
			}
			return null;
		}

		public Dictionary<string, ScriptPanel> GetScriptPanels()
		{
			return m_ScriptPanels;
		}

		public ScriptPanel GetCurrentScriptPanel()
		{
			return m_CurrentPanel;
		}

		public void SetCurrentPanel(ScriptPanel panel)
		{
			m_CurrentPanel = panel;
		}

		/// <summary>
		/// Asks whether to save the modified panels; false when the user cancels or a save fails.
		/// </summary>
		public bool TryClose(List<ScriptPanel> panels)
		{
			List<ScriptPanel> dirty = panels.FindAll(p => p.Dirty);
			if (dirty.Count == 0)
			{
				return true;
			}

			string names = string.Join("\n", dirty.ConvertAll(p => p.Filename).ToArray());
			DialogResult result = MessageBox.Show("Save changes to the following scripts?\n\n" + names, "Script Editor", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			if (result == DialogResult.Cancel)
			{
				return false;
			}
			foreach (ScriptPanel panel in dirty)
			{
				if (result == DialogResult.Yes)
				{
					if (!panel.SaveScript())
					{
						return false;
					}
				}
				else
				{
					panel.ReloadScript();
				}
			}
			return true;
		}

		public bool SaveAll()
		{
			bool saved = true;
			foreach (ScriptPanel panel in new List<ScriptPanel>(m_ScriptPanels.Values))
			{
				saved &= panel.SaveScript();
			}
			return saved;
		}

		public void ShowSearchDialog()
		{
			if (m_SearchDialog == null || m_SearchDialog.IsDisposed)
			{
				m_SearchDialog = new ScriptSearchDialog(this);
			}
			m_SearchDialog.Show(this);
		}

		public void ShowSolutionView()
		{
			if (m_SolutionPanel == null)
			{
				m_SolutionPanel = new ScriptSolutionPanel(this);
			}
			m_SolutionPanel.Show(m_DockPanel, DockState.DockLeft);
		}

		public void RemoveSolutionView()
		{
			m_SolutionPanel = null;
		}

		public void ShowErrorView()
		{
			if (m_ErrorPanel == null)
			{
				m_ErrorPanel = new ScriptErrorPanel(this);
			}
			m_ErrorPanel.RefreshErrors();
			m_ErrorPanel.Show(m_DockPanel, DockState.DockBottom);
		}

		public void RemoveErrorView()
		{
			m_ErrorPanel = null;
		}

		/// <summary>
		/// Opens the debug area with the output and watch panels.
		/// </summary>
		public void ShowDebugView()
		{
			if (m_DebugPanel == null || m_DebugPanel.IsDisposed)
			{
				m_DebugPanel = new ScriptDebugPanel();
			}
			else
			{
				m_DebugPanel.ShowPanels();
			}
			m_DebugPanel.Show(m_DockPanel, DockState.DockBottom);
		}

		/// <summary>
		/// Writes a line of the game's script output to the output panel, opening the debug area.
		/// </summary>
		public void AddDebugOutput(string message)
		{
			ShowDebugView();
			m_DebugPanel.AddMessage(message);
		}

		/// <summary>
		/// Returns the panel of the debugged object, opening it when none is open. An object that
		/// the game recreated under the same name keeps its panel, whose breakpoints move to the
		/// new handle.
		/// </summary>
		public ScriptObjectPanel CreateScriptObjectPanel(string objectName, ulong objectHandle)
		{
			ScriptObjectPanel panel;
			if (!m_ObjectPanels.TryGetValue(objectName, out panel))
			{
				panel = new ScriptObjectPanel(objectName, objectHandle);
				m_ObjectPanels[objectName] = panel;
			}
			panel.ObjectHandle = objectHandle;
			panel.Show(m_DockPanel, DockState.Document);
			return panel;
		}

		public void RemoveScriptObjectPanel(string objectName)
		{
			ScriptObjectPanel panel;
			if (m_ObjectPanels.TryGetValue(objectName, out panel))
			{
				m_ObjectPanels.Remove(objectName);
				if (m_CurrentObjectPanel == panel)
				{
					m_CurrentObjectPanel = null;
				}
			}
		}

		public ScriptObjectPanel GetCurrentScriptObjectPanel()
		{
			return m_CurrentObjectPanel;
		}

		public void SetCurrentScriptObjectPanel(ScriptObjectPanel panel)
		{
			m_CurrentObjectPanel = panel;
		}

		/// <summary>
		/// Shows where the game stopped: the object's panel with the script at the line, and the
		/// object's parameter values in the watch panel.
		/// </summary>
		public unsafe void OnScriptBreak(string objectName, ulong objectHandle, string scriptSource, int line, ls.ScriptDebugData* debugData)
		{
			ScriptObjectPanel objectPanel = CreateScriptObjectPanel(objectName, objectHandle);
			objectPanel.CreateScriptPanel(scriptSource, false).ShowBreakLine(line);
			ShowDebugView();
			m_DebugPanel.OnScriptBreak(debugData);
		}

		/// <summary>
		/// Shows a parameter's hover form in place of the one open; it stays a second, or while
		/// the pointer is on it.
		/// </summary>
		public void ShowParameterHoverForm(ScriptParameterHoverForm form)
		{
			m_HoverForm?.Close();
			m_HoverForm = form;
			form.TimeTillClose = 1.0f;
			form.Show(TopLevelControl);
		}

		/// <summary>
		/// Refreshes the open hover form every frame and closes it once its time is up or the game
		/// no longer reports its parameter.
		/// </summary>
		public void UpdateHoverForm(float elapsedTime)
		{
			if (m_HoverForm != null && m_HoverForm.UpdateAndCheckClose(elapsedTime))
			{
				m_HoverForm.Close();
				m_HoverForm = null;
			}
		}

		/// <summary>
		/// Refreshes the error list and the error markers of every open script.
		/// </summary>
		public void RefreshErrors()
		{
			if (m_ErrorPanel != null)
			{
				m_ErrorPanel.RefreshErrors();
			}
			foreach (ScriptPanel panel in m_ScriptPanels.Values)
			{
				panel.RefreshMarkers();
			}
		}

		public void ReloadObjectLists()
		{
			foreach (ScriptPanel panel in m_ScriptPanels.Values)
			{
				panel.ReloadObjectLists();
			}
		}

		public void SetIsDebugging(bool isDebugging)
		{
			m_IsDebugging = isDebugging;
		}

		public void SetIsInGame(bool isInGame)
		{
			m_IsInGame = isInGame;
		}

		/// <summary>
		/// Closes every script panel (keeping unsaved edits only when the user cancels) when the
		/// game exits.
		/// </summary>
		public void DestroyResources()
		{
			List<ScriptPanel> panels = new List<ScriptPanel>(m_ScriptPanels.Values);
			if (!TryClose(panels))
			{
				return;
			}
			foreach (ScriptPanel panel in panels)
			{
				panel.Dirty = false;
				panel.Close();
				panel.Dispose();
			}
			m_ScriptPanels.Clear();
			m_CurrentPanel = null;
		}
	}
}
