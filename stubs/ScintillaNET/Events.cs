// Stand-in for the event arguments of ScintillaNET's editor events.
using System;
using System.Windows.Forms;

namespace ScintillaNET
{
    public class CharAddedEventArgs : EventArgs
    {
        public CharAddedEventArgs(char ch)
        {
            Ch = ch;
        }

        public char Ch { get; private set; }
    }

    public class TextModifiedEventArgs : EventArgs
    {
        public TextModifiedEventArgs(int position, int length, string text)
        {
            Position = position;
            Length = length;
            Text = text;
        }

        public int Position { get; private set; }
        public int Length { get; private set; }
        public string Text { get; private set; }
    }

    public class AutoCompleteAcceptedEventArgs : EventArgs
    {
        public AutoCompleteAcceptedEventArgs(string text, int wordStartPosition)
        {
            Text = text;
            WordStartPosition = wordStartPosition;
        }

        public string Text { get; private set; }
        public int WordStartPosition { get; private set; }
        public bool Cancel { get; set; }
    }

    public class StyleNeededEventArgs : EventArgs
    {
        public StyleNeededEventArgs(Range range)
        {
            Range = range;
        }

        public Range Range { get; private set; }
    }

    public class MarginClickEventArgs : EventArgs
    {
        public MarginClickEventArgs(Keys modifiers, int position, Line line, Margin margin, bool toggleFold)
        {
            Modifiers = modifiers;
            Position = position;
            Line = line;
            Margin = margin;
            ToggleFold = toggleFold;
        }

        public Keys Modifiers { get; private set; }
        public int Position { get; private set; }
        public Line Line { get; private set; }
        public Margin Margin { get; private set; }
        public bool ToggleFold { get; set; }
    }

    public class ScintillaMouseEventArgs : EventArgs
    {
        public ScintillaMouseEventArgs(int x, int y, int position)
        {
            X = x;
            Y = y;
            Position = position;
        }

        public int X { get; private set; }
        public int Y { get; private set; }
        public int Position { get; private set; }
    }
}
