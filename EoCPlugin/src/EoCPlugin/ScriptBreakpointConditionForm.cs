/*
 * Edits the conditions of one script breakpoint, looked up in the script debugger by object
 * handle, script source and line. The conditions appear as a scrolling stack of rows, each a panel
 * holding a remove button, a numbered label, a type combo and the fields for that type.
 * m_ConditionPanels keeps the rows in display order, and the handlers keep an untyped row at its
 * end: picking a type on that row fills it and appends a fresh one. Loading drives the same event
 * path by setting each row's type combo. Closing the form by any means writes the typed rows back,
 * and the close is refused while a hit count does not parse.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using BelraLor;

namespace EoCPlugin
{
	public partial class ScriptBreakpointConditionForm : Form
	{
		private System.Windows.Forms.ImageList m_ImageList;
		private System.ComponentModel.IContainer components;
		
		private ScriptPanel m_ParentPanel;
		private ulong m_ObjectHandle;
		private string m_ScriptSource;
		private int m_Line;
		/// <summary>
		/// Rows in display order. RepositionConditions, the handlers and SaveBreakpoint all walk
		/// this list, so a row that is on the form but not in the list is neither numbered nor
		/// saved.
		/// </summary>
		private List<Panel> m_ConditionPanels;
		
		public ScriptBreakpointConditionForm(ScriptPanel parentPanel, ulong objectHandle, string scriptSource, int line)
		{
			m_ParentPanel = parentPanel;
			m_ObjectHandle = objectHandle;
			m_ScriptSource = scriptSource;
			m_Line = line;
			m_ConditionPanels = new List<Panel>();
			
			InitializeComponent();
			
			// When the debugger has no breakpoint for this handle, source and line, no rows are
			// built and Close is called at once; the title below is still set.
			if (!ValidateBreakpoint()) 
			{
				Close();
			} else
			{
				LoadBreakpoint();
			}
			
			Text = "Breakpoint conditions (" + Path.GetFileName(m_ScriptSource) + ", " + m_Line + ")";
		}
		
		/// <summary>
		/// This method is called from the constructor to initialize the
		/// visual components of this control.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScriptBreakpointConditionForm));
			this.m_ImageList = new System.Windows.Forms.ImageList(this.components);
			this.SuspendLayout();
			// 
			// m_ImageList
			// 
			this.m_ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ImageList.ImageStream")));
			this.m_ImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.m_ImageList.Images.SetKeyName(0, "Remove_Breakpoint.png");
			// 
			// ScriptBreakpointConditionForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoScroll = true;
			this.ClientSize = new System.Drawing.Size(783, 128);
			this.Name = "ScriptBreakpointConditionForm";
			this.StartPosition = FormStartPosition.Manual;
			this.Text = "Breakpoint conditions";
			this.FormClosing += new FormClosingEventHandler(this.OnFormClosing);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			try
			{
				if (disposing && components != null)
				{
					components.Dispose();
				}
			}
			finally
			{
				base.Dispose(disposing);
			}
		}

		private unsafe bool ValidateBreakpoint()
		{
			// Only checks that the breakpoint exists. The pointer is not kept: load and save each
			// look it up again.
			return MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectHandle, m_ScriptSource, m_Line) != null;
		}

		/// <summary>
		/// One row per condition of the breakpoint, then the empty row.
		/// </summary>
		private unsafe void LoadBreakpoint()
		{
			ls.ScriptBreakpoint* breakpoint = MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectHandle, m_ScriptSource, m_Line);
			// The m_ConditionPanels[i] lookup below depends on this row: it is row 0, and setting
			// row i's type appends row i+1. With two stored conditions the list grows to 2 and
			// then 3 rows, the last one left untyped.
			AddEmptyCondition();
			for (int i = 0; i < breakpoint->ConditionCount; ++i)
			{
				ls.ScriptBreakpointCondition* condition = &breakpoint->Conditions[i];
				Control.ControlCollection fields = m_ConditionPanels[i].Controls;
				// Choosing the type fills the row with its fields and appends the next empty row.
				((ComboBox)fields["ConditionTypeComboBox"]).SelectedIndex = (int)condition->Type;
				// The stored enum value is used directly as the combo index, so the items Hit
				// count and Expression must stay in the enum's order. CompareType likewise selects
				// the entry in the matching compare combo that the type choice just built.
				if (condition->Type == ls.EScriptBreakpointConditionType.HitCount)
				{
					((ComboBox)fields["HitCountTypeComboBox"]).SelectedIndex = condition->CompareType;
					fields["HitCountTextBox"].Text = condition->HitCount.ToString();
				}
				else
				{
					fields["ScopeNameTextBox"].Text = new string(condition->ScopeName.mData);
					fields["ScriptParameterNameTextBox"].Text = new string(condition->ParameterName.mData);
					((ComboBox)fields["ExpressionTypeComboBox"]).SelectedIndex = condition->CompareType;
					fields["ValueTextBox"].Text = new string(condition->Value.mData);
				}
			}
		}

		/// <summary>
		/// Writes the rows that have a type back as the breakpoint's conditions. A hit count that is
		/// not a whole number is reported and nothing is saved.
		/// </summary>
		private unsafe bool SaveBreakpoint()
		{
			// A breakpoint that has disappeared in the meantime counts as saved, so the form can
			// still close.
			ls.ScriptBreakpoint* breakpoint = MScriptManager.ScriptDebugger.GetBreakpoint(m_ObjectHandle, m_ScriptSource, m_Line);
			if (breakpoint == null)
			{
				return true;
			}

			// Every row is converted before anything is written, so a bad hit count in any row
			// leaves the breakpoint's conditions as they were.
			List<ls.ScriptBreakpointCondition> conditions = new List<ls.ScriptBreakpointCondition>();
			foreach (Panel conditionPanel in m_ConditionPanels)
			{
				Control.ControlCollection fields = conditionPanel.Controls;
				ls.ScriptBreakpointCondition condition = new ls.ScriptBreakpointCondition();
				// The combo index is cast straight to the enum. Rows matching neither branch
				// below, such as the untyped last row at index -1, reach the continue and are
				// skipped.
				condition.Type = (ls.EScriptBreakpointConditionType)((ComboBox)fields["ConditionTypeComboBox"]).SelectedIndex;
				if (condition.Type == ls.EScriptBreakpointConditionType.HitCount)
				{
					condition.CompareType = ((ComboBox)fields["HitCountTypeComboBox"]).SelectedIndex;
					// TryParse writes straight into the struct's HitCount. On failure the message
					// names the row by its label, for example Condition 2: the hit count "abc" is
					// not a whole number. Returning false makes OnFormClosing cancel the close.
					if (!int.TryParse(fields["HitCountTextBox"].Text, out condition.HitCount))
					{
						AlnoTix.ToolFramework.Instance.MessageService.PostErrorMessage(fields["ConditionLabel"].Text + ": the hit count \"" + fields["HitCountTextBox"].Text + "\" is not a whole number");
						return false;
					}
				}
				else if (condition.Type == ls.EScriptBreakpointConditionType.Expression)
				{
					condition.ScopeName.Set(fields["ScopeNameTextBox"].Text);
					condition.ParameterName.Set(fields["ScriptParameterNameTextBox"].Text);
					condition.CompareType = ((ComboBox)fields["ExpressionTypeComboBox"]).SelectedIndex;
					condition.Value.Set(fields["ValueTextBox"].Text);
				}
				else
				{
					continue;
				}
				conditions.Add(condition);
			}
			MScriptManager.ScriptDebugger.SetBreakpointConditions(breakpoint, conditions);
			return true;
		}

		/// <summary>
		/// Appends an untyped row at the bottom; RepositionConditions gives it its position and its
		/// label number.
		/// </summary>
		private void AddEmptyCondition()
		{
			Panel conditionPanel = CreateStandardPanel();
			m_ConditionPanels.Add(conditionPanel);
			Controls.Add(conditionPanel);
			RepositionConditions();
		}
		
		/// <summary>
		/// Drops the row from both the list and the form, then moves the rows below it up and
		/// renumbers them.
		/// </summary>
		private void RemoveCondition(Panel conditionPanel)
		{
			m_ConditionPanels.Remove(conditionPanel);
			Controls.Remove(conditionPanel);
			RepositionConditions();
		}
		
		/// <summary>
		/// Turns a row into a hit-count row, or builds a new panel when given null. The fields of
		/// both types are first removed by name (RemoveByKey ignores names that are not present),
		/// so switching type replaces the fields instead of stacking them.
		/// </summary>
		private Panel CreateHitCountCondition(Panel conditionPanel)
		{
			if (conditionPanel == null) 
			{
				conditionPanel = CreateStandardPanel();
			} else 
			{
				// Remove elements which may be left from a previous condition type
				conditionPanel.Controls.RemoveByKey("HitCountTypeComboBox");
				conditionPanel.Controls.RemoveByKey("HitCountTextBox");
				conditionPanel.Controls.RemoveByKey("ScopeNameTextBox");
				conditionPanel.Controls.RemoveByKey("ScriptParameterNameTextBox");
				conditionPanel.Controls.RemoveByKey("ExpressionTypeComboBox");
				conditionPanel.Controls.RemoveByKey("ValueTextBox");
			}
				
			((ComboBox)conditionPanel.Controls.Find("ConditionTypeComboBox", true)[0]).SelectedIndex = 0;
			
			// SaveBreakpoint stores this combo's index as CompareType and LoadBreakpoint restores
			// it, so these five items must keep their order.
			ComboBox typeComboBox = new ComboBox();
			typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			typeComboBox.FormattingEnabled = true;
			typeComboBox.Location = new Point(222, 5);
			typeComboBox.Name = "HitCountTypeComboBox";
			typeComboBox.Size = new Size(128, 21);
			typeComboBox.TabIndex = 1;
			typeComboBox.Items.Add("is equal to");
			typeComboBox.Items.Add("is not equal to");
			typeComboBox.Items.Add("is larger thanor equal to");
			typeComboBox.Items.Add("is smaller than");
			typeComboBox.Items.Add("is a multiple of");
			typeComboBox.MouseWheel += new MouseEventHandler(this.OnComboBoxMouseWheel);
			typeComboBox.SelectedIndex = 0;
				
			// Starting at 0 lets an untouched row parse on save.
			TextBox textBox = new TextBox();
			textBox.Location = new Point(355, 6);
			textBox.Name = "HitCountTextBox";
			textBox.Size = new Size(64, 20);
			textBox.TabIndex = 2;
			textBox.Text = "0";
			
			conditionPanel.Controls.Add(typeComboBox);
			conditionPanel.Controls.Add(textBox);
			
			return conditionPanel;
		}
		
		/// <summary>
		/// Works like CreateHitCountCondition but builds an expression row, with four compare
		/// choices and no multiple-of. The prompts are real Text values, so a row left untouched
		/// saves them as its scope, parameter and value.
		/// </summary>
		private Panel CreateExpressionCondition(Panel conditionPanel)
		{
			if (conditionPanel == null) 
			{
				conditionPanel = CreateStandardPanel();
			} else 
			{
				// Remove elements which may be left from a previous condition type
				conditionPanel.Controls.RemoveByKey("HitCountTypeComboBox");
				conditionPanel.Controls.RemoveByKey("HitCountTextBox");
				conditionPanel.Controls.RemoveByKey("ScopeNameTextBox");
				conditionPanel.Controls.RemoveByKey("ScriptParameterNameTextBox");
				conditionPanel.Controls.RemoveByKey("ExpressionTypeComboBox");
				conditionPanel.Controls.RemoveByKey("ValueTextBox");
			}
			
			
			((ComboBox)conditionPanel.Controls.Find("ConditionTypeComboBox", true)[0]).SelectedIndex = 1;
				
			TextBox scopeNameTextBox = new TextBox();
			scopeNameTextBox.Location = new Point(222, 6);
			scopeNameTextBox.Name = "ScopeNameTextBox";
			scopeNameTextBox.Size = new Size(128, 20);
			scopeNameTextBox.TabIndex = 2;
			scopeNameTextBox.Text = "Enter the scope name";
				
			TextBox parameterNameTextBox = new TextBox();
			parameterNameTextBox.Location = new Point(355, 6);
			parameterNameTextBox.Name = "ScriptParameterNameTextBox";
			parameterNameTextBox.Size = new Size(128, 20);
			parameterNameTextBox.TabIndex = 2;
			parameterNameTextBox.Text = "Enter the parameter name";
			
			ComboBox typeComboBox = new ComboBox();
			typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			typeComboBox.FormattingEnabled = true;
			typeComboBox.Location = new Point(488, 5);
			typeComboBox.Name = "ExpressionTypeComboBox";
			typeComboBox.Size = new Size(128, 21);
			typeComboBox.TabIndex = 1;
			typeComboBox.Items.Add("is equal to");
			typeComboBox.Items.Add("is not equal to");
			typeComboBox.Items.Add("is larger than or equal to");
			typeComboBox.Items.Add("is smaller than");
			typeComboBox.MouseWheel += new MouseEventHandler(this.OnComboBoxMouseWheel);
			typeComboBox.SelectedIndex = 0;
				
			TextBox textBox = new TextBox();
			textBox.Location = new Point(621, 6);
			textBox.Name = "ValueTextBox";
			textBox.Size = new Size(128, 20);
			textBox.TabIndex = 2;
			textBox.Text = "Enter the value";
			
			conditionPanel.Controls.Add(scopeNameTextBox);
			conditionPanel.Controls.Add(parameterNameTextBox);
			conditionPanel.Controls.Add(typeComboBox);
			conditionPanel.Controls.Add(textBox);
			
			return conditionPanel;
		}
		
		/// <summary>
		/// Builds the part every row shares: remove button, label and type combo. The label is
		/// numbered later by RepositionConditions. The panel is 32 pixels high, the same step
		/// RepositionConditions uses between rows.
		/// </summary>
		private Panel CreateStandardPanel()
		{
			Button removeButton = new Button();
			removeButton.BackColor = System.Drawing.SystemColors.Control;
			removeButton.BackgroundImageLayout = ImageLayout.Center;
			removeButton.Click += new System.EventHandler(this.OnRemoveClicked);
			removeButton.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
			removeButton.FlatAppearance.BorderSize = 0;
			removeButton.FlatAppearance.MouseDownBackColor = System.Drawing.SystemColors.Control;
			removeButton.FlatAppearance.MouseOverBackColor = System.Drawing.SystemColors.Control;
			removeButton.FlatStyle = FlatStyle.Flat;
			// Image 0 is the one keyed Remove_Breakpoint.png in InitializeComponent.
			removeButton.ImageIndex = 0;
			removeButton.ImageList = m_ImageList;
			removeButton.Location = new System.Drawing.Point(4, 5);
			removeButton.Name = "RemoveButton";
			removeButton.Size = new System.Drawing.Size(22, 22);
			removeButton.TabIndex = 0;
			removeButton.UseVisualStyleBackColor = false;
			
			Label conditionLabel = new Label();
			conditionLabel.AutoSize = true;
			conditionLabel.Location = new Point(31, 10);
			conditionLabel.Name = "ConditionLabel";
			conditionLabel.Size = new Size(60, 13);
			conditionLabel.TabStop = false;
			
			ComboBox typeComboBox = new ComboBox();
			typeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			typeComboBox.FormattingEnabled = true;
			typeComboBox.Location = new Point(96, 5);
			typeComboBox.Name = "ConditionTypeComboBox";
			// Choosing a type here fills the row and may append the next one, through
			// OnConditionTypeSelectedIndexChanged.
			typeComboBox.SelectedIndexChanged += new System.EventHandler(this.OnConditionTypeSelectedIndexChanged);
			typeComboBox.Size = new Size(121, 21);
			typeComboBox.TabIndex = 1;
			typeComboBox.Items.Add("Hit count");
			typeComboBox.Items.Add("Expression");
			typeComboBox.MouseWheel += new MouseEventHandler(this.OnComboBoxMouseWheel);
			// No selection marks the row as untyped, and SaveBreakpoint skips it.
			typeComboBox.SelectedIndex = -1;
			
			Panel panel = new Panel();
			panel.Controls.Add(removeButton);
			panel.Controls.Add(conditionLabel);
			panel.Controls.Add(typeComboBox);
			panel.BorderStyle = BorderStyle.None;
			panel.Size = new Size(753, 32);
			panel.TabStop = false;
			
			return panel;
		}
		
		/// <summary>
		/// Lays the rows out from the top and renumbers their labels in list order: three rows land
		/// at y 10, 42 and 74 and read Condition 1 to Condition 3.
		/// </summary>
		private void RepositionConditions()
		{
			int oldScrollPosition = 0;
			
			if (VerticalScroll != null) 
			{
				oldScrollPosition = VerticalScroll.Value;
				// With AutoScroll on, locations are relative to the scrolled view. Scrolling to
				// the top first makes the y values absolute, and the old position is restored
				// afterwards.
				VerticalScroll.Value = 0;
			}
	
			int conditionIndex = 1;
			int conditionY = 10;
			
			foreach (Panel conditionPanel in m_ConditionPanels) 
			{
				conditionPanel.Location = new Point(10, conditionY);
				((Label)conditionPanel.Controls.Find("ConditionLabel", false)[0]).Text = "Condition " + conditionIndex;
				conditionY += 32;
				conditionIndex++;
			}

			if (oldScrollPosition != 0) 
			{
				VerticalScroll.Value = oldScrollPosition;
			}
		}
			
		/// <summary>
		/// Runs on every close, including the window's close box, so closing always attempts a
		/// save. A failed save keeps the form open with the rows as typed.
		/// </summary>
		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			if (!SaveBreakpoint())
			{
				e.Cancel = true;
			} 
		}
		
		/// <summary>
		/// Finds the row that owns the clicked button. If it was the last row, its index equals the
		/// count after removal, and a new untyped row is added. For example, removing row 3 of 3
		/// leaves 2 rows, and one is added back.
		/// </summary>
		private void OnRemoveClicked(object sender, EventArgs e)
		{
			Button removeButton = (Button)sender;
			
			if (removeButton != null)
			{
				int index = 0;

				foreach (Panel conditionPanel in m_ConditionPanels)
				{
					if (conditionPanel == removeButton.Parent)
					{
						RemoveCondition(conditionPanel);
						if (index == m_ConditionPanels.Count)
						{
							AddEmptyCondition();
						}
						// The loop must stop here, because the list was just changed and
						// continuing a foreach over a changed List throws.
						break;
					}
					index++;
				}
			}
		}
		

		/// <summary>
		/// Rebuilds the row's fields for the chosen type, or removes the row when the selection is
		/// cleared. The last-row check uses the count after that change: with 3 rows, typing the
		/// untyped row 3 (index 2) keeps the count at 3, so row 4 is appended.
		/// </summary>
		private void OnConditionTypeSelectedIndexChanged(object sender, EventArgs e)
		{
			ComboBox comboBox = (ComboBox)sender;
			
			if (comboBox != null)
			{
				int index = 0;

				foreach (Panel conditionPanel in m_ConditionPanels)
				{
					if (conditionPanel == comboBox.Parent)
					{
						if (comboBox.SelectedIndex == 0) 
						{
							CreateHitCountCondition(conditionPanel);
						} else if (comboBox.SelectedIndex == 1) 
						{
							CreateExpressionCondition(conditionPanel);
						} else 
						{
							RemoveCondition(conditionPanel);
						}
						
						if (index == m_ConditionPanels.Count - 1)
						{
							AddEmptyCondition();
						}
						break;
					}
					
					index++;
				}
			}
		}
			
		/// <summary>
		/// Marking the wheel event handled keeps scrolling over a combo from stepping through its
		/// items.
		/// </summary>
		private void OnComboBoxMouseWheel(object sender, MouseEventArgs e)
		{
			((HandledMouseEventArgs)e).Handled = true;
		}
		
	}

}
