namespace LSFrameworkPluginCSharp
{
    /// <summary>
    /// The decal painter's dockable panel; the editor's panel adds the painting to it.
    /// </summary>
    public class DecalPainterPanel : AlnoTix.DockContent
    {
    }
}
