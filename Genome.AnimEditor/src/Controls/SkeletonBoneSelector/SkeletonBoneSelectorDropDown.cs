using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Genome.AnimEditor.MVVM.ViewModels.SkeletonBoneSelector;
using DortaLor;

namespace Genome.AnimEditor.Controls.SkeletonBoneSelector
{
	/// <summary>
	/// Drop-down shared by every bone property row: a tree of the previewed skeleton's bones with a
	/// search box. Picking a bone closes it.
	/// </summary>
	internal sealed class SkeletonBoneSelectorDropDown : ToolStripDropDown
	{
		private AnimationBlueprintInstance blueprintInstance;

		public static SkeletonBoneSelectorDropDown Instance { get; private set; }

		/// <summary>
		/// Needs the WPF resources of the editor, so the plugin calls it after loading them.
		/// </summary>
		public static void InitializeInstance()
		{
			if (Instance == null)
			{
				Instance = new SkeletonBoneSelectorDropDown();
			}
		}

		private SkeletonBoneSelectorDropDown()
		{
			BoneSelector = new MVVM.Views.SkeletonBoneSelector.SkeletonBoneSelector();
			BoneSelector.SelectingCompleted += (sender, args) => Close(ToolStripDropDownCloseReason.ItemClicked);
			var host = new ElementHost { Child = BoneSelector, Size = new Size(500, 400) };
			AutoSize = false;
			Size = host.Size;
			Padding = Padding.Empty;
			Items.Add(new ToolStripControlHost(host) { AutoSize = false, Size = host.Size, Margin = Padding.Empty, Padding = Padding.Empty });
		}

		public MVVM.Views.SkeletonBoneSelector.SkeletonBoneSelector BoneSelector { get; }

		/// <summary>
		/// The bones come from the skeleton of the instance's loaded visual; without one the tree
		/// is empty.
		/// </summary>
		public AnimationBlueprintInstance BlueprintInstance
		{
			get { return blueprintInstance; }
			set
			{
				blueprintInstance = value;
				MSkeleton skeleton = value != null && value.IsSkeletonAvailable() ? value.GetSkeleton() : null;
				BoneSelector.DataContext = skeleton != null ? new SkeletonViewModel(skeleton) : null;
			}
		}

		public new void Show(Control control, Point position)
		{
			base.Show(control, position);
			BoneSelector.Initialize();
		}
	}
}
