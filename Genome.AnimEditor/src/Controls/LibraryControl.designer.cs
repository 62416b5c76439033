using System.Drawing;
using System.Windows.Forms;

namespace Genome.AnimEditor.Controls
{
	partial class LibraryControl
	{
		#region Fields
		private TableLayoutPanel tablePanel;
		private TableLayoutPanel searchPanel;
		private TextBox searchTextBox;
		private Button clearSearchTextButton;
		private TableLayoutPanel marginListTablePanel;
		private Panel listPanel;
		private UiLibrary.Controls.VerticalCategoryList libraryList;
		#endregion Fields

		#region Methods
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tablePanel = new TableLayoutPanel();
			this.searchPanel = new TableLayoutPanel();
			this.searchTextBox = new TextBox();
			this.clearSearchTextButton = new Button();
			this.marginListTablePanel = new TableLayoutPanel();
			this.listPanel = new Panel();
			this.libraryList = new UiLibrary.Controls.VerticalCategoryList();
			this.tablePanel.SuspendLayout();
			this.searchPanel.SuspendLayout();
			this.marginListTablePanel.SuspendLayout();
			this.listPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tablePanel
			// 
			this.tablePanel.ColumnCount = 1;
			this.tablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tablePanel.Dock = DockStyle.Fill;
			this.tablePanel.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
			this.tablePanel.Location = new Point(0, 0);
			this.tablePanel.Margin = new Padding(1, 1, 1, 2);
			this.tablePanel.Name = "tablePanel";
			this.tablePanel.RowCount = 2;
			this.tablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 22F));
			this.tablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.tablePanel.Size = new Size(284, 371);
			this.tablePanel.TabIndex = 0;
			this.Controls.Add(this.tablePanel);
			// 
			// searchPanel
			// 
			this.searchPanel.ColumnCount = 4;
			this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 1F));
			this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			this.searchPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 16F));
			this.searchPanel.RowCount = 1;
			this.searchPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.searchPanel.Dock = DockStyle.Fill;
			this.searchPanel.Margin = new Padding(3, 2, 3, 2);
			this.searchPanel.Name = "searchPanel";
			this.searchPanel.BackColor = UiLibrary.Styles.StyleManager.CurrentStyle.SubWindowSearchBackColor;
			this.searchPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.searchPanel.TabIndex = 1;
			this.tablePanel.Controls.Add(this.searchPanel, 0, 0);
			// 
			// searchTextBox
			// 
			this.searchTextBox.Anchor = ( (AnchorStyles)( ( (AnchorStyles.Top | AnchorStyles.Left)
						| AnchorStyles.Right ) ) );
			this.searchTextBox.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.searchTextBox.BorderStyle = BorderStyle.None;
			this.searchTextBox.Font = new Font("Segoe UI", 8F, ( (FontStyle)( ( FontStyle.Bold | FontStyle.Italic ) ) ), GraphicsUnit.Point);
			this.searchTextBox.Location = new Point(0, 0);
			this.searchTextBox.Margin = new Padding(0);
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
			this.clearSearchTextButton.Location = new Point(0, 0);
			this.clearSearchTextButton.BackColor = UiLibrary.Styles.StyleManager.CurrentStyle.SubWindowSearchBackColor;
			this.clearSearchTextButton.ForeColor = UiLibrary.Styles.StyleManager.CurrentStyle.TextForeColor;
			this.clearSearchTextButton.Font = new Font("Segoe UI", 8F, ( (FontStyle)( ( FontStyle.Bold ) ) ), GraphicsUnit.Point);
			this.clearSearchTextButton.Padding = new Padding(0);
			this.clearSearchTextButton.Margin = new Padding(0);
			this.clearSearchTextButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this.clearSearchTextButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.clearSearchTextButton.FlatAppearance.BorderSize = 0;
			this.clearSearchTextButton.FlatAppearance.BorderColor = UiLibrary.Styles.StyleManager.CurrentStyle.ModuleSeparatorColor;
			this.clearSearchTextButton.TabStop = false;
			this.clearSearchTextButton.UseVisualStyleBackColor = false;
			this.clearSearchTextButton.CausesValidation = false;
			this.clearSearchTextButton.Visible = false;
			this.searchPanel.Controls.Add(this.clearSearchTextButton, 3, 0);
			// 
			// marginListTablePanel
			// 
			this.marginListTablePanel.ColumnCount = 3;
			this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.marginListTablePanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 3F));
			this.marginListTablePanel.Controls.Add(this.listPanel, 1, 1);
			this.marginListTablePanel.Dock = DockStyle.Fill;
			this.marginListTablePanel.Location = new Point(0, 17);
			this.marginListTablePanel.Margin = new Padding(0);
			this.marginListTablePanel.Name = "marginListTablePanel";
			this.marginListTablePanel.RowCount = 3;
			this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 1F));
			this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			this.marginListTablePanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 2F));
			this.marginListTablePanel.Size = new Size(284, 354);
			this.marginListTablePanel.TabIndex = 3;
			this.tablePanel.Controls.Add(this.marginListTablePanel, 0, 1);
			// 
			// listPanel
			// 
			this.listPanel.Controls.Add(this.libraryList);
			this.listPanel.Dock = DockStyle.Fill;
			this.listPanel.Location = new Point(3, 1);
			this.listPanel.Margin = new Padding(0);
			this.listPanel.Name = "listPanel";
			this.listPanel.Size = new Size(278, 351);
			this.listPanel.TabIndex = 4;
			// 
			// libraryList
			// 
			this.libraryList.Dock = DockStyle.Fill;
			this.libraryList.HighlightedForeColor = Color.Empty;
			this.libraryList.Location = new Point(0, 0);
			this.libraryList.Margin = new Padding(0);
			this.libraryList.Name = "libraryList";
			this.libraryList.ScrollOffset = 0;
			this.libraryList.Size = new Size(278, 351);
			this.libraryList.TabIndex = 0;
			this.libraryList.Text = "libraryList";
			// 
			// LibraryForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.None;
			this.ClientSize = new Size(284, 562);
			this.Font = new Font("Segoe UI", 8F);
			this.MinimumSize = new Size(100, 100);
			this.Name = "LibraryForm";
			this.Text = "Library";
			this.tablePanel.ResumeLayout(true);
			this.searchPanel.ResumeLayout(false);
			this.marginListTablePanel.ResumeLayout(false);
			this.listPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion Methods
	}
}
