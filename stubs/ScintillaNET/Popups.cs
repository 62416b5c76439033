// Stand-in for ScintillaNET's auto-completion list and call tip, shown as small controls over
// the editor's form next to the caret.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    internal static class PopupHost
    {
        /// <summary>Shows a control on the editor's form just below a text position.</summary>
        public static void Place(Scintilla scintilla, Control popup, int position)
        {
            Control host = scintilla.FindForm() ?? (Control)scintilla;
            if (popup.Parent != host)
                host.Controls.Add(popup);
            Point point = scintilla.Edit.GetPositionFromCharIndex(Math.Min(position, Math.Max(0, scintilla.TextLength - 1)));
            point.Y += scintilla.Edit.Font.Height;
            popup.Location = host.PointToClient(scintilla.Edit.PointToScreen(point));
            popup.Visible = true;
            popup.BringToFront();
        }
    }

    public class AutoComplete
    {
        readonly Scintilla m_Scintilla;
        ListBox m_Box;
        int m_WordStart;
        int m_Generation;

        internal AutoComplete(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
            List = new List<string>();
            ListSeparator = ' ';
            FillUpCharacters = "";
        }

        public List<string> List { get; private set; }
        public char ListSeparator { get; set; }
        public bool DropRestOfWord { get; set; }
        /// <summary>
        /// IsCaseSensitive starts false here, so entries match the prefix regardless of case until
        /// it is set; Scintilla's list matches case by default.
        /// </summary>
        public bool IsCaseSensitive { get; set; }
        public string FillUpCharacters { get; set; }
        public bool IsActive { get; private set; }

        public string ListString
        {
            get { return string.Join(ListSeparator.ToString(), List); }
            set
            {
                List.Clear();
                if (!string.IsNullOrEmpty(value))
                    List.AddRange(value.Split(new[] { ListSeparator }, StringSplitOptions.RemoveEmptyEntries));
            }
        }

        public string SelectedText
        {
            get { return IsActive && m_Box != null ? m_Box.SelectedItem as string : null; }
        }

        /// <summary>
        /// Shows the entries that start with the word before the caret; nothing is shown when
        /// none does.
        /// </summary>
        public void Show()
        {
            m_Generation++;
            m_WordStart = ((INativeScintilla)m_Scintilla).WordStartPosition(m_Scintilla.CurrentPos, true);
            IsActive = Refill();
        }

        public void Cancel()
        {
            m_Generation++;
            IsActive = false;
            if (m_Box != null)
                m_Box.Visible = false;
        }

        /// <summary>
        /// Accepts the selected entry. The handlers of AutoCompleteAccepted may insert it
        /// themselves (by cancelling or re-showing the list); otherwise it replaces the word.
        /// </summary>
        public void Accept()
        {
            string text = SelectedText;
            if (text == null)
                return;
            int generation = m_Generation;
            var e = new AutoCompleteAcceptedEventArgs(text, m_WordStart);
            m_Scintilla.RaiseAutoCompleteAccepted(e);
            if (generation != m_Generation || e.Cancel)
                return;
            string doc = m_Scintilla.Doc;
            int end = m_Scintilla.CurrentPos;
            if (DropRestOfWord)
                while (end < doc.Length && Scintilla.IsWordChar(doc[end]))
                    end++;
            Cancel();
            m_Scintilla.ReplaceRange(m_WordStart, end, text);
        }

        bool Refill()
        {
            string text = m_Scintilla.Doc;
            int caret = m_Scintilla.CurrentPos;
            if (caret < m_WordStart)
                return false;
            string prefix = text.Substring(m_WordStart, caret - m_WordStart);
            var comparison = IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            // The list is narrowed to the entries that start with the prefix, kept in their given
            // order; Scintilla keeps the whole list, which it expects sorted, and moves the
            // selection to the first entry that matches.
            var items = List.Where(item => item.StartsWith(prefix, comparison)).ToArray();
            if (items.Length == 0)
            {
                if (m_Box != null)
                    m_Box.Visible = false;
                return false;
            }
            if (m_Box == null)
            {
                m_Box = new ListBox { TabStop = false, Width = 220, IntegralHeight = false };
                m_Box.DoubleClick += (s, e) => Accept();
            }
            m_Box.BeginUpdate();
            m_Box.Items.Clear();
            m_Box.Items.AddRange(items);
            m_Box.SelectedIndex = 0;
            m_Box.EndUpdate();
            m_Box.Height = Math.Min(items.Length, 10) * m_Box.ItemHeight + 6;
            PopupHost.Place(m_Scintilla, m_Box, m_WordStart);
            return true;
        }

        internal void OnTextChanged()
        {
            if (!IsActive)
                return;
            string text = m_Scintilla.Doc;
            int caret = m_Scintilla.CurrentPos;
            char typed = caret > 0 && caret <= text.Length ? text[caret - 1] : '\0';
            if (FillUpCharacters.IndexOf(typed) >= 0 && caret > m_WordStart)
            {
                Accept();
                return;
            }
            if (!Refill())
                Cancel();
        }

        internal void OnCaretMoved()
        {
            if (!IsActive)
                return;
            string text = m_Scintilla.Doc;
            int caret = m_Scintilla.CurrentPos;
            if (caret < m_WordStart || caret > text.Length || text.Substring(m_WordStart, caret - m_WordStart).Any(c => !Scintilla.IsWordChar(c)))
                Cancel();
        }

        internal bool HandleKey(Keys key)
        {
            if (!IsActive || m_Box == null)
                return false;
            switch (key)
            {
                case Keys.Up:
                    m_Box.SelectedIndex = Math.Max(0, m_Box.SelectedIndex - 1);
                    return true;
                case Keys.Down:
                    m_Box.SelectedIndex = Math.Min(m_Box.Items.Count - 1, m_Box.SelectedIndex + 1);
                    return true;
                case Keys.Enter:
                case Keys.Tab:
                    Accept();
                    return true;
                case Keys.Escape:
                    Cancel();
                    return true;
            }
            return false;
        }
    }

    public class CallTip
    {
        readonly Scintilla m_Scintilla;
        CallTipWindow m_Window;

        internal CallTip(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
            ForeColor = SystemColors.InfoText;
            BackColor = SystemColors.Info;
            HighlightTextColor = Color.Blue;
        }

        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public Color HighlightTextColor { get; set; }
        public bool IsActive { get; private set; }
        public string Message { get; private set; }
        public int HighlightStart { get; private set; }
        public int HighlightEnd { get; private set; }

        public void Show(string message)
        {
            Show(message, m_Scintilla.CurrentPos, -1, -1);
        }

        /// <summary>Shows the tip below a position, with one part of the message highlighted.</summary>
        public void Show(string message, int position, int highlightStart, int highlightEnd)
        {
            Message = message ?? "";
            HighlightStart = highlightStart;
            HighlightEnd = highlightEnd;
            if (m_Window == null)
                m_Window = new CallTipWindow(this, m_Scintilla.Edit.Font);
            m_Window.Measure();
            PopupHost.Place(m_Scintilla, m_Window, position);
            m_Window.Invalidate();
            IsActive = true;
        }

        public void Hide()
        {
            IsActive = false;
            if (m_Window != null)
                m_Window.Visible = false;
        }

        class CallTipWindow : Control
        {
            readonly CallTip m_Tip;

            public CallTipWindow(CallTip tip, Font font)
            {
                m_Tip = tip;
                Font = font;
                DoubleBuffered = true;
            }

            string[] Parts()
            {
                string text = m_Tip.Message;
                int start = Math.Max(0, Math.Min(m_Tip.HighlightStart, text.Length));
                int end = Math.Max(start, Math.Min(m_Tip.HighlightEnd, text.Length));
                return new[] { text.Substring(0, start), text.Substring(start, end - start), text.Substring(end) };
            }

            public void Measure()
            {
                Size = TextRenderer.MeasureText(m_Tip.Message.Length > 0 ? m_Tip.Message : " ", Font) + new Size(8, 4);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                e.Graphics.Clear(m_Tip.BackColor);
                var flags = TextFormatFlags.NoPadding | TextFormatFlags.NoPrefix;
                int x = 4;
                string[] parts = Parts();
                for (int i = 0; i < parts.Length; i++)
                {
                    if (parts[i].Length == 0)
                        continue;
                    Color color = i == 1 ? m_Tip.HighlightTextColor : m_Tip.ForeColor;
                    TextRenderer.DrawText(e.Graphics, parts[i], Font, new Point(x, 2), color, flags);
                    x += TextRenderer.MeasureText(e.Graphics, parts[i], Font, Size.Empty, flags).Width;
                }
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            }
        }
    }
}
