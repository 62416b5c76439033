// Stand-in for the engine type lsfx::ModuleAttribute: an exposed attribute of an effect module,
// used by the editor through pointers. A single value, or one value per parameter (channel).
namespace lsfx
{
    public unsafe struct ModuleAttribute
    {
        public ls.FixedString* Name;
        public float Value;
        public float DefaultValue;
        public int ParameterCount;
        public ls.FixedString** ParameterNames;
        public float* ParameterValues;
    }
}
