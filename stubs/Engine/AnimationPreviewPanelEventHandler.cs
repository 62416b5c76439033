// Stand-in for the engine's native AnimationPreviewPanelEventHandler: a listener object used through a pointer.
public struct AnimationPreviewPanelEventHandler
{
    private int m_Id;
}
