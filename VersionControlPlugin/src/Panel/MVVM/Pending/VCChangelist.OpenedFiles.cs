using System.Linq;
using AlnoTix;

namespace VCPlugin.Panel.MVVM.Pending
{
    public sealed partial class VCChangelist
    {
        /// <summary>
        /// Brings Items in line with the files the server reports opened in this changelist, then
        /// reads their lock, action and type.
        /// </summary>
        private void OnOpenedFilesRetrieved(GetChangelistsFilesEventArgs args)
        {
            foreach (VCChangelistItem item in Items.Where(item => !args.ChangelistsFiles.Contains(item.FilePath)).ToList())
            {
                RemoveItem(item);
            }

            foreach (BelraLor.Path file in args.ChangelistsFiles.Where(IsNewFile).ToList())
            {
                Items.Add(CreateItem(file));
            }

            StartRefreshFilesStatsAsync();
        }
    }
}
