/*
 * A user control that shows one grid of animation rows, with an animation name, a complex name, an
 * assign button and a delete button per row. The control attaches no handlers itself, so callers
 * fill the grid through AnimationList and react to its events. SetReadOnly switches between an
 * editable view and a view-only one.
 */
namespace DortaLor
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class AnimationSubSetEditor : UserControl
    {
        private DataGridView m_AnimationList;
        private DataGridViewTextBoxColumn AnimNameCol;
        private DataGridViewTextBoxColumn ComplexNameCol;
        private DataGridViewButtonColumn AsignCol;
        private DataGridViewButtonColumn DeleteCol;
        private Container components;

        public AnimationSubSetEditor()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the live grid rather than a copy, so rows added or changed through it appear in
        /// the control at once.
        /// </summary>
        public DataGridView AnimationList
        {
            get
            {
                return this.m_AnimationList;
            }
        }

        /// <summary>
        /// ComplexNameCol is not touched here and stays read-only as set in InitializeComponent; in
        /// read-only mode the two button columns are also hidden, so no assign or delete action can
        /// be clicked.
        /// </summary>
        public void SetReadOnly(bool @readonly)
        {
            this.AnimNameCol.ReadOnly = @readonly;
            this.AsignCol.ReadOnly = @readonly;
            this.DeleteCol.ReadOnly = @readonly;
            this.AsignCol.Visible = !@readonly;
            this.DeleteCol.Visible = !@readonly;
        }

        private void InitializeComponent()
        {
            this.m_AnimationList = new DataGridView();
            this.AnimNameCol = new DataGridViewTextBoxColumn();
            this.ComplexNameCol = new DataGridViewTextBoxColumn();
            this.AsignCol = new DataGridViewButtonColumn();
            this.DeleteCol = new DataGridViewButtonColumn();
            ((ISupportInitialize) this.m_AnimationList).BeginInit();
            base.SuspendLayout();
            this.m_AnimationList.AllowUserToAddRows = false;
            this.m_AnimationList.AllowUserToDeleteRows = false;
            this.m_AnimationList.AllowUserToResizeRows = false;
            this.m_AnimationList.BackgroundColor = SystemColors.ControlLightLight;
            this.m_AnimationList.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_AnimationList.Columns.AddRange(new DataGridViewColumn[] { this.AnimNameCol, this.ComplexNameCol, this.AsignCol, this.DeleteCol });
            this.m_AnimationList.Dock = DockStyle.Fill;
            this.m_AnimationList.Location = new Point(0, 0);
            this.m_AnimationList.Margin = new Padding(4);
            this.m_AnimationList.MultiSelect = false;
            this.m_AnimationList.Name = "m_AnimationList";
            this.m_AnimationList.RowHeadersVisible = false;
            this.m_AnimationList.Size = new Size(0x307, 0x222);
            this.m_AnimationList.TabIndex = 3;
            this.AnimNameCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            this.AnimNameCol.HeaderText = "Anim Name";
            this.AnimNameCol.Name = "AnimNameCol";
            this.AnimNameCol.ReadOnly = true;
            this.AnimNameCol.Width = 0x74;
            this.ComplexNameCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.ComplexNameCol.HeaderText = "Complex Name";
            this.ComplexNameCol.Name = "ComplexNameCol";
            this.ComplexNameCol.ReadOnly = true;
            this.AsignCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.AsignCol.HeaderText = "<-";
            this.AsignCol.Name = "AsignCol";
            this.AsignCol.Resizable = DataGridViewTriState.False;
            this.AsignCol.SortMode = DataGridViewColumnSortMode.Automatic;
            this.AsignCol.Text = "<-";
            this.AsignCol.ToolTipText = "Set Resource";
            this.AsignCol.Width = 0x2e;
            this.DeleteCol.AutoSizeMode = DataGridViewAutoSizeColumnMode.ColumnHeader;
            this.DeleteCol.HeaderText = "x";
            this.DeleteCol.Name = "DeleteCol";
            this.DeleteCol.Resizable = DataGridViewTriState.False;
            this.DeleteCol.Text = "x";
            this.DeleteCol.ToolTipText = "Remove Resource";
            this.DeleteCol.Width = 0x14;
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.Controls.Add(this.m_AnimationList);
            base.Name = "AnimationSubSetEditor";
            base.Size = new Size(0x307, 0x222);
            ((ISupportInitialize) this.m_AnimationList).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The components container is disposed only on an explicit dispose, and the finally block
        /// makes sure the base control is disposed even if that throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposing)
            {
                base.Dispose(false);
            }
            else
            {
                try
                {
                    if (this.components != null)
                    {
                        this.components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
        }
    }
}
