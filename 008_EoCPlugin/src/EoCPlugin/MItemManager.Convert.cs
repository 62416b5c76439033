using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    public partial class MItemManager
    {
        /// <summary>
        /// Turns a scenery object into an item of the same templates: the item takes over the
        /// scenery's settings and place, the scenery leaves its controller.
        /// </summary>
        public unsafe MItem ConvertToItem(MScenery scenery)
        {
            MItem item = new MItem(this, scenery.GetClientItemTemplate(), scenery.GetServerItemTemplate());
            item.CopyFrom(scenery);
            scenery.DestroyGizmo();
            scenery.Controller.RemoveObject(scenery);
            AddObject(item, true);
            return item;
        }
    }
}
