// Stand-in for the engine's string helpers that the journal data model reads definitions with:
// the text of a fixed string and the reference text of a translated string.
internal unsafe partial class Module1
{
	internal static sbyte* GetFixedString(ls.FixedString* value)
	{
		return value->mData;
	}

	internal static sbyte* GetTranslatedString(ls.TranslatedString* value, ls.EGender speaker, ls.EGender listener, bool decorated)
	{
		return value->ReferenceString;
	}

	internal static sbyte* GetCString(sbyte* value)
	{
		return value;
	}
}

internal unsafe partial class Module1
{
	/// <summary>
	/// The game's translated strings are not loaded in the editor, so no key has a text.
	/// </summary>
	internal static string GetTranslatedStringFromKey(string key)
	{
		return string.Empty;
	}
}
