/*
 * Sbyte-backed sound types; NotAvailable is 0, the default, then Sound, Music, Fx.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ESoundResourceType : sbyte
	{
		NotAvailable,
		Sound,
		Music,
		Fx
	}
}
