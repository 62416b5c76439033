/*
 * A dockable panel with two stacked property grids. The top grid edits whatever animation,
 * transition or text key the owning dialog hands it, and the bottom grid shows the resource looked
 * up for an inspected animation. Edits in the top grid are written back to the dialog's
 * per-transition duration, offset and chain settings, and then the preview tool panel is
 * refreshed. The chain button opens a modal chain editor and then updates the dialog.
 */
using System.ComponentModel;
using VisualHint.SmartPropertyGrid;
using WeifenLuo.WinFormsUI.Docking;

using DortaLor;

namespace DortaLor
{
	public class AnimationPropertyPanel : AlnoTix.DockContent
	{
		private System.Windows.Forms.SplitContainer splitContainer1;
		private VisualHint.SmartPropertyGrid.PropertyGrid propertyGrid2;
		/// <summary>
		/// Receives every write-back from the grid handlers; set in the constructor and replaceable
		/// through SetParent.
		/// </summary>
		AnimationsDialog m_AnimationsDialog;
		public VisualHint.SmartPropertyGrid.PropertyGrid propertyGrid1;
		private System.ComponentModel.Container components = null;

		public AnimationPropertyPanel(AnimationsDialog animationsDialog)
		{
			m_AnimationsDialog = animationsDialog;
			InitializeComponent();

			TopMost = true;
		}

		public void SetParent(AnimationsDialog animationsDialog)
		{
			m_AnimationsDialog = animationsDialog;
		}

		public void	InspectAnimation(Animation animation)
		{
			if (propertyGrid1 != null)
			{
				propertyGrid1.SelectedObject = animation;
				Text = "Animation Properties";
			}

			if (animation != null)
			{
				string guid = animation.ComplexName;
				// ComplexName must be a GUID string, or the Guid constructor throws before either
				// grid is touched.
				System.Guid resourceGuid = new System.Guid(guid);
				object asset = ResourceManager.Instance.GetResource(resourceGuid);
				// The 'as' cast yields null when the resource is not an AnimationResource, which
				// clears the lower grid.
				AnimationResource animResource = asset as AnimationResource;
				
				if (propertyGrid2 != null)
				{
					propertyGrid2.SelectedObject = animResource;
				}
			}
		}
		
		public void	InspectTransition(Transition transition)
		{
			if (propertyGrid1 != null)
			{
				propertyGrid1.SelectedObject = transition;
				Text = "Transition Properties";
			}
			// Only a null transition clears the lower grid; otherwise it keeps its current object.
			if (transition == null && propertyGrid2 != null)
			{
				propertyGrid2.SelectedObject = null;
			}
		}
		
		public void	InspectTextKey(AnimationPreviewTextkeyControl textKey)
		{
			if (propertyGrid1 != null)
			{
				propertyGrid1.SelectedObject = textKey;
				Text = "Textkey Properties";
			}
			if (textKey == null && propertyGrid2 != null)
			{
				propertyGrid2.SelectedObject = null;
			}
		}

		private void	propertyGrid1_PropertyButtonClicked(object sender, VisualHint.SmartPropertyGrid.PropertyButtonClickedEventArgs e)
		{
			// Buttons on any property other than ChainedAnimations are ignored.
			if(e.PropertyEnum.Property.Name =="ChainedAnimations")
				DoPropertyButtonClicked(e);
		}

		public void DoPropertyButtonClicked(VisualHint.SmartPropertyGrid.PropertyButtonClickedEventArgs e)
		{
			if(propertyGrid1 == null)
				return;

			TransitionChain chain = propertyGrid1.SelectedObject as TransitionChain;
			if (chain != null)
			{
				// The editor gets the chain and its endpoints, and UpdateChain runs after the
				// modal dialog closes, whatever its result.
				AnimationChainEditor editor = new AnimationChainEditor(m_AnimationsDialog);
				editor.Set(chain, chain.From, chain.To);
				editor.ShowDialog(this);

				m_AnimationsDialog.UpdateChain(chain);
			}
		}

		private void	propertyGrid1_PropertyChanged(object sender, VisualHint.SmartPropertyGrid.PropertyChangedEventArgs e)
		{
			if(propertyGrid1 != null && propertyGrid1.SelectedObject != null)
			{
				// Exact type checks, so a TransitionDefault (a TransitionCross subclass) matches
				// none of these branches and pushes nothing.
				if(propertyGrid1.SelectedObject.GetType() == typeof(TransitionCross))
				{
					TransitionCross trans = propertyGrid1.SelectedObject as TransitionCross;
					m_AnimationsDialog.SetTransitionDuration(trans.From, trans.To, trans.Duration);
				}
				
				if(propertyGrid1.SelectedObject.GetType() == typeof(TransitionChain))
				{
					TransitionChain trans = propertyGrid1.SelectedObject as TransitionChain;
					m_AnimationsDialog.SetTransitionDuration(trans.From, trans.To, trans.Duration);

				  	m_AnimationsDialog.UpdateChain(trans);
				}

				if(propertyGrid1.SelectedObject.GetType() == typeof(TransitionSynched))
				{
					TransitionSynched trans = propertyGrid1.SelectedObject as TransitionSynched;
					m_AnimationsDialog.SetTransitionDuration(trans.From, trans.To, trans.Duration);
					m_AnimationsDialog.SetTransitionOffset(trans.From, trans.To, trans.Offset);
				}

				// The preview is refreshed after any edit, even one that matched no branch.
				if(m_AnimationsDialog.GetAnimationPreviewToolPanel() != null)
				{
					m_AnimationsDialog.GetAnimationPreviewToolPanel().RefreshControls();
				}
			}
		}

		private void	propertyGrid1_PropertyChanging(object sender, VisualHint.SmartPropertyGrid.PropertyChangingEventArgs e)
		{
			// The changed handler never reads its event args, so passing null also pushes the
			// current values on the changing notification.
			propertyGrid1_PropertyChanged(sender, null);
		}

		private void	propertyGrid1_PropertyCreated(object sender, VisualHint.SmartPropertyGrid.PropertyCreatedEventArgs e)
		{
			// Each property is expanded as it is created, so nested values show open.
			propertyGrid1.ExpandProperty(e.PropertyEnum, true);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Stacks the two grids in a horizontally split container with the editable grid on top;
		/// only the top grid's events are wired.
		/// </summary>
		private void InitializeComponent()
		{
			this.propertyGrid1 = new VisualHint.SmartPropertyGrid.PropertyGrid();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this.propertyGrid2 = new VisualHint.SmartPropertyGrid.PropertyGrid();
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid2)).BeginInit();
			this.SuspendLayout();
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.PropertyValueBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid1.Size = new System.Drawing.Size(241, 192);
			this.propertyGrid1.TabIndex = 0;
			this.propertyGrid1.Text = "propertyGrid1";
			this.propertyGrid1.PropertyChanging += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyChangingEventHandler(this.propertyGrid1_PropertyChanging);
			this.propertyGrid1.PropertyChanged += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyChangedEventHandler(this.propertyGrid1_PropertyChanged);
			this.propertyGrid1.PropertyButtonClicked += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyButtonClickedEventHandler(this.propertyGrid1_PropertyButtonClicked);
			this.propertyGrid1.PropertyCreated += new VisualHint.SmartPropertyGrid.PropertyGrid.PropertyCreatedEventHandler(this.propertyGrid1_PropertyCreated);
			// 
			// splitContainer1
			// 
			this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer1.Location = new System.Drawing.Point(0, 0);
			this.splitContainer1.Name = "splitContainer1";
			this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this.propertyGrid2);
			this.splitContainer1.Size = new System.Drawing.Size(241, 385);
			this.splitContainer1.SplitterDistance = 192;
			this.splitContainer1.TabIndex = 1;
			// 
			// propertyGrid2
			// 
			this.propertyGrid2.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.propertyGrid2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid2.Location = new System.Drawing.Point(0, 0);
			this.propertyGrid2.Name = "propertyGrid2";
			this.propertyGrid2.PropertyLabelBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid2.PropertyValueBackColor = System.Drawing.SystemColors.Window;
			this.propertyGrid2.Size = new System.Drawing.Size(241, 189);
			this.propertyGrid2.TabIndex = 0;
			this.propertyGrid2.Text = "propertyGrid2";
			// 
			// AnimationPropertyPanel
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(241, 385);
			this.Controls.Add(this.splitContainer1);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.HideOnClose = true;
			this.Name = "AnimationPropertyPanel";
			this.Text = "Animation Properties";
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid1)).EndInit();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.propertyGrid2)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
