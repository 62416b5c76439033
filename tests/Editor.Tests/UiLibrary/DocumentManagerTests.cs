/*
 * Exercises DocumentManager end to end with a note document whose text is kept in a temp file and
 * an append command whose undo trims off the text it added. Each test writes note files into its
 * own folder and opens them through a manager that picks NoteDocument.Factory by extension. It
 * then drives the document's Commands stack and checks the text, the modified state, the saved
 * file and the manager's document list. The modified flag follows the stack's position relative to
 * the last save, so undo, redo, join and revert are each checked against it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UiLibrary.Commands;
using UiLibrary.Documents;
using UiLibrary.Views;
using Xunit;

namespace Editor.Tests
{
    // The test's own document type: a text note kept in a file. DocumentManager finds its factory
    // by extension through reflection, as it finds an editor's.
    public sealed class NoteDocument : Document
    {
        /// <summary>
        /// The manager matches Extension against the file's last extension without regard to case.
        /// FileDescription and Extension together make the file dialog filter, and DefaultName
        /// names a document made by NewDocument before it has a file.
        /// </summary>
        public sealed class Factory : Document.Factory
        {
            public override string Extension => "uinote";
            public override string FileDescription => "Notes (*.uinote)";
            public override string DefaultName => "Untitled Note";
            public override string Name => "Note";
            public override Document CreateDocument(DocumentManager manager) => new NoteDocument(manager);
        }

        private NoteDocument(DocumentManager manager) : base(manager) { }

        public string Text { get; set; } = string.Empty;

        /// <summary>
        /// Being false makes OpenDocument hand back the note already open for a path instead of
        /// loading a second copy.
        /// </summary>
        public override bool AllowMultipleInstances => false;

        // An empty file is not a note, so it fails to load.
        public override bool Load(string filePath)
        {
            Text = File.ReadAllText(filePath);
            if (Text.Length == 0)
            {
                return false;
            }
            // fileName is set only after the text passed the check, so a failed load leaves it
            // untouched and the manager keeps nothing.
            fileName = filePath;
            // Clearing the command stack makes the freshly loaded text the unmodified starting
            // point.
            Commands.Clear();
            return true;
        }

        public override bool Save()
        {
            File.WriteAllText(FileName, Text);
            // MarkAsClean records the current stack position as the save point, so undoing below
            // it makes IsModified true again.
            Commands.MarkAsClean();
            return true;
        }

        public override DocumentView CreateView() => throw new NotSupportedException();
    }

    public sealed class AppendNoteCommand : Command
    {
        private readonly NoteDocument note;
        private readonly string text;

        public AppendNoteCommand(NoteDocument note, string text, bool significant = true)
            : base("Append " + text, significant)
        {
            this.note = note;
            this.text = text;
        }

        public override void Do() { base.Do(); note.Text += text; }
        /// <summary>
        /// Undo cuts exactly text.Length characters off the end, which is right only while this
        /// command's text is still the tail, so commands must be undone in reverse order; from
        /// "milk, eggs, bread", undoing ", bread" cuts 7 characters to leave "milk, eggs".
        /// </summary>
        public override void Undo() { note.Text = note.Text.Substring(0, note.Text.Length - text.Length); base.Undo(); }
        public override void Redo() { base.Redo(); note.Text += text; }
    }

    public sealed class DocumentManagerTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder under the temp path, named with a GUID without
        /// dashes, so tests never share files; Dispose deletes it along with everything written
        /// into it.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "uilibrary-" + Guid.NewGuid().ToString("N"));

        public DocumentManagerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Returns the full path, ready to pass to OpenDocument.
        /// </summary>
        private string WriteNote(string name, string text)
        {
            string path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void OpensEditsUndoesRedoesAndSavesANoteThroughTheManager()
        {
            string path = WriteNote("todo.uinote", "milk");
            var manager = new DocumentManager();

            // The cast holds because the manager built the document with the factory found for the
            // ".uinote" extension.
            var note = (NoteDocument)manager.OpenDocument(path);
            var significantChanges = new List<bool>();
            // The handler is attached after opening, so it records only the changes the test
            // makes.
            note.ModifiedStatusChanged += (sender, e) => significantChanges.Add(e.SignificantChange);

            // Name is the file name of the path, without its folder.
            Assert.Equal("todo.uinote", note.Name);
            Assert.Same(note, manager.Documents[0]);
            Assert.IsType<NoteDocument.Factory>(note.DocumentFactory);
            Assert.False(note.IsModified);

            note.Commands.Do(new AppendNoteCommand(note, ", eggs"));
            note.Commands.Do(new AppendNoteCommand(note, ", bread"));
            Assert.True(note.IsModified);
            // The undo name is the command's name, "Append " followed by its text.
            Assert.Equal("Append , bread", note.Commands.UndoCommandName);

            note.Commands.Undo();
            Assert.Equal("milk, eggs", note.Text);
            Assert.Equal("Append , bread", note.Commands.RedoCommandName);
            note.Commands.Redo();
            Assert.Equal("milk, eggs, bread", note.Text);

            Assert.True(manager.SaveDocument(note));
            Assert.Equal("milk, eggs, bread", File.ReadAllText(path));
            Assert.False(note.IsModified);
            // Five notifications, all significant, cover the two appends, the undo, the redo and
            // the save.
            Assert.Equal(new[] { true, true, true, true, true }, significantChanges);

            // Undoing past the save point makes the note modified again.
            note.Commands.Undo();
            Assert.True(note.IsModified);

            // The open note is handed back rather than loaded twice.
            Assert.Same(note, manager.OpenDocument(path));
            // Reopening added nothing to the manager's list.
            Assert.Single(manager.Documents);

            var removed = new List<Document>();
            manager.DocumentWasRemoved += (sender, e) => removed.Add(e.WorkingDocument);
            // CloseDocument removes the note from Documents and raises DocumentWasRemoved with the
            // note as WorkingDocument.
            manager.CloseDocument(note);
            Assert.Empty(manager.Documents);
            Assert.Equal(new Document[] { note }, removed);
        }

        [Fact]
        public void OpeningPicksTheFactoryByTheLastExtensionAndDropsFilesThatFailToLoad()
        {
            var manager = new DocumentManager();

            // Lookup ignores case, so "UINOTE" finds the factory whose Extension is "uinote".
            Assert.IsType<NoteDocument.Factory>(DocumentManager.FindFactory("UINOTE"));
            // Only the part after the last dot of "a.b.uinote" counts, so the note factory is
            // chosen.
            Assert.IsType<NoteDocument>(manager.OpenDocument(WriteNote("a.b.uinote", "x")));
            // The empty file makes Load return false, so OpenDocument returns null and keeps no
            // document.
            Assert.Null(manager.OpenDocument(WriteNote("empty.uinote", "")));
            // A path with no extension throws ApplicationException, and an extension no factory
            // claims throws InvalidOperationException; neither adds to Documents.
            Assert.Throws<ApplicationException>(() => manager.OpenDocument(Path.Combine(folder, "noextension")));
            Assert.Throws<InvalidOperationException>(() => manager.OpenDocument(WriteNote("a.unknownext", "x")));
            // Of the four attempts, only the "a.b.uinote" note was kept.
            Assert.Single(manager.Documents);

            // NewDocument takes the bare extension, without a dot.
            var untitled = manager.NewDocument("uinote");
            Assert.Equal("Untitled Note", untitled.Name);
            Assert.False(untitled.HasValidFileName);
            // The filter joins FileDescription and "*." plus Extension with a bar.
            Assert.Equal("Notes (*.uinote)|*.uinote", untitled.FileDialogFilter);
        }

        [Fact]
        public void InsignificantCommandsAreUndoableWithoutModifyingTheDocument()
        {
            var note = (NoteDocument)new DocumentManager().OpenDocument(WriteNote("n.uinote", "a"));

            // An insignificant command goes on the undo stack but leaves the note unmodified.
            note.Commands.Do(new AppendNoteCommand(note, "b", significant: false));
            Assert.False(note.IsModified);
            Assert.True(note.Commands.CanUndo);

            note.Commands.Do(new AppendNoteCommand(note, "c"));
            Assert.True(note.IsModified);
            // Undoing the only significant change makes the note clean again while "b" stays,
            // giving "ab".
            note.Commands.Undo();
            Assert.False(note.IsModified);
            Assert.Equal("ab", note.Text);

            // A new command drops the redo branch.
            note.Commands.Do(new AppendNoteCommand(note, "d", significant: false));
            Assert.False(note.Commands.CanRedo);
            Assert.Equal("abd", note.Text);
        }

        [Fact]
        public void CompositeAndJoinedCommandsUndoAsOneStep()
        {
            var note = (NoteDocument)new DocumentManager().OpenDocument(WriteNote("n.uinote", "a"));

            // A command built from children does them in order and undoes them in reverse.
            note.Commands.Do(new Command("Cut", true, new AppendNoteCommand(note, "1"), new AppendNoteCommand(note, "2")));
            Assert.Equal("a12", note.Text);
            // The children are undone in reverse, "2" first and then "1", as the append command's
            // tail trimming needs; one Undo empties the stack, so the whole composite was a single
            // entry.
            note.Commands.Undo();
            Assert.Equal("a", note.Text);
            Assert.False(note.Commands.CanUndo);

            // Repeated commands of the same type are merged into the last one.
            note.Commands.JoinAndDo(new AppendNoteCommand(note, "x"));
            // "y" is joined into the "x" entry, so one undo removes "xy" and one redo puts both
            // back.
            note.Commands.JoinAndDo(new AppendNoteCommand(note, "y"));
            Assert.Equal("axy", note.Text);
            note.Commands.Undo();
            Assert.Equal("a", note.Text);
            Assert.False(note.Commands.CanUndo);
            note.Commands.Redo();
            Assert.Equal("axy", note.Text);
        }

        [Fact]
        public void AChangeJoinedToTheSavedCommand_ModifiesTheNote_AndAZoomLikeOneDoesNot()
        {
            var manager = new DocumentManager();
            var note = (NoteDocument)manager.OpenDocument(WriteNote("j.uinote", "a"));
            // The entry that gets saved is the composite "Cut" with "x" joined onto it.
            note.Commands.Do(new Command("Cut", true, new AppendNoteCommand(note, "1")));
            note.Commands.JoinAndDo(new AppendNoteCommand(note, "x"));
            Assert.True(manager.SaveDocument(note));

            // Joining an insignificant command onto the saved entry keeps the note clean.
            note.Commands.JoinAndDo(new AppendNoteCommand(note, "z", significant: false));
            Assert.False(note.IsModified);
            // A significant change joined to that same saved entry marks the note modified.
            note.Commands.JoinAndDo(new AppendNoteCommand(note, "y"));
            Assert.True(note.IsModified);
        }

        [Fact]
        public void RevertingDropsTheChanges()
        {
            string path = WriteNote("r.uinote", "keep");
            var manager = new DocumentManager();
            var note = (NoteDocument)manager.OpenDocument(path);
            // Do takes several commands in one call; both appends run, giving "keep lose this"
            // before the revert.
            note.Commands.Do(new AppendNoteCommand(note, " lose"), new AppendNoteCommand(note, " this"));

            // Revert brings back the last saved text and a clean state, and the file is not
            // written.
            manager.RevertDocument(note);

            Assert.Equal("keep", note.Text);
            Assert.False(note.IsModified);
            Assert.Equal("keep", File.ReadAllText(path));
        }

        [Fact]
        public void RevertingANoteUndoneBeforeItsSave_RedoesItBackToTheSave()
        {
            var manager = new DocumentManager();
            var note = (NoteDocument)manager.OpenDocument(WriteNote("s.uinote", "a"));
            note.Commands.Do(new AppendNoteCommand(note, "b"));
            Assert.True(manager.SaveDocument(note));
            // After the undo the note reads "a" and is modified, one step below its save point.
            note.Commands.Undo();

            // Revert returns the note to its saved state, "ab", which is also what the file holds,
            // and clears the modified flag.
            manager.RevertDocument(note);

            Assert.Equal("ab", note.Text);
            Assert.False(note.IsModified);
        }
    }
}
