/*
 * A picker dialog that lists items supplied by the caller, narrows them as the user types in a
 * filter box, and hands back the chosen one. SetItems stores a master copy in m_Items and fills
 * the list box. Every filter change rebuilds the list box from that master copy, so filtering
 * never loses items. The Select button carries DialogResult OK and is enabled only while something
 * is selected. The caller reads the choice through GetSelectedItem.
 */
using System.Collections.Generic;
using AlnoTix;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DortaLor
{
    public class AnimationTextKeyPropertyEditorDialog : Form
    {
        public AnimationTextKeyPropertyEditorDialog()
        {
            m_Items = new List<object>();
            InitializeComponent();           
        }      
      
        #region Dispose
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing )
            {               
                this.InternalDispose();
            }

            base.Dispose( disposing );
        }

        /// <summary>
        /// This Control-derived class has resources that should to be manually released when
        /// it is no longer used. Called from <see cref="Dispose"/>.
        /// </summary>
        private void InternalDispose()
        {
            if ( this.components != null )
            {
                // Detaches SelectionEvent from the SelectionManager singleton; this runs only when
                // the components container exists.
                SelectionManager.Instance.ObjectsSelected -= SelectionEvent;
                this.components.Dispose();
            }
        }

        #endregion

        /// <summary>
        /// Both the master list and the list box receive the full list. The current filter text is
        /// not reapplied, so every item shows until the filter text changes again.
        /// </summary>
        public void SetItems(List<object> list)
        {
            m_Items.Clear();
            m_Items.AddRange(list.ToArray());
            m_ListBox.Items.Clear();
            m_ListBox.Items.AddRange(list.ToArray());
        }
        public void SetCaption(string caption)
        {
            this.Text = caption;
        }
        /// <summary>
        /// Returns null when nothing is selected.
        /// </summary>
        public object GetSelectedItem()
        {
            return m_ListBox.SelectedItem;
        }

        #region EventHandlers
        private void Filter_TextChanged(object sender, System.EventArgs e)
        {
            List<string> mItemlist = new List<string>();
            // Each master item is read as a string. Matching is a case-insensitive substring test
            // in the current culture, and an empty filter matches every item. Example: filter
            // "step" keeps "FootStep".
            foreach (string mItem in m_Items)
            {
                if (mItem.IndexOf(m_Filter.Text, StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    mItemlist.Add(mItem);
                }
            }
            m_ListBox.Items.Clear();
            m_ListBox.Items.AddRange(mItemlist.ToArray());
        }
        private void List_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_ListBox.SelectedIndex != -1)
            {
                m_BtnSelect.Enabled = true;
            }
            else
            {
                m_BtnSelect.Enabled = false;
            }
        }
        #endregion
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_BtnSelect = new System.Windows.Forms.Button();
            this.m_ListBox = new System.Windows.Forms.ListBox();
            this.m_Filter = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_BtnSelect
            // 
            this.m_BtnSelect.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_BtnSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_BtnSelect.Enabled = false;
            this.m_BtnSelect.Location = new System.Drawing.Point(3, 3);
            this.m_BtnSelect.Name = "m_BtnSelect";
            this.m_BtnSelect.Size = new System.Drawing.Size(139, 26);
            this.m_BtnSelect.TabIndex = 0;
            this.m_BtnSelect.Text = "Select";
            this.m_BtnSelect.UseVisualStyleBackColor = true;
            // 
            // m_ListBox
            // 
            this.m_ListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_ListBox.FormattingEnabled = true;
            this.m_ListBox.Location = new System.Drawing.Point(0, 20);
            this.m_ListBox.Name = "m_ListBox";
            this.m_ListBox.Size = new System.Drawing.Size(437, 238);
            this.m_ListBox.TabIndex = 1;
            this.m_ListBox.SelectedIndexChanged += new System.EventHandler(this.List_SelectedIndexChanged);
            // 
            // m_Filter
            // 
            this.m_Filter.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_Filter.Location = new System.Drawing.Point(0, 0);
            this.m_Filter.Name = "m_Filter";
            this.m_Filter.Size = new System.Drawing.Size(437, 20);
            this.m_Filter.TabIndex = 2;
            this.m_Filter.TextChanged += new System.EventHandler(this.Filter_TextChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 33.33333F));
            this.tableLayoutPanel1.Controls.Add(this.m_BtnSelect, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Cancel, 2, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 229);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(437, 32);
            this.tableLayoutPanel1.TabIndex = 3;
            // 
            // m_Cancel
            // 
            this.m_Cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_Cancel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_Cancel.Location = new System.Drawing.Point(293, 3);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(141, 26);
            this.m_Cancel.TabIndex = 0;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
            this.AcceptButton = m_BtnSelect;
            this.CancelButton = m_Cancel;
            // 
            // AnimationTextKeyPropertyEditorDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(437, 261);
            this.ControlBox = false;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Controls.Add(this.m_ListBox);
            this.Controls.Add(this.m_Filter);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AnimationTextKeyPropertyEditorDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Choose...";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion


        #region Private fields
        private Button m_BtnSelect;
        private ListBox m_ListBox;
        private TextBox m_Filter;
        private TableLayoutPanel tableLayoutPanel1;
        private Button m_Cancel;
        /// <summary>
        /// Master copy of all items, kept apart from the list box contents so that clearing the
        /// filter can bring them all back.
        /// </summary>
        private List<object> m_Items;
        private string m_SelectedID;
        public EventHandler<SelectionEventArgs> SelectionEvent;
        private System.ComponentModel.IContainer components;


        #endregion
    }
}
