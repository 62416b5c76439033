using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The equipment entries of the stats of the loaded mod and the mods it builds on.
        /// </summary>
        public override IEnumerable<string> EnumerateAvailableItems()
        {
            return MStatsManager.Instance.GetStatObjectsIncludingBase(new[] { "Equipment" }).Select(stats => stats.Name);
        }

    }
}
