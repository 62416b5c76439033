namespace EoCPlugin
{
    /// <summary>
    /// Asks whether the resource selector dialog should leave a resource out of its list.
    /// </summary>
    public delegate void RSDFilterOutEventHandler(object sender, RSDFilterOutEventArgs e);
}
