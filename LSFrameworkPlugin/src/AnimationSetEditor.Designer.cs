namespace DortaLor
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	
	public partial class AnimationSetEditor : UserControl
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
		
		private void InitializeComponent()
		{
			this.groupBoxAnimations = new GroupBox();
			this.m_ClearSubSet = new Button();
			this.m_RemoveSubSet = new Button();
			this.m_BtnAddSubSet = new Button();
			this.m_SubSetType = new ComboBox();
			this.m_SubSetTabs = new TabControl();
			this.tabPagePeace = new TabPage();
			this.tabPageCustom = new TabPage();
			this.m_BtnOpenTransAndTextkey = new Button();
			this.m_AnimationSetType = new ComboBox();
			this.label1 = new Label();
			this.m_BtnExtractAnimationResource = new Button();
			this.m_ErrorLabel = new Label();
			this.groupBoxAnimations.SuspendLayout();
			this.m_SubSetTabs.SuspendLayout();
			this.SuspendLayout();
			this.groupBoxAnimations.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			this.groupBoxAnimations.BackColor = SystemColors.Control;
			this.groupBoxAnimations.Controls.Add(this.m_ClearSubSet);
			this.groupBoxAnimations.Controls.Add(this.m_RemoveSubSet);
			this.groupBoxAnimations.Controls.Add(this.m_BtnAddSubSet);
			this.groupBoxAnimations.Controls.Add(this.m_SubSetType);
			this.groupBoxAnimations.Controls.Add(this.m_SubSetTabs);
			this.groupBoxAnimations.Controls.Add(this.m_BtnOpenTransAndTextkey);
			this.groupBoxAnimations.Location = new Point(4, 38);
			this.groupBoxAnimations.Margin = new Padding(4);
			this.groupBoxAnimations.Name = "groupBoxAnimations";
			this.groupBoxAnimations.Padding = new Padding(4);
			this.groupBoxAnimations.Size = new Size(759, 819);
			this.groupBoxAnimations.TabIndex = 15;
			this.groupBoxAnimations.TabStop = false;
			this.groupBoxAnimations.Text = "Animation Sub Sets";
			this.m_ClearSubSet.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.m_ClearSubSet.Location = new Point(555, 747);
			this.m_ClearSubSet.Margin = new Padding(4);
			this.m_ClearSubSet.Name = "m_ClearSubSet";
			this.m_ClearSubSet.Size = new Size(94, 28);
			this.m_ClearSubSet.TabIndex = 16;
			this.m_ClearSubSet.Text = "Clear";
			this.m_ClearSubSet.UseVisualStyleBackColor = true;
			this.m_ClearSubSet.Click += new EventHandler(this.OnClearAnimationSubSet);
			this.m_RemoveSubSet.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
			this.m_RemoveSubSet.Location = new Point(657, 747);
			this.m_RemoveSubSet.Margin = new Padding(4);
			this.m_RemoveSubSet.Name = "m_RemoveSubSet";
			this.m_RemoveSubSet.Size = new Size(94, 28);
			this.m_RemoveSubSet.TabIndex = 16;
			this.m_RemoveSubSet.Text = "Remove";
			this.m_RemoveSubSet.UseVisualStyleBackColor = true;
			this.m_RemoveSubSet.Click += new EventHandler(this.OnRemoveAnimationSubSet);
			this.m_BtnAddSubSet.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.m_BtnAddSubSet.Location = new Point(8, 747);
			this.m_BtnAddSubSet.Margin = new Padding(4);
			this.m_BtnAddSubSet.Name = "m_BtnAddSubSet";
			this.m_BtnAddSubSet.Size = new Size(73, 28);
			this.m_BtnAddSubSet.TabIndex = 18;
			this.m_BtnAddSubSet.Text = "Add";
			this.m_BtnAddSubSet.UseVisualStyleBackColor = true;
			this.m_BtnAddSubSet.Click += new EventHandler(this.OnAddAnimationSubSet);
			this.m_SubSetType.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
			this.m_SubSetType.FormattingEnabled = true;
			this.m_SubSetType.Location = new Point(89, 750);
			this.m_SubSetType.Margin = new Padding(4);
			this.m_SubSetType.Name = "m_SubSetType";
			this.m_SubSetType.Size = new Size(202, 24);
			this.m_SubSetType.TabIndex = 17;
			this.m_SubSetTabs.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top);
			this.m_SubSetTabs.Controls.Add(this.tabPagePeace);
			this.m_SubSetTabs.Controls.Add(this.tabPageCustom);
			this.m_SubSetTabs.Location = new Point(8, 23);
			this.m_SubSetTabs.Margin = new Padding(4);
			this.m_SubSetTabs.Multiline = true;
			this.m_SubSetTabs.Name = "m_SubSetTabs";
			this.m_SubSetTabs.SelectedIndex = 0;
			this.m_SubSetTabs.Size = new Size(743, 719);
			this.m_SubSetTabs.TabIndex = 12;
			this.m_SubSetTabs.SelectedIndexChanged += new EventHandler(this.OnActiveSubSetChanged);
			this.tabPagePeace.Location = new Point(4, 25);
			this.tabPagePeace.Margin = new Padding(4);
			this.tabPagePeace.Name = "tabPagePeace";
			this.tabPagePeace.Padding = new Padding(4);
			this.tabPagePeace.Size = new Size(735, 690);
			this.tabPagePeace.TabIndex = 0;
			this.tabPagePeace.Text = "Default";
			this.tabPagePeace.UseVisualStyleBackColor = true;
			this.tabPageCustom.Location = new Point(4, 25);
			this.tabPageCustom.Margin = new Padding(4);
			this.tabPageCustom.Name = "tabPageCustom";
			this.tabPageCustom.Padding = new Padding(4);
			this.tabPageCustom.Size = new Size(735, 690);
			this.tabPageCustom.TabIndex = 1;
			this.tabPageCustom.Text = "Custom";
			this.tabPageCustom.UseVisualStyleBackColor = true;
			this.m_BtnOpenTransAndTextkey.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
			this.m_BtnOpenTransAndTextkey.Location = new Point(8, 783);
			this.m_BtnOpenTransAndTextkey.Margin = new Padding(4);
			this.m_BtnOpenTransAndTextkey.Name = "m_BtnOpenTransAndTextkey";
			this.m_BtnOpenTransAndTextkey.Size = new Size(743, 28);
			this.m_BtnOpenTransAndTextkey.TabIndex = 3;
			this.m_BtnOpenTransAndTextkey.Text = "Text Keys";
			this.m_BtnOpenTransAndTextkey.UseVisualStyleBackColor = true;
			this.m_BtnOpenTransAndTextkey.Click += new EventHandler(this.OnEditTextKeyClicked);
			this.m_AnimationSetType.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			this.m_AnimationSetType.FormattingEnabled = true;
			this.m_AnimationSetType.Location = new Point(649, 6);
			this.m_AnimationSetType.Margin = new Padding(4);
			this.m_AnimationSetType.Name = "m_AnimationSetType";
			this.m_AnimationSetType.Size = new Size(114, 24);
			this.m_AnimationSetType.TabIndex = 17;
			this.m_AnimationSetType.SelectedIndexChanged += new EventHandler(this.OnAnimationSetTypeChanged);
			this.label1.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
			this.label1.AutoSize = true;
			this.label1.Location = new Point(506, 9);
			this.label1.Margin = new Padding(4, 0, 4, 0);
			this.label1.Name = "label1";
			this.label1.Size = new Size(135, 17);
			this.label1.TabIndex = 16;
			this.label1.Text = "Animation Set Type:";
			this.m_BtnExtractAnimationResource.Location = new Point(4, 5);
			this.m_BtnExtractAnimationResource.Name = "m_BtnExtractAnimationResource";
			this.m_BtnExtractAnimationResource.Size = new Size(64, 26);
			this.m_BtnExtractAnimationResource.TabIndex = 18;
			this.m_BtnExtractAnimationResource.Text = "Extract";
			this.m_BtnExtractAnimationResource.UseVisualStyleBackColor = true;
			this.m_BtnExtractAnimationResource.Visible = false;
			this.m_BtnExtractAnimationResource.Click += new EventHandler(this.OnExtractAnimationSetResource);
			this.m_ErrorLabel.AutoSize = true;
			this.m_ErrorLabel.Font = new Font("Microsoft Sans Serif", 12f, FontStyle.Bold, GraphicsUnit.Point, 0);
			this.m_ErrorLabel.ForeColor = Color.FloralWhite;
			this.m_ErrorLabel.Location = new Point(74, 5);
			this.m_ErrorLabel.Name = "m_ErrorLabel";
			this.m_ErrorLabel.Size = new Size(0, 25);
			this.m_ErrorLabel.TabIndex = 19;
			this.AutoScaleDimensions = new SizeF(8f, 16f);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.BackColor = SystemColors.ControlDark;
			this.Controls.Add(this.m_ErrorLabel);
			this.Controls.Add(this.m_BtnExtractAnimationResource);
			this.Controls.Add(this.m_AnimationSetType);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.groupBoxAnimations);
			this.MinimumSize = new Size(664, 284);
			this.Name = "AnimationSetEditor";
			this.Size = new Size(767, 861);
			this.groupBoxAnimations.ResumeLayout(false);
			this.m_SubSetTabs.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		
		private GroupBox groupBoxAnimations;
		
		private Button m_RemoveSubSet;
		
		private Button m_BtnAddSubSet;
		
		private ComboBox m_SubSetType;
		
		private TabControl m_SubSetTabs;
		
		private TabPage tabPagePeace;
		
		private TabPage tabPageCustom;
		
		private Button m_BtnOpenTransAndTextkey;
		
		private ComboBox m_AnimationSetType;
		
		private Label label1;
		
		private Button m_ClearSubSet;
		
		private Button m_BtnExtractAnimationResource;
		
		private Label m_ErrorLabel;
		
		private System.ComponentModel.Container components;
	}
}
