using System;
using System.Runtime.InteropServices;

// Stand-in for the engine's story and Osiris dialogs that the keyword manager reads: the game's
// story compiler is not part of the editor, so both keep an empty, null-terminated list.
internal unsafe partial class Module1
{
	internal static void* g_pStory;

	internal static void* g_pOsiris;

	private static sbyte** s_EmptyStringList;

	private static sbyte** EmptyStringList()
	{
		if (s_EmptyStringList == null)
		{
			s_EmptyStringList = (sbyte**)Marshal.AllocHGlobal(IntPtr.Size);
			*s_EmptyStringList = null;
		}
		return s_EmptyStringList;
	}

	internal static void MStoryDlg_InitDlgs(void* story)
	{
	}

	internal static void MOsirisDlg_InitDlgs(void* osiris)
	{
	}

	internal static sbyte** MStoryDlg_GetSyntaxC(void* story)
	{
		return EmptyStringList();
	}

	internal static sbyte** MOsirisDlg_GetSymbolsC(void* osiris)
	{
		return EmptyStringList();
	}

	// Stand-in for the game keyword manager's function table that the visual script editor reads:
	// 38 syntax lines ("Name(...)", '$' a string and '#' a number argument) and 38 definition lines
	// ("CONDITION Name(...)" or "ACTION Name(...)"). The game's table, with the argument lists, is
	// not part of the editor: this one names the functions that the editor knows, without
	// arguments, and leaves the remaining lines empty.
	private const int KeywordTableLines = 38;

	private static sbyte** s_KeywordTable;

	internal static void* KeywordTable
	{
		get
		{
			if (s_KeywordTable == null)
			{
				s_KeywordTable = (sbyte**)Marshal.AllocHGlobal(2 * KeywordTableLines * IntPtr.Size);
				Array functions = Enum.GetValues(typeof(EoCPlugin.KeywordVisualScriptItem.FunctionType));
				for (int i = 0; i < KeywordTableLines; i++)
				{
					string syntax = "";
					string definition = "";
					if (i < functions.Length)
					{
						EoCPlugin.KeywordVisualScriptItem.FunctionType function = (EoCPlugin.KeywordVisualScriptItem.FunctionType)functions.GetValue(i);
						syntax = function + "()";
						definition = (function <= EoCPlugin.KeywordVisualScriptItem.FunctionType.HasAbility ? "CONDITION " : "ACTION ") + syntax;
					}
					s_KeywordTable[i] = (sbyte*)Marshal.StringToHGlobalAnsi(syntax);
					s_KeywordTable[KeywordTableLines + i] = (sbyte*)Marshal.StringToHGlobalAnsi(definition);
				}
			}
			return s_KeywordTable;
		}
	}

	internal static sbyte** GetSyntaxLines(void* table)
	{
		return (sbyte**)table;
	}

	internal static sbyte** GetDefinitionLines(void* table)
	{
		return (sbyte**)table + KeywordTableLines;
	}
}
