// Stand-in for ScintillaNET's document objects: lines, ranges, selection, undo/redo, find and
// the bindable editing commands, all working on the text of the Scintilla stand-in.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace ScintillaNET
{
    public class Line
    {
        readonly Scintilla m_Scintilla;

        internal Line(Scintilla scintilla, int number)
        {
            m_Scintilla = scintilla;
            Number = number;
        }

        public int Number { get; private set; }

        public int StartPosition
        {
            get { return m_Scintilla.LineStart(Number); }
        }

        /// <summary>The position after the line's end-of-line characters.</summary>
        public int EndPosition
        {
            get { return Number + 1 < m_Scintilla.Lines.Count ? m_Scintilla.LineStart(Number + 1) : m_Scintilla.TextLength; }
        }

        public int Length
        {
            get { return EndPosition - StartPosition; }
        }

        /// <summary>The line's text, end of line included.</summary>
        public string Text
        {
            get { return Number < m_Scintilla.Lines.Count ? m_Scintilla.Doc.Substring(StartPosition, Length) : ""; }
        }

        public Line Next
        {
            get { return Number + 1 < m_Scintilla.Lines.Count ? new Line(m_Scintilla, Number + 1) : null; }
        }

        public Line Previous
        {
            get { return Number > 0 ? new Line(m_Scintilla, Number - 1) : null; }
        }

        public int FoldLevel
        {
            get
            {
                int level;
                return m_Scintilla.FoldLevels.TryGetValue(Number, out level) ? level : Scintilla.FoldLevelBase;
            }
            set { m_Scintilla.FoldLevels[Number] = value; }
        }

        public bool IsFoldPoint
        {
            get { return m_Scintilla.FoldHeaders.Contains(Number); }
            set
            {
                if (value)
                    m_Scintilla.FoldHeaders.Add(Number);
                else
                    m_Scintilla.FoldHeaders.Remove(Number);
            }
        }

        public bool FoldExpanded
        {
            get { return !m_Scintilla.CollapsedLines.Contains(Number); }
        }

        public bool IsVisible
        {
            get { return !m_Scintilla.HiddenLines.Contains(Number); }
            set
            {
                if (value)
                    m_Scintilla.HiddenLines.Remove(Number);
                else
                    m_Scintilla.HiddenLines.Add(Number);
                m_Scintilla.MarginArea.Invalidate();
            }
        }

        public void AddMarker(int markerNumber)
        {
            int mask;
            m_Scintilla.LineMarkers.TryGetValue(Number, out mask);
            m_Scintilla.LineMarkers[Number] = mask | (1 << markerNumber);
            m_Scintilla.MarginArea.Invalidate();
        }

        public void AddMarker(Marker marker)
        {
            AddMarker(marker.Number);
        }

        public void DeleteMarker(int markerNumber)
        {
            int mask;
            if (m_Scintilla.LineMarkers.TryGetValue(Number, out mask))
                m_Scintilla.LineMarkers[Number] = mask & ~(1 << markerNumber);
            m_Scintilla.MarginArea.Invalidate();
        }

        public void DeleteMarker(Marker marker)
        {
            DeleteMarker(marker.Number);
        }

        /// <summary>The numbers of the markers on this line as a bit mask.</summary>
        public int GetMarkerMask()
        {
            int mask;
            return m_Scintilla.LineMarkers.TryGetValue(Number, out mask) ? mask : 0;
        }

        /// <summary>Shows the line, unhiding it if a fold hid it, and scrolls to it.</summary>
        public void EnsureVisible()
        {
            // This only unhides this one line and scrolls to it; CollapsedLines is left as it is.
            // Scintilla's EnsureVisible instead expands the folds that hide the line and does not
            // scroll.
            IsVisible = true;
            int caret = m_Scintilla.CurrentPos;
            m_Scintilla.Edit.Select(StartPosition, 0);
            m_Scintilla.Edit.ScrollToCaret();
            m_Scintilla.Edit.Select(caret, 0);
        }

        /// <summary>Moves the caret to the start of the line.</summary>
        public void Goto()
        {
            m_Scintilla.CurrentPos = StartPosition;
            m_Scintilla.Edit.ScrollToCaret();
        }

        public override bool Equals(object obj)
        {
            Line other = obj as Line;
            return other != null && other.m_Scintilla == m_Scintilla && other.Number == Number;
        }

        public override int GetHashCode()
        {
            return Number;
        }
    }

    public class LineCollection : IEnumerable<Line>
    {
        readonly Scintilla m_Scintilla;

        internal LineCollection(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        public int Count
        {
            get
            {
                return m_Scintilla.LineStarts.Count;
            }
        }

        public Line this[int index]
        {
            get { return new Line(m_Scintilla, index); }
        }

        public Line FromPosition(int position)
        {
            return new Line(m_Scintilla, m_Scintilla.LineFromPosition(position));
        }

        public IEnumerator<Line> GetEnumerator()
        {
            int count = Count;
            for (int i = 0; i < count; i++)
                yield return new Line(m_Scintilla, i);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Range
    {
        public Range(int start, int end, Scintilla scintilla)
        {
            Start = Math.Min(start, end);
            End = Math.Max(start, end);
            Scintilla = scintilla;
        }

        public int Start { get; private set; }
        public int End { get; private set; }
        public Scintilla Scintilla { get; private set; }

        public int Length
        {
            get { return End - Start; }
        }

        public string Text
        {
            get
            {
                string text = Scintilla.Doc;
                int start = Math.Min(Start, text.Length);
                return text.Substring(start, Math.Min(End, text.Length) - start);
            }
        }

        public Line StartingLine
        {
            get { return Scintilla.Lines.FromPosition(Start); }
        }

        public Line EndingLine
        {
            get { return Scintilla.Lines.FromPosition(End); }
        }

        public void Select()
        {
            Scintilla.Edit.Select(Start, Length);
            Scintilla.CheckSelection();
        }

        public void SetIndicator(int indicator)
        {
            Scintilla.IndicatorRanges.Add(new[] { indicator, Start, End });
        }

        public void ClearIndicator(int indicator)
        {
            Scintilla.IndicatorRanges.RemoveAll(r => r[0] == indicator && r[1] < End && r[2] > Start);
        }
    }

    public class Selection
    {
        readonly Scintilla m_Scintilla;

        internal Selection(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        /// <summary>Setting the start moves the anchor and keeps the caret.</summary>
        public int Start
        {
            get { return m_Scintilla.Edit.SelectionStart; }
            set { Set(value, m_Scintilla.CurrentPos); }
        }

        /// <summary>Setting the end moves the caret and keeps the anchor.</summary>
        public int End
        {
            get { return m_Scintilla.Edit.SelectionStart + m_Scintilla.SelLength; }
            set { Set(m_Scintilla.Edit.SelectionStart, value); }
        }

        public int Length
        {
            get { return m_Scintilla.SelLength; }
        }

        public string Text
        {
            get { return m_Scintilla.Edit.SelectedText; }
            set
            {
                m_Scintilla.Edit.SelectedText = value ?? "";
                m_Scintilla.CheckSelection();
            }
        }

        void Set(int anchor, int caret)
        {
            int length = m_Scintilla.TextLength;
            anchor = Math.Max(0, Math.Min(anchor, length));
            caret = Math.Max(0, Math.Min(caret, length));
            m_Scintilla.Edit.Select(Math.Min(anchor, caret), Math.Abs(caret - anchor));
            m_Scintilla.CheckSelection();
        }
    }

    public class UndoRedo
    {
        class Step
        {
            public string Text;
            public int SelStart, SelLength, TypedEnd;
        }

        readonly Scintilla m_Scintilla;
        readonly List<Step> m_Undo = new List<Step>();
        readonly List<Step> m_Redo = new List<Step>();
        bool m_Applying;

        internal UndoRedo(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        public bool CanUndo
        {
            get { return m_Undo.Count > 0; }
        }

        public bool CanRedo
        {
            get { return m_Redo.Count > 0; }
        }

        /// <summary>
        /// Keeps the text before a change. Characters typed one after another form one step.
        /// </summary>
        internal void Record(string before, int selStart, int selLength, int position, string deleted, string inserted)
        {
            if (m_Applying)
                return;
            m_Redo.Clear();
            bool typing = deleted.Length == 0 && inserted.Length == 1 && inserted != "\n" && !char.IsWhiteSpace(inserted[0]);
            Step last = m_Undo.Count > 0 ? m_Undo[m_Undo.Count - 1] : null;
            if (typing && last != null && last.TypedEnd == position)
            {
                last.TypedEnd = position + 1;
                return;
            }
            m_Undo.Add(new Step { Text = before, SelStart = selStart, SelLength = selLength, TypedEnd = typing ? position + 1 : -1 });
        }

        public void Undo()
        {
            Move(m_Undo, m_Redo);
        }

        public void Redo()
        {
            Move(m_Redo, m_Undo);
        }

        void Move(List<Step> from, List<Step> to)
        {
            if (from.Count == 0)
                return;
            Step step = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            var edit = m_Scintilla.Edit;
            to.Add(new Step { Text = edit.Text, SelStart = edit.SelectionStart, SelLength = m_Scintilla.SelLength, TypedEnd = -1 });
            m_Applying = true;
            try
            {
                edit.Text = step.Text;
                edit.Select(Math.Min(step.SelStart, edit.TextLength), step.SelLength);
                m_Scintilla.CheckSelection();
            }
            finally
            {
                m_Applying = false;
            }
        }

        public void EmptyUndoBuffer()
        {
            m_Undo.Clear();
            m_Redo.Clear();
        }
    }

    [Flags]
    public enum SearchFlags
    {
        Empty = 0,
        WholeWord = 0x2,
        MatchCase = 0x4,
        WordStart = 0x00100000,
        RegExp = 0x00200000,
        Posix = 0x00400000
    }

    public class FindReplace
    {
        /// <summary>The indicator that HighlightAll marks ranges with.</summary>
        public const int HighlightIndicator = 20;
        readonly Scintilla m_Scintilla;

        internal FindReplace(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        public List<Range> FindAll(string searchString)
        {
            return FindAll(searchString, SearchFlags.Empty);
        }

        /// <summary>Every non-overlapping match in the document, in order.</summary>
        public List<Range> FindAll(string searchString, SearchFlags flags)
        {
            var ranges = new List<Range>();
            if (string.IsNullOrEmpty(searchString))
                return ranges;
            string text = m_Scintilla.Doc;
            if ((flags & SearchFlags.RegExp) != 0)
            {
                var options = (flags & SearchFlags.MatchCase) != 0 ? RegexOptions.None : RegexOptions.IgnoreCase;
                foreach (Match match in Regex.Matches(text, searchString, options | RegexOptions.Multiline))
                    if (match.Length > 0)
                        ranges.Add(new Range(match.Index, match.Index + match.Length, m_Scintilla));
                return ranges;
            }
            var comparison = (flags & SearchFlags.MatchCase) != 0 ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            int index = 0;
            while ((index = text.IndexOf(searchString, index, comparison)) >= 0)
            {
                int end = index + searchString.Length;
                bool startOk = index == 0 || !Scintilla.IsWordChar(text[index - 1]);
                bool endOk = end == text.Length || !Scintilla.IsWordChar(text[end]);
                if (((flags & SearchFlags.WholeWord) == 0 || (startOk && endOk)) && ((flags & SearchFlags.WordStart) == 0 || startOk))
                {
                    ranges.Add(new Range(index, end, m_Scintilla));
                    index = end;
                }
                else
                    index++;
            }
            return ranges;
        }

        /// <summary>Marks the ranges with the highlight indicator, replacing earlier highlights.</summary>
        public void HighlightAll(IList<Range> ranges)
        {
            m_Scintilla.IndicatorRanges.RemoveAll(r => r[0] == HighlightIndicator);
            foreach (Range range in ranges)
                new Range(range.Start, range.End, m_Scintilla).SetIndicator(HighlightIndicator);
        }
    }

    public class Caret
    {
        readonly Scintilla m_Scintilla;

        internal Caret(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
            CurrentLineBackgroundColor = System.Drawing.Color.Yellow;
        }

        public int Position
        {
            get { return m_Scintilla.CurrentPos; }
            set { m_Scintilla.CurrentPos = value; }
        }

        /// <summary>The caret's line; setting it moves the caret to that line's start.</summary>
        public int LineNumber
        {
            get { return m_Scintilla.LineFromPosition(m_Scintilla.CurrentPos); }
            set { m_Scintilla.CurrentPos = m_Scintilla.LineStart(value); }
        }

        public System.Drawing.Color CurrentLineBackgroundColor { get; set; }

        public void EnsureVisible()
        {
            m_Scintilla.Edit.ScrollToCaret();
        }
    }

    public enum BindableCommand
    {
        Undo,
        Redo,
        Cut,
        Copy,
        Paste,
        Clear,
        SelectAll,
        DeleteBack,
        DeleteBackNotLine
    }

    public class Commands
    {
        readonly Scintilla m_Scintilla;

        internal Commands(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        public bool Execute(BindableCommand command)
        {
            var edit = m_Scintilla.Edit;
            bool editable = !m_Scintilla.IsReadOnly;
            switch (command)
            {
                case BindableCommand.Undo: m_Scintilla.UndoRedo.Undo(); break;
                case BindableCommand.Redo: m_Scintilla.UndoRedo.Redo(); break;
                case BindableCommand.Cut: if (editable) edit.Cut(); break;
                case BindableCommand.Copy: edit.Copy(); break;
                case BindableCommand.Paste: if (editable) edit.Paste(); break;
                case BindableCommand.SelectAll: edit.SelectAll(); break;
                // With nothing selected, Clear does nothing here. Scintilla's Clear command
                // deletes the character after the caret.
                case BindableCommand.Clear:
                    if (editable && m_Scintilla.SelLength > 0) edit.SelectedText = "";
                    break;
                case BindableCommand.DeleteBack:
                case BindableCommand.DeleteBackNotLine:
                    if (!editable)
                        break;
                    if (m_Scintilla.SelLength > 0)
                        edit.SelectedText = "";
                    else if (edit.SelectionStart > 0)
                    {
                        // The "not line" form does not join a line to the one before it.
                        char previous = edit.Text[edit.SelectionStart - 1];
                        if (command == BindableCommand.DeleteBack || previous != '\n')
                        {
                            int length = previous == '\n' && edit.SelectionStart > 1 && edit.Text[edit.SelectionStart - 2] == '\r' ? 2 : 1;
                            edit.Select(edit.SelectionStart - length, length);
                            edit.SelectedText = "";
                        }
                    }
                    break;
                default: return false;
            }
            m_Scintilla.CheckSelection();
            return true;
        }
    }
}
