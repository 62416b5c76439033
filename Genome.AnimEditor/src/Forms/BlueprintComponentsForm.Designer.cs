using System.Windows.Forms;
using Genome.AnimEditor.Controls;
using UiLibrary.Styles;

namespace Genome.AnimEditor.Forms
{
	partial class BlueprintComponentsForm
	{
		private TableLayoutPanel tablePanel;
		private TableLayoutPanel searchPanel;
		private TextBox searchTextBox;
		private Button clearSearchTextButton;
		private TableLayoutPanel marginListTablePanel;
		private Panel listPanel;
		private BlueprintComponentsList blueprintComponentsList;

		private void InitializeComponent()
		{
			this.tablePanel = new System.Windows.Forms.TableLayoutPanel();
			this.searchPanel = new System.Windows.Forms.TableLayoutPanel();
			this.searchTextBox = new System.Windows.Forms.TextBox();
			this.clearSearchTextButton = new System.Windows.Forms.Button();
			this.marginListTablePanel = new System.Windows.Forms.TableLayoutPanel();
			this.listPanel = new System.Windows.Forms.Panel();
			this.blueprintComponentsList = new Genome.AnimEditor.Controls.BlueprintComponentsList();
			this.tablePanel.SuspendLayout();
			this.searchPanel.SuspendLayout();
			this.marginListTablePanel.SuspendLayout();
			this.listPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tablePanel
			// 
			this.tablePanel.ColumnCount = 1;
			this.tablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tablePanel.GrowStyle = System.Windows.Forms.TableLayoutPanelGrowStyle.FixedSize;
			this.tablePanel.Location = new System.Drawing.Point(0, 0);
			this.tablePanel.Margin = new System.Windows.Forms.Padding(1, 1, 1, 2);
			this.tablePanel.Name = "tablePanel";
			this.tablePanel.RowCount = 2;
			this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 22F));
			this.tablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tablePanel.Size = new System.Drawing.Size(284, 371);
			this.tablePanel.TabIndex = 0;
			// 
			// searchPanel
			// 
			this.searchPanel.ColumnCount = 4;
			this.searchPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.searchPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.searchPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
			this.searchPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			this.searchPanel.RowCount = 1;
			this.searchPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.searchPanel.Dock = DockStyle.Fill;
			this.searchPanel.Margin = new Padding(3, 2, 3, 2);
			this.searchPanel.Name = "searchPanel";
			this.searchPanel.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			this.searchPanel.BorderStyle = BorderStyle.FixedSingle;
			this.searchPanel.TabIndex = 1;
			this.tablePanel.Controls.Add(this.searchPanel, 0, 0);
			// 
			// searchTextBox
			//
			this.searchTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.searchTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.searchTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.searchTextBox.Font = new System.Drawing.Font("Segoe UI", 8.0F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
			this.searchTextBox.Location = new System.Drawing.Point(0, 0);
			this.searchTextBox.Margin = new System.Windows.Forms.Padding(0);
			this.searchTextBox.Name = "searchTextBox";
			this.searchTextBox.AutoSize = false;
			this.searchTextBox.TabIndex = 2;
			this.searchTextBox.Text = SearchTextBoxDefaultText;
			this.searchPanel.Controls.Add(this.searchTextBox, 1, 0);
			// 
			// clearSearchTextButton
			// 
			this.clearSearchTextButton.Name = "clearSearchTextButton";
			this.clearSearchTextButton.AutoSize = true;
			this.clearSearchTextButton.Location = new System.Drawing.Point(0, 0);
			this.clearSearchTextButton.BackColor = StyleManager.CurrentStyle.SubWindowSearchBackColor;
			this.clearSearchTextButton.ForeColor = StyleManager.CurrentStyle.TextForeColor;
			this.clearSearchTextButton.Font = new System.Drawing.Font("Segoe UI", 8F, System.Drawing.FontStyle.Bold);
			this.clearSearchTextButton.Padding = new System.Windows.Forms.Padding(0);
			this.clearSearchTextButton.Margin = new System.Windows.Forms.Padding(0);
			this.clearSearchTextButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clearSearchTextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.clearSearchTextButton.FlatAppearance.BorderSize = 0;
			this.clearSearchTextButton.FlatAppearance.BorderColor = StyleManager.CurrentStyle.ModuleSeparatorColor;
			this.clearSearchTextButton.TabStop = false;
			this.clearSearchTextButton.UseVisualStyleBackColor = false;
			this.clearSearchTextButton.CausesValidation = false;
			this.clearSearchTextButton.Visible = false;
			this.searchPanel.Controls.Add(this.clearSearchTextButton, 3, 0);
			// 
			// marginListTablePanel
			// 
			this.marginListTablePanel.ColumnCount = 3;
			this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
			this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.marginListTablePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 3F));
			this.marginListTablePanel.Controls.Add(this.listPanel, 1, 1);
			this.marginListTablePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.marginListTablePanel.Location = new System.Drawing.Point(0, 17);
			this.marginListTablePanel.Margin = new System.Windows.Forms.Padding(0);
			this.marginListTablePanel.Name = "marginListTablePanel";
			this.marginListTablePanel.RowCount = 3;
			this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.marginListTablePanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			this.marginListTablePanel.Size = new System.Drawing.Size(284, 354);
			this.marginListTablePanel.TabIndex = 3;
			this.tablePanel.Controls.Add(this.marginListTablePanel, 0, 1);
			// 
			// listPanel
			// 
			this.listPanel.Controls.Add(this.blueprintComponentsList);
			this.listPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.listPanel.Location = new System.Drawing.Point(3, 1);
			this.listPanel.Margin = new System.Windows.Forms.Padding(0);
			this.listPanel.Name = "listPanel";
			this.listPanel.Size = new System.Drawing.Size(278, 351);
			this.listPanel.TabIndex = 4;
			// 
			// blueprintComponentsList
			// 
			this.blueprintComponentsList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.blueprintComponentsList.Location = new System.Drawing.Point(0, 0);
			this.blueprintComponentsList.Margin = new System.Windows.Forms.Padding(0);
			this.blueprintComponentsList.Name = "blueprintComponentsList";
			this.blueprintComponentsList.Size = new System.Drawing.Size(278, 351);
			this.blueprintComponentsList.TabIndex = 0;
			this.blueprintComponentsList.Text = "list";
			// 
			// BlueprintComponentsForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.ClientSize = new System.Drawing.Size(284, 562);
			this.Controls.Add(this.tablePanel);
			this.Font = new System.Drawing.Font("Segoe UI", 8F);
			this.MinimumSize = new System.Drawing.Size(100, 100);
			this.Name = "BlueprintComponentsForm";
			this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockLeft;
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Blueprint components";
			this.tablePanel.ResumeLayout(false);
			this.tablePanel.PerformLayout();
			this.searchPanel.ResumeLayout(false);
			this.marginListTablePanel.ResumeLayout(false);
			this.marginListTablePanel.PerformLayout();
			this.listPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

	}
}
