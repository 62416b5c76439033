/*
 * Bit values 1, 2, 4, 8 that combine, e.g. CreateCamera|Show gives 10.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ERenderFrameFlags
	{
		CustomRenderFrame = 1,
		CreateCamera = 2,
		CreateScene = 4,
		Show = 8
	}
}
