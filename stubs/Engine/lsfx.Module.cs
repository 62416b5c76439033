// Stand-in for the engine type lsfx::Module: a module of an effect component, used by the editor
// through pointers; its name and its exposed attributes.
namespace lsfx
{
    public unsafe struct Module
    {
        public ls.FixedString* Name;
        public int AttributeCount;
        public ModuleAttribute* Attributes;
    }
}
