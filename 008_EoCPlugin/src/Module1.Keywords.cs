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
}
