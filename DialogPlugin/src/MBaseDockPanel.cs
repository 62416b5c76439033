/*
 * Empty internal subclass of DockContent that adds no members or behaviour.
 */
namespace AlreRio
{
    class MBaseDockPanel : WeifenLuo.WinFormsUI.Docking.DockContent
    {
    };
}
