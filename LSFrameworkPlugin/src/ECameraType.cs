using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	/// <summary>
	/// Camera projection kind; perspective is value 0 and so the default.
	/// </summary>
	public enum ECameraType
	{
		eCameraType_Perspective,
		eCameraType_Orthographic,

		// The names the animation editor (Genome.AnimEditor) uses for the same two kinds.
		CAMERA_TYPE_PERSPECTIVE = eCameraType_Perspective,
		CAMERA_TYPE_ORTHO = eCameraType_Orthographic
	}
}
