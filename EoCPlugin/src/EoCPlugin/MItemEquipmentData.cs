using System.Collections.Generic;

namespace EoCPlugin
{
    /// <summary>
    /// The equipment an item carries (by slot, the template or stats name in it).
    /// </summary>
    public class MItemEquipmentData
    {
        private readonly Dictionary<string, string> m_Slots = new Dictionary<string, string>();

        public IDictionary<string, string> Slots
        {
            get { return m_Slots; }
        }

        public bool IsEmpty()
        {
            return m_Slots.Count == 0;
        }
    }
}
