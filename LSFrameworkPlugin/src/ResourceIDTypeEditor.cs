using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace DortaLor
{
    /// <summary>
    /// The drop-down list a resource id property of a game object is picked from: the resources
    /// of the bank, by name; picking one closes the drop-down.
    /// </summary>
    public class ResourceIDTypeEditor : ListBox
    {
        private readonly IWindowsFormsEditorService m_Service;
        private string m_ResourceID;

        public ResourceIDTypeEditor(string value, string propertyName, IWindowsFormsEditorService service)
        {
            m_Service = service;
            m_ResourceID = value;
            Height = 200;
            DisplayMember = "Name";
            foreach (Resource resource in ResourceManager.Instance.GetResources().Values)
            {
                int index = Items.Add(resource);
                if (resource.GUID.ToString() == value)
                    SelectedIndex = index;
            }
            Click += OnPicked;
        }

        public string ResourceID
        {
            get { return m_ResourceID; }
        }

        private void OnPicked(object sender, System.EventArgs e)
        {
            Resource resource = SelectedItem as Resource;
            if (resource != null)
                m_ResourceID = resource.GUID.ToString();
            m_Service.CloseDropDown();
        }
    }

    /// <summary>
    /// The drop-down list a light id property is picked from: the lights of the level.
    /// </summary>
    public class LightIDTypeEditor : ListBox
    {
        private readonly IWindowsFormsEditorService m_Service;
        private string m_ResourceID;

        public LightIDTypeEditor(IWindowsFormsEditorService service)
        {
            m_Service = service;
            Height = 200;
            DisplayMember = "Name";
            foreach (AlnoTix.Entity light in MLightManager.Instance.Objects.Values)
            {
                Items.Add(light);
            }
            Click += OnPicked;
        }

        public string ResourceID
        {
            get { return m_ResourceID; }
        }

        private void OnPicked(object sender, System.EventArgs e)
        {
            AlnoTix.Entity light = SelectedItem as AlnoTix.Entity;
            if (light != null)
                m_ResourceID = light.GUID.ToString();
            m_Service.CloseDropDown();
        }
    }
}
