// Stand-in for the engine type lsfx::Component: used by the editor through pointers; it holds only
// what the editor reads and writes.
namespace lsfx
{
    public unsafe struct Component
    {
        public ls.FixedString* Name;
    }
}
