using AlreRio;
using ScintillaNET;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace DialogPluginUI
{
    /// <summary>
    /// Suggests directives, their values and "%" variable names for the current line, and shows a
    /// tip for the parameter under the cursor. InitScintilla must run once per instance, because a
    /// second run adds duplicate keys to m_Functions and it throws.
    /// </summary>
    public class MScriptFlagIntellisense
    {
        public MScriptFlagIntellisense()
        {
        }

        /// <summary>
        /// Do our initial configuration of our Scintilla
        /// </summary>
        /// <param name="scintilla">Scintilla control</param>
        public void InitScintilla(Scintilla scintilla, IDialogPluginInterface dialogPluginInterface)
        {
            int index;
            string value;
            List<string> entries = null;

            scintilla.Indentation.TabIndents = true;
            scintilla.Indentation.BackspaceUnindents = true;
            scintilla.Indentation.UseTabs = true;
            scintilla.Indentation.TabWidth = s_IndentWidth;
            scintilla.Indentation.IndentWidth = s_IndentWidth;

            // Autocomplete
            scintilla.CallTip.ForeColor = Color.Black;
            scintilla.CallTip.HighlightTextColor = Color.Red;
            // With no fill-up characters, typing punctuation never accepts an entry by itself.
            scintilla.AutoComplete.FillUpCharacters = "";
            scintilla.AutoComplete.List.Clear();
            scintilla.CharAdded += CharAdded;
            scintilla.TextInserted += TextInserted;
            scintilla.TextDeleted += TextDeleted;
            scintilla.SelectionChanged += SelectionChanged;
            scintilla.AutoCompleteAccepted += AutoCompleteAccepted;

            foreach (string definition in dialogPluginInterface.GetScriptflagDefinitions())
            {
                string delimiters = "() ,\t\r\n";
                string directive;

                // Find a delimiter.  We set index to be at the first character after
                // the delimiter
                index = definition.IndexOfAny(delimiters.ToCharArray()) + 1;
                // The search starts just past the first delimiter, so the argument runs up to the
                // next delimiter or to the end. With "GOTO(label)" the directive is "GOTO", the
                // value is "label" and the whole definition is the tip text.
                int found_delim_at = definition.IndexOfAny(delimiters.ToCharArray(), index);

                // Get the arguments (if there are any)
                if (found_delim_at > 0)
                {
                    value = definition.Substring(index, found_delim_at - index);
                }
                else
                {
                    value = definition.Substring(index);
                }

                // Get the directive
                directive = definition.Substring(0, index - 1);

                // Add to our data structures.
                m_Keywords.Add(directive);
                entries = null;

                if (m_Definitions.TryGetValue(directive, out entries))
                {
                    entries.Add(value);
                }
                else
                {
                    entries = new List<string>();
                    entries.Add(value);
                    m_Definitions.Add(directive, entries);
                }

                // Keyed by the first argument, so the tooltip lookup finds a definition by the
                // word typed before "(". A second definition with the same first argument makes
                // Add throw.
                m_Functions.Add(value, definition);
            }

            // Alphabetize our lists
            foreach (List<string> keywords in m_Definitions.Values)
            {
                // Values are sorted once after loading, so the suggestions keep this order.
                keywords.Sort();
            }

            // Add in the globally defined variable names
            foreach (MDialogVariable mvar in dialogPluginInterface.GetAvailableDialogVariables())
            {
                m_DialogVariables.Add(mvar.Name);
            }

            // Variables are suggested in sorted order.
            m_DialogVariables.Sort();
        }

        // Called when Scintilla adds a character to the editor
        private void CharAdded(object sender, CharAddedEventArgs e)
        {
            char newChar = (char)e.Ch;

            // Reevaluate the contents of the auto complete if we get a valid alphanumeric return
            if (Char.IsLetterOrDigit(newChar))
            {
                UpdateAutoComplete((Scintilla)sender);
            }
            else
            {
                // Cancel our autocomplete if we happen to be up currently
                ((Scintilla)sender).AutoComplete.Cancel();
            }
        }

        // Called when Scintilla inserts one or more characters into the editor
        private void TextInserted(object sender, TextModifiedEventArgs e)
        {
            // The Insert event is also called after a file is loaded, so
            // we check to see if this is due to a load and only do it if
            // we actually add characters.
            if (!e.Text.Equals("\r\n") && !e.Text.Equals(((Scintilla)sender).Text))
            {
                UpdateAutoComplete((Scintilla)sender);
            }
            else
            {
                ((Scintilla)sender).AutoComplete.Cancel();
            }
        }

        // Called when the Scintilla area has text deleted from it.
        private void TextDeleted(object sender, TextModifiedEventArgs e)
        {
            // Once the editor is empty, the list is closed and not refilled.
            if (!string.IsNullOrEmpty(((Scintilla)sender).Text))
            {
                UpdateAutoComplete((Scintilla)sender);
            }
            else
            {
                ((Scintilla)sender).AutoComplete.Cancel();
            }
        }

        // Called when the user accepts the text into the scintilla box
        private void AutoCompleteAccepted(object sender, AutoCompleteAcceptedEventArgs e)
        {
            //
            // Fill our Intellisense with what the user typed
            //
            int startPos = ((INativeScintilla)sender).WordStartPosition(((Scintilla)sender).CurrentPos, true);

            // Display the method
            ((Scintilla)sender).AutoComplete.Cancel();
            ((Scintilla)sender).Selection.Start = startPos;
            ((Scintilla)sender).Selection.End = ((Scintilla)sender).CurrentPos;
            ((Scintilla)sender).Selection.Text = e.Text;
        }

        // Called when the position of our cursor in the text changes
        private void SelectionChanged(object sender, EventArgs e)
        {
            UpdateAutoComplete((Scintilla)sender);
        }

        // This updates our auto complete based on the current position
        private void UpdateAutoComplete(Scintilla scintilla)
        {
            string work;
            bool processed = false;

            // Get the current line so that we can see where we are in it
            work = scintilla.GetCurrentLine().Replace(Environment.NewLine, "");

            // Normalize all the tabs coming in from scintilla into spaces (TAB_WIDTH each)
            // so that all the different file styles read into the same buffer format in the editor
            String convertedTabs = new string(' ', s_IndentWidth);
            // Each tab becomes s_IndentWidth spaces, so a column counted from the cursor and an
            // index into this string can differ on lines that hold tabs.
            work = work.Replace("\t", convertedTabs);
            
            if (string.IsNullOrEmpty(work))
            {
                // Offer all the keywords on an empty line
                scintilla.AutoComplete.List.Clear();
                scintilla.AutoComplete.List.AddRange(m_Keywords);
                processed = true;
            }
            else if (m_Keywords.Contains(work))
            {
                scintilla.AutoComplete.List.Clear();
                processed = true;
            }

            // Check if any other keywords exist in string already
            if (!processed)
            {
                foreach (string keyword in m_Keywords)
                {
                    // A directive followed by a space means its values are being typed. The text
                    // after the directive filters the sorted values of that directive, ignoring
                    // case.
                    if (work.Contains(keyword + " "))
                    {
                        scintilla.AutoComplete.List.Clear();
                        string fileter_text = work.Substring(work.IndexOf(keyword + " ") + keyword.Length).Trim();

                        foreach (string keyword_next in m_Definitions[keyword])
                        {
                            if (keyword_next.IndexOf(fileter_text, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                scintilla.AutoComplete.List.Add(keyword_next);
                            }
                        }
                        processed = true;
                    }
                }
            }

            //
            // Determine if we should do a dropdown auto-complete of variable names
            // If we find a % sign before the cursor on this line, then
            // we do the autocomplete for the line.
            //
            if (work.Contains("%"))
            {
                int column = scintilla.GetColumn(scintilla.CurrentPos);
                // Finds the last "%" at or before the cursor column. Without a "%" before the
                // cursor, no variable list is offered.
                int index = work.LastIndexOf("%", column);

                if (index >= 0)
                {
                    string currentWord;
                    int separator = work.IndexOf(",", index);

                    // Are we in the middle of an existing variable name?  If so
                    // we search our definitions from the point of the % sign, which is
                    // index + 1, until the comma to get the current word.  Or we can
                    // be at the end of the variable name, which means it goes from
                    // index to the separator.  Or we are following the last comma,
                    // meaning that it goes from the end of the comma to the end of the line.
                    if (separator >= 0)
                    {
                        // With a comma after the "%", the word is suggested only while the cursor
                        // lies between them; otherwise currentWord stays null and variables are
                        // not offered.
                        if (column > index && column < separator)
                        {
                            currentWord = work.Substring(index + 1, separator - index - 1).Trim();
                        }
                        else
                        {
                            currentWord = null;
                        }
                    }
                    else
                    {
                        currentWord = work.Substring(index + 1).Trim();

                        // Nothing has been typed after the "%" yet, so the empty word offers every
                        // variable.
                        if (currentWord.StartsWith(",") || currentWord.StartsWith(")"))
                        {
                            currentWord = "";
                        }
                    }

                    if (currentWord != null)
                    {
                        scintilla.AutoComplete.List.Clear();

                        foreach (string keyword in m_DialogVariables)
                        {
                            if (String.IsNullOrEmpty(currentWord) || keyword.IndexOf(currentWord, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                scintilla.AutoComplete.List.Add(keyword);
                            }
                        }

                        processed = true;
                    }
                }
            }

            // This is the fallback when no other rule has applied: directives are filtered by the
            // whole line, ignoring case.
            if (!processed)
            {
                scintilla.AutoComplete.List.Clear();

                foreach (string keyword in m_Keywords)
                {
                    if (keyword.IndexOf(work, StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        scintilla.AutoComplete.List.Add(keyword);
                    }
                }
            }

            // If we have any matches, show the auto complete
            if (scintilla.AutoComplete.List.Count > 0)
            {
                scintilla.AutoComplete.Show();
            }

            // Check to see if we should throw up a tool tip
            UpdateTooltip(scintilla, work);
        }

        /// <summary>
        /// Shows the Tooltip for parameter lists if the user is within the function defintion
        /// </summary>
        /// <param name="scintilla">Scintilla Instance</param>
        private void UpdateTooltip(Scintilla scintilla, String currentLine)
        {
            int start, end, lineStartsAt, position;

            String work = null;
            scintilla.CallTip.Hide();

            // Column of the character just before the cursor. At the start of a line this is -1
            // and no tip is shown.
            int cursor_at_line = scintilla.GetColumn(scintilla.CurrentPos) - 1;

            if (cursor_at_line >= 0)
            {
                // Look for closest open parameter
                start = currentLine.LastIndexOf('(', cursor_at_line);

                if (start >= 0)
                {
                    // Look for close parameter
                    int end_of_parenthesis = currentLine.IndexOf(')', start);
                    // The tip shows only while the cursor sits after the nearest "(" and before
                    // its ")", or when no ")" has been typed yet.
                    if (start <= cursor_at_line && (end_of_parenthesis < 0 || cursor_at_line < end_of_parenthesis))
                    {
                        // Get the function name
                        int startOfFunctionName = currentLine.LastIndexOf(' ', start);
                        if (startOfFunctionName >= 0)
                        {
                            lineStartsAt = startOfFunctionName + 1;
                        }
                        else
                        {
                            lineStartsAt = 0;
                        }

                        string functionName = currentLine.Substring(lineStartsAt, start - lineStartsAt);
                        work = null;

                        // Get the parameters
                        if (m_Functions.TryGetValue(functionName, out work))
                        {
                            // Splitting the text between "(" and the cursor on commas gives the
                            // index of the parameter being typed: "(a,b" yields two pieces, so the
                            // second parameter is highlighted.
                            var arguments_at_cursor = currentLine.Substring(start, cursor_at_line - start).Split(s_identDelimeters);

                            int numberParameters = arguments_at_cursor.GetLength(0);
                            // A trailing comma on the line counts as one more parameter, since the
                            // user has started the next one and it has no text yet.
                            if (currentLine.EndsWith(","))
                            {
                                numberParameters += 1;
                            }

                            // Traverse the list of parameters
                            for (position = work.IndexOf('(') + 1, end = 1; end < numberParameters; end += 1)
                            {
                                // Move position past the current comma and move
                                // forward to the next.  If we find an end
                                // then we're done
                                int indexOfComma = work.IndexOf(',', position);
                                if (indexOfComma < 0)
                                {
                                    return;
                                }

                                position = indexOfComma + 1;
                            }

                            // Find the next comma and make that the end of the word.  If
                            // we can't find that, we're at the end of the line.
                            int indexOfFinalComma = work.IndexOf(',', position + 1);
                            if (indexOfFinalComma < 0)
                            {
                                indexOfFinalComma = work.IndexOf(')', position + 1);
                            }

                            // Display the method
                            var ln = scintilla.Lines.FromPosition(scintilla.CurrentPos);
                            // The highlight range is taken from the definition text, but the tip
                            // is anchored at the "(" in the line. The column is based on a line
                            // with tabs widened to s_IndentWidth spaces, so a line with tabs
                            // shifts the anchor.
                            scintilla.CallTip.Show(work, ln.StartPosition + start, position, indexOfFinalComma);
                        }
                    }
                }
            }
        }

        static Char[] s_identDelimeters = new Char[] { ',' };

        private readonly HashSet<String> m_Keywords = new HashSet<String>();
        private readonly Dictionary<String, List<String>> m_Definitions = new Dictionary<String, List<String>>();
        private readonly Dictionary<String, String> m_Functions = new Dictionary<String, String>();
        private readonly List<String> m_DialogVariables = new List<String>();

        // 8 spaces
        private static int s_IndentWidth = 8;
    }
}
