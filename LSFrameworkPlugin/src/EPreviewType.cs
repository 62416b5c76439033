/*
 * Preview kinds valued 0 to 11 in declaration order; ePreviewType_None is 0, the default.
 */
using System.Windows.Forms;
using EditorFramework;
using Microsoft.Win32;
using System.Xml.Serialization;
using System.Resources;

namespace DortaLor
{
	public enum EPreviewType
	{
		ePreviewType_None,
		ePreviewType_VisualResource,
		ePreviewType_AnimationResource,
		ePreviewType_TextureResource,
		ePreviewType_TextureResourceCube,
		ePreviewType_MaterialResource,
		ePreviewType_MaterialResourceDecal,
		ePreviewType_PhysicsResource,
		ePreviewType_Entity,
		ePreviewType_Prefab,
		ePreviewType_MeshProxy,
		/// <summary>
		/// AIBOUND lacks the ePreviewType_ prefix yet still takes the next value, 11.
		/// </summary>
		AIBOUND
	}
}
