/*
 * Drives PerforceVersionControl through whole workflows against a depot folder made fresh for each
 * test under the temp directory. The constructor creates the depot and workspace folders, and
 * Dispose removes them. Connect configures and initializes a client while the process's current
 * directory is the workspace, and WriteFile creates or rewrites files there. The tests then go
 * through add, edit, move, submit, revert, changelist handling and exclusive checkout, plus a
 * depot that does not exist. Submitted files are made read-only, so both WriteFile and Dispose
 * clear that attribute before touching files.
 */
using System;
using System.IO;
using System.Linq;
using BelraLor;
using BelraLor.VersionControl;
using PerforcePlugin;
using Xunit;
using Path = BelraLor.Path;

namespace Editor.Tests
{
    /// <summary>
    /// Runs PerforceVersionControl against a depot folder in a temporary directory (the server
    /// address names the folder); the workspace root is the directory the client is first used
    /// from.
    /// </summary>
    public class PerforceVersionControlTests : IDisposable
    {
        /// <summary>
        /// Per-test root; m_Depot and m_Workspace are its "depot" and "ws" subfolders.
        /// </summary>
        readonly string m_Root;
        readonly string m_Depot;
        readonly string m_Workspace;

        public PerforceVersionControlTests()
        {
            // The GUID in "N" form (32 hex digits, no hyphens) keeps each test's folders apart,
            // because xUnit builds a new instance for every test.
            m_Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "p4test-" + Guid.NewGuid().ToString("N"));
            m_Depot = System.IO.Path.Combine(m_Root, "depot");
            m_Workspace = System.IO.Path.Combine(m_Root, "ws");
            Directory.CreateDirectory(m_Depot);
            Directory.CreateDirectory(m_Workspace);
        }

        /// <summary>
        /// Submitted files are read-only, and Directory.Delete fails on read-only files, so every
        /// attribute is reset first.
        /// </summary>
        public void Dispose()
        {
            foreach (string file in Directory.GetFiles(m_Root, "*", SearchOption.AllDirectories))
                File.SetAttributes(file, FileAttributes.Normal);
            Directory.Delete(m_Root, true);
        }

        /// <summary>
        /// Initialize runs while the current directory is the workspace, because the client takes
        /// its workspace root from there. The finally block puts the directory back even when the
        /// assertion throws. The current directory is process-wide, so it is changed only for the
        /// length of this call.
        /// </summary>
        PerforceVersionControl Connect(string workspace = "ws")
        {
            var vc = new PerforceVersionControl(new PerforceConfiguration { m_Uri = m_Depot, m_User = "tester", m_Password = "pw", m_WorkSpace = workspace });
            string cwd = Environment.CurrentDirectory;
            Environment.CurrentDirectory = m_Workspace;
            try
            {
                Assert.True(vc.Initialize());
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
            }
            return vc;
        }

        /// <summary>
        /// File.WriteAllText throws on a read-only file, and submitted files are read-only, so the
        /// attribute is cleared before rewriting.
        /// </summary>
        Path WriteFile(string name, string content)
        {
            string file = System.IO.Path.Combine(m_Workspace, name);
            if (File.Exists(file))
                File.SetAttributes(file, FileAttributes.Normal);
            File.WriteAllText(file, content);
            return new Path(file);
        }

        [Fact]
        public void EditMoveToChangelistSubmitAndHistory()
        {
            using (var vc = Connect())
            {
                // Trailing separators are trimmed because the root may be reported with one.
                Assert.Equal(m_Workspace, vc.GetWorkspaceRoot().StringPath.TrimEnd('/', '\\'));
                Path file = WriteFile("level.lsx", "v1");

                Changelist first = vc.CreateChangelist("add level");
                // AddFiles and SubmitChangelist return the files they handled; one file in gives
                // exactly one back.
                Assert.Single(vc.AddFiles(first.ChangelistId, new[] { file }, BelraLor.FileType.File, false));
                Assert.Single(vc.SubmitChangelist(first.ChangelistId));
                Assert.True(vc.IsUnderVersionControl(file));
                // A submit leaves the file read-only until it is checked out again.
                Assert.True((File.GetAttributes(file.StringPath) & FileAttributes.ReadOnly) != 0);

                // Check out in the default changelist, change it, then move it to a new one.
                Assert.Single(vc.EditFiles(Changelist.s_ChangelistIdDefault, new[] { file }, false));
                WriteFile("level.lsx", "v2");
                Changelist second = vc.CreateChangelist("move the door");
                // Moving returns the moved files, and the file must then be listed as opened in
                // the new changelist.
                Assert.Equal(new[] { file }, vc.MoveFilesToChangelist(new[] { file }, second.ChangelistId));
                Assert.Equal(new[] { file }, vc.GetOpenedFiles(null, second.ChangelistId));
                BelraLor.FileInfo stats = vc.GetFilesStats(new[] { file }).Single();
                Assert.Equal(BelraLor.FileAction.Edit, stats.Action);
                Assert.Equal(second.ChangelistId, stats.ClientChangelistId);
                // The workspace still has revision 1 before the second submit.
                Assert.Equal(1, stats.WorkspaceRevision);

                Assert.Single(vc.SubmitChangelist(second.ChangelistId));
                // After the submit the query with changelist id -1 must find no opened file.
                Assert.Empty(vc.GetOpenedFiles(null, -1));
                var history = vc.GetFileHistory(file);
                // History comes newest first: revision 2 from the second changelist, then revision
                // 1.
                Assert.Equal(new[] { 2, 1 }, history.Select(h => h.VersionNumber));
                Assert.Equal(new[] { "move the door", "add level" }, history.Select(h => h.Description));
                Assert.Equal(new[] { second.ChangelistId, first.ChangelistId }, history.Select(h => h.ChangelistId));
                Assert.Equal("tester", history[0].SubmittedBy);
                Assert.False(vc.GetChangelist(second.ChangelistId).IsPending);
            }
        }

        [Fact]
        public void RevertRestoresTheDepotRevisionAndUnchangedFilesAreReverted()
        {
            using (var vc = Connect())
            {
                Path changed = WriteFile("a.txt", "one");
                Path untouched = WriteFile("b.txt", "two");
                Changelist add = vc.CreateChangelist("add");
                vc.AddFiles(add.ChangelistId, new[] { changed, untouched }, BelraLor.FileType.File, false);
                vc.SubmitChangelist(add.ChangelistId);

                vc.EditFiles(Changelist.s_ChangelistIdDefault, new[] { changed, untouched }, false);
                WriteFile("a.txt", "edited");
                // Only b.txt is reverted, since its content matches the depot. a.txt was
                // rewritten, so it stays opened in the default changelist.
                Assert.Equal(new[] { untouched }, vc.RevertUnchangedFiles(new[] { changed, untouched }));
                Assert.Equal(new[] { changed }, vc.GetOpenedFiles(null, Changelist.s_ChangelistIdDefault));

                vc.RevertFiles(new[] { changed });
                // The revert puts the submitted content "one" back on disk.
                Assert.Equal("one", File.ReadAllText(changed.StringPath));
                Assert.Empty(vc.GetOpenedFiles(null, -1));
            }
        }

        [Fact]
        public void ChangelistsAreListedRenamedAndDeleted()
        {
            using (var vc = Connect())
            {
                // Id -1 creates a changelist; passing that changelist's id again returns the same
                // one instead of a new one.
                Changelist pending = vc.GetOrCreateChangelist(-1, "work");
                Assert.Equal(pending.ChangelistId, vc.GetOrCreateChangelist(pending.ChangelistId, "work").ChangelistId);
                Assert.True(vc.RenamePendingChangelist(pending.ChangelistId, "renamed"));
                Assert.Equal("renamed", vc.GetChangelists(null, ChangelistStatus.Pending).Single().Description);

                // A changelist holding an opened file cannot be deleted.
                Path file = WriteFile("c.txt", "x");
                vc.AddFiles(pending.ChangelistId, new[] { file }, BelraLor.FileType.File, false);
                Assert.ThrowsAny<Exception>(() => vc.DeletePendingChangelist(pending.ChangelistId));
                // Reverting returns the number of reverted files, 1 here. The assertion after it
                // expects no changelist to be listed with ChangelistStatus.None.
                Assert.Equal(1, vc.RevertChangelist(pending.ChangelistId, false));
                Assert.Empty(vc.GetChangelists(null, ChangelistStatus.None));
            }
        }

        [Fact]
        public void ExclusiveCheckoutBlocksOtherWorkspaces()
        {
            // Written before either client connects. Both clients initialize from the same
            // workspace folder, so they see the same path.
            Path file = WriteFile("locked.lsx", "x");
            using (var mine = Connect("ws"))
            using (var other = Connect("ws2"))
            {
                Changelist add = mine.CreateChangelist("add");
                mine.AddFiles(add.ChangelistId, new[] { file }, BelraLor.FileType.File, false);
                mine.SubmitChangelist(add.ChangelistId);
                // The second workspace needs the file synced before it can try to open it.
                other.SyncFiles(new[] { file });

                // The last argument asks for an exclusive checkout.
                mine.EditFiles(Changelist.s_ChangelistIdDefault, new[] { file }, true);
                // The second workspace's edit returns nothing opened, and CurrentUser names the
                // holder as user@workspace.
                Assert.Empty(other.EditFiles(Changelist.s_ChangelistIdDefault, new[] { file }, false));
                Assert.Equal("tester@ws", other.GetFilesStats(new[] { file }).Single().CurrentUser);
            }
        }

        [Fact]
        public void UninitializedOrUnreachableDepotFails()
        {
            // The "missing" folder is never created and no password is set, so Initialize must
            // fail.
            var vc = new PerforceVersionControl(new PerforceConfiguration { m_Uri = System.IO.Path.Combine(m_Root, "missing"), m_User = "tester", m_WorkSpace = "ws" });
            Assert.False(vc.Initialize());
            Assert.False(vc.IsConnected());
            // After a failed Initialize, operations throw VersionControlException rather than
            // returning empty results.
            Assert.Throws<VersionControlException>(() => vc.EditFiles(0, new[] { new Path("x.txt") }, false));
            Assert.Throws<VersionControlException>(() => vc.RevertChangelist(1, false));
        }
    }
}
