namespace EoCPlugin
{
    /// <summary>
    /// One paint layer of a terrain: the material (resource GUID) painted with it.
    /// </summary>
    public class LayerSetting
    {
        private readonly string m_Material;

        public LayerSetting(string material)
        {
            m_Material = material;
        }

        public override string ToString()
        {
            return m_Material;
        }
    }
}
