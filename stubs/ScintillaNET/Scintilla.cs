// Stand-in for the ScintillaNET editor control (its object-model API: Scintilla with Lines,
// Selection, UndoRedo, FindReplace, AutoComplete, CallTip, Markers, Indicators, Styles, Margins,
// Caret and the native interface), built over a WinForms TextBox. Text, selection, undo/redo,
// find, auto-completion, call tips and the editor events work; styling is recorded for the
// container lexer but the text is drawn plain; folding is recorded and shown in the fold margin.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Scintilla : Control, INativeScintilla, ISupportInitialize
    {
        internal const int FoldLevelBase = 0x400;

        readonly TextBox m_Edit;
        readonly MarginArea m_MarginArea;
        string m_LastText = "";
        List<int> m_LineStarts;
        int m_LastSelStart, m_LastSelLength;
        char? m_TypedChar;
        bool m_PopUp = true;

        // Container-lexer styling: one style byte per character.
        readonly List<byte> m_Styles = new List<byte>();
        int m_StylingPos, m_EndStyled;

        internal readonly Dictionary<int, int> LineMarkers = new Dictionary<int, int>();
        internal readonly Dictionary<int, int> FoldLevels = new Dictionary<int, int>();
        internal readonly HashSet<int> FoldHeaders = new HashSet<int>();
        internal readonly HashSet<int> HiddenLines = new HashSet<int>();
        internal readonly HashSet<int> CollapsedLines = new HashSet<int>();
        internal readonly List<int[]> IndicatorRanges = new List<int[]>();

        public Scintilla()
        {
            m_Edit = new TextBox
            {
                Multiline = true,
                AcceptsReturn = true,
                AcceptsTab = true,
                WordWrap = false,
                ScrollBars = ScrollBars.Both,
                Dock = DockStyle.Fill,
                BorderStyle = BorderStyle.None,
                HideSelection = false,
                Font = new Font(FontFamily.GenericMonospace, 10f),
            };
            Margins = new MarginCollection(this);
            m_MarginArea = new MarginArea(this) { Dock = DockStyle.Left };
            Controls.Add(m_Edit);
            Controls.Add(m_MarginArea);
            Size = new Size(200, 100);

            Lines = new LineCollection(this);
            Selection = new Selection(this);
            UndoRedo = new UndoRedo(this);
            FindReplace = new FindReplace(this);
            AutoComplete = new AutoComplete(this);
            CallTip = new CallTip(this);
            Markers = new MarkerCollection(this);
            Indicators = new IndicatorCollection();
            Styles = new StyleCollection();
            Caret = new Caret(this);
            Commands = new Commands(this);
            Indentation = new Indentation();
            ConfigurationManager = new ConfigurationManager();
            Lexing = new Lexing();
            Folding = new Folding();
            Scrolling = new Scrolling();

            m_Edit.TextChanged += OnEditTextChanged;
            m_Edit.KeyDown += OnEditKeyDown;
            m_Edit.KeyPress += (s, e) => { m_TypedChar = e.KeyChar; OnKeyPress(e); };
            m_Edit.KeyUp += (s, e) => { OnKeyUp(e); CheckSelection(); };
            m_Edit.PreviewKeyDown += (s, e) => OnPreviewKeyDown(e);
            m_Edit.MouseClick += (s, e) => OnMouseClick(Offset(e));
            m_Edit.MouseDown += (s, e) => OnMouseDown(Offset(e));
            m_Edit.MouseUp += (s, e) => { OnMouseUp(Offset(e)); CheckSelection(); };
            m_Edit.Click += (s, e) => OnClick(e);
            m_Edit.DoubleClick += (s, e) => OnDoubleClick(e);
            m_Edit.GotFocus += (s, e) => OnGotFocus(e);
            m_Edit.LostFocus += (s, e) => OnLostFocus(e);
            m_Edit.MouseWheel += (s, e) => m_MarginArea.Invalidate();
            m_Edit.MouseHover += (s, e) => OnEditMouseHover();
            m_Edit.Resize += (s, e) => m_MarginArea.Invalidate();
        }

        MouseEventArgs Offset(MouseEventArgs e)
        {
            return new MouseEventArgs(e.Button, e.Clicks, e.X + m_Edit.Left, e.Y + m_Edit.Top, e.Delta);
        }

        #region Object model

        public LineCollection Lines { get; private set; }
        public Selection Selection { get; private set; }
        public UndoRedo UndoRedo { get; private set; }
        public FindReplace FindReplace { get; private set; }
        public AutoComplete AutoComplete { get; private set; }
        public CallTip CallTip { get; private set; }
        public MarkerCollection Markers { get; private set; }
        public IndicatorCollection Indicators { get; private set; }
        public StyleCollection Styles { get; private set; }
        public MarginCollection Margins { get; private set; }
        public Caret Caret { get; private set; }
        public Commands Commands { get; private set; }
        public Indentation Indentation { get; private set; }
        public ConfigurationManager ConfigurationManager { get; private set; }
        public Lexing Lexing { get; private set; }
        public Folding Folding { get; private set; }
        public Scrolling Scrolling { get; private set; }

        public INativeScintilla NativeInterface
        {
            get { return this; }
        }

        /// <summary>The text box that holds and shows the document.</summary>
        internal TextBox Edit
        {
            get { return m_Edit; }
        }

        internal MarginArea MarginArea
        {
            get { return m_MarginArea; }
        }

        #endregion

        #region Events

        public event EventHandler<CharAddedEventArgs> CharAdded;
        public event EventHandler<TextModifiedEventArgs> TextInserted;
        public event EventHandler<TextModifiedEventArgs> TextDeleted;
        public event EventHandler SelectionChanged;
        public event EventHandler<AutoCompleteAcceptedEventArgs> AutoCompleteAccepted;
        public event EventHandler<StyleNeededEventArgs> StyleNeeded;
        public event EventHandler<MarginClickEventArgs> MarginClick;
        public event EventHandler<ScintillaMouseEventArgs> DwellStart;

        /// <summary>The pointer rested over the text: the position under it.</summary>
        protected virtual void OnDwellStart(ScintillaMouseEventArgs e)
        {
            DwellStart?.Invoke(this, e);
        }

        void OnEditMouseHover()
        {
            Point point = PointToClient(MousePosition);
            OnDwellStart(new ScintillaMouseEventArgs(point.X, point.Y, PositionFromPoint(point.X, point.Y)));
        }

        internal void RaiseAutoCompleteAccepted(AutoCompleteAcceptedEventArgs e)
        {
            AutoCompleteAccepted?.Invoke(this, e);
        }

        /// <summary>The margins are part of the control: their mouse-ups are the control's.</summary>
        internal void RaiseMarginMouseUp(MouseEventArgs e)
        {
            OnMouseUp(e);
        }

        internal void RaiseMarginClick(MarginClickEventArgs e)
        {
            MarginClick?.Invoke(this, e);
        }

        #endregion

        #region Text and positions

        public override string Text
        {
            get { return m_Edit.Text; }
            set { m_Edit.Text = value ?? ""; }
        }

        public int TextLength
        {
            get { return m_LastText.Length; }
        }

        public bool IsReadOnly
        {
            get { return m_Edit.ReadOnly; }
            set { m_Edit.ReadOnly = value; }
        }

        /// <summary>
        /// The selected length, read from the selected text: a text box under Mono miscounts
        /// line breaks in SelectionLength.
        /// </summary>
        internal int SelLength
        {
            get { return m_Edit.SelectedText.Length; }
        }

        /// <summary>The caret: the end of the selection.</summary>
        public int CurrentPos
        {
            get { return m_Edit.SelectionStart + SelLength; }
            set
            {
                m_Edit.Select(Math.Max(0, Math.Min(value, TextLength)), 0);
                CheckSelection();
            }
        }

        public void InsertText(string text)
        {
            InsertText(CurrentPos, text);
        }

        /// <summary>Inserts at a position; a caret after it moves along with the text.</summary>
        public void InsertText(int position, string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            int start = m_Edit.SelectionStart, length = SelLength;
            position = Math.Max(0, Math.Min(position, TextLength));
            // Read-only is lifted for the insertion, so text goes in even while IsReadOnly is set;
            // Scintilla's read-only mode refuses programmatic insertions as well.
            bool wasReadOnly = m_Edit.ReadOnly;
            m_Edit.ReadOnly = false;
            m_Edit.Select(position, 0);
            m_Edit.SelectedText = text;
            m_Edit.ReadOnly = wasReadOnly;
            if (start >= position)
                start += text.Length;
            else if (start + length > position)
                length += text.Length;
            m_Edit.Select(start, length);
            CheckSelection();
        }

        /// <summary>The text of the caret's line, end of line included.</summary>
        public string GetCurrentLine()
        {
            int caret;
            return GetCurrentLine(out caret);
        }

        public string GetCurrentLine(out int caretPosition)
        {
            Line line = Lines.FromPosition(CurrentPos);
            caretPosition = CurrentPos - line.StartPosition;
            return line.Text;
        }

        /// <summary>The column of a position, with tabs expanded to the tab width.</summary>
        public int GetColumn(int position)
        {
            Line line = Lines.FromPosition(position);
            string text = Doc;
            int column = 0, tabWidth = Math.Max(1, Indentation.TabWidth);
            for (int i = line.StartPosition; i < position && i < text.Length; i++)
                column = text[i] == '\t' ? (column / tabWidth + 1) * tabWidth : column + 1;
            return column;
        }

        /// <summary>The position of the character nearest to a point of the control.</summary>
        public int PositionFromPoint(int x, int y)
        {
            return m_Edit.GetCharIndexFromPosition(new Point(Math.Max(0, x - m_Edit.Left), y - m_Edit.Top));
        }

        public string GetWordFromPosition(int position)
        {
            string text = Doc;
            position = Math.Max(0, Math.Min(position, text.Length));
            int start = ((INativeScintilla)this).WordStartPosition(position, true);
            int end = position;
            while (end < text.Length && IsWordChar(text[end]))
                end++;
            return text.Substring(start, end - start);
        }

        internal static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_';
        }

        /// <summary>The document as of the last change, kept so lines need not re-read the box.</summary>
        internal string Doc
        {
            get { return m_LastText; }
        }

        /// <summary>Start positions of the lines, counted from the text itself.</summary>
        internal List<int> LineStarts
        {
            get
            {
                if (m_LineStarts == null)
                {
                    m_LineStarts = new List<int> { 0 };
                    // Only '\n' ends a line in this stub; Scintilla also treats a lone '\r' as a
                    // line end.
                    for (int i = 0; i < m_LastText.Length; i++)
                        if (m_LastText[i] == '\n')
                            m_LineStarts.Add(i + 1);
                }
                return m_LineStarts;
            }
        }

        internal int LineFromPosition(int position)
        {
            int index = LineStarts.BinarySearch(Math.Max(0, Math.Min(position, m_LastText.Length)));
            return index >= 0 ? index : ~index - 1;
        }

        internal int LineStart(int line)
        {
            return line <= 0 ? 0 : line < LineStarts.Count ? LineStarts[line] : m_LastText.Length;
        }

        internal void ReplaceRange(int start, int end, string text)
        {
            m_Edit.Select(start, end - start);
            m_Edit.SelectedText = text ?? "";
            CheckSelection();
        }

        #endregion

        #region Change tracking

        void OnEditTextChanged(object sender, EventArgs e)
        {
            string text = m_Edit.Text;
            string old = m_LastText;
            int prefix = 0;
            while (prefix < old.Length && prefix < text.Length && old[prefix] == text[prefix])
                prefix++;
            int suffix = 0;
            while (suffix < old.Length - prefix && suffix < text.Length - prefix && old[old.Length - 1 - suffix] == text[text.Length - 1 - suffix])
                suffix++;
            string deleted = old.Substring(prefix, old.Length - prefix - suffix);
            string inserted = text.Substring(prefix, text.Length - prefix - suffix);

            UndoRedo.Record(old, m_LastSelStart, m_LastSelLength, prefix, deleted, inserted);
            m_LastText = text;
            m_LineStarts = null;
            m_Styles.RemoveRange(Math.Min(prefix, m_Styles.Count), Math.Min(deleted.Length, Math.Max(0, m_Styles.Count - prefix)));
            m_Styles.InsertRange(Math.Min(prefix, m_Styles.Count), new byte[inserted.Length]);
            m_EndStyled = Math.Min(m_EndStyled, prefix);

            if (deleted.Length > 0)
                TextDeleted?.Invoke(this, new TextModifiedEventArgs(prefix, deleted.Length, deleted));
            if (inserted.Length > 0)
                TextInserted?.Invoke(this, new TextModifiedEventArgs(prefix, inserted.Length, inserted));
            char? typed = m_TypedChar;
            m_TypedChar = null;
            if (typed.HasValue && inserted.Length > 0 && (inserted == typed.Value.ToString() || inserted.Trim('\r', '\n').Length == 0))
                CharAdded?.Invoke(this, new CharAddedEventArgs(inserted.Length == 1 ? inserted[0] : '\n'));
            RequestStyling();
            OnTextChanged(EventArgs.Empty);
            CheckSelection();
            AutoComplete.OnTextChanged();
            m_MarginArea.Invalidate();
        }

        /// <summary>Asks the container lexer to style the text from the first unstyled line on.</summary>
        void RequestStyling()
        {
            if (Lexing.Lexer != Lexer.Container || StyleNeeded == null)
                return;
            int start = LineStart(LineFromPosition(m_EndStyled));
            if (start >= TextLength && TextLength > 0)
                return;
            // The range always runs to the end of the document, so a lexer here styles everything
            // after the first unstyled line; Scintilla asks only up to the position it needs to
            // show.
            StyleNeeded(this, new StyleNeededEventArgs(new Range(start, TextLength, this)));
            m_EndStyled = Math.Max(m_EndStyled, m_StylingPos);
            m_MarginArea.Invalidate();
        }

        internal void CheckSelection()
        {
            if (m_Edit.SelectionStart != m_LastSelStart || SelLength != m_LastSelLength)
            {
                m_LastSelStart = m_Edit.SelectionStart;
                m_LastSelLength = SelLength;
                SelectionChanged?.Invoke(this, EventArgs.Empty);
                AutoComplete.OnCaretMoved();
            }
        }

        void OnEditKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(e);
            if (e.Handled)
                return;
            if (AutoComplete.HandleKey(e.KeyCode))
            {
                e.Handled = e.SuppressKeyPress = true;
                return;
            }
            // Tab with UseTabs off puts a fixed run of IndentWidth spaces (TabWidth when that is
            // zero) over any selection; Scintilla instead pads to the next indent stop, and it
            // indents every line when the selection spans several lines.
            if (e.Control && e.KeyCode == Keys.Z)
                UndoRedo.Undo();
            else if (e.Control && e.KeyCode == Keys.Y)
                UndoRedo.Redo();
            else if (e.KeyCode == Keys.Tab && !e.Control && !Indentation.UseTabs && !IsReadOnly)
                m_Edit.SelectedText = new string(' ', Indentation.IndentWidth > 0 ? Indentation.IndentWidth : Indentation.TabWidth);
            else if (e.KeyCode == Keys.Escape)
            {
                AutoComplete.Cancel();
                CallTip.Hide();
                return;
            }
            else
                return;
            e.Handled = e.SuppressKeyPress = true;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            if (!m_Edit.Focused)
                m_Edit.Focus();
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            base.OnContextMenuStripChanged(e);
            m_Edit.ContextMenuStrip = ContextMenuStrip;
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            m_Edit.Enabled = Enabled;
        }

        #endregion

        #region Native interface

        void INativeScintilla.UsePopUp(bool allowPopUp)
        {
            m_PopUp = allowPopUp;
            // Without the built-in menu only a menu set by the caller is shown.
            if (ContextMenuStrip == null)
                m_Edit.ContextMenu = allowPopUp ? null : new ContextMenu();
        }

        void INativeScintilla.StartStyling(int position, int mask)
        {
            // The mask is ignored in this stub: SetStyling stores the whole style value for each
            // character, whereas Scintilla's mask limits which style bits are changed.
            m_StylingPos = Math.Max(0, position);
        }

        void INativeScintilla.SetStyling(int length, int style)
        {
            for (int i = 0; i < length && m_StylingPos < m_Styles.Count; i++)
                m_Styles[m_StylingPos++] = (byte)style;
        }

        int INativeScintilla.GetStyleAt(int position)
        {
            return position >= 0 && position < m_Styles.Count ? m_Styles[position] : 0;
        }

        void INativeScintilla.SetFoldExpanded(int line, bool expanded)
        {
            if (expanded)
                CollapsedLines.Remove(line);
            else
                CollapsedLines.Add(line);
            m_MarginArea.Invalidate();
        }

        int INativeScintilla.WordStartPosition(int position, bool onlyWordCharacters)
        {
            string text = Doc;
            position = Math.Max(0, Math.Min(position, text.Length));
            if (onlyWordCharacters)
            {
                while (position > 0 && IsWordChar(text[position - 1]))
                    position--;
            }
            else
            {
                bool word = position > 0 && IsWordChar(text[position - 1]);
                while (position > 0 && IsWordChar(text[position - 1]) == word && !char.IsWhiteSpace(text[position - 1]))
                    position--;
            }
            return position;
        }

        #endregion

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                AutoComplete.Cancel();
                CallTip.Hide();
            }
            base.Dispose(disposing);
        }
    }

    public interface INativeScintilla
    {
        void UsePopUp(bool allowPopUp);
        void StartStyling(int position, int mask);
        void SetStyling(int length, int style);
        int GetStyleAt(int position);
        void SetFoldExpanded(int line, bool expanded);
        int WordStartPosition(int position, bool onlyWordCharacters);
    }
}
