/*
 * Provides syntax colouring and code folding for a Scintilla editor running in container-lexer
 * mode. The editor raises StyleNeeded for a text range, and the handler walks that range with a
 * shared cursor (m_Text, m_StartPos, m_Index), emitting style runs in order. Comments come first,
 * then quoted strings, then words checked against the keyword sets, and anything else gets the
 * default style. After each styling pass, CheckRegions recomputes fold levels for every line from
 * keyword set 0 and the fold keywords. Style numbers are fixed: 11 is default, 12 is comment, 13
 * and 14 are double and single quotes, and keyword set N uses style N+15.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using ScintillaNET;

namespace EoCPlugin
{
	public class ScintillaLexer
	{
		#region Attributes

		/// <summary>
		/// The editor whose styles and lines this lexer writes. The constructor hooks its
		/// StyleNeeded event.
		/// </summary>
		private ScintillaNET.Scintilla m_Scintilla;

		private uint m_StartPos;

		/// <summary>
		/// Cursor into m_Text. Every styling helper advances it by exactly the length it styles, so
		/// it stays in step with Scintilla's styling position.
		/// </summary>
		private uint m_Index;

		private string m_Text;

		private ScintillaNET.Line m_CurrentLine;

		private int m_CurrentFoldLevel;

		private Dictionary<int, List<ScintillaNET.Line>> m_FoldLevelCollection;

		/// <summary>
		/// Keyword sets keyed by index. Set N is drawn with style N+15, and set 0 also marks fold
		/// headers in CheckRegions.
		/// </summary>
		private Dictionary<uint, List<string>> m_KeywordSets;

		private string m_LineCommentPrefix;

		private string m_StreamCommentPrefix;

		private string m_StreamCommentSuffix;

		private string m_RegionPrefix;

		private string m_RegionSuffix;

		/// <summary>
		/// Fold level given to keyword-set-0 header lines. Nested fold keywords go one or more
		/// levels above it.
		/// </summary>
		private int m_BaseFoldLevel = 0x400;

		private string m_WordChars;

		private Boolean m_CaseSensitive;

		/// <summary>
		/// Line prefixes that open a nested fold under a set-0 header. See CheckRegions.
		/// </summary>
		private List<string> m_KeywordsToFold;

		#endregion


		#region Methods

		public ScintillaLexer(ScintillaNET.Scintilla scintilla)
		{
			m_Scintilla = scintilla;

			m_KeywordSets = new Dictionary<uint, List<string>>();
			m_FoldLevelCollection = new Dictionary<int, List<ScintillaNET.Line>>();

			// InitScintilla runs before SetDefaultStyles, so the event hook exists before styles
			// and delimiters are first filled in.
			InitScintilla();
			SetDefaultStyles();
		}

		/// <summary>
		/// Splits on single spaces. When the case-insensitive setting is active, words are
		/// lowercased as they are stored, so SetCaseSensitive must be called before SetKeywords for
		/// it to apply to them.
		/// </summary>
		public void SetKeywords(uint index, string keywords)
		{
			if (m_KeywordSets.ContainsKey(index))
			{
				m_KeywordSets[index].Clear();
			}
			else
			{
				// On the first use of an index, the keyword style starts as a copy of default
				// style 11. Later calls keep any changes made through GetKeywordStyle.
				m_KeywordSets[index] = new List<string>();
				ScintillaNET.Style keywordStyle = m_Scintilla.Styles[(int) index + 15];
				m_Scintilla.Styles[11].CopyTo(keywordStyle);
			}

			if (!m_CaseSensitive)
			{
				keywords = keywords.ToLower();
			}

			m_KeywordSets[index].AddRange(keywords.Split(' '));
		}

		public void SetKeywords(uint index, List<string> keywords)
		{
			if (m_KeywordSets.ContainsKey(index))
			{
				m_KeywordSets[index].Clear();
			}
			else
			{
				m_KeywordSets[index] = new List<string>();
				ScintillaNET.Style keywordStyle = m_Scintilla.Styles[(int) index + 15];
				m_Scintilla.Styles[11].CopyTo(keywordStyle);
			}
			
			foreach (string keyword in keywords)
			{
				
				if (m_CaseSensitive)
				{
					m_KeywordSets[index].Add(keyword);
				}
				else
				{
					m_KeywordSets[index].Add(keyword.ToLower());
				}
			}
		}

		public void RemoveKeywords(uint index)
		{
			m_KeywordSets.Remove(index);
		}

		public ScintillaNET.Style GetStyle(uint style)
		{
			return m_Scintilla.Styles[(int) style];
		}

		public ScintillaNET.Style GetKeywordStyle(uint index)
		{
			return m_Scintilla.Styles[(int) index + 15];
		}

		public void SetLineCommentPrefix(string prefix)
		{
			m_LineCommentPrefix = prefix;
		}

		public void SetStreamCommentPrefix(string prefix)
		{
			m_StreamCommentPrefix = prefix;
		}

		public void SetStreamCommentSufix(string sufix)
		{
			m_StreamCommentSuffix = sufix;
		}

		public void SetWordChars(string chars)
		{
			m_WordChars = chars;
		}

		public void SetCaseSensitive(Boolean val)
		{
			m_CaseSensitive = val;
		}

		#region SetDefaultStyles

		/// <summary>
		/// Also resets the delimiters, word characters, case sensitivity and fold keywords. Calling
		/// it after the setters overwrites their values.
		/// </summary>
		public void SetDefaultStyles()
		{
			m_Scintilla.Styles[11].FontName = "Courier New";
			m_Scintilla.Styles[11].Size = 10f;
			ScintillaNET.Style commentStyle = m_Scintilla.Styles[12];
			// Comment and quote styles inherit the default font before only their colours are
			// changed.
			m_Scintilla.Styles[11].CopyTo(commentStyle);
			ScintillaNET.Style doubleQuotedStyle = m_Scintilla.Styles[13];
			m_Scintilla.Styles[11].CopyTo(doubleQuotedStyle);
			ScintillaNET.Style singleQuotedStyle = m_Scintilla.Styles[14];
			m_Scintilla.Styles[11].CopyTo(singleQuotedStyle);
			Color commentColor = Color.DarkGreen;
			m_Scintilla.Styles[12].ForeColor = commentColor;
			Color doubleQuotedColor = Color.FromArgb(150, 0, 0);
			m_Scintilla.Styles[13].ForeColor = doubleQuotedColor;
			Color singleQuotedColor = Color.FromArgb(150, 100, 0);
			m_Scintilla.Styles[14].ForeColor = singleQuotedColor;
			m_LineCommentPrefix = "//";
			m_StreamCommentPrefix = "/*";
			m_StreamCommentSuffix = "*/";
			m_RegionPrefix = "//REGION";
			m_RegionSuffix = "//END_REGION";
			// Includes '-', '%', '#' and '/', so such characters join adjacent letters into a
			// single word for keyword lookup.
			m_WordChars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz_1234567890-%#/";
			m_CaseSensitive = true;
			m_KeywordsToFold = new List<string>();
			m_KeywordsToFold.Add("REACTION");
			m_KeywordsToFold.Add("SCRIPTFRAME");
			m_KeywordsToFold.Add("EVENT");
		}

		#endregion

		#region Private Methods

		private void InitScintilla()
		{
			m_Scintilla.Indentation.SmartIndentType = SmartIndent.None;
			if (!string.IsNullOrEmpty(m_Scintilla.ConfigurationManager.Language))
			{
				m_Scintilla.ConfigurationManager.Language = "";
			}
			// The container lexer makes Scintilla leave styling to this class through StyleNeeded.
			m_Scintilla.Lexing.LexerName = "container";
			m_Scintilla.Lexing.Lexer = Lexer.Container;
			m_Scintilla.StyleNeeded += new EventHandler<StyleNeededEventArgs>(StyleNeeded);
		}

		/// <summary>
		/// m_Index is reset to 0 here because it counts from the start of e.Range, not from the
		/// start of the document.
		/// </summary>
		private void StyleNeeded(object sender, StyleNeededEventArgs e)
		{
			m_Text = e.Range.Text;
			m_StartPos = (uint) e.Range.Start;
			m_Index = 0;
			Style();
			// Folding is recomputed over all lines on every styling request, not only the changed
			// range.
			CheckRegions();
		}

		private void Style()
		{
			((INativeScintilla) m_Scintilla).StartStyling((int) m_StartPos, 31);
			// Handles a range that starts inside an unfinished stream comment before normal
			// scanning begins.
			ContinueComment();
			StyleWhitespaces();
			if (m_Index < m_Text.Length)
			{
				while (true)
				{
					// Matches returns false for null or empty delimiters, so a delimiter set to ""
					// disables its branch entirely.
					if ((Matches(m_RegionPrefix) && Matches(m_RegionSuffix)))
					{
						ColorWord();
					}
					else if (Matches(m_LineCommentPrefix))
					{
						uint length = (uint) m_LineCommentPrefix.Length;
						if (length > 0)
						{
							((INativeScintilla) m_Scintilla).SetStyling((int) length, 12);
						}
						m_Index = m_Index + length;
						// Styles up to but not including the newline, and the trailing whitespace
						// step then styles the newline.
						StyleUntilMatchChar(12, "\n");
					}
					else if (Matches(m_StreamCommentPrefix))
					{
						uint prefixLength = (uint) m_StreamCommentPrefix.Length;
						if (prefixLength > 0)
						{
							((INativeScintilla) m_Scintilla).SetStyling((int) prefixLength, 12);
						}
						m_Index = m_Index + prefixLength;
						StyleUntilMatchString(12, m_StreamCommentSuffix);
						uint suffixLength = (uint) m_StreamCommentSuffix.Length;
						if (suffixLength > 0)
						{
							((INativeScintilla) m_Scintilla).SetStyling((int) suffixLength, 12);
						}
						m_Index = m_Index + suffixLength;
					}
					else
					{
						// After the opening quote, scanning repeats while the character before the
						// just-styled closing quote is a backslash, so \" stays inside the string.
						if (m_Text[(int) m_Index] == '"')
						{
							((INativeScintilla) m_Scintilla).SetStyling(1, 13);
							m_Index = m_Index + 1;
							do
							{
								StyleUntilMatchChar(13, "\"");
								((INativeScintilla) m_Scintilla).SetStyling(1, 13);
								m_Index = m_Index + 1;
							}
							while (m_Index <= m_Text.Length && m_Text[(int) m_Index - 2] == '\\');
						}
						else if (m_Text[(int) m_Index] == '\'')
						{
							((INativeScintilla) m_Scintilla).SetStyling(1, 14);
							m_Index = m_Index + 1;
							do
							{
								StyleUntilMatchChar(14, "'");
								((INativeScintilla) m_Scintilla).SetStyling(1, 14);
								m_Index = m_Index + 1;
							}
							while (m_Index <= m_Text.Length && m_Text[(int) m_Index - 2] == '\\');
						}
						else
						{
							char c = m_Text[(int) m_Index];
							Boolean isWordChar;
							// Any character outside m_WordChars is styled one character at a time
							// with style 11.
							if (m_WordChars.IndexOf(c) < 0)
							{
								isWordChar = false;
							}
							else
							{
								isWordChar = true;
							}
							if (isWordChar)
							{
								ColorWord();
							}
							else
							{
								((INativeScintilla) m_Scintilla).SetStyling(1, 11);
								m_Index = m_Index + 1;
							}
						}
					}
					StyleWhitespaces();
					if (m_Index >= m_Text.Length)
					{
						break;
					}
				}
			}
		}
		
		private void ContinueComment()
		{
			// Continues only if the character before the range already has comment style 12 and
			// the last prefix up to m_StartPos has no suffix at or after its end. In that case the
			// text up to and including the next suffix is styled as comment.
			if (((INativeScintilla) m_Scintilla).GetStyleAt((int) m_StartPos - 1) == 12)
			{
				int lastPrefix = m_Scintilla.Text.LastIndexOf(m_StreamCommentPrefix, (int) m_StartPos);
				int lastSuffix = m_Scintilla.Text.LastIndexOf(m_StreamCommentSuffix, (int) m_StartPos);
				if ((lastPrefix > -1 && lastSuffix < (m_StreamCommentPrefix.Length + lastPrefix)))
				{
					StyleUntilMatchString(12, m_StreamCommentSuffix);
					StyleString(12, (uint) m_StreamCommentSuffix.Length);
				}
			}
		}

		/// <summary>
		/// Returns the character at the cursor, or -1 once the cursor is past the end.
		/// </summary>
		private int Read()
		{
			if (m_Index < m_Text.Length)
			{
				return m_Text[(int) m_Index];
			}
			return -1;
		}

		private void SetStyle(uint style, uint length)
		{
			if (length > 0)
			{
				((INativeScintilla) m_Scintilla).SetStyling((int) length, (int) style);
			}
		}

		private void StyleString(uint style, uint length)
		{
			if (length > 0)
			{
				((INativeScintilla) m_Scintilla).SetStyling((int) length, (int) style);
			}
			m_Index = m_Index + length;
		}

		/// <summary>
		/// Stops on the first character found in chars, or at the end of text. It styles the
		/// skipped span but leaves the matched character unstyled and unconsumed.
		/// </summary>
		private void StyleUntilMatchChar(uint style, string chars)
		{
			uint index = m_Index;
			if (m_Index < m_Text.Length)
			{
				while (chars.IndexOf(m_Text[(int) m_Index]) < 0)
				{
					m_Index = m_Index + 1;
					if (m_Index >= m_Text.Length)
					{
						break;
					}
				}
			}
			if (index != m_Index)
			{
				uint length = m_Index - index;
				if (length > 0)
				{
					((INativeScintilla) m_Scintilla).SetStyling((int) length, (int) style);
				}
			}
		}

		/// <summary>
		/// Like StyleUntilMatchChar, but it stops where the whole string chars begins.
		/// </summary>
		private void StyleUntilMatchString(uint style, string chars)
		{
			uint index = m_Index;
			if (m_Index < m_Text.Length)
			{
				while (!Matches(chars))
				{
					m_Index = m_Index + 1;
					if (m_Index >= m_Text.Length)
					{
						break;
					}
				}
			}
			if (index != m_Index)
			{
				uint length = m_Index - index;
				if (length > 0)
				{
					((INativeScintilla) m_Scintilla).SetStyling((int) length, (int) style);
				}
			}
		}

		/// <summary>
		/// Compares delimiter character by character at m_Index without moving it. It returns false
		/// if the text ends before the delimiter does.
		/// </summary>
		private Boolean Matches(string delimiter)
		{
			if (string.IsNullOrEmpty(delimiter))
			{
				return false;
			}
			int textIndex = (int) m_Index;
			for (int i = 0; i < delimiter.Length; i = i + 1)
			{
				if ((textIndex >= m_Text.Length) || (m_Text[textIndex] != delimiter[i]))
				{
					return false;
				}
				textIndex = textIndex + 1;
			}
			return true;
		}

		private void StyleWhitespaces()
		{
			uint index = m_Index;
			if (m_Index < m_Text.Length)
			{
				while (char.IsWhiteSpace(m_Text[(int) m_Index]))
				{
					m_Index = m_Index + 1;
					if (m_Index >= m_Text.Length)
					{
						break;
					}
				}
			}
			uint length = m_Index - index;
			if (length > 0)
			{
				((INativeScintilla) m_Scintilla).SetStyling((int) length, 11);
			}
		}

		/// <summary>
		/// Returns the run of word characters starting at m_Index without advancing. The result is
		/// "" if the current character is not a word character.
		/// </summary>
		private string GetWord()
		{
			uint index = m_Index;
			if (index < m_Text.Length)
			{
				while (true)
				{
					char c = m_Text[(int) index];
					Boolean isWordChar;
					if (m_WordChars.IndexOf(c) < 0)
					{
						isWordChar = false;
					}
					else
					{
						isWordChar = true;
					}
					if (isWordChar == false)
					{
						break;
					}
					index = index + 1;
					if (index >= m_Text.Length)
					{
						break;
					}
				}
			}
			return m_Text.Substring((int) m_Index, (int) (index - m_Index));
		}

		/// <summary>
		/// The first keyword equal to the word in any set decides the style, in dictionary key
		/// order. Unmatched words get style 11, and the cursor always moves past the word.
		/// </summary>
		private void ColorWord()
		{
			string word = GetWord();
			if (!m_CaseSensitive)
			{
				word = word.ToLower();
			}

			foreach (uint setIndex in m_KeywordSets.Keys)
			{
				foreach(string keyword in m_KeywordSets[setIndex])
				{
					if(keyword == word)
					{
						uint length = (uint) word.Length;
						if (length > 0)
						{
							((INativeScintilla) m_Scintilla).SetStyling((int) length, (int) setIndex + 15);
						}
						m_Index = m_Index + length;
						return;
					}
				}
			}
			uint wordLength = (uint) word.Length;
			if (wordLength > 0)
			{
				((INativeScintilla) m_Scintilla).SetStyling((int) wordLength, 11);
			}
			m_Index = m_Index + wordLength;
		}

		private Boolean IsWordChar(char c)
		{
			if (m_WordChars.IndexOf(c) < 0)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads m_KeywordSets[0], so SetKeywords(0, ...) must have been called before any styling.
		/// Example: a set-0 line gets 0x400 and the base becomes 0x401. The first EVENT line has
		/// sibling 0x400, which is not above top, so it gets 0x401 and the base becomes 0x402. A
		/// second EVENT line has sibling 0x401, which is above top, so it also gets 0x401 and the
		/// base returns to 0x402. Other lines get the current base.
		/// </summary>
		private void CheckRegions()
		{
			int baseFoldLevel = m_BaseFoldLevel;
			int topFoldLevel = baseFoldLevel;
			int lineCount = m_Scintilla.Lines.Count;
			for (uint lineIndex = 0; lineIndex < lineCount; lineIndex = lineIndex + 1)
			{
				Line line = m_Scintilla.Lines[(int) lineIndex];
				m_CurrentLine = line;
				line.IsFoldPoint = false;
				string text = m_CurrentLine.Text;
				Boolean handled = false;

				// Prefix test on the raw line text, so a keyword indented with leading spaces does
				// not start a fold.
				foreach (string keyword in m_KeywordSets[0])
				{
					if (text.StartsWith(keyword))
					{
						m_CurrentLine.IsFoldPoint = true;
						m_CurrentLine.FoldLevel = topFoldLevel;
						baseFoldLevel = topFoldLevel + 1;
						handled = true;
						break;
					}
				}

				if (!handled)
				{
					foreach(string fold in m_KeywordsToFold)
					{
						if (text.StartsWith(fold))
						{
							m_CurrentLine.IsFoldPoint = true;
							int siblingLevel = baseFoldLevel - 1;
							if (siblingLevel <= topFoldLevel)
							{
								m_CurrentLine.FoldLevel = baseFoldLevel;
							}
							else
							{
								baseFoldLevel = siblingLevel;
								m_CurrentLine.FoldLevel = baseFoldLevel;
							}
							baseFoldLevel = baseFoldLevel + 1;
							handled = true;
							break;
						}
					}
				}

				if (!handled && m_CurrentLine.FoldLevel != baseFoldLevel)
				{
					m_CurrentLine.FoldLevel = baseFoldLevel;
				}
			}
		}

		#endregion

		#endregion
	}
}
