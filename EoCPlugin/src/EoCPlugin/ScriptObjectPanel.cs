/*
 * Hosts one docked window per script source for a single object, keyed by source string in
 * m_ScriptPanels, under a status strip that SetActive turns green or red. CreateScriptPanel reuses
 * the panel already open for a source, or makes a read-only one docked into this window's dock
 * panel. Changing ObjectHandle asks the shared debugger to move breakpoints to the new handle, and
 * removing a panel drops that source's breakpoints for the current handle.
 */
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace EoCPlugin
{
	public partial class ScriptObjectPanel : AlnoTix.DockContent
	{
		private System.Collections.Generic.Dictionary<string, ScriptPanel> m_ScriptPanels;
		private string m_ObjectName;
		private ulong m_ObjectHandle;
		private WeifenLuo.WinFormsUI.Docking.DockPanel m_DockPanel;
		private System.Windows.Forms.StatusStrip m_StatusStrip;
		private System.Windows.Forms.ToolStripStatusLabel m_IsActiveToolStripStatusLabel;
		private System.ComponentModel.Container components;
		
		public string ObjectName
		{
			get
			{
				return m_ObjectName;
			}
		}
		
		public ulong ObjectHandle
		{
			get
			{
				return m_ObjectHandle;
			}
			set
			{
				if (m_ObjectHandle != value)
				{
					// Must run before the assignment below, since UpdateBreakpoints reads
					// m_ObjectHandle as the old handle; setting the same value skips the move.
					UpdateBreakpoints(value);
				}
				m_ObjectHandle = value;
			}
		}
		
		public ScriptObjectPanel(string objectName, ulong objectHandle)
		{
			m_ScriptPanels = new System.Collections.Generic.Dictionary<string, ScriptPanel>();
			this.m_ObjectName = objectName;
			m_ObjectHandle = objectHandle;
			try
			{
				InitializeComponent();
				Text = "Object - " + objectName;
			}
			catch
			{
				// base.Dispose is called directly, so DisposeManaged's editor and debugger cleanup
				// is skipped for a window that never finished building.
				base.Dispose(true);
				throw;
			}
		}

		public ScriptPanel CreateScriptPanel(string scriptSource, bool isIncludedFile)
		{
			ScriptPanel scriptPanel;
			if (m_ScriptPanels.ContainsKey(scriptSource))
			{
				scriptPanel = m_ScriptPanels[scriptSource];
			}
			else
			{
				scriptPanel = new ScriptPanel(scriptSource, this);
				scriptPanel.DockPanel = m_DockPanel;
				scriptPanel.SetReadOnly(true);
				m_ScriptPanels[scriptSource] = scriptPanel;
			}
			// Applied on reuse too, so the latest caller decides whether the panel is marked as an
			// included file.
			scriptPanel.SetIsIncludedFile(isIncludedFile);
			scriptPanel.Show();
			return scriptPanel;
		}
		
		/// <summary>
		/// The breakpoints set on the object follow it to its new handle.
		/// </summary>
		private void UpdateBreakpoints(ulong newObjectHandle)
		{
			MScriptManager.ScriptDebugger.MoveBreakpoints(m_ObjectHandle, newObjectHandle);
		}

		public void RemoveScriptPanel(string scriptSource)
		{
			if (m_ScriptPanels.ContainsKey(scriptSource))
			{
				m_ScriptPanels.Remove(scriptSource);
				MScriptManager.ScriptDebugger.RemoveBreakpoints(ObjectHandle, scriptSource);
			}
		}
		
		public ScriptPanel GetScriptPanel(string scriptSource)
		{
			if (m_ScriptPanels.ContainsKey(scriptSource))
			{
				return m_ScriptPanels[scriptSource];
			}
			return null;
		}
		
		public System.Collections.Generic.Dictionary<string, ScriptPanel> GetScriptPanels()
		{
			// Returns the live dictionary rather than a copy, so changes made by callers change
			// this window's state.
			return m_ScriptPanels;
		}

		public void ReloadDebugScripts(string scriptSource)
		{
			foreach (ScriptPanel sp in m_ScriptPanels.Values)
			{
				if (sp.ScriptSource == scriptSource)
				{
					sp.ReloadScript();
				}
			}
		}

		public void SetActive(bool isActive)
		{
			if (isActive)
			{
				System.Drawing.Color backColor = System.Drawing.Color.DarkGreen;
				m_StatusStrip.BackColor = backColor;
				m_IsActiveToolStripStatusLabel.Text = "This object is currently active";
			}
			else
			{
				System.Drawing.Color backColor = System.Drawing.Color.DarkRed;
				m_StatusStrip.BackColor = backColor;
				m_IsActiveToolStripStatusLabel.Text = "This object is currently NOT active";
			}
		}
	}
}
