/*
 * Holds a single shared component definition, built once over a new module definition, which the
 * plugin loads and the compiler reads.
 */
using QuaroDex.DataLayer;
using QuaroDex.DataLayer.Module;

namespace QuaroDex.EngineLayer.EffectEditor
{
    static class ComponentInstance
    {
        public static ComponentDefinition Definition
        {
            get
            {
                return componentDefinition;
            }
        }

        private static readonly ComponentDefinition componentDefinition = new ComponentDefinition(new ModuleDefinition());
    }
}
