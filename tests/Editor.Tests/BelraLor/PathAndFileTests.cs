/*
 * Tests the path type and the file and folder helpers that the aliases at the top map Path, File
 * and Directory to, using real files on disk. Path values are compared whatever their case,
 * separator style or trailing separator, and convert to and from strings. File, Directory and
 * FileInfo calls are checked against files made in a TempFolder. Each TempFolder is a uniquely
 * named folder under the system temp path. Its Dispose clears file attributes and then deletes the
 * whole tree, so a test leaves nothing behind even when it made a file read-only.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BelraLor;
using Xunit;
using Path = BelraLor.Path;
using Directory = BelraLor.IO.Directory;
using File = BelraLor.IO.File;

namespace Editor.Tests
{
    /// <summary>
    /// A scratch folder for one test, meant to be used in a using block so that it is deleted
    /// however the test ends.
    /// </summary>
    public sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // The "N" format gives the Guid as 32 hex digits with no hyphens, so each instance
            // gets its own folder and tests running side by side don't share files.
            Root = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "belralor-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(Root);
        }

        public string Root { get; }

        public string Combine(params string[] parts)
        {
            // Root always comes first, so Combine("Mods", "Shared") gives the folder Mods\Shared
            // under Root, joined with the platform's separator.
            return System.IO.Path.Combine(new[] { Root }.Concat(parts).ToArray());
        }

        public void Dispose()
        {
            // ReadOnlyFlagIsReadAndChanged makes a file read-only. Resetting every file to Normal
            // first keeps the recursive delete below from stopping at such a file.
            foreach (var file in System.IO.Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
                System.IO.File.SetAttributes(file, FileAttributes.Normal);
            System.IO.Directory.Delete(Root, true);
        }
    }

    public class PathTests
    {
        [Fact]
        public void PathsNamingTheSameFileAreEqual()
        {
            // The set is hashed, so the Contains on the next line also shows that GetHashCode
            // agrees for spellings that differ in case and separator.
            var set = new HashSet<Path> { new Path(@"Data\Levels\Main.lsx") };

            Assert.Contains((Path)"data/levels/MAIN.lsx", set);
            // A trailing separator is ignored, and a backslash matches a forward slash.
            Assert.True(new Path(@"Data\Levels\") == new Path("Data/Levels"));
            // The extension is part of the comparison: the same name with .lsx and with .lsf are
            // different paths.
            Assert.False(new Path("Data/Levels/Main.lsx") == new Path("Data/Levels/Main.lsf"));
            // Comparing with null gives false and does not throw.
            Assert.False(new Path("a") == null);
        }

        [Fact]
        public void PathConvertsToAndFromText()
        {
            // Implicit conversions both ways; the text keeps the forward slashes it was given.
            Path path = "Public/Shared/Stats.txt";
            string text = path;

            Assert.Equal("Public/Shared/Stats.txt", text);
            Assert.Equal(".txt", path.GetExtension());
            Assert.Equal("Stats.txt", path.GetFileName());
            Assert.True(Path.Empty.IsEmpty);
            // A string of spaces only is not a valid path.
            Assert.False(Path.CheckIsPathValid("  "));
        }

        [Fact]
        public void WindowsSeparatorsNameFilesHere()
        {
            using (var temp = new TempFolder())
            {
                System.IO.Directory.CreateDirectory(temp.Combine("Mods", "Shared"));
                System.IO.File.WriteAllText(temp.Combine("Mods", "Shared", "meta.lsx"), "x");

                // Backslashes are appended to a root that the runtime built, so the path mixes
                // separators; the helpers must still find the real file.
                var path = new Path(temp.Root + @"\Mods\Shared\meta.lsx");

                Assert.True(File.Exists(path));
                Assert.Equal("meta", Path.GetFileNameWithoutExtension(path));
                // GetDirectoryName returns a string, which is cast back to a Path for
                // Directory.Exists.
                Assert.True(Directory.Exists((Path)Path.GetDirectoryName(path)));
            }
        }
    }

    public class FileTests
    {
        [Fact]
        public void FileRoundTripAndExistence()
        {
            using (var temp = new TempFolder())
            {
                Path file = temp.Combine("settings.json");

                Assert.False(File.Exists(file));
                File.WriteAllText(file, "{ }");
                File.AppendAllText(file, "\n");
                Assert.True(File.Exists(file));
                Assert.Equal("{ }\n", File.ReadAllText(file));
                // "{ }" plus the appended "\n" makes 4 one-byte characters, so the stream is 4
                // long.
                using (var stream = File.Open(file, FileMode.Open, FileAccess.Read))
                    Assert.Equal(4, stream.Length);

                // A folder is not a file.
                Assert.False(File.Exists((Path)temp.Root));
                File.Delete(file);
                Assert.False(File.Exists(file));
            }
        }

        [Fact]
        public void MoveRefusesToOverwrite()
        {
            using (var temp = new TempFolder())
            {
                Path from = temp.Combine("a.xml");
                Path to = temp.Combine("b.xml");
                File.WriteAllText(from, "a");
                File.WriteAllText(to, "b");

                // Move reports an existing target by returning false rather than throwing, and
                // leaves the target's text as it was.
                Assert.False(File.Move(from, to));
                Assert.Equal("b", File.ReadAllText(to));

                File.Delete(to);
                Assert.True(File.Move(from, to));
                Assert.False(File.Exists(from));
                // With the source already moved away, Move returns false again.
                Assert.False(File.Move(from, to));
            }
        }

        [Fact]
        public void ReadOnlyFlagIsReadAndChanged()
        {
            using (var temp = new TempFolder())
            {
                string file = temp.Combine("locked.lsf");
                System.IO.File.WriteAllText(file, "data");
                System.IO.File.SetAttributes(file, FileAttributes.ReadOnly);

                var info = new BelraLor.IO.FileInfo(file);
                Assert.True(info.Exists);
                Assert.True(info.IsReadOnly);
                // "data" is written as 4 bytes, so Length is 4.
                Assert.Equal(4, info.Length);

                // The setter changes the attribute on disk; a new FileInfo is read on the next
                // line to show that.
                info.IsReadOnly = false;

                Assert.False(new BelraLor.IO.FileInfo(file).IsReadOnly);
                Assert.False(new BelraLor.IO.FileInfo(temp.Combine("missing.lsf")).Exists);
            }
        }

        [Fact]
        public void FolderTreeIsCreatedListedAndDeleted()
        {
            using (var temp = new TempFolder())
            {
                Path deep = temp.Combine("Levels", "Arena", "Terrains");
                Directory.CreateDirectory(deep);
                File.WriteAllText(temp.Combine("Levels", "level.lsx"), "");
                File.WriteAllText(temp.Combine("Levels", "Arena", "arena.lsx"), "");
                File.WriteAllText(temp.Combine("Levels", "Arena", "notes.txt"), "");
                File.WriteAllText(temp.Combine("Levels", "Arena", "Terrains", "t.lsx"), "");

                Path levels = temp.Combine("Levels");
                Assert.True(Directory.Exists(deep));
                // Without a search option only the top folder is searched: of the three .lsx files
                // only level.lsx is found.
                Assert.Equal(new[] { "level.lsx" }, Directory.GetFiles(levels, "*.lsx").Select(System.IO.Path.GetFileName));
                // A recursive listing comes in no set order, so the names are sorted before they
                // are compared.
                Assert.Equal(new[] { "arena.lsx", "level.lsx", "t.lsx" },
                    Directory.GetFiles(levels, "*.lsx", SearchOption.AllDirectories).Select(System.IO.Path.GetFileName).OrderBy(n => n));
                Assert.Equal(new[] { "Arena" }, Directory.GetDirectories(levels).Select(System.IO.Path.GetFileName));
                Assert.Equal(new[] { "Terrains" }, Directory.GetDirectories(levels, "Terrains", SearchOption.AllDirectories).Select(System.IO.Path.GetFileName));
                // GetParent of a file gives its folder, and FullName matches the path that
                // TempFolder.Combine builds.
                Assert.Equal(temp.Combine("Levels", "Arena"), Directory.GetParent(temp.Combine("Levels", "Arena", "arena.lsx")).FullName);

                Directory.Delete(levels, true);
                Assert.False(Directory.Exists(levels));
                // The recursive delete removes Levels and everything under it, but not the folder
                // that holds it.
                Assert.True(Directory.Exists((Path)temp.Root));
            }
        }

        [Fact]
        public void FolderNamedLikeAFileIsRefused()
        {
            using (var temp = new TempFolder())
            {
                // A folder name with a file extension is refused with an IOException; a blank name
                // is refused with an ArgumentException.
                Assert.Throws<IOException>(() => Directory.CreateDirectory(temp.Combine("textures.dds")));
                Assert.Throws<ArgumentException>(() => Directory.CreateDirectory((Path)" "));
            }
        }
    }
}
