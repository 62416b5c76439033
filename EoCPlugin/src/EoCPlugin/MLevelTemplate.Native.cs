/*
 * Builds a level template model by passing its client and server level templates to the base as
 * general game object templates.
 */
using AlnoTix;

namespace EoCPlugin
{
    public unsafe partial class MLevelTemplate
    {
        public MLevelTemplate(EntityController controller, ls.LevelTemplate* clientTemplate, ls.LevelTemplate* serverTemplate)
            : base(controller, (ls.GameObjectTemplate*)clientTemplate, (ls.GameObjectTemplate*)serverTemplate)
        {
        }
    }
}
