/*
 * A dockable Scintilla editor that loads one script file, tracks unsaved edits and saves them
 * through a task registered with the tool's save service. Setting Script normalizes the path to
 * forward slashes and registers the panel with the main panel under that key, and disposal
 * unregisters it. Edits set Dirty, which adds a ScriptPanelSaveTask and marks the tab; saving or
 * reloading clears it and drops the task. RefreshMarkers rebuilds error markers and, in a debugged
 * object's panel, breakpoint and break-line markers from the script manager. ScriptPanelSaveTask
 * routes the save service's execute and cancel back to SaveScript and ReloadScript.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using AlnoTix;
using ScintillaNET;

namespace EoCPlugin
{		 
	/// <summary>
	/// Dockable editor for one character or item script file; registers itself with the main panel
	/// under its normalized path so the same file maps to one panel. A panel of a ScriptObjectPanel
	/// shows the script of a debugged object instead: its symbol margin sets the object's
	/// breakpoints, and a right click on a breakpoint opens its menu.
	/// </summary>
	public class ScriptPanel : DockContent
	{
		/// <summary>
		/// File name part of m_Script, shown as the tab text with "*" appended while dirty.
		/// </summary>
		private string m_ScriptFilename;
		/// <summary>
		/// Normalized path with '/' separators; the key under which the main panel and the object
		/// panel know this panel, and under which the debugger keeps breakpoints.
		/// </summary>
		private string m_Script;
		/// <summary>
		/// Non-null only while the text is dirty; AddSaveTask creates at most one per panel.
		/// </summary>
		private ScriptPanelSaveTask m_SaveTask;

		private bool m_Dirty;

		private ScriptEditorPanel m_Main;
		private Scintilla txtEdit;
		/// <summary>
		/// Last text seen by TextChanged, so change events that leave the text the same do not mark
		/// the panel dirty.
		/// </summary>
		private string m_CurrentText;
		private System.Windows.Forms.ToolTip ttpTooltip;
		private System.Windows.Forms.Label lblTitle;
		private System.Windows.Forms.TextBox txtContext;
		private System.Windows.Forms.CheckBox chkDebug;
		private System.ComponentModel.IContainer components;
		private ScriptIntelliSense m_IntelliSense;
		private ScriptObjectPanel m_ObjectPanel;
		/// <summary>
		/// 1-based line where the game stopped; 0 means none and RefreshMarkers draws no break-line
		/// marker.
		/// </summary>
		private int m_BreakLine;
		/// <summary>
		/// The open breakpoint menu, or null; cleared by OnScriptBreakpointContextMenuClose so
		/// another can open.
		/// </summary>
		private ScriptBreakpointContextMenu m_BreakpointContextMenu;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public bool Dirty
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return m_Dirty;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				// Setting the same value again is harmless, because AddSaveTask and RemoveSaveTask
				// check m_SaveTask first.
				m_Dirty = value;
				if (value)
				{
					this.Text = m_ScriptFilename + "*";
					AddSaveTask();
				}
				else
				{
					this.Text = m_ScriptFilename;
					RemoveSaveTask();
				}
			}
		}

		public string Script
		{
			get
			{
				return m_Script;
			}
			set
			{
				// Unregisters the old key before registering the new one; m_Main is null for
				// object panels, so both calls are skipped there.
				if (!String.IsNullOrEmpty(m_Script))
				{
					m_Main?.RemoveScriptPanel(m_Script);
				}

				// For example "Scripts\\a.charScript" becomes "Scripts/a.charScript", so either
				// spelling of a path maps to one panel.
				string script = value.Replace("\\", "/");

				m_Script = script;
				m_ScriptFilename = System.IO.Path.GetFileName(script);
				m_Main?.RegisterScriptPanel(m_Script, this);

				this.Text = m_ScriptFilename;
				this.ToolTipText = m_Script;
			}
		}

		public string ScriptSource
		{
			get
			{
				return m_Script;
			}
		}

		public string Filename
		{
			get
			{
				return m_ScriptFilename;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ScriptPanel(ScriptEditorPanel mainForm, string script)
		{
			// If any step throws, the finally block disposes the half-built control through
			// base.Dispose(true), bypassing DisposeCore's unregistering.
			bool success = false;
			try
			{
				InitializeComponent();

				m_Main = mainForm;

				// Empty before the Script setter runs, so the setter has no old key to unregister.
				m_Script = "";
				m_ScriptFilename = "";
				m_Dirty = false;
				m_CurrentText = "";

				// Must run before the extension check below, which reads m_Script.
				Script = script;
				ShowDebugInfo(false);

				txtEdit.ContextMenuStrip = new ScriptPanelContextMenu(txtEdit, this);
				m_IntelliSense = new ScriptIntelliSense();
				// String.Equals is ordinal, so an extension in any other case is set up as an item
				// script.
				if (Path.GetExtension(m_Script).Equals(".charScript"))
				{
					m_IntelliSense.InitScintilla(txtEdit, GameObjects.EScriptType.Character, txtContext);
				}
				else
				{
					m_IntelliSense.InitScintilla(txtEdit, GameObjects.EScriptType.Items, txtContext);
				}

				// Reads the file, draws markers, clears undo history and resets Dirty, so a new
				// panel starts clean.
				ReloadScript();

				success = true;
			}
			finally
			{
				if (!success)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// Opens the script of a debugged object in the object's panel.
		/// </summary>
		public ScriptPanel(string scriptSource, ScriptObjectPanel objectPanel) : this(null, scriptSource)
		{
			// The chained constructor ran with no main panel and no object panel, so only error
			// markers were drawn; the RefreshMarkers call below adds the breakpoints.
			m_ObjectPanel = objectPanel;
			txtEdit.MouseUp += new MouseEventHandler(this.txtEdit_MouseUp);
			txtEdit.DwellStart += new EventHandler<ScintillaMouseEventArgs>(this.txtEdit_DwellStart);
			RefreshMarkers();
		}

		public void SetReadOnly(bool isReadOnly)
		{
			txtEdit.IsReadOnly = isReadOnly;
			((ScriptPanelContextMenu)txtEdit.ContextMenuStrip).SetReadOnly(isReadOnly);
		}

		public void SetIsIncludedFile(bool isIncludedFile)
		{
			// Reads m_ObjectPanel, so it applies to panels built with the object-panel
			// constructor.
			lblTitle.Text = m_ObjectPanel.ObjectName + ": " + m_Script + (isIncludedFile ? " (included file)" : "");
		}

		/// <summary>
		/// Marks the 1-based line where the game stopped and scrolls to it.
		/// </summary>
		public void ShowBreakLine(int line)
		{
			m_BreakLine = line;
			RefreshMarkers();
			txtEdit.Lines[line - 1].Goto();
		}

		/// <summary>
		/// Sets a breakpoint of the object at the 1-based line, or removes the one there.
		/// </summary>
		public void ToggleBreakpoint(int line)
		{
			// The debugger keys breakpoints by object handle and normalized path; the markers are
			// redrawn to match.
			MScriptManager.ScriptDebugger.ToggleBreakpoint(m_ObjectPanel.ObjectHandle, m_Script, line);
			RefreshMarkers();
		}

		/// <summary>
		/// Opens the menu of the breakpoint at the 1-based line; one menu at a time, and none where
		/// no breakpoint is set.
		/// </summary>
		public unsafe ScriptBreakpointContextMenu ShowBreakpointContextMenu(int line, Point location)
		{
			// A null return tells the caller no menu opened, either because one is already open or
			// because the line has no breakpoint.
			if (m_BreakpointContextMenu == null && MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectPanel.ObjectHandle, m_Script, line) != null)
			{
				m_BreakpointContextMenu = new ScriptBreakpointContextMenu(this, m_ObjectPanel.ObjectHandle, m_Script, line);
				m_BreakpointContextMenu.Show(txtEdit, location);
				return m_BreakpointContextMenu;
			}
			return null;
		}

		public void OnScriptBreakpointContextMenuClose()
		{
			m_BreakpointContextMenu = null;
		}

		public void RefreshMarkers()
		{
			// Dirty is restored after the redraw, so refreshing markers leaves the tab text and
			// save task as they were.
			bool oldDirty = m_Dirty;

			// Every refresh rebuilds all markers from scratch; marker 0 paints error lines light
			// coral.
			txtEdit.Markers.DeleteAll();
			Marker marker = txtEdit.Markers[0];
			marker.BackColor = Color.LightCoral;
			marker.Symbol = MarkerSymbol.Background;

			// Error lines are 1-based: an error keyed 5 marks Lines[4].
			Dictionary<string, Dictionary<int, string> > errors = MScriptManager.Instance.GetErrors();
			if (errors.ContainsKey(m_Script))
			{
				foreach (int error in errors[m_Script].Keys)
				{
					txtEdit.Lines[error - 1].AddMarker(marker);
				}
			}

			if (m_ObjectPanel != null)
			{
				// Enabled breakpoints are red, disabled ones grey, and the line where the game
				// stopped yellow.
				txtEdit.Markers[1].BackColor = Color.Red;
				txtEdit.Markers[2].BackColor = Color.Gray;
				txtEdit.Markers[3].BackColor = Color.Yellow;
				txtEdit.Markers[3].Symbol = MarkerSymbol.Background;
				// Value true (enabled) draws marker 1, false draws marker 2.
				foreach (KeyValuePair<int, bool> breakpoint in MScriptManager.ScriptDebugger.GetBreakpoints(m_ObjectPanel.ObjectHandle, m_Script))
				{
					txtEdit.Lines[breakpoint.Key - 1].AddMarker(breakpoint.Value ? 1 : 2);
				}
				if (m_BreakLine > 0)
				{
					txtEdit.Lines[m_BreakLine - 1].AddMarker(3);
				}
			}

			Dirty = oldDirty;
		}

		public void ShowDebugInfo([MarshalAs(UnmanagedType.U1)] bool show)
		{
			if (!show)
			{
				// Hiding stretches the editor left to x=3 and keeps its right edge: with the
				// designer layout, Right 867 gives Width 864 and Left 3.
				txtEdit.Width = txtEdit.Right - txtContext.Left;
				txtEdit.Left = 3;
			}
			else
			{
				// Showing puts the editor 3 pixels right of the context box: Right 180 gives
				// barWidth -183, so Width 684 and Left 183 keep the editor's right edge at 867.
				int barWidth = -3 - txtContext.Right;
				txtEdit.Width = txtEdit.Right + barWidth;
				txtEdit.Left = txtContext.Right + 3;
			}

			txtContext.Visible = show;
		}

		public Scintilla Editor
		{
			get
			{
				return txtEdit;
			}
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool ReloadScript()
		{
			// Only IOException is caught (file-not-found included); on it the message is shown and
			// the text and Dirty stay as they were.
			StreamReader sr = null;
			try
			{
				sr = new StreamReader(Script);
			}
			catch (IOException ex)
			{
				MessageBox.Show(ex.Message);
				return false;
			}
			// Setting Text fires TextChanged, which sets Dirty; the Dirty = false below clears it
			// again, and emptying the undo buffer keeps undo from going back past the loaded text.
			txtEdit.Text = sr.ReadToEnd();
			sr.Close();
			RefreshMarkers();
			txtEdit.UndoRedo.EmptyUndoBuffer();
			Dirty = false;

			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public bool SaveScript()
		{
			// A clean panel returns true without touching the file; on a failed access check or
			// IOException, Dirty stays set, so the save task remains.
			if (Dirty)
			{
				StreamWriter sw = null;
				using (ScopedFileAccess scopedFileAccess = new ScopedFileAccess(Script, true, true))
				{
					if (!scopedFileAccess.CanSave)
					{
						MessageBox.Show("Can't save file " + Script);
						return false;
					}

					try
					{
						sw = new StreamWriter(Script);
					}
					catch (IOException ex)
					{
						MessageBox.Show(ex.Message);
						return false;
					}
					// StreamWriter(string) writes UTF-8 without a byte order mark.
					sw.Write(txtEdit.Text);
					sw.Close();
					Dirty = false;
				}
			}

			return true;
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public void AddSaveTask()
		{
			// The task's Info holds the file name at the time of creation.
			if (null == m_SaveTask)
			{
				m_SaveTask = new ScriptPanelSaveTask(this);
				m_SaveTask.Info = "Script: " + m_ScriptFilename;
				// With no save service, the task is kept but not registered anywhere.
				SaveService saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
				if (saveService != null)
				{
					saveService.AddSaveTask(m_SaveTask);
				}
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public void RemoveSaveTask()
		{
			if (null != m_SaveTask)
			{
				SaveService saveService = (SaveService)ToolFramework.Instance.ServiceManagerInstance.GetService(typeof(SaveService));
				if (saveService != null)
				{
					saveService.RemoveSaveTask(m_SaveTask);
				}

				m_SaveTask = null;
			}
		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		private void DisposeCore()
		{
			// An object panel has no main panel and a main-panel script panel has no object panel,
			// so each call applies to one kind.
			m_Main?.RemoveScriptPanel(Script);
			m_ObjectPanel?.RemoveScriptPanel(Script);

			if (components != null)
			{
				components.Dispose();
			}
		}

		#region Windows Form Designer generated code
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.txtEdit = new Scintilla();
			this.ttpTooltip = new System.Windows.Forms.ToolTip(this.components);
			this.lblTitle = new System.Windows.Forms.Label();
			this.txtContext = new System.Windows.Forms.TextBox();
			this.chkDebug = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.txtEdit)).BeginInit();
			this.SuspendLayout();
			// 
			// txtEdit
			// 
			this.txtEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtEdit.AutoComplete.DropRestOfWord = true;
			this.txtEdit.AutoComplete.IsCaseSensitive = false;
			this.txtEdit.AutoComplete.ListString = "";
			this.txtEdit.Location = new System.Drawing.Point(186, 41);
			this.txtEdit.Margins.Margin0.Width = 22;
			this.txtEdit.Margins.Margin2.Width = 15;
			this.txtEdit.Margins.Margin2.IsFoldMargin = true;
			this.txtEdit.MarginClick += new System.EventHandler<ScintillaNET.MarginClickEventArgs>(this.scintilla_MarginClick);
			this.txtEdit.Margins.Margin4.Type = ScintillaNET.MarginType.Fore;
			this.txtEdit.Margins.Margin4.Width = 1;
			this.txtEdit.Name = "txtEdit";
			this.txtEdit.Size = new System.Drawing.Size(681, 505);
			this.txtEdit.Styles.LineNumber.BackColor = System.Drawing.Color.White;
			this.txtEdit.Styles.LineNumber.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
			this.txtEdit.TabIndex = 0;
			this.txtEdit.TextChanged += new System.EventHandler(this.txtEdit_TextChanged);
			// 
			// ttpTooltip
			// 
			this.ttpTooltip.IsBalloon = true;
			this.ttpTooltip.ShowAlways = true;
			this.ttpTooltip.UseAnimation = false;
			this.ttpTooltip.UseFading = false;
			// 
			// lblTitle
			// 
			this.lblTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lblTitle.Location = new System.Drawing.Point(3, 7);
			this.lblTitle.Name = "lblTitle";
			this.lblTitle.Size = new System.Drawing.Size(800, 23);
			this.lblTitle.TabIndex = 3;
			this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// txtContext
			// 
			this.txtContext.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
			this.txtContext.Font = new System.Drawing.Font("Courier New", 10F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.txtContext.Location = new System.Drawing.Point(3, 41);
			this.txtContext.Multiline = true;
			this.txtContext.Name = "txtContext";
			this.txtContext.ReadOnly = true;
			this.txtContext.Size = new System.Drawing.Size(177, 505);
			this.txtContext.TabIndex = 4;
			this.txtContext.WordWrap = false;
			// 
			// chkDebug
			// 
			this.chkDebug.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.chkDebug.AutoSize = true;
			this.chkDebug.Location = new System.Drawing.Point(809, 13);
			this.chkDebug.Name = "chkDebug";
			this.chkDebug.Size = new System.Drawing.Size(58, 17);
			this.chkDebug.TabIndex = 5;
			this.chkDebug.Text = "Debug";
			this.chkDebug.UseVisualStyleBackColor = true;
			this.chkDebug.CheckedChanged += new System.EventHandler(this.chkDebug_CheckedChanged);
			// 
			// ScriptPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(870, 547);
			this.Controls.Add(this.chkDebug);
			this.Controls.Add(this.txtContext);
			this.Controls.Add(this.lblTitle);
			this.Controls.Add(this.txtEdit);
			this.Font = new System.Drawing.Font(
			    "Microsoft Sans Serif", 
			    8.25F, 
			    FontStyle.Regular, 
			    GraphicsUnit.Point, 
			    ((System.Byte)(0))
			); 
			this.Name = "ScriptPanel";
			this.Text = "ScriptPanel";
			this.Load += new System.EventHandler(this.ScriptPanel_Load);
			this.VisibleChanged += new EventHandler (this.ScriptPanel_VisibleChanged);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler (this.ScriptPanel_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.txtEdit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		public void ReloadObjectLists()
		{
			// Null only if construction failed before IntelliSense was created.
			if (null != m_IntelliSense)
			{
				m_IntelliSense.BuildObjectLists(txtEdit);
			}
		}

		public void HandleAllRegionsFold([MarshalAs(UnmanagedType.U1)] bool expand)
		{
			HandleRegionsFold(expand, null);
		}

		public void CollapseAll()
		{
			HandleAllRegionsFold(false);
		}

		public void ExpandAll()
		{
			HandleAllRegionsFold(true);
		}

		public void CollapseReactions()
		{
			HandleRegionsFold(false, "REACTION");
		}

		public void CollapseEvents()
		{
			HandleRegionsFold(false, "EVENT");
		}

		/// <summary>
		/// Folds or unfolds the fold points whose line starts with the keyword (all of them when
		/// it is null).
		/// </summary>
		private void HandleRegionsFold(bool expand, string keyword)
		{
			// Lines after a fold point are shown or hidden while their level is deeper than its
			// level, so nested blocks follow their parent; the keyword must start the trimmed
			// line, as in "  EVENT x" for "EVENT".
			foreach (ScintillaNET.Line line in txtEdit.Lines)
			{
				if (line.IsFoldPoint && (keyword == null || line.Text.TrimStart().StartsWith(keyword)))
				{
					((INativeScintilla)txtEdit).SetFoldExpanded(line.Number, expand);

					ScintillaNET.Line next = line;
					while (next.Next != null && next.Next.FoldLevel > line.FoldLevel)
					{
						next = next.Next;
						next.IsVisible = expand;
					}
				}
			}
		}

		private void ScriptPanel_Load(object sender, EventArgs e)
		{
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			SaveScript();
		}

		private void txtEdit_TextChanged(object sender, EventArgs e)
		{
			// Comparing the full text keeps events that leave it unchanged from marking the panel
			// dirty.
			if (m_CurrentText != txtEdit.Text)
			{
				Dirty = true;
				m_CurrentText = txtEdit.Text;
			}
		}

		private void chkDebug_CheckedChanged(object sender, EventArgs e)
		{
			ShowDebugInfo(chkDebug.Checked);
		}

		private void scintilla_MarginClick(object sender, MarginClickEventArgs e)
		{
			// Margin 1 toggles breakpoints only in object panels; Line.Number is 0-based, so it is
			// shifted to the debugger's 1-based line.
			if (m_ObjectPanel != null && e.Margin == txtEdit.Margins.Margin1)
			{
				ToggleBreakpoint(e.Line.Number + 1);
			}

			// Toggles each line in the run exactly one level below the clicked fold point,
			// stopping at the first line at any other level.
			if (e.Line.IsFoldPoint)
			{
				ScintillaNET.Line nextLine = e.Line;
				if (nextLine.Next != null && nextLine.Next.FoldLevel == e.Line.FoldLevel + 1)
				{
					while (nextLine.Next != null && nextLine.Next.FoldLevel == e.Line.FoldLevel + 1)
					{
						nextLine = nextLine.Next;
						nextLine.IsVisible = !nextLine.IsVisible;
					}
				}
			}
		}

		private void txtEdit_MouseUp(object sender, MouseEventArgs e)
		{
			// A right click on the margins opens the menu of the breakpoint on that line.
			if (e.Button == MouseButtons.Right && e.X < txtEdit.Margins.Margin0.Width + txtEdit.Margins.Margin1.Width)
			{
				// The pointer is turned into a document position, then a 0-based line, then the
				// 1-based line the menu expects.
				ShowBreakpointContextMenu(txtEdit.Lines.FromPosition(txtEdit.PositionFromPoint(e.X, e.Y)).Number + 1, e.Location);
			}
		}

		/// <summary>
		/// While debugging, resting the pointer on a parameter of the object opens the parameter's
		/// hover form, with the scope that the game reports it in. '%' is not a word character, so
		/// a global's name is matched without it.
		/// </summary>
		private unsafe void txtEdit_DwellStart(object sender, ScintillaMouseEventArgs e)
		{
			// The loop rechecks IsDebugging and debugData on every pass; the first parameter whose
			// name matches opens the form and ends the search, so "%Speed" matches the word
			// "Speed".
			string word = txtEdit.GetWordFromPosition(e.Position);
			ls.ScriptDebugData* debugData = MScriptManager.ScriptDebugger.GetDebugData(m_ObjectPanel.ObjectHandle);
			for (int i = 0; MScriptManager.ScriptDebugger.IsDebugging && debugData != null && i < debugData->ParamCount; ++i)
			{
				string name = new string(debugData->Params[i].Name.mData);
				if (name.TrimStart('%') == word.TrimStart('%'))
				{
					ScriptParameterHoverForm form = new ScriptParameterHoverForm(m_ObjectPanel.ObjectHandle, name, new string(debugData->Params[i].Scope.mData));
					form.StartPosition = FormStartPosition.Manual;
					form.Location = txtEdit.PointToScreen(new Point(e.X, e.Y));
					MScriptManager.ScriptEditor.ShowParameterHoverForm(form);
					return;
				}
			}
		}

		void ScriptPanel_VisibleChanged (object sender, EventArgs e)
		{
			// Becoming visible makes this the main panel's current panel.
			if (this.Visible)
			{
				m_Main?.SetCurrentPanel (this);
			}
		}

		void ScriptPanel_FormClosing (object sender, FormClosingEventArgs e)
		{
			// A dirty panel asks the main panel to close it; if TryClose returns false, closing is
			// cancelled and the edits stay.
			if (Dirty)
			{
				List<ScriptPanel> panels = new List<ScriptPanel> ();
				panels.Add(this);
				if (!m_Main.TryClose (panels))
				{
					e.Cancel = true;
				}
			}

		}

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// DisposeCore runs only on explicit disposal; the finally block runs base disposal
			// even if unregistering throws.
			if (disposing)
			{
				try
				{
					DisposeCore();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	/// <summary>
	/// Lets the save service save or discard one panel's edits in its "Scripts" group.
	/// </summary>
	public class ScriptPanelSaveTask : SaveTask
	{
		private ScriptPanel m_Owner;

		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public ScriptPanelSaveTask(ScriptPanel owner) : base("Scripts")
		{
			m_Owner = owner;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool Execute()
		{
			// SaveScript clears Dirty on success, which removes this task from the service.
			return m_Owner.SaveScript();
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected override bool Cancel()
		{
			// Discards edits by reading the file again; on success Dirty is cleared and this task
			// is removed.
			return m_Owner.ReloadScript();
		}
	}

}
