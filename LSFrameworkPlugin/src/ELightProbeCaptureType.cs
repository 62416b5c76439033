/*
 * Light probe capture choices valued 0 to 2; DiffAndSpec is a distinct value, not Diff|Spec.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum ELightProbeCaptureType
	{
		eLightProbeCaptureType_Diff,
		eLightProbeCaptureType_Spec,
		eLightProbeCaptureType_DiffAndSpec
	}
}
