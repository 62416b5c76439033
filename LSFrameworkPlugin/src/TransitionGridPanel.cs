using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace DortaLor
{
    /// <summary>
    /// Transitions panel.
    /// </summary>
    public class TransitionGridPanel : AlnoTix.DockContent
    {
        /// <summary>
        /// The animation dialog this is a part of.
        /// Don't hold onto this pointer since it can disappear.
        /// </summary>
        private AnimationsDialog m_AnimationsDialog;

        /// <summary>
        /// Colors for selected cells
        /// </summary>
        private Color selectColor = Color.Black;

        /// <summary>
        /// ForeColors for the various cells
        /// </summary>
        private Color[] foreColors =
        {
            Color.LightGoldenrodYellow, //--> Default,
            Color.White, //--> Manual,
            Color.White, //--> OdeCrossFade,
            Color.White, //--> NormalizedTime,
            Color.White, //--> Temporal
            Color.White, //--> Yes,
        };

        /// <summary>
        /// BackColors for the various cells
        /// </summary>
        private Color[] backColors =
        {
            Color.LightGray, //--> Default,
            Color.DarkGray, //--> Manual,
            Color.SeaGreen, //--> OdeCrossFade
            Color.CornflowerBlue, //--> NormalizedTime
            Color.IndianRed, //--> Temporal
            Color.MediumPurple, //--> Yes,
        };

        /// <summary>
        /// My DataGridView.
        /// </summary>
        private DataGridView dataGridView;
        /// <summary>
        /// The required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Construct this with a parent animations dialog.
        /// </summary>
        /// <param name="animationsDialog"></param>
        public TransitionGridPanel( AnimationsDialog animationsDialog )
        {
            // Handlers copy this field into a local and null-check it before each call, because
            // SetParent can replace it at any time.
            m_AnimationsDialog = animationsDialog;

            // Required designer variable.
            InitializeComponent();

            // Formatting.
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView.SelectionMode = DataGridViewSelectionMode.CellSelect;
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToOrderColumns = false;
        }

        /// <summary>
        /// Called to tell me who my parent is.
        /// This is called whenb you need to create a new dialog.
        /// </summary>
        /// <param name="animationsDialog">AnimationThingy</param>
        public void SetParent( AnimationsDialog animationsDialog )
        {
            m_AnimationsDialog = animationsDialog;
        }

        /// <summary>
        /// Deselect anything.
        /// </summary>
        public void ClearSelection()
        {
            if( null != dataGridView )
            {
                // A pending edit is committed before the selection is cleared, so the last choice
                // still reaches CellEndEdit.
                dataGridView.EndEdit();
                dataGridView.ClearSelection();
            }
        }

        /// <summary>
        /// Populate the DataGridView with animations and transitions.
        /// A table is created where the rows and columns are animations, and the entries are the transition types.
        /// N.B.! The diagonal is not available for edit because that is all default transitions.
        /// "from" is along the rows.
        /// "to" is across the columns.
        /// </summary>
        /// <param name="animations">Animations.</param>
        /// <param name="transitions">Transitions.</param>
        public void BuildGrid( System.Collections.Generic.List<string> animations, System.Collections.Generic.List<Transition> transitions )
        {
            // Layout is held off while every column and row is rebuilt. This must stay paired with
            // the ResumeLayout at the end.
            SuspendLayout();

            // Clear any prior states.
            while( dataGridView.Columns.Count > 0 )
            {
                // Clearing both collections lets the grid be rebuilt repeatedly without appending
                // to the previous animation set.
                dataGridView.Columns.RemoveAt(0);
            }
            
            while( dataGridView.Rows.Count > 0 )
            {
                dataGridView.Rows.RemoveAt(0);
            }

            // The row header width matches the 150 column width. Resizing row headers is disabled
            // in the designer, so this value holds.
            dataGridView.RowHeadersWidth = 150;

            // With null lists or no animations, the grid is left empty, with no rows and no
            // columns.
            if (null != animations && null != transitions && 0 < animations.Count )
            {
                if( 0 < animations.Count )
                {
                    for( int i = 0; i < animations.Count; ++i )
                    {
                        // Column j stands for the "to" animation animations[j]. Its header text is
                        // read back as the target name when a cell is clicked or edited.
                        DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn
                        {
                            DataPropertyName = animations[i],
                            HeaderText = animations[i]
                        };
                        column.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                        column.DropDownWidth = 150;
                        column.Width = 150;
                        // The dropdown shows three entries and scrolls for the rest.
                        column.MaxDropDownItems = 3;
                        // This overrides the grid-wide AllCells column sizing so the fixed width
                        // of 150 is kept.
                        column.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                        column.AutoComplete = true;
                        column.FlatStyle = FlatStyle.Flat;
                        // The choices are the enum's names, so a cell value is always a name
                        // string. The handlers parse it back with Enum.Parse, ignoring case.
                        column.DataSource = System.Enum.GetNames( typeof( ETransitionType ) );
                        dataGridView.Columns.Add( column );
                    }
                }

                // All rows are added at once, before the loop, so Rows[i] exists for every
                // animation.
                dataGridView.Rows.Add( animations.Count );

                // Set each type where appropriate.
                for( int i = 0; i < animations.Count; ++i )
                {
                    DataGridViewRow row = dataGridView.Rows[i];
                    // The row header holds the "from" animation name as a string. The handlers
                    // cast it back with (string).
                    row.HeaderCell.Value = string.Format( "{0}", animations[i] );
                    row.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
                    for( int j = 0; j < animations.Count; ++j )
                    {
                        ETransitionType type = ETransitionType.Default;

                        // Every matching entry overwrites type, so among duplicates the last one
                        // in the list wins. Null entries are skipped, and pairs with no entry stay
                        // Default.
                        foreach( Transition transition in transitions )
                        {
                            if( null != transition && transition.From == animations[i] && transition.To == animations[j] )
                            {
                                type = transition.Type;
                            }
                        }
                        // This is applied after the search, so a stored a-to-a transition never
                        // shows on the diagonal.
                        if( i == j )
                        {
                            //--- Can't blend from a to a.
                            type = ETransitionType.Default;
                        }
                        // i is passed as the row index and j as the column. SetCell compares the
                        // two to recognise the diagonal.
                        SetCell( row, i, j, type );
                    }
                }
            }

            ResumeLayout();
        }


        #region Windows designer generated

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if( components != null )
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new System.Windows.Forms.DataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.BackgroundColor = System.Drawing.SystemColors.ButtonFace;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView.Location = new System.Drawing.Point(0, 0);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dataGridView.RowTemplate.Resizable = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView.Size = new System.Drawing.Size(740, 438);
            this.dataGridView.TabIndex = 0;
            this.dataGridView.CellLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellLeave);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_CellDoubleClick);
            this.dataGridView.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellEndEdit);
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellClick);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.dataGridView_SelectionChanged);
            // 
            // TransitionGridPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(740, 438);
            this.Controls.Add(this.dataGridView);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.HideOnClose = true;
            this.Name = "TransitionGridPanel";
            this.Text = "Transitions";
            this.VisibleChanged += new System.EventHandler(this.TransitionGridPanel_VisibleChanged);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.TransitionGridPanel_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #endregion

        //
        // Handlers
        //

        /// <summary>
        /// Called whenever a cell is clicked.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">DataGridViewCellEventArgs.</param>
        private void DataGridView_CellClick( object sender, System.Windows.Forms.DataGridViewCellEventArgs e )
        {
            if( null != dataGridView )
            {
                // Clicks on a header or the top-left corner report an index of -1 and fall through
                // to the else branch.
                if (null != e && e.RowIndex >= 0 && e.ColumnIndex >= 0)
                {
                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                    if (null != row)
                    {
                        DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
                        if (null != column)
                        {
                            // This hard cast relies on every column being the combo box column
                            // created in BuildGrid.
                            DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)row.Cells[e.ColumnIndex];
                            if (null != cell)
                            {
                                cell.Selected = true;
                                // This records the value from before any edit. CellEndEdit reads
                                // it as the type to replace when Shift is held.
                                cell.Tag = cell.Value;
                            }

                            string from = (string)row.HeaderCell.Value;
                            string to = (string)column.HeaderCell.Value;
                            var dialog = m_AnimationsDialog;
                            if (null != dialog)
                            {
                                // Every click on a cell plays the transition, whether or not an
                                // edit follows.
                                dialog.PlayTransition(from, to);
                            }
                        }
                    }
                }
                else
                {
                    //--- We clicked on something other than a cell.
                    //--- If we were in an edit, cancel it.
                    dataGridView.EndEdit();
                }
            }
        }

        /// <summary>
        /// Utility function to set a cell to the specified type.
        /// </summary>
        /// <param name="index">Index.</param>
        /// <param name="ColumnIndex">The column's index.</param>
        /// <param name="type">Transition setting.</param>
        private void SetCell( System.Windows.Forms.DataGridViewRow row, int index, int ColumnIndex, ETransitionType type )
        {
            if (null != row)
            {
                if (ColumnIndex >= 0)
                {
                    DataGridViewComboBoxCell cell = row.Cells[ColumnIndex] as DataGridViewComboBoxCell;
                    if (null != cell)
                    {
                        if (ETransitionType.Default == type)
                        {
                            //--- Handle default.
                            if (index == ColumnIndex)
                            {
                                //--- Going from/to the same animation is not allowed.
                                cell.Value = "";
                                // The empty value marks an unusable cell. SetCells skips cells
                                // holding "" so these are never bulk-changed.
                                cell.ReadOnly = true;
                            }
                            else
                            {
                                type = ETransitionType.Default;
                                cell.Value = ETransitionType.Default.ToString();
                                cell.ReadOnly = false;
                            }
                        }
                        else
                        {
                            cell.Value = type.ToString();
                            cell.ReadOnly = false;
                        }

                        // Both colour arrays are indexed by the type's integer value, so their
                        // entries must follow the enum's order. Any value of 6 or more is outside
                        // the six-entry arrays.
                        cell.Style.BackColor = backColors[(int)type];
                        cell.Style.ForeColor = foreColors[(int)type];
                        cell.Style.SelectionForeColor = selectColor;
                        //--- Make sure properties are correctly aligned.
                        cell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;

                        // The pre-edit value is discarded after every update. The next click
                        // stores it again.
                        cell.Tag = null;
                    }
                }
            }
        }

        /// <summary>
        /// Utility function to set cells to a specified value.
        /// </summary>
        /// <param name="srcType">Source type.</param>
        /// <param name="tgtType">Target type.</param>
        private void SetCells( ETransitionType srcType, ETransitionType tgtType )
        {
            int rowCount = dataGridView.Rows.Count;
            int columnCount = dataGridView.Columns.Count;
            // Every cell in the grid is visited. Each cell still holding srcType is repainted and
            // reported to the dialog one at a time.
            for( int i = 0; i < rowCount; ++i )
            {
                DataGridViewRow row = dataGridView.Rows[i];
                for( int j = 0; j < columnCount; ++j )
                {
                    DataGridViewColumn column = dataGridView.Columns[j];
                    DataGridViewComboBoxCell cell = row.Cells[j] as DataGridViewComboBoxCell;
                    if (null != cell)
                    {
                        // Enum.Parse ignores case, matching the case-insensitive parse used in
                        // CellEndEdit.
                        if (((string)cell.Value != "") && srcType == (ETransitionType)Enum.Parse(typeof(ETransitionType), (string)cell.Value, true))
                        {
                            SetCell(row, i, j, tgtType);
                            string to = (string)row.HeaderCell.Value;
                            string from = (string)column.HeaderCell.Value;
                            var dialog = m_AnimationsDialog;
                            if (null != dialog)
                            {
                                dialog.SetTransitionType(to, from, tgtType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called after a cell is edited.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">DataGridViewCellEventArgs.</param>
        private void DataGridView_CellEndEdit( object sender, System.Windows.Forms.DataGridViewCellEventArgs e )
        {
            // The negative-index guard drops events raised for header cells.
            if( null != e && e.RowIndex >= 0 && e.ColumnIndex >= 0 )
            {
                DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                if( null != row )
                {
                    DataGridViewColumn column = dataGridView.Columns[e.ColumnIndex];
                    if( null != column )
                    {
                        DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)row.Cells[e.ColumnIndex];
                        if( null != cell )
                        {
                            //--- This is the result.
                            ETransitionType type = (ETransitionType)Enum.Parse( typeof( ETransitionType ), cell.Value.ToString(), true );
                            // Only Shift alone matches, and only with the pre-edit value that a
                            // click stored in the tag. Shift combined with Ctrl or Alt, or a cell
                            // with no stored value, takes the single-cell path.
                            if (ModifierKeys == Keys.Shift && null != cell.Tag)
                            {
                                //--- Propagate this change.
                                ETransitionType reference = (ETransitionType)Enum.Parse(typeof(ETransitionType), cell.Tag.ToString(), true);
                                // Every cell still showing the type this cell had before the edit
                                // is switched to the newly chosen type.
                                SetCells(reference, type);
                            }
                            else
                            {
                                //--- Just this change.
                                SetCell(row, e.RowIndex, e.ColumnIndex, type);
                                string from = (string)row.HeaderCell.Value;
                                string to = (string)column.HeaderCell.Value;
                                var dialog = m_AnimationsDialog;
                                if (null != dialog)
                                {
                                    // The transition only plays when the dialog accepts the new
                                    // type.
                                    if( dialog.SetTransitionType( from, to, type ) )
                                    {
                                        m_AnimationsDialog.PlayTransition( from, to );
                                    }
                                    else
                                    {
                                        //--- Failed; probably because one of these is locked.
                                        //--- Undo any prior changes.
                                        type = m_AnimationsDialog.GetTransitionType(from, to);
                                        // The cell is redrawn from the dialog's stored type so the
                                        // grid does not show a rejected value.
                                        SetCell(row, e.RowIndex, e.ColumnIndex, type);
                                    }
                                    // This runs after both success and failure, so the dialog
                                    // refreshes either way.
                                    m_AnimationsDialog.UpdateTransitions();
                                }
                            }
                            cell.Selected = false;  //--- WFT!  It comes up position final selected.
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hides the annoying display.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="error">DataGridViewDataErrorEventArgs</param>
        private void DataGridView_DataError( Object sender, DataGridViewDataErrorEventArgs error )
        {
            if( null != error.Exception as System.Data.ConstraintException )
            {
                error.ThrowException = false;
            }
        }

        private void TransitionGridPanel_FormClosing( object sender, System.Windows.Forms.FormClosingEventArgs e )
        {
        }

        private void TransitionGridPanel_VisibleChanged( object sender, EventArgs e )
        {
        }

        private void ComboBox1_SelectionChangeCommitted( object sender, EventArgs e )
        {
            var control = dataGridView;
            if( null != control )
            {
                control.EndEdit();
            }
        }

        private void dataGridView_CellDoubleClick( object sender, DataGridViewCellEventArgs e )
        {
            var dialog = m_AnimationsDialog;
            if( null != dialog )
            {
                dialog.DoPropertyPanelAction();
            }
        }

        private void dataGridView_CellLeave( object sender, DataGridViewCellEventArgs e )
        {
            var dgv = dataGridView;
            if( null != dgv )
            {
                // Leaving a cell commits any pending combo box choice through CellEndEdit, so a
                // selection is not lost when focus moves.
                dgv.EndEdit();
            }
        }

        private void dataGridView_SelectionChanged( object sender, EventArgs e )
        {
            var control = dataGridView;
            if( null != control )
            {
                // Committing on every selection change means the edited cell is written before
                // another cell becomes current.
                control.EndEdit();
            }
        }
    }
}
