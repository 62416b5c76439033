/*
 * A modal form for the advanced dialog playback that lists the flag sets a plugin interface offers
 * for one dialog, lets the user create, edit and delete them, and can take a name for saving
 * state. The caller runs InitForDialog before showing the form, because the create, edit and
 * delete handlers act on the dialog and interface it stores. After the form closes, the caller
 * reads DialogResult, ActiveSets and GetSaveDest to learn the outcome.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using AlreRio;
using System.Diagnostics;

namespace AlreRio
{
    public partial class MAdvancedDialogPlayWindow : System.Windows.Forms.Form
    {
        private Button m_OK;
        private Button m_Cancel;
        private Label label1;
        private GroupBox groupBox1;
        private TextBox m_FlagSetName;
        private CheckBox m_SaveState;
        private Label label4;
        private Button m_ClearButton;
        private TextBox m_ActiveSet;
        private Label label3;
        private ListBox m_FlagSets;
        private Label label2;
        private DataGridView m_SetFlags;
        private Label label5;
        private DataGridViewTextBoxColumn m_FlagSetNameCol;
        private DataGridViewCheckBoxColumn m_FlagSetValueCol;
        private DataGridViewTextBoxColumn m_FlagSetParameterCol;
        private DataGridViewTextBoxColumn m_FlagSetTypeCol;
        private Button m_CreateSet;
        private Button m_DeleteSet;
        private Button m_EditSet;
        private DataGridView m_TagGrid;
        private Label label6;
        private Label label7;
        private DataGridViewTextBoxColumn Tags;
        private DataGridViewTextBoxColumn SpeakerIndex;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Null until InitForDialog runs; the create and delete handlers do nothing while either
        /// reference is null.
        /// </summary>
        private IDialogPluginInterface m_Interface;
        private IDialog m_Dialog;

        public MAdvancedDialogPlayWindow()
        {
            try
            {
                InitializeComponent();
                m_Interface = null;
                m_Dialog = null;
            }
            catch (Exception)
            {
                // If InitializeComponent throws, the partly built controls are released before the
                // exception is rethrown.
                Dispose();
                throw;
            }
        }

        public void InitForDialog(IDialog dialog, IDialogPluginInterface interf)
        {
            m_Dialog = dialog;
            m_Interface = interf;

            // The references are stored before this check, and Debug.Assert only acts in debug
            // builds, so a release build goes on with nulls and skips the refill below.
            Debug.Assert(dialog != null && interf != null, "Found null pointers!");

            // Clearing first stops entries from an earlier dialog from lingering when the window
            // is reused.
            m_FlagSets.Items.Clear();
            m_ActiveSet.Text = "";
            m_FlagSetName.Text = "";

            if (dialog != null && interf != null)
            {
                //get Flagsets
                List<string> setNames = interf.GetAvailableFlagSetsForDialog(dialog);
                foreach (string setName in setNames)
                {
                    m_FlagSets.Items.Add(setName);
                }
            }
        }

        public string GetSaveDest()
        {
            // Returns the typed name only while the box is checked; otherwise it returns an empty
            // string, even if the hidden text box still holds an earlier name.
            if (m_SaveState.Checked)
            {
                return m_FlagSetName.Text;
            }

            return "";
        }

        public string ActiveSets
        {
            get
            {
                // The text of a read-only box that the Clear button empties.
                return m_ActiveSet.Text;
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MAdvancedDialogPlayWindow));
            this.m_OK = new System.Windows.Forms.Button();
            this.m_Cancel = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.m_TagGrid = new System.Windows.Forms.DataGridView();
            this.Tags = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.SpeakerIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label7 = new System.Windows.Forms.Label();
            this.m_EditSet = new System.Windows.Forms.Button();
            this.m_DeleteSet = new System.Windows.Forms.Button();
            this.m_CreateSet = new System.Windows.Forms.Button();
            this.m_SetFlags = new System.Windows.Forms.DataGridView();
            this.m_FlagSetTypeCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_FlagSetNameCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.m_FlagSetValueCol = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.m_FlagSetParameterCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.label5 = new System.Windows.Forms.Label();
            this.m_FlagSetName = new System.Windows.Forms.TextBox();
            this.m_SaveState = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.m_ClearButton = new System.Windows.Forms.Button();
            this.m_ActiveSet = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.m_FlagSets = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TagGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SetFlags)).BeginInit();
            this.SuspendLayout();
            // 
            // m_OK
            // 
            this.m_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.m_OK.Location = new System.Drawing.Point(623, 525);
            this.m_OK.Name = "m_OK";
            this.m_OK.Size = new System.Drawing.Size(75, 23);
            this.m_OK.TabIndex = 0;
            this.m_OK.Text = "Start";
            this.m_OK.UseVisualStyleBackColor = true;
			this.m_OK.Click += new System.EventHandler(m_OK_Click);
            // 
            // m_Cancel
            // 
            this.m_Cancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right))); 
            this.m_Cancel.Location = new System.Drawing.Point(704, 525);
            this.m_Cancel.Name = "m_Cancel";
            this.m_Cancel.Size = new System.Drawing.Size(75, 23);
            this.m_Cancel.TabIndex = 1;
            this.m_Cancel.Text = "Cancel";
            this.m_Cancel.UseVisualStyleBackColor = true;
			this.m_Cancel.Click += new System.EventHandler(m_Cancel_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(5, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(657, 50);
            this.label1.TabIndex = 2;
            this.label1.Text = resources.GetString("label1.Text");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.m_TagGrid);
            this.groupBox1.Controls.Add(this.label7);
            this.groupBox1.Controls.Add(this.m_EditSet);
            this.groupBox1.Controls.Add(this.m_DeleteSet);
            this.groupBox1.Controls.Add(this.m_CreateSet);
            this.groupBox1.Controls.Add(this.m_SetFlags);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.m_FlagSetName);
            this.groupBox1.Controls.Add(this.m_SaveState);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.m_ClearButton);
            this.groupBox1.Controls.Add(this.m_ActiveSet);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.m_FlagSets);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Location = new System.Drawing.Point(3, 66);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(776, 453);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Flag Sets";
            // 
            // m_TagGrid
            // 
            this.m_TagGrid.AllowUserToAddRows = false;
            this.m_TagGrid.AllowUserToDeleteRows = false;
            this.m_TagGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_TagGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Tags,
            this.SpeakerIndex});
            this.m_TagGrid.Location = new System.Drawing.Point(335, 202);
            this.m_TagGrid.Name = "m_TagGrid";
            this.m_TagGrid.Size = new System.Drawing.Size(435, 132);
            this.m_TagGrid.TabIndex = 15;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(332, 185);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(77, 13);
            this.label7.TabIndex = 14;
            this.label7.Text = "Speaker Tags:";
            // 
            // m_EditSet
            // 
            this.m_EditSet.Enabled = false;
            this.m_EditSet.Location = new System.Drawing.Point(149, 349);
            this.m_EditSet.Name = "m_EditSet";
            this.m_EditSet.Size = new System.Drawing.Size(75, 23);
            this.m_EditSet.TabIndex = 13;
            this.m_EditSet.Text = "Edit";
            this.m_EditSet.UseVisualStyleBackColor = true;
            this.m_EditSet.Click += new System.EventHandler(this.m_EditSet_Click);
            // 
            // m_DeleteSet
            // 
            this.m_DeleteSet.Enabled = false;
            this.m_DeleteSet.Location = new System.Drawing.Point(230, 349);
            this.m_DeleteSet.Name = "m_DeleteSet";
            this.m_DeleteSet.Size = new System.Drawing.Size(75, 23);
            this.m_DeleteSet.TabIndex = 12;
            this.m_DeleteSet.Text = "Delete";
            this.m_DeleteSet.UseVisualStyleBackColor = true;
            this.m_DeleteSet.Click += new System.EventHandler(this.m_DeleteSet_Click);
            // 
            // m_CreateSet
            // 
            this.m_CreateSet.Location = new System.Drawing.Point(9, 349);
            this.m_CreateSet.Name = "m_CreateSet";
            this.m_CreateSet.Size = new System.Drawing.Size(75, 23);
            this.m_CreateSet.TabIndex = 11;
            this.m_CreateSet.Text = "Create";
            this.m_CreateSet.UseVisualStyleBackColor = true;
            this.m_CreateSet.Click += new System.EventHandler(this.m_CreateSet_Click);
            // 
            // m_SetFlags
            // 
            this.m_SetFlags.AllowUserToAddRows = false;
            this.m_SetFlags.AllowUserToDeleteRows = false;
            this.m_SetFlags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_SetFlags.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_SetFlags.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.m_FlagSetTypeCol,
            this.m_FlagSetNameCol,
            this.m_FlagSetValueCol,
            this.m_FlagSetParameterCol});
            this.m_SetFlags.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.m_SetFlags.Location = new System.Drawing.Point(335, 44);
            this.m_SetFlags.Name = "m_SetFlags";
            this.m_SetFlags.ReadOnly = true;
            this.m_SetFlags.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.m_SetFlags.Size = new System.Drawing.Size(435, 138);
            this.m_SetFlags.TabIndex = 10;
            // 
            // m_FlagSetTypeCol
            // 
            this.m_FlagSetTypeCol.HeaderText = "Type";
            this.m_FlagSetTypeCol.Name = "m_FlagSetTypeCol";
            this.m_FlagSetTypeCol.ReadOnly = true;
            // 
            // m_FlagSetNameCol
            // 
            this.m_FlagSetNameCol.HeaderText = "Name";
            this.m_FlagSetNameCol.Name = "m_FlagSetNameCol";
            this.m_FlagSetNameCol.ReadOnly = true;
            this.m_FlagSetNameCol.Width = 120;
            // 
            // m_FlagSetValueCol
            // 
            this.m_FlagSetValueCol.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.DisplayedCells;
            this.m_FlagSetValueCol.HeaderText = "Value";
            this.m_FlagSetValueCol.Name = "m_FlagSetValueCol";
            this.m_FlagSetValueCol.ReadOnly = true;
            this.m_FlagSetValueCol.Width = 40;
            // 
            // m_FlagSetParameterCol
            // 
            this.m_FlagSetParameterCol.HeaderText = "Parameter";
            this.m_FlagSetParameterCol.Name = "m_FlagSetParameterCol";
            this.m_FlagSetParameterCol.ReadOnly = true;
            this.m_FlagSetParameterCol.Width = 120;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(332, 27);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(54, 13);
            this.label5.TabIndex = 9;
            this.label5.Text = "Set Flags:";
            // 
            // m_FlagSetName
            // 
            this.m_FlagSetName.Location = new System.Drawing.Point(124, 420);
            this.m_FlagSetName.Name = "m_FlagSetName";
            this.m_FlagSetName.Size = new System.Drawing.Size(100, 20);
            this.m_FlagSetName.TabIndex = 8;
            this.m_FlagSetName.Visible = false;
            // 
            // m_SaveState
            // 
            this.m_SaveState.AutoSize = true;
            this.m_SaveState.Location = new System.Drawing.Point(103, 423);
            this.m_SaveState.Name = "m_SaveState";
            this.m_SaveState.Size = new System.Drawing.Size(15, 14);
            this.m_SaveState.TabIndex = 7;
            this.m_SaveState.UseVisualStyleBackColor = true;
            this.m_SaveState.Click += new System.EventHandler(this.m_SaveState_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 423);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(89, 13);
            this.label4.TabIndex = 6;
            this.label4.Text = "Save state to file:";
            // 
            // m_ClearButton
            // 
            this.m_ClearButton.Location = new System.Drawing.Point(230, 384);
            this.m_ClearButton.Name = "m_ClearButton";
            this.m_ClearButton.Size = new System.Drawing.Size(75, 23);
            this.m_ClearButton.TabIndex = 5;
            this.m_ClearButton.Text = "Clear";
            this.m_ClearButton.UseVisualStyleBackColor = true;
            this.m_ClearButton.Click += new System.EventHandler(this.m_ClearButton_Click);
            // 
            // m_ActiveSet
            // 
            this.m_ActiveSet.Location = new System.Drawing.Point(72, 386);
            this.m_ActiveSet.Name = "m_ActiveSet";
            this.m_ActiveSet.ReadOnly = true;
            this.m_ActiveSet.Size = new System.Drawing.Size(152, 20);
            this.m_ActiveSet.TabIndex = 3;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 389);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(64, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Active Sets:";
            // 
            // m_FlagSets
            // 
            this.m_FlagSets.FormattingEnabled = true;
            this.m_FlagSets.Location = new System.Drawing.Point(9, 44);
            this.m_FlagSets.Name = "m_FlagSets";
            this.m_FlagSets.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
            this.m_FlagSets.Size = new System.Drawing.Size(295, 290);
            this.m_FlagSets.Sorted = true;
            this.m_FlagSets.TabIndex = 1;
            this.m_FlagSets.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Available Sets:";
            // 
            // Tags
            // 
            this.Tags.HeaderText = "Tags";
            this.Tags.Name = "Tags";
            this.Tags.ReadOnly = true;
            // 
            // SpeakerIndex
            // 
            this.SpeakerIndex.HeaderText = "Speaker";
            this.SpeakerIndex.Name = "SpeakerIndex";
            this.SpeakerIndex.ReadOnly = true;
            // 
            // MAdvancedDialogPlayWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(786, 560);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.m_Cancel);
            this.Controls.Add(this.m_OK);
            this.Name = "MAdvancedDialogPlayWindow";
            this.Text = "Advanced Play";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_TagGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_SetFlags)).EndInit();
            this.ResumeLayout(false);

        }

        private void m_ClearButton_Click(object sender, EventArgs e)
        {
            m_ActiveSet.Text = "";
        }

        private void m_SaveState_Click(object sender, EventArgs e)
        {
            if (m_SaveState.Checked)
            {
                // Selecting the existing text before focusing means typing replaces an earlier
                // name instead of appending to it.
                m_FlagSetName.Visible = true;
                m_FlagSetName.SelectAll();
                m_FlagSetName.Focus();
            }
            else
            {
                m_FlagSetName.Visible = false;
            }
        }

        private void m_OK_Click(object sender, EventArgs e)
        {
            Debug.Assert(m_Dialog != null && m_Interface != null, "Found nullpointers!");

            // Setting DialogResult before Close makes the caller's ShowDialog return OK.
            DialogResult = DialogResult.OK;

            Close();
        }

        private void m_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;

            Close();
        }

        private void m_CreateSet_Click(object sender, EventArgs e)
        {
            if (m_Dialog != null && m_Interface != null)
            {
                MFlagsetEditor editor = new MFlagsetEditor();
                editor.SetDialog(m_Dialog);

                if (DialogResult.OK == editor.ShowDialog())
                {
                    string setName = editor.SetName;
                    // Spaces become underscores, so "night guard" is stored as "night_guard".
                    setName = setName.Replace(" ", "_");

                    List<MFlagsetEditor.FlagEntry> flagEntries = editor.FlagEntries;
                    List<MTag> tagEntries = editor.TagEntries;

                    // An edited set with no flags and no tags is discarded; it is neither listed
                    // nor saved.
                    if (flagEntries.Count != 0 || tagEntries.Count != 0)
                    {
                        //the new set should be stored then
                        m_FlagSets.Items.Add(setName);
                        m_Interface.SaveDialogVariableSet(m_Dialog, setName, flagEntries, tagEntries);

                        // The list is sorted, so the new name is placed alphabetically, and
                        // selecting it raises SelectedIndexChanged.
                        m_FlagSets.SelectedItem = setName;
                    }
                }
            }
        }

        private void m_DeleteSet_Click(object sender, EventArgs e)
        {
            // With multi-select, SelectedItem is the first selected entry, so only that one set is
            // removed.
            if (m_Dialog != null && m_Interface != null && m_FlagSets.SelectedItem != null)
            {
                //remove
                if (m_Interface.RemoveDialogVariableSet(m_Dialog, (string)m_FlagSets.SelectedItem))
                {
                    // The entry leaves the list only when the interface reports a successful
                    // removal; on failure the list is unchanged and an error box is shown.
                    m_FlagSets.Items.Remove(m_FlagSets.SelectedItem);
                }
                else
                {
                    MessageBox.Show("Error removing set: " + m_FlagSets.SelectedItem, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        private void m_EditSet_Click(object sender, EventArgs e)
        {
            string setName = (string)m_FlagSets.SelectedItem;

            FlagSetStructure structure = m_Interface.GetFlagSetForDialog(m_Dialog, setName);
            
            MFlagSet set = structure.m_FlagSet;
            List<MTag> setTags = structure.m_TagSet;

            // The editor opens only when the stored set has both a flag part and a tag part.
            if (set != null && setTags != null)
            {
                //start editor;
                MFlagsetEditor editor = new MFlagsetEditor();
                editor.Text = "Edit Flag set";

                editor.SetFlagSet(m_Dialog, setName, set, setTags);

                if (DialogResult.OK == editor.ShowDialog())
                {
                    //we want to re-set the flags into the file
                   m_FlagSets.SelectedItem = null;
                    m_Interface.SaveDialogVariableSet(m_Dialog, setName, editor.FlagEntries, editor.TagEntries);
                    m_FlagSets.SelectedItem = setName;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The guard skips disposing the container when it was never created.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
