// Stand-in for ScintillaNET's appearance settings: styles, margins, markers, indicators,
// indentation, lexer and folding settings. Settings are kept; the margin area draws line
// numbers, marker colours and fold points, raises MarginClick on a left click and passes its
// mouse-ups on to the control.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class Style
    {
        internal Style(int index)
        {
            Index = index;
            ForeColor = Color.Black;
            BackColor = Color.White;
            FontName = "Courier New";
            Size = 10f;
        }

        public int Index { get; private set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
        public string FontName { get; set; }
        public float Size { get; set; }
        public bool Bold { get; set; }
        public bool Italic { get; set; }

        public void CopyTo(Style target)
        {
            target.ForeColor = ForeColor;
            target.BackColor = BackColor;
            target.FontName = FontName;
            target.Size = Size;
            target.Bold = Bold;
            target.Italic = Italic;
        }
    }

    public class StyleCollection
    {
        readonly Dictionary<int, Style> m_Styles = new Dictionary<int, Style>();

        public Style this[int index]
        {
            get
            {
                Style style;
                if (!m_Styles.TryGetValue(index, out style))
                    m_Styles[index] = style = new Style(index);
                return style;
            }
        }

        public Style Default
        {
            get { return this[32]; }
        }

        public Style LineNumber
        {
            get { return this[33]; }
        }
    }

    public enum MarginType
    {
        Symbol = 0,
        Number = 1,
        Back = 2,
        Fore = 3,
        Text = 4,
        RightText = 5
    }

    public class Margin
    {
        readonly Scintilla m_Scintilla;
        int m_Width;

        internal Margin(Scintilla scintilla, int number, MarginType type, int width)
        {
            m_Scintilla = scintilla;
            Number = number;
            Type = type;
            m_Width = width;
        }

        public int Number { get; private set; }
        public MarginType Type { get; set; }
        public bool IsFoldMargin { get; set; }
        public bool IsClickable { get; set; }

        public int Width
        {
            get { return m_Width; }
            set
            {
                m_Width = Math.Max(0, value);
                m_Scintilla.MarginArea?.UpdateWidth();
            }
        }
    }

    public class MarginCollection : IEnumerable<Margin>
    {
        readonly Margin[] m_Margins;

        internal MarginCollection(Scintilla scintilla)
        {
            m_Margins = new[]
            {
                new Margin(scintilla, 0, MarginType.Number, 0),
                new Margin(scintilla, 1, MarginType.Symbol, 16),
                new Margin(scintilla, 2, MarginType.Symbol, 0),
                new Margin(scintilla, 3, MarginType.Symbol, 0),
                new Margin(scintilla, 4, MarginType.Symbol, 0),
            };
        }

        public Margin this[int index] { get { return m_Margins[index]; } }
        public Margin Margin0 { get { return m_Margins[0]; } }
        public Margin Margin1 { get { return m_Margins[1]; } }
        public Margin Margin2 { get { return m_Margins[2]; } }
        public Margin Margin3 { get { return m_Margins[3]; } }
        public Margin Margin4 { get { return m_Margins[4]; } }

        public IEnumerator<Margin> GetEnumerator()
        {
            return ((IEnumerable<Margin>)m_Margins).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>The strip left of the text that shows the margins.</summary>
    internal class MarginArea : Control
    {
        readonly Scintilla m_Scintilla;

        public MarginArea(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
            DoubleBuffered = true;
            UpdateWidth();
        }

        public void UpdateWidth()
        {
            Width = m_Scintilla.Margins.Sum(m => m.Width);
            Visible = Width > 0;
            Invalidate();
        }

        int LineTop(int line)
        {
            return m_Scintilla.Edit.GetPositionFromCharIndex(m_Scintilla.LineStart(line)).Y;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Style numbers = m_Scintilla.Styles.LineNumber;
            e.Graphics.Clear(numbers.BackColor);
            int count = m_Scintilla.Lines.Count;
            int height = m_Scintilla.Edit.Font.Height;
            using (var fore = new SolidBrush(numbers.ForeColor))
            {
                for (int line = 0; line < count; line++)
                {
                    int y = LineTop(line);
                    if (y < -height || (y > Height && line > 0))
                        continue;
                    int x = 0;
                    foreach (Margin margin in m_Scintilla.Margins)
                    {
                        var box = new Rectangle(x, y, margin.Width, height);
                        x += margin.Width;
                        if (margin.Width == 0)
                            continue;
                        if (margin.Type == MarginType.Number)
                            TextRenderer.DrawText(e.Graphics, (line + 1).ToString(), m_Scintilla.Edit.Font, box, numbers.ForeColor, TextFormatFlags.Right);
                        else if (margin.IsFoldMargin)
                        {
                            if (m_Scintilla.FoldHeaders.Contains(line))
                                e.Graphics.DrawString(m_Scintilla.CollapsedLines.Contains(line) ? "+" : "-", m_Scintilla.Edit.Font, fore, box.Location);
                        }
                        else if (margin.Type == MarginType.Symbol)
                        {
                            int mask;
                            m_Scintilla.LineMarkers.TryGetValue(line, out mask);
                            // Only the lowest-numbered marker on the line is drawn, and it is
                            // drawn as a box filled with its BackColor, whatever its Symbol.
                            // Scintilla draws each marker's own symbol, and a Background marker
                            // colours the text line rather than the margin.
                            Marker marker = m_Scintilla.Markers.Where(m => (mask & (1 << m.Number)) != 0).FirstOrDefault();
                            if (marker != null)
                                using (var brush = new SolidBrush(marker.BackColor))
                                    e.Graphics.FillRectangle(brush, box);
                        }
                    }
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            m_Scintilla.RaiseMarginMouseUp(e);
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            // MarginClick is raised for any left click, even if IsClickable is false or the click
            // is outside every margin. Scintilla sends margin clicks only for margins that have
            // been made sensitive.
            if (e.Button != MouseButtons.Left)
                return;
            int x = 0;
            Margin clicked = null;
            foreach (Margin margin in m_Scintilla.Margins)
            {
                if (e.X >= x && e.X < x + margin.Width)
                    clicked = margin;
                x += margin.Width;
            }
            int line = 0;
            int count = m_Scintilla.Lines.Count;
            while (line + 1 < count && LineTop(line + 1) <= e.Y)
                line++;
            Line target = m_Scintilla.Lines[line];
            m_Scintilla.RaiseMarginClick(new MarginClickEventArgs(ModifierKeys, target.StartPosition, target, clicked, clicked != null && clicked.IsFoldMargin));
            Invalidate();
        }
    }

    public enum MarkerSymbol
    {
        Circle = 0,
        RoundRectangle = 1,
        Arrow = 2,
        SmallRectangle = 3,
        ShortArrow = 4,
        Empty = 5,
        ArrowDown = 6,
        Minus = 7,
        Plus = 8,
        Background = 22
    }

    public class Marker
    {
        internal Marker(int number)
        {
            Number = number;
            Symbol = MarkerSymbol.Circle;
            ForeColor = Color.Black;
            BackColor = Color.White;
        }

        public int Number { get; private set; }
        public MarkerSymbol Symbol { get; set; }
        public Color ForeColor { get; set; }
        public Color BackColor { get; set; }
    }

    public class MarkerCollection : IEnumerable<Marker>
    {
        readonly Scintilla m_Scintilla;
        readonly Marker[] m_Markers = Enumerable.Range(0, 32).Select(i => new Marker(i)).ToArray();

        internal MarkerCollection(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
        }

        public Marker this[int number]
        {
            get { return m_Markers[number]; }
        }

        /// <summary>Removes every marker from every line.</summary>
        public void DeleteAll()
        {
            m_Scintilla.LineMarkers.Clear();
            m_Scintilla.MarginArea.Invalidate();
        }

        public IEnumerator<Marker> GetEnumerator()
        {
            return ((IEnumerable<Marker>)m_Markers).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public enum IndicatorStyle
    {
        Plain = 0,
        Squiggle = 1,
        TT = 2,
        Diagonal = 3,
        Strike = 4,
        Hidden = 5,
        Box = 6,
        RoundBox = 7
    }

    public class Indicator
    {
        internal Indicator(int number)
        {
            Number = number;
            Color = Color.Green;
        }

        public int Number { get; private set; }
        public IndicatorStyle Style { get; set; }
        public Color Color { get; set; }
    }

    public class IndicatorCollection
    {
        readonly Indicator[] m_Indicators = Enumerable.Range(0, 32).Select(i => new Indicator(i)).ToArray();

        public Indicator this[int number]
        {
            get { return m_Indicators[number]; }
        }
    }

    public enum SmartIndent
    {
        None = 0,
        CPP = 1,
        CPP2 = 4,
        Simple = 2
    }

    public class Indentation
    {
        public Indentation()
        {
            TabWidth = 8;
            UseTabs = true;
        }

        public SmartIndent SmartIndentType { get; set; }
        public bool TabIndents { get; set; }
        public bool BackspaceUnindents { get; set; }
        public bool UseTabs { get; set; }
        public int TabWidth { get; set; }
        public int IndentWidth { get; set; }
    }

    public class ConfigurationManager
    {
        public string Language { get; set; }
    }

    public enum Lexer
    {
        Container = 0,
        Null = 1,
        Python = 2,
        Cpp = 3
    }

    public class Lexing
    {
        public Lexing()
        {
            Lexer = Lexer.Null;
        }

        public string LexerName { get; set; }
        public Lexer Lexer { get; set; }
    }

    public class Folding
    {
        public bool IsEnabled { get; set; }
    }

    public class Scrolling
    {
        public int HorizontalWidth { get; set; }
    }
}
