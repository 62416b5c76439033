/*
 * Shows a titled, multi-select list of string flags inside a group box. SetFlags replaces the
 * title and all items, AddFlag appends one, and GetSelectedFlagsAndRemove hands the selected
 * strings to the caller and deletes them from the list. The selection is cleared whenever
 * visibility changes.
 */
namespace AlreRio
{
  using System;
  using System.Collections.Generic;
  using System.Windows.Forms;
  using System.Drawing;
  using System.Collections;

  ////////////////////////////////////////////////////////////////////////////////
  public class MFlagListPanel : UserControl
  {
    public MFlagListPanel()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The group box caption set by SetFlags serves as the flag type.
    /// </summary>
    public string FlagType 
    { 
      get { return m_FlagHeader.Text; }
    }

    public void GetSelectedFlagsAndRemove( List<string> out_flags )
    {
      // Selected items are copied out first because removing from Items while enumerating
      // SelectedItems would change that collection mid-loop.
      out_flags.Clear();
      foreach( string item in m_FlagList.SelectedItems )
        out_flags.Add(item);
      foreach( string flag in out_flags )
      {
        // Remove deletes the first equal string, so with duplicate flags an earlier unselected
        // copy may go instead.
        m_FlagList.Items.Remove(flag);
      }
    }

    public void AddFlag( string flag )
    {
      m_FlagList.Items.Add(flag);
    }

    private GroupBox m_FlagHeader;
    private ListBox m_FlagList;
    private System.ComponentModel.Container components = null;

    private void InitializeComponent()
    {
      this.m_FlagHeader = new GroupBox();
      this.m_FlagList = new ListBox();
      this.m_FlagHeader.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_FlagHeader
      // 
      this.m_FlagHeader.Controls.Add(this.m_FlagList);
      this.m_FlagHeader.Dock = DockStyle.Fill;
      this.m_FlagHeader.Location = new Point(0, 0);
      this.m_FlagHeader.Name = "m_FlagHeader";
      this.m_FlagHeader.Size = new Size(259, 314);
      this.m_FlagHeader.TabIndex = 0;
      this.m_FlagHeader.TabStop = false;
      this.m_FlagHeader.Text = "header";
      // 
      // m_FlagList
      // 
      this.m_FlagList.Dock = DockStyle.Fill;
      this.m_FlagList.FormattingEnabled = true;
      this.m_FlagList.Location = new Point(3, 16);
      this.m_FlagList.Name = "m_FlagList";
      this.m_FlagList.Size = new Size(253, 295);
      this.m_FlagList.TabIndex = 0;
      this.m_FlagList.SelectionMode = SelectionMode.MultiSimple;
      // 
      // MFlagListPanel
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.m_FlagHeader);
      this.Name = "MFlagListPanel";
      this.Size = new Size(259, 314);
      this.VisibleChanged += new EventHandler(MFlagListPanel_VisibleChanged);
      this.m_FlagHeader.ResumeLayout(false);
      this.ResumeLayout(false);
    }

    public void SetFlags( string flagHeader, IEnumerable<string> flags )
    {
      m_FlagList.Items.Clear();
      m_FlagHeader.Text = flagHeader;
      foreach( string item in flags )
      {
        m_FlagList.Items.Add(item);
      }
    }

    private void MFlagListPanel_VisibleChanged( object sender, EventArgs e )
    {
      // Setting -1 clears the selection.
      m_FlagList.SelectedIndex = -1;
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
        base.Dispose( disposing );
      }
    }
  }
}
