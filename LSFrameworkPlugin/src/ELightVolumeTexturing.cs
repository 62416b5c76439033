/*
 * Light volume texturing modes valued 0 to 2; LIGHT_VOLUME_NO_TEXTURING, being 0, is the default.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ELightVolumeTexturing
	{
		LIGHT_VOLUME_NO_TEXTURING,
		LIGHT_VOLUME_LIGHT_SPACE,
		LIGHT_VOLUME_SCREEN_SPACE
	}
}
