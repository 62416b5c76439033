/*
 * Converts between a small HTML-like markup (`<b>`, `<i>`, `<u>`, `<br>`, `<font
 * color=rgb(r,g,b)>`) and RTF, plus two general WinForms helpers. `TaggedTextToRtf` puts the
 * tagged text through a `RichTextBox` as plain text, then rewrites the generated RTF header and
 * swaps each tag for an RTF control word. `RtfToTaggedText` walks the RTF one token at a time with
 * `ReadRtfToken`, splitting header from body with `GetRtfHeader`. It tracks the code page, the
 * color table and a stack of open styles as it goes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Windows.Forms;

namespace AlreRio;

internal class GlobalFunctions
{
	internal static uint UIntValue800 = 800u;

	internal static int IntValue100 = 100;

	internal static int IntValue28 = 28;

	internal static int IntValue512 = 512;

	internal static float FloatValue500 = 500f;

	internal static float FloatValue300 = 300f;

	internal static float FloatValue1000 = 1000f;

	/// <summary>
	/// Serializes into a throwaway stream only to see whether it throws; any exception is shown in
	/// a message box and turns into false.
	/// </summary>
	internal static bool IsSerializable(object obj)
	{
		MemoryStream serializationStream = new MemoryStream();
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		try
		{
			binaryFormatter.Serialize(serializationStream, obj);
			return true;
		}
		catch (Exception ex)
		{
			MessageBox.Show("Your object cannot be serialized::" + " The reason is: " + ex.ToString());
			return false;
		}
	}

	/// <summary>
	/// Follows Parent links up to the root control; returns null when c is null or the root is not
	/// a ContainerControl.
	/// </summary>
	internal static ContainerControl GetTopLevelContainer(Control c)
	{
		Control control = c;
		if (c != null)
		{
			while (control.Parent != null)
			{
				control = control.Parent;
			}
		}
		return control as ContainerControl;
	}

	/// <summary>
	/// Removes one token from the front of str and returns it; an empty return means the input is
	/// used up. Plain text runs up to the next backslash or '}', and line breaks are skipped. A
	/// control token runs from the backslash or '}' up to a space, backslash or line break.
	/// Example: "\b Hi\b0 " gives "\b" and leaves "Hi\b0 "; the next call gives "Hi" and leaves
	/// "\b0 ".
	/// </summary>
	internal static string ReadRtfToken(ref string str)
	{
		int length = str.Length;
		string token = "";
		int i = 0;
		bool stopped = false;
		while (i < length)
		{
			if (str[i] == '\n' || str[i] == '\r')
			{
				i++;
				continue;
			}
			if (str[i] == '\\' || str[i] == '}')
			{
				stopped = true;
				break;
			}
			token += str[i];
			i++;
		}
		if (stopped)
		{
			if (token.Length != 0)
			{
				str = str.Substring(i);
				return token;
			}
			token += str[i];
			i++;
			while (i < length)
			{
				char c = str[i];
				// A space after a control word like "\b" is its delimiter and is consumed, so it
				// does not show up as body text. A space after a symbol such as "\*" is left in
				// place.
				if (c == ' ')
				{
					if (token.Length > 1 && char.IsLetterOrDigit(token, 1))
					{
						i++;
					}
					break;
				}
				if (c == '\\' || c == '\r' || c == '\n')
				{
					break;
				}
				token += c;
				i++;
			}
			str = (i < length) ? str.Substring(i) : "";
			return token;
		}
		if (i == length)
		{
			str = "";
		}
		return token;
	}

	/// <summary>
	/// Returns the text up to and including the '}' that brings the depth back to 1, which is the
	/// end of the first nested group. For "{\rtf1{\fonttbl{\f0 A;}}x}" that is "{\rtf1{\fonttbl{\f0
	/// A;}}". It returns "" if that brace is the last character, and the whole string if the depth
	/// never returns to 1.
	/// </summary>
	internal static string GetRtfHeader(string rtf)
	{
		string header = "";
		int depth = 0;
		for (int i = 0; i < rtf.Length; i++)
		{
			header += rtf[i];
			if (rtf[i] == '{')
			{
				depth++;
			}
			else if (rtf[i] == '}')
			{
				depth--;
				if (depth == 1)
				{
					if (i < rtf.Length - 1)
					{
						return header;
					}
					return "";
				}
			}
		}
		return header;
	}

	internal static string GetRtfBody(string rtf)
	{
		// The header is a prefix of rtf, so its length marks where the body starts.
		return rtf.Substring(GetRtfHeader(rtf).Length);
	}

	/// <summary>
	/// Every distinct font tag gets a color index, and black is always index 0. The color table
	/// starts with an empty entry, so \cf0 is the default color and list[k] matches the k-th table
	/// entry. With addColorTags false, font tags are only removed.
	/// </summary>
	internal static string TaggedTextToRtf(string str, bool addColorTags)
	{
		string fontTagStart = "<font color=rgb(";
		string blackFontTag = "<font color=rgb(0,0,0)>";
		string result;
		int tagStart = str.IndexOf(fontTagStart, 0);
		string colorTable = "";
		List<string> list = new List<string>();
		if (tagStart >= 0)
		{
			HashSet<string> hashSet = new HashSet<string>();
			hashSet.Add(blackFontTag);
			list.Add(blackFontTag);
			do
			{
				int tagEnd = str.IndexOf(">", tagStart);
				string tag = str.Substring(tagStart, tagEnd - tagStart + 1);
				if (hashSet.Add(tag))
				{
					list.Add(tag);
				}
				tagStart = str.IndexOf(fontTagStart, tagStart + 1);
			}
			while (tagStart >= 0);
			colorTable = "{\\colortbl ;";
			for (int colorIndex = 1; colorIndex < list.Count; colorIndex++)
			{
				// Strips the tag prefix and the trailing ")>", so "<font color=rgb(255,0,0)>"
				// gives "255,0,0".
				string rgbText = list[colorIndex].Substring(fontTagStart.Length, list[colorIndex].Length - 2 - fontTagStart.Length);
				string[] rgb = rgbText.Split(',');
				colorTable = colorTable + "\\red" + rgb[0] + "\\green" + rgb[1] + "\\blue" + rgb[2];
				colorTable = colorTable + ";";
			}
			colorTable = colorTable + "}";
		}
		using (RichTextBox richTextBox = new RichTextBox())
		{
			// Loading the tagged text as plain text makes the control write valid RTF around it,
			// with the tag characters still in the body as literal text so they can be replaced
			// below.
			richTextBox.Text = str;
			string rtf = richTextBox.Rtf;
			string header = GetRtfHeader(rtf);
			// The original header length is kept because the header may be rebuilt below, and the
			// body must still start where the generated header ended.
			int length = header.Length;
			int fontTableStart = header.IndexOf("{\\fonttbl{");
			if (fontTableStart >= 0)
			{
				int charsetStart = header.IndexOf("\\fcharset");
				string charset = "";
				if (charsetStart >= 0)
				{
					charset = header.Substring(charsetStart);
					int charsetEnd = charset.IndexOf(" ");
					charset = charset.Substring(0, charsetEnd);
				}
				if (addColorTags)
				{
					header = header.Remove(fontTableStart);
					// The rebuilt font table uses the caption font with the old charset, and the
					// color table goes in before the closing brace.
					header = header + "{\\fonttbl{\\f0\\fnil" + charset + " " + SystemFonts.CaptionFont.Name + "; }" + colorTable + "}";
				}
			}
			result = header + rtf.Substring(length);
			result = result.Replace("\\fs17", "\\fs24");
			// Each control word ends with a space so it cannot run into the text that follows.
			result = result.Replace("<b>", "\\b ");
			result = result.Replace("</b>", "\\b0 ");
			result = result.Replace("<i>", "\\i ");
			result = result.Replace("</i>", "\\i0 ");
			result = result.Replace("<u>", "\\ul ");
			result = result.Replace("</u>", "\\ul0 ");
			result = result.Replace("<br>", "\\line ");
			result = result.Replace("</font>", "");
			for (int colorIndex = 0; colorIndex < list.Count; colorIndex++)
			{
				string colorTag = list[colorIndex];
				result = addColorTags ? result.Replace(colorTag, "\\cf" + colorIndex + " ") : result.Replace(colorTag, "");
			}
		}
		return result;
	}

	/// <summary>
	/// Up to the first token that is not found in the header text, only \fcharset is looked at.
	/// After that inHeader stays false, and body tokens are turned back into tags.
	/// </summary>
	internal static string RtfToTaggedText(string rtfText, bool addColorTags)
	{
		string remaining = rtfText;
		string header = GetRtfHeader(rtfText);
		string tagged = "";
		int openFonts = 0;
		int codePage = 0;
		Stack<string> openStyles = new Stack<string>();
		List<Color> colors = new List<Color>();
		bool inHeader = true;
		while (true)
		{
			string token = ReadRtfToken(ref remaining);
			if (inHeader)
			{
				inHeader = header.Contains(token);
			}
			if (token.Length == 0)
			{
				break;
			}
			if (inHeader)
			{
				if (token.StartsWith("\\fcharset"))
				{
					// The charset number minus 128 picks the code page used later for \' escapes;
					// values not listed leave the code page unchanged.
					switch (int.Parse(token.Substring("\\fcharset".Length)) - 128)
					{
					case 0:
						codePage = 932;
						break;
					case 1:
						codePage = 949;
						break;
					case 6:
						codePage = 936;
						break;
					case 8:
						codePage = 950;
						break;
					case 33:
						codePage = 1253;
						break;
					case 34:
						codePage = 1254;
						break;
					case 49:
						codePage = 1255;
						break;
					case 50:
						codePage = 1256;
						break;
					case 58:
						codePage = 1257;
						break;
					case 76:
						codePage = 1251;
						break;
					case 94:
						codePage = 874;
						break;
					case 110:
						codePage = 1250;
						break;
					}
				}
			}
			else if (token.StartsWith("\\ansicpg"))
			{
				codePage = int.Parse(token.Substring("\\ansicpg".Length));
			}
			else if (token == "\\b")
			{
				openStyles.Push(token);
				tagged = tagged + "<b>";
			}
			else if (token == "\\b0")
			{
				// A close is written only when it matches the innermost open style; other closes
				// are ignored.
				if (openStyles.Peek() == "\\b")
				{
					openStyles.Pop();
					tagged = tagged + "</b>";
				}
			}
			else if (token == "\\i")
			{
				openStyles.Push(token);
				tagged = tagged + "<i>";
			}
			else if (token == "\\i0")
			{
				if (openStyles.Peek() == "\\i")
				{
					openStyles.Pop();
					tagged = tagged + "</i>";
				}
			}
			else if (token == "\\ul")
			{
				openStyles.Push(token);
				tagged = tagged + "<u>";
			}
			else if (token == "\\ul0" || token == "\\ulnone")
			{
				if (openStyles.Peek() == "\\ul")
				{
					openStyles.Pop();
					tagged = tagged + "</u>";
				}
			}
			else if (token == "\\line")
			{
				tagged = tagged + "<br>";
			}
			else if (token == "\\par")
			{
				tagged = tagged + "<br>";
			}
			else if (token == "\\lquote")
			{
				tagged = tagged + "'";
			}
			else if (token == "\\rquote")
			{
				tagged = tagged + "'";
			}
			else if (token == "\\rdblquote")
			{
				tagged = tagged + "\"";
			}
			else if (token == "\\ldblquote")
			{
				tagged = tagged + "\"";
			}
			else if (token == "\\colortbl")
			{
				// After "\colortbl " comes, for example, ";\red255\green0\blue0;}". Splitting on
				// ';' gives "", the red entry and "". The first empty entry becomes Black, which
				// keeps colors[N] in step with \cfN, and the empty last entry is skipped.
				string colorTable = remaining.Substring(0, remaining.IndexOf('}'));
				if (addColorTags)
				{
					string[] entries = colorTable.Split(';');
					for (int i = 0; i < entries.Length; i++)
					{
						Color entryColor = default(Color);
						string entry = entries[i];
						if (entry.Length == 0 && i != entries.Length - 1)
						{
							entryColor = Color.Black;
						}
						else
						{
							if (string.IsNullOrWhiteSpace(entry))
							{
								continue;
							}
							string red = ReadRtfToken(ref entry);
							red = red.Substring("\\red".Length);
							string green = ReadRtfToken(ref entry);
							green = green.Substring("\\green".Length);
							string blue = ReadRtfToken(ref entry);
							blue = blue.Substring("\\blue".Length);
							entryColor = Color.FromArgb(255, int.Parse(red), int.Parse(green), int.Parse(blue));
						}
						colors.Add(entryColor);
					}
				}
				remaining = remaining.Substring(colorTable.Length + 1);
			}
			else if (token.StartsWith("\\cf"))
			{
				if (addColorTags)
				{
					int colorIndex = int.Parse(token.Substring("\\cf".Length));
					if (colorIndex >= 0 && colorIndex < colors.Count)
					{
						Color color = colors[colorIndex];
						// At most one font tag is open at a time. A black color, including the
						// default \cf0, only closes the open tag and opens none.
						if (openFonts != 0)
						{
							openFonts--;
							tagged = tagged + "</font>";
						}
						if (!(color.R == 0 && color.G == 0 && color.B == 0))
						{
							openFonts++;
							tagged = tagged + "<font color=rgb(" + color.R + "," + color.G + "," + color.B + ")>";
						}
					}
				}
			}
			else if (token.StartsWith("\\'"))
			{
				// ReadRtfToken does not stop at letters, so "\'e9t" holds both the hex byte and
				// the text after it, which goes in as rest.
				string s = token.Substring("\\'".Length, 2);
				string rest = "";
				if (token.Length > "\\'xx".Length)
				{
					rest = token.Substring("\\'xx".Length);
				}
				// The byte is decoded with the code page found from \ansicpg or \fcharset.
				int value = int.Parse(s, NumberStyles.HexNumber);
				byte[] bytes = new byte[1];
				bytes[0] = (byte)value;
				Encoding encoding = Encoding.GetEncoding(codePage);
				tagged = tagged + encoding.GetString(bytes);
				tagged = tagged + rest;
			}
			else if (token == "\\*")
			{
				// An ignorable group such as {\*\generator Mono RichTextBox;}: up to its '}' it
				// holds no body text.
				remaining = remaining.Substring(remaining.IndexOf('}') + 1);
			}
			else if (token[0] != '\\' && token[0] != '}' && token[0] != '{')
			{
				tagged = tagged + token;
			}
		}
		// Only one trailing <br> is removed, usually the one from the closing \par.
		if (tagged.EndsWith("<br>"))
		{
			tagged = tagged.Substring(0, tagged.LastIndexOf("<br>"));
		}
		if (openFonts != 0)
		{
			tagged = tagged + "</font>";
		}
		// Styles still open are closed innermost first.
		while (openStyles.Count != 0)
		{
			string tag = openStyles.Pop();
			if (tag == "\\b")
			{
				tagged = tagged + "</b>";
			}
			else if (tag == "\\i")
			{
				tagged = tagged + "</i>";
			}
			else if (tag == "\\ul")
			{
				tagged = tagged + "</u>";
			}
		}
		return tagged;
	}
}
