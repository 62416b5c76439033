using System;
using System.Linq;
using DortaLor;

namespace Genome.AnimEditor.MVVM.Views.SkeletonBoneSelector
{
	/// <summary>
	/// Shows the bones whose name holds every search word, with the bones above them, and expands
	/// the path down to each match. An empty search shows every bone.
	/// </summary>
	internal sealed class TreeViewItemsFilter
	{
		private readonly MSkeleton skeleton;

		public TreeViewItemsFilter(MSkeleton skeleton)
		{
			this.skeleton = skeleton ?? throw new ArgumentNullException(nameof(skeleton));
		}

		public void Run(string searchText)
		{
			string[] words = (searchText ?? string.Empty).ToLowerInvariant().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			Filter(skeleton.RootBone, words);
		}

		private static bool Filter(MBone bone, string[] words)
		{
			bool childVisible = false;
			foreach (MBone child in bone.Children)
			{
				childVisible |= Filter(child, words);
			}

			bool matches = words.All(word => bone.Name.ToLowerInvariant().Contains(word));
			bone.IsVisible = matches || childVisible;
			if (words.Length > 0)
			{
				bone.IsExpanded = childVisible;
			}
			return bone.IsVisible;
		}
	}
}
