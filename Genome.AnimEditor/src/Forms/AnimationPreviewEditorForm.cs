/*
 * Hosts an animation preview editor control in a dockable window. When the active view changes,
 * the control gets the next view's blueprint instance, or null when there is none. Mouse wheel
 * events are passed on only when the pointer lies over the control, with the position converted to
 * its coordinates.
 */
using System.Drawing;

using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Controls.AnimationPreviewEditor;
using UiLibrary.Views;
using WeifenLuo.WinFormsUI.Docking;
using System.Windows.Forms;
using UiLibrary.Styles;
using UiLibrary.Properties;

namespace Genome.AnimEditor.Forms
{
	internal class AnimationPreviewEditorForm : DockContent
	{
		private AnimationPreviewEditorControl previewEditorControl;

		public AnimationPreviewEditorForm()
		{
			InitializeComponent();
		}

		public void OnActiveViewChanged(object sender, ActiveViewEventArgs e)
		{
			previewEditorControl.AnimationBlueprintInstance = (e.NextView?.WorkingDocument as BaseAnimationBlueprintDocument)?.AnimationBlueprintInstance;
		}

		public void HandleMouseWheel(object sender, MouseEventArgs e)
		{
			// Converts the form's mouse position into the control's client coordinates through
			// screen coordinates.
			var p = previewEditorControl.PointToClient(PointToScreen(e.Location));
			if (previewEditorControl.ClientRectangle.Contains(p))
			{
				previewEditorControl.HandleMouseWheel(sender, new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
			}
		}

		/// <summary>
		/// Creates and lays out the form's controls.
		/// </summary>
		private void InitializeComponent()
		{
			previewEditorControl = new AnimationPreviewEditorControl();
			previewEditorControl.SuspendLayout();
			SuspendLayout();
			// 
			// previewEditorControl
			// 
			previewEditorControl.Dock = DockStyle.Fill;
			previewEditorControl.Location = new Point(0, 0);
			previewEditorControl.Margin = new Padding(0);
			previewEditorControl.Name = "Preview Editor Control";
			previewEditorControl.Size = new Size(278, 351);
			previewEditorControl.TabIndex = 0;
			previewEditorControl.BorderStyle = BorderStyle.None;
			// 
			// AnimationPreviewEditorForm
			// 
			BackColor = StyleManager.CurrentStyle.SubWindowBackColor;
			Icon = Resources.TransparentIcon;
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.None;
			ClientSize = new Size(284, 562);
			Font = new Font("Segoe UI", 8F);
			Name = "AnimationPreviewEditorForm";
			ShowHint = DockState.DockLeft;
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Animation Preview Editor";
			Controls.Add(previewEditorControl);
			previewEditorControl.ResumeLayout();
			ResumeLayout(false);
		}

	}
}
