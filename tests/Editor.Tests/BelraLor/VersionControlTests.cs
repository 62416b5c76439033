/*
 * Checks the version control model without a server. NullVersionControl keeps added files in
 * memory, FileInfo derives a status from its revisions and actions, and the next-name helper picks
 * the first free numbered name.
 */
using System.Linq;
using BelraLor;
using BelraLor.Helpers;
using BelraLor.VersionControl;
using Xunit;
using Path = BelraLor.Path;

namespace Editor.Tests
{
    public class VersionControlTests
    {
        [Fact]
        public void WithoutServerAddedFilesAreTrackedUntilReverted()
        {
            using (var temp = new TempFolder())
            {
                Path existing = temp.Combine("level.lsx");
                Path missing = temp.Combine("new.lsx");
                Path unknown = temp.Combine("other.lsx");
                System.IO.File.WriteAllText(existing, "");
                IVersionControl vc = new NullVersionControl();

                // AddFiles also accepts a file that does not exist on disk, and returns both
                // paths.
                Assert.Equal(new[] { existing, missing }, vc.AddFiles(Changelist.s_ChangelistIdDefault, new[] { existing, missing }, BelraLor.FileType.Text, false));

                var stats = vc.GetFilesStats(new[] { existing, missing, unknown });
                // Only added files get stats: other.lsx was never added and is left out, and every
                // tracked file counts as open for edit.
                Assert.Equal(new[] { existing, missing }, stats.Select(s => s.ClientPath));
                Assert.All(stats, s => Assert.Equal(FileAction.Edit, s.Action));
                Assert.All(stats, s => Assert.Equal(FileStatus.Open, s.Status));

                // The returned list holds the files taken out of tracking, here the missing one,
                // while the file on disk stays tracked.
                Assert.Equal(new[] { missing }, vc.RevertUnchangedFiles(new[] { existing, missing }));
                Assert.Equal(new[] { existing }, vc.GetFilesStats(new[] { existing, missing }).Select(s => s.ClientPath));
            }
        }

        [Fact]
        public void StatusFollowsRevisionsAndActions()
        {
            var info = new FileInfo { WorkspaceRevision = 3, HeadRevision = 3 };
            Assert.Equal(FileStatus.InSync, info.Status);

            info.Action = FileAction.MoveAdd;
            Assert.Equal(FileStatus.Open, info.Status);

            info.HeadRevision = 4;
            // A head revision ahead of the workspace gives OutSync even while the file is open for
            // an action.
            Assert.Equal(FileStatus.OutSync, info.Status);

            // Deleted at head but added again here: open, whatever the revisions.
            info.HeadAction = FileAction.Delete;
            info.Action = FileAction.Add;
            Assert.Equal(FileStatus.Open, info.Status);
        }

        [Fact]
        public void NextNameSkipsNamesInUse()
        {
            Assert.Equal("New_Stat_1", NextNameGeneratorHelper.CreateNextName(new string[0], "New_Stat_"));
            // Numbers start at 1, and the first unused one is taken: 1 and 2 are in use, so the
            // result is 3, although 4 is in use as well.
            Assert.Equal("New_Stat_3", NextNameGeneratorHelper.CreateNextName(new[] { "New_Stat_1", "New_Stat_2", "New_Stat_4" }, "New_Stat_"));
        }
    }
}
