using System.Collections.Generic;
using System.Windows.Forms;
using ScintillaNET;

namespace EoCPlugin
{
	/// <summary>
	/// Sets up a script editor: the container lexer with the script keywords, auto-completion from
	/// the keywords and the script's objects, and the context box that shows the section (EVENT,
	/// REACTION, SCRIPTFRAME) the caret is in.
	/// </summary>
	public class ScriptIntelliSense
	{
		private static readonly string[] s_SectionKeywords = { "INCLUDE", "INIT", "EVENTS", "EVENT", "REACTION", "SCRIPTFRAME", "CHECK" };

		private ScintillaLexer m_Lexer;
		private GameObjects.EScriptType m_ScriptType;
		private TextBox m_Context;
		private readonly List<string> m_Objects = new List<string>();

		public GameObjects.EScriptType ScriptType
		{
			get { return m_ScriptType; }
		}

		public void InitScintilla(Scintilla scintilla, GameObjects.EScriptType scriptType, TextBox context)
		{
			m_ScriptType = scriptType;
			m_Context = context;
			m_Lexer = new ScintillaLexer(scintilla);
			m_Lexer.SetKeywords(0, new List<string>(s_SectionKeywords));
			scintilla.AutoComplete.ListString = string.Join(" ", s_SectionKeywords);
			scintilla.TextChanged += (s, e) => UpdateContext(scintilla);
		}

		/// <summary>
		/// Collects the names declared in the script's INIT section ("TYPE:name" words) and offers
		/// them with the keywords in the completion list.
		/// </summary>
		public void BuildObjectLists(Scintilla scintilla)
		{
			m_Objects.Clear();
			foreach (string line in scintilla.Text.Split('\n'))
			{
				string trimmed = line.Trim();
				int colon = trimmed.IndexOf(':');
				if (colon > 0 && trimmed.IndexOf(' ') < 0)
				{
					string name = trimmed.Substring(colon + 1);
					if (name.Length > 0 && !m_Objects.Contains(name))
					{
						m_Objects.Add(name);
					}
				}
			}
			List<string> words = new List<string>(s_SectionKeywords);
			words.AddRange(m_Objects);
			words.Sort(System.StringComparer.OrdinalIgnoreCase);
			scintilla.AutoComplete.ListString = string.Join(" ", words.ToArray());
		}

		private void UpdateContext(Scintilla scintilla)
		{
			if (m_Context == null || !m_Context.Visible)
			{
				return;
			}
			List<string> sections = new List<string>();
			foreach (string line in scintilla.Text.Split('\n'))
			{
				string trimmed = line.Trim();
				if (trimmed.StartsWith("EVENT ") || trimmed.StartsWith("REACTION ") || trimmed.StartsWith("SCRIPTFRAME "))
				{
					sections.Add(trimmed);
				}
			}
			m_Context.Text = string.Join("\r\n", sections.ToArray());
		}
	}
}
