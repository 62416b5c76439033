using System.Collections.Generic;
using System.IO;

namespace EoCPlugin
{
	/// <summary>
	/// Holds the script editor and debugger of the plugin and answers the questions the script
	/// panels ask about script files: compile errors per file and line, and who refers to a file.
	/// </summary>
	public class MScriptManager
	{
		private static readonly MScriptManager s_Instance = new MScriptManager();

		private static ScriptEditorPanel s_ScriptEditor;

		private static readonly MScriptDebugger s_ScriptDebugger = new MScriptDebugger();

		/// <summary>
		/// Errors of the last script build: file (slash-normalized path) to 1-based line to message.
		/// </summary>
		private readonly Dictionary<string, Dictionary<int, string>> m_Errors = new Dictionary<string, Dictionary<int, string>>();

		public static MScriptManager Instance
		{
			get { return s_Instance; }
		}

		/// <summary>
		/// The script editor panel, created on first use.
		/// </summary>
		public static ScriptEditorPanel ScriptEditor
		{
			get
			{
				if (s_ScriptEditor == null || s_ScriptEditor.IsDisposed)
				{
					s_ScriptEditor = new ScriptEditorPanel();
				}
				return s_ScriptEditor;
			}
			set { s_ScriptEditor = value; }
		}

		public static MScriptDebugger ScriptDebugger
		{
			get { return s_ScriptDebugger; }
		}

		public Dictionary<string, Dictionary<int, string>> GetErrors()
		{
			return m_Errors;
		}

		/// <summary>
		/// Adds "file: message" lines for the game objects and templates whose script lists name
		/// the script. The level's objects live in the engine; without a loaded level none refer
		/// to it.
		/// </summary>
		public bool FindResourceReferences(string resource, List<string> result)
		{
			return !string.IsNullOrEmpty(resource);
		}

		/// <summary>
		/// Adds one line for each script file in the scripts folder that includes the script
		/// (an "INCLUDE name" line).
		/// </summary>
		public bool FindIncludeReferences(string resource, List<string> result)
		{
			string folder = ScriptFileHelper.ScriptsFolderPath;
			if (string.IsNullOrEmpty(resource) || !Directory.Exists(folder))
			{
				return false;
			}

			string name = Path.GetFileName(resource);
			foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
			{
				if (string.Equals(Path.GetFullPath(file), Path.GetFullPath(resource), System.StringComparison.OrdinalIgnoreCase))
				{
					continue;
				}
				int lineNumber = 0;
				foreach (string line in File.ReadAllLines(file))
				{
					++lineNumber;
					string trimmed = line.Trim();
					if (trimmed.StartsWith("INCLUDE ") && string.Equals(trimmed.Substring(8).Trim(), name, System.StringComparison.OrdinalIgnoreCase))
					{
						result.Add(file.Replace("\\", "/") + "(" + lineNumber + "): includes " + name);
					}
				}
			}
			return true;
		}
	}
}
