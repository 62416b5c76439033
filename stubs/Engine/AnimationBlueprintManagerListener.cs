// Stand-in for the engine's native AnimationBlueprintManagerListener: a listener object used through a pointer.
public struct AnimationBlueprintManagerListener
{
    private int m_Id;
}
