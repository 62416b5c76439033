/*
 * Lists three decal kinds; values are implicit, counting 0, 1, 2 in order.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum EDecalType
	{
		EDecalType_DecalStandard,
		EDecalType_DecalVolumetric,
		EDecalType_DecalPainted
	}
}
