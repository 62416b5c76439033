using System.Windows.Forms;
using DortaLor;

namespace Genome.AnimEditor.Controls.SkeletonBoneSelector
{
	/// <summary>
	/// Render frame of the bone selector, where the chosen bone of the skeleton is highlighted.
	/// </summary>
	public class SkeletonPreviewPanel : UserControl
	{
		public SkeletonPreviewPanel()
		{
			AnimationRenderFrame = new AnimationBlueprintRenderFrame { TopLevel = false, Dock = DockStyle.Fill, Visible = true };
			Controls.Add(AnimationRenderFrame);
		}

		public AnimationBlueprintRenderFrame AnimationRenderFrame { get; }
	}
}
