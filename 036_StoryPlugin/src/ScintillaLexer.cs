using System;
using System.Collections.Generic;
using ScintillaNET;

namespace StoryPlugin
{
    /// <summary>
    /// Colours the words of a story editor: each keyword set has its own style, every other
    /// character keeps the default style. Words are runs of letters, digits, '_' and '/', so
    /// "//REGION" is one word.
    /// </summary>
    public class ScintillaLexer
    {
        /// <summary>
        /// Style of keyword set 0; set n uses the style after it by n.
        /// </summary>
        private const int FirstKeywordStyle = 1;

        private readonly Scintilla m_Scintilla;
        private readonly List<HashSet<string>> m_Keywords = new List<HashSet<string>>();

        public ScintillaLexer(Scintilla scintilla)
        {
            m_Scintilla = scintilla;
            scintilla.Lexing.Lexer = Lexer.Container;
            scintilla.StyleNeeded += OnStyleNeeded;
        }

        public void SetKeywords(int set, IEnumerable<string> keywords)
        {
            while (m_Keywords.Count <= set)
                m_Keywords.Add(new HashSet<string>());
            m_Keywords[set] = new HashSet<string>(keywords);
        }

        /// <summary>
        /// Keywords separated by spaces.
        /// </summary>
        public void SetKeywords(int set, string keywords)
        {
            SetKeywords(set, keywords.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
        }

        public Style GetKeywordStyle(int set)
        {
            return m_Scintilla.Styles[FirstKeywordStyle + set];
        }

        private static bool IsWordChar(char c)
        {
            return char.IsLetterOrDigit(c) || c == '_' || c == '/';
        }

        private void OnStyleNeeded(object sender, StyleNeededEventArgs e)
        {
            INativeScintilla native = m_Scintilla.NativeInterface;
            string text = m_Scintilla.Text;
            int position = e.Range.Start;
            int end = Math.Min(e.Range.End, text.Length);
            native.StartStyling(position, 0x1f);
            while (position < end)
            {
                int wordEnd = position;
                while (wordEnd < end && IsWordChar(text[wordEnd]))
                    ++wordEnd;
                if (wordEnd == position)
                {
                    native.SetStyling(1, 0);
                    ++position;
                    continue;
                }
                string word = text.Substring(position, wordEnd - position);
                int style = 0;
                for (int set = 0; set < m_Keywords.Count; ++set)
                {
                    if (m_Keywords[set].Contains(word))
                    {
                        style = FirstKeywordStyle + set;
                        break;
                    }
                }
                native.SetStyling(wordEnd - position, style);
                position = wordEnd;
            }
        }
    }
}
