namespace EoCPluginCSharp
{
    /// <summary>
    /// A stats area trigger offered as a parent: its name and its GUID as text.
    /// </summary>
    public class StatsTrigger
    {
        public string Name { get; set; }
        public string Guid { get; set; }
    }
}
