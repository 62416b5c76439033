/*
 * Form for choosing which flags are active on a dialogue node, one category at a time. Selecting a
 * category first saves the panel's active flags under the previous category name (the panel
 * Title), then loads that category's defined and active flags into an MFlagSetPanel. OK saves the
 * visible category again, then compares each category's active list with its snapshot, removing
 * dropped flags from the node and defining and adding new ones through IDialog. Both dictionaries
 * need an entry for every category that can be shown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;



namespace AlreRio {
	/// <summary>
	/// Window for choosing the flags of a dialogue node.
	/// </summary>
	public partial class MFlagEditor : Form {

		#region Fields
		private System.Windows.Forms.Button m_Cancel;
		private System.Windows.Forms.Button m_OK;
		private System.Windows.Forms.TableLayoutPanel m_ContentPanel;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ListBox m_FlagCategories;
		private System.Windows.Forms.Panel m_FlagDetails;

		private MFlagSetPanel m_FlagPanel;

		/// <summary>
		/// Active flags per category name; the lists are updated in place from the panel.
		/// </summary>
		private Dictionary<string, List<IFlag>> m_ActiveGroupFlags;
		/// <summary>
		/// Active flags as they were when editing began. CommitChanges walks these keys, so each
		/// must also exist in m_ActiveGroupFlags.
		/// </summary>
		private Dictionary<string, List<IFlag>> m_GroupFlagsOriginalActive;

		private System.ComponentModel.Container components = null;
		#endregion
		#region Reference

		public MFlagEditor()
		{
			 
			bool ok = false;
			try
			{
				InitializeComponent();

				this.m_Node = null;
				this.m_DialogInstance = null;
				
				SetupFlagDetails();
				ok= true;
			}
			finally
			{
				if (!ok) Dispose();
			}
		}


		#region My stuff
		IDialog m_DialogInstance;
		#endregion
		INodeProperties m_Node;
		string m_PropertyName;
		#endregion


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
	

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_Cancel = new System.Windows.Forms.Button();
			this.m_OK = new System.Windows.Forms.Button();
			this.m_ContentPanel = new System.Windows.Forms.TableLayoutPanel();
			this.panel1 = new System.Windows.Forms.Panel();
			this.m_FlagCategories = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.m_FlagDetails = new System.Windows.Forms.Panel();
			this.label2 = new System.Windows.Forms.Label();
			this.m_ContentPanel.SuspendLayout();
			this.panel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Cancel
			// 
			this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_Cancel.Location = new System.Drawing.Point(684, 568);
			this.m_Cancel.Name = "m_Cancel";
			this.m_Cancel.Size = new System.Drawing.Size(75, 23);
			this.m_Cancel.TabIndex = 0;
			this.m_Cancel.Text = "Cancel";
			this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_Cancel.Click += new System.EventHandler(this.m_Cancel_Click);
			// 
			// m_OK
			// 
			this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.m_OK.Location = new System.Drawing.Point(603, 568);
			this.m_OK.Name = "m_OK";
			this.m_OK.Size = new System.Drawing.Size(75, 23);
			this.m_OK.TabIndex = 1;
			this.m_OK.Text = "OK";
			this.m_OK.UseVisualStyleBackColor = true;
			this.m_OK.Click += new System.EventHandler(this.m_OK_Click);
			// 
			// m_ContentPanel
			// 
			this.m_ContentPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.m_ContentPanel.AutoSize = true;
			this.m_ContentPanel.ColumnCount = 2;
			this.m_ContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 18F));
			this.m_ContentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 82F));
			this.m_ContentPanel.Controls.Add(this.panel1, 0, 0);
			this.m_ContentPanel.Controls.Add(this.m_FlagDetails, 1, 0);
			this.m_ContentPanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.AddColumns;
			this.m_ContentPanel.Location = new System.Drawing.Point(0, 34);
			this.m_ContentPanel.Name = "m_ContentPanel";
			this.m_ContentPanel.RowCount = 1;
			this.m_ContentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_ContentPanel.Size = new System.Drawing.Size(759, 528);
			this.m_ContentPanel.TabIndex = 2;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.m_FlagCategories);
			this.panel1.Controls.Add(this.label1);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(0, 0);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(136, 528);
			this.panel1.TabIndex = 0;
			// 
			// m_FlagCategories
			// 
			this.m_FlagCategories.FormattingEnabled = true;
			this.m_FlagCategories.Location = new System.Drawing.Point(6, 26);
			this.m_FlagCategories.Name = "m_FlagCategories";
			this.m_FlagCategories.Size = new System.Drawing.Size(123, 173);
			this.m_FlagCategories.TabIndex = 1;
			this.m_FlagCategories.SelectedIndexChanged += new System.EventHandler(this.m_FlagCategories_SelectedIndexChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(3, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(83, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Flag Categories:";
			// 
			// m_FlagDetails
			// 
			this.m_FlagDetails.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_FlagDetails.Location = new System.Drawing.Point(139, 3);
			this.m_FlagDetails.Name = "m_FlagDetails";
			this.m_FlagDetails.Size = new System.Drawing.Size(617, 522);
			this.m_FlagDetails.TabIndex = 1;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 9);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(737, 22);
			this.label2.TabIndex = 3;
			this.label2.Text = "In this screen you can add or remove flags to the currently selected dialogue nod" +
				"e.";
			// 
			// MFlagEditor
			// 
			this.ClientSize = new System.Drawing.Size(761, 593);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.m_ContentPanel);
			this.Controls.Add(this.m_OK);
			this.Controls.Add(this.m_Cancel);
			this.Name = "MFlagEditor";
			this.Text = "Edit Flags";
			this.TopMost = true;
			this.m_ContentPanel.ResumeLayout(false);
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		
		#region Event handling
		//[19/08/03]
		private void m_OK_Click (object sender, System.EventArgs e)
		{
			// The visible category is saved before committing; otherwise edits in the last viewed
			// category would be lost.
			DialogResult = DialogResult.OK;
			this.UpdateFlagGroupOperations();
			this.CommitChanges();
			this.Close();
		}

		//[19/08/03]
		private void m_Cancel_Click (object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			this.Close();
		}
		#endregion

		/// <summary>
		/// For each category, flags in old but not new are removed, and flags in new but not old
		/// are defined and added. For example, old {A,B} and new {B,C} remove A and add C. The new
		/// list in m_ActiveGroupFlags is trimmed in place, so afterwards it holds only the
		/// additions. Membership uses the flags' Equals through List.Remove.
		/// </summary>
		void CommitChanges()
		{
			using (Dictionary<string, List<IFlag>>.KeyCollection.Enumerator e = m_GroupFlagsOriginalActive.Keys.GetEnumerator())
			{
				while (e.MoveNext())
				{
					string cat;
					cat = e.Current;
					List<IFlag> oldActive, newActive;
					oldActive = m_GroupFlagsOriginalActive[cat];
					newActive = m_ActiveGroupFlags[cat];

					List<IFlag> unordered;
					unordered = new List<IFlag>();
					using (List<IFlag>.Enumerator e2 = oldActive.GetEnumerator())
					{
						while (e2.MoveNext()) {
							IFlag oldF;
							oldF = e2.Current;
							unordered.Add(oldF);
						}
					}
					using (List<IFlag>.Enumerator e2 = newActive.GetEnumerator())
					{
						while (e2.MoveNext()) {
							IFlag newF;
							newF = e2.Current;
							unordered.Remove(newF);
						}
					}
					using (List<IFlag>.Enumerator e2 = oldActive.GetEnumerator())
					{
						while (e2.MoveNext()) {
							IFlag oldF;
							oldF = e2.Current;
							newActive.Remove(oldF);
						}
					}

					using (List<IFlag>.Enumerator e2 = unordered.GetEnumerator())
					{
						while (e2.MoveNext()) {
							IFlag old;
							old = e2.Current;
							m_DialogInstance.RemoveFlagFrom(m_PropertyName, m_Node, cat, old.Id);
						}
					}
					using (List<IFlag>.Enumerator e2 = newActive.GetEnumerator())
					{
						while (e2.MoveNext()) {
							IFlag neww;
							neww = e2.Current;
							m_DialogInstance.DefineFlag(cat, neww);
							m_DialogInstance.AddFlagTo(m_PropertyName, m_Node, cat, neww);
						}
					}
				}
			}
		}//EO: CommitChanges

		//[29/12/04]		
		private void m_FlagCategories_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			this.SuspendLayout ();

			if ( m_FlagCategories.SelectedIndex >= 0 )
			{
				// The panel Title still names the previous category here, so its edits are saved
				// before the panel is cleared.
				this.UpdateFlagGroupOperations();
				string curCategory = (string) m_FlagCategories.Items[m_FlagCategories.SelectedIndex];
				m_FlagPanel.ClearFlags();
				m_FlagPanel.Title = curCategory;
				List<IFlag> list = new List<IFlag>();
				m_DialogInstance.GetDefinedFlagsForCategory(curCategory, list);

				//list is all defined flags
				IFlagInfo info = m_DialogInstance.GetFlagInfoObject(curCategory);
				if (info != null)
				{
					// With no info object, AllowCreation keeps the previous category's setting.
					m_FlagPanel.AllowCreation = info.CreationAllowed;
				}
				using (List<IFlag>.Enumerator en = list.GetEnumerator())
				{
					while (en.MoveNext()) 
					{
						IFlag f;
						f = en.Current;
						m_FlagPanel.AddFlag(f);
					}
				}
				using (List<IFlag>.Enumerator en = m_ActiveGroupFlags[curCategory].GetEnumerator())
				{
					while (en.MoveNext())
					{
						IFlag activeFlag;
						activeFlag = en.Current;
						{
							using (List<IFlag>.Enumerator e2 = list.GetEnumerator())
							{
								while (e2.MoveNext())
								{
									IFlag definedFlag;
									definedFlag = e2.Current;
									// Active flags are matched to definitions by Id, and the
									// defined name is copied onto the active flag object itself.
									// Unmatched flags keep their own name.
									if (activeFlag.Id.Equals(definedFlag.Id))
									{
										activeFlag.Name = definedFlag.Name;
										break;
									}
								}
							}
							m_FlagPanel.AddActiveFlag(activeFlag);
						}
					}
				}

				m_FlagPanel.Enabled = true;
			}
			else
			{
				m_FlagPanel.ClearFlags();
				m_FlagPanel.Enabled = false;
			}

			this.ResumeLayout ();
		}

		//[14/04/04]
		//[29/12/04]
		private void SetupFlagDetails()
		{
			m_ActiveGroupFlags = new Dictionary<string, List<IFlag>>();
			m_GroupFlagsOriginalActive = new Dictionary<string, List<IFlag>>();
			
			MFlagSetPanel panel = new MFlagSetPanel();
			m_FlagPanel = panel;
			
			m_FlagPanel.Enabled = false;
			// An empty Title means no category is loaded, so UpdateFlagGroupOperations skips
			// saving.
			m_FlagPanel.Title = "";

			m_FlagPanel.Dock = DockStyle.Fill;
			m_FlagDetails.Controls.Add(m_FlagPanel);
		}

		//[29/12/04]
		private void UpdateFlagGroupOperations()
		{
			if (m_FlagPanel.Title != "")
			{
				List<IFlag> activeFlags = m_FlagPanel.GetActiveFlags();
				List<IFlag> list = m_ActiveGroupFlags[m_FlagPanel.Title];

				// The stored list is cleared and refilled rather than replaced, keeping the same
				// list object CommitChanges later reads.
				list.Clear();
				using (List<IFlag>.Enumerator e = activeFlags.GetEnumerator())
				{
					while (e.MoveNext())
					{
						IFlag f;
						f = e.Current;
						list.Add(f);
					}
				}
			}

		}
	}
}
