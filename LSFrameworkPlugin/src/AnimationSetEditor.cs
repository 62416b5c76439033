/*
 * Hosts an editor for one animation set: each sub set gets its own grid form, keyed by name in
 * m_SubSets, and the grids' events feed back into a single dirty flag. Init stores the set, the
 * resolver and the visual resource, fills the type list, then builds the sub sets while
 * m_IsInitializing is true so that filling the grids does not mark the editor dirty. Each grid row
 * holds a simple name, an animation resource, and two clickable cells that assign the selected
 * resource or clear it. Row colours come from whoever handles OnGetColorForRow.
 */
namespace DortaLor
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using AlnoTix;
	public partial class AnimationSetEditor : UserControl
	{
		public AnimationSetEditor()
		{
			// hasError stays true until InitializeComponent and SetDirty both return, so a failed
			// construction disposes the control at once. SetDirty(false) raises nothing here
			// because m_Dirty already starts false.
			bool hasError = true;
			try
			{
				this.InitializeComponent();
				this.SetDirty(false);
				hasError = false;
			}
			finally
			{
				if (hasError)
				{
					base.Dispose(true);
				}
			}
		}
		
		public event GetColorEventHandler OnGetColorForRow;
		
		public event EventHandler DirtyChanged;
		
		public void Revert()
		{
			// Rebuilding runs only when there are unsaved edits; m_IsInitializing is raised around
			// it so the rebuilt grids' value changes do not set the flag again before it is
			// cleared.
			if (m_Dirty)
			{
				m_IsInitializing = true;
				this.InitializeAnimationSet();
				m_IsInitializing = false;
				this.SetDirty(false);
			}
		}
		
		public void SetIsCustom(bool custom)
		{
			// Non-custom sets get Thistle and custom sets get DarkGray.
			this.BackColor = ((!custom) ? System.Drawing.Color.Thistle : System.Drawing.Color.DarkGray);
		}
		
		public void SetReadOnly(bool @readonly)
		{
			this.m_ReadOnly = @readonly;
			this.m_AnimationSetType.Enabled = !@readonly;
			this.m_BtnAddSubSet.Enabled = !@readonly;
			this.m_SubSetType.Enabled = !@readonly;
			this.m_RemoveSubSet.Enabled = !@readonly;
			this.m_ClearSubSet.Enabled = !@readonly;
			this.m_BtnOpenTransAndTextkey.Enabled = !@readonly;
			// Existing sub set forms are updated here; AddSubSet reads m_ReadOnly when it builds a
			// form, so sub sets added later pick up the same state.
			foreach (KeyValuePair<string, AnimationSetEditor.AnimationSubSet> item in this.m_SubSets)
			{
				item.Value.m_Form.SetReadOnly(@readonly);
			}
		}
		
		public void ShowExtractButton(bool show)
		{
			this.m_BtnExtractAnimationResource.Visible = show;
		}
		
		public void SetCustomText(string text)
		{
			this.m_ErrorLabel.Text = text;
		}
		
		public void Init(AnimationSet animSet, IAnimationSetResolver animationSetTypeResolver, VisualResource visualResource)
		{
			// The flag stays raised until the end so that setting the type text does not trigger
			// the change prompt and building the grids does not mark the editor dirty.
			this.m_IsInitializing = true;
			this.m_AnimationSet = animSet;
			this.m_AnimationSetResolver = animationSetTypeResolver;
			this.m_VisualResource = visualResource;
			this.m_AnimationSetType.Items.Clear();
			foreach (string value in this.m_AnimationSetResolver.GetAnimationSetTypes())
			{
				this.m_AnimationSetType.Items.Add(value);
			}
			// The combo text is set before InitializeAnimationSet because AddSubSet asks the
			// resolver for animations using this text. m_SetType keeps the committed type for
			// comparison in OnAnimationSetTypeChanged.
			this.m_AnimationSetType.Text = this.m_AnimationSet.Type;
			this.m_SetType = this.m_AnimationSet.Type;
			this.InitializeAnimationSet();
			this.m_IsInitializing = false;
		}
		
		public bool IsDirty()
		{
			return this.m_Dirty;
		}
		
		protected void RaiseGetColorForRow(object sender, GetColorEventArgs e)
		{
			GetColorEventHandler handler = this.OnGetColorForRow;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		
		protected void RaiseDirtyChanged(object sender, EventArgs e)
		{
			EventHandler handler = this.DirtyChanged;
			if (handler != null)
			{
				handler(sender, e);
			}
		}
		
		private void DisposeComponents()
		{
			IContainer container = this.components;
			if (container != null)
			{
				container.Dispose();
			}
		}
		
		public void SetDirty(bool dirty)
		{
			// The event fires only on a real transition, so calling SetDirty(true) twice raises
			// DirtyChanged once.
			if (this.m_Dirty != dirty)
			{
				this.m_Dirty = dirty;
				this.RaiseDirtyChanged(this, EventArgs.Empty);
			}
		}
		
		private void OnAnimationSetTypeChanged(object sender, EventArgs e)
		{
			// The inequality with m_SetType also stops the reset further down from prompting again
			// when it changes the selection.
			if (!this.m_IsInitializing && this.m_AnimationSetType.SelectedItem != null && this.m_SetType != this.m_AnimationSetType.SelectedItem.ToString())
			{
				if (MessageBox.Show(this, "Are you sure you want to change the animation set type to " + this.m_AnimationSetType.SelectedItem.ToString() + "?", "Are you sure?", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
				{
					this.SwitchAnimationSetType(this.m_AnimationSetType.SelectedItem.ToString());
					this.SetDirty(true);
				}
				// After any answer other than Yes this puts the combo back to the previous type.
				this.m_AnimationSetType.Text = this.m_SetType;
			}
		}
		
		private void OnAddAnimationSubSet(object sender, EventArgs e)
		{
			// The item must be an AnimationSubSetDesc; a name already in use is ignored, which
			// also keeps the dictionary Add in AddSubSet from meeting a duplicate key.
			AnimationSubSetDesc animationSubSetDesc = this.m_SubSetType.SelectedItem as AnimationSubSetDesc;
			if (animationSubSetDesc != null)
			{
				foreach (AnimationSetEditor.AnimationSubSet animationSubSet in this.m_SubSets.Values)
				{
					if (animationSubSet.m_Name == animationSubSetDesc.Name)
					{
						return;
					}
				}
				// ignoreIfNoAnims is false, so the sub set is stored even if no saved animation
				// matches it.
				this.AddSubSet(animationSubSetDesc, false);
				this.RebuildAnimationSubSetTabs(this.m_SubSets.Count - 1);
				this.RebuildAnimationSubSetList();
				this.SetDirty(true);
			}
		}
		
		private void OnRemoveAnimationSubSet(object sender, EventArgs e)
		{
			int selectedIndex = this.m_SubSetTabs.SelectedIndex;
			// Sub sets are looked up by the selected tab's text, so tab captions must equal the
			// dictionary keys; the index check rejects a missing selection (-1) and tabs beyond
			// the stored sub sets.
			if (0 <= selectedIndex && selectedIndex < this.m_SubSets.Count)
			{
				AnimationSetEditor.AnimationSubSet animationSubSet = this.m_SubSets[this.m_SubSetTabs.SelectedTab.Text];
				// Only sub sets built from an optional description can be removed, and only after
				// a Yes.
				if (animationSubSet.m_CanRemove && MessageBox.Show(this, "Are you sure you want to remove " + animationSubSet.m_Name + "?", "Are you sure?", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
				{
					this.m_SubSets.Remove(this.m_SubSetTabs.SelectedTab.Text);
					this.RebuildAnimationSubSetTabs(-1);
					this.RebuildAnimationSubSetList();
					this.SetDirty(true);
				}
			}
		}
		
		private void OnActiveSubSetChanged(object sender, EventArgs e)
		{
			bool enabled = false;
			int selectedIndex = this.m_SubSetTabs.SelectedIndex;
			// Example: with two stored sub sets, a selected index of 2 falls outside the range and
			// the Remove button is disabled.
			if (0 <= selectedIndex && selectedIndex < this.m_SubSets.Count)
			{
				bool canRemove = this.m_SubSets[this.m_SubSetTabs.SelectedTab.Text].m_CanRemove;
				if (canRemove && !this.m_ReadOnly)
				{
					enabled = true;
				}
			}
			this.m_RemoveSubSet.Enabled = enabled;
		}
		
		private void OnAnimationSubSetValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			// Suppressed while rows are filled during Init or Revert, so only user edits count.
			if (!this.m_IsInitializing)
			{
				this.SetDirty(true);
			}
		}
		
		private void OnCellDirtyStateChanged(object sender, EventArgs e)
		{
			// Committing at once makes CellValueChanged fire as soon as a cell is changed rather
			// than when the user leaves the cell.
			if (sender != null && ((DataGridView)sender).IsCurrentCellDirty)
			{
				((DataGridView)sender).CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}
		
		private void OnAnimationSubSetCellContentClick(object sender, DataGridViewCellEventArgs e)
		{
			Control control = (Control)sender;
			// The Tag check limits this to grids created by AddSubSet; the bounds check drops
			// header clicks, whose row or column index is -1.
			if (control.Tag is AnimationSetEditor.AnimationSubSet)
			{
				DataGridView dataGridView = (DataGridView)sender;
				int columnIndex = e.ColumnIndex;
				int rowIndex = e.RowIndex;
				if (columnIndex >= 0 && columnIndex < dataGridView.ColumnCount && dataGridView.Columns[columnIndex] != null && rowIndex >= 0 && rowIndex < dataGridView.Rows.Count)
				{
					DataGridViewRow dataGridViewRow = dataGridView.Rows[rowIndex];
					// Column 2 copies the resource currently selected in ResourceManager into
					// column 1, but only when exactly one resource is selected and it is an
					// AnimationResource; column 3 empties column 1.
					if (columnIndex == 2)
					{
						List<Resource> selectedResources = ResourceManager.Instance.SelectedResources;
						if (selectedResources.Count == 1)
						{
							AnimationResource animationResource = selectedResources[0] as AnimationResource;
							if (animationResource != null)
							{
								dataGridViewRow.Cells[1].Value = animationResource;
								this.SetDirty(true);
							}
						}
					}
					else if (columnIndex == 3)
					{
						dataGridViewRow.Cells[1].Value = null;
						this.SetDirty(true);
					}
				}
			}
		}
		
		private void OnNewAnimationRowAdded(object sender, DataGridViewRowEventArgs e)
		{
			// Gives a row added by the user the same empty resource and action texts that
			// AddSubSetAnimation puts on its rows.
			e.Row.Cells[1].Value = null;
			e.Row.Cells[2].Value = "<-";
			e.Row.Cells[3].Value = "X";
		}
		
		private void OnExtractAnimationSetResource(object sender, EventArgs e)
		{
			AnimationSetResourceExtraData animationSetResourceExtraData = new AnimationSetResourceExtraData();
			animationSetResourceExtraData.CopySet = this.m_AnimationSet;
			ImportResourceWizard importResourceWizard = new ImportResourceWizard(ls.EResourceType.AnimationSet, "", animationSetResourceExtraData);
			// Without a package on the visual resource, the wizard is preset to the first active
			// package of the content browser panel, if there is one.
			if (string.IsNullOrEmpty(this.m_VisualResource.PackageName))
			{
				ContentBrowser panel = ToolFramework.Instance.ServiceManagerInstance.GetService<PanelService>().GetPanel<ContentBrowser>();
				if (panel != null && !string.IsNullOrEmpty(panel.FirstActivePackage))
				{
					importResourceWizard.SelectedPackage = panel.FirstActivePackage;
				}
			}
			// Resources are saved after any result other than Cancel.
			if (importResourceWizard.ShowDialog() != DialogResult.Cancel)
			{
				ResourceManager.Instance.Save();
			}
		}
		
		private void OnClearAnimationSubSet(object sender, EventArgs e)
		{
			int selectedIndex = this.m_SubSetTabs.SelectedIndex;
			if (0 <= selectedIndex && selectedIndex < this.m_SubSets.Count)
			{
				AnimationSetEditor.AnimationSubSet animationSubSet = this.m_SubSets[this.m_SubSetTabs.SelectedTab.Text];
				if (MessageBox.Show(this, "Are you sure you want to clear " + animationSubSet.m_Name + "?", "Are you sure?", MessageBoxButtons.YesNoCancel) == DialogResult.Yes)
				{
					// Only the resource column is emptied; the rows and their simple names stay.
					foreach (DataGridViewRow dataGridViewRow in animationSubSet.m_Form.AnimationList.Rows)
					{
						dataGridViewRow.Cells[1].Value = null;
					}
					this.SetDirty(true);
				}
			}
		}
		
		private void InitializeAnimationSet()
		{
			this.SwitchAnimationSetType(this.m_AnimationSet.Type);
		}
		
		private AnimationSetEditor.AnimationSubSet AddSubSet(AnimationSubSetDesc desc, bool ignoreIfNoAnims)
		{
			AnimationSetEditor.AnimationSubSet animationSubSet = new AnimationSetEditor.AnimationSubSet();
			animationSubSet.m_Name = desc.Name;
			animationSubSet.m_Type = desc.ID;
			animationSubSet.m_CanRemove = desc.Optional;
			AnimationSubSetEditor animationSubSetEditor = new AnimationSubSetEditor();
			animationSubSet.m_Form = animationSubSetEditor;
			animationSubSetEditor.SuspendLayout();
			animationSubSet.m_Form.Dock = DockStyle.Fill;
			animationSubSet.m_Form.AnimationList.Tag = animationSubSet;
			animationSubSet.m_Form.AnimationList.CellValueChanged += new DataGridViewCellEventHandler(this.OnAnimationSubSetValueChanged);
			animationSubSet.m_Form.AnimationList.CurrentCellDirtyStateChanged += new EventHandler(this.OnCellDirtyStateChanged);
			animationSubSet.m_Form.AnimationList.CellClick += new DataGridViewCellEventHandler(this.OnAnimationSubSetCellContentClick);
			// Custom sub sets let the user add and delete rows and edit names in column 0, unless
			// the editor is read-only.
			animationSubSet.m_Form.AnimationList.AllowUserToAddRows = (desc.Custom && !this.m_ReadOnly);
			animationSubSet.m_Form.AnimationList.AllowUserToDeleteRows = (desc.Custom && !this.m_ReadOnly);
			animationSubSet.m_Form.AnimationList.ShowEditingIcon = (desc.Custom && !this.m_ReadOnly);
			animationSubSet.m_Form.AnimationList.RowHeadersVisible = desc.Custom;
			animationSubSet.m_Form.AnimationList.ReadOnly = this.m_ReadOnly;
			animationSubSet.m_Form.AnimationList.UserAddedRow += new DataGridViewRowEventHandler(this.OnNewAnimationRowAdded);
			// If the grid already has a row at this point, it gets the same action texts as the
			// rows added below.
			if (animationSubSet.m_Form.AnimationList.Rows.Count > 0)
			{
				animationSubSet.m_Form.AnimationList.Rows[0].Cells[1].Value = null;
				animationSubSet.m_Form.AnimationList.Rows[0].Cells[2].Value = "<-";
				animationSubSet.m_Form.AnimationList.Rows[0].Cells[3].Value = "X";
			}
			animationSubSet.m_Form.SetReadOnly(this.m_ReadOnly);
			animationSubSet.m_Form.AnimationList.Columns[0].ReadOnly = !desc.Custom;
			animationSubSet.m_StartIndex = 0u;
			bool anyMatched = false;
			animationSubSet.m_Form.AnimationList.SuspendLayout();
			// Every animation the resolver lists gets one row. It is filled from the first saved
			// entry of this sub set ID with the same simple name, and that entry's SubSet is set
			// to this description. Otherwise the row gets an empty resource.
			foreach (AnimationDescription animationDescription in this.m_AnimationSetResolver.GetAnimationSubSetAnimations(this.m_AnimationSetType.Text, desc.Name, desc.ID))
			{
				bool matched = false;
				List<AnimationSetAnimationDesc> list = null;
				if (this.m_AnimationSet.Animations.TryGetValue(desc.ID, out list))
				{
					foreach (AnimationSetAnimationDesc animationSetAnimationDesc in list)
					{
						if (animationSetAnimationDesc.SimpleName.GetValue() == animationDescription.m_SimpleName)
						{
							this.AddSubSetAnimation(animationSubSet, animationSetAnimationDesc.SimpleName, animationSetAnimationDesc.AnimationResourceID);
							animationSetAnimationDesc.SubSet = desc;
							matched = true;
							anyMatched = true;
							break;
						}
					}
					if (matched)
					{
						continue;
					}
				}
				this.AddSubSetAnimation(animationSubSet, new TAnimationSimpleName(animationDescription.m_SimpleName), "");
			}
			animationSubSet.m_Form.AnimationList.ResumeLayout();
			animationSubSet.m_Form.ResumeLayout();
			// With ignoreIfNoAnims true, a sub set with no saved matches is built and returned but
			// not stored in m_SubSets.
			if (anyMatched || !ignoreIfNoAnims)
			{
				this.m_SubSets.Add(desc.Name, animationSubSet);
			}
			return animationSubSet;
		}
		
		private void AddSubSetAnimation(AnimationSetEditor.AnimationSubSet subSet, TAnimationSimpleName simpleName, string complexName)
		{
			DataGridViewRow dataGridViewRow = null;
			Guid empty = Guid.Empty;
			AnimationResource animationResource;
			// A non-GUID string such as "" leaves the resource null. Example: "" for simple name
			// "Walk" with no existing "Walk" row appends ["Walk", null, "<-", "X"].
			if (Guid.TryParse(complexName, out empty))
			{
				animationResource = (ResourceManager.Instance.GetResource(empty) as AnimationResource);
			}
			else
			{
				animationResource = null;
			}
			DataGridViewRowCollection rows = subSet.m_Form.AnimationList.Rows;
			// A row whose column 0 already holds this simple name is reused and only its resource
			// is replaced.
			foreach (DataGridViewRow row in rows)
			{
				if (row.Cells[0].Value != null && (string)row.Cells[0].Value == simpleName.GetValue())
				{
					dataGridViewRow = row;
					break;
				}
			}
			if (dataGridViewRow != null)
			{
				dataGridViewRow.Cells[1].Value = animationResource;
			}
			else
			{
				int rowIndex = rows.Add(new object[]
				{
					simpleName.GetValue(),
					animationResource,
					"<-",
					"X"
				});
				dataGridViewRow = rows[rowIndex];
			}
			// White is the default; a handler of OnGetColorForRow may change m_Color, and the
			// result colours the row.
			GetColorEventArgs getColorEventArgs = new GetColorEventArgs();
			getColorEventArgs.m_Color = System.Drawing.Color.White;
			getColorEventArgs.m_SubSet = subSet.m_Type;
			getColorEventArgs.m_SimpleName = simpleName;
			this.RaiseGetColorForRow(this, getColorEventArgs);
			dataGridViewRow.DefaultCellStyle.BackColor = getColorEventArgs.m_Color;
		}
		
		/// <summary>
		/// Keyed by sub set name, which is also the tab text used for lookups.
		/// </summary>
		private readonly Dictionary<string, AnimationSetEditor.AnimationSubSet> m_SubSets = new Dictionary<string, AnimationSetEditor.AnimationSubSet>();
		
		private IAnimationSetResolver m_AnimationSetResolver = null;
		
		private bool m_Dirty = false;
		
		private bool m_IsInitializing = false;
		
		private bool m_ReadOnly = false;
		
		/// <summary>
		/// Holds the type last committed, against which combo selections are compared.
		/// </summary>
		private string m_SetType = "";
		
		private VisualResource m_VisualResource = null;
		
		private AnimationSet m_AnimationSet = null;
		
		private class AnimationSubSet : IComparable<AnimationSetEditor.AnimationSubSet>
		{
			/// <summary>
			/// Orders by sub set type ID, then by m_StartIndex; for example types 1 and 2 give -1
			/// whatever the start indices are.
			/// </summary>
			public virtual int CompareTo(AnimationSetEditor.AnimationSubSet other)
			{
				int order = this.m_Type.CompareTo(other.m_Type);
				if (order == 0)
				{
					order = this.m_StartIndex.CompareTo(other.m_StartIndex);
				}
				return order;
			}
			
			public AnimationSubSetEditor m_Form = null;
			
			public int m_Type = 0;
			
			public uint m_StartIndex = 0u;
			
			public string m_Name = "";
			
			public bool m_CanRemove = false;
		}
	}
}
