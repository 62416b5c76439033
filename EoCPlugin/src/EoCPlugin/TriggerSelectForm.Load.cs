using System.Collections.Specialized;
using AlnoTix;
using DortaLor;

namespace EoCPlugin
{
    public partial class TriggerSelectForm
    {
        /// <summary>
        /// Lists the objects of the chosen kind (triggers, items or characters) by level: the
        /// levels go into the level box, each with its objects' display names and IDs.
        /// </summary>
        private void LoadTemplateList()
        {
            m_Objects.Clear();
            LevelSelect.Items.Clear();
            MGameObjectController controller = radio_Item.Checked ? (MGameObjectController)MItemManager.Instance
                : (radio_Character.Checked ? (MGameObjectController)MCharacterManager.Instance : MTriggerManager.Instance);
            foreach (Entity entity in controller.Objects.Values)
            {
                string level = entity.LevelName ?? string.Empty;
                NameValueCollection names;
                if (!m_Objects.TryGetValue(level, out names))
                {
                    m_Objects[level] = names = new NameValueCollection();
                    LevelSelect.Items.Add(level);
                }
                names.Add(entity.Name + " (" + entity.GUID + ")", entity.GUID.ToString());
            }
        }
    }
}
