/*
 * One tagged-text block in a dialog editor. A header panel holds an index label and a remove
 * button, above an MTagLogicControl for the conditions and an MMultilineTextEditPanel for the text
 * lines. TaggedText converts between an MTaggedText and those two editors. InitForDialog binds the
 * block to a dialog, and the block then relays the editors' change events as RulesChanged and
 * TextLinesChanged. A mouse press on the block or its header starts a drag of the whole block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace AlreRio
{
    public class MTaggedTextControl : UserControl
    {
        protected AlreRio.IDialog m_ParentDialog;
        private System.Windows.Forms.Button m_Remove;
        private MTagLogicControl m_TagLogic;
        private MMultilineTextEditPanel m_TagTexts;
        private System.Windows.Forms.Label m_Index;
        private System.Windows.Forms.Panel panel1;
        private System.ComponentModel.Container components;

        // Creator
        //
        public MTaggedTextControl()
        {
            InitializeComponent();
            
            m_ParentDialog = null;
            
            MouseDown += new MouseEventHandler(OnMouseDown);
            // The header panel gets the same handler because it covers the top of the block and
            // would otherwise swallow those presses.
            panel1.MouseDown += new MouseEventHandler(OnMouseDown);
        }

        #region Public Members
        /// <summary>
        /// Meant to be called once before use. Each call adds another empty rule row through the
        /// ParentDialog setter and subscribes the change handlers again.
        /// </summary>
        public void InitForDialog(AlreRio.IDialog d)
        {
            m_ParentDialog = d;
            m_TagLogic.ParentDialog = d;

            m_TagLogic.RuleSetChanged += new System.EventHandler(OnRuleSetChanged);
            m_TagTexts.TextsUpdated += new System.EventHandler(OnTextsChanged);
            // Passes whatever the dialog's AddColorTags returns to the text panel.
            m_TagTexts.AddColorTags(d.AddColorTags());
        }

        // Events
        //
        public event System.EventHandler RulesChanged;
        public event System.EventHandler TextLinesChanged;


        public MTaggedText TaggedText
        {
            get
            {
                // Each read builds a new MTaggedText from the editors' current state.
                MTaggedText tt = new MTaggedText();
                tt.Rule = m_TagLogic.Rule;
                tt.TextLines = m_TagTexts.TextLines;

                return tt;
            }
            set
            {
                // Assigning the rule rebuilds every rule row in the logic control.
                m_TagLogic.Rule = value.Rule;
                m_TagTexts.TextLines = value.TextLines;
            }
        }

        public int TextIndex
        {
            // The number is shown with a trailing dot, for example 3 becomes "3.".
            set { m_Index.Text = value + "."; }
        }
        
        public void RefreshSpeakers()
        {
            m_TagLogic.RefreshSpeakers();
        }

        #endregion

        #region Disposal
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Remove = new System.Windows.Forms.Button();
            this.m_TagLogic = new AlreRio.MTagLogicControl();
            this.m_TagTexts = new AlreRio.MMultilineTextEditPanel();
            this.m_Index = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_Remove
            // 
            this.m_Remove.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_Remove.FlatAppearance.BorderSize = 0;
            this.m_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_Remove.Font = new System.Drawing.Font("Microsoft Sans Serif", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Remove.Location = new System.Drawing.Point(758, 0);
            this.m_Remove.Name = "m_Remove";
            this.m_Remove.Size = new System.Drawing.Size(18, 18);
            this.m_Remove.TabIndex = 0;
            this.m_Remove.Text = "X";
            this.m_Remove.UseVisualStyleBackColor = true;
            this.m_Remove.Click += new System.EventHandler(this.m_Remove_Click);
            // 
            // m_TagLogic
            // 
            this.m_TagLogic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TagLogic.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_TagLogic.Location = new System.Drawing.Point(3, 27);
            this.m_TagLogic.Name = "m_TagLogic";
            this.m_TagLogic.Size = new System.Drawing.Size(784, 270);
            this.m_TagLogic.TabIndex = 1;
            // 
            // m_TagTexts
            // 
            this.m_TagTexts.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_TagTexts.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.m_TagTexts.Location = new System.Drawing.Point(3, 300);
            this.m_TagTexts.Name = "m_TagTexts";
            this.m_TagTexts.Size = new System.Drawing.Size(784, 330);
            this.m_TagTexts.TabIndex = 1;
            // 
            // m_Index
            // 
            this.m_Index.AutoSize = true;
            this.m_Index.Location = new System.Drawing.Point(3, 2);
            this.m_Index.Name = "m_Index";
            this.m_Index.Size = new System.Drawing.Size(35, 13);
            this.m_Index.TabIndex = 2;
            this.m_Index.Text = "label1";
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ActiveCaption;
            this.panel1.Controls.Add(this.m_Index);
            this.panel1.Controls.Add(this.m_Remove);
            this.panel1.Location = new System.Drawing.Point(6, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(779, 18);
            this.panel1.TabIndex = 3;
            // 
            // MTaggedTextControl
            // 
            this.BackColor = System.Drawing.SystemColors.Control;
            this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.Controls.Add(this.m_TagLogic);
            this.Controls.Add(this.m_TagTexts);
            this.Controls.Add(this.panel1);
            this.Name = "MTaggedTextControl";
            this.Size = new System.Drawing.Size(788, 700);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private void m_Remove_Click(object sender, EventArgs e)
        {
            // Only a Yes answer removes the block. The two editors are disposed, then the block
            // detaches itself from its parent. Nothing happens when there is no parent, and no
            // event tells the owner.
            if (MessageBox.Show("Are you sure you wish to remove this text block?", "Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                Control parent = Parent;
                if (parent != null)
                {

                    if (m_TagLogic != null) { m_TagLogic.Dispose(); }
                    if (m_TagTexts != null) { m_TagTexts.Dispose(); }
 
                    parent.Controls.Remove(this);
                }
            }
        }


        #region Event Handling
        private void OnRuleSetChanged(Object sender, EventArgs e)
        {
            RulesChanged?.Invoke(this, new EventArgs());
        }

        private void OnTextsChanged(Object sender, EventArgs e)
        {
            TextLinesChanged?.Invoke(this, new EventArgs());
        }

        private void OnMouseDown(Object sender, MouseEventArgs e)
        {
            // Any mouse button starts the drag, with this control as the dragged data and both
            // move and copy allowed. DoDragDrop returns only when the drag ends.
            ParentForm.DoDragDrop(this, DragDropEffects.Move | DragDropEffects.Copy);
        }
        #endregion
    }
}
