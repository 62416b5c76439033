/*
 * Edits the condition for showing dialog text: an All/Any combo that combines the top-level rules,
 * and a top-down flow panel of MTagLogicRuleControl rows. Nested rules sit as rows directly after
 * their parent row. The Rule getter walks those rows to build an MRuleNode tree, and the setter
 * tears down all rows and rebuilds them from a tree. Rows are created only through AddDefaultRule,
 * which wires each one's add and update events back here. Changes reach the owner through
 * RuleSetChanged, and removed rows are announced through RuleDeleted.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ScintillaNET;

namespace AlreRio
{	
	/// <summary>
	/// UI Control that defines the logic to be applied to dialog text
	/// </summary>
	public class MTagLogicControl : System.Windows.Forms.UserControl
    {
        protected AlreRio.IDialog m_ParentDialog;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox m_RuleCombination;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.GroupBox m_RulesBox;
        private System.Windows.Forms.FlowLayoutPanel m_RulesPanel;
        private System.ComponentModel.IContainer components;

        // Events
        //
		public event System.EventHandler RuleDeleted;
		public event	System.EventHandler RuleSetChanged;

		public MTagLogicControl()
		{
			InitializeComponent();

			m_RuleCombination.Items.Add("All");
            m_RuleCombination.Items.Add("Any");
            // Index 0 is "All", so a new control combines its rules with All until told otherwise.
            m_RuleCombination.SelectedIndex = 0;
    
            m_ParentDialog = null;

        }

        public AlreRio.IDialog ParentDialog
        {
            set 
            { 
                m_ParentDialog = value;
                // Each assignment of ParentDialog appends or inserts another empty top-level row;
                // a null rule means "no parent".
                AddDummyRuleTo(null);
            }
            get 
            { 
                return m_ParentDialog as AlreRio.IDialog; 
            }
        }

        public int NumRules
        {
            // Counts every row, nested ones included; NumTopRules counts only rows without a
            // ParentRule.
            get { return m_RulesPanel.Controls.Count; }
        }
              
        public int NumTopRules
        {
            get 
            {
                int numRules = 0;
                foreach (MTagLogicRuleControl ctrl in m_RulesPanel.Controls)
                {
                    if (ctrl.ParentRule == null)
                    {
                        numRules++;
                    }
                }

                return numRules;
            }
        }
        
        public void AddDummyRuleTo(MTagLogicRuleControl rule) 
        {
            // IndexOf(null) gives -1, so a null rule yields index 0. On an empty panel that equals
            // Count and the row is appended; otherwise it is moved to the top. For a rule at row 2
            // of 5, the new row lands at 3, right after it.
            int index = m_RulesPanel.Controls.IndexOf(rule) + 1;

            MTagLogicRuleControl newRule = null;

            // Both branches add at the end first; SetChildIndex then moves the row into place when
            // it belongs earlier.
            if (index == m_RulesPanel.Controls.Count)
            {
                newRule = AddDefaultRule() as MTagLogicRuleControl;
            }
            else
            {
                newRule = AddDefaultRule() as MTagLogicRuleControl;
                m_RulesPanel.Controls.SetChildIndex(newRule, index);
            }

            if (null != rule)
            {
                // The link is made both ways: the new row records its parent, and the parent
                // records the new row as a kid.
                newRule.ParentRule = rule;
                rule.AddKid(newRule);
            }
          
            Invalidate();
        }

        /// <summary>
        /// Does nothing unless the rule is a row of this panel. With confirm false there is no
        /// prompt, layout suspension or RuleSetChanged, and the caller handles those, as the Rule
        /// setter does.
        /// </summary>
        public void RemoveRule(MTagLogicRuleControl rule, bool confirm)
        {
            if (m_RulesPanel.Controls.IndexOf(rule) >= 0)
            {
                if (confirm)
                {
                    // Rows still of the invalid type are removed without asking, and their removal
                    // raises no RuleSetChanged.
                    if (rule.RuleType != MTagLogicRuleControl.ERuleType.eRuleType_Invalid)
                    {
                        if (DialogResult.Yes != MessageBox.Show("Are you sure you wish to remove this rule?", 
                                                                "Confirm", MessageBoxButtons.YesNo))
                        {
                            return;
                        }
                    }
                    // Only the confirmed path suspends layout, and it is matched by the
                    // ResumeLayout below.
                    SuspendLayout();
                }

                m_RulesPanel.Controls.Remove(rule);
                // RuleDeleted is raised with the removed row as sender, before the row is asked to
                // drop its kids.
                RuleDeleted?.Invoke(rule, new EventArgs());
                rule.RemoveKids();

                if (confirm)
                {
                    Invalidate();
                    ResumeLayout();
                    if (rule.RuleType != MTagLogicRuleControl.ERuleType.eRuleType_Invalid)
                    {
                        RuleSetChanged?.Invoke(this, new EventArgs());
                    }
                }
            }
        }

        public void RefreshSpeakers()
        {
            foreach (MTagLogicRuleControl ctrl in m_RulesPanel.Controls)
            {
                ctrl.RefreshSpeakers();
            }
        }
		
		public MRuleNode Rule
		{
			get
			{
				MRuleNode root = new MRuleNode();

				// The selected item is one of the two strings added in the constructor, so this is
				// a plain string comparison.
				if (m_RuleCombination.SelectedItem.Equals("All"))
				{
					root.LeafCombiner = ERuleLeafCombiner.LEAF_ALL;
				}
				else
				{
					root.LeafCombiner = ERuleLeafCombiner.LEAF_ANY;
				}
			
				MTagLogicRuleControl ctrl;
				int count = m_RulesPanel.Controls.Count;
				// The counter jumps past each row's child rows, which the row's own Rule is
				// expected to cover. For rows [A, A1, A2, B] where A reports 2 children, i goes 0
				// then 3, so only A and B become kids of the root. This relies on a row's children
				// following it consecutively.
				for (int i = 0; i < count; )
				{
					ctrl = m_RulesPanel.Controls[i] as MTagLogicRuleControl;

					MRuleNode ruleNode = ctrl.Rule;
					root.AddKid(ruleNode);

					i += ctrl.GetNumChildRules() + 1;
				}

				return root;
            }

			set
			{
                SuspendLayout();

                // The rows are copied first because RemoveRule changes the collection being
                // walked.
                Control[] rows = new Control[m_RulesPanel.Controls.Count];
                m_RulesPanel.Controls.CopyTo(rows, 0);
                foreach (MTagLogicRuleControl ctrl in rows)
                {
                    ctrl.RemoveKids();
                    RemoveRule(ctrl, false);
                }
                // Clears anything the removal loop did not take out.
                m_RulesPanel.Controls.Clear();

                // The assert only fires in debug builds. In release, a leaf root leaves the panel
                // empty and the combo unchanged.
                Debug.Assert(value.IsLeaf == false, "Expected a non-leaf node as root!");
				if (!value.IsLeaf) 
				{		
					if (value.LeafCombiner == ERuleLeafCombiner.LEAF_ALL)
					{
						m_RuleCombination.SelectedItem = "All";
					} 
					else 
					{
						m_RuleCombination.SelectedItem = "Any";
					}

                    // A root without kids still gets one empty row to edit. Otherwise each kid
                    // becomes a top-level row, and its own Rule setter builds whatever lies
                    // beneath it.
                    if (null == value.Kids)
                    {
                        AddDefaultRule();
                    }
                    else
                    {
                        MTagLogicRuleControl ctrl;
                        foreach (MRuleNode ruleNode in value.Kids)
                        {
                            ctrl = AddDefaultRule() as MTagLogicRuleControl;
                            ctrl.Rule = ruleNode;
                        }
                    }
				}
                ResumeLayout();
			}
		}

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.label1 = new System.Windows.Forms.Label();
            this.m_RuleCombination = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_RulesBox = new System.Windows.Forms.GroupBox();
            this.m_RulesPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.m_RulesBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 7);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(82, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Show this when";
            // 
            // m_RuleCombination
            // 
            this.m_RuleCombination.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_RuleCombination.FormattingEnabled = true;
            this.m_RuleCombination.Location = new System.Drawing.Point(93, 4);
            this.m_RuleCombination.Name = "m_RuleCombination";
            this.m_RuleCombination.Size = new System.Drawing.Size(56, 21);
            this.m_RuleCombination.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(155, 7);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(149, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "of the following rules are valid:";
            // 
            // m_RulesBox
            // 
            this.m_RulesBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.m_RulesBox.Controls.Add(this.m_RulesPanel);
            this.m_RulesBox.Location = new System.Drawing.Point(3, 37);
            this.m_RulesBox.Name = "m_RulesBox";
            this.m_RulesBox.Size = new System.Drawing.Size(890, 195);
            this.m_RulesBox.TabIndex = 4;
            this.m_RulesBox.TabStop = false;
            this.m_RulesBox.Text = "Rules";
            // 
            // m_RulesPanel
            // 
            this.m_RulesPanel.AutoScroll = true;
            this.m_RulesPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_RulesPanel.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.m_RulesPanel.Location = new System.Drawing.Point(3, 16);
            this.m_RulesPanel.Name = "m_RulesPanel";
            this.m_RulesPanel.Size = new System.Drawing.Size(884, 176);
            this.m_RulesPanel.TabIndex = 0;
            this.m_RulesPanel.WrapContents = false;
            // 
            // MTagLogicControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.Controls.Add(this.m_RulesBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.m_RuleCombination);
            this.Controls.Add(this.label1);
            this.Name = "MTagLogicControl";
            this.Size = new System.Drawing.Size(896, 235);
            this.m_RulesBox.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Private Methods

        private Control AddDefaultRule()
        {
            MTagLogicRuleControl ctrl = new AlreRio.MTagLogicRuleControl();
            // Each row gets a back-reference to this control and has its add and update events
            // routed here; no row is added any other way.
            ctrl.ParentLogicControl = this;
            ctrl.RuleAddRequested += new System.EventHandler(OnRuleAddRequested);
            ctrl.RuleUpdated += new System.EventHandler(OnRuleUpdated);

            m_RulesPanel.Controls.Add(ctrl);
            
            return ctrl;
        }

        #endregion

        #region Event Handling

        private void OnRuleAddRequested(Object sender, EventArgs e)
        {
            MTagLogicRuleControl newRule = null;

            // The new row goes after the sender's whole block of child rows. A sender at row 1
            // with 2 children gives position 4, and with no children the position is index + 1.
            int index = m_RulesPanel.Controls.IndexOf(sender as Control);
            int oldIndex;

            if ((sender as MTagLogicRuleControl).GetNumChildRules() > 0)
            {
                oldIndex = (sender as MTagLogicRuleControl).GetNumChildRules() + index + 1;
            }
            else
            {
                oldIndex = index + 1;
            }

            if (oldIndex == m_RulesPanel.Controls.Count)
            {
                newRule = AddDefaultRule() as MTagLogicRuleControl;
            }
            else
            {
                newRule = AddDefaultRule() as MTagLogicRuleControl;
                m_RulesPanel.Controls.SetChildIndex(newRule, oldIndex);
            }

            // When the sender is nested, the new row is registered as another kid of the same
            // parent, making it a sibling.
            if ((sender as MTagLogicRuleControl).ParentRule != null)
            {
                (sender as MTagLogicRuleControl).ParentRule.AddKid(newRule);
            }

            Invalidate();
            // Unlike AddDummyRuleTo, a user-requested add always notifies listeners.
            RuleSetChanged?.Invoke(this, new EventArgs());
        }

        private void OnRuleUpdated(Object sender, EventArgs e)
        {
            RuleSetChanged?.Invoke(this, new EventArgs());
        }
        #endregion
    }
}
