using System.Runtime.InteropServices;

// Stand-in for the engine's native AnimationPreviewPanelEventHandler: the listener that plays the
// text key events (sounds, effects) of an entity's animations in a preview scene. Nothing is
// played.
public unsafe struct AnimationPreviewPanelEventHandler
{
    public ls.Scene* mScene;
    public ecs.EntityHandle* mEntity;

    public static AnimationPreviewPanelEventHandler* Create(ls.Scene* scene, ecs.EntityHandle* entity)
    {
        AnimationPreviewPanelEventHandler* handler = (AnimationPreviewPanelEventHandler*)Marshal.AllocHGlobal(sizeof(AnimationPreviewPanelEventHandler));
        handler->mScene = scene;
        handler->mEntity = entity;
        return handler;
    }

    public static void Destroy(AnimationPreviewPanelEventHandler* handler)
    {
        if (handler != null)
            Marshal.FreeHGlobal((System.IntPtr)handler);
    }
}
