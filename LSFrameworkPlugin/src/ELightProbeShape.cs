/*
 * Two light probe shapes; Sphere is 0, so default(ELightProbeShape) is Sphere.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ELightProbeShape
	{
		eLightProbeShape_Sphere,
		eLightProbeShape_Box
	}
}
