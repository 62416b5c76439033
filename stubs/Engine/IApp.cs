// Stand-in for the engine's editor application (IApp): the host the editor plugins run in; it
// holds the application module the managers hang off.
public unsafe struct IApp
{
    public void* mAppModule;
}
