/*
 * A dialog for picking an object ID by type, then level, then display name. The radio buttons
 * choose the type, and the constructor and each type change call LoadTemplateList; choosing a
 * level fills TriggerBox from m_Objects, and choosing a name stores its ID in m_TriggerID, read
 * through TriggerID. SetParams and the TriggerID setter go the other way, finding the level and
 * name for a given ID. Apply closes with DialogResult.OK and Cancel with DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
    public partial class TriggerSelectForm : Form
    {
        protected Button btn_OK;
        protected Button button1;
        /// <summary>
        /// Chosen object ID; it is null after a type change until a name is picked or an ID is set.
        /// </summary>
        private string m_TriggerID;
        private IContainer components = null;
        private ComboBox LevelSelect;
        private ListBox TriggerBox;
        private GroupBox groupBox1;
        private RadioButton radio_Trigger;
        private RadioButton radio_Item;
        private RadioButton radio_Character;
        /// <summary>
        /// Maps each level name to its display names, and each display name to an object ID.
        /// </summary>
        private readonly Dictionary<string, NameValueCollection> m_Objects = new Dictionary<string, NameValueCollection>();
        /// <summary>
        /// The controls are created before LoadTemplateList runs.
        /// </summary>
        public TriggerSelectForm()
        {
            InitializeComponent();
            LoadTemplateList();
        }
        public string TriggerID
        {
            get
            {
                return this.m_TriggerID;
            }
            // Setting the ID also selects the matching level and list entry when the ID is found.
            set
            {
                // The field is stored first, so an ID that matches no entry is still returned by
                // the getter.
                this.m_TriggerID = value;
                this.SelectTrigger(value);
            }
        }
        /// <summary>
        /// Character is tested first, then Item; any other state, including no radio checked,
        /// yields Trigger.
        /// </summary>
        public TeleportTargetType GetTargetType()
        {
            if (radio_Character.Checked)
                return TeleportTargetType.Character;
            if (radio_Item.Checked)
                return TeleportTargetType.Item;
            return TeleportTargetType.Trigger;
        }

        /// <summary>
        /// The radio button is set before the ID. Checking a radio button clears the list and
        /// reloads it, so the ID is selected after the list for that type is loaded.
        /// </summary>
        public void SetParams(string target, TeleportTargetType type)
        {
            // A type outside these three cases leaves the radio buttons unchanged, but the ID is
            // still applied.
            switch (type)
            {
                case TeleportTargetType.Character:
                    radio_Character.Checked = true;
                    break;
                case TeleportTargetType.Item:
                    radio_Item.Checked = true;
                    break;
                case TeleportTargetType.Trigger:
                    radio_Trigger.Checked = true;
                    break;
            }
            TriggerID = target;
        }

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
        /// <summary>
        /// Compares values by position. If an ID appears in several levels, the last match wins,
        /// and selections on a miss are left as they were.
        /// </summary>
        protected void SelectTrigger(string id)
        {
            foreach (KeyValuePair<string, NameValueCollection> kv in m_Objects)
            {
                NameValueCollection vals = kv.Value;
                // vals[i] is the value at position i; a name stored with two IDs gives them joined
                // by a comma, so it never equals a single ID.
                for (int i = 0; i < vals.AllKeys.Length; i++)
                {
                    if (vals[i].Equals(id))
                    {
                        // Setting the level fires LevelSelect_SelectedIndexChanged, which refills
                        // TriggerBox, so the name looked up on the next line is already in the
                        // list. A level missing from the combo box gives -1, which clears the
                        // selection.
                        this.LevelSelect.SelectedIndex = this.LevelSelect.Items.IndexOf(kv.Key);
                        this.TriggerBox.SelectedIndex = TriggerBox.Items.IndexOf(vals.AllKeys[i]);
                    }
                }
            }
        }

        private void InitializeComponent()
        {
            this.btn_OK = new System.Windows.Forms.Button();
            this.button1 = new System.Windows.Forms.Button();
            this.LevelSelect = new System.Windows.Forms.ComboBox();
            this.TriggerBox = new System.Windows.Forms.ListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radio_Trigger = new System.Windows.Forms.RadioButton();
            this.radio_Item = new System.Windows.Forms.RadioButton();
            this.radio_Character = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btn_OK
            // 
            this.btn_OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btn_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btn_OK.Location = new System.Drawing.Point(13, 295);
            this.btn_OK.Name = "btn_OK";
            this.btn_OK.Size = new System.Drawing.Size(75, 23);
            this.btn_OK.TabIndex = 1;
            this.btn_OK.Text = "Apply";
            this.btn_OK.UseVisualStyleBackColor = true;
            // 
            // button1
            // 
            this.button1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.button1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button1.Location = new System.Drawing.Point(94, 295);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(75, 23);
            this.button1.TabIndex = 2;
            this.button1.Text = "Cancel";
            this.button1.UseVisualStyleBackColor = true;
            // 
            // LevelSelect
            // 
            this.LevelSelect.FormattingEnabled = true;
            this.LevelSelect.Location = new System.Drawing.Point(12, 64);
            this.LevelSelect.Name = "LevelSelect";
            this.LevelSelect.Size = new System.Drawing.Size(248, 21);
            this.LevelSelect.TabIndex = 8;
            this.LevelSelect.SelectedIndexChanged += new System.EventHandler(this.LevelSelect_SelectedIndexChanged);
            // 
            // TriggerBox
            // 
            this.TriggerBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TriggerBox.FormattingEnabled = true;
            this.TriggerBox.Location = new System.Drawing.Point(12, 91);
            this.TriggerBox.Name = "TriggerBox";
            this.TriggerBox.Size = new System.Drawing.Size(248, 186);
            this.TriggerBox.Sorted = true;
            this.TriggerBox.TabIndex = 7;
            this.TriggerBox.SelectedIndexChanged += new System.EventHandler(this.TriggerBox_SelectedIndexChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radio_Trigger);
            this.groupBox1.Controls.Add(this.radio_Item);
            this.groupBox1.Controls.Add(this.radio_Character);
            this.groupBox1.Location = new System.Drawing.Point(13, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 45);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Type";
            // 
            // radio_Trigger
            // 
            this.radio_Trigger.AutoSize = true;
            this.radio_Trigger.Checked = true;
            this.radio_Trigger.Location = new System.Drawing.Point(132, 20);
            this.radio_Trigger.Name = "radio_Trigger";
            this.radio_Trigger.Size = new System.Drawing.Size(58, 17);
            this.radio_Trigger.TabIndex = 0;
            this.radio_Trigger.TabStop = true;
            this.radio_Trigger.Text = "Trigger";
            this.radio_Trigger.UseVisualStyleBackColor = true;
            this.radio_Trigger.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radio_Item
            // 
            this.radio_Item.AutoSize = true;
            this.radio_Item.Location = new System.Drawing.Point(81, 20);
            this.radio_Item.Name = "radio_Item";
            this.radio_Item.Size = new System.Drawing.Size(45, 17);
            this.radio_Item.TabIndex = 0;
            this.radio_Item.Text = "Item";
            this.radio_Item.UseVisualStyleBackColor = true;
            this.radio_Item.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // radio_Character
            // 
            this.radio_Character.AutoSize = true;
            this.radio_Character.Location = new System.Drawing.Point(7, 20);
            this.radio_Character.Name = "radio_Character";
            this.radio_Character.Size = new System.Drawing.Size(71, 17);
            this.radio_Character.TabIndex = 0;
            this.radio_Character.Text = "Character";
            this.radio_Character.UseVisualStyleBackColor = true;
            this.radio_Character.CheckedChanged += new System.EventHandler(this.radio_CheckedChanged);
            // 
            // TriggerSelectForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(272, 330);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.LevelSelect);
            this.Controls.Add(this.TriggerBox);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.btn_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "TriggerSelectForm";
            this.Text = "Select Global object...";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Fills the list with the display names for the chosen level. An unknown level leaves the
        /// list empty.
        /// </summary>
        private void LevelSelect_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.TriggerBox.Items.Clear();
            string l = (string)LevelSelect.SelectedItem;
            if (m_Objects.ContainsKey(l))
            {
                foreach (string trigger in m_Objects[l].Keys)
                {
                    this.TriggerBox.Items.Add(trigger);
                }
            }
        }

        /// <summary>
        /// Looks up the ID for the chosen name. With nothing selected, the stored ID is kept.
        /// </summary>
        private void TriggerBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string l = (string)LevelSelect.SelectedItem;
            if (m_Objects.ContainsKey(l) && TriggerBox.SelectedItem != null)
            {
                // Get joins several values under one name with commas, so a duplicated name yields
                // "id1,id2".
                this.m_TriggerID = m_Objects[l].Get((string)TriggerBox.SelectedItem);
            }
        }

        /// <summary>
        /// Fires for both the radio being unchecked and the one being checked, so one switch of
        /// type reloads the list twice.
        /// </summary>
        private void radio_CheckedChanged(object sender, EventArgs e)
        {
            // The ID is cleared because an ID from the old type's list does not belong to the new
            // one.
            this.m_TriggerID = null;
            this.TriggerBox.Items.Clear();
            LoadTemplateList();
        }
    }
}
