/*
 * Declares two parameterless callback delegates and a render callback that receives raw renderable
 * object and render context pointers.
 */
namespace EoCPlugin
{
  public delegate void MWallCreateTransaction();

  public delegate void MWallSetToCorrectStateHandler();

  public unsafe delegate void OnRenderDelegate(GameObjects.RenderableObject* renderable, rf.RenderContext* context);
}
