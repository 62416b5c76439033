/*
 * A right-click menu for one script breakpoint, identified by object handle, script source and
 * line, and looked up in the script debugger again for each action. It toggles the breakpoint's
 * enabled flag or opens ScriptBreakpointConditionForm. It tells the parent ScriptPanel when it
 * closes.
 */
using System;
using System.Windows.Forms;

namespace EoCPlugin
{
	public partial class ScriptBreakpointContextMenu : ContextMenuStrip
	{
		private ScriptPanel m_ParentPanel;
		private ulong m_ObjectHandle;
		private string m_ScriptSource;
		private int m_Line;
		
		public ScriptBreakpointContextMenu(ScriptPanel parentPanel, ulong objectHandle, string scriptSource, int line)
		{
			m_ParentPanel = parentPanel;
			m_ObjectHandle = objectHandle;
			m_ScriptSource = scriptSource;
			m_Line = line;
			
			Initialize();
		}
		
		/// <summary>
		/// Offers to disable the breakpoint (or enable it when disabled) and to edit its conditions.
		/// </summary>
		private unsafe void Initialize()
		{
			ls.ScriptBreakpoint *breakpoint = MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectHandle, m_ScriptSource, m_Line);
			// The label is chosen once, at construction. It reads Enable only when the breakpoint
			// exists and is disabled, and Disable otherwise, including when no breakpoint is
			// found.
			Items.Add(breakpoint != null && breakpoint->IsEnabled == 0 ? "Enable breakpoint" : "Disable breakpoint", null, new EventHandler(OnDisableClick));
			Items.Add("Conditions...", null, new EventHandler(OnConditionsClick));
			VisibleChanged += new EventHandler(OnVisibleChanged);
		}

		private void OnVisibleChanged(object sender, EventArgs e)
		{
			if (!Visible) 
			{
				m_ParentPanel.OnScriptBreakpointContextMenuClose();
			}
		}
		
		private unsafe void OnDisableClick(object sender, EventArgs e)
		{
			ls.ScriptBreakpoint *breakpoint = MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectHandle, m_ScriptSource, m_Line);
			
			if (breakpoint != null) 
			{
				// Flips the flag between 1 and 0. Any nonzero value counts as enabled and becomes
				// 0.
				breakpoint->IsEnabled = (sbyte)(breakpoint->IsEnabled == 0 ? 1 : 0);
			}
			
			m_ParentPanel.OnScriptBreakpointContextMenuClose();
			m_ParentPanel.RefreshMarkers();
		}
		
		private void OnConditionsClick(object sender, EventArgs e)
		{
			ScriptBreakpointConditionForm breakpointConditionForm = new ScriptBreakpointConditionForm(m_ParentPanel, m_ObjectHandle, m_ScriptSource, m_Line);
			// The condition form uses a manual start position, so it opens where the menu was.
			breakpointConditionForm.Location = Location;

			breakpointConditionForm.Show();
			
			m_ParentPanel.OnScriptBreakpointContextMenuClose();
		}
		
	}

}
