/*
 * Declares a handler signature taking the sender object and an
 * AnimationBlueprintResourceOpeningEventArgs, returning nothing.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public delegate void AnimationBlueprintResourceOpeningHandler(object sender, AnimationBlueprintResourceOpeningEventArgs e);
}
