/*
 * Sbyte-backed sound categories; NotAvailable is 0, so an unset value defaults to it.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum EGMSoundResourceCategory : sbyte
	{
		NotAvailable,
		Sound,
		Music,
		Ambient
	}
}
