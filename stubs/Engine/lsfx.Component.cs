// Stand-in for the engine type lsfx::Component: a component of an effect, used by the editor through
// pointers; its name and the modules that expose attributes.
namespace lsfx
{
    public unsafe struct Component
    {
        public ls.FixedString* Name;
        public int ModuleCount;
        public Module* Modules;
    }
}
