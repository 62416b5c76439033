/*
 * Lets the user turn flags into named template variables. Picking an entry in the type list shows
 * that entry's flag panel, and the add button moves that panel's selected flags into grid rows.
 * The remove button sends the flags of selected rows back to the panel whose FlagType matches each
 * row's Type. GetTemplateParams then reads the grid and groups the flags by the edited variable
 * name.
 */
namespace AlreRio
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Drawing;

  ////////////////////////////////////////////////////////////////////////////////
  public partial class MTemplateParamPanel : UserControl
  {
    private TableLayoutPanel tableLayoutPanel1;
    private FlowLayoutPanel m_FlagPanelContainer;
    private DataGridView m_TemplateParamList;
    private TableLayoutPanel tableLayoutPanel2;
    private Panel panel1;
    private Button m_RemoveFlag;
    private Button m_AddFlag;
    private TableLayoutPanel m_FlagPanels;
    private GroupBox groupBox1;
    private ListBox m_FlagTypes;
    private Panel m_FlagList;
    private Panel m_ContentDescription;
    private Label label2;
    private Label label1;
    /// <summary>
    /// Cells are looked up by these columns' Name values ("Type", "Flag", "VarName") in
    /// GetTemplateParams and m_RemoveFlag_Click, so renaming a column breaks those lookups.
    /// </summary>
    private DataGridViewTextBoxColumn Type;
    private DataGridViewTextBoxColumn Flag;
    private DataGridViewTextBoxColumn VarName;
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// Only ever grows, so removing rows never reuses a name: after Param1 and Param2, removing
    /// Param1 and adding again yields Param3.
    /// </summary>
    private int m_ParamCounter;

    /// <summary>
    /// Hosts per-type flag lists and a grid of template variables; moving a flag into the grid
    /// removes it from its list, and removing the row gives it back.
    /// </summary>
    public MTemplateParamPanel()
    {
      m_ParamCounter = 0;
      InitializeComponent();
    }

    /// <summary>
    /// Several rows may share one edited variable name; their flags then land in the same list
    /// under that key. Existing keys in the dictionary are appended to, not replaced.
    /// </summary>
    public void GetTemplateParams( Dictionary<string, List<MTemplateParamInfo>> out_TemplateParams )
    {
      foreach( DataGridViewRow row in m_TemplateParamList.Rows )
      {
        // A row whose name cell holds no string, such as a null value, is skipped entirely, so its
        // flag is left out of the result.
        string varName = row.Cells["VarName"].Value as string;
        if ( varName == null )
          continue;
        if ( !out_TemplateParams.ContainsKey(varName) )
          out_TemplateParams[varName] = new List<MTemplateParamInfo>();

        MTemplateParamInfo info = new MTemplateParamInfo();
        string flagName = (string) row.Cells["Flag"].Value;
        string flagCategory = (string) row.Cells["Type"].Value;
        info.m_FlagCategory = flagCategory;
        info.m_FlagName = flagName;
        out_TemplateParams[varName].Add(info);
      }
    }

    /// <summary>
    /// The grid disallows user-added rows, so rows come only from the add button, and only the
    /// VarName column is editable; the button images load from the control's resources by key.
    /// </summary>
    private void InitializeComponent()
    {
      ComponentResourceManager resources = new ComponentResourceManager(typeof(MTemplateParamPanel));
      this.tableLayoutPanel1 = new TableLayoutPanel();
      this.m_FlagPanelContainer = new FlowLayoutPanel();
      this.tableLayoutPanel2 = new TableLayoutPanel();
      this.panel1 = new Panel();
      this.m_RemoveFlag = new Button();
      this.m_AddFlag = new Button();
      this.m_FlagPanels = new TableLayoutPanel();
      this.m_FlagTypes = new ListBox();
      this.m_FlagList = new Panel();
      this.groupBox1 = new GroupBox();
      this.m_TemplateParamList = new DataGridView();
      this.Type = new DataGridViewTextBoxColumn();
      this.Flag = new DataGridViewTextBoxColumn();
      this.VarName = new DataGridViewTextBoxColumn();
      this.m_ContentDescription = new Panel();
      this.label2 = new Label();
      this.label1 = new Label();
      this.tableLayoutPanel1.SuspendLayout();
      this.m_FlagPanelContainer.SuspendLayout();
      this.tableLayoutPanel2.SuspendLayout();
      this.panel1.SuspendLayout();
      this.m_FlagPanels.SuspendLayout();
      this.groupBox1.SuspendLayout();
      ((ISupportInitialize)(this.m_TemplateParamList)).BeginInit();
      this.m_ContentDescription.SuspendLayout();
      this.SuspendLayout();
      // 
      // tableLayoutPanel1
      // 
      this.tableLayoutPanel1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
                  | AnchorStyles.Left) 
                  | AnchorStyles.Right;
      this.tableLayoutPanel1.ColumnCount = 1;
      this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tableLayoutPanel1.Controls.Add(this.m_FlagPanelContainer, 0, 0);
      this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 1);
      this.tableLayoutPanel1.Location = new Point(3, 54);
      this.tableLayoutPanel1.Name = "tableLayoutPanel1";
      this.tableLayoutPanel1.RowCount = 2;
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
      this.tableLayoutPanel1.Size = new Size(651, 382);
      this.tableLayoutPanel1.TabIndex = 0;
      // 
      // m_FlagPanelContainer
      // 
      this.m_FlagPanelContainer.AutoScroll = true;
      this.m_FlagPanelContainer.Controls.Add(this.tableLayoutPanel2);
      this.m_FlagPanelContainer.Dock = DockStyle.Fill;
      this.m_FlagPanelContainer.Location = new Point(0, 0);
      this.m_FlagPanelContainer.Margin = new Padding(0);
      this.m_FlagPanelContainer.Name = "m_FlagPanelContainer";
      this.m_FlagPanelContainer.Size = new Size(651, 217);
      this.m_FlagPanelContainer.TabIndex = 0;
      // 
      // tableLayoutPanel2
      // 
      this.tableLayoutPanel2.ColumnCount = 1;
      this.tableLayoutPanel2.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tableLayoutPanel2.Controls.Add(this.panel1, 0, 1);
      this.tableLayoutPanel2.Controls.Add(this.m_FlagPanels, 0, 0);
      this.tableLayoutPanel2.Location = new Point(0, 0);
      this.tableLayoutPanel2.Margin = new Padding(0);
      this.tableLayoutPanel2.Name = "tableLayoutPanel2";
      this.tableLayoutPanel2.RowCount = 2;
      this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      this.tableLayoutPanel2.RowStyles.Add(new RowStyle(SizeType.Absolute, 30F));
      this.tableLayoutPanel2.Size = new Size(648, 215);
      this.tableLayoutPanel2.TabIndex = 0;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.m_RemoveFlag);
      this.panel1.Controls.Add(this.m_AddFlag);
      this.panel1.Dock = DockStyle.Fill;
      this.panel1.Location = new Point(0, 185);
      this.panel1.Margin = new Padding(0);
      this.panel1.Name = "panel1";
      this.panel1.Size = new Size(648, 30);
      this.panel1.TabIndex = 1;
      // 
      // m_RemoveFlag
      // 
      this.m_RemoveFlag.Anchor = AnchorStyles.Right | AnchorStyles.Top;
      this.m_RemoveFlag.BackgroundImage = ((Image)(resources.GetObject("m_RemoveFlag.BackgroundImage")));
      this.m_RemoveFlag.BackgroundImageLayout = ImageLayout.Center;
      this.m_RemoveFlag.Location = new Point(336, 3);
      this.m_RemoveFlag.Name = "m_RemoveFlag";
      this.m_RemoveFlag.Size = new Size(23, 23);
      this.m_RemoveFlag.TabIndex = 1;
      this.m_RemoveFlag.UseVisualStyleBackColor = true;
      this.m_RemoveFlag.Click += new EventHandler(this.m_RemoveFlag_Click);
      // 
      // m_AddFlag
      // 
      this.m_AddFlag.BackgroundImage = ((Image)(resources.GetObject("m_AddFlag.BackgroundImage")));
      this.m_AddFlag.BackgroundImageLayout = ImageLayout.Center;
      this.m_AddFlag.Location = new Point(298, 3);
      this.m_AddFlag.Name = "m_AddFlag";
      this.m_AddFlag.Size = new Size(23, 23);
      this.m_AddFlag.TabIndex = 0;
      this.m_AddFlag.UseVisualStyleBackColor = true;
      this.m_AddFlag.Click += new EventHandler(this.m_AddFlag_Click);
      // 
      // m_FlagPanels
      // 
      this.m_FlagPanels.AutoScroll = true;
      this.m_FlagPanels.AutoSize = true;
      this.m_FlagPanels.ColumnCount = 2;
      this.m_FlagPanels.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 18F));
      this.m_FlagPanels.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 82F));
      this.m_FlagPanels.Controls.Add(this.m_FlagTypes, 0, 0);
      this.m_FlagPanels.Controls.Add(this.m_FlagList, 1, 0);
      this.m_FlagPanels.Dock = DockStyle.Fill;
      this.m_FlagPanels.GrowStyle = TableLayoutPanelGrowStyle.AddColumns;
      this.m_FlagPanels.Location = new Point(3, 3);
      this.m_FlagPanels.Name = "m_FlagPanels";
      this.m_FlagPanels.RowCount = 1;
      this.m_FlagPanels.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      this.m_FlagPanels.Size = new Size(642, 179);
      this.m_FlagPanels.TabIndex = 2;
      // 
      // m_FlagTypes
      // 
      this.m_FlagTypes.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
                  | AnchorStyles.Left);
      this.m_FlagTypes.FormattingEnabled = true;
      this.m_FlagTypes.Location = new Point(3, 3);
      this.m_FlagTypes.Name = "m_FlagTypes";
      this.m_FlagTypes.Size = new Size(109, 173);
      this.m_FlagTypes.TabIndex = 0;
      this.m_FlagTypes.SelectedIndexChanged += new EventHandler(this.m_FlagTypes_SelectedIndexChanged);
      // 
      // m_FlagList
      // 
      this.m_FlagList.Dock = DockStyle.Fill;
      this.m_FlagList.Location = new Point(118, 3);
      this.m_FlagList.Name = "m_FlagList";
      this.m_FlagList.Size = new Size(521, 173);
      this.m_FlagList.TabIndex = 1;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.m_TemplateParamList);
      this.groupBox1.Dock = DockStyle.Fill;
      this.groupBox1.Location = new Point(3, 220);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new Size(645, 159);
      this.groupBox1.TabIndex = 1;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Template Variables";
      // 
      // m_TemplateParamList
      // 
      this.m_TemplateParamList.AllowUserToAddRows = false;
      this.m_TemplateParamList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.m_TemplateParamList.Columns.AddRange(new DataGridViewColumn[] {
      this.Type,
      this.Flag,
      this.VarName});
      this.m_TemplateParamList.Dock = DockStyle.Fill;
      this.m_TemplateParamList.EditMode = DataGridViewEditMode.EditOnEnter;
      this.m_TemplateParamList.Location = new Point(3, 16);
      this.m_TemplateParamList.Name = "m_TemplateParamList";
      this.m_TemplateParamList.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
      this.m_TemplateParamList.Size = new Size(639, 140);
      this.m_TemplateParamList.TabIndex = 1;
      // 
      // Type
      // 
      this.Type.HeaderText = "Type";
      this.Type.Name = "Type";
      this.Type.ReadOnly = true;
      // 
      // Flag
      // 
      this.Flag.HeaderText = "Flag";
      this.Flag.Name = "Flag";
      this.Flag.ReadOnly = true;
      // 
      // VarName
      // 
      this.VarName.HeaderText = "Variable Name";
      this.VarName.Name = "VarName";
      // 
      // m_ContentDescription
      // 
      this.m_ContentDescription.Controls.Add(this.label2);
      this.m_ContentDescription.Controls.Add(this.label1);
      this.m_ContentDescription.Controls.Add(this.tableLayoutPanel1);
      this.m_ContentDescription.Dock = DockStyle.Fill;
      this.m_ContentDescription.Location = new Point(0, 0);
      this.m_ContentDescription.Name = "m_ContentDescription";
      this.m_ContentDescription.Size = new Size(657, 440);
      this.m_ContentDescription.TabIndex = 1;
      // 
      // label2
      // 
      this.label2.Location = new Point(3, 33);
      this.label2.Name = "label2";
      this.label2.Size = new Size(651, 21);
      this.label2.TabIndex = 2;
      this.label2.Text = "In this window you can turn flags and tags into parameters. Template parameters can be given values when creating a dialog from the template.";
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
      this.label1.Location = new Point(6, 4);
      this.label1.Name = "label1";
      this.label1.Size = new Size(253, 20);
      this.label1.TabIndex = 1;
      this.label1.Text = "Step 1 - Create template variables:";
      // 
      // MTemplateParamPanel
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_ContentDescription);
      this.Margin = new Padding(0);
      this.Name = "MTemplateParamPanel";
      this.Size = new Size(657, 440);
      this.tableLayoutPanel1.ResumeLayout(false);
      this.m_FlagPanelContainer.ResumeLayout(false);
      this.tableLayoutPanel2.ResumeLayout(false);
      this.tableLayoutPanel2.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.m_FlagPanels.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      ((ISupportInitialize)(this.m_TemplateParamList)).EndInit();
      this.m_ContentDescription.ResumeLayout(false);
      this.m_ContentDescription.PerformLayout();
      this.ResumeLayout(false);
    }

    private void m_AddFlag_Click( object sender, EventArgs e )
    {
      List<string> selectedFlags = new List<string>();

      foreach (Control ctrl in m_FlagList.Controls)
      {
        // The exact-type check skips any other control and also any subclass of MFlagListPanel.
        if (ctrl.GetType() != typeof(MFlagListPanel))
          continue;

        MFlagListPanel flagPanel = ctrl as MFlagListPanel;
        // The list is cleared and refilled for each panel, so rows are added per panel under that
        // panel's FlagType.
        flagPanel.GetSelectedFlagsAndRemove(selectedFlags);
        foreach( string flag in selectedFlags )
        {
          object[] cellValues = new object[3];
          cellValues[0] = flagPanel.FlagType;
          cellValues[1] = flag;
          // The name uses the counter before it is incremented: with m_ParamCounter at 2, the row
          // gets Param3 and the counter becomes 3.
          cellValues[2] = "Param" + (m_ParamCounter + 1);
          m_TemplateParamList.Rows.Add(cellValues);
          ++m_ParamCounter;
        }
      }
    }

    private void m_RemoveFlag_Click( object sender, EventArgs e )
    {
      // A row is kept when no listed type matches its Type cell, since its flag would have nowhere
      // to return.
      foreach( DataGridViewRow selectedRow in m_TemplateParamList.SelectedRows )
      {
        // The Type cell was set from a panel's FlagType when the row was added, so this finds that
        // panel again as long as it is still in the type list.
        MFlagListPanel flagPanel = GetFlagPanelForType( (string) selectedRow.Cells["Type"].Value );
        if (flagPanel != null)
        {
          flagPanel.AddFlag( (string) selectedRow.Cells["Flag"].Value );
          m_TemplateParamList.Rows.Remove(selectedRow);
        }
      }
      m_TemplateParamList.PerformLayout();
    }

    private MFlagListPanel GetFlagPanelForType( string tpye )
    {
      // Returns the first panel whose header matches; null when none does.
      foreach( MFlagListContainer cont in m_FlagTypes.Items )
      {
        // The comparison is ordinal and case-sensitive, and every item in the type list must be an
        // MFlagListContainer or the foreach cast throws.
        if (cont.m_Panel.FlagType == tpye)
          return cont.m_Panel;
      }
      return null;
    }

    private void m_FlagTypes_SelectedIndexChanged( object sender, EventArgs e )
    {
      // A cleared selection (index -1) hides the whole flag area instead of leaving the last panel
      // showing.
      if ( m_FlagTypes.SelectedIndex >= 0 )
      {
        MFlagListContainer cont = (MFlagListContainer) m_FlagTypes.SelectedItem;
        // Only one panel is shown at a time; hiding it first fires its VisibleChanged, which
        // clears its selection before the next one is swapped in.
        if ( m_FlagList.Controls.Count != 0 )
          m_FlagList.Controls[0].Visible = false;
        m_FlagList.Controls.Clear();
        m_FlagList.Controls.Add(cont.m_Panel);
        cont.m_Panel.Visible = true;
        m_FlagList.Visible = true;
      }
      else
        m_FlagList.Visible = false;
    }

    ////////////////////////////////////////////////////////////////////////////

    protected override void Dispose( bool disposing )
    {
      try
      {
        if ( disposing && components != null )
          components.Dispose();
      }
      finally
      {
        // This sits in finally so the base control is disposed even if disposing the component
        // container throws.
        base.Dispose( disposing );
      }
    }
  }
}
