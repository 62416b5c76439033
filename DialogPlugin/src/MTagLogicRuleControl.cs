/*
 * Edits one node of a tag rule tree as a row of controls, where a type combo picks an empty rule,
 * a leaf rule (Has All, Has Any, Has None) or a group rule (And All, And Any). Leaf rows show a
 * speaker combo and a panel of removable tag labels, while group rows own child rule controls in
 * m_Kids, indented by nesting level. The Rule property turns the row and its descendants into
 * MRuleLeaf or MRuleNode objects, and assigning it rebuilds the rows. ParentLogicControl must be
 * set before a group rule is chosen or assigned, because it supplies speakers, dummy child rows,
 * removal and the events that drive the delete button. Edits raise RuleUpdated.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace AlreRio
{
	public class MTagLogicRuleControl : UserControl
	{
		private System.ComponentModel.IContainer components;
		
		public MTagLogicRuleControl()
		{
			m_Kids = new List<MTagLogicRuleControl>();

			try
			{
				InitializeComponent();

				// The item order must match ERuleType, because RuleType casts SelectedIndex
				// straight to the enum, so the empty entry at index 0 is eRuleType_Invalid.
				m_RuleType.Items.Add("");
				m_RuleType.Items.Add("Has All");
				m_RuleType.Items.Add("Has Any");
				m_RuleType.Items.Add("Has None");
				m_RuleType.Items.Add("And All");
				m_RuleType.Items.Add("And Any");

				m_ParentLogicControl = null;
				m_ParentRule		= null;
				m_NestingLevel		= 0;
				m_RemovingKids		= false;

				this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			}
			catch
			{
				// Disposes the partly built control before the exception is rethrown.
				base.Dispose( true );
				throw;
			}
		}

		/// <summary>
		/// Controls that are not MTagLabel are ignored; a removed label is disposed, and the change
		/// is reported through RuleUpdated.
		/// </summary>
		public void RemoveTag( Control ctrl )
		{
			MTagLabel Tag = ctrl as MTagLabel;

			if ( Tag != null )
			{
				m_TagPanel.Controls.Remove( Tag );
				Tag.Dispose();

				RuleUpdated?.Invoke( this, new EventArgs() );
			}
		}

		public enum ERuleType
		{
			eRuleType_Invalid	= 0,
			eRuleType_HasAll	= 1,
			eRuleType_HasAny	= 2,
			eRuleType_HasNone	= 3,
			eRuleType_And		= 4,
			eRuleType_Any		= 5
		};

		public ERuleType RuleType
		{
			get
			{
				// With nothing selected this casts -1, a value that no ERuleType member names.
				return (ERuleType)m_RuleType.SelectedIndex;
			}
		}
		public int NestingLevel
		{
			get { return m_NestingLevel; }
			set
			{
				m_NestingLevel = value;
				// Indents 28 pixels per level, so level 2 gets a left margin of 56.
				this.Margin = new Padding( value * 28, 0, 0, 0 );
			}
		}
		public MRuleNode Rule
		{
			get
			{
				// A row with no kids and a non-empty type becomes a leaf; a group type with no
				// kids also lands here and gets TAG_INVALID.
				if ( m_Kids.Count == 0
				&&	 m_RuleType.SelectedIndex != -1
				&&	(int)RuleType != (int)0 )
				{
					MRuleLeaf rl	= new MRuleLeaf();

					// Stores the speaker's index in the combo, or -1 when none is selected.
					rl.Speaker = m_SpeakerList.SelectedIndex;

					foreach ( MTagLabel tag in m_TagPanel.Controls )
					{
						rl.AddTag( tag.TagName );
					}

					switch ( RuleType )
					{
						case ERuleType.eRuleType_HasAll:
							rl.TagCombiner = ERuleLeafTagCombiner.TAG_ALL;
							break;
						case ERuleType.eRuleType_HasAny:
							rl.TagCombiner = ERuleLeafTagCombiner.TAG_ANY;
							break;
						case ERuleType.eRuleType_HasNone:
							rl.TagCombiner = ERuleLeafTagCombiner.TAG_NONE;
							break;
						default:
							rl.TagCombiner = ERuleLeafTagCombiner.TAG_INVALID;
							break;
					}

					return rl;
				}

				MRuleNode rn = new MRuleNode();

				// go through our children and see what they are...
				switch ( RuleType )
				{
					case ERuleType.eRuleType_Invalid:
						rn.LeafCombiner = ERuleLeafCombiner.LEAF_INVALID;
						break;
					case ERuleType.eRuleType_And:
						rn.LeafCombiner = ERuleLeafCombiner.LEAF_ALL;
						break;
					case ERuleType.eRuleType_Any:
						rn.LeafCombiner = ERuleLeafCombiner.LEAF_ANY;
						break;
				}

				foreach ( MTagLogicRuleControl rule in m_Kids )
				{
					// Recurses, so each child row yields its own leaf or subtree.
					rn.AddKid( rule.Rule );
				}

				return rn;
			}// end of get
			set
			{
				SuspendLayout();

				// Tags are added to those already in the panel, not swapped for them; a speaker
				// index past the end of the list becomes -1.
				if ( value.IsLeaf == true ) // should only contain strings as Tags
				{
					// convert our rule into "has all, has any, has no, and all, and any"
					ERuleType rt = ERuleType.eRuleType_Invalid;

					switch ( ((MRuleLeaf)value).TagCombiner )
					{
						case ERuleLeafTagCombiner.TAG_ALL:
							rt = ERuleType.eRuleType_HasAll;
							break;
						case ERuleLeafTagCombiner.TAG_ANY:
							rt = ERuleType.eRuleType_HasAny;
							break;
						case ERuleLeafTagCombiner.TAG_NONE:
							rt = ERuleType.eRuleType_HasNone;
							break;
						default:
							rt = ERuleType.eRuleType_Invalid;
							break;
					}

					m_RuleType.SelectedIndex = (int)rt;
					m_SpeakerList.SelectedIndex = ((MRuleLeaf)value).Speaker >= m_SpeakerList.Items.Count ? -1 : ((MRuleLeaf)value).Speaker;

					foreach ( MTag tag in ((MRuleLeaf)value).Tags )
					{
						AddTag( tag.Tag );
					}
				}
				else
				{
					// The dummy child must exist before the type is set: the combo handler then
					// sees one kid and adds no second dummy.
					ParentLogicControl.AddDummyRuleTo( this );

					ERuleType rt = ERuleType.eRuleType_Invalid;

					switch ( value.LeafCombiner )
					{
						case ERuleLeafCombiner.LEAF_ALL:
							rt = ERuleType.eRuleType_And;
							break;
						case ERuleLeafCombiner.LEAF_ANY:
							rt = ERuleType.eRuleType_Any;
							break;
						default:
							rt = ERuleType.eRuleType_Invalid;
							break;
					}

					m_RuleType.SelectedIndex = (int)rt;

					if ( rt != ERuleType.eRuleType_Invalid )
					{
						// At this point we only have 1 kid, but we need to create enough rules
						// to contain however many kids we have...
						Debug.Assert( m_Kids.Count == 1, "Should only have 1 kid here!" );
						MTagLogicRuleControl rc = m_Kids[0];

						// Fills the dummy with the first child rule, then asks for a new row after
						// each one but the last, and takes the newest row from the end of m_Kids.
						// Three child rules give two RuleAddRequested events; none or null leaves
						// the dummy empty.
						int nKidsToCreate = value.Kids == null ? 0 : value.Kids.Count;
						for ( int i = 0; i < nKidsToCreate; ++i )
						{
							// ParentRule is set before Rule so the nesting level is right before
							// nested rows are built.
							rc.ParentRule	= this;
							rc.Rule			= value.Kids[i];

							if ( i != nKidsToCreate - 1 )
							{
								RuleAddRequested?.Invoke( rc, new EventArgs() );
								rc = m_Kids[m_Kids.Count - 1];
							}
						}

					}
				}

				ResumeLayout();
			}// end of set
		}
		public MTagLogicRuleControl ParentRule
		{
			get { return m_ParentRule; }
			set
			{
				m_ParentRule = value;
				// Only this row is re-indented; existing kids keep their own level.
				NestingLevel = value != null ? value.NestingLevel + 1 : 0;
			}
		}
		public void AddKid( MTagLogicRuleControl kid )
		{
			kid.ParentRule = this;
			m_Kids.Add( kid );
		}
		public void RemoveKids()
		{
			// While the flag is set, OnRuleDeleted leaves m_Kids alone, so the list is not changed
			// during this loop and no dummy is added back.
			m_RemovingKids = true;

			foreach ( MTagLogicRuleControl kid in m_Kids )
			{
				ParentLogicControl.RemoveRule( kid, false );
			}

			m_RuleType.Enabled = true;
			m_Kids.Clear();
			m_RemovingKids = false;
		}
		/// <summary>
		/// Counts every descendant, not only direct kids: two kids, one with three kids of its own,
		/// gives 5.
		/// </summary>
		public int GetNumChildRules()
		{
			int numRules = m_Kids.Count;

			foreach ( MTagLogicRuleControl kid in m_Kids )
			{
				numRules += kid.GetNumChildRules();
			}

			return numRules;
		}
		public MTagLogicControl ParentLogicControl
		{
			set
			{
				m_ParentLogicControl = value;

				if ( m_ParentLogicControl != null )
				{
					value.RuleSetChanged += new EventHandler( OnParentRulesetChanged );
					value.RuleDeleted += new EventHandler( OnRuleDeleted );

					// Speakers are appended in the dialog's order, so a combo index is the Speaker
					// value that Rule stores.
					foreach ( MSpeakerList speaker in value.ParentDialog.SpeakerList )
					{
						m_SpeakerList.Items.Add( speaker );
					}
				}
			}
			get
			{
				return m_ParentLogicControl;
			}
		}
		public void RefreshSpeakers()
		{
			// Only mess with the speaker list if it is out of date...
			MTagLogicControl ParentLC = m_ParentLogicControl;
			if ( ParentLC != null )
			{
				List<MSpeakerList> speakerlist = ParentLC.ParentDialog.SpeakerList;

				// Compares the count first, then each item by ToString, and rebuilds the combo
				// only on a difference.
				bool outOfDate = m_SpeakerList.Items.Count != speakerlist.Count;
				if ( outOfDate == false )
				{
					int itemIndex = 0;
					foreach ( MSpeakerList speaker in speakerlist )
					{
						if ( m_SpeakerList.Items[itemIndex].ToString().Equals( speaker.ToString() ) == false )
						{
							outOfDate = true;
							break;
						}
						++itemIndex;
					}
				}

				if ( outOfDate )
				{
					// Only mess with things if we really need to...
					int prevSpeaker = m_SpeakerList.SelectedIndex;

					SuspendLayout();
					m_SpeakerList.Items.Clear();
					foreach ( MSpeakerList speaker in speakerlist )
					{
						m_SpeakerList.Items.Add( speaker );
					}

					// try to reset the selection to the same speaker if we can...
					int selIndex = prevSpeaker < speakerlist.Count ? prevSpeaker : -1;

					m_SpeakerList.SelectedIndex = selIndex;

					ResumeLayout();
				}
			}
		}
		/// <summary>
		/// Raised with the row after which a new sibling or child row is wanted.
		/// </summary>
		public event EventHandler RuleAddRequested;
		public event EventHandler RuleUpdated;

		/// <summary>
		/// Child rows of a group rule, in rule order.
		/// </summary>
		protected readonly List<MTagLogicRuleControl>	m_Kids;
		protected int									m_NestingLevel;
		protected MTagLogicControl						m_ParentLogicControl;
		protected MTagLogicRuleControl					m_ParentRule;
		private System.Windows.Forms.FlowLayoutPanel	m_TagPanel;
		protected bool									m_RemovingKids;

		private System.Windows.Forms.ComboBox			m_RuleType;
		private System.Windows.Forms.Button				m_Add;
		private System.Windows.Forms.Button				m_Delete;
		private System.Windows.Forms.Label				m_GroupLabel;
		private System.Windows.Forms.Panel				m_TagGroupPanel;
		private System.Windows.Forms.ComboBox			m_SpeakerList;
		private System.Windows.Forms.Button m_AddTags;

		// For tags with the same name handling:
		protected void AddTag( string ctrl )
		{
			// Does not raise RuleUpdated; callers report the change.
			MTagLabel cl = new MTagLabel();

			cl.TagName = ctrl;
			cl.RemoveRequested += new EventHandler( OnTagRemoved );
			m_TagPanel.Controls.Add( cl );
		}

		protected void OnTagRemoved( object sender, EventArgs e )
		{
			RemoveTag( sender as Control );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager( typeof( MTagLogicRuleControl ) );
			this.m_RuleType = new System.Windows.Forms.ComboBox();
			this.m_Add = new System.Windows.Forms.Button();
			this.m_Delete = new System.Windows.Forms.Button();
			this.m_GroupLabel = new System.Windows.Forms.Label();
			this.m_TagGroupPanel = new System.Windows.Forms.Panel();
			this.m_SpeakerList = new System.Windows.Forms.ComboBox();
			this.m_TagPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.m_AddTags = new System.Windows.Forms.Button();
			this.m_TagGroupPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_RuleType
			// 
			this.m_RuleType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_RuleType.FormattingEnabled = true;
			this.m_RuleType.Location = new System.Drawing.Point( 5, 17 );
			this.m_RuleType.Name = "m_RuleType";
			this.m_RuleType.Size = new System.Drawing.Size( 121, 21 );
			this.m_RuleType.TabIndex = 0;
			this.m_RuleType.SelectedIndexChanged += new System.EventHandler( this.m_RuleType_SelectedIndexChanged );
			// 
			// m_Add
			// 
			this.m_Add.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Add.BackgroundImage = ((System.Drawing.Image)(resources.GetObject( "m_Add.BackgroundImage" )));
			this.m_Add.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.m_Add.Location = new System.Drawing.Point( 677, 14 );
			this.m_Add.Name = "m_Add";
			this.m_Add.Size = new System.Drawing.Size( 26, 26 );
			this.m_Add.TabIndex = 1;
			this.m_Add.UseVisualStyleBackColor = true;
			this.m_Add.Click += new System.EventHandler( this.m_Add_Click );
			// 
			// m_Delete
			// 
			this.m_Delete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_Delete.BackgroundImage = ((System.Drawing.Image)(resources.GetObject( "m_Delete.BackgroundImage" )));
			this.m_Delete.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.m_Delete.Location = new System.Drawing.Point( 709, 14 );
			this.m_Delete.Name = "m_Delete";
			this.m_Delete.Size = new System.Drawing.Size( 26, 26 );
			this.m_Delete.TabIndex = 2;
			this.m_Delete.UseVisualStyleBackColor = true;
			this.m_Delete.Visible = false;
			this.m_Delete.Click += new System.EventHandler( this.m_Delete_Click );
			// 
			// m_GroupLabel
			// 
			this.m_GroupLabel.AutoSize = true;
			this.m_GroupLabel.Location = new System.Drawing.Point( 139, 21 );
			this.m_GroupLabel.Name = "m_GroupLabel";
			this.m_GroupLabel.Size = new System.Drawing.Size( 106, 13 );
			this.m_GroupLabel.TabIndex = 3;
			this.m_GroupLabel.Text = "of the following rules:";
			this.m_GroupLabel.Visible = false;
			// 
			// m_TagGroupPanel
			// 
			this.m_TagGroupPanel.Controls.Add( this.m_SpeakerList );
			this.m_TagGroupPanel.Controls.Add( this.m_TagPanel );
			this.m_TagGroupPanel.Controls.Add( this.m_AddTags );
			this.m_TagGroupPanel.Location = new System.Drawing.Point( 131, 3 );
			this.m_TagGroupPanel.Name = "m_TagGroupPanel";
			this.m_TagGroupPanel.Size = new System.Drawing.Size( 544, 53 );
			this.m_TagGroupPanel.TabIndex = 4;
			this.m_TagGroupPanel.Visible = false;
			// 
			// m_SpeakerList
			// 
			this.m_SpeakerList.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_SpeakerList.FormattingEnabled = true;
			this.m_SpeakerList.Location = new System.Drawing.Point( 4, 14 );
			this.m_SpeakerList.Name = "m_SpeakerList";
			this.m_SpeakerList.Size = new System.Drawing.Size( 121, 21 );
			this.m_SpeakerList.TabIndex = 2;
			this.m_SpeakerList.SelectedIndexChanged += new System.EventHandler( this.m_SpeakerList_SelectedIndexChanged );
			// 
			// m_TagPanel
			// 
			this.m_TagPanel.AutoScroll = true;
			this.m_TagPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.m_TagPanel.Location = new System.Drawing.Point( 131, 3 );
			this.m_TagPanel.Name = "m_TagPanel";
			this.m_TagPanel.Size = new System.Drawing.Size( 376, 47 );
			this.m_TagPanel.TabIndex = 3;
			this.m_TagPanel.WrapContents = false;
			this.m_TagPanel.Scroll += new System.Windows.Forms.ScrollEventHandler( this.m_TagPanel_Scroll );
			// 
			// m_AddTags
			// 
			this.m_AddTags.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.m_AddTags.Font = new System.Drawing.Font( "Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)) );
			this.m_AddTags.Location = new System.Drawing.Point( 512, 14 );
			this.m_AddTags.Name = "m_AddTags";
			this.m_AddTags.Size = new System.Drawing.Size( 28, 24 );
			this.m_AddTags.TabIndex = 0;
			this.m_AddTags.Text = "...";
			this.m_AddTags.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			this.m_AddTags.UseVisualStyleBackColor = true;
			this.m_AddTags.Click += new System.EventHandler( this.m_AddTags_Click );
			// 
			// MTagLogicRuleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this.m_GroupLabel );
			this.Controls.Add( this.m_TagGroupPanel );
			this.Controls.Add( this.m_Delete );
			this.Controls.Add( this.m_Add );
			this.Controls.Add( this.m_RuleType );
			this.Name = "MTagLogicRuleControl";
			this.Size = new System.Drawing.Size( 738, 59 );
			this.m_TagGroupPanel.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();
		}

		#endregion

		#region UI Handling Stuff
		private void m_RuleType_SelectedIndexChanged( object sender, EventArgs e )
		{
			// Every type except the two group types also removes child rows; index -1 falls to
			// default and shows the tag panel. Group types ensure at least one child row.
			switch ( m_RuleType.SelectedIndex )
			{
				case 0: //invalid
					m_TagGroupPanel.Visible = false;
					m_GroupLabel.Visible = false;
					RemoveKids();
					break;
				case 1: //has all
				case 2: //has any
				case 3: //has none
				default:
					m_TagGroupPanel.Visible = true;
					m_GroupLabel.Visible = false;
					RemoveKids();
					break;
				case 4: //and all
				case 5: //and any
					m_GroupLabel.Visible = true;
					m_TagGroupPanel.Visible = false;

					if ( m_Kids.Count == 0 )
					{
						ParentLogicControl.AddDummyRuleTo( this );
					}
					break;
			}

			RuleUpdated?.Invoke( this, new EventArgs() );
		}
		private void m_Add_Click( object sender, EventArgs e )
		{
			RuleAddRequested?.Invoke( this, new EventArgs() );
		}
		private void OnParentRulesetChanged( object sender, EventArgs e )
		{
			if ( m_ParentRule != null )
			{
				// For a nested row the count covers all of the parent's descendants, not only its
				// siblings.
				m_Delete.Visible = m_ParentRule.GetNumChildRules() > 1 ? true : false;
			}
			else
			{
				MTagLogicControl plc = m_ParentLogicControl;
				if ( plc != null )
				{
					m_Delete.Visible = plc.NumTopRules > 1 ? true : false;
				}
			}
		}
		private void OnRuleDeleted( object sender, EventArgs e )
		{
			if ( m_RemovingKids == false )
			{
				// Every row that is subscribed receives this event; only the row whose m_Kids
				// holds the sender acts, and a group left empty gets a fresh dummy child.
				int i = m_Kids.IndexOf( (MTagLogicRuleControl)sender );
				if ( i >= 0 )
				{
					m_Kids.RemoveAt( i );
					if ( m_Kids.Count == 0 )
					{
						ParentLogicControl.AddDummyRuleTo( this );
					}
				}
			}
		}
		#endregion

		#region Cleanup
		private void Shutdown()
		{
			if ( m_ParentLogicControl != null)
			{
				// A new delegate with the same target and method still matches the one added, so
				// removal works.
				m_ParentLogicControl.RuleSetChanged -= new EventHandler(OnParentRulesetChanged);
			}
		}
		#endregion

		#region Events

		private void m_Delete_Click( object sender, EventArgs e )
		{
			ParentLogicControl.RemoveRule( this, true );
		}
		private void m_AddTags_Click( object sender, EventArgs e )
		{
			// Need to get special tags from the plugin
			List<string> availTags = new List<string>();
			MTagEditorWindow add = new MTagEditorWindow();

			IDialog dialog = null;

			MTagLogicControl TagControl = ParentLogicControl;
			if ( TagControl != null )
			{
				dialog = TagControl.ParentDialog;

				if ( dialog != null )
				{
					if ( dialog.DialogPluginInterface != null )
					{
						dialog.DialogPluginInterface.GetAvailableTagList( availTags );
						add.SetAvailableTags( availTags );
					}
					availTags.Clear();

					// Also set the list of tags already present in the dialog.
					// These will be highlighted to help usability!
					dialog.GetUsedTags( availTags );
					add.SetUsedInDialogTags( availTags );
					availTags.Clear();

					foreach ( MTagLabel tag in m_TagPanel.Controls )
					{
						availTags.Add( tag.TagName );
					}

					add.SetActiveTags( availTags );

				}
			}

			if ( add.ShowDialog() == DialogResult.OK )
			{
				List<string>newList = new List<string>();
				add.GetSelectedTags( newList );

				// The panel is emptied and refilled from the editor's selection, and each tag is
				// marked as used in the dialog.
				m_TagPanel.Controls.Clear();

				dialog = null;

				TagControl = ParentLogicControl;
				if ( TagControl != null )
				{
					dialog = TagControl.ParentDialog;
				}

				this.SuspendLayout();
				foreach ( string tag in newList )
				{
					AddTag( tag );

					if ( dialog != null )
					{
						dialog.MarkTagAsUsed( tag );
					}
				}
				this.ResumeLayout();

				// Here availTags still holds the previous tags, or nothing if no dialog was found.
				// Sorting makes order irrelevant, so [b,a] then [a,b] raises no RuleUpdated.
				availTags.Sort();
				newList.Sort();

				// Optimization for comparing lists of tags
				if ( availTags.Count == newList.Count )
				{
					int lID = 0;
					foreach ( string availTag in availTags )
					{
						if ( availTag.Equals( newList[lID++] ) == false )
						{
							RuleUpdated?.Invoke( this, new EventArgs() );
							break;
						}
					}
				}
				else
				{
					RuleUpdated?.Invoke( this, new EventArgs() );
				}

				Invalidate( true );
			}

			add.Dispose();
		}
		private void m_TagPanel_Scroll( object sender, ScrollEventArgs e )
		{
			// Repaints children so scrolled tag labels redraw cleanly.
			Invalidate( true );
		}

		private void m_SpeakerList_SelectedIndexChanged( object sender, EventArgs e )
		{
			RuleUpdated?.Invoke( this, new EventArgs() );
		}
		#endregion

		#region Disposal
		[HandleProcessCorruptedStateExceptions]
		protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
		{
			if ( disposing == true )
			{
				try
				{
					if ( components != null )
					{
						components.Dispose();
					}

					Shutdown();
				}
				finally
				{
					// Runs in finally, so the base class is disposed even if Shutdown throws.
					base.Dispose( true );
				}
			}
			else
			{
				base.Dispose( false );
			}
		}
		#endregion
	}
}
