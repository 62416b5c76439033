/*
 * Two light probe kinds; Distant is 0 and therefore the default, Local is 1.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ELightProbeType
	{
		eLightProbeType_Distant,
		eLightProbeType_Local
	}
}
