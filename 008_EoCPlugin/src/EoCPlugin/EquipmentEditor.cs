using EditorFramework.XceedTypeEditors;

namespace EoCPlugin
{
    public class EquipmentEditor : CommonStringSelectorEditor
    {
        /// <summary>
        /// Only the editor header is set here; the selection behaviour comes from the base editor.
        /// </summary>
        protected override void PostInitialize()
        {
            Control.Header = "Equipment";
        }

    }
}
