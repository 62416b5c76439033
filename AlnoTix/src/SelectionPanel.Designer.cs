using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlnoTix
{
	partial class SelectionPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectionPanel));
			this.RightClickMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.ilSmallIcons = new System.Windows.Forms.ImageList(this.components);
			this.templateIconList = new System.Windows.Forms.ImageList(this.components);
			this.ilP4States = new System.Windows.Forms.ImageList(this.components);
			this.TextFilterBox = new System.Windows.Forms.ToolStripTextBox();
			this.ClearTextFilter = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripFilters = new System.Windows.Forms.ToolStrip();
			this.tlpTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.ItemList = new SelectionPanel.DBListView();
			this.InvisibleColumn = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.flpFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.btnSelectHighlightColor = new System.Windows.Forms.Button();
			this.btnClearHighlightColor = new System.Windows.Forms.Button();
			this.cbHighlightEnabled = new System.Windows.Forms.CheckBox();
			this.toolStripFilters.SuspendLayout();
			this.tlpTableLayoutPanel.SuspendLayout();
			this.flpFlowLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// RightClickMenu
			// 
			this.RightClickMenu.Name = "RightClickMenu";
			this.RightClickMenu.Size = new System.Drawing.Size(61, 4);
			this.RightClickMenu.Opening += new System.ComponentModel.CancelEventHandler(this.RightClickMenu_Opening);
			// 
			// ilSmallIcons
			// 
			this.ilSmallIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilSmallIcons.ImageStream")));
			this.ilSmallIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.ilSmallIcons.Images.SetKeyName(0, "palette_small.png");
			this.ilSmallIcons.Images.SetKeyName(1, "category_small.png");
			this.ilSmallIcons.Images.SetKeyName(2, "template_small.png");
			this.ilSmallIcons.Images.SetKeyName(3, "Animation_Small.png");
			this.ilSmallIcons.Images.SetKeyName(4, "Effect_Small.png");
			this.ilSmallIcons.Images.SetKeyName(5, "Material_Small.png");
			this.ilSmallIcons.Images.SetKeyName(6, "Model_Small.png");
			this.ilSmallIcons.Images.SetKeyName(7, "Texture_Small.png");
			this.ilSmallIcons.Images.SetKeyName(8, "Package.png");
			this.ilSmallIcons.Images.SetKeyName(9, "Characters.png");
			this.ilSmallIcons.Images.SetKeyName(10, "Items.png");
			this.ilSmallIcons.Images.SetKeyName(11, "Error.png");
			this.ilSmallIcons.Images.SetKeyName(12, "Physics_Small.png");
			this.ilSmallIcons.Images.SetKeyName(13, "Triggers.png");
			this.ilSmallIcons.Images.SetKeyName(14, "Terrain.png");
			this.ilSmallIcons.Images.SetKeyName(15, "Lights.png");
			this.ilSmallIcons.Images.SetKeyName(16, "Prefab.png");
			this.ilSmallIcons.Images.SetKeyName(17, "WallEditor.png");
			this.ilSmallIcons.Images.SetKeyName(18, "Decal.png");
			this.ilSmallIcons.Images.SetKeyName(19, "CombatObject.png");
			this.ilSmallIcons.Images.SetKeyName(20, "CombatUnit.png");
			this.ilSmallIcons.Images.SetKeyName(21, "HubObject.png");
			this.ilSmallIcons.Images.SetKeyName(22, "HubTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(23, "RiskObject.png");
			this.ilSmallIcons.Images.SetKeyName(24, "RiskTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(25, "HubCameraTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(26, "Dummy.png");
			this.ilSmallIcons.Images.SetKeyName(27, "Script.png");
			this.ilSmallIcons.Images.SetKeyName(28, "HubCharacters.png");
			this.ilSmallIcons.Images.SetKeyName(29, "Players.png");
			this.ilSmallIcons.Images.SetKeyName(30, "ScenarioObject.png");
			this.ilSmallIcons.Images.SetKeyName(31, "Risk_Country.png");
			this.ilSmallIcons.Images.SetKeyName(32, "projectiles.png");
			this.ilSmallIcons.Images.SetKeyName(33, "Text3D.png");
			this.ilSmallIcons.Images.SetKeyName(34, "Reference.png");
			this.ilSmallIcons.Images.SetKeyName(35, "Animation_Set_Small.png");
			this.ilSmallIcons.Images.SetKeyName(36, "surface.png");
			this.ilSmallIcons.Images.SetKeyName(37, "Spline.png");
			this.ilSmallIcons.Images.SetKeyName(38, "LevelTemplate_A.png");
			this.ilSmallIcons.Images.SetKeyName(39, "LightProbes.png");
			this.ilSmallIcons.Images.SetKeyName(40, "polyTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(41, "sphereTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(42, "cameraLock.png");
			this.ilSmallIcons.Images.SetKeyName(43, "crimeTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(44, "crimeAreaTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(45, "cullTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(46, "eventTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(47, "pointSoundTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(48, "pointTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(49, "aiSeeder.png");
			this.ilSmallIcons.Images.SetKeyName(50, "soundVolumeTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(51, "spectatorCameraTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(52, "startPoint.png");
			this.ilSmallIcons.Images.SetKeyName(53, "atmosphereTrigger.png");
			this.ilSmallIcons.Images.SetKeyName(54, "Scenery.png");
			// 
			// templateIconList
			// 
			this.templateIconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("templateIconList.ImageStream")));
			this.templateIconList.TransparentColor = System.Drawing.Color.Transparent;
			this.templateIconList.Images.SetKeyName(0, "Editor_Template3DTexture_C.png");
			this.templateIconList.Images.SetKeyName(1, "Editor_TemplateCharacter_C.png");
			this.templateIconList.Images.SetKeyName(2, "Editor_TemplateDecal_C.png");
			this.templateIconList.Images.SetKeyName(3, "Editor_TemplateDummy_C.png");
			this.templateIconList.Images.SetKeyName(4, "Editor_TemplateItem_C.png");
			this.templateIconList.Images.SetKeyName(5, "Editor_TemplateLevelTemplate_C.png");
			this.templateIconList.Images.SetKeyName(6, "Editor_TemplateLight_C.png");
			this.templateIconList.Images.SetKeyName(7, "Editor_TemplateLightprobe_C.png");
			this.templateIconList.Images.SetKeyName(8, "Editor_TemplatePrefab_C.png");
			this.templateIconList.Images.SetKeyName(9, "Editor_TemplateProjectile_C.png");
			this.templateIconList.Images.SetKeyName(10, "Editor_TemplateReference_C.png");
			this.templateIconList.Images.SetKeyName(11, "Editor_TemplateScenery_C.png");
			this.templateIconList.Images.SetKeyName(12, "Editor_TemplateSpline_C.png");
			this.templateIconList.Images.SetKeyName(13, "Editor_TemplateSurface_C.png");
			this.templateIconList.Images.SetKeyName(14, "Editor_TemplateTrigger_C.png");
			this.templateIconList.Images.SetKeyName(15, "Editor_TemplateWall_C.png");
			this.templateIconList.Images.SetKeyName(16, "Editor_TemplateTerrain_C.png");
			this.templateIconList.Images.SetKeyName(17, "Editor_TemplateTriggerAISeeder.png");
			this.templateIconList.Images.SetKeyName(18, "Editor_TemplateTriggerAtmosphere.png");
			this.templateIconList.Images.SetKeyName(19, "Editor_TemplateTriggerCameraLock.png");
			this.templateIconList.Images.SetKeyName(20, "Editor_TemplateTriggerCrimeArea.png");
			this.templateIconList.Images.SetKeyName(21, "Editor_TemplateTriggerCrimeRegion.png");
			this.templateIconList.Images.SetKeyName(22, "Editor_TemplateTriggerCull.png");
			this.templateIconList.Images.SetKeyName(23, "Editor_TemplateTriggerEvent.png");
			this.templateIconList.Images.SetKeyName(24, "Editor_TemplateTriggerMusicVolume.png");
			this.templateIconList.Images.SetKeyName(25, "Editor_TemplateTriggerPoint.png");
			this.templateIconList.Images.SetKeyName(26, "Editor_TemplateTriggerPointSound.png");
			this.templateIconList.Images.SetKeyName(27, "Editor_TemplateTriggerPoly.png");
			this.templateIconList.Images.SetKeyName(28, "Editor_TemplateTriggerRegion.png");
			this.templateIconList.Images.SetKeyName(29, "Editor_TemplateTriggerSoundVolume.png");
			this.templateIconList.Images.SetKeyName(30, "Editor_TemplateTriggerSpectatorCamera.png");
			this.templateIconList.Images.SetKeyName(31, "Editor_TemplateTriggerSphere.png");
			this.templateIconList.Images.SetKeyName(32, "Editor_TemplateTriggerStartPoint.png");
			this.templateIconList.Images.SetKeyName(33, "Editor_TemplateTriggerStats.png");
			this.templateIconList.Images.SetKeyName(34, "Editor_TemplateTriggerTeleport.png");
			// 
			// ilP4States
			// 
			this.ilP4States.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilP4States.ImageStream")));
			this.ilP4States.TransparentColor = System.Drawing.Color.Transparent;
			this.ilP4States.Images.SetKeyName(0, "InSync.png");
			this.ilP4States.Images.SetKeyName(1, "OpenForEdit.png");
			this.ilP4States.Images.SetKeyName(2, "OutSync.png");
			this.ilP4States.Images.SetKeyName(3, "Disabled.png");
			// 
			// TextFilterBox
			// 
			this.TextFilterBox.BackColor = System.Drawing.SystemColors.Window;
			this.TextFilterBox.Name = "TextFilterBox";
			this.TextFilterBox.Size = new System.Drawing.Size(100, 25);
			this.TextFilterBox.TextChanged += new System.EventHandler(this.TextFilterBox_TextChanged);
			// 
			// ClearTextFilter
			// 
			this.ClearTextFilter.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.ClearTextFilter.Image = ((System.Drawing.Image)(resources.GetObject("ClearTextFilter.Image")));
			this.ClearTextFilter.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.ClearTextFilter.Name = "ClearTextFilter";
			this.ClearTextFilter.Size = new System.Drawing.Size(23, 22);
			this.ClearTextFilter.Text = "Clear Filter";
			this.ClearTextFilter.Click += new System.EventHandler(this.ClearTextFilter_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
			// 
			// toolStripFilters
			// 
			this.toolStripFilters.BackColor = System.Drawing.SystemColors.ControlDark;
			this.toolStripFilters.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this.toolStripFilters.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.TextFilterBox,
            this.ClearTextFilter,
            this.toolStripSeparator1});
			this.toolStripFilters.Location = new System.Drawing.Point(0, 0);
			this.toolStripFilters.Name = "toolStripFilters";
			this.toolStripFilters.Size = new System.Drawing.Size(361, 25);
			this.toolStripFilters.TabIndex = 3;
			// 
			// tlpTableLayoutPanel
			// 
			this.tlpTableLayoutPanel.ColumnCount = 1;
			this.tlpTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpTableLayoutPanel.Controls.Add(this.ItemList, 0, 1);
			this.tlpTableLayoutPanel.Controls.Add(this.flpFlowLayoutPanel, 0, 0);
			this.tlpTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpTableLayoutPanel.Location = new System.Drawing.Point(0, 25);
			this.tlpTableLayoutPanel.Name = "tlpTableLayoutPanel";
			this.tlpTableLayoutPanel.RowCount = 2;
			this.tlpTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 34F));
			this.tlpTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpTableLayoutPanel.Size = new System.Drawing.Size(361, 310);
			this.tlpTableLayoutPanel.TabIndex = 8;
			// 
			// ItemList
			// 
			this.ItemList.Alignment = System.Windows.Forms.ListViewAlignment.Left;
			this.ItemList.AllowDrop = true;
			this.ItemList.BackColor = System.Drawing.SystemColors.ScrollBar;
			this.ItemList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.InvisibleColumn});
			this.ItemList.ContextMenuStrip = this.RightClickMenu;
			this.ItemList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ItemList.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.ItemList.HideSelection = false;
			this.ItemList.LabelWrap = false;
			this.ItemList.Location = new System.Drawing.Point(2, 36);
			this.ItemList.Margin = new System.Windows.Forms.Padding(2);
			this.ItemList.Name = "ItemList";
			this.ItemList.OwnerDraw = true;
			this.ItemList.Size = new System.Drawing.Size(357, 272);
			this.ItemList.SmallImageList = this.templateIconList;
			this.ItemList.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.ItemList.StateImageList = this.ilP4States;
			this.ItemList.TabIndex = 5;
			this.ItemList.UseCompatibleStateImageBehavior = false;
			this.ItemList.View = System.Windows.Forms.View.Details;
			this.ItemList.VirtualMode = true;
			this.ItemList.AutoResizeColumns(ColumnHeaderAutoResizeStyle.HeaderSize);
			this.ItemList.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.OnItemListDrawItem);
			this.ItemList.RetrieveVirtualItem += new System.Windows.Forms.RetrieveVirtualItemEventHandler(this.ItemList_RetrieveVirtualItem);
			this.ItemList.DoubleClick += new System.EventHandler(this.OnDoubleClick);
			this.ItemList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnKeyDown);
			// 
			// InvisibleColumn
			// 
			this.InvisibleColumn.Text = "";
			// 
			// flpFlowLayoutPanel
			// 
			this.flpFlowLayoutPanel.Controls.Add(this.cbHighlightEnabled);
			this.flpFlowLayoutPanel.Controls.Add(this.btnSelectHighlightColor);
			this.flpFlowLayoutPanel.Controls.Add(this.btnClearHighlightColor);
			this.flpFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flpFlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
			this.flpFlowLayoutPanel.Name = "flpFlowLayoutPanel";
			this.flpFlowLayoutPanel.TabIndex = 6;
			// 
			// btnSelectHighlightColor
			// 
			this.btnSelectHighlightColor.Location = new System.Drawing.Point(101, 3);
			this.btnSelectHighlightColor.Name = "btnSelectHighlightColor";
			this.btnSelectHighlightColor.Size = new System.Drawing.Size(23, 23);
			this.btnSelectHighlightColor.TabIndex = 9;
			this.btnSelectHighlightColor.UseVisualStyleBackColor = true;
			this.btnSelectHighlightColor.Click += new System.EventHandler(this.btnSelectHighlightColor_Click);
			this.btnSelectHighlightColor.ForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// btnClearHighlightColor
			// 
			this.btnClearHighlightColor.Location = new System.Drawing.Point(223, 3);
			this.btnClearHighlightColor.Name = "btnClearHighlightColor";
			this.btnClearHighlightColor.Size = new System.Drawing.Size(23, 23);
			this.btnClearHighlightColor.TabIndex = 10;
			this.btnClearHighlightColor.Text = "X";
			this.btnClearHighlightColor.UseVisualStyleBackColor = true;
			this.btnClearHighlightColor.Click += new System.EventHandler(this.btnClearHighlightColor_Click);
			this.btnClearHighlightColor.ForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// cbHighlightEnabled
			// 
			this.cbHighlightEnabled.Appearance = System.Windows.Forms.Appearance.Normal;
			this.cbHighlightEnabled.AutoSize = true;
			this.cbHighlightEnabled.Location = new System.Drawing.Point(3, 20);
			this.cbHighlightEnabled.CheckAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cbHighlightEnabled.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.cbHighlightEnabled.Margin = new System.Windows.Forms.Padding(8);
			this.cbHighlightEnabled.Name = "cbHighlightEnabled";
			this.cbHighlightEnabled.Size = new System.Drawing.Size(92, 23);
			this.cbHighlightEnabled.TabIndex = 11;
			this.cbHighlightEnabled.Text = "Enable highlight";
			this.cbHighlightEnabled.UseVisualStyleBackColor = true;
			this.cbHighlightEnabled.CheckedChanged += new System.EventHandler(this.cbHighlightEnabled_CheckedChanged);
			this.cbHighlightEnabled.ForeColor = System.Drawing.SystemColors.ControlText;
			// 
			// SelectionPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(361, 335);
			this.Controls.Add(this.tlpTableLayoutPanel);
			this.Controls.Add(this.toolStripFilters);
			this.Name = "SelectionPanel";
			this.Text = "Current Selection";
			this.VisibleChanged += new System.EventHandler(this.SelectionPanel_VisibleChanged);
			this.toolStripFilters.ResumeLayout(false);
			this.toolStripFilters.PerformLayout();
			this.tlpTableLayoutPanel.ResumeLayout(false);
			this.flpFlowLayoutPanel.ResumeLayout(false);
			this.flpFlowLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
			this.Load += new System.EventHandler(this.OnFormLoad);

		}

		private void OnFormLoad(object sender, EventArgs e)
		{
			this.btnSelectHighlightColor.BackColor = (Color)m_HighlightColor;

			ToolTip toolTip1 = new System.Windows.Forms.ToolTip();
			toolTip1.AutoPopDelay = 10000;
			toolTip1.InitialDelay = 500;
			toolTip1.ReshowDelay = 250;

			toolTip1.SetToolTip(this.btnSelectHighlightColor, "Select highlight color");
			toolTip1.SetToolTip(this.btnClearHighlightColor, "Clear highlight color");
		}

		private void TextFilterBox_TextChanged(object sender, EventArgs e)
		{
			m_TextFilter.FilterText = this.TextFilterBox.Text;
			if (!string.IsNullOrEmpty(m_TextFilter.FilterText))
			{
				m_TextFilter.Enabled = true;
			}
			ApplyFilters();
		}

		private void ClearTextFilter_Click(object sender, EventArgs e)
		{
			m_TextFilter.Enabled = false;
			this.TextFilterBox.Text = "";
			ApplyFilters();
		}

		private void ItemList_RetrieveVirtualItem(object sender, RetrieveVirtualItemEventArgs e)
		{
			e.Item = m_VirtualItems[e.ItemIndex];
		}

		private void RightClickMenu_Opening(object sender, CancelEventArgs e)
		{
			if (ItemList.SelectedIndices.Count <= 1)
			{
				var p = Control.MousePosition;
				var pt = ItemList.PointToClient(p);
				var item = ItemList.GetItemAt(pt.X, pt.Y);
				if (item != null && item.Selected)
				{
					item.Selected = true;
				}
				else
					e.Cancel = true;
			}
		}

		private void OnItemListDrawItem(object sender, DrawListViewItemEventArgs e)
	    {   
			if (ItemList.Enabled)
			{
				//if selected
				if (ItemList.SelectedIndices.Contains(e.ItemIndex))
				{
					e.Item.BackColor = SystemColors.Highlight;
					e.Item.ForeColor = SystemColors.HighlightText;
				}
				else
				{
					e.Item.BackColor = SystemColors.ScrollBar;
					e.Item.ForeColor = Color.Black;
				}
			}
			else//if disabled
			{
				e.Item.ForeColor = SystemColors.GrayText;
			}
			
			e.DrawBackground();
	 
			var lFontColor = e.Item.ForeColor;

			var stateImageWidth = this.ilP4States.ImageSize.Width;
			var imageWidth = this.templateIconList.ImageSize.Width;
			var leftOffset = this.ilP4States.ImageSize.Width + this.templateIconList.ImageSize.Width;
			Rectangle lrString = new Rectangle(e.Bounds.Left + leftOffset, e.Bounds.Top, e.Bounds.Width - imageWidth - stateImageWidth, e.Bounds.Height);
			
			//draw asset state icons
			if (e.Item.StateImageIndex >= 0)
			{
				Size stateImageSize = this.ilP4States.ImageSize;
				Rectangle stateImageBounds = e.Bounds;
				Point pointOfstateImageBounds = new Point(e.Bounds.Left, stateImageBounds.Top);
				Rectangle stateImageRectangle = new Rectangle(pointOfstateImageBounds, stateImageSize);
				e.Graphics.DrawImage(this.ilP4States.Images[e.Item.StateImageIndex], stateImageRectangle);
			}
			//draw asset icons
			if (e.Item.ImageIndex >= 0)
			{
				var imageSize = this.templateIconList.ImageSize;
				Rectangle imageBounds = e.Bounds;
				var imageSize2 = this.ilP4States.ImageSize;
				int y = (this.templateIconList.ImageSize.Height / 2);
				int x = (imageBounds.Height / 2) - y;
				Point imagePoint = new Point(imageSize2.Width + e.Bounds.Left, imageBounds.Top + x);
				Rectangle imageRectangle = new Rectangle(imagePoint, imageSize);
				e.Graphics.DrawImage(this.templateIconList.Images[e.Item.ImageIndex], imageRectangle);
			}
			//draw item text
			TextRenderer.DrawText(e.Graphics, e.Item.Text, e.Item.Font, lrString, lFontColor, TextFormatFlags.EndEllipsis);
	    }

		private void SelectionPanel_VisibleChanged(object sender, EventArgs e)
		{
			if(Visible)
			{
				m_Items.Clear();
				if (SelectionManager.Instance.HasSelectedObjects)
				{
					//make sure m_Items is up-to-date to what we've currently selected in case we didnt have the 'current panel' open.
					foreach (var obj in SelectionManager.Instance.CurrentSelection)
					{
						if (obj is Entity)
						{
							Entity e2 = (Entity)obj;
							m_Items.Add(e2.GUID, e2);
						}
					}
					ApplyFilters();
				}
			}
		}

	    private void OnDoubleClick(object sender, EventArgs e)
	    {
			Entity obj = null;
			//focus double clicked item in the viewport
			if (ItemList.SelectedIndices.Count > 0 && ItemList.SelectedIndices.Count == 1)
			{
				var lvItem = ItemList.Items[ItemList.SelectedIndices[0]];
				obj = null;
				if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
				{
					obj.Focus();
				}
			}
	    }

	    private void OnKeyDown(object sender, KeyEventArgs e)
	    {
			Entity obj = null;
			//remove selected items with the "Delete key"
			if (e.KeyCode == Keys.Delete && ItemList.SelectedIndices.Count > 0)
			{
				var objs = new SelectionSet();
				foreach (int index in ItemList.SelectedIndices)
				{
					var lvItem = ItemList.Items[index];
					obj = null;
					if (m_Items.TryGetValue((Guid)lvItem.Tag, out obj))
						objs.Add(obj);
				}
				SelectionManager.Instance.Deselect(objs, false);

				ItemList.Invalidate();
				ItemList.SelectedIndices.Clear();
			}
	    }

		private void btnSelectHighlightColor_Click(object sender, EventArgs e)
		{
			var colorDialog = new Cyotek.Windows.Forms.ColorPickerDialog();
			colorDialog.Color = (Color)m_HighlightColor;
			colorDialog.OldColor = (Color)m_HighlightColor;
			if (colorDialog.ShowDialog() == DialogResult.OK)
			{
				m_HighlightColor = colorDialog.Color;
				this.btnSelectHighlightColor.BackColor = (Color)m_HighlightColor;
				HighlightSelection();
			}
		}

		private void btnClearHighlightColor_Click(object sender, EventArgs e)
		{
			m_HighlightColor = m_DefaultHighlightColor;
			this.btnSelectHighlightColor.BackColor = (Color)m_HighlightColor;
			HighlightSelection();
		}

		private void cbHighlightEnabled_CheckedChanged(object sender, EventArgs e)
		{
			HighlightSelection();
		}
		#endregion

		private System.Windows.Forms.ColumnHeader InvisibleColumn;
		private System.Windows.Forms.FlowLayoutPanel flpFlowLayoutPanel;
		protected System.Windows.Forms.ToolStrip toolStripFilters;
		protected System.Windows.Forms.ImageList ilP4States;
		protected System.Windows.Forms.ImageList ilSmallIcons;
		protected System.Windows.Forms.ImageList templateIconList;
		protected System.Windows.Forms.ContextMenuStrip RightClickMenu;
		protected DBListView ItemList;
		private System.Windows.Forms.ToolStripTextBox TextFilterBox;
		private System.Windows.Forms.ToolStripButton ClearTextFilter;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.TableLayoutPanel tlpTableLayoutPanel;
		private System.Windows.Forms.Button btnSelectHighlightColor;
		private System.Windows.Forms.Button btnClearHighlightColor;
		private System.Windows.Forms.CheckBox cbHighlightEnabled;
	}
}
