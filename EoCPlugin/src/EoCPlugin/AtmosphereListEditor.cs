using System.Windows.Forms.Design;
using EoCPluginCSharp;
using EditorFramework.XceedTypeEditors;

namespace EoCPlugin
{
	/// <summary>
	/// An editor for AtmosphereLists.
	/// </summary>
	public class AtmosphereListEditor : CommonDialogEditor<AtmosphereList>
	{
	}
}
