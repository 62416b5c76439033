/*
 * Loads a function signature file and an object name file into lookup tables, then uses them to
 * give Scintilla editors autocomplete, keyword colouring, tooltips and parameter help for a story
 * script. Init reads both files, clears the tables and refills them in order, with GetFunctions
 * relying on the parameter type table being filled first. InitScintilla has to follow Init, since
 * it copies the tables into each editor's autocomplete list and lexer keyword sets. GetParamInfo,
 * GetTooltip and AutoCompleteAccepted scan text around the caret to find the enclosing call or the
 * word being completed.
 */
using System;
using System.IO;
using System.Collections.Generic;

using System.Windows.Forms;

using ScintillaNET;
using DortaLor;
using EoCPlugin;

namespace StoryPlugin
{
    // contains information about a single function or function parameters
    class LSStoryParam
    {
        /// <summary>
        /// Numeric id looked up from m_ParamTypes by the type name written in the signature.
        /// </summary>
        public int paramType;
        public string paramName;
    }

    // contains exact information about any function
    class LSStoryFunction
    {
        public string full;					// full function description
        public string type;					// function type: event, query or call
        public List<LSStoryParam> @params;	// function parameters
        public LSStoryFunction()
        {
            @params = new List<LSStoryParam>();
        }
    }

    /// <summary>
    /// Names of one object type, stored in m_Objects under that type's id.
    /// </summary>
    class ObjectList
    {
        public List<string> objectList;
        public ObjectList()
        {
            objectList = new List<string>();
        }
    }

    // Handles Events, Queries and Calls autocomplete, tooltips, function help and all that
    partial class StoryIntelliSense
    {
        /// <summary>
        /// Type name to numeric id; GetFunctions indexes it directly, so a signature naming a type
        /// missing here throws KeyNotFoundException.
        /// </summary>
        Dictionary<string, int> m_ParamTypes;
        /// <summary>
        /// Function name to its parsed description; there is one entry per name, however many lines
        /// declare it.
        /// </summary>
        Dictionary<string, LSStoryFunction> m_Functions;
        /// <summary>
        /// Object type id to the text prefixed to names of that type; InitScintilla and
        /// AutoCompleteAccepted index it with every key of m_Objects, so each object type needs an
        /// entry here.
        /// </summary>
        Dictionary<int, string> m_ObjectPrefixes;
        Dictionary<int, ObjectList> m_Objects;

        public StoryIntelliSense()
        {
            m_ParamTypes = new Dictionary<string, int>();
            m_Functions = new Dictionary<string, LSStoryFunction>();
            m_ObjectPrefixes = new Dictionary<int, string>();
            m_Objects = new Dictionary<int, ObjectList>();
        }

        // should be called on plugin init
        public void Init(string systemFile, string objectFile)
        {
            // A missing file leaves its line list empty, so the matching tables end up empty
            // rather than keeping old contents; an IOException mid-read shows its message and
            // keeps the lines read so far.
            List<string> systemLines = new List<string>();
            if (File.Exists(systemFile))
            {
                try
                {
                    StreamReader sr = new StreamReader(systemFile);
                    string line = null;
                    while ((line = sr.ReadLine()) != null)
                        systemLines.Add(line);
                    sr.Close();
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            List<string> objectLines = new List<string>();
            if (File.Exists(objectFile))
            {
                try
                {
                    StreamReader sr = new StreamReader(objectFile);
                    string line = null;
                    while ((line = sr.ReadLine()) != null)
                        objectLines.Add(line);
                    sr.Close();
                }
                catch (System.IO.IOException e)
                {
                    MessageBox.Show(e.Message);
                }
            }

            // Clearing happens after both reads, so a reload replaces the previous tables instead
            // of merging into them.
            m_ParamTypes.Clear();
            m_Functions.Clear();
            m_ObjectPrefixes.Clear();
            m_Objects.Clear();
            
            // GetFunctions reads m_ParamTypes for every parameter, so the type table has to be
            // filled by the call before it.
            GetTypes(systemLines);
            GetFunctions(systemLines);
            GetObjects(objectLines);
        }

        // should be called whenever any document (or Scintilla control) gets opened
        public void InitScintilla(Scintilla scintilla)
        {
   
            // Handlers are added on every call, so calling this twice for one control makes each
            // event run the handler twice.
            scintilla.CharAdded += this.CharAdded;
            scintilla.AutoCompleteAccepted += this.AutoCompleteAccepted;

            // An empty fill-up set means no typed character accepts a completion; only the accept
            // key does.
            scintilla.AutoComplete.FillUpCharacters = "";
            scintilla.AutoComplete.List.Clear();

            ScintillaLexer lexer = new ScintillaLexer(scintilla);

            // setup keyword lists
            List<string> newKeywords = new List<string>();
            foreach (string pType in m_ParamTypes.Keys)				// Misc (parameter types)
                newKeywords.Add(pType);

            List<string> eventKeywords  = new List<string>();		// Queries
            List<string> queryKeywords  = new List<string>();		// Calls
            List<string> callKeywords   = new List<string>();		// Events
            // Functions are bucketed by their type string; an entry whose type is none of query,
            // call or event gets no colouring.
            foreach (string fName in m_Functions.Keys)
            {
                if (m_Functions[fName].type == "query")
                    eventKeywords.Add(fName);
                else if (m_Functions[fName].type == "call")
                    queryKeywords.Add(fName);
                else if (m_Functions[fName].type == "event")
                    callKeywords.Add(fName);
            }
            List<string> nameKeywords = new List<string>();
            // Each prefix and each bare name go into the autocomplete list, while the lexer gets
            // prefix plus name, the form names take in text; accepting a bare name later rewrites
            // it to that prefixed form.
            foreach (int objType in m_Objects.Keys)					// Names
            {
                scintilla.AutoComplete.List.Add(m_ObjectPrefixes[objType]);
                foreach (string name in m_Objects[objType].objectList)
                {
                    nameKeywords.Add(m_ObjectPrefixes[objType] + name);
                    scintilla.AutoComplete.List.Add(name);
                }
            }

            scintilla.AutoComplete.List.AddRange(m_Functions.Keys);	// setup auto complete
            scintilla.AutoComplete.List.AddRange(m_ParamTypes.Keys);
            scintilla.AutoComplete.List.AddRange(new string[7] {	
                                                                "PROC",
                                                                "AND",
                                                                "THEN",
                                                                "IF",
                                                                "NOT",
                                                                "//REGION",
                                                                "//END_REGION",	
                                                			   });
            // Sorted once after all additions; duplicates from overlapping sources are kept.
            scintilla.AutoComplete.List.Sort();

            // setup lexer keyword colours
            lexer.SetKeywords(0, newKeywords);					// Misc
            lexer.GetKeywordStyle(0).ForeColor = System.Drawing.Color.Blue;
            lexer.SetKeywords(1, eventKeywords);					// Queries
            lexer.GetKeywordStyle(1).ForeColor = System.Drawing.Color.DarkRed;
            lexer.SetKeywords(2, queryKeywords);				// Calls
            lexer.GetKeywordStyle(2).ForeColor = System.Drawing.Color.Green;
            lexer.SetKeywords(3, callKeywords);					// Events
            lexer.GetKeywordStyle(3).ForeColor = System.Drawing.Color.DarkMagenta;
            lexer.SetKeywords(4, nameKeywords);					// Names
            lexer.GetKeywordStyle(4).ForeColor = System.Drawing.Color.BlueViolet;
            // Sets 5 and 6 are literal space-separated strings matching the extra autocomplete
            // words added above.
            lexer.SetKeywords(5, "PROC AND THEN IF NOT");					// operator
            lexer.GetKeywordStyle(5).ForeColor = System.Drawing.Color.DarkKhaki;
            lexer.SetKeywords(6, "//REGION //END_REGION");					// regions
            lexer.GetKeywordStyle(6).ForeColor = System.Drawing.Color.DarkOrange;
        }

        // intellisense function, calculates the parameter index in the function call we are in
        public string GetParamInfo(ref int ofs, ref string txt, ref bool param, ref int paramCount)
        {
            // Walks left from ofs. Until a '(' is met, each ',' adds one to paramCount, and a ';'
            // or ')' ends the walk with an empty result. After the '(', it gathers the letters and
            // digits directly left of it as the function name. Example: txt "Foo(a, b" with ofs 7
            // passes one comma and reaches '(' at 3, then collects "Foo"; it returns "Foo",
            // paramCount rises by 1 and ofs ends at -1.
            string paramIn = "";
            if (ofs >= 0)
            {
                do
                {
                    if (param)
                    {
                        // A space or underscore before '(' ends the name at once, since neither is
                        // a letter or digit, and ofs is left on that character.
                        if (!Char.IsLetterOrDigit(txt[ofs]))
                            break;
                        paramIn = txt[ofs] + paramIn;
                    }
                    else if (txt[ofs] == '(')
                        param = true;
                    else if (txt[ofs] == ',')
                        ++paramCount;
                    else if (txt[ofs] == ';' || txt[ofs] == ')')
                        break;
                    --ofs;
                } while (ofs >= 0);
            }
            return paramIn;
        }

        // should be called when an autocomplete phrase is accepted
        public void AutoCompleteAccepted(object sender, AutoCompleteAcceptedEventArgs e)
        {
            // o is the start of the word being typed at the caret; each path below, including the
            // plain replacement after the loop, rewrites the text from o to the caret.
            int o = ((INativeScintilla)sender).WordStartPosition(((Scintilla)sender).CurrentPos, true);

            foreach (int objType in m_Objects.Keys)
            {
                // Accepting a bare prefix reopens the list filled only with that type's prefixed
                // names, so the next pick inserts a complete prefixed name.
                if (e.Text == m_ObjectPrefixes[objType])
                {
                    ((Scintilla)sender).AutoComplete.Cancel();

                    // fill subsequent auto complete list with names only
                    ((Scintilla)sender).AutoComplete.List.Clear();
                    foreach (string name in m_Objects[objType].objectList)
                        ((Scintilla)sender).AutoComplete.List.Add(m_ObjectPrefixes[objType] + name);
                    ((Scintilla)sender).AutoComplete.List.Sort();

                    ((Scintilla)sender).AutoComplete.Show();
                    return;
                }
                else
                {
                    bool isName = false;
                    foreach (string name in m_Objects[objType].objectList)
                    {
                        if (e.Text == name)
                        {
                            isName = true;
                            break;
                        }
                    }

                    // Accepting a bare name swaps the typed word for prefix plus name. Example:
                    // with a three-character prefix, typed "Ga" at o = 10 and caret 12, the two
                    // characters are removed, prefix plus "Gate" (seven characters) goes in at 10,
                    // and the caret moves to 17. The first object type the loop reaches whose
                    // prefix or name matches decides the outcome.
                    if (isName)
                    {
                        ((Scintilla)sender).AutoComplete.Cancel();

                        // The whole document text is rebuilt and reassigned to drop the typed
                        // characters before the insertion.
                        string sText = ((Scintilla)sender).Text;

                        sText = sText.Remove(o, ((Scintilla)sender).CurrentPos - o);
                        ((Scintilla)sender).Text = sText;

                        string insert = m_ObjectPrefixes[objType] + e.Text;

                        ((Scintilla)sender).InsertText(o, insert);
                        ((Scintilla)sender).CurrentPos = insert.Length + o;
                        return;
                    }
                }
            }

            ((Scintilla)sender).AutoComplete.Cancel();

            ((Scintilla)sender).Selection.Start = o;
            ((Scintilla)sender).Selection.End = ((Scintilla)sender).CurrentPos;
            ((Scintilla)sender).Selection.Text = e.Text;
        }

        // should be called whenever the mouse hovers above text for a certain amount of time
        public string GetTooltip(Scintilla scintilla)
        {
            // Takes the word at the caret, not at the mouse; a known function name returns its
            // signature directly.
            string eventName = scintilla.GetWordFromPosition(scintilla.CurrentPos);
            if (m_Functions.ContainsKey(eventName))
                return m_Functions[eventName].full;
            else
            {
                string strToSearch = scintilla.Text;
                int ofs = scintilla.CurrentPos - 1;

                // Clamps ofs to the last character index; with the caret at 0, ofs is -1 and the
                // scan is skipped.
                if (ofs > strToSearch.Length - 1)
                    ofs = strToSearch.Length - 1;

                // Walks left to the nearest '(' not cut off by ';' or ')' and offers the signature
                // of the word before it. Example: in "Foo(a, b" with the caret after b, the word
                // is b, the walk reaches '(' at 3, and the word at 2 is Foo.
                while (ofs >= 0)
                {
                    if (strToSearch[ofs] == ';' || strToSearch[ofs] == ')')
                        break;
                    else if (strToSearch[ofs] == '(')
                    {
                        eventName = scintilla.GetWordFromPosition(ofs - 1);
                        if (m_Functions.ContainsKey(eventName))
                            return m_Functions[eventName].full;
                        break;
                    }
                    --ofs;
                }
            }
            // An empty string means no tooltip.
            return "";
        }

        // should be called to display function help
        public LSStoryFunction GetFunctionDescription(string name)
        {
            // Returns null for an unknown name, so callers must check before use.
            if (m_Functions.ContainsKey(name))
                return m_Functions[name];
            return null;
        }

        // handles initializing {events, queries, calls} from file in memory
        private void GetFunctions(List<string> lines)
        {
            foreach (string s in lines)
            {
                int o = 0;
                // Only lines starting with event, query or call are parsed, and the first letter
                // picks the type. Each such line needs a space after the keyword, a '(' after the
                // name and a closing ')' for the parameter list, or the indexing runs past the end
                // and throws IndexOutOfRangeException.
                if (s.StartsWith("event") || s.StartsWith("query") || s.StartsWith("call"))
                {
                    string ftype = null;
                    switch (s[0])
                    {
                        case 'c':
                            ftype = "call";
                            break;

                        case 'e':
                            ftype = "event";
                            break;

                        case 'q':
                            ftype = "query";
                            break;
                    }
                    // Skips the keyword, then the spaces, leaving o on the first character of the
                    // name.
                    if (s[0] != ' ') do ++o; while (s[o] != ' ');
                    if (s[o] == ' ') do ++o; while (s[o] == ' ');
                    string name = "";
                    // The name ends at '(' or at a space.
                    if (s[o] != ' ')
                        while (s[o] != '(')
                        {
                            name = name + (char)s[o++];
                            if (s[o] == ' ')
                                break;
                        }
                    // A repeated name reuses its entry: type and full are overwritten, and the new
                    // parameters are appended after the earlier ones.
                    if (!m_Functions.ContainsKey(name))
                        m_Functions.Add(name, new LSStoryFunction());
                    LSStoryFunction newFunction = m_Functions[name];
                    newFunction.type = ftype;
                    // full is the text up to and including the second-to-last ')'. Example: if the
                    // last ')' is at 20 and the one before it at 15, fend becomes 16 and full
                    // covers characters 0 to 15.
                    int fend = s.LastIndexOf(")") - 1;
                    fend = s.LastIndexOf(")", fend) + 1;
                    newFunction.full = s.Substring(0, fend);
                    
                    // Moves o to the '(' that opens the parameter list; the ++o below steps past
                    // it.
                    if (s[o] != '(')
                        do ++o; while (s[o] != '(');

                    List<LSStoryParam> newFunctionParams = new List<LSStoryParam>();
                    ++o;

                    for (; ; )
                    {
                        // Each parameter may be preceded by a bracketed marker, which is skipped
                        // whole. Example: in "([in](INT)_A, (STRING)_B)" the marker is skipped,
                        // INT and _A are read, the comma is consumed, STRING and _B are read, and
                        // the final ')' ends the loop.
                        if (s[o] == '[')
                        {
                            if (s[o] != ']')
                                do ++o; while (s[o] != ']');
                            ++o;
                        }

                        if (s[o] == ' ') do ++o; while (s[o] == ' ');

                        if (s[o] == ')') break;
                        else if (s[o] == '(')
                        {
                            ++o;
                            LSStoryParam param = new LSStoryParam();
                            string pType = "";
                            if (s[o] != ' ')
                                while (s[o] != ')')
                                {
                                    pType = pType + (char)s[o++];
                                    if (s[o] == ' ')
                                        break;
                                }
                            // An unknown type name throws KeyNotFoundException here and stops the
                            // whole load.
                            param.paramType = m_ParamTypes[pType];

                            if (s[o] == ' ') do ++o; while (s[o] == ' ');
                            // Steps over the ')' that closes the type.
                            ++o;
                            if (s[o] == ' ') do ++o; while (s[o] == ' ');

                            string pName = "";
                            // The parameter name ends at ')', ',' or a space.
                            if (s[o] != ' ')
                                while (s[o] != ')' && s[o] != ',')
                                {
                                    pName = pName + (char)s[o++];
                                    if (s[o] == ' ')
                                        break;
                                }
                            param.paramName = pName;
                            newFunctionParams.Add(param);

                            if (s[o] == ' ') do ++o; while (s[o] == ' ');
                        }
                        if (s[o] == ',')
                            ++o;
                    }

                    if (newFunctionParams.Count > 0)
                        newFunction.@params.AddRange(newFunctionParams);
                    newFunctionParams.Clear();
                }
            }
        }
    }
}
