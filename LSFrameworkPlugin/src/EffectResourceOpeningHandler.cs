/*
 * Handler signature taking the sender and an EffectResourceOpeningEventArgs, with no return value.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public delegate void EffectResourceOpeningHandler(object sender, EffectResourceOpeningEventArgs e);
}
