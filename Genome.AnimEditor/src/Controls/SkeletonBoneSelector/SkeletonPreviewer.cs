using System.Windows.Forms;

namespace Genome.AnimEditor.Controls.SkeletonBoneSelector
{
	/// <summary>
	/// WinForms side of the bone selector, hosted in its XAML, holding the skeleton preview.
	/// </summary>
	public class SkeletonPreviewer : UserControl
	{
		public SkeletonPreviewer()
		{
			RenderFrame = new SkeletonPreviewPanel { Dock = DockStyle.Fill };
			Controls.Add(RenderFrame);
		}

		public SkeletonPreviewPanel RenderFrame { get; }
	}
}
