// Stand-in for the engine's access to the exposed attributes of an effect module (loaded from the
// compiled effect file, see fx.Globals.EffectFile.cs).
namespace fx
{
    public static unsafe partial class Globals
    {
        public static int Module_GetAttributeCount(lsfx.Module* module)
        {
            return module->AttributeCount;
        }

        public static lsfx.ModuleAttribute* Module_GetAttribute(lsfx.Module* module, int index)
        {
            if (index < 0 || index >= module->AttributeCount)
                throw new System.ArgumentOutOfRangeException("index");
            return module->Attributes + index;
        }
    }
}
