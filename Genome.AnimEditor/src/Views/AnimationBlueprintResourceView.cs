/*
 * Shows one animation blueprint resource document as a graph view with a small toolbar. The Save
 * button's enabled state follows the document's modified status through ModifiedStatusChanged.
 * Update saves the document and reloads the running blueprint instance, and Open blueprint asks
 * the hosting editor form to open the resource's source file. When the resource reloads, the
 * instance also reloads its blueprint. The graph view gets a state-machine auto-layout manager,
 * and its handlers are removed in Dispose.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Genome.AnimEditor.Documents;
using Genome.AnimEditor.Forms;
using Genome.AnimEditor.MVVM.Views.StateMachine;
using GraphLibrary.MVVM.Views;
using UiLibrary;
using UiLibrary.Documents;
using UiLibrary.Styles;
using LayoutManager = GraphLibrary.MVVM.Views.LayoutManager;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;

namespace Genome.AnimEditor.Views
{
	public sealed class AnimationBlueprintResourceView : BaseAnimationBlueprintView
	{
		private ToolStrip toolStrip;
		private ToolStripButton buttonSave;
		private ToolStripButton buttonOpenBlueprint;
		private ToolStripButton buttonUpdatePreview;

		/// <summary>
		/// Casts the base document with as, so it is null for a document of any other type; the
		/// view assumes the constructor received an AnimationBlueprintResourceDocument.
		/// </summary>
		private AnimationBlueprintResourceDocument WorkingDocument => base.WorkingDocument as AnimationBlueprintResourceDocument;

		/// <summary>
		/// ManualInit runs last because it adds the toolbar and hooks the graph view after the
		/// designer setup and theme are applied.
		/// </summary>
		public AnimationBlueprintResourceView(Document document) : base(document)
		{
			InitializeComponent();
			InitColorTheme();
			ManualInit();
		}

		/// <summary>
		/// Removes the handlers added to the graph view, the document and the Save button before
		/// the base view is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				CompoundGraphViewHost.CompoundGraphView.GraphView.PreviewMouseWheel -= GraphViewOnPreviewMouseWheel;
				CompoundGraphViewHost.CompoundGraphView.GraphView.MouseUp -= GraphViewOnMouseUp;

				WorkingDocument.ModifiedStatusChanged -= WorkingDocumentOnModifiedStatusChanged;
				buttonSave.Click -= ToolbarOnSaveEvent;
			}

			base.Dispose(disposing);
		}

		private void InitColorTheme()
		{
			BackColor = StyleManager.CurrentStyle.SubWindowSplitterColor;
			Icon = UiLibrary.Properties.Resources.TransparentIcon;
		}

		private void ManualInit()
		{
			// Keeps the live blueprint instance in step whenever the underlying resource reloads.
			WorkingDocument.AnimationBlueprintResource.Reloaded += (a, c) => { WorkingDocument.AnimationBlueprintInstance.ReloadBlueprint(); };

			toolStrip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Renderer = DarkThemeRenderer.Instance };

			buttonSave = new ToolStripButton { ToolTipText = "Save blueprint", Image = Properties.Resources.save };
			buttonSave.Click += ToolbarOnSaveEvent;
			buttonOpenBlueprint = new ToolStripButton { ToolTipText = "Open associated blueprint", Text = "Open blueprint" };
			buttonOpenBlueprint.Click += ToolbarOnOpenBlueprintEvent;
			buttonUpdatePreview = new ToolStripButton { ToolTipText = "Update preview", Text = "Update" };
			buttonUpdatePreview.Click += ToobarOnUpdatePreviewEvent;

			toolStrip.Items.Add(buttonSave);
			toolStrip.Items.Add(buttonOpenBlueprint);
			toolStrip.Items.Add(buttonUpdatePreview);

			Controls.Add(toolStrip);

			// A click on the strip moves focus to it.
			toolStrip.Click += (sender, args) => { toolStrip.Focus(); };

			WorkingDocument.ModifiedStatusChanged += WorkingDocumentOnModifiedStatusChanged;

			// Sets Save's initial state; after this, only ModifiedStatusChanged updates it.
			SetToolStripButtonsStatuses();
			InitializeGraphView();
		}

		/// <summary>
		/// The reload runs only when Save returns true, so the preview is never rebuilt after a
		/// failed save.
		/// </summary>
		private void ToobarOnUpdatePreviewEvent(object sender, System.EventArgs eventArgs)
		{
			if (WorkingDocument.Save())
			{
				WorkingDocument.AnimationBlueprintInstance.ReloadBlueprint();
			}
		}

		private void ToolbarOnOpenBlueprintEvent(object sender, System.EventArgs e)
		{
			string assignedBlueprintPath = WorkingDocument.AnimationBlueprintResource.SourceFile;
			// Expects the view's grandparent to be the editor form; if it is not, or the resource
			// has no source file, the click does nothing.
			GenomeEditorForm designerForm = Parent.Parent as GenomeEditorForm;

			if (designerForm != null && !string.IsNullOrEmpty(assignedBlueprintPath))
			{
				designerForm.OpenDocument(assignedBlueprintPath);
			}
		}

		private void ToolbarOnSaveEvent(object sender, System.EventArgs eventArgs)
		{
			// Saving goes through the document's manager, not through the document's own Save as
			// Update does.
			WorkingDocument.Manager.SaveDocument(WorkingDocument);
		}

		private void SetToolStripButtonsStatuses()
		{
			// Enabled when there are unsaved changes or no valid file name yet, so a new
			// unmodified document can still be saved.
			buttonSave.Enabled = WorkingDocument.IsModified || !WorkingDocument.HasValidFileName;
		}

		private void WorkingDocumentOnModifiedStatusChanged(object o, ModifiedStatusEventArgs modifiedStatusEventArgs)
		{
			SetToolStripButtonsStatuses();
		}

		private void GraphViewOnMouseUp(object sender, MouseButtonEventArgs mouseButtonEventArgs)
		{
			if (mouseButtonEventArgs.ChangedButton == MouseButton.Right)
			{
				// A right-button release is marked handled so it does not reach other handlers.
				mouseButtonEventArgs.Handled = true;

				var graphView = CompoundGraphViewHost.CompoundGraphView.GraphView;
				Point mousePos = mouseButtonEventArgs.GetPosition(CompoundGraphViewHost.CompoundGraphView);
				System.Drawing.Point mouseScreenPos = this.PointToScreen(CompoundGraphViewHost.Location + new System.Drawing.Size((int)mousePos.X, (int)mousePos.Y));
				Point graphMousePos = mouseButtonEventArgs.GetPosition(graphView);
			}
		}
		private void GraphViewOnPreviewMouseWheel(object sender, MouseWheelEventArgs mouseWheelEventArgs)
		{
		}

		private void InitializeGraphView()
		{
			// Drag and drop onto the graph is turned off for this view.
			CompoundGraphViewHost.CompoundGraphView.GraphView.AllowDrop = false;
			CompoundGraphViewHost.CompoundGraphView.GraphView.PreviewMouseWheel += GraphViewOnPreviewMouseWheel;
			CompoundGraphViewHost.CompoundGraphView.GraphView.MouseUp += GraphViewOnMouseUp;
			CompoundGraphViewHost.CompoundGraphView.GraphView.AutoLayoutManager = new StateMachineGraphLayoutManager(CompoundGraphViewHost.CompoundGraphView.GraphView);
		}

		private void InitializeComponent()
		{
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Text = "AnimationBlueprintResourceView";
		}
	}
}
