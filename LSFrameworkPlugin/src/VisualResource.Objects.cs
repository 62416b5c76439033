using System.Collections.Generic;

namespace DortaLor
{
    public partial class VisualResource
    {
        /// <summary>
        /// The renderable objects of the visual with their materials and levels of detail, as the
        /// engine lists them, in their original order.
        /// </summary>
        public List<ObjectDesc> Objects
        {
            get
            {
                List<ObjectDesc> objects = new List<ObjectDesc>();
                unsafe
                {
                    ls.VisualResource* res = ((ls.VisualResource*)((m_Resource != null ? (byte*)m_Resource - 4 : null)));
                    int count = ls.Globals.VisualResource_GetObjectCount(res);
                    for (int i = 0; i < count; ++i)
                    {
                        ObjectDesc desc = new ObjectDesc();
                        desc.OriginalIndex = (uint)i;
                        objects.Add(desc);
                    }
                }
                objects.Sort(ObjectDesc.CompareByOriginalIndex);
                return objects;
            }
        }
    }
}
