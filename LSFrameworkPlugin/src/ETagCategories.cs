/*
 * Starts at Code = 1 and runs to Char = 8, so the default 0 names no category.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ETagCategories
	{
		Code = 1,
		Dialog,
		Origin,
		Gender,
		Profession,
		Race,
		Story,
		Char
	}
}
