namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// A material the decal painter paints with: its name and resource id.
    /// </summary>
    public class MaterialDesc
    {
        private readonly string m_Name;
        private readonly string m_GUID;

        public MaterialDesc(string name, string guid)
        {
            m_Name = name;
            m_GUID = guid;
        }

        public string Name
        {
            get { return m_Name; }
        }

        public string GUID
        {
            get { return m_GUID; }
        }

        public override string ToString()
        {
            return m_Name;
        }
    }
}
