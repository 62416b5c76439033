/*
 * Editor row for one speaker animation: a speaker drop-down, an animation text box and a Delete
 * button, laid out in a three-column table. Callers fill Speakers first, then read or write
 * Animation. Editing either field raises ContentsUpdated, and the button raises RemoveRequested,
 * so the owner must update or remove the row itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using AlreRio;

namespace EoCPlugin
{
    public class MDialogNodeAnimationPanel : UserControl
    {
        private System.Windows.Forms.ComboBox m_Speakers;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TextBox m_Animation;
        private System.Windows.Forms.Button m_Remove;

        private System.ComponentModel.Container components = null;

        public event EventHandler RemoveRequested;
        public event EventHandler ContentsUpdated;

        /// <summary>
        /// If layout setup throws, the partly built control is disposed before the exception is
        /// rethrown.
        /// </summary>
        public MDialogNodeAnimationPanel()
        {
            try
            {

                this.InitializeComponent();
            }
            catch
            {
                this.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Write-only. It replaces every item, so any earlier selection is lost; set it before
        /// Animation. A null list throws in the foreach.
        /// </summary>
        public List<MSpeakerList> Speakers
        {
            set
            {
                this.SuspendLayout();
                m_Speakers.Items.Clear();

                foreach (MSpeakerList speaker in value)
                {
                    m_Speakers.Items.Add(speaker);
                }
                this.ResumeLayout();
            }
        }

        public MDialogNodeAnimation Animation
        {
            // Speaker is -1 when nothing is selected. Otherwise it is the selected item's slot
            // index, not its position in the drop-down.
            get
            {
                MDialogNodeAnimation animation = new MDialogNodeAnimation();


                animation.Speaker = -1;
                if (m_Speakers.SelectedItem != null)
                {
                    MSpeakerList selectedItem = (MSpeakerList)m_Speakers.SelectedItem;
                    animation.Speaker = selectedItem.m_SpeakerSlotIndex;
                }

                animation.Animation = m_Animation.Text;

                return animation;
            }
            // Speaker is used as a drop-down position, while the getter returns the item's slot
            // index, so the two agree only when items are ordered by slot index. With three items,
            // Speaker 2 selects the third item, and 3 or more selects nothing. Changing either
            // control here can raise ContentsUpdated.
            set
            {
                if (m_Speakers.Items.Count > value.Speaker)
                {
                    m_Speakers.SelectedIndex = value.Speaker;
                }
                else
                {
                    m_Speakers.SelectedIndex = -1;
                }
                
                m_Animation.Text = value.Animation;
            }
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.m_Speakers = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.m_Animation = new System.Windows.Forms.TextBox();
            this.m_Remove = new System.Windows.Forms.Button();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();

            // 
            // m_Speakers
            // 
            this.m_Speakers.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.m_Speakers.FormattingEnabled = true;
            this.m_Speakers.Location = new System.Drawing.Point(3, 5);
            this.m_Speakers.Name = "m_Speakers";
            this.m_Speakers.Size = new System.Drawing.Size(247, 21);
            this.m_Speakers.TabIndex = 0;
            this.m_Speakers.SelectedIndexChanged += new System.EventHandler(this.OnSpeakerSelectedIndexChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right;
            this.tableLayoutPanel1.ColumnCount = 3;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 63F));
            this.tableLayoutPanel1.Controls.Add(this.m_Speakers, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Animation, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.m_Remove, 2, 0);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 1;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(569, 31);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // m_Animation
            // 
            this.m_Animation.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.m_Animation.Location = new System.Drawing.Point(256, 5);
            this.m_Animation.Name = "m_Animation";
            this.m_Animation.Size = new System.Drawing.Size(247, 20);
            this.m_Animation.TabIndex = 1;
            this.m_Animation.TextChanged += new System.EventHandler(this.OnAnimationTextChanged);
            // 
            // m_Remove
            // 
            this.m_Remove.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom) 
                | AnchorStyles.Left) 
                | AnchorStyles.Right;
            this.m_Remove.Location = new System.Drawing.Point(509, 3);
            this.m_Remove.Name = "m_Remove";
            this.m_Remove.Size = new System.Drawing.Size(57, 25);
            this.m_Remove.TabIndex = 2;
            this.m_Remove.Text = "Delete";
            this.m_Remove.UseVisualStyleBackColor = true;
            this.m_Remove.Click += new System.EventHandler(this.OnRemoveClicked);
            // 
            // MDialogNodeAnimationPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "MDialogNodeAnimationPanel";
            this.Size = new System.Drawing.Size(575, 37);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion


        /// <summary>
        /// InitializeComponent never creates components, so it stays null here. The finally still
        /// runs base disposal if disposing components throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }

                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// The handler is copied to a local before the null check, so an unsubscribe between the
        /// check and the call cannot leave a null delegate.
        /// </summary>
        private void OnRemoveClicked(object sender, System.EventArgs e)
        {
            EventHandler handler = this.RemoveRequested;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// A speaker change and a text change (below) both report through the same ContentsUpdated
        /// event.
        /// </summary>
        private void OnSpeakerSelectedIndexChanged(object sender, System.EventArgs e)
        {
            EventHandler handler = this.ContentsUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void OnAnimationTextChanged(object sender, System.EventArgs e)
        {
            EventHandler handler = this.ContentsUpdated;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
