using System;
using System.Collections.Generic;
using ScintillaNET;

namespace StoryPlugin
{
    partial class StoryIntelliSense
    {
        /// <summary>
        /// The id of a parameter type of the story header, or -1 when the header declares none of
        /// that name.
        /// </summary>
        public int GetTypeID(string typeName)
        {
            int id;
            return typeName != null && m_ParamTypes.TryGetValue(typeName, out id) ? id : -1;
        }

        /// <summary>
        /// The parameter type of the argument the caret is in ("Foo(a, |" is the second parameter
        /// of Foo), or -1 outside a known function's arguments.
        /// </summary>
        public int GetParamTypeAt(Scintilla scintilla)
        {
            string text = scintilla.Text;
            int ofs = Math.Min(scintilla.CurrentPos, text.Length) - 1;
            bool param = false;
            int paramCount = 0;
            string function = GetParamInfo(ref ofs, ref text, ref param, ref paramCount);
            LSStoryFunction description = param ? GetFunctionDescription(function) : null;
            if (description == null || paramCount >= description.@params.Count)
                return -1;
            return description.@params[paramCount].paramType;
        }

        // handles initializing the parameter types from file in memory: a line "type <NAME>"
        // declares the next type id, in the order of the lines; STRING, which the game registers
        // its custom completion actions under, is known even when the header (or the header
        // file itself) is missing
        private void GetTypes(List<string> lines)
        {
            foreach (string line in lines)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length >= 2 && words[0] == "type" && !m_ParamTypes.ContainsKey(words[1]))
                    m_ParamTypes.Add(words[1], m_ParamTypes.Count);
            }
            if (!m_ParamTypes.ContainsKey("STRING"))
                m_ParamTypes.Add("STRING", m_ParamTypes.Count);
        }

        // handles initializing the game objects from file in memory: a line "<TYPE> <name>" lists
        // the object under that type, written in the story as TYPE_name
        private void GetObjects(List<string> lines)
        {
            foreach (string line in lines)
            {
                string[] words = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                int type;
                if (words.Length < 2 || !m_ParamTypes.TryGetValue(words[0], out type))
                    continue;
                if (!m_Objects.ContainsKey(type))
                {
                    m_Objects.Add(type, new ObjectList());
                    m_ObjectPrefixes[type] = words[0] + "_";
                }
                m_Objects[type].objectList.Add(words[1]);
            }
        }

        // should be called when a character is typed: an opening bracket or a comma shows the
        // function's description, a letter opens the completion list
        public void CharAdded(object sender, CharAddedEventArgs e)
        {
            Scintilla scintilla = (Scintilla)sender;
            if (e.Ch == '(' || e.Ch == ',')
            {
                string tooltip = GetTooltip(scintilla);
                if (tooltip.Length > 0)
                    scintilla.CallTip.Show(tooltip);
            }
            else if (e.Ch == ')')
            {
                if (scintilla.CallTip.IsActive)
                    scintilla.CallTip.Hide();
            }
            else if (char.IsLetter(e.Ch) && !scintilla.AutoComplete.IsActive)
            {
                scintilla.AutoComplete.Show();
            }
        }
    }
}
