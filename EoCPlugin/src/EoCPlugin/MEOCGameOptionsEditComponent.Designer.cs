using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EoCPlugin
{
	public partial class MEOCGameOptionsEditComponent : AlreRio.MGameOptionsEditComponent
	{

#region Controls
		private System.Windows.Forms.GroupBox m_Soundgroup;
		private System.Windows.Forms.TextBox m_SoundEvent;
		private System.Windows.Forms.Label m_SoundEventLabel;
		private System.Windows.Forms.TableLayoutPanel m_MusicInstrumentSoundEntries;
		private System.Windows.Forms.TableLayoutPanel m_MusicOrigin;
		private System.Windows.Forms.TableLayoutPanel m_AnimationEntries;
		private System.Windows.Forms.TableLayoutPanel m_LookAtEntries;
		private System.Windows.Forms.GroupBox m_AnimationGroupBox;
		private System.Windows.Forms.Panel m_LookAtsPanel;
		private System.Windows.Forms.Label m_LookatLabel;
		private System.Windows.Forms.Button m_CopyLookatCollection;
		private System.Windows.Forms.Button m_PasteLookAtCollection;
		private System.Windows.Forms.Button m_AddLookAtEntry;
		private System.Windows.Forms.Panel m_AnimationsPanel;
		private System.Windows.Forms.Button m_AddAnimation;
		private System.Windows.Forms.Button m_AnimationPaste;
		private System.Windows.Forms.Button m_AnimationCopy;
		private System.Windows.Forms.Label m_AnimationsLabel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.ComponentModel.Container components;
#endregion

		/// <summary>
		/// The node currently displayed in this view.
		/// </summary>
		protected AlreRio.MDialogNode m_SrcNode;
		
		public MEOCGameOptionsEditComponent()
		{
			try {
				//
				// The InitializeComponent() call is required for Windows Forms designer support.
				//
				InitializeComponent();
				m_SrcNode = null;
			}
			catch {
				base.Dispose(true);
				throw;
			}
		}
		
		void InitializeComponent()
		{
			this.m_Soundgroup = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.m_MusicInstrumentSoundEntries = new System.Windows.Forms.TableLayoutPanel();
			this.m_MusicOrigin = new System.Windows.Forms.TableLayoutPanel();
			this.m_SoundEvent = new System.Windows.Forms.TextBox();
			this.m_SoundEventLabel = new System.Windows.Forms.Label();
			this.m_AnimationEntries = new System.Windows.Forms.TableLayoutPanel();
			this.m_LookAtEntries = new System.Windows.Forms.TableLayoutPanel();
			this.m_AnimationGroupBox = new System.Windows.Forms.GroupBox();
			this.m_LookAtsPanel = new System.Windows.Forms.Panel();
			this.m_LookatLabel = new System.Windows.Forms.Label();
			this.m_CopyLookatCollection = new System.Windows.Forms.Button();
			this.m_PasteLookAtCollection = new System.Windows.Forms.Button();
			this.m_AddLookAtEntry = new System.Windows.Forms.Button();
			this.m_AnimationsPanel = new System.Windows.Forms.Panel();
			this.m_AddAnimation = new System.Windows.Forms.Button();
			this.m_AnimationPaste = new System.Windows.Forms.Button();
			this.m_AnimationCopy = new System.Windows.Forms.Button();
			this.m_AnimationsLabel = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.m_Soundgroup.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.m_AnimationGroupBox.SuspendLayout();
			this.m_LookAtsPanel.SuspendLayout();
			this.m_AnimationsPanel.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_Soundgroup
			// 
			this.m_Soundgroup.AutoSize = true;
			this.m_Soundgroup.Controls.Add (this.tableLayoutPanel2);
			this.m_Soundgroup.Controls.Add(this.m_SoundEvent);
			this.m_Soundgroup.Controls.Add(this.m_SoundEventLabel);
			this.m_Soundgroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_Soundgroup.Location = new System.Drawing.Point(3, 3);
			this.m_Soundgroup.MinimumSize = new System.Drawing.Size(0, 128);
			this.m_Soundgroup.Name = "m_Soundgroup";
			this.m_Soundgroup.Size = new System.Drawing.Size(484, 202);
			this.m_Soundgroup.TabIndex = 3;
			this.m_Soundgroup.TabStop = false;
			this.m_Soundgroup.Text = "Sound";
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.tableLayoutPanel2.AutoSize = true;
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel2.Controls.Add(this.m_MusicInstrumentSoundEntries, 0, 0);
			this.tableLayoutPanel2.Controls.Add(this.m_MusicOrigin, 0, 1);
			this.tableLayoutPanel2.Location = new System.Drawing.Point(9, 43);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel2.Size = new System.Drawing.Size(469, 140);
			this.tableLayoutPanel2.TabIndex = 6;
			// 
			// m_MusicInstrumentSoundEntries
			// 
			this.m_MusicInstrumentSoundEntries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right));
			this.m_MusicInstrumentSoundEntries.AutoSize = true;
			this.m_MusicInstrumentSoundEntries.ColumnCount = 1;
			this.m_MusicInstrumentSoundEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MusicInstrumentSoundEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MusicInstrumentSoundEntries.Location = new System.Drawing.Point(3, 3);
			this.m_MusicInstrumentSoundEntries.MinimumSize = new System.Drawing.Size(128, 32);
			this.m_MusicInstrumentSoundEntries.Name = "m_MusicInstrumentSoundEntries";
			this.m_MusicInstrumentSoundEntries.RowCount = 1;
			this.m_MusicInstrumentSoundEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MusicInstrumentSoundEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_MusicInstrumentSoundEntries.Size = new System.Drawing.Size(463, 32);
			this.m_MusicInstrumentSoundEntries.TabIndex = 4;
			// 
			// m_MusicOrigin
			// 
			this.m_MusicOrigin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right));
			this.m_MusicOrigin.AutoSize = true;
			this.m_MusicOrigin.ColumnCount = 1;
			this.m_MusicOrigin.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_MusicOrigin.Location = new System.Drawing.Point(3, 41);
			this.m_MusicOrigin.MinimumSize = new System.Drawing.Size(0, 32);
			this.m_MusicOrigin.Name = "m_MusicOrigin";
			this.m_MusicOrigin.RowCount = 1;
			this.m_MusicOrigin.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.m_MusicOrigin.Size = new System.Drawing.Size(463, 32);
			this.m_MusicOrigin.TabIndex = 4;
			// 			
			// m_SoundEvent
			// 
			this.m_SoundEvent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right));
			this.m_SoundEvent.Location = new System.Drawing.Point(87, 17);
			this.m_SoundEvent.Name = "m_SoundEvent";
			this.m_SoundEvent.Size = new System.Drawing.Size(391, 20);
			this.m_SoundEvent.TabIndex = 3;
			this.m_SoundEvent.TextChanged += new System.EventHandler(this.m_SoundEvent_TextChanged);
			// 
			// m_SoundEventLabel
			// 
			this.m_SoundEventLabel.AutoSize = true;
			this.m_SoundEventLabel.Location = new System.Drawing.Point(10, 20);
			this.m_SoundEventLabel.Name = "m_SoundEventLabel";
			this.m_SoundEventLabel.Size = new System.Drawing.Size(71, 13);
			this.m_SoundEventLabel.TabIndex = 0;
			this.m_SoundEventLabel.Text = "Sound event:";
			//
			// m_AnimationEntries
			// 
			this.m_AnimationEntries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
																				| System.Windows.Forms.AnchorStyles.Right));
			this.m_AnimationEntries.AutoSize = true;
			this.m_AnimationEntries.ColumnCount = 1;
			this.m_AnimationEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_AnimationEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_AnimationEntries.Location = new System.Drawing.Point(3, 35);
			this.m_AnimationEntries.Name = "m_AnimationEntries";
			this.m_AnimationEntries.RowCount = 1;
			this.m_AnimationEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_AnimationEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_AnimationEntries.Size = new System.Drawing.Size(464, 21);
			this.m_AnimationEntries.TabIndex = 4;
			// 
			// m_LookAtEntries
			// 
			this.m_LookAtEntries.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
																				| System.Windows.Forms.AnchorStyles.Right));
			this.m_LookAtEntries.AutoSize = true;
			this.m_LookAtEntries.ColumnCount = 1;
			this.m_LookAtEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LookAtEntries.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LookAtEntries.Location = new System.Drawing.Point(3, 36);
			this.m_LookAtEntries.Name = "m_LookAtEntries";
			this.m_LookAtEntries.RowCount = 1;
			this.m_LookAtEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LookAtEntries.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.m_LookAtEntries.Size = new System.Drawing.Size(464, 22);
			this.m_LookAtEntries.TabIndex = 3;
			// 
			// m_AnimationGroupBox
			// 
			this.m_AnimationGroupBox.Controls.Add(this.m_LookAtsPanel);
			this.m_AnimationGroupBox.Controls.Add(this.m_AnimationsPanel);
			this.m_AnimationGroupBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_AnimationGroupBox.Location = new System.Drawing.Point(3, 211);
			this.m_AnimationGroupBox.Name = "m_AnimationGroupBox";
			this.m_AnimationGroupBox.Size = new System.Drawing.Size(484, 241);
			this.m_AnimationGroupBox.TabIndex = 1;
			this.m_AnimationGroupBox.TabStop = false;
			this.m_AnimationGroupBox.Text = "Animation";
			// 
			// m_LookAtsPanel
			// 
			this.m_LookAtsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
																				| System.Windows.Forms.AnchorStyles.Right)));
			this.m_LookAtsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_LookAtsPanel.Controls.Add(this.m_LookatLabel);
			this.m_LookAtsPanel.Controls.Add(this.m_CopyLookatCollection);
			this.m_LookAtsPanel.Controls.Add(this.m_LookAtEntries);
			this.m_LookAtsPanel.Controls.Add(this.m_PasteLookAtCollection);
			this.m_LookAtsPanel.Controls.Add(this.m_AddLookAtEntry);
			this.m_LookAtsPanel.Location = new System.Drawing.Point(6, 19);
			this.m_LookAtsPanel.Name = "m_LookAtsPanel";
			this.m_LookAtsPanel.Size = new System.Drawing.Size(472, 89);
			this.m_LookAtsPanel.TabIndex = 9;
			// 
			// m_LookatLabel
			// 
			this.m_LookatLabel.AutoSize = true;
			this.m_LookatLabel.Location = new System.Drawing.Point(3, 5);
			this.m_LookatLabel.Name = "m_LookatLabel";
			this.m_LookatLabel.Size = new System.Drawing.Size(46, 13);
			this.m_LookatLabel.TabIndex = 2;
			this.m_LookatLabel.Text = "Look at:";
			// 
			// m_CopyLookatCollection
			// 
			this.m_CopyLookatCollection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_CopyLookatCollection.Location = new System.Drawing.Point(308, 7);
			this.m_CopyLookatCollection.Name = "m_CopyLookatCollection";
			this.m_CopyLookatCollection.Size = new System.Drawing.Size(75, 23);
			this.m_CopyLookatCollection.TabIndex = 5;
			this.m_CopyLookatCollection.Text = "Copy";
			this.m_CopyLookatCollection.UseVisualStyleBackColor = true;
			this.m_CopyLookatCollection.Click += new System.EventHandler(this.OnCopyLookatCollectionClick);
			// 
			// m_PasteLookAtCollection
			// 
			this.m_PasteLookAtCollection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_PasteLookAtCollection.Location = new System.Drawing.Point(389, 7);
			this.m_PasteLookAtCollection.Name = "m_PasteLookAtCollection";
			this.m_PasteLookAtCollection.Size = new System.Drawing.Size(75, 23);
			this.m_PasteLookAtCollection.TabIndex = 6;
			this.m_PasteLookAtCollection.Text = "Paste";
			this.m_PasteLookAtCollection.UseVisualStyleBackColor = true;
			this.m_PasteLookAtCollection.Click += new System.EventHandler(this.OnPasteLookAtCollectionClick);
			// 
			// m_AddLookAtEntry
			// 
			this.m_AddLookAtEntry.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_AddLookAtEntry.Location = new System.Drawing.Point(389, 61);
			this.m_AddLookAtEntry.Name = "m_AddLookAtEntry";
			this.m_AddLookAtEntry.Size = new System.Drawing.Size(75, 23);
			this.m_AddLookAtEntry.TabIndex = 7;
			this.m_AddLookAtEntry.Text = "Add";
			this.m_AddLookAtEntry.UseVisualStyleBackColor = true;
			this.m_AddLookAtEntry.Click += new System.EventHandler(this.m_AddLookAtEntry_Click);
			// 
			// m_AnimationsPanel
			// 
			this.m_AnimationsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
																				| System.Windows.Forms.AnchorStyles.Right));
			this.m_AnimationsPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_AnimationsPanel.Controls.Add(this.m_AnimationEntries);
			this.m_AnimationsPanel.Controls.Add(this.m_AddAnimation);
			this.m_AnimationsPanel.Controls.Add(this.m_AnimationPaste);
			this.m_AnimationsPanel.Controls.Add(this.m_AnimationCopy);
			this.m_AnimationsPanel.Controls.Add(this.m_AnimationsLabel);
			this.m_AnimationsPanel.Location = new System.Drawing.Point(6, 114);
			this.m_AnimationsPanel.Name = "m_AnimationsPanel";
			this.m_AnimationsPanel.Size = new System.Drawing.Size(472, 88);
			this.m_AnimationsPanel.TabIndex = 8;
			// 
			// m_AddAnimation
			// 
			this.m_AddAnimation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_AddAnimation.Location = new System.Drawing.Point(389, 60);
			this.m_AddAnimation.Name = "m_AddAnimation";
			this.m_AddAnimation.Size = new System.Drawing.Size(75, 23);
			this.m_AddAnimation.TabIndex = 11;
			this.m_AddAnimation.Text = "Add";
			this.m_AddAnimation.UseVisualStyleBackColor = true;
			this.m_AddAnimation.Click += new System.EventHandler(this.OnAddAnimationClicked);
			// 
			// m_AnimationPaste
			// 
			this.m_AnimationPaste.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_AnimationPaste.Location = new System.Drawing.Point(389, 6);
			this.m_AnimationPaste.Name = "m_AnimationPaste";
			this.m_AnimationPaste.Size = new System.Drawing.Size(75, 23);
			this.m_AnimationPaste.TabIndex = 10;
			this.m_AnimationPaste.Text = "Paste";
			this.m_AnimationPaste.UseVisualStyleBackColor = true;
			this.m_AnimationPaste.Click += new System.EventHandler(this.OnAnimationPasteClicked);
			// 
			// m_AnimationCopy
			// 
			this.m_AnimationCopy.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_AnimationCopy.Location = new System.Drawing.Point(308, 6);
			this.m_AnimationCopy.Name = "m_AnimationCopy";
			this.m_AnimationCopy.Size = new System.Drawing.Size(75, 23);
			this.m_AnimationCopy.TabIndex = 9;
			this.m_AnimationCopy.Text = "Copy";
			this.m_AnimationCopy.UseVisualStyleBackColor = true;
			this.m_AnimationCopy.Click += new System.EventHandler(this.OnAnimationCopyClicked);
			// 
			// m_AnimationsLabel
			// 
			this.m_AnimationsLabel.AutoSize = true;
			this.m_AnimationsLabel.Location = new System.Drawing.Point(5, 3);
			this.m_AnimationsLabel.Name = "m_AnimationsLabel";
			this.m_AnimationsLabel.Size = new System.Drawing.Size(61, 13);
			this.m_AnimationsLabel.TabIndex = 8;
			this.m_AnimationsLabel.Text = "Animations:";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.AutoScroll = true;
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel1.Controls.Add(this.m_AnimationGroupBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.m_Soundgroup, 0, 0);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 3;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(490, 674);
			this.tableLayoutPanel1.TabIndex = 5;
			// 
			// MEOCGameOptionsEditComponent
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.Name = "MEOCGameOptionsEditComponent";
			this.Size = new System.Drawing.Size(490, 674);
			this.m_Soundgroup.ResumeLayout(false);
			this.m_Soundgroup.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.m_AnimationGroupBox.ResumeLayout(false);
			this.m_LookAtsPanel.ResumeLayout(false);
			this.m_LookAtsPanel.PerformLayout();
			this.m_AnimationsPanel.ResumeLayout(false);
			this.m_AnimationsPanel.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			
		}

		public override bool ReadOnly
		{
			set
			{
				bool editable = !value;
				base.ReadOnly = value;
				m_AddLookAtEntry.Enabled = editable;
				m_AddAnimation.Enabled = editable;
				m_SoundEvent.Enabled = editable;
				m_PasteLookAtCollection.Enabled = editable;
				m_AnimationPaste.Enabled = editable;
				m_MusicInstrumentSoundEntries.Enabled = editable;
				m_MusicOrigin.Enabled = editable;
			}
		}

		protected void OnDataPropertyChanged(object sender, AlreRio.DialogPropertyChangedEventArgs e)
		{
			AlreRio.MDialogNode node = m_SrcNode;
			if (node != null
				&& sender == node.Properties.GameData) {
				if ((e.OldValue == null && e.NewValue == null)
					|| e.OldValue.Equals(e.NewValue)) {
					InitComponentForNode(m_SrcNode);
				}
			}
		}
		
#region Event handlers
		
		void m_SoundEvent_TextChanged(object sender, EventArgs e)
		{
			var node = m_SrcNode;
			if (node != null) {
				var data = node.Properties.GameData as MEoCGameData;
				if (data != null) {
					data.SoundEvent = m_SoundEvent.Text;
				}
			}
		}

		void m_AddLookAtEntry_Click(object sender, EventArgs e)
		{
			var lookPanel = new MLookAtPanel();
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var nodeProps = data.ManagedParentNode.Properties as AlreRio.MBaseDialogNodeProperties;
				if (nodeProps != null) {
					lookPanel.Speakers = nodeProps.ParentDialog.SpeakerList;
				}
			}
			
			AddLookAtEntry(lookPanel);
			SetLookAtEntries();
		}

		void AddLookAtEntry(MLookAtPanel lookPanel)
		{
			lookPanel.RemoveRequested += new EventHandler(OnLookEntryRemoved);
			lookPanel.ContentsUpdated += new EventHandler(OnLookEntryModified);
			m_LookAtEntries.Controls.Add(lookPanel, 0, m_LookAtEntries.Controls.Count);
			m_LookAtEntries.Invalidate(true);
			UpdateAnimationGroupSize();
		}

		void AddMusicInstrumentSoundEntry(MMusicInstrumentSoundPanel soundPanel)
		{
			soundPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			soundPanel.ContentsUpdated += new EventHandler(OnInstrumentsContentsUpdated);
			m_MusicInstrumentSoundEntries.Controls.Add(soundPanel, 0, m_MusicInstrumentSoundEntries.Controls.Count);
			m_MusicInstrumentSoundEntries.Invalidate(true);
		}

		void AddMusicOriginEntry(MMusicOriginSoundPanel soundPanel)
		{
			soundPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			soundPanel.ContentsUpdated += new EventHandler(OnOriginMusicContentsUpdated);
			m_MusicOrigin.Controls.Add(soundPanel, 0, m_MusicInstrumentSoundEntries.Controls.Count);
			m_MusicOrigin.Invalidate(true);
		}

		void UpdateAnimationGroupSize()
		{
			m_AnimationGroupBox.SuspendLayout();
			
			int margins;
			int heightSum;
			{
				var animMargin = m_AnimationGroupBox.Margin;
				margins = m_AnimationGroupBox.Margin.Top + animMargin.Bottom;
			}
			
			heightSum = 0;
			foreach (Control ctrl in m_LookAtsPanel.Controls) {
				heightSum += ctrl.Size.Height;
			}
			heightSum += margins * 2;
			
			m_LookAtsPanel.Size = new Size(m_LookAtsPanel.Size.Width, Math.Max(m_LookAtsPanel.MinimumSize.Height, heightSum));
			
			heightSum = 0;
			foreach (Control ctrl in m_AnimationsPanel.Controls) {
				heightSum += ctrl.Size.Height;
			}
			
			m_AnimationsPanel.Size = new Size(m_AnimationsPanel.Size.Width, Math.Max(m_AnimationsPanel.MinimumSize.Height, margins * 2 + heightSum));
			
			{
				var lookArea = m_LookAtsPanel.Bounds;
				var animVal = m_AnimationsPanel.Location;
				m_AnimationsPanel.Location = new Point(animVal.X, lookArea.Bottom + 6);
			}
			
			{
				var lookVal = m_LookAtsPanel.Location;
				var panelHeight = m_AnimationsPanel.Height + m_LookAtsPanel.Height;
				var groupHeight = lookVal.Y + panelHeight + 12;
				m_AnimationGroupBox.Size = new Size(m_AnimationGroupBox.Size.Width, Math.Max(m_AnimationGroupBox.MinimumSize.Height, groupHeight));
			}

			m_AnimationGroupBox.PerformLayout();
			m_AnimationGroupBox.ResumeLayout();
		}

		void OnLookEntryRemoved(object sender, EventArgs e)
		{
			MLookAtPanel panel = sender as MLookAtPanel;
			int index = m_LookAtEntries.Controls.IndexOf(panel);
			if (index >= 0) {
				m_LookAtEntries.Controls.RemoveAt(index);
				if (index < m_LookAtEntries.RowStyles.Count) {
					m_LookAtEntries.RowStyles.RemoveAt(index);
				}
				if (panel != null) {
					panel.Dispose();
				}
				m_LookAtEntries.Invalidate(true);
				SetLookAtEntries();
			}
			
			UpdateAnimationGroupSize();
		}

		void OnLookEntryModified(object sender, EventArgs e)
		{
			SetLookAtEntries();
		}
		
		void SetLookAtEntries()
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var speakers = new List<MLookAt>();
				foreach (MLookAtPanel panel in m_LookAtEntries.Controls) {
					var lookProps = panel.LookAt;
					speakers.Add(lookProps);
				}
				var lookCol = new MLookAtCollection();
				lookCol.Speakers = speakers;
				data.LookAtCollection = lookCol;
			}
		}

		void SetMusicInstrumentSounds()
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var sounds = new MMusicInstrumentSoundCollection();
				foreach (MMusicInstrumentSoundPanel panel in m_MusicInstrumentSoundEntries.Controls) {
					sounds.SetAt(panel.GetMusicInstrument(), panel.GetSound());
				}
				data.MusicInstrumentSounds = sounds;
			}
		}

		void SetMusicOriginSounds()
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				Control panel = m_MusicOrigin.Controls[0];
				data.MusicOriginSounds = ((MMusicOriginSoundPanel)panel).OriginSound;
			}
		}
		
		void OnPasteLookAtCollectionClick(object sender, EventArgs e)
		{
			var lookStr = Clipboard.GetText();
			var lookCol = MLookAtCollection.Parse(lookStr);
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var nodeProps = data.ManagedParentNode.Properties as AlreRio.MBaseDialogNodeProperties;
				if (nodeProps != null) {
					foreach (MLookAt look in lookCol.Speakers) {
						var lookPanel = new MLookAtPanel();
						lookPanel.Speakers = nodeProps.ParentDialog.SpeakerList;
						lookPanel.LookAt = look;
						
						AddLookAtEntry(lookPanel);
					}
				}
			}
			SetLookAtEntries();
		}

		void OnCopyLookatCollectionClick(object sender, EventArgs e)
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var lookStr = data.LookAtCollection.ToString();
				if (!String.IsNullOrEmpty(lookStr)) {
					Clipboard.SetText(lookStr);
				}
			}
		}
		
		void OnInstrumentsContentsUpdated(object sender, EventArgs e)
		{
			SetMusicInstrumentSounds();
		}
		
		void OnOriginMusicContentsUpdated(object sender, EventArgs e)
		{
			SetMusicOriginSounds();
		}
		
		void OnAnimationCopyClicked(object sender, EventArgs e)
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var animStr = data.AnimationCollection.ToString();
				if (!String.IsNullOrEmpty(animStr)) {
					Clipboard.SetText(animStr);
				}
			}
		}

		void OnAnimationPasteClicked(object sender, EventArgs e)
		{
			var animStr = Clipboard.GetText();
			var animCol = MDialogNodeAnimationCollection.Parse(animStr);
			
			if (animCol != null) {
				var data = m_SrcNode.Properties.GameData as MEoCGameData;
				if (data != null) {
					var nodeProps = data.ManagedParentNode.Properties as AlreRio.MBaseDialogNodeProperties;
					if (nodeProps != null) {
						foreach (MDialogNodeAnimation anim in animCol.Animations) {
							var animPanel = new MDialogNodeAnimationPanel();
							animPanel.Speakers = nodeProps.ParentDialog.SpeakerList;
							animPanel.Animation = anim;
							AddAnimationEntry(animPanel);
						}
					}
				}
			}
			SetAnimationEntries();
		}

		void OnAddAnimationClicked(object sender, EventArgs e)
		{
			var animPanel = new MDialogNodeAnimationPanel();
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var nodeProps = data.ManagedParentNode.Properties as AlreRio.MBaseDialogNodeProperties;
				if (nodeProps != null) {
					var speakers = new List<AlreRio.MSpeakerList>(nodeProps.ParentDialog.SpeakerList);
					animPanel.Speakers = speakers;
				}
			}
			
			AddAnimationEntry(animPanel);
			SetAnimationEntries();
		}
		
		void AddAnimationEntry(MDialogNodeAnimationPanel animationPanel)
		{
			animationPanel.RemoveRequested += new EventHandler(OnAnimationEntryRemoved);
			animationPanel.ContentsUpdated += new EventHandler(OnAnimationEntryModified);
			m_AnimationEntries.Controls.Add(animationPanel, 0, m_AnimationEntries.Controls.Count);
			m_AnimationEntries.Invalidate(true);
			UpdateAnimationGroupSize();
		}

		void SetAnimationEntries()
		{
			var data = m_SrcNode.Properties.GameData as MEoCGameData;
			if (data != null) {
				var animations = new List<MDialogNodeAnimation>();
				foreach (MDialogNodeAnimationPanel panel in m_AnimationEntries.Controls) {
					var animProps = panel.Animation;
					animations.Add(animProps);
				}
				var animCol = new MDialogNodeAnimationCollection();
				animCol.Animations = animations;
				data.AnimationCollection = animCol;
			}
		}

		void OnAnimationEntryRemoved(object sender, EventArgs e)
		{
			MDialogNodeAnimationPanel panel = sender as MDialogNodeAnimationPanel;
			int index = m_AnimationEntries.Controls.IndexOf(panel);
			if (index >= 0) {
				m_AnimationEntries.Controls.RemoveAt(index);
				if (index < m_AnimationEntries.RowStyles.Count) {
					m_AnimationEntries.RowStyles.RemoveAt(index);
				}
				if (panel != null) {
					panel.Dispose();
				}
				m_AnimationEntries.Invalidate(true);
				SetAnimationEntries();
			}
			
			UpdateAnimationGroupSize();
		}
		
		void OnAnimationEntryModified(object sender, EventArgs e)
		{
			SetAnimationEntries();
		}
		
		#endregion
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				try {
					if (components != null) {
						components.Dispose();
					}
				} finally {
					base.Dispose(true);
				}
			} else {
				base.Dispose(false);
			}
		}
	}
}
