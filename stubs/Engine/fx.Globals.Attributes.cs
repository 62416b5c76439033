// Stand-in for the engine's access to the exposed attributes of an effect module. The stand-in's
// modules expose no attributes.
namespace fx
{
    public static unsafe partial class Globals
    {
        public static int Module_GetAttributeCount(lsfx.Module* module)
        {
            return 0;
        }

        public static lsfx.ModuleAttribute* Module_GetAttribute(lsfx.Module* module, int index)
        {
            throw new System.ArgumentOutOfRangeException("index");
        }
    }
}
