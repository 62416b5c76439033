/*
 * Handler signature receiving the sender and a GetColorEventArgs; it returns void.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public delegate void GetColorEventHandler(object sender, GetColorEventArgs args);
}
