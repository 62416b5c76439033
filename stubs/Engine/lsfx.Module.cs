// Stand-in for the engine type lsfx::Module: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace lsfx
{
    public unsafe struct Module
    {
        public ls.FixedString* Name;
    }
}
