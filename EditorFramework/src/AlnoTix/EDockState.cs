/*
 * Enumerates dock states: unknown, floating, auto-hidden on four edges, document, or docked on
 * four edges.
 */
namespace AlnoTix
{
    public enum EDockState
    {
        Unknown,
        Float,
        DockTopAutoHide,
        DockLeftAutoHide,
        DockBottomAutoHide,
        DockRightAutoHide,
        Document,
        DockTop,
        DockLeft,
        DockBottom,
        DockRight
    }
}
